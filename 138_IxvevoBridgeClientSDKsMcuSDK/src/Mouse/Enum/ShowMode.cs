/*
 * Byte display-mode codes that match the keyboard ShowMode up to 0x04, with GALAXY in place of
 * RAINBOW at 0x05.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Enum
{
    public enum ShowMode : byte
    {
        SHOW_MODE_SINGLE_COLOR = 0x00,
        SHOW_MODE_MULTI_COLOR = 0x01,
        SHOW_MODE_PRESET_VOLCANO = 0x02,
        SHOW_MODE_PRESET_JUNGLE = 0x03,
        SHOW_MODE_PRESET_OCEAN = 0x04,
        SHOW_MODE_PRESET_GALAXY = 0x05,
    }
}
