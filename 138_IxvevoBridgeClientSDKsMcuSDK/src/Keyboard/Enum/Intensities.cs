/*
 * Byte intensity codes from 0x00 for small up to 0x02 for big.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum
{
    public enum Intensities : byte
    {
        INTENSITY_SMALL = 0x00,
        INTENSITY_MEDIUM = 0x01,
        INTENSITY_BIG = 0x02,
    };
}
