/*
 * Byte code for offset 3 of LightingEffectSetting. It is zero-based, so a value is the color count
 * minus one; for example, four colors is 3, and PRESET is 4.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu
{
    public enum ColorNumbers : byte
    {
        COLOR_NUMBER_SINGLE_COLOR = 0,
        COLOR_NUMBER_TWO_COLORS = 1,
        COLOR_NUMBER_THREE_COLORS = 2,
        COLOR_NUMBER_FOUR_COLORS = 3,
        COLOR_NUMBER_PRESET = 4,
    }
}
