/*
 * Handles the settings page's common button. For a Reset action, unless the OSD is open, it shows
 * loading, sets the applied settings from a clone of the model's defaults, awaits the monitor
 * reset, refreshes the view and buttons, and then sends an analytics event.
 */
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Models;
using Prism.Commands;
using System;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.Common;
using System.Windows.Interop;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Prism.Regions;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorSettingControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        #region Data
        private async Task OnCommonButtonClick(object obj)
        {
            this.LogInfo($"[SETTING] CommonButtonClick: {obj.ToString()}", nameof(CommonButtonClick));
            string gaAction = string.Empty;
            // Enum.Parse throws if the text of obj is not a CommonButtonAction name. Any other
            // parsed action skips the switch body.
            switch ((CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj.ToString()))
            {
                case CommonButtonAction.Reset:
                    // With the OSD open, this returns before the loading state or analytics
                    // change.
                    if (CheckIsOSDOpen())
                    {
                        return;
                    }
                    LoadingStyleChange(true);
                    _appliedDataInfo = _model.DefaultSettingData.Clone() as SettingDataInfo;
                    await  _model.ResetMonitorConfiguration();
                    gaAction = GaConstants.ActionResetToDefaultClicked;
                    // The view is refreshed only after the awaited reset finishes.
                    RefreshSetting(_appliedDataInfo);
                    ShowCommonButton();
                    LoadingStyleChange(false);
                    break;
            }
            // This runs for every parsed action; gaAction stays empty unless Reset ran.
            SendCustomGAEvent(gaAction);
        }
        #endregion
    }
}
