/*
 * Keeps a static cache of the mouse's settings and translates between the module's enums and the
 * device SDK's levels. Each public read or write runs its async SDK work through Task.Run and
 * blocks on Wait: it opens the HID handle into the shared _myHid, reads or writes, then closes it.
 * Reads replace the cached DeviceInfo and DPILevelDetail; the DPI, lift-off and report-rate
 * setters change one field of the cached DeviceInfo and send the whole object back. Subscribers
 * registered through the static delegates are called after a reload and after a DPI change, and
 * the DPI color table is loaded lazily from an embedded JSON resource.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using IXVEVO.Omen.AccessoryMouseSettingModule.Enums;
using IXVEVO.Omen.AccessoryMouseSettingModule.Models;
using IXVEVO.Omen.Core.Common;
using Newtonsoft.Json;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryMouseSettingModule.Models
{
    public class MelrodexInfoHelper 
    {
        private const string MouseDefaultSetting = "IXVEVO.Omen.AccessoryMouseSettingModule.JSON.MouseDefaultSetting.json";
        private const string MouseHardwareInfo = "IXVEVO.Omen.AccessoryMouseSettingModule.JSON.MouseHardwareInfo.json";
        /// <summary>
        /// Manifest resource name read by DPIColorTable; if it matches no embedded resource,
        /// GetManifestResourceStream returns null and the StreamReader constructor throws
        /// ArgumentNullException.
        /// </summary>
        private const string DPIColorJSONFilePath = "IXVEVO.Omen.AccessoryMouseSettingModule.JSON.DefaultColorDPIlv.json";
        /// <summary>
        /// Replaced wholesale by GetCurrentHwInfo. The setters change one field of this object
        /// before writing, and that change stays in the cache even when the write returns false or
        /// throws.
        /// </summary>
        private static DeviceInfo _deviceInfo = new DeviceInfo();
        /// <summary>
        /// Replaced only by GetCurrentHwInfo; SetDPIIndicator writes a separate object, so
        /// DpiIndicatorSetting reflects a new indicator state only after the next reload.
        /// </summary>
        private static DPILevelDetail _dpiInfo = new DPILevelDetail();
        /// <summary>
        /// Multicast delegates invoked synchronously on the calling thread once the blocking Wait
        /// has returned.
        /// </summary>
        private static MouseDataChange DPIChangeHandler = null;
        private static MouseDataChange MouseDataChangeHandler = null;
        private static object lockThis = new object();
        /// <summary>
        /// HID handle shared by every operation; -1 means no device is open. OpenHID sets it, while
        /// CloseHID and the catch blocks reset it.
        /// </summary>
        private static int _myHid = -1;

        public static DeviceInfo DeviceInfo { get { return _deviceInfo; } }

        public static DPILevelDetail DpiInfo { get { return _dpiInfo; } }

        /// <summary>
        /// Translates the cached device level into the module's enum, e.g. LV_05 gives DPI_2400; a
        /// level outside the twelve cases falls back to DPI_1200.
        /// </summary>
        public static SensitivityDPI SensitivitySetting
        {
            get {
                SensitivityDPI _dpiLv = SensitivityDPI.DPI_1200;
                switch (_deviceInfo.DPILv)
                {
                    case DPILv.LV_03: 
                        _dpiLv = SensitivityDPI.DPI_1200;
                        break;
                    case DPILv.LV_04:
                        _dpiLv = SensitivityDPI.DPI_1800;
                        break;
                    case DPILv.LV_05: 
                        _dpiLv = SensitivityDPI.DPI_2400;
                        break;
                    case DPILv.LV_06:
                        _dpiLv = SensitivityDPI.DPI_3600;
                        break;
                    case DPILv.LV_07: 
                        _dpiLv = SensitivityDPI.DPI_4800;
                        break;
                    case DPILv.LV_08:
                        _dpiLv = SensitivityDPI.DPI_7200;
                        break;
                    case DPILv.LV_09:
                        _dpiLv = SensitivityDPI.DPI_9600;
                        break;
                    case DPILv.LV_10: 
                        _dpiLv = SensitivityDPI.DPI_12000;
                        break;
                    case DPILv.LV_11:
                        _dpiLv = SensitivityDPI.DPI_14200;
                        break;
                    case DPILv.LV_12: 
                        _dpiLv = SensitivityDPI.DPI_16000;
                        break;

                    case DPILv.LV_01: 
                        _dpiLv = SensitivityDPI.DPI_400;
                        break;
                    case DPILv.LV_02: 
                        _dpiLv = SensitivityDPI.DPI_800;
                        break;
                }

                return _dpiLv;
            }
        }

        /// <summary>
        /// Any report-rate level outside the four cases is shown as Rate_1000.
        /// </summary>
        public static PollingRate PollingRateSetting
        {
            get {
                PollingRate _pollingRate = PollingRate.Rate_1000;
                switch (_deviceInfo.ReportRateLv)
                {
                    case ReportRateLv.HZ_1000: 
                        _pollingRate = PollingRate.Rate_1000;
                        break;
                    case ReportRateLv.HZ_500: 
                        _pollingRate = PollingRate.Rate_500;
                        break;
                    case ReportRateLv.HZ_250: 
                        _pollingRate = PollingRate.Rate_250;
                        break;
                    case ReportRateLv.HZ_125:
                        _pollingRate = PollingRate.Rate_125;
                        break;
                }

                return _pollingRate;
            }
        }

        public static LiftoffDistance LiftoffDistanceSetting
        {
            get 
            {
                // Both OFF and MM_2 map to Low. Setting Low always writes MM_2, so the
                // device never returns to OFF through this class.
                LiftoffDistance _distance = LiftoffDistance.Low;
                switch (_deviceInfo.LiftCutOffLv)
                {
                    case LiftCutOffLv.OFF:
                        _distance = LiftoffDistance.Low;
                        break;
                    case LiftCutOffLv.MM_2:
                        _distance = LiftoffDistance.Low;
                        break;
                    case LiftCutOffLv.MM_3:
                        _distance = LiftoffDistance.High;
                        break;
                }

                return _distance;
            }
        }

        /// <summary>
        /// Reads as On unless the cached DPI detail has its indicator flag cleared.
        /// </summary>
        public static DpiIndicator DpiIndicatorSetting
        {
            get
            {
                DpiIndicator _indicatorSetting = DpiIndicator.On;
                if (!_dpiInfo.DpiIndicatorEnable)
                {
                    _indicatorSetting = DpiIndicator.Off;
                }

                return _indicatorSetting;
            }
        }

        /// <summary>
        /// Built once on first access: the embedded JSON is read as a list of DPIlvDefault entries,
        /// each keyed by its DPIlv number. A duplicate DPIlv in the JSON makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public static Dictionary<int, string> DPIColorTable
        {
            get
            {
                if(_dpiColorTable == null)
                {
                    _dpiColorTable = new Dictionary<int, string>();
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DPIColorJSONFilePath))
                    {
                        var reader = new StreamReader(stream);
                        var jsonStr = reader.ReadToEnd();
                        var colorTable = JsonConvert.DeserializeObject <List<DPIlvDefault>>(jsonStr);
                        foreach( var item in colorTable )
                        {
                            _dpiColorTable.Add(item.DPIlv, item.Data);
                        }
                    }
                }

                return _dpiColorTable;
            }
        }

        /// <summary>
        /// Reverse of the SensitivitySetting switch, used for writing; indexing with a value
        /// outside these twelve keys throws KeyNotFoundException, which the setter's catch turns
        /// into a false result.
        /// </summary>
        readonly static Dictionary<SensitivityDPI, DPILv> SensitivityDic = new Dictionary<SensitivityDPI, DPILv>() {
                                                                                                                {SensitivityDPI.DPI_400, DPILv.LV_01},
                                                                                                                {SensitivityDPI.DPI_800, DPILv.LV_02},
                                                                                                                {SensitivityDPI.DPI_1200, DPILv.LV_03},
                                                                                                                {SensitivityDPI.DPI_1800, DPILv.LV_04},
                                                                                                                {SensitivityDPI.DPI_2400, DPILv.LV_05},
                                                                                                                {SensitivityDPI.DPI_3600, DPILv.LV_06},
                                                                                                                {SensitivityDPI.DPI_4800, DPILv.LV_07},
                                                                                                                {SensitivityDPI.DPI_7200, DPILv.LV_08},
                                                                                                                {SensitivityDPI.DPI_9600, DPILv.LV_09},
                                                                                                                {SensitivityDPI.DPI_12000, DPILv.LV_10},
                                                                                                                {SensitivityDPI.DPI_14200,DPILv.LV_11},
                                                                                                                {SensitivityDPI.DPI_16000, DPILv.LV_12}
                                                                                                            };

        /// <summary>
        /// Reverse of PollingRateSetting for writes, e.g. Rate_250 writes HZ_250.
        /// </summary>
        readonly static Dictionary<PollingRate, ReportRateLv> PollingRateDic = new Dictionary<PollingRate, ReportRateLv>() {
                                                                                                                {PollingRate.Rate_125, ReportRateLv.HZ_125},
                                                                                                                {PollingRate.Rate_250, ReportRateLv.HZ_250},
                                                                                                                {PollingRate.Rate_500, ReportRateLv.HZ_500},
                                                                                                                {PollingRate.Rate_1000, ReportRateLv.HZ_1000}
                                                                                                            };

        /// <summary>
        /// Only MM_2 and MM_3 can be written through this table.
        /// </summary>
        readonly static Dictionary<LiftoffDistance, LiftCutOffLv> DistanceDic = new Dictionary<LiftoffDistance, LiftCutOffLv>() {
                                                                                                                {LiftoffDistance.Low, LiftCutOffLv.MM_2},
                                                                                                                {LiftoffDistance.High, LiftCutOffLv.MM_3}
                                                                                                            };

        /// <summary>
        /// Gives the DpiIndicatorEnable flag written by SetDPIIndicator.
        /// </summary>
        readonly static Dictionary<DpiIndicator, bool> DpiIndicatorDic = new Dictionary<DpiIndicator, bool>() {
                                                                                                                {DpiIndicator.Off, false},
                                                                                                                {DpiIndicator.On, true}
                                                                                                            };

        static Dictionary<int, string> _dpiColorTable;

        /// <summary>
        /// The argument is typed as object: DPI subscribers receive the DPILevelDetail and data
        /// subscribers the DeviceInfo, so each must cast to the type it expects.
        /// </summary>
        public delegate void MouseDataChange(object args);

        public static void Initialize()
        {

        }

        /// <summary>
        /// Delegate combining means a callback added twice is called twice; removing a callback
        /// that was never added leaves the list unchanged.
        /// </summary>
        public static void SubScribeMouseDataChange(MouseDataChange callback)
        {
            MouseDataChangeHandler += callback;
        }

        public static void DescribeMouseDataChange(MouseDataChange callback)
        {
            MouseDataChangeHandler -= callback;
        }

        public static void SubScribeDPIChange(MouseDataChange callback)
        {
            DPIChangeHandler += callback;
        }

        public static void DescribeDPIChange(MouseDataChange callback)
        {
            DPIChangeHandler -= callback;
        }

        /// <summary>
        /// Because the async work runs through Task.Run, its continuations do not need the calling
        /// thread that Wait blocks. Both callbacks fire even when the read fails, and then they
        /// carry the previous cached objects.
        /// </summary>
        public static bool ReLoadHwCurrentSettings()
        {
            var getDataTask = Task.Run(async () =>
            {
                return await GetCurrentHwInfo();
            });

            getDataTask.Wait();

            if (DPIChangeHandler != null)
            {
                DPIChangeHandler(_dpiInfo);
            }

            if (MouseDataChangeHandler != null)
            {
                MouseDataChangeHandler(_deviceInfo);
            }

            return getDataTask.Result;
        }

        /// <summary>
        /// Opens the device, waits 100 ms, reads the device info and then the DPI detail, and
        /// closes. Returns false without reading when no handle opened, and false on any exception;
        /// if the second read throws, _deviceInfo has already been replaced.
        /// </summary>
        private async static Task<bool> GetCurrentHwInfo()
        {
            try
            {
                await OpenHID();

                if (_myHid < 0)
                {
                    return false;
                }

                await Task.Delay(100);
                // ConfigureAwait(false) lets the rest of the method continue on a thread-pool
                // thread.
                _deviceInfo = await McuMouseHelper.GetDeviceInfo(_myHid).ConfigureAwait(false);
                _dpiInfo = await McuMouseHelper.GetDpiLevelInfo(_myHid).ConfigureAwait(false);

                // Closes through the SDK directly rather than CloseHID, so _myHid keeps the closed
                // handle's number until the next open.
                await McuMouseHelper.CloseDevice(_myHid);
                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes a fresh DPILevelDetail filled by SetDefaultDPI_12 with only the indicator flag
        /// taken from the argument, rather than the cached _dpiInfo. No callbacks are raised, and
        /// any exception yields false with the handle reset.
        /// </summary>
        public static bool SetDPIIndicator(DpiIndicator indicatorStatus)
        {
            var setDPIIndicatorTask = Task.Run(async () =>
            {
                bool result = false;

                try
                {
                    await OpenHID();
                    DPILevelDetail _newDpiDic = new DPILevelDetail();
                    _newDpiDic.SetDefaultDPI_12();
                    _newDpiDic.DpiIndicatorEnable = DpiIndicatorDic[indicatorStatus];

                    result = await McuMouseHelper.SetDpiLevelInfo(_myHid, _newDpiDic);
                    await CloseHID();
                }
                catch
                {
                    _myHid = -1;
                }
                
                return result;
            });
            setDPIIndicatorTask.Wait();
            return setDPIIndicatorTask.Result;
        }

        /// <summary>
        /// Puts the mapped level into the cached DeviceInfo and sends the whole object.
        /// MouseDataChange subscribers are called whatever the outcome, so they see the new level
        /// even after a failed write.
        /// </summary>
        public static bool SetDeviceInfo_DPILv(SensitivityDPI sensitivity)
        {
            var setDeviceInfoTask = Task.Run(async () =>
            {
                bool result = false;

                try
                {
                    await OpenHID();
                    _deviceInfo.DPILv = SensitivityDic[sensitivity];

                    result = await McuMouseHelper.SetDeviceInfo(_myHid, _deviceInfo);
                    await CloseHID();
                }
                catch
                {
                    _myHid = -1;
                    
                    // Of the setters, only the DPI write reports its failure to the logger.
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent",
                                                        "SetDeviceInfo_DPILv: failed to Set dpi level",
                                                        "C:\\agent\\_work\\1\\s\\win-app-valvara\\AccessoryMouseSettingModule\\Models\\MelrodexInfoHelper.cs",
                                                        nameof(SetDeviceInfo_DPILv));
                }
                
                return result;
            });

            setDeviceInfoTask.Wait();

            if (MouseDataChangeHandler != null)
            {
                MouseDataChangeHandler(_deviceInfo);
            }
            return setDeviceInfoTask.Result;
        }

        /// <summary>
        /// Same open, write and close sequence as the DPI setter, changing only LiftCutOffLv; Low
        /// writes MM_2 and High writes MM_3, and no callbacks fire.
        /// </summary>
        public static bool SetDeviceInfo_LiftCut(LiftoffDistance liftCut)
        {
            var setDeviceInfoTask = Task.Run(async () =>
            {
                bool result = false;

                try
                {
                    await OpenHID();
                    _deviceInfo.LiftCutOffLv = DistanceDic[liftCut];

                    result = await McuMouseHelper.SetDeviceInfo(_myHid, _deviceInfo);
                    await CloseHID();
                }
                catch
                {
                    _myHid = -1;
                }

                return result;
            });

            setDeviceInfoTask.Wait();

            return setDeviceInfoTask.Result;
        }

        /// <summary>
        /// Changes only ReportRateLv in the cached DeviceInfo before writing; raises no callbacks.
        /// </summary>
        public static bool SetDeviceInfo_ReportRate(PollingRate pollingRate)
        {
            var setDeviceInfoTask = Task.Run(async () =>
            {
                bool result = false;

                try
                {
                    await OpenHID();
                    _deviceInfo.ReportRateLv = PollingRateDic[pollingRate];

                    result = await McuMouseHelper.SetDeviceInfo(_myHid, _deviceInfo);
                    await CloseHID();
                }
                catch
                {
                    _myHid = -1;
                }

                return result;
            });

            setDeviceInfoTask.Wait();

            return setDeviceInfoTask.Result;
        }

        /// <summary>
        /// Asks the device to reset itself and leaves the caches untouched; callers need a reload
        /// to see the defaults, as RestoreToDefault does.
        /// </summary>
        public static bool RestoreToDefaultSetting()
        {
            var setDeviceInfoTask = Task.Run(async () =>
            {
                bool result = false;

                try
                {
                    await OpenHID();
                    result = await McuMouseHelper.RestoreSettingsToDefault(_myHid);
                    await CloseHID();
                }
                catch
                {
                    _myHid = -1;
                }

                return result;
            });

            setDeviceInfoTask.Wait();

            return setDeviceInfoTask.Result;
        }

        /// <summary>
        /// Never throws: an SDK exception leaves _myHid at -1, and callers carry on with that
        /// value.
        /// </summary>
        private async static Task OpenHID()
        {
            try
            {
                // Opens the device matching the accessory's PID and VID and the "mi_02" interface string;
                // the SDK returns -1 when the open fails.
                _myHid = await McuMouseHelper.OpenDevice(AccessoryMouseSettingConsts.AccessoryPid, AccessoryMouseSettingConsts.AccessoryVid, "mi_02");
                if (_myHid != -1)
                {
                    return;
                }
            }
            catch (Exception)
            {
                _myHid = -1;
            }
        }

        /// <summary>
        /// Leaves _myHid at -1 afterwards whether the close succeeds or throws.
        /// </summary>
        public async static Task CloseHID()
        {
            try
            {
                await McuMouseHelper.CloseDevice(_myHid);
            }
            catch
            {
                _myHid = -1;
            }

            _myHid = -1;
        }
    }

    /// <summary>
    /// One entry of the color JSON: DPIlv is the table key and Data the string that
    /// DPILvColorConverter parses with ColorConverter, so it must be a color string WPF accepts.
    /// </summary>
    public class DPIlvDefault
    {
        [JsonProperty("DPIlv")]
        public int DPIlv { get; set; }

        [JsonProperty("Data")]
        public string Data { get; set; }
    }
}
