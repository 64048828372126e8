using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum
{
    /// <summary>
    /// Each step up halves the timer interval, giving 2000 ms, 500 ms and 250 ms.
    /// </summary>
    public enum LedRunSpeed : byte
    {
        //Description,Color Loop:Slow
        //Step by step,1 step per 1 sec,mcu timer interval = 1000ms*2
        LED_RUN_SPEED_SLOW = 0,

        //Description,Color Loop:Medium
        //Step by step,2 steps per 1 sec,mcu timer interval = 1000ms*2/2=500ms
        LED_RUN_SPEED_MEDIUM = 1,

        //Description,Color Loop:Fast
        //Step by step,4 steps per 1 sec,mcu timer interval = 1000ms*2/4=250ms
        LED_RUN_SPEED_FAST = 2,
    }
}
