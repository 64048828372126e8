using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.CloudService.Interfaces
{
    public interface IDeviceRegistrationResult
    {
        DeviceRegistrationStatus DeviceRegistrationStatus { get; set; }

        List<CloudDeviceJson> Payload { get; set; }
    }
}
