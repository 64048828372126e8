/*
 * Read only for plain Wave; None is sent the same as LeftToRight.
 */
namespace Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK.Enums
{
    public enum Direction
    {
        None,
        LeftToRight,
        SpreadFromMiddle
    }
}
