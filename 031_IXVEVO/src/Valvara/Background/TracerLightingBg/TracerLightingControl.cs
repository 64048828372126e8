/*
 * Drives the chassis lighting of an HID device from settings that are stored under the current
 * user's registry. ResetLighting reads the current mode for each pairing of wake/sleep state and
 * interior/exterior zone, and loads each zone's colors and options through GetZoneMode. It then
 * pushes static, animated or off modes through TyphonChasisLightingHelper calls, blocking until
 * each one finishes. Audio-pulse and system-vitals modes each get one low-priority background
 * thread that re-sends levels on a timer until the matching Stop method signals a static
 * ManualResetEvent. A shared lock keeps ResetLighting and the shared-config callback from running
 * at once, and Dispose releases the HID handle opened by the constructor.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.LightStudio;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Converter;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using TyphonChasisLightingSDK;

namespace IXVEVO.Omen.Background.TracerLightingBg
{
    /// <summary>
    /// Holds one HID handle and at most one audio-pulse thread and one system-vitals thread at a
    /// time; callers rebuild the whole lighting state through ResetLighting rather than changing
    /// single zones.
    /// </summary>
    public class TracerLightingControl
    {
        /// <summary>
        /// Brightness passed to SetPerformanceMode; static and animation modes use their own local
        /// 100.
        /// </summary>
        private const byte WMI_BrightnessBrightValue = 100;

        /// <summary>
        /// Handle returned by HIDHelper.OpenDeviceAsync; it stays 0 when opening failed, and
        /// Dispose only closes it when it is positive.
        /// </summary>
        private int handleIndex;
        private const int staticPhaseIndex = 0;
        /// <summary>
        /// Maximum number of color phases read from the registry per mode, stored as values "C0" to
        /// "C3".
        /// </summary>
        private const int totalPhase = 4;
        /// <summary>
        /// Second dimension of the color grid sent for animations; a zone value minus one indexes
        /// into it.
        /// </summary>
        private const int totalZoneCount = 2;

        /// <summary>
        /// Static, so it is shared by every instance; Stop sets it to end the loop, and each new
        /// thread resets it before looping.
        /// </summary>
        private static ManualResetEvent systemVitalsManualResetEvent = new ManualResetEvent(false);
        private Thread systemVitalsThread;

        private AudioMonitor audioMonitor;
        /// <summary>
        /// Static for the same reason as the system-vitals event, and used the same way by the
        /// audio-pulse thread.
        /// </summary>
        private static ManualResetEvent audioPulseManualResetEvent = new ManualResetEvent(false);
        private Thread audioPulseThread;
        /// <summary>
        /// Placeholder stored in monitorValue for any metric that no zone asked for in the current
        /// tick.
        /// </summary>
        private const double noSystemVitalsMonitorVaule = -1;

        /// <summary>
        /// Latest GPU and CPU readings, overwritten by ReceiveMsg_PerformanceMonitor and read by
        /// the system-vitals thread once per second.
        /// </summary>
        private static PerformanceMonitorData_Simple _gpu_Perf_Data = new PerformanceMonitorData_Simple();
        private static PerformanceMonitorData_Simple _cpu_Perf_Data = new PerformanceMonitorData_Simple();

        #region Keys
        /// <summary>
        /// Registry layout is
        /// keyPath\TracerLighting\&lt;Wake|Sleep&gt;\&lt;Zone&gt;\&lt;LightingMode&gt;, with
        /// CurrLightingMode and AnimationIdx on the zone key and the remaining values on the mode
        /// key.
        /// </summary>
        private const string keyPath = @"SOFTWARE\IXVEVO\VALVARA Ally";
        private const string keyLastZone = "LastZone";
        private const string keyRootKeyName = "TracerLighting";
        private const string KeyAnimationIndex = "AnimationIdx";
        private const string keyCurrentLightingMode = "CurrLightingMode";
        private const string keyColorPhase = "C";
        private const string keyTheme = "Theme";
        private const string keyScheme = "Scheme";
        private const string keyDuration = "Duration";
        private const string keySystemVitals = "SysMon";
        private const string keySystemVitalPreset = "SysMonPre";
        private const string keyAudioPulseSetting = "AudioPulseSetting";
        #endregion

        /// <summary>
        /// Per-tick cache of the metric each zone is driven by; the vitals thread resets every
        /// entry to -1 before filling in the ones in use.
        /// </summary>
        private Dictionary<SystemVitals, double> monitorValue = 
            new Dictionary<SystemVitals, double>()
            {
                {SystemVitals.CpuUtilization, noSystemVitalsMonitorVaule },
                {SystemVitals.GpuUtilization, noSystemVitalsMonitorVaule },
                {SystemVitals.CpuTemperature, noSystemVitalsMonitorVaule },
                {SystemVitals.GpuTemperature, noSystemVitalsMonitorVaule },
            };

        /// <summary>
        /// Shape shared by the color-cycle, breathing and blinking helpers, so SetAnimationMode can
        /// send any of them with the same argument list.
        /// </summary>
        private delegate Task<bool> SetTyphonAnimation(
        int handleIndex,
        byte targetZone,
        byte speed,
        LedZoneColorInfo[,] zone,
        byte brightness,
        byte themeIndex,
        byte systemState,
        byte subZone = 0);

        public TracerLightingControl()
        {
            // Blocks the constructor until the device is opened; on failure GetHidHandler logs the
            // error and the handle stays 0.
            handleIndex = Task.Run(async () => await GetHidHandler()).Result;
            audioMonitor = AudioMonitor.Instance();
            // Registers SharedConfigsChangedHandler, so a shared-config change can trigger a full
            // relighting or stop the worker threads.
            _lightStudioHelper = new LightStudioHelper("Tracer", SharedConfigsChangedHandler);
        }

        /// <summary>
        /// Windows第一次启动也需要调用此方法来同步状态
        /// 灯光状态改变后会往注册表里写对应状态
        /// 读注册表同步到灯光
        /// </summary>
        public void ResetLighting()
        {
            // Holding resetLightingLock serializes this with SharedConfigsChangedHandler, so two
            // resets cannot start worker threads at the same moment.
            lock (resetLightingLock)
            using (var rootKey = Registry.CurrentUser.CreateSubKey(keyPath, true))
            using (var key = rootKey.CreateSubKey(keyRootKeyName, true))
            {
                // Worker threads from the previous state are stopped first, because the fields
                // only hold one thread each and new ones may be started below.
                StopSystemVitalsThread();
                StopAudioPulseThread();

                TracerLightIngMode? interiorWakeMode = null;
                TracerLightIngMode? interiorSleepMode = null;
                TracerLightIngMode? exteriorWakeMode = null;
                TracerLightIngMode? exteriorSleepMode = null;

                // A registry failure abandons the reset after the threads are stopped, which
                // leaves the lighting as the device last had it.
                try
                {
                    interiorWakeMode = GetCurrentLightingModeFromRegistry(WakeSleepMode.Wake, Zone.Interior);
                    interiorSleepMode = GetCurrentLightingModeFromRegistry(WakeSleepMode.Sleep, Zone.Interior);
                    exteriorWakeMode = GetCurrentLightingModeFromRegistry(WakeSleepMode.Wake, Zone.Exterior);
                    exteriorSleepMode = GetCurrentLightingModeFromRegistry(WakeSleepMode.Sleep, Zone.Exterior);
                }
                catch 
                {
                    return;
                }
                
                // A missing or non-integer CurrLightingMode for any of the four pairings also
                // skips the whole reset, so a partly written configuration is never applied.
                if (interiorWakeMode == null || exteriorWakeMode == null || interiorSleepMode == null || exteriorSleepMode == null)
                {
                    return;
                }

                // One entry per wake/sleep and zone pairing, in a fixed order; later steps walk
                // this list and apply each entry.
                var defaultMcuGuider = new List<McuDefaultGuider>()
                    {
                        new McuDefaultGuider(){lightingMode = interiorWakeMode.Value, wsMode = WakeSleepMode.Wake, zone = Zone.Interior},
                        new McuDefaultGuider(){lightingMode = interiorSleepMode.Value, wsMode = WakeSleepMode.Sleep, zone = Zone.Interior},
                        new McuDefaultGuider(){lightingMode = exteriorWakeMode.Value, wsMode = WakeSleepMode.Wake, zone = Zone.Exterior},
                        new McuDefaultGuider(){lightingMode = exteriorSleepMode.Value, wsMode = WakeSleepMode.Sleep, zone = Zone.Exterior},
                    };

                // When IsLightStudioItem is set, every Wake entry is removed, so only the two
                // Sleep entries are applied below; ToArray allows removal while iterating.
                if (_lightStudioHelper.IsLightStudioItem)
                {
                    foreach (var dlg in defaultMcuGuider.ToArray())
                    {
                        if (dlg.wsMode == WakeSleepMode.Wake)
                        {
                            defaultMcuGuider.Remove(dlg);
                        }
                    }
                }

                int audioPulseIndex = 0;
                int sysVitalIndex = 0;
                // Turns both sleep-state zones off before applying anything; SetAllZoneOff itself
                // returns early when IsLightStudioItem is set.
                SetAllZoneOff();


                // The counters only decide whether the two thread-based modes are needed at all;
                // only whether they are above zero is used.
                foreach (var mcuInfo in defaultMcuGuider)
                { 
                    if (mcuInfo.lightingMode == TracerLightIngMode.AudioPulse)
                    {
                        audioPulseIndex++;
                    }
                    if (mcuInfo.lightingMode == TracerLightIngMode.SystemVitals)
                    {
                        sysVitalIndex++;
                    }
                }

                // All audio-pulse zones go to a single thread, so the interior and exterior zones
                // are updated together in each 200 ms tick.
                if (audioPulseIndex > 0)
                {
                    var audioPulses = new List<ZoneData>();
                    foreach (var mcuInfo in defaultMcuGuider)
                    {
                        // GetZoneMode is called again for every entry and re-reads the registry,
                        // so each pass sees the stored values at that moment.
                        var zoneData = GetZoneMode(mcuInfo.zone, mcuInfo.lightingMode, mcuInfo.wsMode);
                        if (zoneData.LightingMode == TracerLightIngMode.AudioPulse)
                        {
                            audioPulses.Add(zoneData);
                        }
                    }
                    ResetAudioPulseForMultiZone(audioPulses);
                }

                // All system-vitals zones likewise share one thread that refreshes once per
                // second.
                if (sysVitalIndex > 0)
                {
                    var systemVitalSetting = new List<ZoneData>();
                    foreach (var mcuInfo in defaultMcuGuider)
                    {
                        var zoneData = GetZoneMode(mcuInfo.zone, mcuInfo.lightingMode, mcuInfo.wsMode);
                        if (zoneData.LightingMode == TracerLightIngMode.SystemVitals)
                        {
                            systemVitalSetting.Add(zoneData);
                        }
                    }
                    ResetSystemVitalForMultiZone(systemVitalSetting);
                }

                // Applies the modes that take a single call; AudioPulse and SystemVitals reach the
                // default branch because the threads above drive them.
                foreach (var mcuInfo in defaultMcuGuider)
                {
                    var zoneData = GetZoneMode(mcuInfo.zone, mcuInfo.lightingMode, mcuInfo.wsMode);
                    switch (mcuInfo.lightingMode)
                    {
                        case TracerLightIngMode.StaticColor:
                            SetStaticColor(mcuInfo.zone, zoneData);
                            break;
                        case TracerLightIngMode.ColorLoop:
                            SetAnimationMode(mcuInfo.zone, zoneData, TyphonChasisLightingHelper.SetAnimationColorCycleMode);
                            break;
                        case TracerLightIngMode.OFF:
                            SetOffMode(mcuInfo.zone, zoneData);
                            break;
                        case TracerLightIngMode.Breathing:
                            SetAnimationMode(mcuInfo.zone, zoneData, TyphonChasisLightingHelper.SetAnimationBreathingMode);
                            break;
                        case TracerLightIngMode.Blinking:
                            SetAnimationMode(mcuInfo.zone, zoneData, TyphonChasisLightingHelper.SetAnimationBlinkingMode);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Starts the audio-pulse thread; it expects each zone to have at least one brush, since
        /// the first brush's color is read before the thread starts.
        /// </summary>
        private void ResetAudioPulseForMultiZone(List<ZoneData> multiZoneData)
        {
            // Builds lists parallel to multiZoneData, so index i of each list describes the same
            // zone inside the loop.
            var zoneData = new List<ZoneData>();
            var audioBrush = new List<Color>();
            var audioPulseSetting = new List<AudioPulse>();

            foreach (var item in multiZoneData)
            {
                zoneData.Add(item);
                audioBrush.Add(item.Brushs[0].Color);
                audioPulseSetting.Add(item.AudioPulseSetting);
            }

            audioPulseThread = new Thread(() => {

                // Resets the shared event before looping so that a Set from an earlier Stop call
                // does not end this thread at once.
                audioPulseManualResetEvent.Reset();
                audioMonitor.SetAudioMonitor(true);

                // WaitOne returns false on timeout, so the body runs every 200 ms until
                // StopAudioPulseThread sets the event.
                while (!audioPulseManualResetEvent.WaitOne(TimeSpan.FromMilliseconds(200)))
                {
                    try
                    {
                        for (int index = 0; index < multiZoneData.Count; index++)
                        {
                            byte volume;
                            // TREBLE zones follow audioMonitor.HighValue and every other setting
                            // follows LowValue; the value is cast to byte, so its low eight bits
                            // are sent.
                            if (audioPulseSetting[index] == AudioPulse.TREBLE)
                            {
                                volume = (byte)audioMonitor.HighValue;
                            }
                            else
                            {
                                volume = (byte)audioMonitor.LowValue;
                            }
                            // An exception for one zone skips the remaining zones for this tick,
                            // but the catch keeps the loop running.
                            SetAudioPulse(multiZoneData[index].ZoneInfo, audioPulseSetting[index], audioBrush[index], volume);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.LogError("TracerLightingControl ResetAudioPulse " + ex.ToString());
                    }
                }
            });
            // Background status means the thread does not keep the process alive, and the lowest
            // priority keeps the polling from competing with other work.
            audioPulseThread.IsBackground = true;
            audioPulseThread.Priority = ThreadPriority.Lowest;
            audioPulseThread.Start();
        }

        /// <summary>
        /// Starts the system-vitals thread, which maps each zone's chosen metric to a percentage
        /// once per second.
        /// </summary>
        private void ResetSystemVitalForMultiZone(List<ZoneData> multiZoneData)
        {
            var copyZoneData = new List<ZoneData>();
            foreach (var zoneData in multiZoneData)
            {
                copyZoneData.Add(zoneData);
            }
            
            systemVitalsThread = new Thread(() =>
            {
                // The performance callback is registered from inside the thread under
                // PERFMONITORID, and StopSystemVitalsThread removes it under the same id.
                SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(PERFMONITORID, ReceiveMsg_PerformanceMonitor);
                systemVitalsManualResetEvent.Reset();

                while (!systemVitalsManualResetEvent.WaitOne(TimeSpan.FromSeconds(1)))
                {
                    try
                    {
                        // Every metric is reset to -1 each tick, so a metric that no zone uses
                        // never keeps a stale value.
                        monitorValue[SystemVitals.CpuUtilization] = noSystemVitalsMonitorVaule;
                        monitorValue[SystemVitals.GpuUtilization] = noSystemVitalsMonitorVaule;
                        monitorValue[SystemVitals.CpuTemperature] = noSystemVitalsMonitorVaule;
                        monitorValue[SystemVitals.GpuTemperature] = noSystemVitalsMonitorVaule;

                        foreach (var zoneData in copyZoneData)
                        {
                            // Stays 0 when the zone's mode matches none of the four cases, which
                            // then sends a 0 percent level.
                            double cpuValue = 0;

                            switch (zoneData.SysVitalData.Mode)
                            {
                                case SystemVitals.CpuUtilization:
                                    monitorValue[SystemVitals.CpuUtilization] = _cpu_Perf_Data.UsageInt;
                                    cpuValue = monitorValue[SystemVitals.CpuUtilization];
                                    break;
                                case SystemVitals.GpuUtilization:
                                    monitorValue[SystemVitals.GpuUtilization] = _gpu_Perf_Data.UsageInt;
                                    cpuValue = monitorValue[SystemVitals.GpuUtilization];
                                    break;
                                case SystemVitals.CpuTemperature:
                                    monitorValue[SystemVitals.CpuTemperature] = _cpu_Perf_Data.TemperatureInt;
                                    cpuValue = monitorValue[SystemVitals.CpuTemperature];
                                    break;
                                case SystemVitals.GpuTemperature:
                                    monitorValue[SystemVitals.GpuTemperature] = _gpu_Perf_Data.TemperatureInt;
                                    cpuValue = monitorValue[SystemVitals.GpuTemperature];
                                    break;
                            }

                            // Clamps to 0..100 before sending; for example a temperature of 105 is
                            // sent as 100, and a reading of -1 is sent as 0.
                            if (cpuValue > 100)
                            {
                                cpuValue = 100;
                            }
                            else if (cpuValue < 0)
                            {
                                cpuValue = 0;
                            }

                            SetPerformanceMode(zoneData.ZoneInfo, zoneData, cpuValue);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.LogError("TracerLightingControl ResetSystemVital " + ex.ToString());
                    }
                }
            });
            systemVitalsThread.IsBackground = true;
            systemVitalsThread.Priority = ThreadPriority.Lowest;
            systemVitalsThread.Start();
        }

        private LightStudioHelper _lightStudioHelper;
        /// <summary>
        /// Guards ResetLighting and the Light Studio branch of SharedConfigsChangedHandler.
        /// </summary>
        private readonly object resetLightingLock = new object();


        /// <summary>
        /// Does nothing when no thread is running, so it is safe to call repeatedly, as
        /// ResetLighting, the handler and Dispose all do.
        /// </summary>
        public void StopSystemVitalsThread()
        {
            if (systemVitalsThread == null)
            {
                return;
            }
            // The event is set first so that the loop also ends on runtimes where Abort throws
            // PlatformNotSupportedException, which is caught below.
            systemVitalsManualResetEvent.Set();
            try
            {
                systemVitalsThread.Abort();
            }
            catch (PlatformNotSupportedException)
            {
            }
            systemVitalsThread = null;
            // Unregisters the callback so that ReceiveMsg_PerformanceMonitor stops updating the
            // shared readings.
            SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(PERFMONITORID);
        }

        /// <summary>
        /// Follows the same pattern as StopSystemVitalsThread and also turns audio monitoring off.
        /// </summary>
        public void StopAudioPulseThread()
        {
            if (audioPulseThread == null)
            {
                return;
            }
            audioPulseManualResetEvent.Set();
            try
            {
                audioPulseThread.Abort();
            }
            catch (PlatformNotSupportedException)
            {
            }
            audioPulseThread = null;
            audioMonitor.SetAudioMonitor(false);
        }

        /// <summary>
        /// Id under which this class registers and removes its performance callback with
        /// SystemVitalsInfoUtility.
        /// </summary>
        private const string PERFMONITORID = "TracerLightingBg";

        /// <summary>
        /// Callback from SystemVitalsInfoUtility; SendParameter carries JSON, which is deserialized
        /// and copied into the static reading that FuncType selects.
        /// </summary>
        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            var revMsgContent = (PerseusRevMsg)obj;
            // FuncType 0 updates the GPU reading and 1 updates the CPU reading; any other value is
            // ignored.
            if (revMsgContent.FuncType == 0) //GPU -> GPU
            {
                var info = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(revMsgContent.SendParameter as string);
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, info);
            }
            else if (revMsgContent.FuncType == 1) //CPU -> CPU
            {
                var info = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(revMsgContent.SendParameter as string);
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, info);
            }
        }

        /// <summary>
        /// Because the method is async void, the caller cannot await the handle close or see an
        /// exception from it.
        /// </summary>
        public async void Dispose()
        {
            StopSystemVitalsThread();
            StopAudioPulseThread();

            audioMonitor.Dispose();

            // A 0 handle means opening failed in the constructor, so there is nothing to close.
            if (handleIndex > 0)
            {
                await CloseHidHandler(handleIndex);
            }
        }

        /// <summary>
        /// Runs when the shared configuration changes.
        /// </summary>
        private void SharedConfigsChangedHandler()
        {
            // Without Light Studio control, the full reset runs on a thread-pool task so the
            // notifying caller is not blocked by registry reads and device calls.
            if (!_lightStudioHelper.IsLightStudioItem)
            {
                Task.Run(()=> {
                    ResetLighting();
                });
            }
            else
            {
                // Under Light Studio control only the worker threads are stopped, under the same
                // lock that ResetLighting uses.
                lock (resetLightingLock)
                {
                    StopSystemVitalsThread();
                    StopAudioPulseThread();
                }
            }

        }

        /// <summary>
        /// Builds a ZoneData from the registry for one zone, mode and wake/sleep state.
        /// CreateSubKey creates any missing key on the path, and read errors are logged, so a
        /// partly filled object is returned instead of an exception.
        /// </summary>
        public ZoneData GetZoneMode(Zone ZoneToBeSave, TracerLightIngMode lightingMode ,WakeSleepMode wakeOrSleep)
        {
            using (var rootKey = Registry.CurrentUser.CreateSubKey(keyPath, true))
            using (var key = rootKey.CreateSubKey(keyRootKeyName, true))
            using (var wakeOrSleepKey = key.CreateSubKey(wakeOrSleep.ToString(), true))
            using (var zoneKey = wakeOrSleepKey.CreateSubKey(ZoneToBeSave.ToString(), true))
            using (var lightingModeKey = zoneKey.CreateSubKey(lightingMode.ToString(), true))
            {
                ZoneData zoneData = new ZoneData()
                {
                    ZoneInfo = ZoneToBeSave,
                    LightingMode = lightingMode,
                    WakeOrSleep = wakeOrSleep,
                    Brushs = new List<SolidColorBrush>(),
                };

                try
                {
                    // OFF gets a single fixed gray brush that is not read from the registry.
                    if (lightingMode == TracerLightIngMode.OFF)
                    {
                        zoneData.Brushs.Add(new SolidColorBrush(Color.FromRgb(0x42, 0x42, 0x42)));
                    }
                    else if (
                        lightingMode == TracerLightIngMode.ColorLoop ||
                        lightingMode == TracerLightIngMode.StaticColor ||
                        lightingMode == TracerLightIngMode.Breathing ||
                        lightingMode == TracerLightIngMode.Blinking ||
                        lightingMode == TracerLightIngMode.AudioPulse)
                    {
                        // Reads C0..C3 in order and stops at the first value that is missing or
                        // cannot be converted, so Brushs holds between 0 and 4 entries.
                        for (int index = 0; index < totalPhase; index++)
                        {
                            try
                            {
                                var color = (string)lightingModeKey.GetValue(keyColorPhase + index.ToString());
                                zoneData.Brushs.Add((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(color));
                            }
                            catch
                            {
                                break;
                            }
                        }
                    }

                    if (lightingMode == TracerLightIngMode.AudioPulse)
                    {
                        // A missing value makes the cast throw, which skips the later fields and
                        // goes to the catch below.
                        zoneData.AudioPulseSetting = (AudioPulse)(int)lightingModeKey.GetValue(keyAudioPulseSetting);
                    }
                    else
                    {
                        zoneData.AudioPulseSetting = AudioPulse.BASS;
                    }

                    // Only the three animation modes store Theme, Scheme and Duration; AniModeInfo
                    // stays unset for all other modes.
                    if (lightingMode == TracerLightIngMode.Blinking ||
                        lightingMode == TracerLightIngMode.Breathing ||
                        lightingMode == TracerLightIngMode.ColorLoop)
                    {
                        zoneData.AniModeInfo = new AnimationModeZoneInfo();
                        zoneData.AniModeInfo.Theme = (KeyboardLightingConsts.KbThemes)(int)lightingModeKey.GetValue(keyTheme);
                        zoneData.AniModeInfo.Scheme = (KeyboardLightingConsts.KbColorScheme)(int)lightingModeKey.GetValue(keyScheme);
                        zoneData.AniModeInfo.LedSpeed = (KeyboardLightingConsts.LedRunSpeed)(int)lightingModeKey.GetValue(keyDuration);
                    }

                    if (lightingMode == TracerLightIngMode.SystemVitals)
                    {
                        zoneData.SysVitalData = new SystemVitalsData();
                        zoneData.SysVitalData.Mode = (SystemVitals)(int)lightingModeKey.GetValue(keySystemVitals);
                        // The stored int is narrowed to byte before it becomes a
                        // SystemVitalsPreset.
                        zoneData.SysVitalData.Preset = (SystemVitalsPreset)(byte)(int)lightingModeKey.GetValue(keySystemVitalPreset);
                    }
                }
                catch (Exception e)
                {
                    this.LogError("TracerLightingControlModel.GetZoneMode : " + e.ToString());
                }

                return zoneData;
            }
        }

        /// <summary>
        /// Reads AnimationIdx for a zone and falls back to ColorLoop when the value is missing or
        /// is not an int.
        /// </summary>
        private TracerLightIngMode GetAnimationIndexFromRegistry(WakeSleepMode wakeOrSleep, Zone selectedZone)
        {
            using (var rootKey = Registry.CurrentUser.CreateSubKey(keyPath, true))
            using (var key = rootKey.CreateSubKey(keyRootKeyName, true))
            using (var wakeOrSleepKey = key.CreateSubKey(wakeOrSleep.ToString(), true))
            using (var zoneKey = wakeOrSleepKey.CreateSubKey(selectedZone.ToString(), true))
            {
                TracerLightIngMode tracerLightIngMode;
                try
                {
                    tracerLightIngMode = (TracerLightIngMode)(byte)((int)zoneKey.GetValue(KeyAnimationIndex));
                }
                catch
                {
                    tracerLightIngMode = TracerLightIngMode.ColorLoop;
                }
                return tracerLightIngMode;
            }
        }

        /// <summary>
        /// Returns null rather than throwing when CurrLightingMode is missing or is not an int;
        /// ResetLighting treats null as a reason to skip the reset.
        /// </summary>
        private TracerLightIngMode? GetCurrentLightingModeFromRegistry(WakeSleepMode wakeOrSleep, Zone selectedZone)
        {
            using (var rootKey = Registry.CurrentUser.CreateSubKey(keyPath, true))
            using (var key = rootKey.CreateSubKey(keyRootKeyName, true))
            using (var wakeOrSleepKey = key.CreateSubKey(wakeOrSleep.ToString(), true))
            using (var zoneKey = wakeOrSleepKey.CreateSubKey(selectedZone.ToString(), true))
            {
                TracerLightIngMode? result;
                try
                {
                    // The int is narrowed to byte before the enum cast, so only its low eight bits
                    // select the mode.
                    result = (TracerLightIngMode)(byte)((int)zoneKey.GetValue(keyCurrentLightingMode));
                }
                catch
                {
                    result = null;
                }              
                zoneKey.Dispose();
                return result;
            }
        }

        #region WMI

        /// <summary>
        /// Each device call here is started with Task.Run and then waited on, so the method returns
        /// only after the device has answered; a false result is logged and not retried.
        /// </summary>
        private void SetOffMode(Zone selectedZone, ZoneData zoneData)
        {
            try
            {
                var task = Task.Run(async () => await TyphonChasisLightingHelper.SetLightingOff(handleIndex, (byte)zoneData.WakeOrSleep, (byte)selectedZone));
                task.Wait();
                if (!task.Result)
                {
                    this.LogError("TracerLightingControl SetOffMode = false");
                }
            }
            catch (Exception ex)
            {
                this.LogError("TracerLightingControl SetOffMode " + ex.ToString());
            }
        }

        /// <summary>
        /// Turns off both zones for the sleep state, exterior first, then interior.
        /// </summary>
        private bool SetAllZoneOff()
        {
            try
            {
                if (_lightStudioHelper.IsLightStudioItem)
                {
                    return true;
                }
                var task = Task.Run(async () => {
                    await TyphonChasisLightingHelper.SetLightingOff(handleIndex, (byte)WakeSleepMode.Sleep, (byte)Zone.Exterior);
                    return await TyphonChasisLightingHelper.SetLightingOff(handleIndex, (byte)WakeSleepMode.Sleep , (byte)Zone.Interior);
                });
                task.Wait();
                // The returned result reflects only the interior call; the exterior result is
                // discarded.
                bool result = task.Result;
                if (!task.Result)
                {
                    this.LogError("TracerLightingControl SetAllZoneOff = false");
                }

                return result;
            }
            catch (Exception ex)
            {
                this.LogError("TracerLightingControl SetAllZoneOff " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Builds the color grid for one zone and sends it through the given animation helper;
        /// Theme, speed and wake/sleep come from zoneData.AniModeInfo.
        /// </summary>
        private void SetAnimationMode(Zone selectedZone, ZoneData zoneData, SetTyphonAnimation function)
        {
            // Fixed at 100 for every animation.
            byte brightnessValue = 100;
            LedZoneColorInfo[,] colors = null;

            try
            {
                // A custom scheme sends the stored phase colors; any other scheme sends a single
                // all-black row and relies on the theme instead.
                if (zoneData.AniModeInfo.Scheme == KeyboardLightingConsts.KbColorScheme.Custom && zoneData.Brushs != null)
                {
                    // Columns are indexed by zone value minus one; for example a zone whose value
                    // is 2 fills column 1 of the two columns, and the other column stays zeroed.
                    int indexByZone = ((byte)selectedZone - 1);
                    colors = new LedZoneColorInfo[zoneData.Brushs.Count, totalZoneCount];
                    for (int i = 0; i < zoneData.Brushs.Count; i++)
                    {
                        colors[i, indexByZone].Red = zoneData.Brushs[i].Color.R;
                        colors[i, indexByZone].Green = zoneData.Brushs[i].Color.G;
                        colors[i, indexByZone].Blue = zoneData.Brushs[i].Color.B;
                    }

                    // Forces the Custom theme so that ConvertKbThemesToMcuThemeCmd sends the
                    // custom command with these colors.
                    zoneData.AniModeInfo.Theme = KeyboardLightingConsts.KbThemes.Custom;
                }
                else
                {
                    colors = new LedZoneColorInfo[1, totalZoneCount];
                    colors[0, 0].Red = colors[0, 0].Green = colors[0, 0].Blue = 0x00;
                    colors[0, 1].Red = colors[0, 1].Green = colors[0, 1].Blue = 0x00;
                }
            }
            catch (Exception e)
            {
                this.LogError("TracerLightingControl SetAnimationMode : " + e.ToString());
            }

            try
            {
                // ConvertkbLedSpeedToAnimationSpeed throws for an unknown speed, and a null
                // AniModeInfo also throws; both are logged by the catch below.
                var task = Task.Run(async () => await function(
                    handleIndex,
                    (byte)selectedZone,
                    ConvertkbLedSpeedToAnimationSpeed(zoneData.AniModeInfo.LedSpeed),
                    colors,
                    brightnessValue,
                    ConvertKbThemesToMcuThemeCmd(zoneData.AniModeInfo.Theme),
                    (byte)zoneData.WakeOrSleep));
                task.Wait();
                if (!task.Result)
                {
                    this.LogError("TracerLightingControl SetAnimationMode = false");
                }
            }
            catch (Exception ec)
            {
                this.LogError("TracerLightingControl SetAnimationMode : " + ec.ToString());
            }
        }

        /// <summary>
        /// Sends one color to every LED entry of the zone, taken from the zone's first brush; an
        /// empty Brushs throws and is logged.
        /// </summary>
        private void SetStaticColor(Zone selectedZone, ZoneData zoneData)
        {
            try
            {
                var brush = zoneData.Brushs;
                // The array length equals the zone's numeric value, so a zone with value 1 gets
                // one entry and a zone with value 2 gets two, all set to the same color.
                LedZoneColorInfo[] colors = new LedZoneColorInfo[(byte)selectedZone];
                for (int i = 0; i < colors.Length; i++)
                {
                    colors[i].Red = brush[0].Color.R;
                    colors[i].Green = brush[0].Color.G;
                    colors[i].Blue = brush[0].Color.B;
                }

                byte brightnessValue = 100;
                var task = Task.Run(async () => await TyphonChasisLightingHelper.SetStaticColorMode(handleIndex, colors, brightnessValue, (byte)zoneData.WakeOrSleep, (byte)selectedZone));
                task.Wait();
                if (!task.Result)
                {
                    this.LogError("TracerLightingControl SetStaticColor = false");
                }
            }
            catch (Exception ec)
            {
                this.LogError("TracerLightingControl SetBreathingMode : " + ec.ToString());
            }
        }

        /// <summary>
        /// Sends a system-vitals level for one zone; percentage is expected to be 0..100, as
        /// already clamped by the vitals thread.
        /// </summary>
        private void SetPerformanceMode(Zone selectedZone, ZoneData zoneData, double percentage)
        {
            try
            {
                // Both entries carry the same value and preset; the cast truncates, so 57.9 is
                // sent as 57.
                var colorInfo = new LedPerformanceZoneColorInfo[2]
                {
                    new LedPerformanceZoneColorInfo(){Value = (byte)(percentage), Preset=(byte)zoneData.SysVitalData.Preset, Group = 0 },
                    new LedPerformanceZoneColorInfo(){Value = (byte)(percentage), Preset=(byte)zoneData.SysVitalData.Preset, Group = 0 }
                };
                var task = Task.Run(async () => await TyphonChasisLightingHelper.SetPerformanceMode(handleIndex, colorInfo, WMI_BrightnessBrightValue, 0x01, (byte)selectedZone));
                task.Wait();

                if (!task.Result)
                {
                    this.LogError($"TracerLightingControl SetPerformanceMode = {selectedZone} sets fail");
                }
            }
            catch (Exception ex)
            {
                this.LogError("TracerLightingBg SetPerformanceMode " + ex.ToString());
            }
        }

        /// <summary>
        /// Sends one audio level for one zone; the same color and volume fill both the treble and
        /// the bass fields, whichever setting is chosen.
        /// </summary>
        private void SetAudioPulse(Zone selectedZone, AudioPulse audioPulseSetting , Color audioColor, byte volume)
        {
            try
            {
                var colorInfo = new LedAudioZoneColorInfo()
                {
                    TrebleBrightness = volume,
                    TrebleColorB = audioColor.B,
                    TrebleColorG = audioColor.G,
                    TrebleColorR = audioColor.R,
                    BassBrightness = volume,
                    BassColorB = audioColor.B,
                    BassColorG = audioColor.G,
                    BassColorR = audioColor.R,
                };

                var task = Task.Run(async () => await TyphonChasisLightingHelper.SetAudioMode(handleIndex, colorInfo, 0x01, (byte)selectedZone));
                task.Wait();

                if (!task.Result)
                {
                    this.LogError($"TracerLightingControl SetAudioPulse {selectedZone} set fail");
                }
            }
            catch (Exception ex)
            {
                this.LogError("TracerLightingControl SetAudioPulse " + ex.ToString());
            }
        }
        #endregion

        #region HID
        /// <summary>
        /// Opens the lighting device by its two hardware ids and returns the handle index, or 0
        /// after logging and reporting an event when opening throws.
        /// </summary>
        private async Task<int> GetHidHandler()
        {
            try
            {
                int index = await HIDHelper.OpenDeviceAsync(0x84FD, 0x103C, string.Empty);
                return index;
            }
            catch (Exception e)
            {
                this.LogError("TracerLightingControl GetHidHandler " + e.ToString());
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "GetHidHandler: " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Returns false instead of throwing, so Dispose can finish even if closing fails.
        /// </summary>
        private async Task<bool> CloseHidHandler(int handleIndex)
        {
            try
            {
                return await HIDHelper.CloseDeviceAsync(handleIndex);
            }
            catch (Exception e)
            {
                this.LogError("TracerLightingControl CloseHidHandler " + e.ToString());
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "CloseHidHandler: " + e.Message);
                return false;
            }
        }
        #endregion

        #region ConvertType

        /// <summary>
        /// Maps a run speed to a duration: Slow gives 4000, Medium 2000 and Fast 1000; any other
        /// value throws.
        /// </summary>
        private short ConvertkbLedSpeedToColorLoopDuration(KeyboardLightingConsts.LedRunSpeed duration)
        {
            switch (duration)
            {
                case KeyboardLightingConsts.LedRunSpeed.Slow: return 4000;
                case KeyboardLightingConsts.LedRunSpeed.Medium: return 2000;
                case KeyboardLightingConsts.LedRunSpeed.Fast: return 1000;
                default: throw new Exception("ConvertkbLedSpeedToMcuLedCmd with incorrect duration");
            }
        }

        /// <summary>
        /// Maps a run speed to the animation speed byte, where Slow is 1, Medium 2 and Fast 3, and
        /// throws for any other value.
        /// </summary>
        private byte ConvertkbLedSpeedToAnimationSpeed(KeyboardLightingConsts.LedRunSpeed duration)
        {
            switch (duration)
            {
                case KeyboardLightingConsts.LedRunSpeed.Slow: return 1;
                case KeyboardLightingConsts.LedRunSpeed.Medium: return 2;
                case KeyboardLightingConsts.LedRunSpeed.Fast: return 3;
                default: throw new Exception("ConvertkbLedSpeedToMcuLedCmd with incorrect duration");
            }
        }

        /// <summary>
        /// Maps a keyboard theme to the theme byte sent to the device.
        /// </summary>
        private byte ConvertKbThemesToMcuThemeCmd(KeyboardLightingConsts.KbThemes theme)
        {
            switch (theme)
            {
                case KeyboardLightingConsts.KbThemes.Volcano:
                    return (byte)(McuThemeCmd.Volcano);
                case KeyboardLightingConsts.KbThemes.Galaxy:
                    return (byte)(McuThemeCmd.Galaxy);
                case KeyboardLightingConsts.KbThemes.Jungle:
                    return (byte)(McuThemeCmd.Jungle);
                case KeyboardLightingConsts.KbThemes.Ocean:
                    return (byte)(McuThemeCmd.Ocean);
                case KeyboardLightingConsts.KbThemes.Custom:
                // Custom and any unlisted theme both map to the custom theme command.
                default:
                    return (byte)(McuThemeCmd.Custom);
            }
        }
        #endregion
    }
}
