/*
 * Gathers hardware and system descriptions, mostly from WMI queries plus a few registry reads,
 * into lists of HardwareInformation. Many property reads sit in their own try blocks, so a missing
 * or null property, which throws on ToString, leaves its field at the default while the entry is
 * still added. The queries themselves are unguarded in GetOperationSystem, GetCPU, GetGPU, GetRAM,
 * GetSound and IsArmProcessor, so a WMI failure there reaches the caller. The class also caches an
 * administrator check, publishes overclocking settings on a pub/sub event, and answers yes/no
 * questions about WWAN adapters, Windows integrity policy and ARM processors.
 */
namespace IXVEVO.Omen.Core.Common.Utilities
{
    using IXVEVO.Omen.Core.Common.Structs;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Logger;
    using Microsoft.Win32;
    using System;
    using Windows.System.Profile;
    using System.Collections.Generic;
    using System.Management;
    using System.Net.NetworkInformation;
    using System.Security.Principal;
    using System.Security.Claims;
    using System.Linq;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.Common.MessageHook.Struct;

    public class SystemInfoHelper
    {
        /// <summary>
        /// Bytes in 2^30, used to turn adapter RAM into whole gigabytes.
        /// </summary>
        private const ulong ONE_GB = 1073741824;
        /// <summary>
        /// Caches the administrator check for the life of the process. Null means it has not been
        /// computed yet.
        /// </summary>
        private static bool? _isAdminUser = null;
        public static bool IsAdminUser
        {
            get
            {
                if (!_isAdminUser.HasValue)
                {
                    // Stored as false before the lookup, so if the lookup throws, false stays
                    // cached and the check is not retried.
                    _isAdminUser = false;
                    try
                    {
                        WindowsIdentity identity = WindowsIdentity.GetCurrent();
                        if (identity != null)
                        {
                            WindowsPrincipal princiapl = new WindowsPrincipal(identity);
                            List<Claim> claims = new List<Claim>(princiapl.UserClaims);
                            // S-1-5-32-544 is the well-known SID of the built-in Administrators
                            // group. Any claim whose value contains it counts.
                            Claim myClaim = claims.Find((Claim p) => p.Value.Contains("S-1-5-32-544"));

                            if (myClaim != null)
                            {
                                _isAdminUser = true;
                            }
                        }

                        OMENEventSource.Log.Info($"IsAdminUser: {_isAdminUser.Value}");
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error($"Get IsAdminUser: Exception " + ex.Message);
                    }
                }

                return _isAdminUser.Value;
            }
        }

        /// <summary>
        /// Always returns exactly one entry, with Name from the computer system Model and ID from
        /// the BIOS SerialNumber. Each query has its own try block, so one failing still leaves the
        /// other value. With several instances the last one read wins, and a value never read stays
        /// empty.
        /// </summary>
        public static List<HardwareInformation> GetMotherboard()
        {
            List<HardwareInformation> informationList = new List<HardwareInformation>();
            string name = string.Empty;
            string id = string.Empty;

            try
            {
                var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem");
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    name = queryObj.GetPropertyValue("Model").ToString();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("GetMotherboard: Exception " + ex.Message);
            }

            try
            {
                var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS");
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    id = queryObj.GetPropertyValue("SerialNumber").ToString();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("GetMotherboard: Exception " + ex.Message);
            }

            HardwareInformation hardware = new HardwareInformation()
            {
                Name = name,
                ID = id
            };
            informationList.Add(hardware);
            return informationList;
        }

        /// <summary>
        /// Returns one entry per Win32_OperatingSystem instance. Caption is read unguarded, so a
        /// failure there or in the query reaches the caller.
        /// </summary>
        public static List<HardwareInformation> GetOperationSystem()
        {
            List<HardwareInformation> informationList = new List<HardwareInformation>();
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
            foreach (ManagementObject queryObj in searcher.Get())
            {
                HardwareInformation hardware = new HardwareInformation();
                hardware.Name = queryObj.GetPropertyValue("Caption").ToString();

                try
                {
                    hardware.Version = queryObj.GetPropertyValue("Version").ToString();
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetOperationSystem: Exception " + ex.Message);
                }

                try
                {
                    hardware.Build = queryObj.GetPropertyValue("BuildNumber").ToString();
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetOperationSystem: Exception " + ex.Message);
                }

                try
                {
                    // Registry.GetValue returns the empty-string default when ReleaseId is absent,
                    // but null when the key itself is missing. That null's ToString throws into
                    // the catch below, leaving ID unset.
                    hardware.ID = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ReleaseId", string.Empty).ToString();
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetOperationSystem: Exception " + ex.Message);
                }

                informationList.Add(hardware);
            }

            return informationList;
        }

