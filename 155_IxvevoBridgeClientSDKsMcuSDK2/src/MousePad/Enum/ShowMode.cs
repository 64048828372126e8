/*
 * Byte show modes numbered implicitly: single color is 0, multi color is 1, and the presets from
 * volcano to galaxy take 2 to 5.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum
{
    public enum ShowMode : byte
    {
        SHOW_MODE_SINGLE_COLOR,
        SHOW_MODE_MULTI_COLOR,
        SHOW_MODE_PRESET_VOLCANO,//preset
        SHOW_MODE_PRESET_JUNGLE,
        SHOW_MODE_PRESET_OCEAN,
        SHOW_MODE_PRESET_GALAXY,
    }
}
