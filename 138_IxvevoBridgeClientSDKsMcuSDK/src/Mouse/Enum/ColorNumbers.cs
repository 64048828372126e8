/*
 * Byte color-count codes equal to the count minus one, so FOUR_COLORS is 0x03; PRESET follows at
 * 0x04.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Enum
{
    public enum ColorNumbers : byte
    {
        COLOR_NUMBER_SINGLE_COLOR = 0x00,
        COLOR_NUMBER_TWO_COLORS   = 0x01,
        COLOR_NUMBER_THREE_COLORS = 0x02,
        COLOR_NUMBER_FOUR_COLORS  = 0x03,
        COLOR_NUMBER_PRESET       = 0x04,
    }
}
