/*
 * All is 0 and the remaining zones count up implicitly, so LED1 is 6, LED14 is 19, and Num is 20,
 * the number of members before it.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum
{
    public enum LightingZone : byte
    {
        All =0,
        Logo,
        Pad,
        LeftEdge,
        BottomEdge,
        RightEdge,
        LED1, LED2, LED3, LED4, LED5, LED6, LED7, LED8, LED9,
        LED10, LED11, LED12, LED13, LED14, //for 8/9 Zone MousePad
        Num,
    }
}