        /// <summary>
        /// Returns one entry per Win32_Processor instance. ID holds the Description text, and Name
        /// is read unguarded.
        /// </summary>
        public static List<HardwareInformation> GetCPU()
        {
            List<HardwareInformation> informationList = new List<HardwareInformation>();
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");
            foreach (ManagementObject queryObj in searcher.Get())
            {
                HardwareInformation hardware = new HardwareInformation();
                hardware.Name = queryObj.GetPropertyValue("Name").ToString();

                try
                {
                    hardware.Manufacture = queryObj.GetPropertyValue("Manufacturer").ToString();
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetCPU: Exception " + ex.Message);
                }

                // Prefers MaxClockSpeed. If it cannot be read, CurrentClockSpeed is tried, and
                // Performance ends at 0 if both fail.
                try
                {
                    hardware.Performance = Convert.ToUInt64(queryObj.GetPropertyValue("MaxClockSpeed").ToString());
                }
                catch (Exception ex)
                {
                    hardware.Performance = 0;
                    OMENEventSource.Log.Error("GetCPU MaxClockSpeed: Exception " + ex.Message);

                    try
                    {
                        hardware.Performance = Convert.ToUInt64(queryObj.GetPropertyValue("CurrentClockSpeed").ToString());
                    }
                    catch (Exception ex1)
                    {
                        hardware.Performance = 0;
                        OMENEventSource.Log.Error("GetCPU CurrentClockSpeed: Exception " + ex1.Message);
                    }
                }

                try
                {
                    hardware.ID = queryObj.GetPropertyValue("Description").ToString();
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetCPU: Exception " + ex.Message);
                }

                informationList.Add(hardware);
            }

            return informationList;
        }

