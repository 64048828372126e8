/*
 * Lighting show modes: single color, multiple colors, or one of four named presets, codes 0x00 to
 * 0x05.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Melrodex.Enums
{
    public enum ShowMode: byte
    {
        SHOW_MODE_SINGLE_COLOR = 0x00,
        SHOW_MODE_MULTI_COLOR = 0x01,
        SHOW_MODE_PRESET_VOLCANO = 0x02,
        SHOW_MODE_PRESET_JUNGLE = 0x03,
        SHOW_MODE_PRESET_OCEAN = 0x04,
        SHOW_MODE_PRESET_GALAXY = 0x05
    }
}
