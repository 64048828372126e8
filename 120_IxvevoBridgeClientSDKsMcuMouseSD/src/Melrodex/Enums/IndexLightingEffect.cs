/*
 * Lighting effect codes from 0x00 (off) to 0x05; the number in each name equals its code.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Melrodex.Enums
{
    public enum IndexLightingEffect : byte
    {
        LIGHTING_EFFECT_OFF = 0x00,
        LIGHTING_EFFECT_01_STEADY = 0x01,
        LIGHTING_EFFECT_02_BREATHING = 0x02,
        LIGHTING_EFFECT_03_BLINKING = 0x03,
        LIGHTING_EFFECT_04_COLOR_LOOP = 0x04,
        LIGHTING_EFFECT_05_STATIC_DPI = 0x05
    }
}
