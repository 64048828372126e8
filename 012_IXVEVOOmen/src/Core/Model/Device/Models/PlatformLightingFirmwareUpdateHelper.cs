/*
 * Checks the chassis lighting firmware against a cloud table and records the result in per-device
 * registry storage. Initialize starts a one-shot timer only when the current device is in the
 * given list. Each tick reads the local version over HID, then downloads the cloud table, and
 * schedules the next tick a day later. The local version, the new-firmware flag and the package
 * number pass between steps only through storage, so DownloadSettingsFromCloud relies on
 * FirmwareVersion having been written first. SoftPaqUrl builds a download path from the stored
 * number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public class PlatformLightingFirmwareUpdateHelper
    {
        public const string FirmwareVersion = @"FirmwareVersion";
        public const string NewFirmwareAvailable = @"NewFirmwareAvailable";
        public const string SoftPaqNumber = @"SoftPaqNumber";

        /// <summary>
        /// HID handle index. -1 means no handle is open, and the previous value is closed before
        /// each new open.
        /// </summary>
        private int _handleIndex = -1;
        /// <summary>
        /// Storage under a registry key named after the current device type, so each device type
        /// keeps its own values.
        /// </summary>
        private IStorage _globalStorage = new RegistryStorage(@"SOFTWARE\IXVEVO\OMEN Ally\" + DeviceModel.Instance.GetDevice().ToString());

        private int _pid;
        private int _vid;
        private List<LightingPlatform> _lightingPlatformTable;
        private System.Timers.Timer _checkVersionTimer;
        /// <summary>
        /// Created on first access of Instance and reused afterwards.
        /// </summary>
        private static PlatformLightingFirmwareUpdateHelper _instance;

        /// <summary>
        /// Gets Instance
        /// </summary>
        public static PlatformLightingFirmwareUpdateHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlatformLightingFirmwareUpdateHelper();
                }

                return _instance;
            }
        }

        public string SystemID => DeviceModel.ThisSystemID;

        /// <summary>
        /// true if a newer version is available
        /// </summary>
        public bool IsNewFirmwareAvailable
        {
            get
            {
                object isNewAvai = _globalStorage.GetValue(NewFirmwareAvailable);

                // A missing value reads as false; any stored value goes through Convert.ToBoolean.
                return isNewAvai != null && Convert.ToBoolean(isNewAvai);
            }
        }

        public string SoftPaqUrl => GetSoftPaqUrl();

        /// <summary>
        /// The pid and vid are stored on every call, but the timer is created only when the current
        /// device type is in deviceList; otherwise no check ever runs.
        /// </summary>
        public void Initialize(List<DeviceEnums.DeviceType> deviceList, int pid, int vid)
        {
            _pid = pid;
            _vid = vid;
            var device = DeviceModel.Instance.GetDevice();

            if (deviceList.Contains(device))
            {
                // No Interval is set, so the first tick uses the timer's default of 100 ms.
                // AutoReset false makes it fire once until it is restarted.
                _checkVersionTimer = new System.Timers.Timer();
                _checkVersionTimer.Elapsed += OnCheckVersionEvent;
                _checkVersionTimer.AutoReset = false;
                _checkVersionTimer.Start();
            }
        }

        private void OnCheckVersionEvent(object sender, ElapsedEventArgs e)
        {
            this.LogInfo("Begin check version");
            // The check runs on the thread pool and is not awaited, so the timer is rescheduled at
            // once rather than after the check ends. The local read comes first because the cloud
            // comparison reads the stored local version.
            Task.Run(async () =>
            {
                await CheckLocalFirmwareVersion();

                await DownloadSettingsFromCloud();
            });

            _checkVersionTimer.Stop();
            // After the first tick the timer fires once a day.
            _checkVersionTimer.Interval = TimeSpan.FromDays(1).TotalMilliseconds;
            _checkVersionTimer.Start();
        }

        /// <summary>
        /// Get local firmware version by using SDK, and save it into local storage
        /// </summary>
        private async Task CheckLocalFirmwareVersion()
        {
            try
            {
                byte[] result = new byte[58];
                // Closing first releases any handle left from an earlier run; on the first run the
                // index is -1.
                await HIDHelper.CloseDeviceAsync(_handleIndex);
                int res = await HIDHelper.OpenDeviceAsync(_pid, _vid, string.Empty);
                _handleIndex = res;

                // A negative index means the open failed. The stored version is cleared, so the
                // cloud comparison reports no new firmware.
                if (_handleIndex < 0)
                {
                    this._globalStorage.SetValue(FirmwareVersion, string.Empty);
                    this.LogError("Cannot open hid handle");
                    return;
                }

                result = await TyphonChasisLightingSDK.TyphonChasisLightingHelper.GetFWVersionCommand(_handleIndex);

                await HIDHelper.CloseDeviceAsync(_handleIndex);

                // Example: bytes 2, 1, 5 and 3 at indexes 1, 3, 4 and 6 give "2.105.3". The byte
                // at index 4 is padded to "05" and joined to the byte at index 3 without a dot.
                res = result[1];
                string masterVersion = res.ToString();
                res = result[3];
                string packetVersion = res.ToString();
                res = result[4];
                string s421 = res.ToString();
                // A one-digit value gets a leading zero; values from 10 to 255 are kept as they
                // are.
                string adjustedS421 = s421.Length == 1 ? @"0" + s421 : s421;
                res = result[6];
                string hubVersion = res.ToString();

                string localVersion = masterVersion + "." + packetVersion + adjustedS421 + "." + hubVersion;

                this._globalStorage.SetValue(FirmwareVersion, localVersion);
            }
            catch (Exception ex)
            {
                // Any failure, including a short reply from the SDK, leaves an empty version,
                // which NewerFirmwareAvailable treats as no update.
                this._globalStorage.SetValue(FirmwareVersion, string.Empty);
                this.LogError($"Exception: {ex.Message}");
            }
        }

        /// <summary>
        ///  To check new firmware version from cloud
        /// </summary>
        /// <returns></returns>
        public async Task DownloadSettingsFromCloud()
        {
            this.LogInfo("Enter");
            bool isNewFwAvailable = false;

            // A null table means the download failed, and the flag is then stored as false.
            this._lightingPlatformTable = await GetAllSkuTableFromCloud();

            LightingPlatform cloudConfigInfo = null;
            if (this._lightingPlatformTable != null)
            {
                this.LogInfo("_lightingPlatformTable downloaded");
                // Takes the first entry whose Device contains this system ID. With no match,
                // cloudConfigInfo stays null and no update is reported.
                cloudConfigInfo = _lightingPlatformTable.FirstOrDefault(i => i.Device.Contains(this.SystemID));

                isNewFwAvailable = NewerFirmwareAvailable(cloudConfigInfo);
            }
            else
            {
                this.LogError("_lightingPlatformTable download failed");
            }

            // An entry whose SpNumber is "1" always clears the flag, whatever the version
            // comparison gave.
            isNewFwAvailable = (cloudConfigInfo?.SpNumber == "1") ? false : isNewFwAvailable;
            this.LogInfo($"isNewFwAvailable: {isNewFwAvailable}");
            // The flag is written on every run, so an earlier true is overwritten. The package
            // number is written only when an update is reported; otherwise it keeps its last
            // value.
            this._globalStorage.SetValue(NewFirmwareAvailable, isNewFwAvailable);
            if (isNewFwAvailable && cloudConfigInfo != null)
            {
                this._globalStorage.SetValue(SoftPaqNumber, cloudConfigInfo.SpNumber);
            }
        }

        private string GetSoftPaqUrl()
        {
            string usServer = "https://downloads.example/pub/softpaq/";
            string cnServer = "https://cn-downloads.example/pub/softpaq/";
            // Only the zh-CN culture switches to the second server; every other culture uses the
            // first.
            var currentLanguageCultureInfo = new CultureInfo(CultureInfo.CurrentCulture.Name);
            if (currentLanguageCultureInfo.Name == "zh-CN")
            {
                usServer = cnServer;
            }

            string baseUrl = @"sp{0}-{1}/sp{2}.exe";
            string softPaqNumber = this._globalStorage.GetValue(SoftPaqNumber) as string;

            if (string.IsNullOrEmpty(softPaqNumber))
            {
                return String.Empty;
            }

            try
            {
                // A non-numeric stored value throws here, and the method then returns an empty
                // string.
                int spNumber = Convert.ToInt32(softPaqNumber);

                int numberPerFolder = 500;
                // Numbers are grouped in folders of 500. For example, 1234 gives folder 2 and the
                // range 1001-1500. 1000 divides evenly, so it becomes folder 1 with the range
                // 501-1000, which keeps the top number in its own folder.
                int folderIndex = spNumber / numberPerFolder;
                if (spNumber % numberPerFolder == 0)
                {
                    folderIndex--;
                }

                // Numbers of zero or below are clamped to the first folder, with the range 1-500.
                if (folderIndex < 0)
                {
                    folderIndex = 0;
                }

                int start = folderIndex * numberPerFolder + 1;
                int end = start + numberPerFolder - 1;
                baseUrl = string.Format(baseUrl, start, end, softPaqNumber);
            }
            catch (Exception ex)
            {
                this.LogError(ex.Message);
                return String.Empty;
            }

            this.LogInfo(baseUrl ?? "");

            return usServer + baseUrl;
        }

        /// <summary>
        /// Get lighting firmware information from cloud
        /// </summary>
        private async Task<List<LightingPlatform>> GetAllSkuTableFromCloud()
        {
            var restApi = new RestAPI("https://config.example/config");
            string url = "/omen-dt-lighting-fw-config-1.0";

            // The result is returned as is; DownloadSettingsFromCloud treats null as a failed
            // download.
            return await restApi.GetAsync<List<LightingPlatform>>(url);
        }

        private bool NewerFirmwareAvailable(LightingPlatform cloudConfigInfo)
        {
            try
            {
                if (cloudConfigInfo == null)
                {
                    this.LogInfo($"cloudConfigInfo is null. SSID: {this.SystemID}");
                    return false;
                }

                string cloudVersion = cloudConfigInfo.FwVersion;

                string localVersion = this._globalStorage.GetValue(FirmwareVersion) as string;

                if (string.IsNullOrEmpty(localVersion))
                {
                    localVersion = string.Empty;
                    this.LogWarn("localVersion is empty");
                    return false;
                }

                this.LogInfo($"cloudVersion = {cloudVersion}, localVersion = {localVersion}");

                // Any difference between the cloud and local strings counts as newer; the versions
                // are compared as text, not by order.
                return cloudVersion != localVersion;
            }
            catch (Exception ex)
            {
                this.LogError($"exception: {ex.Message}");
                return false;
            }
        }
    }
}
