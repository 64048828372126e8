/*
 * Holds the status of one registration attempt and, for TooManyDevices, the device list the
 * service returned.
 */
using IXVEVO.UnifiedLogin.Utilities.DeviceRegistration.Interfaces;
using System.Collections.Generic;

namespace IXVEVO.UnifiedLogin.Utilities.DeviceRegistration
{
    public class DeviceRegistrationResult : IDeviceRegistrationResult
    {
        public DeviceRegistrationStatus DeviceRegistrationStatus { get; set; }
        public List<CloudDeviceJson> Payload { get; set; }
    }
}
