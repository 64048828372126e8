/*
 * Byte code for offset 0 of LightingEffectSetting. Numbered effects count up implicitly from 0x01
 * to 0x09, and static mode is 0x0A; the provider maps 09 to static mode.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu
{
	public enum IndexLightingEffect : byte
	{
		LIGHTING_EFFECT_STATIC_MODE = 0x0A,
		LIGHTING_EFFECT_01_STATIC_SHUFFLE = 0x01,
		LIGHTING_EFFECT_02_SPARKLE,
		LIGHTING_EFFECT_03_BREATHING,
		LIGHTING_EFFECT_04_GHOSTING,
		LIGHTING_EFFECT_05_RIPPLE,
		LIGHTING_EFFECT_06_WAVE,
		LIGHTING_EFFECT_07_X_SHAPE,
		LIGHTING_EFFECT_08_RAINDROP,
		LIGHTING_EFFECT_09_HP_ANIMATION
	}
}
