/*
 * Byte intensity codes numbered from 0: small, medium, big.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum Intensities : byte
    {
        INTENSITY_SMALL = 0,
        INTENSITY_MEDIUM = 1,
        INTENSITY_BIG = 2,
    }
}
