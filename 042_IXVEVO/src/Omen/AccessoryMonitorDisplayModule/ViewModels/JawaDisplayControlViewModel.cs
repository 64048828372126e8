/*
 * Handles profile switches for this display device. When a switch starts, it queues a loading
 * style on the UI thread. When the switch finishes and the view is active with profile support, it
 * resets the device selection for duplicate devices, then reloads the configuration and refreshes
 * the settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public class JawaDisplayControlViewModel : AccessoryMonitorDisplayControlBaseViewModel
    {
        protected override void OnProfileChanged()
        {
            this.LogInfo($"----------[DISPLAY] OnProfileChanged----------");

            // BeginInvoke queues the work on the application's dispatcher and returns at once, so
            // the loading style is applied later on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadingStyleChange(true);
            }));
        }

        protected override void OnProfileChangedFinish()
        {
            this.LogInfo($"----------[DISPLAY] OnProfileChangedFinish----------");
            if (IsActive && _model.ProfileSupport)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(
             async () =>
             {
                 // For duplicate devices, the selection returns to index 0 and apply-to-all is
                 // cleared before the model is told, so the settings load for the first device.
                 if (AccessoryDisplayHelper.Instance.IsDeviceDuplicate(_displayProduct))
                {
                    _deviceIndex = 0;
                    _isAppliedToAll = false;
                    _model.SetDisplayIndex(_deviceIndex);

                    DeviceSelectionVisible = false;
                    DeviceSelectionComboBox = GetDisplaySelectionComboBox();
                    DeviceSelectionVisible = true;
                    _model.DeviceNotification();
                }
                // The `as` cast turns any result that is not DisplayDataInfo into null, and that
                // null is passed to RefreshSetting and stored as the applied data.
                _appliedDataInfo = (await _model.GetDisplayConfiguration()) as DisplayDataInfo;
                RefreshSetting(_appliedDataInfo);
                ShowCommonButton();
            }));
            }
        }
    }
}
