/*
 * Each code is the color count minus one for one to four colors, with PRESET at 4.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum ColorNumbers : byte
    {
        COLOR_NUMBER_SINGLE_COLOR = 0,
        COLOR_NUMBER_TWO_COLORS = 1,
        COLOR_NUMBER_THREE_COLORS = 2,
        COLOR_NUMBER_FOUR_COLORS = 3,
        COLOR_NUMBER_PRESET = 4
    }
}
