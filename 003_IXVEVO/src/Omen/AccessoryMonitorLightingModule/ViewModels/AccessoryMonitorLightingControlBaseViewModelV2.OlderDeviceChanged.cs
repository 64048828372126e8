/*
 * Reacts to a device-change event by rebinding the display device and, only while this view model
 * is active, reloading brightness and reapplying the last lighting settings.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels;

public partial class AccessoryMonitorLightingControlBaseViewModelV2 : AccessoryMonitorBaseViewModel, IOmenWindowEventAware
{
  private async void DeviceChanged(DeviceChangeEventObject obj)
  {
    this.LogInfo($"----------[LIGHTING] DeviceChanged----------", "DeviceChanged");
    // Both conditions must hold: either a non-display event or no attached accessory for the
    // current display product only logs.
    if (obj.Type != DeviceType.display || !DeviceModel.Instance.IsAccessoryAttached(this.DisplayProductConvertAccessoryType(this._displayProduct)))
    {
      this.LogInfo($"Not a display device or not found attached", "DeviceChanged");
    }
    else
    {
      this.UpdateDisplayDevice(obj);
      // Inactive view models update the device but skip the brightness and lighting refresh.
      if (this.IsActive)
      {
        this.UpdateBrightnessBinding(this._model.GetLEDBrightness(this._currentZone));
        await this.RefreshSetting(this.GetLastLightingInfo(), this._model.GetApplyAllZonesReg(), true);
      }
    }
  }
}
