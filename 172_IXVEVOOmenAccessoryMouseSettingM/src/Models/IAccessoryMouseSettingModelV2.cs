/*
 * Contract for the mouse settings model: reload the current values, compare candidate settings
 * with the factory defaults or the cached values, push device and DPI settings, and then persist
 * them to flash.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV2.Models
{
    public interface IAccessoryMouseSettingModelV2
    {
        bool ReloadMouseSetting();
        bool IsDifferentFromFactorySetting(DeviceInfo deviceInfo, DPILevelDetail dpiInfo);
        bool IsDifferentFromCurrentSetting(DeviceInfo deviceInfo, DPILevelDetail dpiInfo);
        DeviceInfo CurrentDeviceInfo { get; }
        DPILevelDetail CurrentDpiInfo { get; }
        DeviceInfo DefaultDeviceInfo { get; }
        DPILevelDetail DefaultDpiInfo { get; }

        bool SetDeviceInfo(DeviceInfo deviceInfo);
        bool SetDpiInfo(DPILevelDetail deviceInfo);
        bool StoreSettingsToFlash();
        /// <summary>
        /// Write-only; it selects which device the later calls address.
        /// </summary>
        HWID TargetInfo { set; }
    }
}
