using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Enums;

namespace IXVEVO.Omen.Features.Services.Launch.Validation.Module.Models
{
    /// <summary>
    /// Start-up checks of the services and devices the app needs, and the user's "don't show again" choice.
    /// </summary>
    public interface IValidationModel
    {
        bool DontShowAgain { get; set; }
        Dictionary<string, ServiceStatus> GetHpNonWorkingServices();
        DeviceStatus GetHpDeviceStatus();
    }
}
