/*
 * Byte codes for a charged device; 0 means none, and the remaining codes are written in decimal.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum
{
    public enum ChargingDevice : byte
    {
        CHARGING_DEVICE_NONE = 0,
        //Value in Dec
        CHARGING_DEVICE_OTHER = 52,
        CHARGING_DEVICE_MCCREE = 60,
    }
}
