/*
 * Byte codes 0x00 to 0x06: DPI_BTN alone at 0x00, then six S1_S2 assignments from 0x01.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Enum
{
    public enum MultiBtnEnum : byte
    {
        DPI_BTN = 0x00,
        S1_S2_DPI = 0x01,
        S1_S2_LEFT = 0x02,
        S1_S2_RIGHT = 0x03,
        S1_S2_WHEEL = 0x04,
        S1_S2_WHEEL_UP = 0x05,
        S1_S2_WHEEL_DOWN = 0x06,
    }
}
