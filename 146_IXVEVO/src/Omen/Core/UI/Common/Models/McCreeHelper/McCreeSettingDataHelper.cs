/*
 * Keeps the mouse's device settings, including report rate, DPI level and lift cut-off, and its
 * DPI level table as JSON strings in a profile storage, through one lazily created shared
 * instance. The setters can first push a value to the device through McuMouseHelper, and then
 * store it only if that call succeeds. The getters return the stored value; when none is stored,
 * they write and return built-in defaults. Writing to the device's flash is a separate call,
 * StoreSettingsToFlash.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper
{
    /// <summary>
    /// Mouse Lighting Value Class
    /// </summary>
    public class McCreeSettingDataHelper
    {
        /// <summary>
        /// Device identity read by Handle; while it is null, Handle is -1.
        /// </summary>
        public HWID Target;

        public static McCreeSettingDataHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new McCreeSettingDataHelper();
                }
                return _instance;
            }
        }

        public int Handle
        {
            get
            {
                // Parses PID and VID as hexadecimal and opens the device again on every read,
                // blocking on the result.
                return null == Target ? -1 : McuMouseHelper.OpenDevice(Convert.ToInt32(Target.PID, 16), Convert.ToInt32(Target.VID, 16), Target.InterfaceString).Result;
            }
        }

        /// <summary>
        /// 桌上保存的档案名
        /// </summary>
        private static IStorage _storage = ProfileFactory.CreateProfileStorage("AccMouseSettingsV2");
        private static McCreeSettingDataHelper _instance = null;

        /// <summary>
        /// Constructor
        /// </summary>
        private McCreeSettingDataHelper()
        {
        }
        /// <summary>
        /// Each read builds a new object with a 125 report rate, 1600 dpi and a 2 mm lift cut-off.
        /// </summary>
        public DeviceInfo DefaultDeviceInfo
        {
            get
            {
                return new DeviceInfo()
                {
                    ReportRateLv = ReportRateLv.LV_Report_Rate_125,
                    DPILv = DPILv.LV_1600dpi,
                    LiftCutOffLv = LiftCutOffLv.LOD_2mm
                };
            }
        }

        /// <summary>
        /// Each read builds a new table filled in by SetDefaultDPI_8.
        /// </summary>
        public DPILevelDetail DefaultDpiInfo
        {
            get
            {
                var info = new DPILevelDetail();
                info.SetDefaultDPI_8();
                return info;
            }
        }

        /// <summary>
        /// 產品端配置裝置的參數, 讀設定指令詢問, 0x01
        /// </summary>
        public bool SetDeviceInfo(DeviceInfo deviceInfo, bool applyToHw = false)
        {
            if (deviceInfo == null)
            {
                return false;
            }

            // With applyToHw, the device is written first and storage is left unchanged if that
            // fails; without it, only storage changes. The device call blocks on its result.
            if (applyToHw && !McuMouseHelper.SetDeviceInfo(Handle, deviceInfo).Result)
            {
                return false;
            }
            return _storage.SetValue("DeviceInfo", GetJsonString(deviceInfo));
        }

        /// <summary>
        /// 產品端配置DPI參數設定, 讀設定指令詢問, 0x10
        /// </summary>
        public bool SetDpiLevelInfo(DPILevelDetail dpiInfo, bool applyToHw = false)
        {
            if (dpiInfo == null)
            {
                return false;
            }

            if (applyToHw && !McuMouseHelper.SetDpiLevelInfo(Handle, dpiInfo).Result)
            {
                return false;
            }
            // Stored as JSON text under "DpiLevelInfo", the same key GetMouseDpiLevelSettings
            // reads.
            return _storage.SetValue("DpiLevelInfo", GetJsonString(dpiInfo));
        }

        public bool StoreSettingsToFlash()
        {
            // Unlike the setters, this does not depend on an applyToHw flag; it blocks on the task
            // result.
            return McuMouseHelper.StoreSettingsToFlash(Handle).Result;
        }

        public DeviceInfo GetMouseInfoSettings()
        {
            string jsonString = _storage.GetValue("DeviceInfo") as string;
            // A missing value, or one that is not a string, counts as empty: the defaults are
            // stored, and a second freshly built default object is returned.
            if (string.IsNullOrEmpty(jsonString))
            {
                _storage.SetValue("DeviceInfo", GetJsonString(DefaultDeviceInfo));
                return DefaultDeviceInfo;
            }
            return ConvertJsonObject<DeviceInfo>(jsonString);
        }

        public DPILevelDetail GetMouseDpiLevelSettings()
        {
            string jsonString = _storage.GetValue("DpiLevelInfo") as string;
            if (string.IsNullOrEmpty(jsonString))
            {
                _storage.SetValue("DpiLevelInfo", GetJsonString(DefaultDpiInfo));
                return DefaultDpiInfo;
            }
            return ConvertJsonObject<DPILevelDetail>(jsonString);
        }

        public T ConvertJsonObject<T>(string jsonString)
        {
            // Unknown JSON members are skipped instead of throwing, and null values leave the
            // property at the value its object was constructed with.
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };
            return JsonConvert.DeserializeObject<T>(jsonString, jsonSerializerSettings);
        }

        public string GetJsonString(object data)
        {
            // Null properties are left out, so when read back they keep whatever the type's
            // constructor sets.
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
            };

            return JsonConvert.SerializeObject(data, jsonSerializerSettings);
        }
    }
}
