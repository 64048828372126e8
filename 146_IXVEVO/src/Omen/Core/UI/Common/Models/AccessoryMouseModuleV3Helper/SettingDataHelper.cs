/*
 * Keeps one mouse's settings as JSON in profile storage and can also push them to the device
 * through McuGeneralHelper or to the Windows mouse settings through SystemParametersInfo. Device
 * info, DPI levels and angle snapping go to a store per mouse type, while motion data goes to one
 * global store. Each Get method falls back to a default when its entry is missing or empty and
 * writes that default back. Set methods with applyToHw write to the device first and store the
 * value only if that call succeeds.
 */
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessorySettings.Mouse;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMouseModuleV3Helper
{
    /// <summary>
    /// store mouse setting item
    /// </summary>
    public class SettingDataHelper : OpenDeviceBase
    {
        /// <summary>
        /// Mouse type from the constructor; it names the per-type storage module and picks the
        /// entries in the default tables.
        /// </summary>
        private AccessoryType _type;
        private readonly string _keyDeviceInfo = "DeviceInfo";
        private readonly string _keyDpiLevelInfo = "DpiLevelInfo";
        private readonly string _keyMotionData = "MotionData";


        private IStorage _storage;
        private IStorage _globalStorage;

        /// <summary>
        /// Storage module names: for Drake2 the per-type one is "Drake2\Setting", while the global
        /// one is the same for every type.
        /// </summary>
        private string _keySettingModuleName => $"{_type}\\Setting";
        private string _keyGlobalSettingName => $"GlobalMouse\\Setting";

        // default value
        // MouseV4, MouseV5 and MouseV6 are the V3 mice Daffy2, Drake2 and Jolteon (their callers' names): V5's
        // 144 (x50 = 7200 DPI) top level is Drake2's 7.2K slider; V4 and V6 follow the enum order.
        private Dictionary<AccessoryType, Dictionary<LiftoffDistance, LiftCutOffLv>> _defaultLiftOff = new Dictionary<AccessoryType, Dictionary<LiftoffDistance, LiftCutOffLv>>()
        {
            { AccessoryType.Daffy2, new Dictionary<LiftoffDistance, LiftCutOffLv>(){ { LiftoffDistance.Low, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.LiftCutOffLv.Lv1 } , { LiftoffDistance.High, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.LiftCutOffLv.Lv2 } } },
            { AccessoryType.Drake2, new Dictionary<LiftoffDistance, LiftCutOffLv>() { { LiftoffDistance.Low, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.LiftCutOffLv.Lv0 } , { LiftoffDistance.High, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.LiftCutOffLv.Lv2 } } },
            { AccessoryType.Jolteon, new Dictionary<LiftoffDistance, LiftCutOffLv>() { { LiftoffDistance.Low, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.LiftCutOffLv.Lv4 } , { LiftoffDistance.High, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.LiftCutOffLv.Lv1 } } },
        };
        /// <summary>
        /// Per-type DPI defaults; SupportLevel and the DPI value list are passed together to
        /// DPIData.SetDefaultDPI.
        /// </summary>
        private class DPIDefaultValues
        {
            public int SupportLevel { get; set; }
            public List<int> DPIList { get; set; }
        }
        /// <summary>
        /// Only Daffy2, Drake2 and Jolteon (MouseV4, MouseV5, MouseV6) have entries here and in _defaultLiftOff. For any
        /// other type, DefaultDeviceInfo, DefaultDpiInfo and DefaultLiftOff throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<AccessoryType, DPIDefaultValues> _defaultDPIValue = new Dictionary<AccessoryType, DPIDefaultValues>()
        {
            {
                AccessoryType.Daffy2, // MouseV4
                new DPIDefaultValues()
                {   // mouseV4 has 4 level
                    SupportLevel = 4,
                    DPIList = new List<int>(){16,32,48,96,120,144,240,320 }
                }
            },
            {
                AccessoryType.Drake2, // MouseV5
                new DPIDefaultValues()
                {   // mouseV5 has 4 level
                    SupportLevel = 4,
                    DPIList = new List<int>(){16,32,48,96,108,120,132,144 }
                }
            },
            {
                AccessoryType.Jolteon, // MouseV6
                new DPIDefaultValues()
                {   // mouseV6 has 4 level
                    SupportLevel = 4,
                    DPIList = new List<int>(){16,32,48,96,120,144,240,320 }
                }
            },
        };

        /// <summary>
        /// Defaults are built on first use and cached, so every fallback read returns the same
        /// instance; changing a returned default changes it for later calls too.
        /// </summary>
        private DeviceInfo _defaultDeviceInfo = null;
        private DPIData _defaultDpiInfo = null;
        private MouseMotionData _defaultMotionData = null;

        public DeviceInfo DefaultDeviceInfo
        {
            get
            {
                if (_defaultDeviceInfo == null)
                {
                    // Lift-off level comes from the type's Low entry, cast to byte; for Jolteon
                    // that is the numeric value of LiftCutOffLv.Lv4.
                    _defaultDeviceInfo = new DeviceInfo()
                    {
                        _reportRateLevel = 0,
                        _resolutionLevel = 1,
                        _liftCutOffLevel = (byte)_defaultLiftOff[_type][LiftoffDistance.Low],
                        _ledBatteryIndicate = true,
                        _mouseMoveOffLight = true,
                    };
                }
                return _defaultDeviceInfo;
            }
        }
        public DPIData DefaultDpiInfo
        {
            get
            {
                if (_defaultDpiInfo == null)
                {
                    _defaultDpiInfo = new DPIData();
                    _defaultDpiInfo.SetDefaultDPI(_defaultDPIValue[_type].DPIList, _defaultDPIValue[_type].SupportLevel);
                }
                return _defaultDpiInfo;
            }
        }
        public MouseMotionData DefaultMotionData
        {
            get
            {
                if (_defaultMotionData == null)
                {
                    _defaultMotionData = new MouseMotionData()
                    {
                        AccelerationValue = 5,
                        PrecisionPointer = true,
                    };
                }
                return _defaultMotionData;
            }
        }
        /// <summary>
        /// Builds an eight-level DPI set with the indicator on, independent of the mouse type and
        /// not cached. Levels 2 to 7 are always 16, 24, 32, 48, 72 and 96; levels 1 and 8 come from
        /// the two enum arguments.
        /// </summary>
        public DPIData GetDefaultDPI_8(DPIMinValueEnums min_value, DPIMaxValueEnums max_value)
        {
            DPIData temp_DPI = new DPIData();

            temp_DPI.DpiSupportLevels = 8;
            temp_DPI.DpiIndicatorEnable = true;
            // MIN_0 gives 1 and MIN_1 gives 4 for level 1; any other value leaves level 1 as the
            // new DPIData has it.
            if (min_value == DPIMinValueEnums.MIN_0)
            {
                temp_DPI.SetDPIValue(DPILv.LV_01, 1);
            }
            else if (min_value == DPIMinValueEnums.MIN_1)
            {
                temp_DPI.SetDPIValue(DPILv.LV_01, 4);
            }

            temp_DPI.SetDPIValue(DPILv.LV_02, 16);
            temp_DPI.SetDPIValue(DPILv.LV_03, 24);
            temp_DPI.SetDPIValue(DPILv.LV_04, 32);
            temp_DPI.SetDPIValue(DPILv.LV_05, 48);
            temp_DPI.SetDPIValue(DPILv.LV_06, 72);
            temp_DPI.SetDPIValue(DPILv.LV_07, 96);

            // MAX_0 gives 320 and MAX_1 gives 144 for level 8, so (MIN_1, MAX_1) yields 4, 16, 24,
            // 32, 48, 72, 96, 144; any other value leaves level 8 unset here.
            if (max_value == DPIMaxValueEnums.MAX_0)
            {
                temp_DPI.SetDPIValue(DPILv.LV_08, 320);
            }
            else if (max_value == DPIMaxValueEnums.MAX_1)
            {
                temp_DPI.SetDPIValue(DPILv.LV_08, 144);
            }
            return temp_DPI;
        }
        /// <summary>
        /// Returns the table's own dictionary, not a copy, so a caller's changes affect every later
        /// read on this instance.
        /// </summary>
        public Dictionary<LiftoffDistance, LiftCutOffLv> DefaultLiftOff
        {
            get
            {
                return _defaultLiftOff[_type];
            }
        }

        /// <summary>
        /// construct
        /// </summary>
        /// <param name="type">mouse type</param>
        public SettingDataHelper(AccessoryType type)
            : base(type)
        {
            // _type must be set before the storage calls, because the module name property reads
            // it.
            _type = type;

            _storage = ProfileService.ProfileFactory.CreateProfileStorage(_keySettingModuleName);
            _globalStorage = ProfileService.ProfileFactory.CreateProfileStorage(_keyGlobalSettingName);
        }

        /// <summary>
        /// Returns false for null input or a failed hardware write, and then nothing is stored;
        /// otherwise returns whether the JSON was saved.
        /// </summary>
        public bool SetDeviceInfo(DeviceInfo deviceInfo, bool applyToHw = false)
        {
            if (deviceInfo == null)
            {
                return false;
            }


            if (applyToHw)
            {
                bool ret;
                // Blocks on the asynchronous hardware call with .Result, so this runs
                // synchronously on the caller's thread.
                ret = McuGeneralHelper.SetDeviceSettings(Handle, deviceInfo).Result;
                if (!ret)
                {
                    return false;
                }
            }
            return _storage.SetValue(_keyDeviceInfo, GetJsonString(deviceInfo));
        }
        public bool SetDpiLevelInfo(DPIData dpiInfo, bool applyToHw = false)
        {
            if (dpiInfo == null)
            {
                return false;
            }
            if (applyToHw)
            {
                bool ret;
                ret = McuGeneralHelper.SetMouseDPIData(Handle, dpiInfo).Result;
                if (!ret)
                {
                    return false;
                }
            }

            return _storage.SetValue(_keyDpiLevelInfo, GetJsonString(dpiInfo));
        }
        /// <summary>
        /// Separate from the Set methods: calls McuGeneralHelper.StoreSettingToFlash for this
        /// device's handle and blocks until it answers.
        /// </summary>
        public bool StoreSettingsToFlash()
        {
            //Store Mouse DeviceInfo to Flash       
            bool ret;
            ret = McuGeneralHelper.StoreSettingToFlash(Handle).Result;

            return ret;
        }
        /// <summary>
        /// get mouse hw setting
        /// </summary>
        /// <returns></returns>
        public DeviceInfo GetMouseInfoSettings()
        {
            //Get DeviceInfo From Storage
            string json = _storage.GetValue(_keyDeviceInfo) as string;
            // A missing or empty entry writes the default back, ignoring the write result, and
            // returns the cached default rather than a fresh copy.
            if (string.IsNullOrEmpty(json))
            {
                _ = _storage.SetValue(_keyDeviceInfo, GetJsonString(DefaultDeviceInfo));
                return DefaultDeviceInfo;
            }
            // JSON properties with no matching DeviceInfo member are skipped instead of throwing.
            return ConvertJsonObject<DeviceInfo>(json);
        }
        public DPIData GetMouseDpiLevelSettings()
        {
            //Get DPIData From Storage
            string json = _storage.GetValue(_keyDpiLevelInfo) as string;
            if (string.IsNullOrEmpty(json))
            {
                _ = _storage.SetValue(_keyDpiLevelInfo, GetJsonString(DefaultDpiInfo));
                return DefaultDpiInfo;
            }
            return ConvertJsonObject<DPIData>(json);
        }

        /// <summary>
        /// Reads a list of strings from an embedded resource of the executing assembly, where
        /// JSONPath is the manifest resource name. Returns false and leaves data unchanged when no
        /// such resource exists; JSON errors are thrown.
        /// </summary>
        public bool GetPresetDpiIndicatorColor_FromJSON(ref List<string> data, string JSONPath)
        {
            string jsonString;
            var assembly = Assembly.GetExecutingAssembly();
            using (var stream = assembly.GetManifestResourceStream(JSONPath))
            {
                if (stream == null)
                {
                    return false;
                }

                using (var reader = new StreamReader(stream))
                {
                    jsonString = reader.ReadToEnd();
                    data = JsonConvert.DeserializeObject<List<string>>(jsonString);
                }
            }
            return true;
        }

        /// <summary>
        /// The three SystemParametersInfo overloads differ only in how pvParam is passed: as a
        /// pointer to a pinned buffer, as a plain value, or as a reference the call fills.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SystemParametersInfo")]
        private static extern bool SystemParametersInfo(uint uiAction, uint uiParam, IntPtr pvParam, uint fWinIni);

        /// <summary>
        /// Reads the value for action 112 into result and halves it with integer division, the
        /// inverse of the doubling in SetAccelerationToSys: a system value of 10 gives 5 and 1
        /// gives 0.
        /// </summary>
        public uint GetAccelerationFromSys()
        {
            uint result = 0;
            SystemParametersInfo(112, 0, ref result, 0);
            return result / 2;
        }

        /// <summary>
        /// Fills a three-element buffer with action 3 (the value of SPI_GETMOUSE) and returns true
        /// only when the third element is 1. The array is pinned so the native call can write
        /// through its address, and it can still be read after Free.
        /// </summary>
        public bool GetPrecisionPointerFromSys()
        {
            uint[] iArray = new uint[3];
            GCHandle pinnedArray = GCHandle.Alloc(iArray, GCHandleType.Pinned);
            SystemParametersInfo(3, 0, pinnedArray.AddrOfPinnedObject(), 0);
            pinnedArray.Free();
            if (iArray[2] != 1)
            {
                return false;
            }
            return true;
        }

        [DllImport("User32.dll", EntryPoint = "SystemParametersInfo")]
        private static extern bool SystemParametersInfo(
            uint uiAction,
            uint uiParam,
            uint pvParam,
            uint fWinIni);
        [DllImport("User32.dll", EntryPoint = "SystemParametersInfo")]
        private static extern bool SystemParametersInfo(
            uint uiAction,
            uint uiParam,
            ref uint pvParam,
            uint fWinIni);

        private const uint SPI_GETMOUSE = 3;
        private const uint SPI_SETMOUSE = 4;
        private const uint SPI_SETMOUSESPEED = 113;
        private const uint SPIF_UPDATEINIFILE = 1;
        private const uint SPIF_SENDWININICHANGE = 2;

        /// <summary>
        /// Skips the system call when the halved current value already equals lv, and then reports
        /// true.
        /// </summary>
        public bool SetAccelerationToSys(uint lv)
        {
            if (GetAccelerationFromSys() != lv)
            {
                // Maps the level to the system value: 0 becomes 1 and any other lv is doubled, so
                // 5 is written as 10 and reads back as 5.
                lv = (lv == 0) ? 1 : (lv * 2);
                return SystemParametersInfo(SPI_SETMOUSESPEED, 0, lv, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
            }
            return true;
        }

        /// <summary>
        /// Reads all three mouse values first so that only the third changes when written back with
        /// SPI_SETMOUSE. Returns true when the state already matches or when the read fails, since
        /// ret only changes after a successful read.
        /// </summary>
        public bool SetPrecisionPointerToSys(bool state)
        {
            bool ret = true;
            if (GetPrecisionPointerFromSys() != state)
            {
                uint[] MouseVal = new uint[3];
                GCHandle pinnedArray = GCHandle.Alloc(MouseVal, GCHandleType.Pinned);
                if (SystemParametersInfo(SPI_GETMOUSE, 0, pinnedArray.AddrOfPinnedObject(), 0))
                {
                    MouseVal[2] = state ? (uint)1 : 0;
                    ret = SystemParametersInfo(SPI_SETMOUSE, 0, pinnedArray.AddrOfPinnedObject(), SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
                    pinnedArray.Free();
                }
            }
            return ret;
        }
        /// <summary>
        /// Stores motion data in the global store shared by all mouse types; the result of applying
        /// it to the system does not affect the return value, which is the storage result only.
        /// </summary>
        public bool SetMotionData(MouseMotionData data, bool applyToSys)
        {
            if (applyToSys)
            {
                SetMotionDataToSys(data);
            }
            return _globalStorage.SetValue(_keyMotionData, GetJsonString(data));
        }

        public bool SetMotionDataToSys(MouseMotionData data)
        {
            bool ret = SetAccelerationToSys(data.AccelerationValue);
            // The non-short-circuit & makes the precision pointer call run even if setting
            // acceleration failed; the result is true only when both succeed.
            return ret & SetPrecisionPointerToSys(data.PrecisionPointer);
        }

        /// <summary>
        /// Empty storage writes the cached default motion data (acceleration 5, precision pointer
        /// on) back and returns it.
        /// </summary>
        public MouseMotionData GetMotionDataFromStorage()
        {
            MouseMotionData motionData;
            string json = _globalStorage.GetValue(_keyMotionData) as string;
            if (string.IsNullOrEmpty(json))
            {
                _ = _globalStorage.SetValue(_keyMotionData, GetJsonString(DefaultMotionData));
                motionData = DefaultMotionData;
            }
            else
            {
                motionData = ConvertJsonObject<MouseMotionData>(json);
            }

            return motionData;
        }

        public bool SetAngleSnapping(AngleSnappingLv Lv, bool applyToHw)
        {
            if (applyToHw)
            {
                bool ret;
                ret = McuGeneralHelper.SetMouseAngleSnappingLevel(Handle, Lv).Result;
                if (!ret)
                {
                    return false;
                }
            }
            // Stored as the enum name, not JSON, so GetAngleSnappingFromStorage can read it back
            // with Enum.Parse.
            return _storage.SetValue("AngleSnappingLv", Lv.ToString());
        }
        public AngleSnappingLv GetAngleSnappingFromStorage()
        {
            string json = null;
            json = (string)_storage.GetValue("AngleSnappingLv");
            if (string.IsNullOrEmpty(json))
            {
                _ = _storage.SetValue("AngleSnappingLv", DefaultAngleSnapping.ToString());
                return DefaultAngleSnapping;
            }

            // A stored string that matches no AngleSnappingLv name or number throws
            // ArgumentException.
            return (AngleSnappingLv)Enum.Parse(typeof(AngleSnappingLv), json);
        }

        /// <summary>
        /// Shared JSON reader: null values are not applied, and JSON properties with no matching
        /// member are skipped instead of throwing.
        /// </summary>
        private T ConvertJsonObject<T>(string jsonString)
        {
            var setting = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore };
            var data = JsonConvert.DeserializeObject<T>(jsonString, setting);
            return data;
        }
        /// <summary>
        /// Shared JSON writer for stored settings: null members are left out, while members at
        /// default values such as 0 or false are written.
        /// </summary>
        private string GetJsonString(object data)
        {
            var setting = new JsonSerializerSettings();
            setting.NullValueHandling = NullValueHandling.Ignore;
            setting.DefaultValueHandling = DefaultValueHandling.Include;
            var jsonString = JsonConvert.SerializeObject(data, setting);
            return jsonString;
        }
        /// <summary>
        /// Fallback angle snapping level used when storage has no entry; as a public field, a
        /// caller can change it before the first read.
        /// </summary>
        public AngleSnappingLv DefaultAngleSnapping = AngleSnappingLv.Lv0;
    }
}
