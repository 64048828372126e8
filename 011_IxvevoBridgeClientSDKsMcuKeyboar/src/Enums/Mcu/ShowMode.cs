/*
 * Byte code for offset 2 of LightingEffectSetting: single color, multi color, then four presets
 * numbered 2 to 5.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu
{
	public enum ShowMode : byte
	{
		SHOW_MODE_SINGLE_COLOR = 0,
		SHOW_MODE_MULTI_COLOR,
		SHOW_MODE_PRESET_VOLCANO,
		SHOW_MODE_PRESET_JUNGLE,
		SHOW_MODE_PRESET_OCEAN,
		SHOW_MODE_PRESET_RAINBOW
	}
}
