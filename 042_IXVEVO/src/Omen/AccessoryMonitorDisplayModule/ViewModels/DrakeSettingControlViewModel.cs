using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    /// <summary>
    /// Drake-specific view model used in the AccessoryMonitor Module.
    /// </summary>
    public class DrakeSettingControlViewModel : AccessoryMonitorSettingControlBaseViewModel
    {
    }
}
