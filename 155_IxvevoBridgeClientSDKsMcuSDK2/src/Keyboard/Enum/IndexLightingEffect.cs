/*
 * The numbered effects take 0x01 to 0x09, matching the number in their names.
 * LIGHTING_EFFECT_STATIC_MODE is declared first but takes 0x0A, and no value is 0.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum IndexLightingEffect : byte
    {
        LIGHTING_EFFECT_STATIC_MODE = 0x0A,
        LIGHTING_EFFECT_01_STATIC_SHUFFLE = 0x01,
        LIGHTING_EFFECT_02_SPARKLE = 0x02,
        LIGHTING_EFFECT_03_BREATHING = 0x03,
        LIGHTING_EFFECT_04_GHOSTING = 0x04,
        LIGHTING_EFFECT_05_RIPPLE = 0x05,
        LIGHTING_EFFECT_06_WAVE = 0x06,
        LIGHTING_EFFECT_07_X_SHAPE = 0x07,
        LIGHTING_EFFECT_08_RAINDROP = 0x08,
        LIGHTING_EFFECT_09_HP_ANIMATION = 0x09
    }
}
