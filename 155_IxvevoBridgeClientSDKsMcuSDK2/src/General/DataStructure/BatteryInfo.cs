/*
 * Holds one battery report: the charge level, the auto-report interval and the charging state.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure
{
    public class BatteryInfo
    {
        public short BatteryLevel;
        public short AutoReportTimeInterval;
        public ChargingStatus ChargingStatus;
    }
}
