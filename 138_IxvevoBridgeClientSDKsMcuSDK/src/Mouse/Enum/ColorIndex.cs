/*
 * Int-backed codes spaced three apart, where SET_COLOR_n equals 3*(n+1); for example, SET_COLOR_2
 * is 0x09.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Enum
{
    public enum ColorIndex
    {
        SET_COLOR_0 = 0x03,
        SET_COLOR_1 = 0x06,
        SET_COLOR_2 = 0x09,
        SET_COLOR_3 = 0x0C,
        SET_COLOR_4 = 0x0F,
    }
}
