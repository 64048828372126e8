/*
 * Saves a mouse's device settings and DPI level details as JSON under the module's profile subkey,
 * replacing null query results with defaults.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using Newtonsoft.Json;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.StorageBackup
{
    public class McCreeLegacyHandler : LegacyProfileHandler
    {
        public int McCreeHandle { get; set; }

        public McCreeLegacyHandler(string module, int mcCreeHandle) : base(module)
        {
            McCreeHandle = mcCreeHandle;
        }

        protected override void OnHandled()
        {
            var mouseKey = ProfileStorageUtility.GetSubKeyInProfile(moduleId);

            // .Result blocks until the device query completes; a null result becomes a 125 Hz
            // report rate, DPI level 1 and 1 mm lift cutoff.
            var deviceInfo = Ixvevo.Bridge.Client.SDKs.McuSDK2.McuMouseHelper.GetDeviceInfo(McCreeHandle).Result ?? new DeviceInfo()
            {
                ReportRateLv = ReportRateLv.HZ_125,
                DPILv = DPILv.LV_01,
                LiftCutOffLv = LiftCutOffLv.MM_1,
            };
            // Null members are left out of the JSON.
            var contents = JsonConvert.SerializeObject(deviceInfo, new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
            });
            Storage.SetValue(mouseKey, nameof(DeviceInfo), contents);

            // A null DPI result is stored as a default-constructed DPILevelDetail.
            var dpiInfo = Ixvevo.Bridge.Client.SDKs.McuSDK2.McuMouseHelper.GetDpiLevelInfo(McCreeHandle).Result ?? new DPILevelDetail();
            contents = JsonConvert.SerializeObject(dpiInfo, new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
            });
            Storage.SetValue(mouseKey, "DpiLevelInfo", contents);
        }
    }
}
