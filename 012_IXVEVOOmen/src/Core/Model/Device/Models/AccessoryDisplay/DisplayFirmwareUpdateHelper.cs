/*
 * Tracks, for one display product, whether each connected unit has newer firmware available, and
 * persists the results in registry-backed storage under a subkey built from the product name plus
 * the unit's serial number. A one-shot timer drives the check: when the product maps to an
 * attached accessory, a background task fetches the cloud config list once, then for each
 * connected display handle stores the local firmware version and compares it with the product's
 * cloud entry. The local version must be stored before the comparison, because the comparison
 * reads it back from storage. Each check re-arms the timer for one day, and GetSoftPaqUrl turns
 * the stored SoftPaq number into a download link.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay
{
    public class DisplayFirmwareUpdateHelper
    {
        protected DisplayProductEnum _displayProduct = DisplayProductEnum.None;

        /// <summary>
        /// This lock is static, so Stop/Interval/Start sequences are serialized across every helper
        /// instance, even though each instance owns its own timer.
        /// </summary>
        private static readonly object _fwUpdateTimerLocker = new object();
        private readonly Common.Storage.IStorage _globalStorage;
        private readonly Timer _checkVersionTimer;

        public const string FIRMWARE_VERSION = "FirmwareVersion";
        public const string NEW_FIRMWARE_AVAILABLE = "NewFirmwareAvailable";
        public const string SOFTPAQ_NUMBER = "SoftPaqNumber";

        public string SoftPaqUrl => GetSoftPaqUrl();

        public DisplayFirmwareUpdateHelper(DisplayProductEnum displayProductEnum)
        {
            _displayProduct = displayProductEnum;
            _globalStorage = new Common.Storage.RegistryStorage($"SOFTWARE\\IXVEVO\\OMEN Ally\\DisplayFWUpdate\\{_displayProduct.ToString()}");

            _checkVersionTimer = new Timer();
            _checkVersionTimer.Elapsed += OnCheckVersionEvent;
            // With AutoReset off, the timer fires once per Start; OnCheckVersionEvent re-arms it
            // at its end.
            _checkVersionTimer.AutoReset = false;
        }

        public bool GetNewFirmwareAvailable(string serialNumber)
        {
            // The per-unit subkey is the product name followed by the serial number, matching the
            // key that CheckLocalFirmwareVersion and DownloadSettingsFromCloud write. A missing
            // value reads as false.
            object o = _globalStorage.GetValue($"{_displayProduct.ToString()}{serialNumber}", NEW_FIRMWARE_AVAILABLE);
            return (o != null && Convert.ToBoolean(o));
        }

        public void FirmwareUpdateTimerTrigger(double milliSeconds)
        {
            lock (_fwUpdateTimerLocker)
            {
                // Stopping before changing Interval restarts the countdown from now, so repeated
                // calls postpone the check rather than stacking elapsed events.
                _checkVersionTimer.Stop();
                _checkVersionTimer.Interval = milliSeconds;
                _checkVersionTimer.Start();
            }
        }

        public void OnCheckVersionEvent(object sender, ElapsedEventArgs e)
        {
            this.LogInfo("Begin check version", nameof(OnCheckVersionEvent));
            if (AccessoryDisplayHelper.DisplayConvertAccessoryTypeTable.ContainsKey(_displayProduct))
            {
                AccessoryEnums.AccessoryType accessory = AccessoryDisplayHelper.DisplayConvertAccessoryTypeTable[_displayProduct];
                if (DeviceModel.Instance.IsAccessoryAttached(accessory))
                {
                    List<IntPtr> handles = AccessoryDisplayHelper.Instance.GetConnectedDisplayHandles(_displayProduct);
                    // The cloud work is not awaited, so the one-day re-arm below happens before
                    // the downloads and storage writes finish.
                    System.Threading.Tasks.Task.Run(async () =>
                    {
                        // The cloud list is serialized once here. A null result serializes to JSON
                        // null, so every display then gets a null table and takes the
                        // download-failed branch.
                        string cloudJsonString = JsonConvert.SerializeObject(await GetAllSkuTableFromCloud());
                        foreach (IntPtr tempHandle in handles)
                        {
                            string tempSerialNumber = AccessoryDisplayHelper.Instance.GetSerialNumber(tempHandle);
                            if (!string.IsNullOrEmpty(tempSerialNumber))
                            {
                                CheckLocalFirmwareVersion(tempHandle, tempSerialNumber);
                                // The table is deserialized again for each display, so every call
                                // gets its own list instead of sharing one instance.
                                DownloadSettingsFromCloud(tempSerialNumber, JsonConvert.DeserializeObject<List<DisplayFWUpdateDataInfo>>(cloudJsonString));
                            }
                            else
                            {
                                this.LogError("serialNumber: " + tempSerialNumber + " IsNullOrEmpty!", nameof(OnCheckVersionEvent));
                            }
                        }
                    });
                }
                else
                {
                    this.LogInfo($"{accessory} IsAccessoryAttached = false", nameof(OnCheckVersionEvent));
                }
            }
            else
            {
                this.LogError("Not found _displayProduct in DisplayConvertAccessoryTypeTable", nameof(OnCheckVersionEvent));
            }
            // This runs on every path, including unknown product and detached accessory, so
            // checking continues once a day.
            FirmwareUpdateTimerTrigger(TimeSpan.FromDays(1).TotalMilliseconds);
        }

        private void CheckLocalFirmwareVersion(IntPtr handle, string serialNumber)
        {
            // If the monitor reports no package version, an empty string is stored.
            // NewerFirmwareAvailable treats that as no update.
            string firmwareVersion = string.Empty;
            if (string.IsNullOrEmpty(serialNumber))
            {
                this.LogError($"{nameof(CheckLocalFirmwareVersion)} handle = {handle}, sn = {serialNumber}", nameof(CheckLocalFirmwareVersion));
                return;
            }
            string localVersion = Common.Monitor.MonitorVCPConfiguration.GetMonitorFWPackage(handle);

            if (!string.IsNullOrEmpty(localVersion))
            {
                firmwareVersion = localVersion;
            }

            string subKeyName = $"{_displayProduct.ToString()}{serialNumber}";
            _globalStorage.CreateSubKey(subKeyName);
            _globalStorage.SetValue(subKeyName, FIRMWARE_VERSION, firmwareVersion);
        }

        public void DownloadSettingsFromCloud(string serialNumber, List<DisplayFWUpdateDataInfo> updateInfoTable)
        {
            this.LogInfo($"DownloadSettingsFromCloud start", nameof(DownloadSettingsFromCloud));
            bool isNewFwAvailable = false;
            DisplayFWUpdateDataInfo findConfig = null;

            if (updateInfoTable != null)
            {
                this.LogInfo("updateInfoTable downloaded", nameof(DownloadSettingsFromCloud));
               
                // Only the first cloud entry whose DeviceType equals this product is used. The
                // serial number selects only the stored local version, not a cloud entry.
                findConfig = updateInfoTable.FirstOrDefault(i => { return i.DeviceType == _displayProduct; });
                isNewFwAvailable = NewerFirmwareAvailable(findConfig, serialNumber);
            }
            else
            {
                this.LogError("updateInfoTable download failed", nameof(DownloadSettingsFromCloud));
            }

            // A matching entry with SpNumber "1" forces the flag to false. When findConfig is
            // null, the comparison is false and the earlier result is kept.
            isNewFwAvailable = findConfig?.SpNumber == "1" ? false : isNewFwAvailable;

            this.LogInfo($"isNewFwAvailable: {isNewFwAvailable}", nameof(DownloadSettingsFromCloud));
            string subKeyName = $"{_displayProduct.ToString()}{serialNumber}";
            _globalStorage.CreateSubKey(subKeyName);
            _globalStorage.SetValue(subKeyName, NEW_FIRMWARE_AVAILABLE, isNewFwAvailable);

            if (isNewFwAvailable && findConfig != null)
            {
                // The SoftPaq number is written through the overload without a subkey name, so one
                // value is shared by all units of this product and the last unit with an update
                // wins. It is written only when an update is found, so a previous value stays in
                // place otherwise.
                _globalStorage.SetValue(SOFTPAQ_NUMBER, findConfig.SpNumber);
            }
        }

        private string GetSoftPaqUrl()
        {
            string url = "https://downloads.vendor.example/pub/softpaq/";
            string chinaUrl = "https://cn.downloads.vendor.example/pub/softpaq/";
            // Only the exact culture name zh-CN selects the alternate host. Every other culture
            // uses the default one.
            if (new CultureInfo(CultureInfo.CurrentCulture.Name).Name == "zh-CN")
            {
                url = chinaUrl;
            }
            string urlPrex = "sp{0}-{1}/sp{2}.exe";
            string value = _globalStorage.GetValue(SOFTPAQ_NUMBER) as string;
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            try
            {
                // A non-numeric or out-of-range stored value throws here and makes the method
                // return an empty string.
                int softpaqCode = Convert.ToInt32(value);
                int spStep = 500;
                int rangeFlag = softpaqCode / spStep;
                // Folders cover blocks of 500 numbers. For 1234: 1234/500 = 2, giving
                // sp1001-1500/sp1234.exe. For 1000: 1000/500 = 2, but the exact multiple drops it
                // to 1, giving sp501-1000/sp1000.exe.
                if (softpaqCode % spStep == 0)
                {
                    rangeFlag--;
                }
                // For 0, the exact-multiple step gives -1, which is clamped to 0, so the range is
                // 1-500.
                if (rangeFlag < 0)
                {
                    rangeFlag = 0;
                }
                int leftVal = rangeFlag * spStep + 1;
                int rightVal = leftVal + spStep - 1;
                // The original string value is used in the file name, not the parsed integer, so
                // its exact stored text appears there.
                urlPrex = string.Format(urlPrex, leftVal, rightVal, value);
            }
            catch (Exception ex)
            {
                this.LogError(ex.Message, nameof(GetSoftPaqUrl));
                return string.Empty;
            }
            this.LogInfo(urlPrex ?? "", nameof(GetSoftPaqUrl));
            return url + urlPrex;
        }

        /// <summary>
        /// 从云端把每个屏幕的配置文件全部拉下来。
        /// </summary>
        private async System.Threading.Tasks.Task<List<DisplayFWUpdateDataInfo>> GetAllSkuTableFromCloud()
        {
            Utilities.RestAPI api = new Utilities.RestAPI("https://config.vendor.example/config");
            string url = "/omen-display-fw-config-1.0";
            return await api.GetAsync<List<DisplayFWUpdateDataInfo>>(url, null);
        }

        /// <summary>
        /// Checks for newer firmware versions
        /// </summary>
        private bool NewerFirmwareAvailable(DisplayFWUpdateDataInfo cloudConfigInfo, string serialNumber)
        {
            this.LogInfo("NewerFirmwareAvailable start", nameof(NewerFirmwareAvailable));
            try
            {
                if (string.IsNullOrEmpty(serialNumber))
                {
                    this.LogError("serialNumber: " + serialNumber + " IsNullOrEmpty!", nameof(NewerFirmwareAvailable));
                    return false;
                }

                if (cloudConfigInfo == null)
                {
                    this.LogInfo($"cloudConfigInfo is null. _displayProduct: {_displayProduct}", nameof(NewerFirmwareAvailable));
                    return false;
                }
                // FwVersion comes from the single cloud entry for this product, and localVersion
                // is the value CheckLocalFirmwareVersion stored for this serial.
                string availableVersion = cloudConfigInfo.FwVersion;
                string localVersion = _globalStorage.GetValue($"{_displayProduct.ToString()}{serialNumber}", FIRMWARE_VERSION) as string;

                if (string.IsNullOrEmpty(localVersion))
                {
                    localVersion = string.Empty;
                    this.LogWarn("localVersion is empty", nameof(NewerFirmwareAvailable));
                    return false;
                }

                this.LogInfo($"cloudVersion = {availableVersion}, localVersion = {localVersion}", nameof(NewerFirmwareAvailable));

                // Any textual difference counts as available, including a cloud version that is
                // older than the local one or differs only in formatting.
                return availableVersion != localVersion;
            }
            catch (Exception ex)
            {
                this.LogError("exception: " + ex.Message, nameof(NewerFirmwareAvailable));
                return false;
            }
        }
    }
}
