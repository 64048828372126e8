/*
 * Identifies the machine and tracks which accessories are attached to it. Static members find the
 * board system ID and match it against platform, accessory and optional-device lists deserialized
 * from embedded JSON. They also derive brand and capability flags from WMI, SMBIOS feature codes
 * and BIOS calls, and most of these are cached once in nullable fields. The single instance,
 * created lazily through Instance, scans USB hubs, displays and unrecognized devices when built.
 * It then updates its accessory table from device-change events, and it delays display events five
 * seconds per device path so that a burst acts once. Feature lists come from the platform record,
 * filtered by IsFeatureSupported and ordered by FeatureTabSequence.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.LCDDisplay.Utilities;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
using IXVEVO.Omen.Core.Common.MessageHook.Struct;
using IXVEVO.Omen.Core.Common.NVidiaApi;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.SmartAccessGraphicsHelp;
using IXVEVO.Omen.Core.Common.WMI;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json.Linq;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using TyphonChasisLightingSDK;
using Utf8Json;
using HookDeviceType = IXVEVO.Omen.Core.Common.MessageHook.Enums.DeviceType;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    /// <summary>
    /// The constructor is private and Instance wraps it in a Lazy, so one instance exists per
    /// process. The instance fields hold accessory and display attachment state, while the static
    /// fields hold machine facts shared by every caller.
    /// </summary>
    public sealed class DeviceModel : IDeviceModel
    {
        /// <summary>
        /// Brand words matched as substrings of the platform display name by IsOmen and
        /// IsGamingProduct. The match is case-sensitive, so the display name in the device list
        /// must carry them in upper case.
        /// </summary>
        internal const string OMEN_BRAND = "OMEN";
        internal const string PAVILION_BRAND = "PAVILION";
        internal const string VICTUS_BRAND = "VICTUS";
        /// <summary>
        /// Marker returned by GetSSIDByCap when no ID can be read, and used as the display name
        /// when the platform record has none. PidTable skips accessory PIDs equal to it.
        /// </summary>
        private const string Unknown = "unknown";

        /// <summary>
        /// Counts pending display-change events per device path. ExcuteDisplayDeviceChange adds one
        /// before its five-second wait and removes one after it, and only an event that finds the
        /// count at exactly one acts.
        /// </summary>
        private readonly Dictionary<string, int> _displayChangeStack = new Dictionary<string, int>();
        private object _displayChangeLock = new Object();
        /// <summary>
        /// Becomes true when ScanAllDeviceAttached meets a USB hub whose VID and PID are not in the
        /// accessory table but appear in the third-party accessory list. The code here only ever
        /// sets it to true.
        /// </summary>
        private static bool isThirdPartyDevicePlugin = false;

        /// <summary>
        /// Set of accessory types that IsAccessoryAttached has reported as attached. Every access
        /// goes through _connectedAccessoriesLock, and ConnectedAccessories returns a copy taken
        /// under that lock.
        /// </summary>
        private static readonly object _connectedAccessoriesLock = new object();
        private static readonly HashSet<AccessoryEnums.AccessoryType> _connectedAccessories = new HashSet<AccessoryEnums.AccessoryType>();

        /// <summary>
        /// Names of attached devices that match no known accessory, such as "Mouse_VID_PID" or
        /// "Monitor_instance". UpdateAttachedThirdPartyDevices clears and refills it while holding
        /// _thirdPartyDeviceLock.
        /// </summary>
        private static List<string> _attachedThirdPartyDevices = new List<string>();
        private object _thirdPartyDeviceLock = new Object();

        #region nullable bools

        /// <summary>
        /// Display attachment flags. Each GetAllDisplayAttached call rewrites them from the display
        /// helper's connected lists, and IsAccessoryAttached reads them for display types that the
        /// HWID table does not track.
        /// </summary>
        private bool displayPlugin_DP;
        private bool displayPlugin_HDMI;
        private bool turbulencePlugin;
        private bool jawaPlugin;
        private bool ewokPlugin;
        private bool cirrusPlugin;
        private bool rathPlugin;
        private bool hypnoPlugin;
        private bool reddPlugin;
        private bool nookPlugin;
        private bool kkSliderPlugin;
        private bool gulliverPlugin;
        private bool isabellePlugin;
        private bool blathersPlugin;
        private bool resettiPlugin;
        private bool jynxPlugin;
        private bool mewPlugin;
        private bool _raidenPlugin;
        private bool _spyroPlugin;
        private bool _paRappaPlugin;
        private bool _ratchetPlugin;
        private bool _clankPlugin;
        private bool _drakePlugin;
        private bool _crashPlugin;
        private bool _spikePlugin;
        private bool _slyPlugin;
        private bool _megaDrivePlugin;
        private bool _sackboyPlugin;

        /// <summary>
        /// Null until a Jawa display is first seen. While this is not true, GetAllDisplayAttached
        /// asks the helper to update the Jawa feature on each refresh, so a false answer is retried
        /// on the next refresh.
        /// </summary>
        private bool? identifiedJawaFirmware;
        /// <summary>
        /// Lazily computed flags. Null means not yet computed; once a getter stores a value, later
        /// reads return it without recomputing.
        /// </summary>
        private static bool? _isGamingProduct = null;
        private static bool? _isOldOmenProduct = null;
        private static readonly object _isOldOmenProductLock = new object();
        private static bool? _isNvStudio = null;
        private static bool? _isHpMemoryLightingSupport = null;
        private static bool? _isKingstonFuryLightingSupport = null;
        private static bool? _isAdataLightingSupport = null;
        private static bool? _isArticunoChassisFWSupport = null;
        private static bool? _isArticunoChassisLighting = null;
        private static bool? _isTuringExist = null;
        #endregion
        #region private static field
        /// <summary>
        /// Maps each accessory PID string to its accessory type. It is built from the embedded
        /// accessory list the first time PidTable is read.
        /// </summary>
        private static Dictionary<string, AccessoryEnums.AccessoryType> _pidTable;

        /// <summary>
        /// For each tracked accessory type, maps every known VID/PID pair to whether that device is
        /// currently attached.
        /// </summary>
        private static Dictionary<AccessoryEnums.AccessoryType, Dictionary<HWID, bool>> _accessoryHWIDTable;

        private static List<Platform> _omenPlatformInfo;

        private static List<Accessory> _omenAccessoryInfo;

        private static List<ThirdPartyAccessory> _thirdpartyAccessoryInfo;

        private static List<OmenOptionalDeviceInfo> _omenOptionalDevicesInfo;

        private static readonly object OmenPlatformInfoLock = new object();

        private static readonly object OmenAccessoryInfoLock = new object();

        private static readonly object OmenOptionalDevicesInfoLock = new object();

        /// <summary>
        /// Board system ID, resolved once by ThisSystemID and also shared with other readers
        /// through Application.Current.Properties.
        /// </summary>
        private static string _thisSystemId;

        private static string _systemUUID;

        private static int? _thisDevice;

        /// <summary>
        /// Platform is a value type here, so HasValue, not a null reference, marks whether the
        /// record has been resolved.
        /// </summary>
        private static Platform? _omenPlatform;

        private static readonly object ThisSystemIdLock = new object();

        private static readonly object ThisDeviceLock = new object();

        private static readonly object OmenPlatformLock = new object();

        private static DeviceEnums.DeviceType? _deviceType;

        private static bool? _isDrax;

        private static bool? _isStarmade;

        /// <summary>
        /// Set to true by OmenPlatform when the system ID matches an Edna record, before DeviceType
        /// is known. Otherwise IsEdna computes it from DeviceType on first read.
        /// </summary>
        private static bool? _isEdna;

        private static readonly object DeviceTypeLock = new object();

        private static readonly object ThisDisplayNameLock = new object();

        private static bool? _isXmpSupported;

        internal static string _thisDisplayName;

        /// <summary>
        /// Two-character feature codes parsed from the OEM string by FeatureByte. An empty set
        /// means no codes were found or the read failed.
        /// </summary>
        private static ICollection<string> _featrueByte = null;

        private static string _featureByteString = null;

        /// <summary>
        /// Brand and segment flags. Each is derived from DeviceType, from WMI or from a pair of
        /// feature codes, and is cached by its property.
        /// </summary>
        internal static bool? _isHP = null;
        internal static bool? _isOmen = null;
        internal static bool? _isPavilionGaming = null;
        internal static bool? _isEnvyAIO = null;
        internal static bool? _isEnvy = null;
        internal static bool? _isConsumerPremium = null;
        internal static bool? _isEnterprisePremium = null;
        internal static bool? _isWorkstationHPB = null;
        internal static bool? _isSBSOHPB = null;
        internal static bool? _isHPC = null;
        internal static bool? _isPavilion = null;

        #endregion

        #region private field

        /// <summary>
        /// Per-instance caches. GetDeviceByWmi, GetDeviceFeatures and GetDeviceBackgroundFeatures
        /// fill these on their first call and return the same values on later calls.
        /// </summary>
        private DeviceEnums.DeviceType? _deviceByWmi;
        private Collection<DeviceEnums.DeviceFeature> _featureCollection;
        private Collection<DeviceEnums.DeviceBackgroundFeature> _bgFeatureCollection;
        private static bool? isOCPlatform = null;
        private static bool? isOCCPU = null;
        private static readonly object IsXmpSupportedLock = new object();
        private static readonly object IsOCPlatformLock = new object();
        private static readonly object IsOCCPULock = new object();

        /// <summary>
        /// Per-platform CPU temperature bands as [lower, upper] degrees, taking precedence over the
        /// vendor defaults in SystemPerformanceHelper. For Valkyrie, 99 is Normal, 100 through 109
        /// are Warning and 110 is High.
        /// </summary>
        public static readonly Dictionary<DeviceEnums.DeviceType, int[]> PlatformTempThreshold = new Dictionary<DeviceEnums.DeviceType, int[]>()
        {
            { DeviceEnums.DeviceType.Valkyrie, new [] {100, 109}},
        };
        /// <summary>
        /// Order in which feature tabs are shown. SortDeviceFeatures overwrites the
        /// PlatformLighting entry with the platform's own lighting feature, and because this
        /// collection is static the replacement stays for the rest of the process.
        /// </summary>
        private static readonly Collection<DeviceEnums.DeviceFeature> FeatureTabSequence = new Collection<DeviceEnums.DeviceFeature>
        {
            DeviceEnums.DeviceFeature.SystemInfo,
            DeviceEnums.DeviceFeature.PerformanceControl,
            DeviceEnums.DeviceFeature.FanControl,
            DeviceEnums.DeviceFeature.Overclocking,
            DeviceEnums.DeviceFeature.OMENOverclocking,
            DeviceEnums.DeviceFeature.CurveOptimizer,
            DeviceEnums.DeviceFeature.Undervolting,
            DeviceEnums.DeviceFeature.BIOSUndervolting,
            DeviceEnums.DeviceFeature.FourZone,
            DeviceEnums.DeviceFeature.PlatformLighting,
            DeviceEnums.DeviceFeature.TuringLighting,
            DeviceEnums.DeviceFeature.MemoryLighting,
            DeviceEnums.DeviceFeature.LCDDisplay,
            DeviceEnums.DeviceFeature.GraphicsSwitcher,
            DeviceEnums.DeviceFeature.PowerOption,
            DeviceEnums.DeviceFeature.NetworkBooster,
            DeviceEnums.DeviceFeature.KeyboardRemap,
            DeviceEnums.DeviceFeature.Macros,
        };
        #endregion

        #region Public property
        /// <summary>
        /// Set by IsTuringExist when the matched video controller's PNP device ID carries a
        /// particular subsystem string.
        /// </summary>
        public static bool IsWhiteRTXCard { get; private set; } = false;
        public static bool IsThirdPartyDevicePlugin => isThirdPartyDevicePlugin;

        /// <summary>
        /// Built without a lock on first read. Every PID of every accessory record becomes a key,
        /// except the Unknown marker, and records with a null PID list add nothing. A PID may
        /// appear in only one record, because Dictionary.Add throws on a repeated key.
        /// </summary>
        public static Dictionary<string, AccessoryEnums.AccessoryType> PidTable
        {
            get
            {
                if (_pidTable == null)
                {
                    _pidTable = new Dictionary<string, AccessoryEnums.AccessoryType>();
                    foreach (var accessoryInfo in OmenAccessoryInfo)
                    {
                        if (accessoryInfo.PID != null)
                        {
                            foreach (var subPid in accessoryInfo.PID)
                            {
                                if (subPid != Unknown)
                                {
                                    _pidTable.Add(subPid, accessoryInfo.Type);
                                }
                            }
                        }
                    }
                }

                return _pidTable;
            }
        }

        /// <summary>
        /// Only the types listed in the initializer are tracked here. Accessory records of other
        /// types, such as displays, are skipped, and their attachment comes from the plugin flags
        /// instead. Every entry starts as not attached.
        /// </summary>
        public static Dictionary<AccessoryEnums.AccessoryType, Dictionary<HWID, bool>> AccessoryHWIDTable
        {
            get
            {
                if (_accessoryHWIDTable == null)
                {
                    _accessoryHWIDTable = new Dictionary<AccessoryEnums.AccessoryType, Dictionary<HWID, bool>>
                    {
                        { AccessoryEnums.AccessoryType.Mouse_Jolteon, new Dictionary<HWID, bool>() },
                        { AccessoryEnums.AccessoryType.Mouse_Daffy2, new Dictionary<HWID, bool>() },
                        { AccessoryEnums.AccessoryType.Mouse_Drake2, new Dictionary<HWID, bool>() },
                        { AccessoryEnums.AccessoryType.Mouse_McCree, new Dictionary<HWID, bool>() },
                        { AccessoryEnums.AccessoryType.Mouse_Daisy, new Dictionary<HWID, bool>() },
                        { AccessoryEnums.AccessoryType.MousePad, new Dictionary<HWID, bool>() },
                        { AccessoryEnums.AccessoryType.Keyboard_Woodstock, new Dictionary<HWID, bool>() },
                        { AccessoryEnums.AccessoryType.Keyboard_Woody2, new Dictionary<HWID, bool>() },
                        { AccessoryEnums.AccessoryType.Keyboard_Winston, new Dictionary<HWID, bool>() },
                        { AccessoryEnums.AccessoryType.Headset, new Dictionary<HWID, bool>() },
                        { AccessoryEnums.AccessoryType.Accelerator, new Dictionary<HWID, bool>() },
                        { AccessoryEnums.AccessoryType.Headset_Zazu, new Dictionary<HWID, bool>() },
                        { AccessoryEnums.AccessoryType.Headset_Sombra, new Dictionary<HWID, bool>() },
                        { AccessoryEnums.AccessoryType.Speaker_Viper, new Dictionary<HWID, bool>() },
                        { AccessoryEnums.AccessoryType.Headset_Foghorn, new Dictionary<HWID, bool>() },
                        {AccessoryEnums.AccessoryType.Chassis_Articuno, new Dictionary<HWID, bool>()}
                    };

                    foreach (var accessoryInfo in OmenAccessoryInfo)
                    {
                        if (_accessoryHWIDTable.ContainsKey(accessoryInfo.Type))
                        {
                            // The PID and VID lists are parallel: entry i pairs PID[i] with
                            // VID[i], so VID needs at least as many items as PID. An interface
                            // string is attached only when the record has one at the same index.
                            // Because OmenAccessoryInfo replaces a missing list with one empty
                            // string, index 0 then gets an empty string and higher indices keep
                            // the HWID default.
                            for (int i = 0; i < accessoryInfo.PID.Count; i++)
                            {
                                var tSonHwid = new HWID { PID = accessoryInfo.PID[i], VID = accessoryInfo.VID[i] };
                                if ((accessoryInfo.InterfaceString != null) && (accessoryInfo.InterfaceString.Count > i))
                                {
                                    tSonHwid.InterfaceString = accessoryInfo.InterfaceString[i];
                                }
                                _accessoryHWIDTable[accessoryInfo.Type].Add(tSonHwid, false);
                            }
                        }
                    }
                }

                return _accessoryHWIDTable;
            }
        }

        /// <summary>
        /// Returns a snapshot list, so callers can enumerate it while IsAccessoryAttached keeps
        /// adding types.
        /// </summary>
        public static List<AccessoryEnums.AccessoryType> ConnectedAccessories
        {
            get
            {
                lock (_connectedAccessoriesLock)
                {
                    return _connectedAccessories.ToList();
                }
            }
        }

        /// <summary>
        /// Returns the live list, not a copy. UpdateAttachedThirdPartyDevices clears and refills
        /// this same object.
        /// </summary>
        public static List<string> AttachedThirdPartyDevices => _attachedThirdPartyDevices;

        /// <summary>
        /// Double-checked locking. The unlocked read avoids taking the lock once the list exists,
        /// and the second check inside the lock stops two first callers from both deserializing.
        /// The embedded resource is copied whole into memory before Utf8Json deserializes it.
        /// </summary>
        public static List<Platform> OmenPlatformInfo
        {
            get
            {
                if (_omenPlatformInfo != null)
                {
                    return _omenPlatformInfo;
                }

                lock (OmenPlatformInfoLock)
                {
                    if (_omenPlatformInfo != null)
                    {
                        return _omenPlatformInfo;
                    }

                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("IXVEVO.Omen.Core.Model.Device.JSON.DeviceList.json"))
                    {
                        using (var ms = new MemoryStream())
                        {
                            stream.CopyTo(ms);
                            _omenPlatformInfo = JsonSerializer.Deserialize<List<Platform>>(ms.ToArray());
                            return _omenPlatformInfo;
                        }
                    }
                }
            }
        }

        public static List<Accessory> OmenAccessoryInfo
        {
            get
            {
                if (_omenAccessoryInfo != null)
                {
                    return _omenAccessoryInfo;
                }

                lock (OmenAccessoryInfoLock)
                {
                    if (_omenAccessoryInfo != null)
                    {
                        return _omenAccessoryInfo;
                    }

                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("IXVEVO.Omen.Core.Model.Device.JSON.AccessoryList.json"))
                    {
                        using (var ms = new MemoryStream())
                        {
                            stream.CopyTo(ms);
                            var result = JsonSerializer.Deserialize<List<Accessory>>(ms.ToArray());

                            // A missing InterfaceString list is replaced by one empty string. That
                            // way the index check in AccessoryHWIDTable finds an element for the
                            // first PID.
                            foreach (var item in result)
                            {
                                if (item.InterfaceString == null)
                                {
                                    item.InterfaceString = new List<string> { string.Empty };
                                }
                            }

                            _omenAccessoryInfo = result;
                            return _omenAccessoryInfo;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loaded from its embedded resource on first read and cached. Unlike the other lists, this
        /// getter takes no lock.
        /// </summary>
        public static List<ThirdPartyAccessory> ThirdPartyAccessoryInfo
        {
            get
            {
                if (_thirdpartyAccessoryInfo != null)
                {
                    return _thirdpartyAccessoryInfo;
                }

                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("IXVEVO.Omen.Core.Model.Device.JSON.ThirdPartyAccessoryList.json"))
                {
                    using (var ms = new MemoryStream())
                    {
                        stream.CopyTo(ms);
                        var result = JsonSerializer.Deserialize<List<ThirdPartyAccessory>>(ms.ToArray());
                        _thirdpartyAccessoryInfo = result;
                        return _thirdpartyAccessoryInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Same lazy, double-checked load as OmenPlatformInfo, here for the optional device list
        /// used by IsTuringExist and the optional-feature methods.
        /// </summary>
        public static List<OmenOptionalDeviceInfo> OmenOptionalDevicesInfo
        {
            get
            {
                if (_omenOptionalDevicesInfo != null)
                {
                    return _omenOptionalDevicesInfo;
                }

                lock (OmenOptionalDevicesInfoLock)
                {
                    if (_omenOptionalDevicesInfo != null)
                    {
                        return _omenOptionalDevicesInfo;
                    }

                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("IXVEVO.Omen.Core.Model.Device.JSON.OmenOptionalList.json"))
                    {
                        using (var ms = new MemoryStream())
                        {
                            stream.CopyTo(ms);
                            _omenOptionalDevicesInfo = JsonSerializer.Deserialize<List<OmenOptionalDeviceInfo>>(ms.ToArray());
                            return _omenOptionalDevicesInfo;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a string from the SMBIOS bridge, with the arguments 2 and 5, on a worker thread
        /// and returns the first entry. An empty result or any exception yields the Unknown marker.
        /// On an exception, and when an application object exists, it also records in
        /// Application.Current.Properties whether the HResult equals the module-load error
        /// constant.
        /// </summary>
        private static async Task<string> GetSSIDByCap()
        {
            return await Task.Run(() =>
            {
                try
                {
                    var result = Ixvevo.Bridge.Client.SDKs.SmbiosSDK.SMBiosHelper.ReadString(2, 5).ConfigureAwait(false).GetAwaiter().GetResult();
                    if ((result != null) && (result.Count > 0))
                    {
                        return result[0];
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"Read SSID failed: Unhandled exception = {ex}");
                    if (Application.Current != null)
                    {
                        Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD] = ex.HResult.Equals(OmenHsaConsts.CAP_MODULE_CANT_LOAD_ERROR);
                    }
                }

                return Unknown;
            });
        }

        /// <summary>
        /// A value already stored in Application.Current.Properties wins. Otherwise the bridge read
        /// is tried, then OmenSMBiosHelper.SystemID when that read gives an empty string or Unknown
        /// (compared case-insensitively). A non-empty result is cached and written back to the
        /// properties. With no application object, the ?. operator makes the check null, so the
        /// read path runs and nothing is written back.
        /// </summary>
        public static string ThisSystemID
        {
            get
            {
                if (_thisSystemId == null)
                {
                    lock (ThisSystemIdLock)
                    {
                        if (_thisSystemId == null)
                        {
                            if (Application.Current?.Properties[PlatformDataConsts.SSID] == null)
                            {
                                // Blocks the calling thread until the worker read completes, while
                                // ThisSystemIdLock is still held.
                                string sysID = GetSSIDByCap().ConfigureAwait(false).GetAwaiter().GetResult();
                                if (string.IsNullOrEmpty(sysID) ||
                                    sysID.Equals(Unknown, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    sysID = OmenSMBiosHelper.SystemID;
                                }

                                // If both sources come back empty, _thisSystemId stays null, so
                                // the next read repeats the whole lookup.
                                if (!string.IsNullOrEmpty(sysID))
                                {
                                    _thisSystemId = sysID;
                                    if (Application.Current != null)
                                    {
                                        Application.Current.Properties[PlatformDataConsts.SSID] = _thisSystemId;
                                    }
                                }
                            }
                            else
                            {
                                _thisSystemId =
                                    (string)Application.Current?.Properties[PlatformDataConsts.SSID];
                            }

                            _thisSystemId.LogInfo();
                        }
                    }
                }

                return _thisSystemId;
            }
        }

        /// <summary>
        /// Queries WMI on each read until a non-null UUID arrives, and only then caches it. A null
        /// result returns an empty string and is not remembered.
        /// </summary>
        public static string SystemUUID
        {
            get
            {
                if (_systemUUID != null)
                {
                    return _systemUUID;
                }

                var uuid = GetManageObjValue(@"root\CIMV2",
                    DeviceModelConst.SYSTEM_PRODUCT_CLASS,
                    DeviceModelConst.UUID_PROPERTY);
                if (uuid != null)
                {
                    return _systemUUID = uuid.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The platform enum from DeviceType, stored as an int. GetDevice and IsOmen cast it back.
        /// </summary>
        public static int ThisDevice
        {
            get
            {
                if (!_thisDevice.HasValue)
                {
                    lock (ThisDeviceLock)
                    {
                        if (!_thisDevice.HasValue)
                        {
                            _thisDevice = (int)DeviceType;
                        }
                    }
                }

                return _thisDevice.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Resolves the platform record for this unit from the embedded device list by matching the
        /// system ID against each platform's ProductNum SSIDs. Only the first matching platform is
        /// considered. If nothing is accepted, it falls back to the HPPC record when the HPIC0003
        /// software component is enabled on an IXVEVO board, and otherwise to the Other record.
        /// </summary>
        public static Platform OmenPlatform
        {
            get
            {
                if (!_omenPlatform.HasValue)
                {
                    lock (OmenPlatformLock)
                    {
                        if (!_omenPlatform.HasValue)
                        {
                            var systemID = ThisSystemID;

                            if (OmenPlatformInfo != null)
                            {
                                foreach (var jsonPlatform in OmenPlatformInfo)
                                {
                                    // A platform matches when any of its ProductNum entries
                                    // carries this system ID. The comparison is exact and
                                    // case-sensitive.
                                    if (jsonPlatform.ProductNum.Select(x => x.SSID).Contains(systemID))
                                    {
                                        if (jsonPlatform.Name == DeviceEnums.DeviceType.HolmesG ||
                                            jsonPlatform.Name == DeviceEnums.DeviceType.CometLakeS ||
                                            jsonPlatform.Name == DeviceEnums.DeviceType.KiviGG)
                                        {
                                            //Platform name can be the same between non-gaming and gaming,check the feature byte to double confirm.
                                            var isGamingProduct = FeatureByte.Contains("7K") && FeatureByte.Contains("fd");
                                            // For these three platform names, a match is kept only
                                            // when both feature codes are present. Otherwise
                                            // _omenPlatform stays unset and the fallback below
                                            // picks the HPPC or Other record.
                                            _omenPlatform = isGamingProduct ? jsonPlatform : _omenPlatform;
                                            OMENEventSource.Log.Info($@"DeviceLib: {jsonPlatform.Name} Platform : Gaming SKU = {isGamingProduct}");
                                        }
                                        else if (jsonPlatform.Name == DeviceEnums.DeviceType.Edna)
                                        {
                                            // An Edna match only sets the flag and leaves the
                                            // platform record unset. The fallback record is
                                            // therefore used, while IsEdna still reports true.
                                            OMENEventSource.Log.Info($@"DeviceLib: {jsonPlatform.Name}");
                                            _isEdna = true;
                                        }
                                        else
                                        {
                                            _omenPlatform = jsonPlatform;
                                        }

                                        break;
                                    }
                                }
                            }

                            // When the loop accepted nothing, List.Find returns a default Platform
                            // if the wanted record is missing. That default is still cached,
                            // because the Platform? then has a value.
                            if (!_omenPlatform.HasValue)
                            {
                                if (IsHP && Utility.GetDeviceStatus("SWC\\HPIC0003") == DeviceStatus.Enabled)
                                {
                                    // The software component check distinguishes IXVEVO PCs from
                                    // other machines.
                                    _omenPlatform = OmenPlatformInfo?.Find(x => x.Name == DeviceEnums.DeviceType.HPPC);
                                } 
                                else
                                {
                                    _omenPlatform = OmenPlatformInfo?.Find(x => x.Name == DeviceEnums.DeviceType.Other);
                                }
                            }
                        }
                    }
                }

                // A default Platform is returned only when the list itself could not be read. In
                // that case the field stays unset and the next read tries again.
                return _omenPlatform.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Locked lazy copy of OmenPlatform.Name, logged once when first resolved.
        /// </summary>
        public static DeviceEnums.DeviceType DeviceType
        {
            get
            {
                if (!_deviceType.HasValue)
                {
                    lock (DeviceTypeLock)
                    {
                        if (!_deviceType.HasValue)
                        {
                            _deviceType = OmenPlatform.Name;
                            OMENEventSource.Log.Info($@"DeviceLib: Platform = {_deviceType.ToString()}");
                        }
                    }
                }

                return _deviceType.GetValueOrDefault();
            }
        }

        /// <summary>
        /// The ?? form computes and stores the comparison on first read. It takes no lock, so two
        /// first readers may both compute it.
        /// </summary>
        public static bool IsDrax => (_isDrax ?? (_isDrax = (DeviceType == DeviceEnums.DeviceType.DRX))).GetValueOrDefault();

        public static bool IsStarmade => (_isStarmade ?? (_isStarmade = (DeviceType == DeviceEnums.DeviceType.Starmade))).GetValueOrDefault();

        /// <summary>
        /// _isEdna may already be true from OmenPlatform, in which case DeviceType is not
        /// consulted.
        /// </summary>
        public static bool IsEdna
        {
            get
            {
                if (!_isEdna.HasValue)
                {
                    _isEdna = DeviceType == DeviceEnums.DeviceType.Edna;
                }

                return _isEdna.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Recomputed while the cached name is null or empty. A null platform display name becomes
        /// the Unknown marker, which is non-empty and so stays cached.
        /// </summary>
        public static string ThisDisplayname
        {
            get
            {
                if (string.IsNullOrEmpty(_thisDisplayName))
                {
                    lock (ThisDisplayNameLock)
                    {
                        if (string.IsNullOrEmpty(_thisDisplayName))
                        {
                            _thisDisplayName = OmenPlatform.DisplayName ?? Unknown;
                            OMENEventSource.Log.Info($@"DeviceLib: DisplayName = {_thisDisplayName}");
                        }
                    }
                }

                return _thisDisplayName;
            }
        }

        /// <summary>
        /// Asks DeviceLibSingletonModel, through WMI, whether memory overclocking is supported. The
        /// memory bytes it returns through the out parameter are discarded.
        /// </summary>
        public static bool ThisXMPSupported
        {
            get
            {
                if (!_isXmpSupported.HasValue)
                {
                    lock (IsXmpSupportedLock)
                    {
                        if (!_isXmpSupported.HasValue)
                        {
                            var outMemory = new byte[] { };
                            _isXmpSupported = DeviceLibSingletonModel.Instance.CheckMemoryOCByWMI(out outMemory);
                        }
                    }
                }

                return _isXmpSupported.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Decided by IsPlatformSupportedOC from the processor name parts and the platform's
        /// chipset vendor, then cached under IsOCPlatformLock.
        /// </summary>
        public static bool ThisPlatformSupportedOC
        {
            get
            {
                if (!isOCPlatform.HasValue)
                {
                    lock (IsOCPlatformLock)
                    {
                        if (!isOCPlatform.HasValue)
                        {
                            isOCPlatform = IsPlatformSupportedOC(HardwareInfo.ProcessorNameParts);
                        }
                    }
                }

                return isOCPlatform.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Passes the system ID and processor name parts to
        /// DeviceLibSingletonModel.IsSupportIntelOCCPU and caches the answer under IsOCCPULock.
        /// </summary>
        public static bool ThisCPUSupportedOC
        {
            get
            {
                if (!isOCCPU.HasValue)
                {
                    lock (IsOCCPULock)
                    {
                        if (!isOCCPU.HasValue)
                        {
                            isOCCPU = DeviceLibSingletonModel.Instance.IsSupportIntelOCCPU(ThisSystemID,
                                HardwareInfo.ProcessorNameParts);
                        }
                    }
                }

                return isOCCPU.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Requires at least two processor name parts with a non-empty first part; otherwise it
        /// returns false. ChipsetType.Intel accepts either CPU overclocking or memory XMP,
        /// ChipsetType.AMD goes through IsSupportedAmdCpu, and any other vendor relies on XMP
        /// alone. It runs while IsOCPlatformLock is held, so the ChipsetType.Intel branch takes
        /// IsOCCPULock and IsXmpSupportedLock inside it.
        /// </summary>
        private static bool IsPlatformSupportedOC(string[] processorNameParts)
        {
            var isSupportOC = false;
            if (processorNameParts == null || processorNameParts.Length < 2 || string.IsNullOrEmpty(processorNameParts[0]))
            {
                OMENEventSource.Log.Info("DeviceLib: Processor Name = Not found.");
                return isSupportOC;
            }

            switch (OmenPlatform.ChipsetVendor)
            {
                case ChipsetType.Intel:
                    isSupportOC = ThisCPUSupportedOC;
                    if (!isSupportOC)
                    {
                        isSupportOC = ThisXMPSupported;
                    }

                    return isSupportOC;
                case ChipsetType.AMD:
                    return IsSupportedAmdCpu(processorNameParts);
                default:
                    isSupportOC = ThisXMPSupported;
                    OMENEventSource.Log.Info(
                        $@"DeviceLib: ThisChipset = Not found. Check Memory [{isSupportOC}]");
                    return isSupportOC;
            }
        }



        /// <summary>
        /// The first name part must equal "AMD", ignoring case. Overclocking must be listed in this
        /// SSID's pluggable features or in the platform's features. If an OCCPUList exists, the
        /// fourth name part read from HardwareInfo must be on it. Whenever CPU support is not
        /// granted, the XMP check decides and the log shows "XMP". Example: with the feature
        /// listed, OCCPUList ["X1"] and fourth part "X2", CPU support is false, so the result is
        /// ThisXMPSupported.
        /// </summary>
        public static bool IsSupportedAmdCpu(string[] processorNameParts)
        {
            var funName = "DeviceLib: IsSupportedAmdCpu";
            var isSupport = false;
            if (processorNameParts.Length == 0 ||
                !processorNameParts[0].Equals("AMD", StringComparison.OrdinalIgnoreCase))
            {
                OMENEventSource.Log.Info($@"{funName} CPU Name incorrect [{isSupport}]");
                return isSupport;
            }

            var modeString = string.Empty;
            var systemInfo = OmenPlatform.ProductNum.FirstOrDefault(x => x.SSID == ThisSystemID);
            if ((systemInfo.PlugAbleFeatures != null &&
                    systemInfo.PlugAbleFeatures.Contains(DeviceEnums.DeviceFeature.Overclocking.ToString())) ||
                OmenPlatform.Feature.Contains(DeviceEnums.DeviceFeature.Overclocking.ToString()))
            {
                isSupport = true;
                modeString = "CPU";
                if (systemInfo.OCCPUList != null)
                {
                    if (!systemInfo.OCCPUList.Contains(HardwareInfo.ProcessorNameParts[3]))
                    {
                        isSupport = false;
                    }
                }
            }

            if (!isSupport)
            {
                isSupport = ThisXMPSupported;
                modeString = "XMP";
            }

            OMENEventSource.Log.Info($@"{funName} [{modeString}] [{isSupport}]");
            return isSupport;
        }

        private static bool? _deviceJsonHasCurveOptimizer = null;

        /// <summary>
        /// Same rule as the AMD overclocking check, but for CurveOptimizer: it must be listed in
        /// the pluggable or platform features, and when an OCCPUList exists the fourth processor
        /// name part must be on it. There is no XMP fallback. The result is cached without a lock
        /// and logged once.
        /// </summary>
        public static bool DeviceJsonHasCurveOptimizer
        {
            get
            {
                if (!_deviceJsonHasCurveOptimizer.HasValue)
                {
                    var systemInfo = OmenPlatform.ProductNum.FirstOrDefault(x => x.SSID == ThisSystemID);
                    var supportOC = ((systemInfo.PlugAbleFeatures != null &&
                                      systemInfo.PlugAbleFeatures.Contains(
                                          DeviceEnums.DeviceFeature.CurveOptimizer.ToString())) ||
                                     OmenPlatform.Feature.Contains(
                                         DeviceEnums.DeviceFeature.CurveOptimizer.ToString()));
                    var supportCurveOptimizer = false;
                    if (supportOC)
                    {
                        supportCurveOptimizer = true;
                        if (systemInfo.OCCPUList != null)
                        {
                            supportCurveOptimizer =
                                systemInfo.OCCPUList.Contains(HardwareInfo.ProcessorNameParts[3]);
                        }
                    }

                    _deviceJsonHasCurveOptimizer = supportCurveOptimizer;
                    OMENEventSource.Log.Info($"DeviceJsonHasCurveOptimizer = {_deviceJsonHasCurveOptimizer.Value}");
                }

                return _deviceJsonHasCurveOptimizer.Value;
            }
        }
        
        private static bool? _thisFanControlSupported = null;

        /// <summary>
        /// True only when the thermal policy version reported by OmenHsaClient is V1. The field is
        /// set to false first, and an exception from the client leaves the version Unknown, so a
        /// failure is cached as unsupported.
        /// </summary>
        public static bool ThisFanControlSupported
        {
            get
            {
                if (!_thisFanControlSupported.HasValue)
                {
                    _thisFanControlSupported = false;

                    var client = new OmenHsaClient();
                    IXVEVO.Omen.Core.Common.PowerControl.Enum.ThermalPolicyVersion version =  IXVEVO.Omen.Core.Common.PowerControl.Enum.ThermalPolicyVersion.Unknown;
                    try{ version = client.GetThermalPolicyVersion(); }  catch(Exception err) { OMENEventSource.Log.Error($@"ThisFanControlSupported: {err.Message}"); }
                    
                    _thisFanControlSupported = version == ThermalPolicyVersion.V1;
                }

                return _thisFanControlSupported.Value;
            }
        }

        /// <summary>
        /// Returns the first non-null value of the property across the instances the query returns,
        /// and logs it (for a string array, only its first element). A null value or an exception
        /// on one instance moves on to the next, and a failure of the query itself is logged. When
        /// no instance yields a value, the result is null.
        /// </summary>
        private static object GetManageObjValue(string queryScope, string queryStr, string propertyStr)
        {
            object obj = null;
            var aSearch = new ManagementObjectSearcher(queryScope, queryStr);
            try
            {
                foreach (ManagementObject prop in aSearch.Get())
                {
                    try
                    {
                        obj = prop.GetPropertyValue(propertyStr);
                        if (obj != null)
                        {
                            if (obj is string[])
                            {
                                OMENEventSource.Log.Info(propertyStr + " \"" + ((string[])obj)[0] + "\"");
                            }
                            else
                            {
                                OMENEventSource.Log.Info(propertyStr + " \"" + obj + "\"");
                            }

                            return obj;
                        }
                        else
                        {
                            OMENEventSource.Log.Info(propertyStr + " \"" + @"Not Found!!" + "\"");
                        }
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error(propertyStr + " \"" + ex.Message + "\"");
                    }
                }
            }
            catch (Exception exc)
            {
                OMENEventSource.Log.Error(propertyStr + " \"" + exc.Message + "\"");
            }

            return obj;
        }

        /// <summary>
        /// IXVEVO when the baseboard manufacturer contains either vendor string. A missing or
        /// empty value, or a query failure, caches false.
        /// </summary>
        public static bool IsHP
        {
            get
            {
                try
                {
                    if (!_isHP.HasValue)
                    {
                        var result = GetManageObjValue(@"root\CIMV2", "SELECT * FROM Win32_BaseBoard", "Manufacturer");
                        if (result != null)
                        {
                            var strResult = result.ToString();
                            if (!string.IsNullOrEmpty(strResult))
                            {
                                // Either vendor string counts as IXVEVO.
                                _isHP = strResult.Contains("IXVEVO") || strResult.Contains("Hewlett-Packard");
                                return _isHP.Value;
                            }
                        }

                        _isHP = false;
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("Failed to get isHP info : " + ex.Message);
                    // Failures are treated as non-IXVEVO.
                    _isHP = false;
                }

                return _isHP.Value;
            }
        }

        /// <summary>
        /// Cached after the first read. Reading ThisDevice forces the platform lookup first, and
        /// ThisDisplayname must contain OMEN_BRAND.
        /// </summary>
        public static bool IsOmen
        {
            get
            {
                if (!_isOmen.HasValue)
                {
                    DeviceEnums.DeviceType deviceType = (DeviceEnums.DeviceType)ThisDevice;
                    _isOmen = ((deviceType != DeviceEnums.DeviceType.HolmesG || deviceType != DeviceEnums.DeviceType.Other) && ThisDisplayname.Contains(OMEN_BRAND));
                }
                return _isOmen.Value;
            }
        }

        /// <summary>
        /// Only for IXVEVO units that are not Omen. Requires feature bytes "7K" and "fd" and
        /// excludes the Duskers and Holmesg platforms.
        /// </summary>
        public static bool IsPavilionGaming
        {
            get
            {
                try
                {
                    if (!_isPavilionGaming.HasValue)
                    {
                        if (IsHP && !IsOmen)
                        {
                            DeviceEnums.DeviceType deviceType = (DeviceEnums.DeviceType)ThisDevice;
                            var isGamingProduct = FeatureByte.Contains("7K") && FeatureByte.Contains("fd");
                            _isPavilionGaming = (deviceType != DeviceEnums.DeviceType.Duskers && deviceType != DeviceEnums.DeviceType.HolmesG) && isGamingProduct;
                        }
                        else
                        {
                            _isPavilionGaming = false;
                        }
                    }
                    return _isPavilionGaming.Value;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("Read Feature byte data exception:" + ex.Message.ToString());
                }

                // Reached only after an exception, which leaves the flag uncached, so the next
                // read tries again.
                return false;
            }
        }

        /// <summary>
        /// Each segment flag from here down is true when FeatureByte holds both codes of its pair.
        /// The result is cached after the first read; an exception returns false without caching.
        /// </summary>
        public static bool IsEnvyAIO
        {
            get
            {
                try
                {
                    if (!_isEnvyAIO.HasValue)
                    {
                        _isEnvyAIO = FeatureByte.Contains("7K") && FeatureByte.Contains("gT");
                    }
                    return _isEnvyAIO.Value;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("Read Feature byte data exception:" + ex.Message.ToString());
                }

                return false;
            }
        }

        /// <summary>
        /// Shares its first code with IsEnvyAIO, so a machine carrying both second codes reports
        /// both flags.
        /// </summary>
        public static bool IsEnvy
        {
            get
            {
                try
                {
                    if (!_isEnvy.HasValue)
                    {
                        _isEnvy = FeatureByte.Contains("7K") && FeatureByte.Contains("7N");
                    }
                    return _isEnvy.Value;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("Read Feature byte data exception:" + ex.Message.ToString());
                }

                return false;
            }
        }

        /// <summary>
        /// IsConsumerPremium and IsEnterprisePremium share their second code with IsEnvy, so only
        /// the first code tells these three apart.
        /// </summary>
        public static bool IsConsumerPremium
        {
            get
            {
                try
                {
                    if (!_isConsumerPremium.HasValue)
                    {
                        _isConsumerPremium = FeatureByte.Contains("aH") && FeatureByte.Contains("7N");
                    }
                    return _isConsumerPremium.Value;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("Read Feature byte data exception:" + ex.Message.ToString());
                }

                return false;
            }
        }

        public static bool IsEnterprisePremium
        {
            get
            {
                try
                {
                    if (!_isEnterprisePremium.HasValue)
                    {
                        _isEnterprisePremium = FeatureByte.Contains("7H") && FeatureByte.Contains("7N");
                    }
                    return _isEnterprisePremium.Value;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("Read Feature byte data exception:" + ex.Message.ToString());
                }

                return false;
            }
        }

        /// <summary>
        /// The workstation and SBSO flags share their second code with IsPavilion, so each pair
        /// must match in full to avoid overlap.
        /// </summary>
        public static bool IsWorkstationHPB
        {
            get
            {
                try
                {
                    if (!_isWorkstationHPB.HasValue)
                    {
                        _isWorkstationHPB = FeatureByte.Contains("7U") && FeatureByte.Contains("7M");
                    }
                    return _isWorkstationHPB.Value;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("Read Feature byte data exception:" + ex.Message.ToString());
                }

                return false;
            }
        }

        public static bool IsSBSOHPB
        {
            get
            {
                try
                {
                    if (!_isSBSOHPB.HasValue)
                    {
                        _isSBSOHPB = FeatureByte.Contains("7J") && FeatureByte.Contains("7M");
                    }
                    return _isSBSOHPB.Value;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("Read Feature byte data exception:" + ex.Message.ToString());
                }

                return false;
            }
        }

        public static bool IsHPC
        {
            get
            {
                try
                {
                    if (!_isHPC.HasValue)
                    {
                        _isHPC = FeatureByte.Contains("7K") && FeatureByte.Contains("7P");
                    }
                    return _isHPC.Value;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("Read Feature byte data exception:" + ex.Message.ToString());
                }

                return false;
            }
        }

        public static bool IsPavilion
        {
            get
            {
                try
                {
                    if (!_isPavilion.HasValue)
                    {
                        _isPavilion = FeatureByte.Contains("7K") && FeatureByte.Contains("7M");
                    }
                    return _isPavilion.Value;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("Read Feature byte data exception:" + ex.Message.ToString());
                }

                return false;
            }
        }

        /// <summary>
        /// Takes the OEM string from the first computer-system record whose OEMStringArray is not
        /// empty. It captures the shortest text after "FBYTE#" up to the next ";", using only the
        /// first such match, and splits it into two-character codes. Example: "...FBYTE#7K7Nfd;..."
        /// yields "7K", "7N" and "fd". As a set, the result drops both order and repeats.
        /// </summary>
        public static ICollection<string> FeatureByte
        {
            get
            {
                if (null == _featrueByte)
                {
                    try
                    {
                        string featureBytesStr = string.Empty;
                        foreach (var value in HardwareInfo.ComputerSystem)
                        {
                            if (value.OEMStringArray != String.Empty)
                            {
                                featureBytesStr = value.OEMStringArray;
                                break;
                            }
                        }

                        MatchCollection featureBytes = Regex.Matches(featureBytesStr, @"(?<=FBYTE#)(.+?)(?=;)");
                        if (0 < featureBytes.Count)
                        {
                            // The \G lookbehind splits after every second character. For an even
                            // length such as "7K7N", the split also leaves an empty final piece,
                            // which the set keeps. An odd length such as "7K7" leaves a
                            // one-character last code, "7".
                            _featrueByte = new HashSet<string>(Regex.Split(featureBytes[0].ToString(), "(?<=\\G.{2})",  RegexOptions.Singleline));
                        }
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error("Read Feature byte data exception:" + ex.Message.ToString());
                    }

                    // Any failure or missing match caches an empty set, so the OEM string is not
                    // read again.
                    if (null == _featrueByte)
                    {
                        _featrueByte = new HashSet<string>();
                    }
                }
                return _featrueByte;
            }
        }

        /// <summary>
        /// The order follows the HashSet's enumeration, which is not guaranteed to match the order
        /// in the OEM string.
        /// </summary>
        public static string FeatureByteString
        {
            get
            {
                if (null == _featureByteString)
                {
                    if (0 < FeatureByte.Count)
                    {
                        _featureByteString = string.Join("", FeatureByte);
                    }
                    else
                    {
                        _featureByteString = string.Empty;
                    }
                }

                return _featureByteString;
            }
        }

        #endregion

        /// <summary>
        /// The order of these steps matters. GetEmptyHWIDTable reads AccessoryHWIDTable, which
        /// builds the static table if needed, and its all-false copy replaces that table before the
        /// hub scan fills it. The task from UpdateAttachedThirdPartyDevices is not awaited, so the
        /// third-party list may still be filling when construction ends. Subscribing last means
        /// events raised during construction are not handled.
        /// </summary>
        private DeviceModel()
        {
            LoggingExtensions.LogInfo(this, "DeviceLib: Creating DeviceModel");
            _accessoryHWIDTable = GetEmptyHWIDTable();
            ScanAllDeviceAttached();
            GetAllDisplayAttached();
            UpdateAttachedThirdPartyDevices();
            OmenPubSubEventBase<DeviceChangeEvent, DeviceChangeEventObject>.Instance
                .Subscribe(EventArrivedHandler);
        }

        /// <summary>
        /// Callers must first check that the PID is in PidTable, because the indexer throws for
        /// unknown keys. The table changes only when the broadcast's interface class GUID matches
        /// the one chosen for the accessory's event type, or the type is PNP_WithNoClassType. For
        /// HID accessories with an interface string, the device path must also contain that string.
        /// Returns true only when a flag was written.
        /// </summary>
        private bool UpdateAccessoryAttachedTable(DeviceChangeEventObject obj)
        {
            var accessoryType = PidTable[obj.Pid];
            if (AccessoryHWIDTable.ContainsKey(accessoryType))
            {
                var subTable = AccessoryHWIDTable[accessoryType];
                if (null != subTable)
                {
                    // SingleOrDefault yields a pair with a null key when no HWID has this PID, and
                    // throws if two do.
                    var targetHWID = subTable.SingleOrDefault(x => x.Key != null && x.Key.PID == obj.Pid);
                    if (targetHWID.Key != null)
                    {
                        var devEventType = string.Empty;
                        var accessoryInfo = OmenAccessoryInfo.Where(x => x.Type == accessoryType).FirstOrDefault();

                        // Event types other than USB, HID and PS2 leave the GUID empty, so of
                        // those only PNP_WithNoClassType can still pass the check below.
                        switch (accessoryInfo.DeviceEventType)
                        {
                            case DeviceEventType.USB:
                                devEventType = "A5DCBF10-6530-11D2-901F-00C04FB951ED";
                                break;
                            case DeviceEventType.HID:
                                devEventType = "4D1E55B2-F16F-11CF-88CB-001111000030";
                                break;
                            case DeviceEventType.PS2:
                                devEventType = "6994AD04-93EF-11D0-A3CC-00A0C9223196";
                                break;
                        }

                        var di = (DEV_BROADCAST_DEVICEINTERFACE)obj.Payload.Object;
                        if (accessoryInfo.DeviceEventType == DeviceEventType.PNP_WithNoClassType ||
                            string.Equals(di.dbcc_classguid.ToString(),
                                devEventType, StringComparison.OrdinalIgnoreCase))
                        {
                            var interfaceString = targetHWID.Key.InterfaceString;
                            // Example: an interface string "MI_01" matches a device path
                            // containing "mi_01", because IndexOf here ignores case.
                            if (accessoryInfo.DeviceEventType == DeviceEventType.HID && !string.IsNullOrEmpty(interfaceString))
                            {

                                var fullHwid = di.dbcc_name;
                                if (string.IsNullOrEmpty(fullHwid) || (fullHwid.IndexOf(interfaceString, StringComparison.OrdinalIgnoreCase) == -1))
                                {
                                    LoggingExtensions.LogInfo(this, "UpdateAccessoryAttachedTable: interfaceString is not found in fullHwid");
                                    return false;
                                }
                            }

                            // Writes the event's connected state, so a removal event sets the flag
                            // back to false.
                            AccessoryHWIDTable[accessoryType][targetHWID.Key] = obj.IsConnected;
                            return true;
                        }
                    }
                }
            }
            else
            {
                LoggingExtensions.LogInfo(this, $@"UpdateAccessoryAttachedTable: Something went wrong, pid={obj.Pid}, type={accessoryType}, AccessoryHWIDTable.Count={AccessoryHWIDTable.Count}");
            }

            return false;
        }

        /// <summary>
        /// The work is posted to the dispatcher of the thread that raised the event. Display events
        /// for devices missing from the display HWID table are rewritten to type None but still go
        /// through the delayed handling. Accessory events with a known PID are forwarded only when
        /// the table was updated. Unknown PIDs are forwarded as type None with VID and PID cleared.
        /// </summary>
        private void EventArrivedHandler(DeviceChangeEventObject obj)
        {
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                if (obj.Type == HookDeviceType.Display)
                {
                    LoggingExtensions.LogInfo(this, "EventArrivedHandler for Display Change");
                    if (!IsSupportedDisplay(obj))
                    {
                        obj.Type = HookDeviceType.None;
                    }
                    // The delayed handling runs on a pool thread, so the dispatcher thread is not
                    // held for the five-second wait.
                    Task.Run(async () =>
                    {
                        await ExcuteDisplayDeviceChange(obj);
                    });
                }
                else if (obj.Type == HookDeviceType.Accessory)
                {
                    if (PidTable.ContainsKey(obj.Pid) && AccessoryHWIDTable.ContainsKey(PidTable[obj.Pid]))
                    {
                        if (UpdateAccessoryAttachedTable(obj))
                        {
                            OmenHwndSourceHook.Instance.SendDeviceChangeEvent(obj);
                        }
                    }
                    else
                    {
                        obj.Type = HookDeviceType.None;
                        obj.Vid = obj.Pid = "";
                        OmenHwndSourceHook.Instance.SendDeviceChangeEvent(obj);
                    }
                }
            }));
        }

        /// <summary>
        /// Debounces events per device path. Example: two events for one path arrive two seconds
        /// apart, so the first raises the count to 1 and the second to 2. When the first wakes it
        /// sees 2, skips sending and lowers the count to 1. The second then wakes, sees 1,
        /// refreshes the displays and sends its event. Only the last event of a burst within five
        /// seconds acts, and the entry is removed when its count reaches zero.
        /// </summary>
        private async Task ExcuteDisplayDeviceChange(DeviceChangeEventObject obj)
        {
            try
            {
                DEV_BROADCAST_DEVICEINTERFACE devInfo = (DEV_BROADCAST_DEVICEINTERFACE)obj.Payload.Object;
                lock (_displayChangeLock)
                {
                    if (!_displayChangeStack.ContainsKey(devInfo.dbcc_name))
                    {
                        // The first event for a path creates its counter at zero before the
                        // increment.
                        _displayChangeStack.Add(devInfo.dbcc_name, 0);
                    }

                    _displayChangeStack[devInfo.dbcc_name]++;
                    LoggingExtensions.LogInfo(this, $"Increase device: {devInfo.dbcc_name} {_displayChangeStack[devInfo.dbcc_name]} IsConnected = {obj.IsConnected}");
                }

                // The five-second wait gives later events for the same path time to raise the
                // count.
                await Task.Delay(5 * 1000);
                lock (_displayChangeLock)
                {
                    if (_displayChangeStack[devInfo.dbcc_name] == 1)
                    {
                        LoggingExtensions.LogInfo(this, $"Excute SendDeviceChangeEvent type: {obj.Type}, Isconnect: {obj.IsConnected}, name: {devInfo.dbcc_name}");
                        // The refresh and the event run on the application dispatcher. Wait blocks
                        // this worker, still holding _displayChangeLock, until the posted action
                        // has finished.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            GetAllDisplayAttached();
                            OmenHwndSourceHook.Instance.SendDeviceChangeEvent(obj);

                        })).Wait();

                    }

                    _displayChangeStack[devInfo.dbcc_name]--;
                    if (_displayChangeStack[devInfo.dbcc_name] <= 0)
                    {
                        _displayChangeStack.Remove(devInfo.dbcc_name);
                        LoggingExtensions.LogInfo(this, "Remove device: " + devInfo.dbcc_name);
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("ExcuteDisplayDeviceChange: Exception " + e.Message);
            }
        }

        /// <summary>
        /// The vendor is CpuVendor.Intel when the name contains "INTEL" in upper case, and
        /// CpuVendor.Amd otherwise. A platform entry in PlatformTempThreshold overrides the vendor
        /// defaults. The bands use strict comparisons: below the lower bound is Normal, above the
        /// upper bound is High, and both bounds themselves count as Warning. Any exception, such as
        /// one from a null vendor name, gives Unknown.
        /// </summary>
        public static TemperatureState GetCpuTemperatureState(string vendorName, int degrees)
        {
            try
            {
                // Reading Instance creates the singleton, device scans included, if nothing has
                // created it yet.
                var deviceType = Instance.GetDevice();
                var vendor = vendorName.Contains("INTEL") ? CpuVendor.Intel : CpuVendor.Amd;
                var threshold = PlatformTempThreshold.ContainsKey(deviceType)?
                        PlatformTempThreshold[deviceType]
                        : SystemPerformanceHelper.CpuTempThreshold[vendor];
                if (degrees < threshold[0])
                {
                    return TemperatureState.Normal;
                }

                if (degrees > threshold[1])
                {
                    return TemperatureState.High;
                }

                return TemperatureState.Warning;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("GetCpuTemperatureState: Exception " + ex.Message);
            }

            return TemperatureState.Unknown;
        }

        /// <summary>
        /// Returns the same band the state check would use. If any exception occurs, the preset
        /// {97, 100} is returned instead.
        /// </summary>
        public static int[] GetCpuTemperatureThread(string vendorName)
        {
            var defaultReturn = new int[] { 97, 100 };

            try
            {
                var deviceType = Instance.GetDevice();
                var vendor = vendorName.Contains("INTEL") ? CpuVendor.Intel : CpuVendor.Amd;
                defaultReturn = PlatformTempThreshold.ContainsKey(deviceType)
                        ? PlatformTempThreshold[deviceType]
                        : SystemPerformanceHelper.CpuTempThreshold[vendor];

            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("GetCpuTemperatureState: Exception " + ex.Message);
            }

            return defaultReturn;
        }

        #region Public read-only properties
        /// <summary>
        /// The optional device type last matched by IsTuringExist; it stays null until a match is
        /// found.
        /// </summary>
        public static OmenOptionalDeviceEnum? OmenOptionalDevice { get; private set; }

        /// <summary>
        /// Runs only when IsOmen is true. The first optional device whose "VEN_x&amp;DEV_y" string
        /// appears in a video controller's PNP device ID decides the result. Turing and Ampere
        /// types also need an I2C lighting version that starts with "5b" and whose remaining hex
        /// digits are at least 3: "5b03" passes, while "5b02" and "5bzz" fail. Any other matched
        /// type counts at once. The flag is preset to false, so a scan that finds nothing, or stops
        /// on a ManagementException, caches false.
        /// </summary>
        public static bool IsTuringExist()
        {
            try
            {
                if (!_isTuringExist.HasValue)
                {
                    _isTuringExist = false;
                    if (DeviceModel.IsOmen)
                    {
                        foreach (var videoController in HardwareInfo.VideoControllers)
                        {
                            foreach (var optionalDevice in OmenOptionalDevicesInfo)
                            {
                                var device = "VEN_" + optionalDevice.VEN + "&DEV_" + optionalDevice.DEV;
                                if (videoController.PNPDeviceID.Contains(device))
                                {
                                    OmenOptionalDevice = optionalDevice.Type;
                                    switch (OmenOptionalDevice)
                                    {
                                        case OmenOptionalDeviceEnum.Turing:
                                        case OmenOptionalDeviceEnum.Ampere:
                                            string nvidiaI2CLightingVersion = NvApiWrapper.GetNvidiaI2CLightingVersion();
                                            OMENEventSource.Log.Info("IsTuringExist, FW Version: " + nvidiaI2CLightingVersion + ", device info: " + device + ", name: " + optionalDevice.Type.ToString());
                                            if (string.IsNullOrEmpty(nvidiaI2CLightingVersion) || !nvidiaI2CLightingVersion.StartsWith("5b"))
                                            {
                                                _isTuringExist = false;
                                                return _isTuringExist.Value;
                                            }

                                            // The suffix is parsed as hexadecimal, and a suffix
                                            // that does not parse is treated the same as a
                                            // version below 3.
                                            int lightingSuffixVersion;
                                            if (!int.TryParse(nvidiaI2CLightingVersion.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out lightingSuffixVersion) || lightingSuffixVersion < 3)
                                            {
                                                _isTuringExist = false;
                                                return _isTuringExist.Value;
                                            }
                                            break;
                                    }

                                    // Checked only after the version test passes, so
                                    // IsWhiteRTXCard stays false when the card is rejected.
                                    if (videoController.PNPDeviceID.Contains("SUBSYS_8DF5"))
                                    {
                                        IsWhiteRTXCard = true;
                                    }

                                    OMENEventSource.Log.Info($@"IsTuringExist = true, device info: {device}, name: {optionalDevice.Type.ToString()}, PNPDeviceID: {videoController.PNPDeviceID}, IsWhiteRTXCard: {IsWhiteRTXCard}");
                                    _isTuringExist = true;
                                    return _isTuringExist.Value;
                                }
                            }
                        }
                    }
                }
            }
            catch (ManagementException ex)
            {
                OMENEventSource.Log.Info("IsTuringExist: " + ex.ToString());
            }
            return _isTuringExist.Value;
        }

        /// <summary>
        /// Returns the cached CPU overclocking answer from ThisCPUSupportedOC.
        /// </summary>
        public bool IsOverclockingChipsetAvailable(ChipsetType chipsetType)
        {
            return ThisCPUSupportedOC;
        }

        /// <summary>
        /// Lazy is thread-safe by default, so the constructor and its device scans run once, on
        /// whichever thread reads Instance first.
        /// </summary>
        public static IDeviceModel Instance => _instance.Value;

        private static Lazy<IDeviceModel> _instance = new Lazy<IDeviceModel>(() => new DeviceModel());

        public DeviceEnums.DeviceType GetDevice()
        {
            return (DeviceEnums.DeviceType)ThisDevice;
        }

        /// <summary>
        /// Unlike DeviceType, reads the system ID straight from OmenSMBiosHelper and takes the
        /// first platform that lists it, without the feature-code check or the fallback records.
        /// The result is None when no platform lists it. It is cached per instance and logged on
        /// every call.
        /// </summary>
        public DeviceEnums.DeviceType GetDeviceByWmi()
        {
            if (!_deviceByWmi.HasValue)
            {
                _deviceByWmi = DeviceEnums.DeviceType.None;
                var systemID = OmenSMBiosHelper.SystemID;
                var devices = OmenPlatformInfo.SelectMany(data => data.ProductNum, (data, SSIDInfo) => new { data, SSIDInfo }).Where(per => per.SSIDInfo.SSID.ToString() == systemID).Select(per => per.data);
                foreach (var device in devices)
                {
                    _deviceByWmi = device.Name;
                    break;
                }
            }

            LoggingExtensions.LogInfo(this, $@"DeviceLib, GetDeviceByWmi(): Platform = {_deviceByWmi}");
            return _deviceByWmi.Value;
        }

        public string GetDisplayName()
        {
            return ThisDisplayname;
        }

        /// <summary>
        /// Unknown feature names default to supported, so the feature builders keep any name
        /// outside this switch.
        /// </summary>
        public bool IsFeatureSupported(string feature)
        {
            var isSupport = false;

            switch (feature)
            {
                case "Overclocking":
                    // On DRX only memory XMP counts; every other platform uses the combined
                    // platform check.
                    if (GetDevice() == DeviceEnums.DeviceType.DRX) { isSupport = ThisXMPSupported; }
                    else { isSupport = ThisPlatformSupportedOC; }
                    break;
                case "FourZone":
                    isSupport = FourZoneHelper.IsSupported;
                    break;
                case "PerformanceControl":
                    isSupport = IsDesktop || PerformanceControlHelper.IsSupported;
                    break;

                case "DraxLighting":
                case "DojoLighting":
                    {
                        var type = GetDevice();
                        if (type == DeviceEnums.DeviceType.DRX || type == DeviceEnums.DeviceType.Modena) { isSupport = true; }
                        else
                        {
                            // Other platforms qualify only with a keyboard that has RGB per-key
                            // lighting.
                            isSupport = StarmadeKeyboardHelper.KeyboardLightingType == NbKeyboardLightingType.RgbPerKey;
                        }

                        break;
                    }

              
                case "GraphicsSwitcher":
                    isSupport = false;
                    // Supported when at least two of the three low mode bits are set, or when the
                    // bit with value 8 is set. Example: modes 5 (values 1 and 4) pass, 1 alone
                    // fails and 8 alone passes.
                    if ((GraphicsSwitcherHelper.SupportedModes & 6) == 6 || (GraphicsSwitcherHelper.SupportedModes & 5) == 5 || (GraphicsSwitcherHelper.SupportedModes & 3) == 3 || (GraphicsSwitcherHelper.SupportedModes & 8) != 0)
                    {
                        isSupport = true;
                    }

                    // For this one system ID, the answer from SAGHelper replaces the bitmask
                    // result.
                    if (ThisSystemID == "8A42")
                    {
                        isSupport = SAGHelper.IsSmartAccessGraphicsSupport(DeviceType.ToString());
                    }
                    break;
                case "FanControl":
                    isSupport = ThisFanControlSupported;
                    break;
                case "BIOSUndervolting":
                    byte[] outData = new byte[4];
                    // Sends a BIOS WMI command with a four-byte input buffer. A non-zero return
                    // code leaves the feature unsupported, and otherwise the third returned byte
                    // must equal 1 to enable it.
                    var result = UtilitySingleton.Instance.ExcuteWMICommandSync(0x20008, 0x35, 4, outData, 0x80, true);
                    if (result.ReturnCode != 0)
                    {
                        return isSupport;
                    }
                    if (result.ReturnData[2] == 1)
                    {
                        isSupport = true;
                    }
                    break;
                case "CurveOptimizer":
                    // This path reports CurveOptimizer as unsupported.
                    isSupport = false;
                    break;
                case "PowerOption":
                    isSupport = IsPowerOptionSupport;
                    break;
                case "NetworkBooster":
                    // Disabled only when feature code "qf" is present on a Voco platform; every
                    // other combination enables it.
                    if (FeatureByte.Contains("qf") && DeviceType == DeviceEnums.DeviceType.Voco)
                    {
                        isSupport = false;
                    }
                    else
                    {
                        isSupport = true;
                    }
                    break;
                default:
                    isSupport = true;
                    break;
            }

            return isSupport;
        }

        /// <summary>
        /// Features named in FeatureTabSequence come first, in that sequence's order, followed by
        /// any others in their input order. Example: [Macros, FanControl, SystemInfo] becomes
        /// [SystemInfo, FanControl, Macros]. Any exception, including an Enum.Parse failure, is
        /// logged and the input is returned unchanged.
        /// </summary>
        public Collection<DeviceEnums.DeviceFeature> SortDeviceFeatures(Collection<DeviceEnums.DeviceFeature> featureLst)
        {
            var newFeatureLst = new Collection<DeviceEnums.DeviceFeature>();
            try
            {
                LoggingExtensions.LogInfo(this, $@"DeviceLib: SortDeviceFeatures() Before= {string.Join(", ", featureLst?.ToArray())}");
                // The first platform feature whose name contains "Lighting" takes over the
                // PlatformLighting slot, so a platform-specific lighting tab sorts where
                // PlatformLighting would.
                var featureStr = OmenPlatform.Feature.ToList().FirstOrDefault(x => x.Contains("Lighting"));
                if (!string.IsNullOrEmpty(featureStr))
                {
                    DeviceEnums.DeviceFeature tab = (DeviceEnums.DeviceFeature)Enum.Parse(typeof(DeviceEnums.DeviceFeature), featureStr);
                    FeatureTabSequence[FeatureTabSequence.IndexOf(DeviceEnums.DeviceFeature.PlatformLighting)] = tab;
                }

                FeatureTabSequence?.ToList()?.ForEach(x =>
                {
                    if (featureLst.Contains(x))
                    {
                        newFeatureLst.Add(x);
                    }
                });
                featureLst?.ToList()?.ForEach(x =>
                {
                    if (!newFeatureLst.Contains(x))
                    {
                        newFeatureLst.Add(x);
                    }
                });

            }
            catch (Exception ex)
            {
                LoggingExtensions.LogError(this, $"DeviceLib: SortDeviceFeatures [{ex}]");
                return featureLst;
            }
            LoggingExtensions.LogInfo(this, $@"DeviceLib: SortDeviceFeatures() After= {string.Join(", ", newFeatureLst?.ToArray())}");
            return newFeatureLst;
        }

        /// <summary>
        /// Built once per instance. The SSID's pluggable features are inserted after the first
        /// platform feature, and MemoryOC is removed and replaced by Overclocking at index 1 if
        /// Overclocking is absent. Example: platform [SystemInfo, FanControl] plus pluggable
        /// [MemoryOC] gives [SystemInfo, MemoryOC, FanControl], then [SystemInfo, Overclocking,
        /// FanControl]. Each name that IsFeatureSupported accepts is parsed into the enum, and a
        /// name the enum lacks throws out of the method.
        /// </summary>
        public Collection<DeviceEnums.DeviceFeature> GetDeviceFeatures(DeviceEnums.DeviceType device)
        {
            if (null != _featureCollection) { return _featureCollection; }

            _featureCollection = new Collection<DeviceEnums.DeviceFeature>();
            var systemInfo = OmenPlatform.ProductNum.FirstOrDefault(x => x.SSID == ThisSystemID);
            List<string> featureString = new List<string>();
            featureString.AddRange(OmenPlatform.Feature);
            // InsertRange at index 1 requires at least one platform feature already in the list.
            if (systemInfo.PlugAbleFeatures != null)
            {
                featureString.InsertRange(1, systemInfo.PlugAbleFeatures);
                if (featureString.Contains(DeviceEnums.DeviceFeature.MemoryOC.ToString()))
                {
                    featureString.Remove(DeviceEnums.DeviceFeature.MemoryOC.ToString());
                    if (!featureString.Contains(DeviceEnums.DeviceFeature.Overclocking.ToString()))
                    {
                        featureString.Insert(1, DeviceEnums.DeviceFeature.Overclocking.ToString());
                    }
                }
            }

            foreach (string feature in featureString)
            {
                if (IsFeatureSupported(feature))
                {
                    DeviceEnums.DeviceFeature tab = (DeviceEnums.DeviceFeature)Enum.Parse(typeof(DeviceEnums.DeviceFeature), feature);
                    _featureCollection.Add(tab);
                }
            }

            return _featureCollection;
        }

        /// <summary>
        /// Platform background features come first, then the SSID's pluggable ones, each kept when
        /// IsFeatureSupported accepts it. Names the background enum lacks are logged and skipped
        /// one at a time instead of aborting the list.
        /// </summary>
        public Collection<DeviceEnums.DeviceBackgroundFeature> GetDeviceBackgroundFeatures(DeviceEnums.DeviceType device)
        {
            if (null != _bgFeatureCollection) { return _bgFeatureCollection; }

            _bgFeatureCollection = new Collection<DeviceEnums.DeviceBackgroundFeature>();
            var systemInfo = OmenPlatform.ProductNum.FirstOrDefault(x => x.SSID == ThisSystemID);
            List<string> featureString = new List<string>();
            featureString.AddRange(OmenPlatform.BackgroundFeature);
            if (systemInfo.BackgroundPlugAbleFeatures != null)
            {
                featureString.AddRange(systemInfo.BackgroundPlugAbleFeatures);
            }

            foreach (string feature in featureString)
            {
                LoggingExtensions.LogInfo(this, $@"DeviceLib: GetDeviceBackgroundFeatures [{feature}]");
                if (IsFeatureSupported(feature))
                {
                    try
                    {
                        DeviceEnums.DeviceBackgroundFeature tab =
                            (DeviceEnums.DeviceBackgroundFeature)Enum.Parse(typeof(DeviceEnums.DeviceBackgroundFeature),
                                feature);
                        _bgFeatureCollection.Add(tab);
                    }
                    catch (Exception ex)
                    {
                        LoggingExtensions.LogError(this, $@"DeviceLib: GetDeviceBackgroundFeatures [{ex.Message}]");
                    }
                }
            }

            return _bgFeatureCollection;
        }

        /// <summary>
        /// Matches records by the enum name's text and stops at the first match. An unknown type
        /// gives an empty collection, and a feature name missing from the enum throws.
        /// </summary>
        public Collection<DeviceEnums.DeviceFeature> GetAccessoryFeatures(AccessoryEnums.AccessoryType accessoryType)
        {
            var retFeature = new Collection<DeviceEnums.DeviceFeature>();
            foreach (var data in OmenAccessoryInfo)
            {
                if (accessoryType.ToString() == data.Type.ToString())
                {
                    foreach (var feature in data.Feature)
                    {
                        DeviceEnums.DeviceFeature tab = (DeviceEnums.DeviceFeature)Enum.Parse(typeof(DeviceEnums.DeviceFeature), feature);
                        retFeature.Add(tab);
                    }

                    break;
                }
            }

            return retFeature;
        }

        /// <summary>
        /// An iterator: nothing runs until the caller enumerates, and each enumeration walks the
        /// accessory list again. It yields the background feature names of every accessory,
        /// attached or not.
        /// </summary>
        public IEnumerable<string> GetAccessoryBackgroundFeatures()
        {
            foreach (var data in OmenAccessoryInfo)
            {
                foreach (var feature in data.BackgroundFeature)
                {
                    yield return feature;
                }
            }
        }

        /// <summary>
        /// Returns the features of the first record of the requested type, but only when
        /// IsOmenOptionalDeviceExist confirms the device; otherwise the collection is empty.
        /// </summary>
        public Collection<DeviceEnums.DeviceFeature> GetOmenOptionalFeatures(OmenOptionalDeviceEnum optionalDeviceType)
        {
            var retFeature = new Collection<DeviceEnums.DeviceFeature>();
            foreach (var data in OmenOptionalDevicesInfo)
            {
                if (data.Type == optionalDeviceType && IsOmenOptionalDeviceExist(data.Type))
                {
                    foreach (var feature in data.Feature)
                    {
                        DeviceEnums.DeviceFeature tab = (DeviceEnums.DeviceFeature)Enum.Parse(typeof(DeviceEnums.DeviceFeature), feature);
                        retFeature.Add(tab);
                    }

                    break;
                }
            }

            return retFeature;
        }

        /// <summary>
        /// Collects the background features of every optional device confirmed present. Empty names
        /// are skipped instead of parsed.
        /// </summary>
        public Collection<DeviceEnums.DeviceBackgroundFeature> GetOmenOptionalBackgroundFeatures()
        {
            var retFeature = new Collection<DeviceEnums.DeviceBackgroundFeature>();
            foreach (var data in OmenOptionalDevicesInfo)
            {
                if (IsOmenOptionalDeviceExist(data.Type))
                {
                    foreach (var feature in data.BackgroundFeature)
                    {
                        if (feature != "")
                        {
                            DeviceEnums.DeviceBackgroundFeature tab = (DeviceEnums.DeviceBackgroundFeature)Enum.Parse(typeof(DeviceEnums.DeviceBackgroundFeature), feature);
                            retFeature.Add(tab);
                        }
                    }
                }
            }

            return retFeature;
        }

        /// <summary>
        /// A tracked type is attached when any of its HWIDs is flagged. Display types use the
        /// plugin flags from the last display refresh, and any other type is not attached. A
        /// positive answer is also recorded in the connected-accessory set.
        /// </summary>
        public bool IsAccessoryAttached(AccessoryEnums.AccessoryType accessory)
        {
            var isAttached = false;

            if (AccessoryHWIDTable.ContainsKey(accessory))
            {
                foreach (var subHwid in AccessoryHWIDTable[accessory])
                {
                    if (subHwid.Value)
                    {
                        isAttached = true;
                    }
                }
            }
            else
            {
                switch (accessory)
                {
                    case AccessoryEnums.AccessoryType.Display_Kimura:
                        isAttached = displayPlugin_DP || displayPlugin_HDMI;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Turbulence:
                        isAttached = turbulencePlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Jawa:
                        isAttached = jawaPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Ewok:
                        isAttached = ewokPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Cirrus:
                        isAttached = cirrusPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Rath:
                        isAttached = rathPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Hypno:
                        isAttached = hypnoPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Redd:
                        isAttached = reddPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Nook:
                        isAttached = nookPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_KKSlider:
                        isAttached = kkSliderPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Gulliver:
                        isAttached = gulliverPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Isabelle:
                        isAttached = isabellePlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Blathers:
                        isAttached = blathersPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Resetti:
                        isAttached = resettiPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Jynx:
                        isAttached = jynxPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Mew:
                        isAttached = mewPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Raiden:
                        isAttached = _raidenPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Spyro:
                        isAttached = _spyroPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_PaRappa:
                        isAttached = _paRappaPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Ratchet:
                        isAttached = _ratchetPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Clank:
                        isAttached = _clankPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Drake:
                        isAttached = _drakePlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Crash:
                        isAttached = _crashPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Spike:
                        isAttached = _spikePlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Sly:
                        isAttached = _slyPlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_MegaDrive:
                        isAttached = _megaDrivePlugin;
                        break;
                    case AccessoryEnums.AccessoryType.Display_Sackboy:
                        isAttached = _sackboyPlugin;
                        break;
                }
            }

            if (isAttached)
            {
                lock (_connectedAccessoriesLock)
                {
                    _connectedAccessories.Add(accessory);
                }
            }

            return isAttached;
        }

        /// <summary>
        /// Turing uses IsTuringExist, KingstonFury uses the memory lighting check and LCDDisplay
        /// uses a probe through LCDDisplayUtility. Any other value reports false.
        /// </summary>
        public bool IsOmenOptionalDeviceExist(OmenOptionalDeviceEnum device)
        {
            bool deviceExist = false;
            switch (device)
            {
                case OmenOptionalDeviceEnum.Turing:
                    deviceExist = IsTuringExist();
                    break;
                case OmenOptionalDeviceEnum.KingstonFury:
                    deviceExist = IsKingstonFuryLightingSupport;
                    break;
                case OmenOptionalDeviceEnum.LCDDisplay:
                    // The LCD display is probed on non-IXVEVO systems and on IXVEVO desktops
                    // only.
                    if (!IsHP || IsDesktop)
                    {
                        deviceExist = LCDDisplayUtility.GetLCDDisplaySuppot();
                    }
                    break;
            }

            return deviceExist;
        }

        /// <summary>
        /// Splits the device ID on "VID_" and "PID_" and takes the four characters after each.
        /// Example: "USB\VID_1234&amp;PID_ABCD\5&amp;..." splits into "USB\", "1234&amp;" and
        /// "ABCD\5&amp;...", giving VID "1234" and PID "ABCD". These are written into hardware even
        /// without a match, so callers can record third-party IDs. A match needs the PID in
        /// PidTable and the exact VID/PID pair under that type. On a match, hardware is replaced by
        /// the table's own key so it can index the table.
        /// </summary>
        private bool FindHWID(string deviceId, ref HWID hardware, out AccessoryEnums.AccessoryType type)
        {
            string[] command = new string[] { @"VID_", @"PID_" };
            var hwid = deviceId.Split(command, StringSplitOptions.None);
            // Accelerator is only a starting value; callers should use type only when the method
            // returns true.
            type = AccessoryEnums.AccessoryType.Accelerator;
            if (hwid.Length >= 3)
            {
                var vid = hwid[1].Substring(0, 4);
                var pid = hwid[2].Substring(0, 4);
                if (hardware != null)
                {
                    hardware.PID = pid;
                    hardware.VID = vid;
                }
                if (!PidTable.ContainsKey(pid))
                {
                    return false;
                }

                type = PidTable[pid];
                var tempHwid = AccessoryHWIDTable[type].ToList();
                foreach (var subPid in tempHwid)
                {
                    var checkPid = subPid.Key.PID;
                    var checkVid = subPid.Key.VID;
                    if (checkPid.Equals(pid) && checkVid.Equals(vid))
                    {
                        hardware = subPid.Key;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Copies the current table's types and HWID keys with every flag set to false. The HWID
        /// objects themselves are shared with the source table. Reading AccessoryHWIDTable here
        /// builds it first if it does not exist yet.
        /// </summary>
        private static Dictionary<AccessoryEnums.AccessoryType, Dictionary<HWID, bool>> GetEmptyHWIDTable()
        {
            Dictionary<AccessoryEnums.AccessoryType, Dictionary<HWID, bool>> table = new Dictionary<AccessoryEnums.AccessoryType, Dictionary<HWID, bool>>();

            foreach (var item in AccessoryHWIDTable.Keys)
            {
                table.Add(item, new Dictionary<HWID, bool>());
            }

            var tempAccessoryHWIDTable = AccessoryHWIDTable.ToList();

            for (int i = 0; i < tempAccessoryHWIDTable.Count; i++)
            {
                var type = tempAccessoryHWIDTable[i].Key;
                foreach (var item in tempAccessoryHWIDTable[i].Value.Keys)
                {
                    table[type].Add(item, false);
                }
            }

            return table;
        }

        /// <summary>
        /// Every flag is cleared before the hub scan, so a device missing from Win32_USBHub reads
        /// as detached afterwards. Each hub matched by FindHWID is flagged. Unmatched hubs are
        /// checked against the third-party list until one hit sets the third-party flag. The
        /// chassis scan runs last, and only if the hub query did not throw.
        /// </summary>
        public void ScanAllDeviceAttached()
        {
            try
            {
                LoggingExtensions.LogInfo(this, "DeviceLib: Scanning for attached Devices");
                using (var query = new ManagementObjectSearcher("Select * From Win32_USBHub"))
                {
                    LoggingExtensions.LogInfo(this, "DeviceLib: Scanning for attached devices in collection");
                    using (var devices = query.Get())
                    {
                        foreach (var key in AccessoryHWIDTable.Keys.ToList())
                        {
                            foreach (var sub in AccessoryHWIDTable[key].ToList())
                            {
                                HWID pid = sub.Key;

                                // The snapshots let the loop assign through the indexer without
                                // enumerating the dictionary it writes to.
                                AccessoryHWIDTable[key][pid] = false;
                            }
                        }
                        foreach (var device in devices)
                        {
                            HWID hardware = new HWID();
                            AccessoryEnums.AccessoryType type = AccessoryEnums.AccessoryType.Accelerator;
                            var instanceId = (string)device.GetPropertyValue("DeviceID");
                            if (FindHWID(instanceId, ref hardware, out type))
                            {
                                AccessoryHWIDTable[type][hardware] = true;
                                LoggingExtensions.LogInfo(this, $@"DeviceLib: {type.ToString()} attached!");
                            }
                            else
                            {
                                if (!isThirdPartyDevicePlugin)
                                {
                                    foreach (var thirdPartyInfo in ThirdPartyAccessoryInfo)
                                    {
                                        if (thirdPartyInfo.PID.Contains(hardware.PID) && thirdPartyInfo.VID.Contains(hardware.VID))
                                        {
                                            isThirdPartyDevicePlugin = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    LoggingExtensions.LogInfo(this, "DeviceLib: Scanning for attached devices in collection Done");
                }

                ScanArticunoChassis();
            }
            catch (Exception e)
            {
                LoggingExtensions.LogError(this, $@"DeviceLib: Win32_USBHub ex = {e}");
            }
        }

        /// <summary>
        /// If the chassis HID device is enabled, the first HWID recorded for Chassis_Articuno is
        /// flagged as attached. The flag is then cleared again unless the firmware check passes and
        /// the platform is neither Articuno nor ArticunoA, so it ends true only for supported
        /// firmware on other platforms. Exceptions are logged at info level.
        /// </summary>
        private void ScanArticunoChassis()
        {
            try
            {
                LoggingExtensions.LogInfo(this, "DeviceLib: Scanning for Articuno Chassis Devices");
                var value   = Utility.GetDeviceStatus("HID\\VID_103C&PID_84FD");
                if (value == DeviceStatus.Enabled)
                {
                    AccessoryEnums.AccessoryType type = AccessoryEnums.AccessoryType.Chassis_Articuno;
                    var hwid = new HWID();

                    if (AccessoryHWIDTable.ContainsKey(type))
                    {
                        var temp = AccessoryHWIDTable[type].Keys.ToList();
                        if (temp != null)
                        {
                            hwid = temp[0];
                        }
                        else
                        {
                            hwid.PID = "84FD";
                            hwid.VID = "103C";
                        }
                        AccessoryHWIDTable[type][hwid] = true;
                        if (DeviceModel.IsArticunoChassisFWSupport == false)
                        {
                            AccessoryHWIDTable[type][hwid] = false;
                        }
                        else
                        {
                            if (OmenPlatform.Name == DeviceEnums.DeviceType.Articuno || OmenPlatform.Name == DeviceEnums.DeviceType.ArticunoA)
                            {
                                AccessoryHWIDTable[type][hwid] = false;
                            }
                        }
                    }
                }
                LoggingExtensions.LogInfo(this, "DeviceLib: Scanning for Articuno Chassis Devices Done");
            }
            catch (Exception e)
            {
                LoggingExtensions.LogInfo(this, $@"DeviceLib: ScanArticunoChassis ex = {e}");
            }
        }

        /// <summary>
        /// First refreshes the helper's connected displays, then hands it each display's ID lists.
        /// Kimura registers its DP and HDMI IDs separately, while every other display registers its
        /// DP and HDMI IDs combined, with no interface. Each display type needs a record in the
        /// accessory list, because First throws otherwise. The plugin flags are then read back from
        /// the helper's per-product connected lists.
        /// </summary>
        public void GetAllDisplayAttached()
        {
            AccessoryDisplayHelper.Instance.UpdateConnectedDisplay();
            var kimuraDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Kimura).First();

            var tSonDP = kimuraDisplay.ID_DP;
            var tSonHDMI = kimuraDisplay.ID_HDMI;

            var TurbulenceDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Turbulence).First();
            List<string> IDList_Turbulence;
            IDList_Turbulence = TurbulenceDisplay.ID_DP.Concat(TurbulenceDisplay.ID_HDMI).ToList();

            var JawaDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Jawa).First();
            List<string> IDList_Jawa;
            IDList_Jawa = JawaDisplay.ID_DP.Concat(JawaDisplay.ID_HDMI).ToList();

            var EwokDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Ewok).First();
            List<string> IDList_Ewok;
            IDList_Ewok = EwokDisplay.ID_DP.Concat(EwokDisplay.ID_HDMI).ToList();

            var CirrusDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Cirrus).First();
            List<string> IDList_Cirrus;
            IDList_Cirrus = CirrusDisplay.ID_DP.Concat(CirrusDisplay.ID_HDMI).ToList();

            var RathDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Rath).First();
            List<string> IDList_Rath;
            IDList_Rath = RathDisplay.ID_DP.Concat(RathDisplay.ID_HDMI).ToList();

            var HypnoDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Hypno).First();
            List<string> IDList_Hypno;
            IDList_Hypno = HypnoDisplay.ID_DP.Concat(HypnoDisplay.ID_HDMI).ToList();

            var ReddDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Redd).First();
            List<string> IDList_Redd;
            IDList_Redd = ReddDisplay.ID_DP.Concat(ReddDisplay.ID_HDMI).ToList();

            var NookDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Nook).First();
            List<string> IDList_Nook;
            IDList_Nook = NookDisplay.ID_DP.Concat(NookDisplay.ID_HDMI).ToList();

            var KKSliderDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_KKSlider).First();
            List<string> IDList_KKSlider;
            IDList_KKSlider = KKSliderDisplay.ID_DP.Concat(KKSliderDisplay.ID_HDMI).ToList();

            var GulliverDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Gulliver).First();
            List<string> IDList_Gulliver;
            IDList_Gulliver = GulliverDisplay.ID_DP.Concat(GulliverDisplay.ID_HDMI).ToList();

            var IsabelleDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Isabelle).First();
            List<string> IDList_Isabelle;
            IDList_Isabelle = IsabelleDisplay.ID_DP.Concat(IsabelleDisplay.ID_HDMI).ToList();

            var BlathersDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Blathers).First();
            List<string> IDList_Blathers;
            IDList_Blathers = BlathersDisplay.ID_DP.Concat(BlathersDisplay.ID_HDMI).ToList();

            var ResettiDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Resetti).First();
            List<string> IDList_Resetti;
            IDList_Resetti = ResettiDisplay.ID_DP.Concat(ResettiDisplay.ID_HDMI).ToList();

            var JynxDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Jynx).First();
            List<string> IDList_Jynx;
            IDList_Jynx = JynxDisplay.ID_DP.Concat(JynxDisplay.ID_HDMI).ToList();

            var MewDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Mew).First();
            List<string> IDList_Mew;
            IDList_Mew = MewDisplay.ID_DP.Concat(MewDisplay.ID_HDMI).ToList();

            var RaidenDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Raiden).First();
            List<string> IDList_Raiden;
            IDList_Raiden = RaidenDisplay.ID_DP.Concat(RaidenDisplay.ID_HDMI).ToList();

            var SpyroDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Spyro).First();
            List<string> IDList_Spyro;
            IDList_Spyro = SpyroDisplay.ID_DP.Concat(SpyroDisplay.ID_HDMI).ToList();

            var PaRappaDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_PaRappa).First();
            List<string> IDList_PaRappa;
            IDList_PaRappa = PaRappaDisplay.ID_DP.Concat(PaRappaDisplay.ID_HDMI).ToList();

            var RatchetDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Ratchet).First();
            List<string> IDList_Ratchet;
            IDList_Ratchet = RatchetDisplay.ID_DP.Concat(RatchetDisplay.ID_HDMI).ToList();

            var ClankDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Clank).First();
            List<string> IDList_Clank;
            IDList_Clank = ClankDisplay.ID_DP.Concat(ClankDisplay.ID_HDMI).ToList();

            var DrakeDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Drake).First();
            List<string> IDList_Drake;
            IDList_Drake = DrakeDisplay.ID_DP.Concat(DrakeDisplay.ID_HDMI).ToList();

            var CrashDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Crash).First();
            List<string> IDList_Crash;
            IDList_Crash = CrashDisplay.ID_DP.Concat(CrashDisplay.ID_HDMI).ToList();

            var SpikeDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Spike).First();
            List<string> IDList_Spike;
            IDList_Spike = SpikeDisplay.ID_DP.Concat(SpikeDisplay.ID_HDMI).ToList();

            var SlyDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Sly).First();
            List<string> IDList_Sly;
            IDList_Sly = SlyDisplay.ID_DP.Concat(SlyDisplay.ID_HDMI).ToList();

            var MegaDriveDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_MegaDrive).First();
            List<string> IDList_MegaDrive;
            IDList_MegaDrive = MegaDriveDisplay.ID_DP.Concat(MegaDriveDisplay.ID_HDMI).ToList();

            var SackboyDisplay = OmenAccessoryInfo.Where(item => item.Type == AccessoryEnums.AccessoryType.Display_Sackboy).First();
            List<string> IDList_Sackboy;
            IDList_Sackboy = SackboyDisplay.ID_DP.Concat(SackboyDisplay.ID_HDMI).ToList();

            AccessoryDisplayHelper.Instance.UpdateList(tSonDP, DisplayProductEnum.KimuraDisplay, DisplayOutputInterface.DP);
            AccessoryDisplayHelper.Instance.UpdateList(tSonHDMI, DisplayProductEnum.KimuraDisplay, DisplayOutputInterface.HDMI);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Turbulence, DisplayProductEnum.TurbulenceDisplay, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Jawa, DisplayProductEnum.Jawa, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Ewok, DisplayProductEnum.Ewok, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Cirrus, DisplayProductEnum.Cirrus, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Rath, DisplayProductEnum.Rath, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Hypno, DisplayProductEnum.Hypno, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Redd, DisplayProductEnum.Redd, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Nook, DisplayProductEnum.Nook, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_KKSlider, DisplayProductEnum.KKSlider, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Gulliver, DisplayProductEnum.Gulliver, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Isabelle, DisplayProductEnum.Isabelle, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Blathers, DisplayProductEnum.Blathers, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Resetti, DisplayProductEnum.Resetti, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Jynx, DisplayProductEnum.Jynx, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Mew, DisplayProductEnum.Mew, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Raiden, DisplayProductEnum.Raiden, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Spyro, DisplayProductEnum.Spyro, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_PaRappa, DisplayProductEnum.PaRappa, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Ratchet, DisplayProductEnum.Ratchet, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Clank, DisplayProductEnum.Clank, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Drake, DisplayProductEnum.Drake, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Crash, DisplayProductEnum.Crash, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Spike, DisplayProductEnum.Spike, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Sly, DisplayProductEnum.Sly, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_MegaDrive, DisplayProductEnum.MegaDrive, DisplayOutputInterface.Null);
            AccessoryDisplayHelper.Instance.UpdateList(IDList_Sackboy, DisplayProductEnum.Sackboy, DisplayOutputInterface.Null);

            // A display counts as attached while the helper lists at least one connected unit of
            // it.
            displayPlugin_DP = AccessoryDisplayHelper.Instance.ConnectedKimura_DP.Count > 0;
            displayPlugin_HDMI = AccessoryDisplayHelper.Instance.ConnectedKimura_HDMI.Count > 0;
            turbulencePlugin = AccessoryDisplayHelper.Instance.ConnectedTurbulence.Count > 0;
            jawaPlugin = AccessoryDisplayHelper.Instance.ConnectedJawa.Count > 0;
            ewokPlugin = AccessoryDisplayHelper.Instance.ConnectedEwok.Count > 0;
            cirrusPlugin = AccessoryDisplayHelper.Instance.ConnectedCirrus.Count > 0;
            rathPlugin = AccessoryDisplayHelper.Instance.ConnectedRath.Count > 0;
            hypnoPlugin = AccessoryDisplayHelper.Instance.ConnectedHypno.Count > 0;
            reddPlugin = AccessoryDisplayHelper.Instance.ConnectedRedd.Count > 0;
            nookPlugin = AccessoryDisplayHelper.Instance.ConnectedNook.Count > 0;
            kkSliderPlugin = AccessoryDisplayHelper.Instance.ConnectedKKSlider.Count > 0;
            gulliverPlugin = AccessoryDisplayHelper.Instance.ConnectedGulliver.Count > 0;
            isabellePlugin = AccessoryDisplayHelper.Instance.ConnectedIsabelle.Count > 0;
            blathersPlugin = AccessoryDisplayHelper.Instance.ConnectedBlathers.Count > 0;
            resettiPlugin = AccessoryDisplayHelper.Instance.ConnectedResetti.Count > 0;
            jynxPlugin = AccessoryDisplayHelper.Instance.ConnectedJynx.Count > 0;
            mewPlugin = AccessoryDisplayHelper.Instance.ConnectedMew.Count > 0;
            _raidenPlugin = AccessoryDisplayHelper.Instance.ConnectedRaiden.Count > 0;
            _spyroPlugin = AccessoryDisplayHelper.Instance.ConnectedSpyro.Count > 0;
            _paRappaPlugin = AccessoryDisplayHelper.Instance.ConnectedPaRappa.Count > 0;
            _ratchetPlugin = AccessoryDisplayHelper.Instance.ConnectedRatchet.Count > 0;
            _clankPlugin = AccessoryDisplayHelper.Instance.ConnectedClank.Count > 0;
            _drakePlugin = AccessoryDisplayHelper.Instance.ConnectedDrake.Count > 0;
            _crashPlugin = AccessoryDisplayHelper.Instance.ConnectedCrash.Count > 0;
            _spikePlugin = AccessoryDisplayHelper.Instance.ConnectedSpike.Count > 0;
            _slyPlugin = AccessoryDisplayHelper.Instance.ConnectedSly.Count > 0;
            _megaDrivePlugin = AccessoryDisplayHelper.Instance.ConnectedMegaDrive.Count > 0;
            _sackboyPlugin = AccessoryDisplayHelper.Instance.ConnectedSackboy.Count > 0;

            // Retried on every refresh while a Jawa display is attached and the update has not yet
            // returned true.
            if (identifiedJawaFirmware != true && jawaPlugin)
            {
                identifiedJawaFirmware = AccessoryDisplayHelper.Instance.UpdateJawaFeature();
            }
        }

        /// <summary>
        /// A display event qualifies when its device path contains any ID from the helper's display
        /// HWID table, compared case-sensitively. A missing payload or an empty path does not
        /// qualify.
        /// </summary>
        public bool IsSupportedDisplay(DeviceChangeEventObject obj)
        {
            if (obj.Payload.Object == null) { return false; }

            DEV_BROADCAST_DEVICEINTERFACE devInfo = (DEV_BROADCAST_DEVICEINTERFACE)obj.Payload.Object;
            var devPath = devInfo.dbcc_name;

            if (string.IsNullOrEmpty(devPath)) { return false; }

            foreach (var item in AccessoryDisplayHelper.DisplayHWIDTable)
            {
                if (item.Value.Exists(x => devPath.Contains(x)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the platform display name contains OMEN_BRAND or VICTUS_BRAND, or contains
        /// PAVILION_BRAND while both gaming feature codes are present. The result is cached without
        /// a lock.
        /// </summary>
        public static bool IsGamingProduct
        {
            get
            {
                if (!_isGamingProduct.HasValue)
                {
                    _isGamingProduct = false;
                    if (OmenPlatform.DisplayName.Contains(OMEN_BRAND))
                    {
                        _isGamingProduct = true;
                    }
                    else if ((FeatureByte.Contains("7K") && FeatureByte.Contains("fd") && OmenPlatform.DisplayName.Contains(PAVILION_BRAND)) ||
                             OmenPlatform.DisplayName.Contains(VICTUS_BRAND))
                    {
                        _isGamingProduct = true;
                    }
                }

                return _isGamingProduct.Value;
            }
        }

        /// <summary>
        /// Checks the SMBIOS system ID, read directly from OmenSMBiosHelper, against the ID set in
        /// an embedded resource. The set is loaded and the answer decided once, under
        /// double-checked locking.
        /// </summary>
        public static bool IsOldOmenProduct
        {
            get
            {
                if (_isOldOmenProduct.HasValue)
                {
                    return _isOldOmenProduct.Value;
                }

                lock (_isOldOmenProductLock)
                {
                    if (_isOldOmenProduct.HasValue)
                    {
                        return _isOldOmenProduct.Value;
                    }

                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("IXVEVO.Omen.Core.Model.Device.JSON.OldOmenProducts.json"))
                    {
                        using (var ms = new MemoryStream())
                        {
                            stream.CopyTo(ms);
                            ICollection<string> oldProducts = JsonSerializer.Deserialize<HashSet<string>>(ms.ToArray());
                            var systemID = OmenSMBiosHelper.SystemID;
                            _isOldOmenProduct = oldProducts.Contains(systemID);
                            return _isOldOmenProduct.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the feature codes include "kR" and the system ID is not on the exclusion list.
        /// An exception caches false.
        /// </summary>
        public static bool IsNvStudio
        {
            get
            {
                try
                {
                    if (!_isNvStudio.HasValue)
                    {
                        var excludedSystemIDs = new List<string> { "8BB3", "8BB4", "8BA8", "8BA9", "8BAA", "8BAB", "8BAC", "8BD4", "8BD5", "8BBD", "8BBE", "8BC1", "8BC2", "8BCA", "8BCB", "8BCD", "8BCF" };
                        _isNvStudio = !excludedSystemIDs.Contains(ThisSystemID) && FeatureByte.Contains("kR");
                    }
                }
                catch (Exception ex)
                {
                    _isNvStudio = false;
                    OMENEventSource.Log.Error("IsNvStudio: " + ex.Message);
                }

                return _isNvStudio.Value;
            }
        }

        /// <summary>
        /// When unset, the getter stores false, then reads IsKingstonFuryLightingSupport while
        /// building its log text. That check's first evaluation can set this property to true. The
        /// value is returned after that read, so a first read can return true. The setter lets that
        /// check store its result.
        /// </summary>
        public static bool IsHpMemoryLightingSupport
        {
            get
            {
                if (!_isHpMemoryLightingSupport.HasValue)
                {
                    _isHpMemoryLightingSupport = false;
                    LoggingExtensions.LogInfo(OMENEventSource.Log, $"IsKingstonFuryLightingSupport = {IsKingstonFuryLightingSupport}, IsHpMemoryLightingSupport = {_isHpMemoryLightingSupport}");
                }

                return _isHpMemoryLightingSupport.Value;
            }
            set
            {
                _isHpMemoryLightingSupport = value;
            }
        }

        /// <summary>
        /// Only on Omen units. Kingston modules are detected by manufacturer. A module whose last
        /// part-number segment contains "R" enables IXVEVO memory lighting directly. Otherwise a
        /// BIOS query must report 0x02. Without Kingston memory the result is false whatever the
        /// BIOS reports. The getter also resets IsHpMemoryLightingSupport to false before scanning.
        /// </summary>
        public static bool IsKingstonFuryLightingSupport
        {
            get
            {
                if (!_isKingstonFuryLightingSupport.HasValue)
                {
                    _isKingstonFuryLightingSupport = false;
                    try
                    {
                        if (IsOmen)
                        {
                            IsHpMemoryLightingSupport = false;
                            bool isKingston = false;
                            foreach (PhysicalMemoryInfo memory in OmenSMBiosHelper.MemoryInfo)
                            {
                                // Example: "AA-BB-R1" splits into three pieces, and the last,
                                // "R1", contains "R". A part number with no dash gives an empty
                                // last piece, which never matches.
                                var memorySplit = memory.PartNumber.Split('-');
                                var memorySplitLast = memorySplit.Length > 1 ? memorySplit.Last() : string.Empty;
                                // The manufacturer comparison is exact and case-sensitive, and
                                // only such modules set isKingston.
                                if (memory.Manufacturer == "Kingston")
                                {
                                    isKingston = true;
                                    if (memorySplitLast.Contains("R"))
                                    {
                                        IsHpMemoryLightingSupport = true;
                                        break;
                                    }
                                }
                            }

                            // The BIOS query runs on a worker, and .Result blocks until it ends.
                            // The value -1 stands for a null reply, a non-zero return code or an
                            // exception.
                            var supportLightingValue = Task.Run(async () =>
                            {
                                int value = -1;
                                try
                                {
                                    JObject resultWmi = await OmenHsaClient.ExecuteBiosWmiCommandAsync(0x20008, 0x01, 0x00, null, 0x04);
                                    if (resultWmi == null) { return value; }
                                    if (resultWmi["returnCode"].ToObject<int>() != 0) { return value; }
                                    byte[] resultData = resultWmi["returnData"].ToObject<byte[]>();
                                    value = Convert.ToInt32(resultData[0]);
                                }
                                catch (Exception ex)
                                {
                                    OMENEventSource.Log.Error("IsKingstonFuryLightingSupport WMI error: " + ex.Message);
                                }
                                return value;
                            }).Result;

                            OMENEventSource.Log.Info($"IsKingstonFuryLightingSupport: supportLightingValue = {supportLightingValue}, IsHpMemoryLightingSupport = {IsHpMemoryLightingSupport}, isKingston = {isKingston}");
                            var supportWMILighting = supportLightingValue == 0x02;
                            // Requires Kingston memory plus either BIOS lighting support or
                            // IXVEVO memory lighting.
                            _isKingstonFuryLightingSupport = isKingston ? supportWMILighting || IsHpMemoryLightingSupport : false;
                        }
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error("IsKingstonFuryLightingSupport: " + ex.Message);
                    }
                }
                return _isKingstonFuryLightingSupport.Value;
            }
        }

        /// <summary>
        /// Runs only when IsOmen is true. Any module with the exact manufacturer string and one of
        /// the two listed part numbers, after trimming, enables it. The field is set to false
        /// before the scan, so the log line's read of this same property returns the cached value
        /// instead of recursing.
        /// </summary>
        public static bool IsAdataLightingSupport
        {
            get
            {
                if (!_isAdataLightingSupport.HasValue)
                {
                    _isAdataLightingSupport = false;
                    try
                    {
                        if (IsOmen)
                        {
                            foreach (PhysicalMemoryInfo memory in OmenSMBiosHelper.MemoryInfo)
                            {
                                if (memory.Manufacturer != "A-DATA Technology")
                                {
                                    continue;
                                }

                                if (memory.PartNumber.Trim() == "AO2X60UC8W1-BOAS" ||
                                    memory.PartNumber.Trim() == "AO2X60UCSV1-BOBS")
                                {
                                    _isAdataLightingSupport = true;
                                    break;
                                }
                            }
                            OMENEventSource.Log.Info($"IsAdataLightingSupport: {IsAdataLightingSupport}");
                        }
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error("IsAdataLightingSupport: " + ex.Message);
                    }
                }
                return _isAdataLightingSupport.Value;
            }
        }

        /// <summary>
        /// Not cached; each read upper-cases the display name and looks for "DESKTOP".
        /// </summary>
        public static bool IsDesktop
        {
            get
            {
                return DeviceModel.ThisDisplayname.ToUpper().Contains("DESKTOP");
            }
        }
        /// <summary>
        /// Opens the chassis HID device by its product and vendor IDs and reads its firmware
        /// version. The version bytes at indexes 1 to 3 must equal 21, 8 and 10. The probe runs on
        /// a worker, and the getter waits at most 2000 ms before returning what result holds, which
        /// stays false if the wait ends first. Each read runs the probe again, and an exception
        /// returns false.
        /// </summary>
        public static bool IsArticunoChassisFWSupport
        {
            get
            {
                try
                {
                    var result = false;
                    Task.Run(async () =>
                    {
                        if (!_isArticunoChassisFWSupport.HasValue)
                        {
                            int handleIndex = 0;
                            handleIndex = await Ixvevo.Bridge.Client.SDKs.HIDSDK.HIDHelper.OpenDeviceAsync(0x84FD, 0x103C, String.Empty);

                            if (handleIndex > 0)
                            {
                                var bytesFwVersion = await TyphonChasisLightingHelper.GetFWVersionCommand(handleIndex);
                                if (bytesFwVersion.Length != 0 && bytesFwVersion[1] == 21 && bytesFwVersion[2] == 8 &&
                                    bytesFwVersion[3] == 10)
                                {
                                    result = true;
                                }

                                await Ixvevo.Bridge.Client.SDKs.HIDSDK.HIDHelper.CloseDeviceAsync(handleIndex);
                            }
                        }
                    }).Wait(2000);

                    OMENEventSource.Log.Info($"IsArticunoChassisFWSupport = {result}");
                    return result;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("IsArticunoChassisFWSupport: " + ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Caches the first observed chassis flag. Later hub scans or events that change the table
        /// do not alter the cached answer.
        /// </summary>
        public static bool IsArticunoChassisLighting
        {
            get
            {
                if (!_isArticunoChassisLighting.HasValue)
                {
                    _isArticunoChassisLighting = false;
                    var allValue = AccessoryHWIDTable[AccessoryEnums.AccessoryType.Chassis_Articuno].ToList();
                    foreach (var subhwid in allValue)
                    {
                        if (subhwid.Value)
                        {
                            _isArticunoChassisLighting = true;
                            break;
                        }
                    }
                }
                return _isArticunoChassisLighting.Value;
            }
        }

        #endregion

        #region static method

        /// <summary>
        /// Returns the live inner dictionary, so writes through it change the shared table. A type
        /// outside the table throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<HWID, bool> GetAttachedByType(AccessoryEnums.AccessoryType type)
        {
            return AccessoryHWIDTable[type];
        }

        /// <summary>
        /// Returns the first flagged HWID of an attached type, or null. Going through
        /// IsAccessoryAttached also records the type in the connected set.
        /// </summary>
        public static HWID GetCurrentlyUsingHWID(AccessoryEnums.AccessoryType type)
        {
            if (Instance.IsAccessoryAttached(type))
            {
                foreach (var subhwid in GetAttachedByType(type))
                {
                    if (subhwid.Value)
                    {
                        return subhwid.Key;
                    }
                }
            }

            return null;
        }

        public static void InitLies(string fileName)
        {
        }

        #endregion
        /// <summary>
        /// Runs on a worker. Pointing devices, keyboards and sound devices whose device IDs begin
        /// with "USB" and that FindHWID does not recognize are listed by kind with their VID and
        /// PID, for example "Keyboard_1234_ABCD". Monitors come from WmiMonitorConnectionParams,
        /// filtered by the VideoOutputTechnology value in the query.
        /// </summary>
        public Task UpdateAttachedThirdPartyDevices()
        {
            return Task.Run(() =>
            {
                lock (_thirdPartyDeviceLock)
                {
                    _attachedThirdPartyDevices.Clear();
                    using (var searcher = new ManagementObjectSearcher("SELECT * FROM win32_PointingDevice WHERE DeviceId LIKE 'USB%'"))
                    {
                        foreach (var device in searcher.Get())
                        {
                            var hardware = new HWID();
                            var type = AccessoryEnums.AccessoryType.Accelerator;
                            var instanceId = (string)device.GetPropertyValue("DeviceID");
                            if (!FindHWID(instanceId, ref hardware, out type))
                            {
                                _attachedThirdPartyDevices.Add($"Mouse_{hardware.VID}_{hardware.PID}");
                            }
                        }
                    }

                    using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Keyboard WHERE DeviceId LIKE 'USB%'"))
                    {
                        foreach (var device in searcher.Get())
                        {
                            var hardware = new HWID();
                            var type = AccessoryEnums.AccessoryType.Accelerator;
                            var instanceId = (string)device.GetPropertyValue("DeviceID");
                            if (!FindHWID(instanceId, ref hardware, out type))
                            {
                                _attachedThirdPartyDevices.Add($"Keyboard_{hardware.VID}_{hardware.PID}");
                            }
                        }
                    }

                    using (var searcher = new ManagementObjectSearcher("SELECT * FROM win32_sounddevice WHERE DeviceID LIKE 'USB%'"))
                    {
                        foreach (var device in searcher.Get())
                        {
                            var hardware = new HWID();
                            var type = AccessoryEnums.AccessoryType.Accelerator;
                            var instanceId = (string)device.GetPropertyValue("DeviceID");
                            if (!FindHWID(instanceId, ref hardware, out type))
                            {
                                _attachedThirdPartyDevices.Add($"Headset_{hardware.VID}_{hardware.PID}");
                            }
                        }
                    }

                    var scope = new ManagementScope(@"\\.\ROOT\WMI");
                    var query = new ObjectQuery("SELECT * FROM WmiMonitorConnectionParams WHERE VideoOutputTechnology != 2147483648");
                    using (var searcher = new ManagementObjectSearcher(scope, query))
                    {
                        foreach (var device in searcher.Get())
                        {
                            var instanceName = (string)device.GetPropertyValue("InstanceName");
                            // Turns the WMI instance name into a device interface path:
                            // backslashes become "#", a trailing "_digits" suffix is dropped and
                            // "\\?\" is prefixed. Example: "DISPLAY\ABC1234\5&1&UID1_0" becomes
                            // "\\?\DISPLAY#ABC1234#5&1&UID1", which the helper checks against
                            // known displays. Monitors the helper does not know are listed by
                            // their raw instance name.
                            var instanceNameParse = @"\\?\" + Regex.Replace(instanceName.Replace(@"\", "#"), @"_\d+$", "");
                            if (!AccessoryDisplayHelper.Instance.IsConnectedOmenDisplay(instanceNameParse))
                            {
                                _attachedThirdPartyDevices.Add($"Monitor_{instanceName}");
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Desktops always qualify; other machines need auto DRR support from
        /// PerformanceControlHelper.
        /// </summary>
        public static bool IsPowerOptionSupport
        {
            get
            {
                return IsDesktop || PerformanceControlHelper.IsAutoDrrSupport;
            }
        }

        /// <summary>
        /// Both this and DefaultAutoDrr depend on the single ID checked by IsVoco24C1. That machine
        /// reports a USB Type-C adapter and has auto DRR off by default, and every other machine
        /// gets the reverse.
        /// </summary>
        public static bool IsUsbTypeCAdapter
        {
            get
            {
                return IsVoco24C1;
            }
        }

        public static bool DefaultAutoDrr
        {
            get
            {
                return !IsVoco24C1;
            }
        }

        /// <summary>
        /// Each of these platform checks compares the cached ThisSystemID with fixed IDs, exactly
        /// and case-sensitively. The results themselves are not cached.
        /// </summary>
        public static bool IsBigred23C1
        {
            get
            {
                return ThisSystemID == "8BD5" || ThisSystemID == "8BD4";
            }
        }

        public static bool IsBrunobearH23C1
        {
            get
            {
                return ThisSystemID == "8BA8" || ThisSystemID == "8BA9";
            }
        }

        public static bool IsBrunobearHx23C1
        {
            get
            {
                return ThisSystemID == "8BAA" || ThisSystemID == "8BAB" || ThisSystemID == "8BAC";
            }
        }

        public static bool IsCybug23C1
        {
            get
            {
                return ThisSystemID == "8BAD" || ThisSystemID == "8BB0";
            }
        }

        public static bool IsQuaker23C1
        {
            get
            {
                return ThisSystemID == "8BB3" || ThisSystemID == "8BB4";
            }
        }

        public static bool IsRoaree23C1
        {
            get
            {
                return ThisSystemID == "8BBD" || ThisSystemID == "8BC1" || ThisSystemID == "8BBE" || ThisSystemID == "8BC2";
            }
        }

        /// <summary>
        /// True for any member of the named 23C1 groups, and also for the further IDs in the
        /// switch.
        /// </summary>
        public static bool IsPlatform23C1
        {
            get
            {
                if (IsBigred23C1 || IsBrunobearH23C1 || IsBrunobearHx23C1 || IsCybug23C1 || IsQuaker23C1 || IsRoaree23C1)
                {
                    return true;
                }
                string sysID = ThisSystemID;
                switch (sysID)
                {
                    case "8C2D":
                    case "8C2E":
                    case "8BB2":
                    case "8BB1":
                    case "8BC8":
                    case "8BCD":
                    case "8BCF":
                    case "8BCA":
                    case "8BCB":
                        return true;
                }

                return false;
            }
        }

        public static bool IsAvid24C1
        {
            get
            {
                return ThisSystemID == "8C73" || ThisSystemID == "8C74" || ThisSystemID == "8C75";
            }
        }
        public static bool IsBigred24C1
        {
            get
            {
                return ThisSystemID == "8C9C" || ThisSystemID == "8C9D";
            }
        }
        public static bool IsBrunobear24C1
        {
            get
            {
                return ThisSystemID == "8C76" || ThisSystemID == "8C77" || ThisSystemID == "8C78";
            }
        }
        public static bool IsOpihr24C1
        {
            get
            {
                return ThisSystemID == "8C2F" || ThisSystemID == "8D07";
            }
        }
        public static bool IsQuaker24C1
        {
            get
            {
                return ThisSystemID == "8C4D" || ThisSystemID == "8C4E";
            }
        }
        public static bool IsRitchie24C1
        {
            get
            {
                return ThisSystemID == "8CC0" || ThisSystemID == "8CC1";
            }
        }
        public static bool IsRoaree24C1
        {
            get
            {
                return ThisSystemID == "8C9A" || ThisSystemID == "8C99";
            }
        }
        public static bool IsVoco24C1
        {
            get
            {
                return ThisSystemID == "8C58";
            }
        }
        /// <summary>
        /// True for any of the named 24C1 groups, and also for one further ID.
        /// </summary>
        public static bool IsPlatform24C1
        {
            get
            {
                if (IsAvid24C1 || IsBigred24C1 || IsBrunobear24C1 || IsOpihr24C1 || IsQuaker24C1 || IsRitchie24C1 || IsRoaree24C1 || IsVoco24C1)
                {
                    return true;
                }
                if (ThisSystemID == "8C9B")
                {
                    return true;
                }
                return false;
            }
        }

        public static bool IsOpihr25C1
        {
            get
            {
                return ThisSystemID == "8DD0" || ThisSystemID == "8DD1" || ThisSystemID == "8DD2";
            }
        }

        public static bool IsRoku25C1
        {
            get
            {
                return ThisSystemID == "8DCD" || ThisSystemID == "8DCE" || ThisSystemID == "8DCF";
            }
        }

        /// <summary>
        /// IsSpectre reads IsConsumerPremium, IsVictus reads IsPavilionGaming and IsOPP reads
        /// IsHPC, so each shares that property's cache and feature-code rule.
        /// </summary>
        public static bool IsSpectre
        {
            get
            {
                return IsConsumerPremium;
            }
        }

        public static bool IsVictus
        {
            get
            {
                return IsPavilionGaming;
            }
        }

        public static bool IsOPP
        {
            get
            {
                return IsHPC;
            }
        }
        /// <summary>
        /// Returns an empty string on non-IXVEVO boards. Otherwise it reads the BIOS record and
        /// falls back to the warranty registry value only when the BIOS returns nothing. The result
        /// is cut to eight characters. Example: "20230415XYZ" becomes "20230415".
        /// </summary>
        public static async Task<string> GetBornOnDateAsync()
        {
            // Non-IXVEVO systems have no born-on date.
            if (!IsHP)
            {
                return string.Empty;
            }

            // Arguments for the BIOS read: offset 1, parameter 16, no input data and a 128-byte
            // reply. Only the first dateLength characters of the text are kept.
            var omenHsaClient = new OmenHsaClient();
            byte[] subBiosData = null;
            var writeDataSize = 0;
            var readDataSize = 128;
            var offset = 1;
            var param = 16;
            var dateLength = 8;

            var bornOnDateValue = string.Empty;
            var bornOnDateKey = "Born_On_Date";
            const string bornOnDateRegistryPath = @"SOFTWARE\WOW6432Node\IXVEVO\HPActiveSupport\HPSF\Warranty";

            // ConfigureAwait(false) lets the rest run off the caller's context. Only a null reply,
            // not an empty one, falls through to the registry.
            byte[] bornOnDateData = await omenHsaClient.BiosWmiCmd_Get(offset, param, subBiosData, writeDataSize, readDataSize).ConfigureAwait(false);
            if (bornOnDateData != null)
            {
                ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                // Every returned byte is decoded as ASCII before the cut below shortens the text.
                bornOnDateValue = asciiEncoding.GetString(bornOnDateData);
            }
            else
            {
                // The key is opened read-only. A missing key or value leaves the empty string,
                // which is returned as is.
                using (var bornOnDateKeyPath = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(bornOnDateRegistryPath, false))
                {
                    if (bornOnDateKeyPath != null)
                    {
                        bornOnDateValue = bornOnDateKeyPath.GetValue(bornOnDateKey, string.Empty).ToString();
                    }
                }
            }

            bornOnDateValue = bornOnDateValue.Length > dateLength ? bornOnDateValue.Substring(0, dateLength) : bornOnDateValue;
            return bornOnDateValue ?? string.Empty;
        }
    }
}
