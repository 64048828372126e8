/*
 * Zero-based byte layout codes 0 to 2, with 0xFF as the unknown value.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu
{
	public enum KeyboardLanguage : byte
	{
        LANGUAGE_US = 0,
        LANGUAGE_JP,
        LANGUAGE_UK,
        UNKNOW = 0xFF
	}
}
