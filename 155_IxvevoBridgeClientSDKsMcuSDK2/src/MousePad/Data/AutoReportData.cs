/*
 * Holds the three values AutoConvertReport decodes from an unsolicited report, taken from its
 * bytes 7, 8 and 9.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Data
{
    public class AutoReportData
    {
        public ChargingState ChargingState;
        public ChargingDevice ChargingDevice;
        public PowerSource PowerSource;

    }
}
