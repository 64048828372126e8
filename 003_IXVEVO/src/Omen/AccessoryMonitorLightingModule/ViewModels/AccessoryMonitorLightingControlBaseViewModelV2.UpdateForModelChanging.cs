/*
 * Refreshes the lighting view after the model changes: for a duplicate display product it first
 * resets selection to the first device and rebuilds the device list, then reloads lighting
 * settings and brightness.
 */
namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    using System;
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
    using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
    using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
    using IXVEVO.Omen.Core.UI.Common.ViewModels;
    using Microsoft.Win32;
    using Prism.Events;

    public partial class AccessoryMonitorLightingControlBaseViewModelV2 : AccessoryMonitorBaseViewModel,
        IOmenWindowEventAware
    {
        public async void UpdateForModelChanging()
        {
            if(AccessoryDisplayHelper.Instance.IsDeviceDuplicate(this._displayProduct))
            {
                // Index 0 and cleared apply-to-all are set before the model and combo box are
                // updated, so both refer to the first device.
                this._deviceIndex = 0;
                this._isAppliedToAll = false;
                this._model.SetDisplayIndex(this._deviceIndex);
                // The selector is hidden while its items are replaced, then shown again.
                this.DeviceSelectionVisible = false;
                this.DeviceSelectionComboBox = this.GetDisplaySelectionComboBox();
                this.DeviceSelectionVisible = true;
                this._model.DeviceNotification();
            }
            // Settings reload after any reset, so they follow the index chosen above.
            await this.RefreshSetting(this.GetLastLightingInfo(), this._model.GetApplyAllZonesReg(), true);
            this.UpdateBrightnessBinding(this._model.GetLEDBrightness(this._currentZone));
        }
    }
}
