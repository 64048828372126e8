/*
 * Byte layout codes: US 0, JP 1, UK 2, and 0xFF for unknown.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum KeyboardLanguage : byte
    {
        LANGUAGE_US = 0,
        LANGUAGE_JP = 1,
        LANGUAGE_UK = 2,
        UNKNOW = 0XFF
    }
}
