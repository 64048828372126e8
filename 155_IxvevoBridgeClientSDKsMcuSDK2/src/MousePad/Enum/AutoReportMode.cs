/*
 * Byte auto-report modes: 0 turns reporting off, 1 selects the timer mode and 2 the trigger mode.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum
{
    public enum AutoReportMode : byte
    {
        AUTO_REPORT_STATE_OFF = 0,
        AUTO_REPORT_STATE_TIMER = 1,
        AUTO_REPORT_STATE_TRIGGER = 2,
    }
}
