using System.Collections.Generic;
using System.Net;

namespace IXVEVO.Omen.Core.Common.CloudService.Interfaces
{
    public interface IDeviceRegistrationResult
    {
        DeviceRegistrationStatus DeviceRegistrationStatus { get; set; }

        List<CloudDeviceJson> Payload { get; set; }

        HttpStatusCode HttpStatusCode { get; set; }
    }
}
