/*
 * Re-runs device-selection handling while showing a loading state. It fetches the display
 * configuration, stores it in _appliedDataInfo, and then runs the feature limitation check,
 * refreshes the settings, shows the common buttons and sets feature status, awaiting the async
 * steps in order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorSettingControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        private async Task DoRetryDeviceSelectionChanged()
        {
            this.LogInfo($"----------[SETTING] DoRetryDeviceSelectionChanged----------", nameof(DoRetryDeviceSelectionChanged));
            // When device selection is hidden or CheckIsOSDOpen returns true, the method only logs
            // and returns, leaving the loading state untouched.
            if (DeviceSelectionVisible && !CheckIsOSDOpen())
            {
                LoadingStyleChange(true);
                try
                {
                    if (_model.NeedCheckFWUpdateAvailable)
                    {
                        // The confirm dialog's visibility changes only when the model asks for the
                        // check; otherwise it keeps its current value.
                        FWUpdateConfirmDialogVM.IsShowConfirmDialog = _model.CheckFWUpdateAvailable();
                    }
                    dynamic result = await _model.GetDisplayConfiguration();
                    // The configuration is stored before the later steps run, and RefreshSetting
                    // receives that stored value.
                    this._appliedDataInfo = result;
                    await FeatureLimitationCheck(false);
                    RefreshSetting(this._appliedDataInfo);
                    ShowCommonButton();
                    await SetFeatureStatus();
                }
                finally
                {
                    // The loading state is cleared even when an awaited call throws.
                    LoadingStyleChange(false);
                }
            }
        }
    }
}
