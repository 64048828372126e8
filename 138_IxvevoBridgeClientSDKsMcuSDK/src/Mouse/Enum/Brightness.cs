/*
 * Byte brightness codes in which each step up lowers brightness by 25 percent, with 0x00 at full
 * brightness.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Enum
{
    public enum Brightness : byte
    {
        PERCENT_100 = 0x00,
        PERCENT_75  = 0x01,
        PERCENT_50  = 0x02,
        PERCENT_25  = 0x03,
    }
}
