/*
 * Works out which versions of the vendor drivers are installed, using a driver catalog that ships
 * as an embedded JSON resource. The catalog is deserialized once into a list and then grouped into
 * a lookup keyed by driver enum; each is built lazily under its own lock. On HP devices the shared
 * driverMapping (description name to version) is filled first from a WMI query of signed
 * software-component drivers. If any catalog entry is missing from that result, it is filled
 * instead from each service's registry ImagePath and the DriverVer of an INF file in that folder.
 * Callers read versions through GetDriverVersionOrDefault, and the async wrappers let startup code
 * build both caches on a pool thread.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.MessageHook.Struct;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Logger;
using InfHelper;
using InfHelper.Models;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public abstract class BaseDriverDetection
    {
        #region Thread safe JSON 
        /// <summary>
        /// Manifest resource name of the embedded catalog, read by InitializeDriverInfoList.
        /// </summary>
        private const string DriverInfoJsonPath = @"IXVEVO.Omen.Core.Model.Device.JSON.DriverInfo.json";
        private static readonly object DriverInfoLock = new object();
        /// <summary>
        /// This lock is separate from DriverInfoLock because building the lookup reads
        /// DriverInfoList, which can take DriverInfoLock while this one is held; DriverInfoLock is
        /// never held while taking this one, so the two cannot deadlock.
        /// </summary>
        private static readonly object DriverInfoLookupByTypeLock = new object();

        private static List<DriverInfo> driverInfoList;
        private static ILookup<DriverEnumeration, DriverInfo> driverInfoLookupByType;
        #endregion

        #region Public static properties
        /// <summary>
        /// Description name to version. It stays null until the first fill, and an empty map is
        /// treated as not filled.
        /// </summary>
        public static IDictionary<string, string> driverMapping;
        /// <summary>
        /// Service name to the INF file that sits beside that service's binary. Only these services
        /// get a version from GetDriverVersion.
        /// </summary>
        public static Dictionary<string, string> CapDriverConfig = new Dictionary<string, string> { { "HPOmenCap", "hpomencustomcapcomp.inf" }, { "HPSysInfoCap", "hpcustomcapcomp.inf" } };
        #endregion
        /// <summary>
        /// Set only while InitializeDriverInfoMappings holds its lock, and reset before the event
        /// is published.
        /// </summary>
        public static bool IsDriverCheckThreadRuning = false;
        #region Protected static properties
        /// <summary>
        /// Every read runs the initialization check, which returns at once after the first
        /// successful load.
        /// </summary>
        protected static IList<DriverInfo> DriverInfoList
        {
            get
            {
                InitializeDriverInfoList();
                return driverInfoList;
            }
        }

        protected static ILookup<DriverEnumeration, DriverInfo> DriverInfoLookupByType
        {
            get
            {
                // Using double-checked locking pattern

                if (driverInfoLookupByType == null)
                {
                    lock (DriverInfoLookupByTypeLock)
                    {
                        if (driverInfoLookupByType == null)
                        {
                            // Grouping by enum makes the indexer return an empty sequence for an
                            // enum with no catalog entry, so callers' FirstOrDefault yields null
                            // instead of throwing.
                            driverInfoLookupByType = DriverInfoList.ToLookup(key => key.DriverEnum);
                        }
                    }
                }

                return driverInfoLookupByType;
            }
        }
        #endregion

        #region Protected static methods
        /// <summary>
        ///     Gets driver version.
        /// </summary>
        /// <param name="driverDescriptionName">Driver description name</param>
        /// <param name="defaultVersion">If driver version is not found, return default version</param>
        /// <returns>Driver version</returns>
        public static string GetDriverVersionOrDefault(string driverDescriptionName, string defaultVersion = "")
        {
            // The first call can block on WMI and registry work. Later calls are plain dictionary
            // reads as long as the map is non-empty.
            InitializeDriverInfoMappings();

            return driverMapping.TryGetValue(driverDescriptionName, out string driverVersion) ? driverVersion : defaultVersion;
        }

        public static IDictionary<string, string> GetCapDriverInfo()
        {
            // Keyed by the INF's DeviceDesc string, not by the service name.
            Dictionary<string, string> CapVersionAndServiceName = new Dictionary<string, string>();
            if (DeviceModel.IsHP)
            {
                foreach (var pair in CapDriverConfig)
                {
                    try
                    {
                        // Example: an ImagePath directory of C:\Drv\Cap\x64 has every "\x64"
                        // removed, giving C:\Drv\Cap\hpomencustomcapcomp.inf.
                        string fileDirectoryPath = Path.GetDirectoryName(GetServiceInstallPath(pair.Key))?.Replace("\\x64", "") + "\\" + pair.Value;
                        InfData infData = new InfUtil().ParseFile(fileDirectoryPath);
                        string serviceName = infData["Strings"]["DeviceDesc"]?.KeyValues[0]?.Value.ToString();
                        // An INF DriverVer value is "date,version", so index 1 is the version
                        // part.
                        string capVersion = infData["Version"]["DriverVer"]?.KeyValues[1]?.Value.ToString();
                        // A duplicate or null service name makes Add throw. The catch skips only
                        // that pair, so the other configured caps are still read.
                        CapVersionAndServiceName.Add(serviceName, capVersion);
                    }
                    catch (Exception e)
                    {
                        OMENEventSource.Log.Info("GetCapDriverInfo error " + e.Message);
                    }
                }
            }
            return CapVersionAndServiceName;
        }

        /// <summary>
        /// Returns the executable path from the service's ImagePath value, or null or empty when
        /// the service key or value is absent.
        /// </summary>
        public static string GetServiceInstallPath(string serviceName)
        {
            string imagePath = string.Empty;
            int I_End;

            using (RegistryKey system = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\services\" + serviceName))
            {
                imagePath = (string)system?.GetValue("ImagePath");
            }

            if (string.IsNullOrEmpty(imagePath))
            {
                return imagePath;
            }

            // Quoted form: "\"C:\Program Files\x\svc.exe\" -k" returns the text between the first
            // two quotes, C:\Program Files\x\svc.exe.
            if (imagePath[0] == '\"')
            {
                return imagePath.Substring(1, imagePath.IndexOf('\"', 1) - 1);
            }

            // Unquoted form: "C:\Windows\svc.exe -k net" is cut at the first space, giving
            // C:\Windows\svc.exe.
            I_End = imagePath.IndexOf(' ');

            // There are no spaces: there are no command-line arguments.
            if (I_End < 0)
            {
                return imagePath;
            }

            // Command-line arguments present: strip them away.
            return imagePath.Remove(I_End);
        }

        /// <summary>
        ///     Gets driver info.
        /// </summary>
        /// <returns>Driver info dictionary, key: description name, value: version.</returns>
        private static IDictionary<string, string> GetDriverInfo()
        {
            try
            {
                OMENEventSource.Log.Info("Enter GetDriverInfo");
                if (DeviceModel.IsHP)
                {
                    // The WMI result is used only if it covers every catalog description. The
                    // first missing one replaces the whole map with the registry result; the two
                    // are not merged.
                    IDictionary<string, string> driverInfo = GetWindowsManagementDriverInfo();
                    foreach (DriverInfo driver in DriverInfoList)
                    {
                        if (!driverInfo.ContainsKey(driver.DriverDescriptionName))
                        {
                            driverInfo = GetRegistryDriverInfo();
                            break;
                        }
                    }
                    return driverInfo;
                }
            }
            catch (ManagementException e)
            {
                OMENEventSource.Log.Info("GetDriverInfo error " + e.Message);
            }

            // Non-IXVEVO devices and management errors give an empty map, which is what keeps the
            // caller retrying.
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Returns the INF DriverVer version for a service named in CapDriverConfig. Any other name
        /// gives an empty string, and a missing INF entry can give null.
        /// </summary>
        public static string GetDriverVersion(string name)
        {
            string driverVersion = string.Empty;
            if (DeviceModel.IsHP)
            {
                foreach (var pair in CapDriverConfig)
                {
                    try
                    {
                        if(pair.Key.Equals(name))
                        {
                            string fileDirectoryPath = Path.GetDirectoryName(GetServiceInstallPath(pair.Key));
                            // Unlike GetCapDriverInfo, everything from the first "\x64" onward is
                            // cut, not just that segment.
                            if (fileDirectoryPath != null && fileDirectoryPath.IndexOf("\\x64") != -1)
                            {
                                fileDirectoryPath = fileDirectoryPath.Remove(fileDirectoryPath.IndexOf("\\x64"));
                            }
                            string inffile = fileDirectoryPath + "\\" + pair.Value;
                            driverVersion = new InfUtil().ParseFile(inffile)["Version"]["DriverVer"]?.KeyValues[1]?.Value.ToString();
                        }
                    }
                    catch (Exception e)
                    {
                        OMENEventSource.Log.Info("GetDriverVersion error " + e.Message);
                    }
                }
            }
            OMENEventSource.Log.Info("GetDriverVersion(), name = " + name + " , driverVersion = " + driverVersion);
            return driverVersion;
        }
        /// <summary>
        /// Reads the version resource of the cap service binary itself rather than its INF, so the
        /// format follows the file's version info.
        /// </summary>
        public static string GetOmenCapVersion()
        {
            string driverVersion = string.Empty;
            if (DeviceModel.IsHP)
            {
                try
                {
                    var omenCapInstalPath = GetServiceInstallPath("HPOmenCap");
                    driverVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(omenCapInstalPath).FileVersion;
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Info("GetOmenCapVersion error " + e.Message);
                }
            }
            OMENEventSource.Log.Info("GetOmenCapVersion, driverVersion = " + driverVersion);
            return driverVersion;
        }

        /// <summary>
        /// Registry route: each catalog entry is looked up by its service name and stored under its
        /// description name. Entries with no version are left out, so the map can come back partial
        /// or empty.
        /// </summary>
        private static IDictionary<string, string> GetRegistryDriverInfo()
        {
            IDictionary<string, string> driverInfo = new Dictionary<string, string>();

            foreach (DriverInfo driver in DriverInfoList)
            {
                string driverVersion = GetDriverVersion(driver.DriverServiceName);
                if (!string.IsNullOrEmpty(driverVersion))
                {
                    driverInfo.Add(driver.DriverDescriptionName, driverVersion);
                }
            }
            return driverInfo;
        }

        private static IDictionary<string, string> GetWindowsManagementDriverInfo()
        {
            IDictionary<string, string> driverInfo = new Dictionary<string, string>();
            OMENEventSource.Log.Info("Enter GetWindowsManagementDriverInfo");

            try
            {
                const string WMIPath = @"root\CIMV2";
                // Only software-component drivers from the named manufacturer are returned, with
                // just the two columns read below.
                string Query = "SELECT Description, DriverVersion FROM Win32_PnPSignedDriver WHERE DeviceClass = 'SOFTWARECOMPONENT' AND Manufacturer = 'IXVEVO'";

                var objEnumOptions = new System.Management.EnumerationOptions();
                // A forward-only, non-rewindable enumeration avoids caching the results; the
                // collection is enumerated once.
                objEnumOptions.Rewindable = false;
                using (ManagementObjectSearcher objWMI = new ManagementObjectSearcher(WMIPath, Query, objEnumOptions))
                {
                    using (ManagementObjectCollection collection = objWMI.Get())
                    {
                        foreach (ManagementObject obj in collection)
                        {


                            // Rows without a Description are skipped. A duplicate description or a
                            // null DriverVersion throws, and the catch returns whatever rows were
                            // added before that.
                            if (obj["Description"] != null)
                            {
                                driverInfo.Add(obj["Description"].ToString(), obj["DriverVersion"].ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("GetWindowsManagementDriverInfo error " + e.Message);
            }
            OMENEventSource.Log.Info("End GetWindowsManagementDriverInfo");
            return driverInfo;
        }

        private static void InitializeDriverInfoList()
        {
            // Fast path without locking; the null check is repeated inside the lock so only one
            // thread deserializes.
            if (driverInfoList != null)
            {
                return;
            }

            lock (DriverInfoLock)
            {
                if (driverInfoList == null)
                {
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DriverInfoJsonPath))
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            stream.CopyTo(memoryStream);
                            // Deserialized from the raw bytes, which fill DriverInfo's public
                            // fields directly.
                            driverInfoList = Utf8Json.JsonSerializer.Deserialize<List<DriverInfo>>(memoryStream.ToArray());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets startup load the catalog on a pool thread so later synchronous property reads
        /// return at once.
        /// </summary>
        public static Task InitializeDriverInfoListAsync()
        {
            return Task.Run(() =>
            {
                InitializeDriverInfoList();
            });
        }

        private static readonly object DriverMappingLock = new object();
        private static void InitializeDriverInfoMappings()
        {
            // Only a non-empty map skips the work. Null or empty falls through, so an empty
            // GetDriverInfo result is queried again on the next call.
            if (driverMapping?.Count > 0)
            {
                return;
            }

            lock (DriverMappingLock)
            {
                IsDriverCheckThreadRuning = true;
                // Checked again under the lock so threads that waited do not repeat the WMI or
                // registry queries.
                if (driverMapping == null || driverMapping.Count == 0)
                {
                    driverMapping = GetDriverInfo();
                }
                IsDriverCheckThreadRuning = false;
                // Published every time the lock is entered, even when another thread already
                // filled the map; the flag it carries is always false here.
                OmenPubSubEventBase<DriverDetectEvent, DriverDetecInfo>.Instance.Publish(new DriverDetecInfo() { EventSender = (int)DriverEnumeration.OMEN, IsDriverDetectThreadRuning = IsDriverCheckThreadRuning });
            }
        }

        public static Task InitializeDriverInfoMappingsAsync()
        {
            return Task.Run(() =>
            {
                InitializeDriverInfoMappings();
            });
        }
        #endregion
    }
}
