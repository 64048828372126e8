/*
 * Reloads settings after a device change: a duplicate display product resets the selection to the
 * first device and rebuilds the device list, then current data, enhance level and, when supported,
 * per-mode settings are fetched and handed to RefreshSetting.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public partial class AccessoryMonitorPictureBaseViewModelV2 : AccessoryMonitorBaseViewModel
    {
        public async void DeviceUpdate()
        {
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

            this._appliedData = await _model.GetCurrentData();
            var hpEnhanceLevel = await _model.GetHPEnhanceLevel();

            if (_model.SupportDataByEachMode)
            {
                // Runs after GetCurrentData because it takes the just-fetched applied data as
                // input.
                this._appliedSettingsData = await _model.GetCurrentSettingsData(_appliedData);
            }

            // When per-mode data is unsupported, the previously stored settings data is passed
            // unchanged.
            RefreshSetting(_appliedData, hpEnhanceLevel, _appliedSettingsData);
        }
    }
}
