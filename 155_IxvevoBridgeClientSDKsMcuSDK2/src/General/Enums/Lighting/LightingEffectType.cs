/*
 * Byte effect codes. Codes 0 to 17 run in declared order. A second block runs 0x9F to 0xA2 and
 * continues from 164 to 170 (0xA4 to 0xAA), written in decimal. The mixed-case names either alias
 * codes from the first block or add the 164–170 values, so several names share one value.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting
{
    public enum LightingEffectType : byte
    {
        LIGHTING_EFFECT_TYPE_OFF = 0,
        LIGHTING_EFFECT_TYPE_STEADY = 1,
        LIGHTING_EFFECT_TYPE_BREATHING = 2,
        LIGHTING_EFFECT_TYPE_BLINKING = 3,
        LIGHTING_EFFECT_TYPE_COLOR_LOOP = 4,
        LIGHTING_EFFECT_TYPE_STATIC_DPI_COLOR = 5,
        LIGHTING_EFFECT_TYPE_STATIC_SHUFFLE = 6,
        LIGHTING_EFFECT_TYPE_SPARKLE = 7,
        LIGHTING_EFFECT_TYPE_GHOSTING = 8,
        LIGHTING_EFFECT_TYPE_RIPPLE = 9,
        LIGHTING_EFFECT_TYPE_WAVE = 10,
        LIGHTING_EFFECT_TYPE_LINE_STREAK = 11,
        LIGHTING_EFFECT_TYPE_RAINDROP = 12,
        LIGHTING_EFFECT_TYPE_OMEN_X = 13,
        LIGHTING_EFFECT_TYPE_AUDIO_PULSE = 14,
        LIGHTING_EFFECT_TYPE_CONFETTI = 15, 
        LIGHTING_EFFECT_TYPE_SUN = 16,
        LIGHTING_EFFECT_TYPE_SWIPE = 17,
        LIGHTING_EFFECT_TYPE_ALL_KEY_SINGLE_COLOR = 0x9F,
        LIGHTING_EFFECT_TYPE_WAVE_RIGHT_TO_LEFT = 0xA0,
        LIGHTING_EFFECT_TYPE_WAVE_LEFT_TO_RIGHT = 0xA1,
        LIGHTING_EFFECT_TYPE_STATIC_TEMPLATE = 0xA2,
        Blinking = LIGHTING_EFFECT_TYPE_BLINKING,
        Breathing = LIGHTING_EFFECT_TYPE_BREATHING,
        /// <summary>
        /// Breathing and BreathingEffect both equal 2, just as ColorLoop and Colorloop both equal
        /// 4.
        /// </summary>
        BreathingEffect = LIGHTING_EFFECT_TYPE_BREATHING,
        ColorLoop = LIGHTING_EFFECT_TYPE_COLOR_LOOP,
        Colorloop = LIGHTING_EFFECT_TYPE_COLOR_LOOP,
        /// <summary>
        /// 164 is 0xA4, two above LIGHTING_EFFECT_TYPE_STATIC_TEMPLATE, so 0xA3 has no name here.
        /// The values climb by one to QuadrantGradient at 170, which is declared between Off and
        /// Raindrops.
        /// </summary>
        DegreeGradient = 164,
        DoubleRain = 165,
        HorzRibbone = 166,
        Indicator = 167,
        Music = 168,
        MusicSpectrum = 169,
        Off = LIGHTING_EFFECT_TYPE_OFF,
        QuadrantGradient = 170,
        Raindrops = LIGHTING_EFFECT_TYPE_RAINDROP,
        Ripples = LIGHTING_EFFECT_TYPE_RIPPLE,
        Static = LIGHTING_EFFECT_TYPE_STEADY,
        Wave = LIGHTING_EFFECT_TYPE_WAVE,
    }
}
