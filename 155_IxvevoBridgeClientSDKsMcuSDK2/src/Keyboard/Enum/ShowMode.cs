/*
 * Single color is 0 and multi color is 1, then presets run from 2 for volcano to 5 for rainbow.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum ShowMode : byte
    {
        SHOW_MODE_SINGLE_COLOR = 0,
        SHOW_MODE_MULTI_COLOR = 1,
        SHOW_MODE_PRESET_VOLCANO = 2,
        SHOW_MODE_PRESET_JUNGLE = 3,
        SHOW_MODE_PRESET_OCEAN = 4,
        SHOW_MODE_PRESET_RAINBOW = 5
    }
}
