/*
 * Reacts to device changes by ignoring non-display or unattached-accessory events, then reloading
 * current picture data, enhance level and per-mode settings from the model and refreshing the view
 * under a loading style.
 */
using System;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public partial class AccessoryMonitorPictureBaseViewModelV2 : Core.UI.Common.ViewModels.AccessoryMonitorBaseViewModel
    {
        protected override async void DeviceChanged(DeviceChangeEventObject obj)
        {
            // The accessory type is mapped from _displayProduct; any event failing either check is
            // logged and skipped before the base handler runs.
            if (obj.Type != DeviceType.Display ||
                !DeviceModel.Instance.IsAccessoryAttached(DisplayProductConvertAccessoryType(_displayProduct)))
            {
                this.LogInfo($"Not a display device or not found attached", nameof(DeviceChanged));
                return;
            }
            base.DeviceChanged(obj);
            if (!IsActive)
                return;
            LoadingStyleChange(true);
            _appliedData = (await _model.GetCurrentData());
            var productData = (await _model.GetHPEnhanceLevel());
            // Per-mode settings depend on the freshly read current data; without mode support the
            // previous _appliedSettingsData is reused.
            if (_model.SupportDataByEachMode)
            {
                _appliedSettingsData = (await _model.GetCurrentSettingsData(_appliedData));
            }
            RefreshSetting(_appliedData, productData, _appliedSettingsData);
            LoadingStyleChange(false);
        }
    }
}
