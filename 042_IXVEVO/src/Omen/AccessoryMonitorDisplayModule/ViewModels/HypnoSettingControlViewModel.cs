using IXVEVO.Omen.AccessoryMonitorDisplayModule.Helper;
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Resources;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.Constants;
using IXVEVO.Omen.Features.Services.Profiles.Common.Types;
using SettingDataType = IXVEVO.Omen.Features.Services.Profiles.Common.Types.AccessoryMonitorSettingData.SettingDataType;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    /// <summary>
    /// Hypno-specific view model used in the AccessoryMonitor Module.
    /// </summary>
    public class HypnoSettingControlViewModel : AccessoryMonitorSettingControlBaseViewModel
    {
    }
}
