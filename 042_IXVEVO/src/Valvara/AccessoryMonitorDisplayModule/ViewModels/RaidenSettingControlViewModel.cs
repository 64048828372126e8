/*
 * Setting-control view model adding nothing to AccessoryMonitorSettingControlBaseViewModel.
 */
using IXVEVO.Omen.Core.UI.Common;
using Prism.Commands;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public class RaidenSettingControlViewModel : AccessoryMonitorSettingControlBaseViewModel
    {
    }
}
