/*
 * Byte display-mode codes: 0x00 is single color, 0x01 is multi color, and 0x02 to 0x05 are
 * presets; 0x05 is RAINBOW here but GALAXY in the mouse ShowMode.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum
{
    public enum ShowMode : byte
    {
        SHOW_MODE_SINGLE_COLOR = 0x00,
        SHOW_MODE_MULTI_COLOR = 0x01,
        SHOW_MODE_PRESET_VOLCANO = 0x02,
        SHOW_MODE_PRESET_JUNGLE = 0x03,
        SHOW_MODE_PRESET_OCEAN = 0x04,
        SHOW_MODE_PRESET_RAINBOW = 0x05,
    };
}
