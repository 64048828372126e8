/*
 * Codes are the color count minus one for up to four colors. PRESET takes 4, so five and six
 * colors are 5 and 6.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting
{
    public enum ColorNumbers : byte
    {
        COLOR_NUMBER_SINGLE_COLOR = 0,
        COLOR_NUMBER_TWO_COLORS = 1,
        COLOR_NUMBER_THREE_COLORS = 2,
        COLOR_NUMBER_FOUR_COLORS = 3,
        COLOR_NUMBER_PRESET = 4,
        COLOR_NUMBER_FIVE_COLORS = 5,
        COLOR_NUMBER_SIX_COLORS = 6
    }
}
