/*
 * Byte color-count codes that store the number of colors minus one, so four colors is 3; all
 * preset show modes use 4.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum
{
    public enum ColorNumbers : byte
    {
        //SHOW_MODE_SINGLE_COLOR
        COLOR_NUMBER_SINGLE_COLOR = 0,

        //SHOW_MODE_MULTI_COLOR
        COLOR_NUMBER_TWO_COLORS = 1,
        COLOR_NUMBER_THREE_COLORS = 2,
        COLOR_NUMBER_FOUR_COLORS = 3,

        //SHOW_MODE_PRESET_VOLCANO, SHOW_MODE_PRESET_JUNGLE, SHOW_MODE_PRESET_OCEAN, SHOW_MODE_PRESET_GALAXY
        COLOR_NUMBER_PRESET = 4,
    }
}
