using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorSettingControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
    }
}
