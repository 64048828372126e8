/*
 * Setting-control view model adding nothing to AccessoryMonitorSettingControlBaseViewModel.
 */
using IXVEVO.Omen.Core.UI.Common;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public class SpikeSettingControlViewModel : AccessoryMonitorSettingControlBaseViewModel
    {
    }
}
