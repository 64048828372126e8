/*
 * Byte charging states in hex; apart from 0, they run from 0x04 to 0x2C in steps of 8, so the
 * values are not contiguous.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum
{
    public enum ChargingState : byte
    {
        CHARGING_STATE_DISABLED = 0x00,
        CHARGING_STATE_STANDBY = 0x04,
        CHARGING_STATE_CHARGING = 0x0C,
        CHARGING_STATE_FAULT = 0x14,
        CHARGING_STATE_DPM = 0x1C,
        CHARGING_STATE_CHARGING_COMPLETE = 0x24,
        CHARGING_STATE_EPT = 0x2C,
    }
}
