/*
 * Speed codes slow 0, medium 1, fast 2. This enum is backed by int, not byte.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting
{
    public enum LedRunSpeed
    {
        SLOW = 0,
        MEDIUM = 1,
        FAST = 2
    }
}
