/*
 * Byte report-rate codes where a faster rate has a lower code: 1000 Hz is 0 and 125 Hz is 3.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum
{
    public enum ReportRateLv : byte
    {
        HZ_1000 = 0,
        HZ_500 = 1,
        HZ_250 = 2,
        HZ_125 = 3,
        LV_Report_Rate_125 = HZ_125,
    }
}
