/*
 * Byte ripple sizes numbered from 0: small 0, medium 1, large 2.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting
{
    public enum RippleSize : byte
    {
        RIPPLE_SIZE_SMALL = 0,
        RIPPLE_SIZE_MEDIUM,
        RIPPLE_SIZE_LARGE
    }
}
