/*
 * Byte brightness codes where 0 is full brightness and 3 is 25 percent; the LV_Level names are
 * aliases that reuse those same four values.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum
{
    public enum Brightness : byte
    {
        PERCENT_100 = 0,
        PERCENT_75 = 1,
        PERCENT_50 = 2,
        PERCENT_25 = 3,
        LV_Level_100 = PERCENT_100,
        LV_Level_25 = PERCENT_25,
        LV_Level_50 = PERCENT_50,
        LV_Level_75 = PERCENT_75,
    }
}
