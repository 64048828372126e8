/*
 * Collects hardware details through WMI, Win32 display calls and shared helper classes, and turns
 * them into lists of small info records for GPUs, CPUs, RAM modules, displays and storage drives,
 * plus a few status strings. Raw WMI property reads go through GetPropertyValueFromWmiManagement,
 * which turns a missing, blank or failing value into the shared "unknown" marker; the numeric
 * helpers then map that marker to 0. Byte counts are divided by ONE_GB with integer division, so
 * sizes are whole gigabytes rounded down. The class keeps no state of its own, but GetGpuList
 * writes the latest GPU readings into GPUStatus._gpuInfoDic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Features.Services.Games.Background.Models;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.WinSdk;
using IXVEVO.Omen.Core.UI.Common.Models;
using static IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.GPU.Status;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Logger;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils;

internal static class HardwareInfoHelper
    {
        /// <summary>
        /// Divisor for byte-to-gigabyte conversions: 1024^3 = 1073741824, used with integer
        /// division, so 17179869184 bytes gives 16.
        /// </summary>
        private const ulong ONE_GB = 1024 * 1024 * 1024;
        /// <summary>
        /// Passed as the mode index, this makes EnumDisplaySettings return the mode currently in
        /// use rather than a stored mode.
        /// </summary>
        const int ENUM_CURRENT_SETTINGS = -1;
        /// <summary>
        /// Makes EnumDisplayDevices return the device interface name in DeviceID, which is later
        /// matched against friendly-name device paths.
        /// </summary>
        const uint EDD_GET_DEVICE_INTERFACE_NAME = 0x00000001;
        static readonly string DISPLAY_MODEL_UNKNOWN = "unknown";
        static readonly string DISPLAY_MODEL_GENERIC_PNP = "Generic PnP Monitor";

        static readonly string XMB_NOT_SUPPORTED = "NotSupported";
        static readonly string RAM_PROP_CAPACITY = "Capacity";
        static readonly string RAM_PROP_NAME = "Name";
        static readonly string RAM_PROP_MANUFACTURER = "Manufacturer";
        static readonly string RAM_PROP_SPEED = "ConfiguredClockSpeed";
        static readonly string RAM_PROP_TYPE = "SMBIOSMemoryType";
        static readonly string RAM_MODULES_NOT_FOUND = "No RAM modules found";
        static readonly string RAM_MODULE_PROPERTIES_NOT_FOUND = "RAM module properties not found";
        static readonly string RAM_MODULE_CAPACITY_ZERO = "RAM module capacity is 0";
        static readonly string RAM_MODULE_SPEED_ZERO = "RAM module speed is 0";

        static readonly string UNKNOWN = "unknown";
        static readonly string DISK_PROP_SIZE = "Size";
        static readonly string DISK_PROP_ALLOCATED_SIZE = "AllocatedSize";
        static readonly string DISK_PROP_MODEL = "Model";
        static readonly string DISK_PROP_INDEX = "Index";
        static readonly string DISK_PROP_MEDIA_TYPE = "MediaType";
        static readonly string DISK_PROP_BUS_TYPE = "BusType";

        /// <summary>
        /// WMI values arrive as strings, so the MSFT_PhysicalDisk codes are compared as strings;
        /// only these media codes and the USB bus code get a named type.
        /// </summary>
        const string DISK_MEDIA_TYPE_UNSPECIFIED = "0";
        const string DISK_MEDIA_TYPE_HDD = "3";
        const string DISK_MEDIA_TYPE_SSD = "4";
        const string DISK_MEDIA_TYPE_SCM = "5";
        const string DISK_BUS_TYPE_USB = "7";

        static readonly string DISK_TYPE_UNSPECIFIED = "UNSPECIFIED";
        static readonly string DISK_TYPE_USB = "USB";
        static readonly string DISK_TYPE_HDD = "HDD";
        static readonly string DISK_TYPE_SSD = "SSD";
        static readonly string DISK_TYPE_SCM = "SCM";

        /// <summary>
        /// Refreshes GPU readings, stores them on GPUStatus for other readers, then matches each
        /// named GPU from SystemInfoHelper against them by name.
        /// </summary>
        public static List<GpuInfo> GetGpuList()
        {
            List<Dictionary<string, double>> gpuInfos = GPUStatus.Update();
            GPUStatus._gpuInfoDic = gpuInfos;

            return SystemInfoHelper.GetGPU()
                .Where(gpu => !string.IsNullOrEmpty(gpu.Name))
                .Select(gpu =>
                {
                    // Picks the first reading set that has a key starting with GPU_NAME whose key
                    // text contains the GPU name, ignoring case; the match is on the key, not the
                    // value. With no match gpuInfo is null, so the clock falls back to 0 and VRAM
                    // to gpu.Capacity.
                    Dictionary<string, double> gpuInfo = gpuInfos.FirstOrDefault(info =>
                        info.Any(pair => pair.Key.StartsWith("GPU_NAME") && pair.Key.ToString().ToLower().Contains(gpu.Name.ToLower())));

                    uint clock = (uint)(gpuInfo != null && gpuInfo.TryGetValue("GPU_CLOCK_CORE", out double value) ? (uint)value : 0);
                    
                    // GPU_MEMORY_TOTAL is already in MB format, so no need to convert from bytes
                    double vram = gpuInfo != null && gpuInfo.TryGetValue("GPU_MEMORY_TOTAL", out double value2) 
                        ? value2 / 1024 // convert from MB to GB
                        : gpu.Capacity; // Capacity is already in GB format

                    // VRAM is formatted with the invariant culture so a value like 7.5 never
                    // becomes 7,5.
                    return new GpuInfo(gpu.Name, gpu.Version, $"{clock}", vram.ToString(CultureInfo.InvariantCulture));
                })
                .ToList();
        }

        /// <summary>
        /// Reads the driver version once and attaches the same string to every named CPU returned
        /// by SystemInfoHelper.
        /// </summary>
        public static List<CpuInfo> GetCpuList()
        {
            // get CPU driver version
            ManagementObjectSearcher pnpSearcher = new ManagementObjectSearcher(@"\root\cimv2",
                "Select * From Win32_PnPSignedDriver WHERE ClassGuid = '{50127dc3-0f36-415e-a6cc-4cb3be910b65}'");

            IEnumerable<ManagementObject> pnpObjects = pnpSearcher.Get().Cast<ManagementObject>();
            // Only the first driver row is evaluated; if there is none, or its DriverVersion is
            // null or unreadable, the version becomes an empty string.
            String version = pnpObjects.Select(obj =>
            {
                try
                {
                    return obj.GetPropertyValue("DriverVersion")?.ToString();
                }
                catch (ManagementException ex)
                {
                    OMENEventSource.Log.Error($"{nameof(GetCpuList)}: Exception {ex.Message}");
                    return null;
                }
            }).FirstOrDefault() ?? string.Empty;
            return SystemInfoHelper.GetCPU()
                .Where(cpu => !string.IsNullOrEmpty(cpu.Name))
                .Select(cpu => new CpuInfo(cpu.Name, cpu.Performance.ToString(), version))
                .ToList();
        }

        public static List<RamModule> GetRamList()
        {
            return GetRAM()
                .Where(ram => !string.IsNullOrEmpty(ram.Name))
                .Select(ram => new RamModule(((IXVEVO.Omen.Core.Common.Enums.MemoryType)ram.Type).ToString(), ram.Performance.ToString(), (ram.Capacity / ONE_GB).ToString()))
                .ToList();
        }

        /// <summary>
        /// Builds one record per screen whose current mode can be read, naming it from the
        /// adapter's device string, or from the display-config friendly names when that string is
        /// blank or the generic PnP text.
        /// </summary>
        public static List<DisplayInfo> GetDisplayList()
        {
            Screen[] monitors = Screen.AllScreens;
            OMENEventSource.Log.Info($"{nameof(GetDisplayList)}: Number of monitors: {monitors.Length}");

            List<DisplayInfo> result = new List<DisplayInfo>();

            WinApi.DEVMODE dm = default;
            // dmSize must hold the struct size before EnumDisplaySettings fills it; the same
            // struct is reused for every monitor.
            dm.dmSize = (short)Marshal.SizeOf(dm);
            // The path and mode queries run here and may throw Win32Exception; each friendly-name
            // lookup runs again every time this sequence is enumerated below.
            var friendlyNames = MonitorHelper.GetAllMonitorsFriendlyNames();

            // enumerate through all monitors and get current resolutions
            foreach (var monitor in monitors)
            {
                // Screens whose current settings cannot be read are skipped, so the result can
                // have fewer entries than Screen.AllScreens.
                if (WinApi.EnumDisplaySettings(monitor.DeviceName, ENUM_CURRENT_SETTINGS, ref dm))
                {
                    WinApi.DISPLAY_DEVICE displayDevice = default;
                    displayDevice.cb = Marshal.SizeOf(displayDevice);
                    string monitorName = DISPLAY_MODEL_UNKNOWN;
                    if (WinApi.EnumDisplayDevices(monitor.DeviceName, 0, ref displayDevice, EDD_GET_DEVICE_INTERFACE_NAME))
                    {
                        monitorName = displayDevice.DeviceString;
                    }

                    if (monitorName == DISPLAY_MODEL_GENERIC_PNP || String.IsNullOrWhiteSpace(monitorName))
                    {
                        // Looks for a friendly-name entry whose device path appears inside the
                        // interface name returned in DeviceID.
                        var monitorDisplayName = friendlyNames.FirstOrDefault(fn => 
                            displayDevice.DeviceID.Contains(fn.DevicePath))?.DeviceName;

                        // With exactly one screen and one friendly name, that entry supplies both
                        // name and ID even when the path match failed.
                        if (monitors.Length == 1 && friendlyNames.Count() == 1)
                        {
                            monitorDisplayName = friendlyNames.FirstOrDefault()?.DeviceName;
                            displayDevice.DeviceID = friendlyNames.FirstOrDefault()?.DevicePath;
                        }

                        // If no friendly name is found, the record keeps the generic PnP text
                        // instead of a blank name.
                        monitorName = string.IsNullOrWhiteSpace(monitorDisplayName) ? 
                            DISPLAY_MODEL_GENERIC_PNP : monitorDisplayName;
                    }

                    // Resolution comes from the device context in physical pixels, refresh rate
                    // from the current mode, and the primary flag is the text "True" or "False".
                    result.Add(
                        new DisplayInfo(
                            displayDevice.DeviceID, 
                            monitorName, 
                            MonitorHelper.GetMonitorResolutionNoDpi(monitor), 
                            dm.dmDisplayFrequency.ToString(), 
                            monitor.Primary.ToString(), 
                            GetSupportedResolutions(monitor.DeviceName)
                            ));
                }
            }

            return result;
        }

        /// <summary>
        /// Walks mode indices 0, 1, 2 and on until EnumDisplaySettings returns false, handing each
        /// width, height and refresh rate to DisplayConfiguration, whose string form is returned.
        /// </summary>
        private static string GetSupportedResolutions(string deviceName)
        {
            DisplayConfiguration display = new DisplayConfiguration();

            WinApi.DEVMODE vDevMode = default;
            vDevMode.dmSize = (short)Marshal.SizeOf(vDevMode);
            for (int i = 0; WinApi.EnumDisplaySettings(deviceName, i, ref vDevMode); i++)
            {
                display.AddResolution(vDevMode.dmPelsWidth, vDevMode.dmPelsHeight, vDevMode.dmDisplayFrequency);
            }

            return display.ToString();
        }

        /// <summary>
        /// Reads LastBootUpTime from the first Win32_OperatingSystem row, converts the WMI datetime
        /// to UTC and formats it in round-trip "o" form; any failure, including no rows, yields
        /// "unknown".
        /// </summary>
        public static String GetLastBootTime()
        {
            try
            {
                DateTime lastBootUpTime = ManagementDateTimeConverter.ToDateTime(new ManagementObjectSearcher(
                        "SELECT LastBootUpTime FROM Win32_OperatingSystem")
                    .Get().Cast<ManagementObject>().First()["LastBootUpTime"].ToString());
                lastBootUpTime = lastBootUpTime.ToUniversalTime();

                return lastBootUpTime.ToString("o");
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"{nameof(GetLastBootTime)}: Exception {ex.Message}");
                return UNKNOWN;
            }
        }

        /// <summary>
        /// Reports the XMPMode name of the first byte of querytrace, but only when
        /// CheckMemoryOCByWMI returns true; otherwise, or on any exception such as an empty buffer,
        /// the result stays "NotSupported".
        /// </summary>
        public static String GetXmpStatus()
        {
            string xmpStatus = XMB_NOT_SUPPORTED;
            try
            {
                if (DeviceLibSingletonModel.Instance.CheckMemoryOCByWMI(out byte[] querytrace) == true)
                {
                    DeviceLibSingletonModel.Instance.GetXMPMemorySpeedData(querytrace);
                    xmpStatus = $"{(XMPMode)querytrace[0]}";
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"{nameof(GetXmpStatus)}: Exception {ex.Message}");
            }
            
            
            return xmpStatus;
        }

        /// <summary>
        /// Adds one record per Win32_DiskDrive, using its Index to find the matching
        /// MSFT_PhysicalDisk entry for type and size; a drive with no index or no match is still
        /// added with type and size "unknown".
        /// </summary>
        public static List<StorageInfo> GetStorageList()
        {
            List<StorageInfo> storageInfoList = new List<StorageInfo>();

            ManagementObjectSearcher mosDisks = new ManagementObjectSearcher("SELECT Model, Size, Index FROM Win32_DiskDrive");
            var disks = mosDisks.Get();

            foreach (ManagementObject disk in disks)
            {
                string diskType = UNKNOWN;
                string diskSize = UNKNOWN;

                string idx = GetPropertyValueFromWmiManagement(disk, DISK_PROP_INDEX);
                OMENEventSource.Log.Info($"{nameof(GetStorageList)}: drive index: {idx}");

                if (idx != UNKNOWN)
                {
                    // Backslashes and single quotes are escaped so the index stays inside the
                    // quoted WQL string literal.
                    string escapedIdx = idx.Replace("\\", "\\\\").Replace("'", "\\'");
                    SelectQuery query = new SelectQuery("SELECT * FROM MSFT_PhysicalDisk where DeviceID='" + escapedIdx + "'");
                    using (ManagementObjectSearcher storageSearcher = new ManagementObjectSearcher(
                               new ManagementScope(@"\\localhost\ROOT\Microsoft\Windows\Storage"),
                               query))
                    {
                        // If several entries match, the type and size of the last one win.
                        foreach (ManagementObject drive in storageSearcher.Get())
                        {
                            string mediaType = GetPropertyValueFromWmiManagement(drive, DISK_PROP_MEDIA_TYPE);
                            OMENEventSource.Log.Info($"{nameof(GetStorageList)}: drive mediaType: {mediaType}");
                            string busType = GetPropertyValueFromWmiManagement(drive, DISK_PROP_BUS_TYPE);
                            OMENEventSource.Log.Info($"{nameof(GetStorageList)}: drive busType: {busType}");

                            switch (mediaType)
                            {
                                case DISK_MEDIA_TYPE_UNSPECIFIED:
                                    // Unspecified media on a USB bus is reported as USB; on any
                                    // other bus it stays UNSPECIFIED.
                                    if (busType == DISK_BUS_TYPE_USB)
                                    {
                                        diskType = DISK_TYPE_USB;
                                    }
                                    else
                                    {
                                        diskType = DISK_TYPE_UNSPECIFIED;
                                    }
                                    break;
                                case DISK_MEDIA_TYPE_HDD:
                                    diskType = DISK_TYPE_HDD;
                                    break;
                                case DISK_MEDIA_TYPE_SSD:
                                    diskType = DISK_TYPE_SSD;
                                    break;
                                case DISK_MEDIA_TYPE_SCM:
                                    diskType = DISK_TYPE_SCM;
                                    break;
                                default:
                                    diskType = UNKNOWN;
                                    break;
                            }

                            // Size falls back to AllocatedSize, then bytes become whole GB, e.g.
                            // 512110190592 / 1073741824 = 476; a non-numeric value throws from
                            // Convert, and this method has no catch, so the exception reaches the
                            // caller.
                            diskSize = GetPropertyValueFromWmiManagement(drive, DISK_PROP_SIZE);
                            diskSize = diskSize != UNKNOWN ? diskSize : GetPropertyValueFromWmiManagement(drive, DISK_PROP_ALLOCATED_SIZE);
                            diskSize = diskSize == UNKNOWN ? diskSize : $"{Convert.ToUInt64(diskSize) / ONE_GB}";
                        }
                    }
                }

                storageInfoList.Add(new StorageInfo(GetPropertyValueFromWmiManagement(disk, DISK_PROP_MODEL), diskType, diskSize));
            }

            return storageInfoList;
        }

        /// <summary>
        /// Explains why RAM data may be missing by checking modules in WMI order and returning the
        /// first problem found: no modules, a missing capacity, speed or type, a zero capacity, or
        /// a zero speed.
        /// </summary>
        public static string GetRamFailureCause()
        {
            try
            {
                ManagementObjectCollection wmi = new ManagementObjectSearcher("root\\cimv2", "SELECT * FROM Win32_Physicalmemory").Get();

                if (wmi.Count == 0)
                {
                    return RAM_MODULES_NOT_FOUND;
                }

                foreach (ManagementObject device in wmi)
                {
                    // || short-circuits, so speed and type are read only when the earlier
                    // properties are known; a non-numeric value throws, and its message becomes
                    // the returned cause.
                    if (IsPropertyUnknown(device, RAM_PROP_CAPACITY, out ulong capacity) ||
                        IsPropertyUnknown(device, RAM_PROP_SPEED, out ulong speed) ||
                        IsPropertyUnknown(device, RAM_PROP_TYPE, out uint ramType))
                    {
                        return RAM_MODULE_PROPERTIES_NOT_FOUND;
                    }

                    if (capacity == 0)
                    {
                        return RAM_MODULE_CAPACITY_ZERO;
                    }

                    if (speed == 0)
                    {
                        return RAM_MODULE_SPEED_ZERO;
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"{nameof(GetRamFailureCause)}: Exception {ex.Message}");
                return ex.Message;
            }

            // Every module passed all checks, so no cause is known.
            return UNKNOWN;
        }

        /// <summary>
        /// Reads every Win32_PhysicalMemory row into a HardwareInformation; missing numeric
        /// properties become 0, and any exception, including a failed number conversion, returns an
        /// empty list rather than a partial one.
        /// </summary>
        public static List<HardwareInformation> GetRAM()
        {
            try
            {
                return new ManagementObjectSearcher("root\\cimv2", "SELECT * FROM Win32_Physicalmemory")
                    .Get()
                    .Cast<ManagementObject>()
                    .Select(device => new HardwareInformation
                    {
                        Name = GetPropertyValueFromWmiManagement(device, RAM_PROP_NAME),
                        Manufacture = GetPropertyValueFromWmiManagement(device, RAM_PROP_MANUFACTURER),
                        Capacity = TryGetUInt64Property(device, RAM_PROP_CAPACITY),
                        Performance = TryGetUInt64Property(device, RAM_PROP_SPEED),
                        Type = TryGetUInt32Property(device, RAM_PROP_TYPE)
                    })
                    .ToList();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"{nameof(GetRAM)}: Exception {ex.Message}");
                return new List<HardwareInformation>();
            }
        }

        /// <summary>
        /// Null, empty or whitespace values and any exception, such as a property missing from the
        /// query's projection, all become "unknown", so a real value of "unknown" cannot be told
        /// apart from a missing one; failures are logged at Info level.
        /// </summary>
        private static string GetPropertyValueFromWmiManagement(ManagementObject managementObject, string propertyName)
        {
            try
            {
                var property = managementObject.GetPropertyValue(propertyName)?.ToString();
                return string.IsNullOrWhiteSpace(property) ? UNKNOWN : property;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info($"{nameof(GetPropertyValueFromWmiManagement)}: exception getting {propertyName}, " +
                                         $"exception: {ex.Message}");
                return UNKNOWN;
            }
        }

        /// <summary>
        /// Returns 0 for "unknown"; any other text goes to Convert.ToUInt64, which throws on
        /// non-numeric or negative input.
        /// </summary>
        private static ulong TryGetUInt64Property(ManagementObject device, string propertyName)
        {
            string property = GetPropertyValueFromWmiManagement(device, propertyName);
            return property != UNKNOWN ? Convert.ToUInt64(property) : 0;
        }

        /// <summary>
        /// Same as the 64-bit helper, but throws as well when the number exceeds uint range.
        /// </summary>
        private static uint TryGetUInt32Property(ManagementObject device, string propertyName)
        {
            string property = GetPropertyValueFromWmiManagement(device, propertyName);
            return property != UNKNOWN ? Convert.ToUInt32(property) : 0;
        }

        /// <summary>
        /// Returns true when the property is "unknown", with value set to 0; otherwise parses it
        /// and throws on non-numeric text. The uint overload below does the same for 32-bit
        /// properties such as the memory type code.
        /// </summary>
        private static bool IsPropertyUnknown(ManagementObject device, string propertyName, out ulong value)
        {
            string property = GetPropertyValueFromWmiManagement(device, propertyName);
            value = property != UNKNOWN ? Convert.ToUInt64(property) : 0;
            return property == UNKNOWN;
        }

        private static bool IsPropertyUnknown(ManagementObject device, string propertyName, out uint value)
        {
            string property = GetPropertyValueFromWmiManagement(device, propertyName);
            value = property != UNKNOWN ? Convert.ToUInt32(property) : 0;
            return property == UNKNOWN;
        }
    }
