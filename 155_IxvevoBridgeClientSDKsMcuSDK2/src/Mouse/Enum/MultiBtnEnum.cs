/*
 * Button codes numbered implicitly from DPI_BTN at 0 to S1_S2_WHEEL_DOWN at 6, so reordering the
 * members changes their values.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum
{
    public enum MultiBtnEnum : byte
    {
        DPI_BTN,
        S1_S2_DPI,
        S1_S2_LEFT,
        S1_S2_RIGHT,
        S1_S2_WHEEL,
        S1_S2_WHEEL_UP,
        S1_S2_WHEEL_DOWN
    }
}
