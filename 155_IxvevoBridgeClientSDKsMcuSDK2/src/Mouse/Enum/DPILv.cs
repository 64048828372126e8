/*
 * Zero-based DPI levels where LV_01 is 0 and LV_12 is 11; LV_1600dpi takes the next value, 12.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum
{
    public enum DPILv : byte
    {
        LV_01 = 0,
        LV_02,
        LV_03,
        LV_04,
        LV_05,
        LV_06,
        LV_07,
        LV_08,
        LV_09,
        LV_10,
        LV_11,
        LV_12,
        LV_1600dpi = 12,
    }
}
