using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Events;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Models;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib
{
    /// <summary>
    /// Firmware update logic shared by the Updates page and the background check: keeps the device
    /// list model, asks the update server for the newest firmware of each supported accessory,
    /// scans which of them are attached and at which version, and runs one update (download,
    /// digest check, update mode, flashing, reboot).
    /// </summary>
    public class FirmwareUpdateCommonLib
    {
        /// <summary>
        /// Set once the device list has been built, so a request to open the firmware page
        /// (FirmwareUpdateServer) waits until there is something to show.
        /// </summary>
        internal static readonly ManualResetEvent _firmwareMenuReady = new ManualResetEvent(false);

        private const int RebootWaitSeconds = 60;

        private readonly IFirmwareUpdateControlModel _firmwareUpdateControlModel;
        private readonly IEventAggregator _ea;
        private readonly DeviceScanner _deviceScanner = new DeviceScanner();
        private readonly SemaphoreSlim _refreshLock = new SemaphoreSlim(1, 1);

        public FirmwareUpdateCommonLib(IFirmwareUpdateControlModel firmwareUpdateControlModel, IEventAggregator ea)
        {
            _firmwareUpdateControlModel = firmwareUpdateControlModel;
            _ea = ea;
        }

        public FirmwareUpdateControlModel FirmwareModel => _firmwareUpdateControlModel as FirmwareUpdateControlModel;

        private DeviceInformationList DeviceList => _firmwareUpdateControlModel.AllDeviceInformationList;

        /// <summary>
        /// Builds the device list from the server and the attached devices (background check).
        /// </summary>
        public async Task UpdateDeviceState()
        {
            await UpateLocalDeviceListToLatest(true);
        }

        /// <summary>
        /// Devices arrived: a device that was rebooting after its update is back, and the list is
        /// scanned again.
        /// </summary>
        public void DevicesArrival()
        {
            foreach (var rebootEvent in _firmwareUpdateControlModel.MapRebootEvent.Values.ToList())
            {
                rebootEvent.Set();
            }
            _ = UpateLocalDeviceListToLatest(false);
        }

        public void DeviceStateChangedHandler(DeviceStateChangeEventData eventData)
        {
            CommonHelper.TraceLogInfo($"Device state changed, vid: {eventData?.VID} pid: {eventData?.PID} connected: {eventData?.Connected}");
            if (eventData != null && eventData.Connected)
            {
                DevicesArrival();
            }
            else
            {
                _ = UpateLocalDeviceListToLatest(false);
            }
        }

        /// <summary>
        /// Powered accessories came back: scan them again.
        /// </summary>
        public void PowerOn()
        {
            _ = UpateLocalDeviceListToLatest(false);
        }

        /// <summary>
        /// Accessories lost power: only devices in the middle of an update stay in the list.
        /// </summary>
        public void PowerOff()
        {
            DeviceList.DeviceInfoList = DeviceList.DeviceInfoList.Where(x => x.Updating).ToList();
        }

        /// <summary>
        /// Asks the server for the newest firmware of the given devices (by VID, FID and current
        /// version). With no devices given, every device the server lists is asked for. Returns
        /// null when the server gives no answer.
        /// </summary>
        public async Task<List<DeviceInformation>> GetLatestFwInfoFromCloud(List<DeviceInformation> devices)
        {
            _firmwareUpdateControlModel.ServerUrl = _firmwareUpdateControlModel.GetServerUrl();
            using (var restfulApi = new RestfulAPI(_firmwareUpdateControlModel.ServerUrl))
            {
                var request = new List<FirmwareReqPayload>();
                if (devices != null && devices.Count > 0)
                {
                    foreach (var device in devices)
                    {
                        request.Add(new FirmwareReqPayload
                        {
                            VID = device.Hwid.VID,
                            FID = device.FID,
                            Version = string.IsNullOrEmpty(device.CurrentVersion) ? DeviceScanner.UnknownRev : device.CurrentVersion
                        });
                    }
                }
                else
                {
                    var manifests = await restfulApi.GetListDevice();
                    if (manifests == null)
                    {
                        CommonHelper.TraceLogError("No device list from the update server");
                        return null;
                    }
                    foreach (var manifest in manifests)
                    {
                        request.Add(new FirmwareReqPayload { VID = manifest.VendorID, FID = manifest.FolderID, Version = DeviceScanner.UnknownRev });
                    }
                }

                var firmwares = await restfulApi.GetCheckVersion(request);
                if (firmwares == null)
                {
                    CommonHelper.TraceLogError("No firmware information from the update server");
                    return null;
                }
                return firmwares.Select(ToDeviceInformation).ToList();
            }
        }

        /// <summary>
        /// Scans which of the server's devices are attached, reads their firmware version and
        /// compares it with the newest one; the result replaces the model's device list. With
        /// getCloudListIfEmpty the server is asked first when no server list is held yet.
        /// </summary>
        public async Task UpateLocalDeviceListToLatest(bool getCloudListIfEmpty)
        {
            await _refreshLock.WaitAsync();
            try
            {
                if (getCloudListIfEmpty && DeviceList.DeviceInfosOnCloud.Count == 0)
                {
                    var cloudDevices = await GetLatestFwInfoFromCloud(null);
                    if (cloudDevices != null)
                    {
                        DeviceList.DeviceInfosOnCloud = cloudDevices;
                    }
                }

                var current = new List<DeviceInformation>(DeviceList.DeviceInfoList);
                var localDevices = new List<DeviceInformation>();
                foreach (var cloudDevice in new List<DeviceInformation>(DeviceList.DeviceInfosOnCloud))
                {
                    // A device in the middle of an update keeps its entry (the page holds it).
                    var updating = current.FirstOrDefault(x => x.Updating && GetDeviceKey(x) == GetDeviceKey(cloudDevice));
                    if (updating != null)
                    {
                        localDevices.Add(updating);
                        continue;
                    }

                    DeviceInformation connectedDevice = null;
                    try
                    {
                        connectedDevice = _deviceScanner.GetConnectedDevice(cloudDevice);
                        if (connectedDevice != null)
                        {
                            connectedDevice.CurrentVersion = await _deviceScanner.GetFirmwareVersion(connectedDevice);
                        }
                    }
                    catch (Exception ex)
                    {
                        CommonHelper.TraceLogError($"Scanning device {cloudDevice.ExternalName} failed: {ex.Message}");
                        connectedDevice = null;
                    }
                    if (connectedDevice == null)
                    {
                        continue;
                    }

                    connectedDevice.ExternalNameFromManifest = cloudDevice.ExternalNameFromManifest;
                    connectedDevice.IconName = cloudDevice.IconName;
                    connectedDevice.ExternalNameResourceKey = cloudDevice.ExternalNameResourceKey;
                    connectedDevice.DeviceType = cloudDevice.DeviceType;
                    // A version that could not be read offers no update.
                    connectedDevice.IsLatestVersion = connectedDevice.CurrentVersion == DeviceScanner.UnknownRev
                                                      || IsLatestVersion(connectedDevice.CurrentVersion, connectedDevice.LatestVersion);
                    if (string.Equals(connectedDevice.DisableUpdate, bool.TrueString, StringComparison.OrdinalIgnoreCase))
                    {
                        connectedDevice.IsEnabled = false;
                    }
                    localDevices.Add(connectedDevice);
                }

                DeviceList.DeviceListIsUpdatedVersion = localDevices.Where(x => x.IsLatestVersion).ToList();
                DeviceList.DeviceListIsNotUpdatedVersion = localDevices.Where(x => !x.IsLatestVersion).ToList();
                DeviceList.DividerShown = DeviceList.DeviceListIsUpdatedVersion.Count > 0 && DeviceList.DeviceListIsNotUpdatedVersion.Count > 0;
                // A new list instance, so the list recomputes its button and message flags.
                DeviceList.DeviceInfoList = localDevices;
            }
            finally
            {
                _refreshLock.Release();
                _firmwareMenuReady.Set();
            }
        }

        /// <summary>
        /// Marks the device as starting an update: updating, downloading, no progress, no error.
        /// </summary>
        public void UpdateDeviceInfoByUpdateFirmware(DeviceInformation deviceInfo)
        {
            deviceInfo.Updating = true;
            deviceInfo.DeviceState = UpdatingState.Downloading;
            deviceInfo.UpdatingProgressValue = 0;
            DeviceList.UpdateDeviceErrorMsg(deviceInfo, ErrorType.None);
            DeviceList.IsDonotTurnoffDeviceMsgVisible = true;
        }

        /// <summary>
        /// Update All stays enabled while any device other than the one given can be updated
        /// (null: any device).
        /// </summary>
        public void UpdateIsUpdateAllBtnEnabled(DeviceInformation updatingDevice)
        {
            DeviceList.IsUpdateAllBtnEnabled = new List<DeviceInformation>(DeviceList.DeviceInfoList)
                .Any(x => x != updatingDevice && x.IsUpdatable());
        }

        /// <summary>
        /// Downloads, checks and flashes the newest firmware into the device, then waits for it to
        /// come back and reads its version again. downloadTimeoutSeconds 0 means no time limit.
        /// Errors end up in the device's UpdatingErrorMsg.
        /// </summary>
        public async Task UpdateFirmware(DeviceInformation deviceInfo, int downloadTimeoutSeconds)
        {
            UpdateDeviceInfoByUpdateFirmware(deviceInfo);
            UpdateIsUpdateAllBtnEnabled(deviceInfo);
            var deviceKey = GetDeviceKey(deviceInfo);
            string fwPath = null;
            var errorType = ErrorType.None;
            try
            {
                var downloadTask = CommonHelper.TryDownloadFile(deviceInfo.DownloadURL, deviceKey, _ea);
                if (downloadTimeoutSeconds > 0
                    && await Task.WhenAny(downloadTask, Task.Delay(TimeSpan.FromSeconds(downloadTimeoutSeconds))) != downloadTask)
                {
                    errorType = ErrorType.DownloadingTimeout;
                    return;
                }
                using (var fs = await downloadTask)
                {
                    if (fs == null)
                    {
                        errorType = Networking.IsInternetAvailable ? ErrorType.DownloadingFail : ErrorType.NoInternetAvaiable;
                        return;
                    }
                    fwPath = fs.Name;
                    var digest = CommonHelper.CalcSHA256(fs);
                    if (digest == null || !string.Equals(digest, deviceInfo.Digest, StringComparison.OrdinalIgnoreCase))
                    {
                        CommonHelper.TraceLogError($"Firmware file digest {digest} differs from {deviceInfo.Digest}");
                        errorType = ErrorType.InValidFwFile;
                        return;
                    }
                }

                var rebootEvent = new AutoResetEvent(false);
                _firmwareUpdateControlModel.MapRebootEvent[deviceKey] = rebootEvent;

                var fwUpdateHelper = new FwUpdateHelper(deviceInfo, fwPath, _ea);
                deviceInfo.DeviceState = UpdatingState.UpdateMode;
                if (!await fwUpdateHelper.EnterDeviceUpdateMode())
                {
                    errorType = ErrorType.CommonError;
                    return;
                }

                deviceInfo.DeviceState = UpdatingState.Updating;
                var result = await fwUpdateHelper.UpdateFirmware();
                CommonHelper.TraceLogInfo($"Firmware update of {deviceInfo.ExternalName} returned {result}");
                if (result != 0)
                {
                    errorType = ErrorType.CommonError;
                    return;
                }

                // The device restarts with the new firmware; DevicesArrival signals its return.
                deviceInfo.DeviceState = UpdatingState.Rebooting;
                await Task.Run(() => rebootEvent.WaitOne(TimeSpan.FromSeconds(RebootWaitSeconds)));

                var version = await _deviceScanner.GetFirmwareVersion(deviceInfo);
                if (version != DeviceScanner.UnknownRev)
                {
                    deviceInfo.CurrentVersion = version;
                }
                deviceInfo.IsLatestVersion = IsLatestVersion(deviceInfo.CurrentVersion, deviceInfo.LatestVersion);
                if (!deviceInfo.IsLatestVersion)
                {
                    errorType = ErrorType.CommonError;
                    return;
                }
                deviceInfo.UpdatingProgressValue = 100;
            }
            catch (Exception ex)
            {
                CommonHelper.TraceLogError($"Firmware update of {deviceInfo.ExternalName} failed: {ex}");
                errorType = ErrorType.CommonError;
            }
            finally
            {
                _firmwareUpdateControlModel.MapRebootEvent.Remove(deviceKey);
                if (fwPath != null)
                {
                    try
                    {
                        CommonHelper.TryDeleteFile(fwPath);
                    }
                    catch (Exception ex)
                    {
                        CommonHelper.TraceLogError("Deleting firmware file failed: " + ex.Message);
                    }
                }
                DeviceList.UpdateDeviceErrorMsg(deviceInfo, errorType);
                deviceInfo.DeviceState = UpdatingState.None;
                deviceInfo.Updating = false;
                DeviceList.UpdateFirmwareUIStatus();
            }
        }

        /// <summary>
        /// True when the current version is not older than the newest one. Versions are dotted
        /// groups of hex numbers ("01.02.0A.03", as the device reports them); missing groups count
        /// as 0. Versions that are not of that form only count as latest when equal.
        /// </summary>
        public static bool IsLatestVersion(string currentVersion, string latestVersion)
        {
            if (string.IsNullOrEmpty(latestVersion))
            {
                return true;
            }
            if (string.IsNullOrEmpty(currentVersion))
            {
                return false;
            }

            var current = currentVersion.Split('.');
            var latest = latestVersion.Split('.');
            for (int i = 0; i < Math.Max(current.Length, latest.Length); i++)
            {
                long currentPart = 0;
                long latestPart = 0;
                if ((i < current.Length && !long.TryParse(current[i].Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out currentPart))
                    || (i < latest.Length && !long.TryParse(latest[i].Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out latestPart)))
                {
                    return string.Equals(currentVersion.Trim(), latestVersion.Trim(), StringComparison.OrdinalIgnoreCase);
                }
                if (currentPart != latestPart)
                {
                    return currentPart > latestPart;
                }
            }
            return true;
        }

        /// <summary>
        /// Key of a device in progress messages and reboot events: VID followed by FID.
        /// </summary>
        private static string GetDeviceKey(DeviceInformation deviceInfo)
        {
            return deviceInfo.Hwid.VID + deviceInfo.FID;
        }

        private static DeviceInformation ToDeviceInformation(FirmwareRespPayload payload)
        {
            var device = new DeviceInformation
            {
                FID = payload.FolderID,
                Hwid = new HWID { VID = payload.VendorID, PID = payload.ProductID },
                LatestVersion = payload.Version ?? "",
                UpgradePID = payload.UpgradeID,
                Digest = payload.Digest,
                DownloadURL = payload.DownloadURL,
                ExternalNameFromManifest = payload.ExternalName ?? "",
                ExternalNameResourceKey = payload.ExternalNameResource_Key ?? "",
                IconName = payload.IconName ?? "",
                DeviceType = payload.DeviceType ?? "",
                MinimumFwVersion = payload.MinimumVersion ?? "",
                ReservedKey = payload.ReservedKey ?? "",
                DisableUpdate = payload.DisableUpdate ?? "false",
                CriticalUpdate = bool.TryParse(payload.CriticalUpdate, out bool critical) && critical,
                IsLatestVersion = true
            };
            if (int.TryParse(payload.UpdateProtocol, out int protocol))
            {
                device.Protocol = protocol;
            }
            if (Enum.TryParse(payload.UpdateType, true, out FirmwareUpdateType updateType))
            {
                device.UpdateType = updateType;
            }
            if (Enum.TryParse(payload.DeviceType, true, out AccessoryEnums.AccessoryType type))
            {
                device.Type = type;
            }
            try
            {
                device.ExternalName = CommonHelper.GetDeviceExternalName(device);
            }
            catch (Exception ex)
            {
                CommonHelper.TraceLogInfo("No localized device name: " + ex.Message);
                device.ExternalName = device.ExternalNameFromManifest;
            }
            return device;
        }
    }
}
