/*
 * Consecutive byte codes for the red, green and blue channels: 5, 6 and 7.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum SetColorType : byte
    {
        SET_KEY_R = 5,
        SET_KEY_G = 6,
        SET_KEY_B = 7
    }
}
