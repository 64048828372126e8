/*
 * Queries two fixed device ids in order and returns the first status that is not Ok, or Ok when
 * both report Ok; the second device is skipped once the first fails.
 */
using IXVEVO.Omen.Core.Common.Enums;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public static class OmenDevicesHelper
    {
        public static DeviceStatus GetHpDeviceStatus()
        {
            string[] deviceIds = { @"SWC\HPIC0003", @"SWC\HPIC0004" };
            DeviceStatus deviceStatus = DeviceStatus.Ok;
            foreach (string deviceId in deviceIds)
            {
                deviceStatus = Utility.GetDeviceStatus(deviceId);
                if (deviceStatus != DeviceStatus.Ok) break;
            }
            return deviceStatus;
        }
    }
}
