/*
 * Collects device, hardware, OS and app information as plain values or strings for the games
 * background services. Most members pass straight through to DeviceHelper, HardwareInfoHelper,
 * SharedAnalyticsUtil or AiProcessProvider. The attached-device methods refresh the shared
 * DeviceModel, then build one comma-separated summary string, falling back to "NA" when nothing is
 * found or an exception occurs. GetPerformanceControlDataAsync first decides whether performance
 * control is usable, using the private driver check. It then restores the stored fan settings that
 * match the current target view.
 */
using System;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Updater;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Features.Services.Games.Background.Models;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Utils;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.PerformanceControlModule.Models;
using Newtonsoft.Json;


namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    internal class SystemInfoProvider : ISystemInfoProvider
    {
        /// <summary>
        /// "NA" is the value every attached-device method returns when it has nothing to report.
        /// </summary>
        private const string NA = "NA";
        /// <summary>
        /// "N/A" is what SharedAnalyticsUtil may return; GetAttached3rdPartyDevices maps it to NA
        /// so callers see a single empty marker.
        /// </summary>
        private const string NOT_AVAILABLE = "N/A";
        /// <summary>
        /// Accessory type names that start with this prefix are treated as monitors, and the rest
        /// of the name is parsed as a display product.
        /// </summary>
        private const string DISPLAY_PREFIX = "Display_";

        /// <summary>
        /// One process provider is created per instance and reused by every GetCurrentProcesses
        /// call.
        /// </summary>
        private readonly AiProcessProvider _aiProcessProvider = new AiProcessProvider();

        /// <summary>
        /// Returns SKU
        /// </summary>
        /// <returns>SKU String</returns>
        public string GetSku()
        {
            return DeviceHelper.GetSku();
        }

        public string QuerySerialNumberInfo()
        {
            return DeviceHelper.QuerySerialNumberInfo();
        }

        public string GetOsBuildVersion()
        {
            return DeviceHelper.GetOsBuildVersion();
        }

        public string GetCurrentVersion()
        {
            return IXVEVO.Omen.Core.Utilities.PackageVersion.GetCurrentVersion();
        }

        public string GetPlatformModel()
        {
            return SharedAnalyticsUtil.GetPlatformModel();
        }

        public string GetPlatformName()
        {
            return SharedAnalyticsUtil.GetPlatformName();
        }

        public string GetPlatformCode()
        {
            return SharedAnalyticsUtil.GetPlatformCode();
        }

        public string GetSystemId()
        {
            return SharedAnalyticsUtil.GetSystemId();
        }
        public List<DisplayInfo> GetDisplayList()
        {
            return HardwareInfoHelper.GetDisplayList();
        }

        /// <summary>
        /// Asynchronously retrieves a list of current process information.
        /// </summary>
        /// <returns>
        /// A task representing the asynchronous operation, containing a list of <see cref="ProcessInfo"/> objects.
        /// </returns>
        public async Task<List<ProcessInfo>> GetCurrentProcesses()
        {
            return await _aiProcessProvider.GetCurrentProcesses();
        }

        public string GetLastBootTime()
        {
            return HardwareInfoHelper.GetLastBootTime();
        }

        public List<RamModule> GetRamList()
        {
            return HardwareInfoHelper.GetRamList();
        }
        public string GetRamFailureCause()
        {
            return HardwareInfoHelper.GetRamFailureCause();
        }

        public List<StorageInfo> GetStorageList()
        {
            return HardwareInfoHelper.GetStorageList();
        }

        public List<CpuInfo> GetCpuList()
        {
            return HardwareInfoHelper.GetCpuList();
        }

        public List<GpuInfo> GetGpuList()
        {
            return HardwareInfoHelper.GetGpuList();
        }

        public string GetXmpStatus()
        {
            return HardwareInfoHelper.GetXmpStatus();
        }

        public async Task<string> GetAttached3rdPartyDevices()
        {
            // The third-party device list is refreshed first, so the string read next reflects the
            // devices attached now rather than an earlier scan.
            await DeviceModel.Instance.UpdateAttachedThirdPartyDevices();
            string attached3rdPartyDevices = SharedAnalyticsUtil.GetAttached3rdPartyDevices();
            return attached3rdPartyDevices == NOT_AVAILABLE ? NA : attached3rdPartyDevices;
        }

        // 获取各识别码种设备
        public string GetAttachedDevices()
        {
            // This stays NA unless at least one device is found and no exception is thrown before
            // the join.
            string attachedDevices = NA;
            List<string> deviceList = new List<string>();

            // Both scans refresh DeviceModel before its tables are read below, and the display
            // list supplies friendly model names, matched by device path.
            DeviceModel.Instance.ScanAllDeviceAttached();
            DeviceModel.Instance.GetAllDisplayAttached();
            var displayFriendlyNames = GetDisplayList();

            try
            {
                // Each accessory type is handled by exactly one branch: hardware-ID devices,
                // displays, or skipped.
                foreach (AccessoryEnums.AccessoryType type in Enum.GetValues(typeof(AccessoryEnums.AccessoryType)))
                {
                    // 1. Device
                    if (DeviceModel.AccessoryHWIDTable.ContainsKey(type))
                    {
                        // An entry counts only when its Value is true; for example, type T with
                        // VID 1 and PID 2 gives "T_1_2".
                        foreach (var value in DeviceModel.GetAttachedByType(type))
                        {
                            if (!value.Value)
                            {
                                continue;
                            }

                            deviceList.Add($"{type}_{value.Key.VID}_{value.Key.PID}");
                        }

                        // This continue keeps a hardware-ID type from also being checked as a
                        // display.
                        continue;
                    }

                    // 2. Display
                    if (!type.ToString().StartsWith(DISPLAY_PREFIX))
                    {
                        continue;
                    }

                    // A type named "Display_X" gives "X", which is parsed case-insensitively into
                    // a display product.
                    string displayType = type.ToString().Substring(DISPLAY_PREFIX.Length);

                    if (!Enum.TryParse(displayType, true, out IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum displayProductEnum))
                    {
                        // An unparsable name is logged and only that type is skipped; the loop
                        // goes on.
                        OMENEventSource.Log.Error($"GetAttachedDevices Invalid DisplayProductEnum {displayType}");
                        continue;
                    }

                    // If no display of this product is counted, there is no point fetching
                    // handles.
                    if (AccessoryDisplayHelper.Instance.GetDisplayCount(displayProductEnum) <= 0)
                    {
                        continue;
                    }

                    // Each connected handle becomes a device path, and empty paths are dropped.
                    // Each path is then named by the matching display's model with spaces turned
                    // into underscores (e.g. "A B" becomes "A_B"). If there is no match, the bare
                    // product name from the type is used.
                    var deviceInfoList = AccessoryDisplayHelper.Instance.GetConnectedDisplayHandles(displayProductEnum)
                        .Select(handle => AccessoryDisplayHelper.Instance.GetDevicePath(handle))
                        .Where(devicePath => !string.IsNullOrEmpty(devicePath))
                        .Select(devicePath =>
                        {
                            string friendlyModel = displayFriendlyNames.Find(display => display.DevicePath == devicePath)?.Model.Replace(" ", "_");
                            return !string.IsNullOrEmpty(friendlyModel) ? friendlyModel : displayType;
                        })
                        .ToList();

                    deviceList.AddRange(deviceInfoList);
                }

                if (deviceList.Count > 0)
                {
                    // Entries are joined with ", "; for example, "T_1_2" and "A_B" give "T_1_2,
                    // A_B".
                    attachedDevices = string.Join(", ", deviceList);
                    OMENEventSource.Log.Info("GetAttachedDevices Combined Deviceinfo " + attachedDevices);
                }
            }
            catch (Exception ex)
            {
                // Since attachedDevices is set only after the loop, any exception leaves it as NA,
                // and devices gathered so far are not returned.
                OMENEventSource.Log.Error("GetAttachedDevices Exception: " + ex.Message);
            }

            return !string.IsNullOrWhiteSpace(attachedDevices) ? attachedDevices : NA;
        }


        /// <summary>
        /// Returns bt attached devices
        /// </summary>
        /// <returns>Attached ids</returns>
        public async Task<string> GetBtAttachedDevices()
        {
            // Stays NA when no Bluetooth device is enumerated, none resolves, or an error occurs.
            var attachedDevices = NA;
            try
            {
                // Enumerates device information for the Bluetooth device selector, then resolves
                // each entry to a BluetoothDevice.
                var deviceInformationCollection = await Windows.Devices.Enumeration.DeviceInformation.FindAllAsync(Windows.Devices.Bluetooth.BluetoothDevice.GetDeviceSelector());
                if (deviceInformationCollection.Count > 0)
                {
                    var deviceList = new List<string>();
                    foreach (var device in deviceInformationCollection)
                    {
                        var deviceBt = await Windows.Devices.Bluetooth.BluetoothDevice.FromIdAsync(device.Id);
                        // FromIdAsync can return null; those entries are left out of the summary.
                        if (deviceBt != null)
                        {
                            // Any status other than Connected is reported as "Paired".
                            var connectionStatus = (deviceBt.ConnectionStatus == Windows.Devices.Bluetooth.BluetoothConnectionStatus.Connected) ? "Connected" : "Paired";
                            var majorClass = deviceBt.ClassOfDevice.MajorClass.ToString();
                            // Each entry reads MajorClass_Name_Status_Id, joined with ", " below.
                            deviceList.Add(majorClass + "_" + device.Name + "_" + connectionStatus + "_" + device.Id);
                        }
                    }
                    if (deviceList.Count > 0)
                    {
                        attachedDevices = string.Join(", ", deviceList);
                    }                    
                }
            }
            catch(Exception ex)
            {
                // An exception here also discards the partial list and returns NA.
                OMENEventSource.Log.Error("GetBtAttachedDevices Exception: " + ex.Message);
            }

            return string.IsNullOrWhiteSpace(attachedDevices) ? NA : attachedDevices;
        }

        public async Task<PerformanceControlData> GetPerformanceControlDataAsync()
        {
            OMENEventSource.Log.Info("GetPerformanceControlDataAsync attempt to get isPerformanceControlEnabled");
            // Enabled only if the device lists the feature, reports it supported, the driver check
            // passes and the module validates; && ordering skips the async validation when
            // an earlier test fails.
            var isPerformanceControlEnabled = DeviceModel.Instance.GetDeviceFeatures(DeviceModel.DeviceType).Contains(DeviceFeature.PerformanceControl)
                && DeviceModel.Instance.IsFeatureSupported("PerformanceControl")
                && DriverDetectModuleCheck() && await PerformanceControlUtility.ValidateModule();
            OMENEventSource.Log.Info($"GetPerformanceControlDataAsync isPerformanceControlEnabled: {isPerformanceControlEnabled}");

            // Default settings objects are created so the result always carries all four. They
            // stay at their defaults when the feature is disabled or the target view matches no
            // case.
            PerformanceControlSettings pcV0Settings = new PerformanceControlSettings();
            PerformanceControlSettingsV1 pcv1Settings = new PerformanceControlSettingsV1();
            PerformanceControlSettingsDT pcDesktopSettings = new PerformanceControlSettingsDT();
            PerformanceControlSettingsDTcustomFan pcDesktopCustomFanSettings = new PerformanceControlSettingsDTcustomFan();
            
            if (isPerformanceControlEnabled)
            {
                var fanControlModel = new FanControlModel();
                // The target view string decides which storage format is restored; only the set
                // for that view is filled.
                switch (PerformanceControlHelper.PerformanceControlTargetView)
                {
                    case "PerformanceControl":
                        pcV0Settings = fanControlModel.RestoreStorageSettings();
                        break;
                    case "PerformanceControlV2":
                    case "PerformanceControlV2CustomFanCurve":
                    case "PerformanceControlV2Unleashed":
                        pcv1Settings = fanControlModel.RestoreStorageSettingsV1();
                        // CustomFanCurve may be null; in that case the UI fan tables are left
                        // unchanged.
                        var customTable = pcv1Settings.CustomFanCurve?.CustomTable;
                        if (customTable != null)
                        {
                            // CPU and GPU speeds are converted the same way, each against its own
                            // upper-bound list.
                            UpdateFanUITable(customTable.FanTable.Fan_Table_CPU_Fan_Speed_List_UI,
                                customTable.FanTable.Fan_Table_CPU_Temperature_List,
                                customTable.FanTable.Fan_Table_CPU_Fan_Speed_List,
                                customTable.Boundary.CPU_Fan_Speed_Upper_Bound_List);
                            UpdateFanUITable(customTable.FanTable.Fan_Table_GPU_Fan_Speed_List_UI,
                                customTable.FanTable.Fan_Table_GPU_Temperature_List,
                                customTable.FanTable.Fan_Table_GPU_Fan_Speed_List,
                                customTable.Boundary.GPU_Fan_Speed_Upper_Bound_List);
                        }
                        break;
                    case "PerformanceControlDesktop":
                    case "PerformanceControlDesktopCustomFanCurve":
                    case "PerformanceControlDesktopCustomFanCurveNew":
                        pcDesktopSettings = fanControlModel.RestoreStorageSettingsDT();
                        // Desktop custom fan settings are read from the "PerformanceControl"
                        // profile storage; the out value is discarded.
                        pcDesktopCustomFanSettings = PerformanceControlHelper.RestoreStorageSettingsDTcustomFan(
                        ProfileService.ProfileFactory.CreateProfileStorage("PerformanceControl"), out _);
                        break;
                }
            }

            // The second flag is true for non-desktops and for Pavilion Gaming desktops. IsDesktop
            // is also passed on its own.
            return new PerformanceControlData(
                isPerformanceControlEnabled,
                !DeviceModel.IsDesktop || PerformanceControlHelper.IsPavilionGaming,
                pcV0Settings,
                pcv1Settings,
                DeviceModel.IsDesktop,
                pcDesktopSettings,
                pcDesktopCustomFanSettings);
        }

        /// <summary>
        /// Fills fanUiTable with one percentage per temperature point, each speed as a share of its
        /// upper bound, rounded and capped at 100. It writes only while the table has fewer entries
        /// than there are temperatures, so an already full table is left as it is.
        /// </summary>
        private void UpdateFanUITable(IList<int> fanUiTable, IReadOnlyCollection<int> temperatures,
            IReadOnlyList<int> fanSpeeds, IReadOnlyList<int> fanSpeedUpperBounds)
        {
            for (var i = 0; i < temperatures.Count; i++)
            {
                // Checking the count inside the loop stops adding once the table reaches the
                // temperature count.
                if (fanUiTable.Count < temperatures.Count)
                {
                    // Adding 0.5 before truncating rounds to the nearest whole percent. For
                    // example, 3000 of 6000 gives 50.5, which becomes 50. 5970 of 6000 gives
                    // 100.0, and the cap keeps anything above 100 at 100.
                    var calculatedSpeed = Math.Min((double)fanSpeeds[i] / fanSpeedUpperBounds[i] * 100 + 0.5, 100.0);
                    fanUiTable.Add((int)calculatedSpeed);
                }
            }
        }


        /// <summary>
        /// Passes only when the CAP and SDK driver requirements are met (or not applicable), the
        /// CAP module did not report a load failure, and no SDK update reboot is pending.
        /// </summary>
        private bool DriverDetectModuleCheck()
        {
            var driverEnum = PerformanceControlHelper.PerformanceControlTargetView;
            var driver = new DriverDetect();
            // Non-IXVEVO devices, or ones where this ACPI device is disabled, skip the CAP driver
            // requirement.
            var isCapEventSupported = !DeviceModel.IsHP ||
                                      Utility.GetDeviceStatus("ACPI\\HPIC0003") == DeviceStatus.Disabled ||
                                      driver.IsDriverSupport(DriverEnumeration.CapActionPackage, driverEnum);
            // && binds tighter than ||, so the SDK driver is required only on Omen or Pavilion
            // Gaming devices.
            var isSdkSupported = !DeviceModel.IsOmen && !DeviceModel.IsPavilionGaming ||
                                 driver.IsDriverSupport(DriverEnumeration.SdkPackage, driverEnum);
            // A missing or null application property gives null for the bool? cast, and
            // GetValueOrDefault turns that into false.
            var isDriverModuleCantLoad = ((bool?)System.Windows.Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD]).GetValueOrDefault();
            // A pending "reboot later" entry for the SDK update makes the check fail until a
            // restart clears it.
            var isShowUpdatePopUp = SanityCheckRestartRequiredHelper.CheckRebootRegExist("OghSDKUpdateRebootLater");

            return isCapEventSupported && isSdkSupported && !isDriverModuleCantLoad && !isShowUpdatePopUp;
        }
    }
}
