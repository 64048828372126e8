/*
 * Byte code written at offset 1 of LightingEffectSetting: 0 for all keys, 1 for selected keys.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu
{
	public enum AssigningColors : byte
	{
		ASSIGNING_COLORS_ALL_KEY = 0,
		ASSIGNING_COLORS_SELECTED_KEY,
	}
}
