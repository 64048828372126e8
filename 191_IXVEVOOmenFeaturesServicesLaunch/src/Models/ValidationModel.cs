using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities.Settings;

namespace IXVEVO.Omen.Features.Services.Launch.Validation.Module.Models
{
    /// <summary>
    /// Reads the service and device state through the common helpers; the "don't show again" choice
    /// is kept in the app settings.
    /// </summary>
    public class ValidationModel : IValidationModel
    {
        private const string DontShowAgainKey = "ValidationDontShowAgain";
        private readonly IOmenCommandCenterSettingsProvider _settingsProvider;

        public ValidationModel(IOmenCommandCenterSettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;
        }

        public bool DontShowAgain
        {
            get => _settingsProvider.GetBooleanValue(DontShowAgainKey);
            set => _settingsProvider.SetBooleanValue(DontShowAgainKey, value);
        }

        public Dictionary<string, ServiceStatus> GetHpNonWorkingServices()
        {
            return OmenServicesHelper.GetHpNonWorkingServices();
        }

        public DeviceStatus GetHpDeviceStatus()
        {
            return OmenDevicesHelper.GetHpDeviceStatus();
        }
    }
}
