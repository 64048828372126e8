/*
 * Byte speed codes 0 to 2, written at offset 19 of LightingEffectSetting; the provider defaults to
 * SLOW.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu
{
	public enum LedRunSpeed: byte
	{
		LED_RUN_SPEED_SLOW = 0,
		LED_RUN_SPEED_MEDIUM,
		LED_RUN_SPEED_FAST,
	}
}
