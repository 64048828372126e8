/*
 * Byte rate codes in which each step halves the rate: 0x00 is 1000 Hz and 0x03 is 125 Hz.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Enum
{
    public enum ReportRateLv : byte
    {
        HZ_1000 = 0x00,
        HZ_500 = 0x01,
        HZ_250 = 0x02,
        HZ_125 = 0x03,
    }
}
