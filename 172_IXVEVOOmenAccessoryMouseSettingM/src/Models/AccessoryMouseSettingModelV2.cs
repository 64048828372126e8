/*
 * Caches the mouse's current device and DPI settings and sends every read and write through one
 * shared helper singleton. ReloadMouseSetting fills the cache from the device. The Set methods
 * update the cache and push the values to the device, and StoreSettingsToFlash then persists them.
 * The comparison methods check candidate settings against the factory defaults or against the
 * cache.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV2.Models
{
    public class AccessoryMouseSettingModelV2 : IAccessoryMouseSettingModelV2
    {
        /// <summary>
        /// This field is static and shared, so setting TargetInfo on any instance retargets every
        /// instance.
        /// </summary>
        static McCreeSettingDataHelper _dataHelper = McCreeSettingDataHelper.Instance;
        private DeviceInfo _currentDeviceInfo;
        private DPILevelDetail _currentDpiInfo;

        public DeviceInfo CurrentDeviceInfo => _currentDeviceInfo;
        public DPILevelDetail CurrentDpiInfo => _currentDpiInfo;


        public DeviceInfo DefaultDeviceInfo => _dataHelper.DefaultDeviceInfo;

        public DPILevelDetail DefaultDpiInfo => _dataHelper.DefaultDpiInfo;

        public HWID TargetInfo { set => _dataHelper.Target = value; }


        public AccessoryMouseSettingModelV2()
        {
        }

        public bool ReloadMouseSetting()
        {
            // A negative handle returns false and leaves the cached settings untouched.
            if (_dataHelper.Handle < 0)
                return false;
            _currentDeviceInfo = _dataHelper.GetMouseInfoSettings();
            _currentDpiInfo = _dataHelper.GetMouseDpiLevelSettings();
            return true;
        }

        public bool IsDifferentFromFactorySetting(DeviceInfo deviceInfo, DPILevelDetail dpiInfo)
        {
            // Reports a difference when either comparison returns false, meaning the device part
            // or the DPI part does not match.
            return !deviceInfo.SettingCompareTo(DefaultDeviceInfo) || !dpiInfo.SettingCompareTo(DefaultDpiInfo);
        }

        public bool IsDifferentFromCurrentSetting(DeviceInfo deviceInfo, DPILevelDetail dpiInfo)
        {
            // Compares against the cache, which is null until ReloadMouseSetting or a Set call
            // gets past the handle check.
            return !deviceInfo.SettingCompareTo(_currentDeviceInfo) || !dpiInfo.SettingCompareTo(_currentDpiInfo);
        }

        public bool SetDeviceInfo(DeviceInfo deviceInfo)
        {
            if (_dataHelper.Handle < 0)
                return false;

            // The cache takes the new value before the write, so it holds that value whatever the
            // helper returns.
            _currentDeviceInfo = deviceInfo;
            return _dataHelper.SetDeviceInfo(deviceInfo, true);
        }
        public bool SetDpiInfo(DPILevelDetail deviceInfo)
        {
            if (_dataHelper.Handle < 0)
                return false;

            _currentDpiInfo = deviceInfo;
            return _dataHelper.SetDpiLevelInfo(deviceInfo, true);
        }

        public bool StoreSettingsToFlash()
        {
            // Unlike the other writes, this call does not check the handle first.
            return _dataHelper.StoreSettingsToFlash();
        }
    }
}