        /// <summary>
        /// Returns one entry per video controller. Performance holds the current refresh rate when
        /// WMI reports one and otherwise keeps its default.
        /// </summary>
        public static List<HardwareInformation> GetGPU()
        {
            List<HardwareInformation> informationList = new List<HardwareInformation>();
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");
            foreach (ManagementObject queryObj in searcher.Get())
            {
                HardwareInformation hardware = new HardwareInformation();
                hardware.Name = queryObj.GetPropertyValue("Name").ToString();

                try
                {
                    hardware.Manufacture = queryObj.GetPropertyValue("AdapterCompatibility").ToString();
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetGPU: Exception " + ex.Message);
                }

                try
                {
                    if (queryObj.GetPropertyValue("CurrentRefreshRate") != null)
                    {
                        hardware.Performance = Convert.ToUInt64(queryObj.GetPropertyValue("CurrentRefreshRate").ToString());
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetGPU: Exception " + ex.Message);
                }

                try
                {
                    // Rounds AdapterRAM, given in bytes, up to whole gigabytes. For example,
                    // 4,293,918,720 bytes is about 3.999 GB and becomes 4, while 0 stays 0.
                    ulong ram = Convert.ToUInt64(queryObj.GetPropertyValue("AdapterRAM").ToString());
                    ram = (ulong)Math.Ceiling(ram / (double)ONE_GB);
                    hardware.Capacity = ram;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetGPU: Exception " + ex.Message);
                }

                try
                {
                    hardware.Version = queryObj.GetPropertyValue("DriverVersion").ToString();
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetGPU: Exception " + ex.Message);
                }

                informationList.Add(hardware);
            }

            return informationList;
        }

        /// <summary>
        /// Returns one entry per physical memory module. One try block covers every property, so
        /// the first failing read skips the rest, but the partly filled entry is still added.
        /// Capacity stays in raw bytes, unlike the GPU's gigabytes. Type holds the SMBIOSMemoryType
        /// code unchanged.
        /// </summary>
        public static List<HardwareInformation> GetRAM()
        {
            List<HardwareInformation> informationList = new List<HardwareInformation>();
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Physicalmemory");
            foreach (ManagementObject queryObj in searcher.Get())
            {
                HardwareInformation hardware = new HardwareInformation();
                try
                {
                    if (queryObj.GetPropertyValue("PartNumber") != null)
                    {
                        hardware.Name = queryObj.GetPropertyValue("PartNumber").ToString();
                    }

                    if (queryObj.GetPropertyValue("Manufacturer") != null)
                    {
                        hardware.Manufacture = queryObj.GetPropertyValue("Manufacturer").ToString();
                    }

                    if (queryObj.GetPropertyValue("Capacity") != null)
                    {
                        hardware.Capacity = Convert.ToUInt64(queryObj.GetPropertyValue("Capacity").ToString());
                    }

                    if (queryObj.GetPropertyValue("ConfiguredClockSpeed") != null)
                    {
                        hardware.Performance = Convert.ToUInt64(queryObj.GetPropertyValue("ConfiguredClockSpeed").ToString());
                    }

                    if (queryObj.GetPropertyValue("SMBIOSMemoryType") != null)
                    {
                        hardware.Type = Convert.ToUInt32(queryObj.GetPropertyValue("SMBIOSMemoryType").ToString());
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetRAM: Exception " + ex.Message);
                }

                informationList.Add(hardware);
            }

            return informationList;
        }

        /// <summary>
        /// Returns one entry per sound device. The entry is added even when Caption is missing and
        /// Name stays unset.
        /// </summary>
        public static List<HardwareInformation> GetSound()
        {
            List<HardwareInformation> informationList = new List<HardwareInformation>();
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_SoundDevice");
            foreach (ManagementObject queryObj in searcher.Get())
            {
                HardwareInformation hardware = new HardwareInformation();
                try
                {
                    if (queryObj.GetPropertyValue("Caption") != null)
                    {
                        hardware.Name = queryObj.GetPropertyValue("Caption").ToString();
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetSound: Exception " + ex.Message);
                }

                informationList.Add(hardware);
            }

            return informationList;
        }

        /// <summary>
        /// Lists driver descriptions from the subkeys of one device class key under ControlSet001,
        /// skipping the Properties and Configuration subkeys. Entries provided by Microsoft and the
        /// Intel display-audio driver are dropped. A subkey lacking either ProviderName or
        /// DriverDesc adds nothing. All these comparisons are exact and case-sensitive, and a
        /// missing class key gives an empty list.
        /// </summary>
        public static List<HardwareInformation> GetSoundInRegistry()
        {
            List<HardwareInformation> informationList = new List<HardwareInformation>();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\ControlSet001\Control\Class\{4d36e96c-e325-11ce-bfc1-08002be10318}", false))
            {
                if (key != null)
                {
                    string[] subkeys = key.GetSubKeyNames();

                    foreach (string subkey in subkeys)
                    {
                        if (!subkey.Equals("Properties") &&
                            !subkey.Equals("Configuration"))
                        {
                            // Guards each subkey separately, so an unreadable one is logged and
                            // the loop moves on.
                            try
                            {
                                RegistryKey realkey = key.OpenSubKey(subkey);
                                var providerName = realkey.GetValue("ProviderName");
                                var driver = realkey.GetValue("DriverDesc");
                                if (providerName != null && driver != null)
                                {
                                    if (providerName.ToString().Equals("Microsoft"))
                                    {
                                        continue;
                                    }

                                    if (providerName.ToString().Equals("Intel Corporation") &&
                                        driver.ToString().Equals("HD Audio Driver for Display Audio"))
                                    {
                                        continue;
                                    }

                                    HardwareInformation hardware = new HardwareInformation();
                                    hardware.Name = driver.ToString();
                                    informationList.Add(hardware);
                                }
                            }
                            catch (Exception ex)
                            {
                                OMENEventSource.Log.Error("GetSoundInRegistry: Exception " + ex.Message);
                            }
                        }
                    }
                }
            }

            return informationList;
        }

        /// <summary>
        /// Returns true at the first interface of type Wwanpp, Wwanpp2 or Wman, and false when none
        /// matches.
        /// </summary>
        public static bool IsWWANExist()
        {
            bool result = false;
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in adapters)
            {
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wwanpp || adapter.NetworkInterfaceType == NetworkInterfaceType.Wwanpp2 || adapter.NetworkInterfaceType == NetworkInterfaceType.Wman)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Formats the values as text and publishes them through the singleton ADVSystemVitalEvent.
        /// The multiplier is rounded to a whole number, so 42.6 becomes "43". The voltage offset
        /// keeps three decimals for Intel and five otherwise, so -0.05 becomes "-0.050" or
        /// "-0.05000". Both use the current culture, so the decimal separator may be a comma.
        /// </summary>
        public static void SetAdvSystemVitalInfo(string sourceName, int ocmode, double coreMultipiler, double coreVoltageOffset, bool isIntel = true)
        {
            string offsetFormat = "0.00000";
            if (isIntel)
            {
                offsetFormat = "0.000";
            }

            OmenPubSubEventBase<ADVSystemVitalEvent, SystemVitalInfo>.Instance.Publish(new SystemVitalInfo()
            {
                OCSettings = new SystemVitalOCSettings()
                {
                    SourceName = sourceName,
                    OCMode = ocmode,
                    CoreMultipiler = coreMultipiler.ToString("0"),
                    CoreVoltageOffset = coreVoltageOffset.ToString(offsetFormat)
                }
            });
        }
        /// <summary>
        /// Evaluated on every read. Any exception from the platform API is logged and reported as
        /// false.
        /// </summary>
        public static bool IsWindowsSecureModeEnabled
        {
            get
            {
                bool isWindowsSecureModeEnabled = false;
                try
                {
                    isWindowsSecureModeEnabled = WindowsIntegrityPolicy.IsEnabled;
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error($"IsWindowsSecureModeEnabled: Exception {e}");
                }
                return isWindowsSecureModeEnabled;
            }
        }

        /// <summary>
        /// Queries WMI on every read and looks only at the first Win32_ComputerSystem instance. A
        /// SystemType starting with "arm", in any letter case, gives true, and no instance gives
        /// false. WMI failures are not caught.
        /// </summary>
        public static bool IsArmProcessor
        {
            get
            {
                bool isArm = false;
                string processorType = string.Empty;
                ManagementClass managementClass = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
                foreach (ManagementObject managementObject in managementObjectCollection)
                {
                    processorType = managementObject.Properties["SystemType"].Value.ToString().ToLower();
                    break;
                }

                if (processorType.StartsWith("arm"))
                {
                    isArm = true;
                }
                return isArm;
            }
        }
    }
}
