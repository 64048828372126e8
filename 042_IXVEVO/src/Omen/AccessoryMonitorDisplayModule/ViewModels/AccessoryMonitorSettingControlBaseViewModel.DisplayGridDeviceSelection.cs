/*
 * Handles a selection change in the display grid's device list. When the helper reports the
 * current display product as a duplicate, the handler falls back to the first device and rebuilds
 * the selection combo box. In every case it then reloads the applied configuration and refreshes
 * the settings, feature limits, common buttons and feature status.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Views;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using System;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorSettingControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        private async void DisplayGridDeviceSelection_SelectionChangedAsync(object sender, SelectionChangedEventArgs e)
        {
            if (AccessoryDisplayHelper.Instance.IsDeviceDuplicate(_displayProduct))
            {
                // Falls back to the first device and clears the applied-to-all flag, then points
                // the model at that index.
                _deviceIndex = 0;
                _isAppliedToAll = false;
                _model.SetDisplayIndex(_deviceIndex);
                // The combo box is replaced while selection is hidden and shown again once the new
                // box is set.
                DeviceSelectionVisible = false;
                DeviceSelectionComboBox = this.GetDisplaySelectionComboBox();
                DeviceSelectionVisible = true;
                _model.DeviceNotification();
            }

            // The configuration is fetched only after any index reset, so in the duplicate case it
            // reflects device index 0.
            _appliedDataInfo = await _model.GetDisplayConfiguration();
            RefreshSetting(_appliedDataInfo);
            await FeatureLimitationCheck(true);
            this.ShowCommonButton();
            await SetFeatureStatus();
        }
    }
}
