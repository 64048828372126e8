/*
 * Byte ripple sizes: small 0, medium 1, large 2.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum RippleSize : byte
    {
        RIPPLE_SIZE_SMALL = 0,
        RIPPLE_SIZE_MEDIUM = 1,
        RIPPLE_SIZE_LARGE = 2,
    }
}
