/*
 * Byte codes for mouse lighting effects: OFF is 0x00, and each numbered effect from 01 to 05 takes
 * the value of its number.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Enum
{
    public enum IndexLightingEffect : byte
    {
        LIGHTING_EFFECT_OFF                = 0x00,
        LIGHTING_EFFECT_01_STEADY          = 0x01,
        LIGHTING_EFFECT_02_BREATHING       = 0x02,
        LIGHTING_EFFECT_03_BLINKING        = 0x03,
        LIGHTING_EFFECT_04_COLOR_LOOP      = 0x04,
        LIGHTING_EFFECT_05_STATIC_DPI      = 0x05,
    }
}
