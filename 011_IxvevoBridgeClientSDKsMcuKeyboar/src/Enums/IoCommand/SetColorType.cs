/*
 * Byte codes for setting the red, green and blue key channels, numbered 0x05 to 0x07.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.IoCommand
{
    public enum SetColorType : byte
    {
        SET_KEY_R = 0x05,
        SET_KEY_G = 0x06, 
        SET_KEY_B = 0x07,
    }
}
