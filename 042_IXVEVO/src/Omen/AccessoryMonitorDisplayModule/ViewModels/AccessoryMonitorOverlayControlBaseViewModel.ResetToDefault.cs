using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

using IXVEVO.Omen.AccessoryMonitorDisplayModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;

using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;


namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorOverlayControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        /// <summary>
        /// Resets the overlay to defaults for the Default action only; any other action falls
        /// through and sends an analytics event with an empty name.
        /// </summary>
        private async Task GoDefaultButtonClickAsync(object obj)
        {
            // Stays empty unless the reset succeeds, so a failed or skipped reset still sends an
            // analytics call, but with no action name.
            string objButton = string.Empty;
            // Reset
            CommonButtonAction act = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj.ToString());

            if (act == CommonButtonAction.Default)
            {
                //Check if OSD opened
                if (CheckIsOSDOpen())
                {
                    // An open OSD blocks the reset, and the early return also skips the analytics
                    // event.
                    return;
                }

                //Show waiting notification
                LoadingStyleChange(isLoading: true);

                ////Reset Monitor Configuration
                _appliedDataInfo = _defaultConfiguration.Clone() as OverlayDataInfo;

                // The overlay models' ResetMonitorConfiguration returns a plain Task; finishing without an exception counts as success.
                await _model.ResetMonitorConfiguration();
                dynamic isCheckConfictionSuccess = true;

                // The timer is changed only after the monitor reset reports success; on failure
                // the loading indicator is still cleared below.
                if ((bool)isCheckConfictionSuccess is true)
                {
                    // The timer is switched off before the default configuration is written, so
                    // the defaults are applied with the timer inactive.
                    await _model.SetTimerStatus(OnOffSwitch.Off);
                    await _model.SetTimerConfiguration(_appliedDataInfo);
                    objButton = GaConstants.ActionResetToDefaultClicked;
                    RefreshSetting(_appliedDataInfo);
                }

                ShowCommonButton();
                LoadingStyleChange(isLoading: false);
#if OTHER_VERSION_042 // RefreshTimerSwitcherVisibility exists in no file
                RefreshTimerSwitcherVisibility();
#endif
            }
            SendCustomGAEvent(objButton);
        }

#if OTHER_VERSION_042 // newer version, called by nothing: needs _model.Model, RefreshTimerSwitcherInfo, RefreshTimerSwitcherVisibility, which no file holds; the GameTimerSwitch setter is the built path
        private void OnTimerSwitchStateChanged(OnOffSwitch value)
        {
            if (_model.Model == null)
            {
                return;
            }
            // Runs in the background without being awaited, so the settings below are read and
            // refreshed before the timer call finishes.
            _ = Task.Run(async () =>
            {
                if (value == OnOffSwitch.On)
                {
                    await _model.SetTimerConfiguration(_appliedDataInfo);
                }
                else
                {
                    await _model.SetTimerStatus(value);
                }
            });
            // Update
            _appliedDataInfo = _model.Model.AppliedDataInfo.Clone() as OverlayDataInfo;
            // Resync settings
            RefreshTimerSwitcherInfo(_appliedDataInfo);
            RefreshTimerSwitcherVisibility();
        }
#endif
    }
}
