/*
 * Result of a registration call: the status, plus a list of CloudDeviceJson entries as its
 * payload.
 */
using System.Collections.Generic;

namespace IXVEVO.UnifiedLogin.Utilities.DeviceRegistration.Interfaces
{
    public interface IDeviceRegistrationResult
    {
        DeviceRegistrationStatus DeviceRegistrationStatus { get; set; }

        List<CloudDeviceJson> Payload { get; set; }
    }
}
