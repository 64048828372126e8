/*
 * Inverted byte flag where 0 turns charging on and 1 turns it off.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum
{
    public enum ChargingOnOff : byte
    {
        CHARGING_ON = 0,
        CHARGING_OFF = 1,
    }
}
