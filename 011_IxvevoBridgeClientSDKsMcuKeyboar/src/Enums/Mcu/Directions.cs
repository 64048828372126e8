/*
 * Byte codes 0 to 5, written at offset 21 of LightingEffectSetting; the provider defaults to
 * INWARD.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu
{
	public enum Directions : byte
	{
		DIRECTION_INWARD =  0x00,
		DIRECTION_OUTWARD,
		DIRECTION_RIGHT_TO_LEFT,
		DIRECTION_LEFT_TO_RIGHT,
		DIRECTION_UP,
		DIRECTION_DOWN
	}
}
