/*
 * Color count codes stored as the count minus one, with 0x04 selecting a preset.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Melrodex.Enums
{
    public enum ColorNumbers: byte
    {
        COLOR_NUMBER_SINGLE_COLOR = 0x00,
        COLOR_NUMBER_TWO_COLORS = 0x01,
        COLOR_NUMBER_THREE_COLORS = 0x02,
        COLOR_NUMBER_FOUR_COLORS = 0x03,
        COLOR_NUMBER_PRESET = 0x04
    }
}
