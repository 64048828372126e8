/*
 * Drives the chassis lighting controller over HID, using settings stored for each lighting zone.
 * ResetLighting is the central path. Profile changes, shared Light Studio config changes and
 * SetAllZoneOffButLogo all trigger it. It stops any running workers, loads zone settings through
 * GetLightingZoneData (base defaults overlaid with stored values), and sends static, off or
 * animation commands zone by zone on the main handle. Audio-pulse and system-vitals zones are
 * collected instead and handed to two background workers; each opens its own device handle and
 * refreshes its zones in a loop until the matching Stop method sets its static reset event.
 * Initialize must run first, because ResetLighting and the audio worker use the helper and monitor
 * it creates.
 */
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.LightStudio;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using TyphonChasisLightingSDK;
using McuThemeCmd = IXVEVO.Omen.Core.Model.DataStructure.Enums.Lighting.McuChassis.McuThemeCmd;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

namespace IXVEVO.Omen.Background.OrisaLightingBg
{
    public class OrisaLightingControl : SettingDataModel
    {
        /// <summary>
        /// Number of entries in every per-zone colour array sent to the device. It is also the
        /// column count of the custom-colour grid in animation mode.
        /// </summary>
        private const int TotalZoneCount = 4;
        /// <summary>
        /// Static, so all instances share it. StopSystemVitalsThread sets it to end the vitals
        /// worker's one-second wait loop, and the worker resets it when it starts.
        /// </summary>
        private static ManualResetEvent systemVitalsManualResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// Same role for the audio-pulse worker, whose loop polls it every 200 ms.
        /// </summary>
        private static ManualResetEvent audioPulseManualResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// Profile storage named "OrisaLighting". GetLightingZoneData reads values from it keyed by
        /// zone name, and by zone name combined with effect name.
        /// </summary>
        private IStorage storage = ProfileService.ProfileFactory.CreateProfileStorage("OrisaLighting", null);
        /// <summary>
        /// Main device handle, set by OpenHandle and used by ResetLighting, CloseHandle and
        /// Dispose. The workers never use it; they keep their own handles.
        /// </summary>
        private int handleIndex;
        private Thread systemVitalsThread;
        private AudioMonitor audioMonitor;
        private Thread audioPulseThread;
        /// <summary>
        /// Latest GPU and CPU readings. ReceiveMsg_PerformanceMonitor writes them and the vitals
        /// worker reads them each second; static, so every instance sees the same values.
        /// </summary>
        private static PerformanceMonitorData_Simple _gpu_Perf_Data = default(PerformanceMonitorData_Simple);
        private static PerformanceMonitorData_Simple _cpu_Perf_Data = default(PerformanceMonitorData_Simple);
        /// <summary>
        /// Turns stored colour strings into SolidColorBrush values when zone settings are loaded.
        /// </summary>
        private BrushConverter conv = new BrushConverter();
        /// <summary>
        /// Created in Initialize. Its IsLightStudioItem flag decides whether this class programs
        /// the lights or leaves them to Light Studio.
        /// </summary>
        private LightStudioHelper _lightStudioHelper;
        public OrisaLightingControl()
        {

        }
        /// <summary>
        /// Key under which the performance-monitor callback is registered by the vitals worker and
        /// later dismissed by StopSystemVitalsThread.
        /// </summary>
        private const string PERFMONITORID = "OrisaLightingControl";
        /// <summary>
        /// Gets the audio monitor instance, subscribes to profile changes and creates the Light
        /// Studio helper with SharedConfigsChangedHandler as its change callback. Any exception is
        /// logged and reported as an event rather than rethrown, so fields set after the failing
        /// step stay null.
        /// </summary>
        public void Initialize()
        {
            try
            {
                audioMonitor = AudioMonitor.Instance();

                ProfileService.ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);

                _lightStudioHelper = new LightStudioHelper("Orisa", SharedConfigsChangedHandler);
            }
            catch (Exception ex)
            {
                this.LogError($"OrisaLightingControl Initialize {ex.ToString()}", "Initialize");
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "Initialize lighting control: " + ex.Message);
            }
        }
        /// <summary>
        /// Opens the device and stores the result in handleIndex; only a positive handle counts as
        /// success. If the call throws, false is returned and handleIndex keeps its previous value.
        /// </summary>
        public async Task<bool> OpenHandle()
        {
            try
            {
                handleIndex = await HIDHelper.OpenDeviceAsync(34045, 4156, string.Empty);
                if (handleIndex > 0)
                {
                    return true;
                }
                else
                {
                    this.LogWarn($"OrisaLightingControl GetHidHandler Fail");
                }
            }
            catch (Exception ex)
            {
                this.LogError($"OrisaLightingControl GetHidHandler {ex.ToString()}", "OpenHandle");
            }
            return false;
        }
        /// <summary>
        /// Closes whatever handleIndex currently holds and returns the close result, or false when
        /// the call throws. The field itself is left unchanged.
        /// </summary>
        public async Task<bool> CloseHandle()
        {
            try
            {
                return await HIDHelper.CloseDeviceAsync(handleIndex);
            }
            catch (Exception ex)
            {
                this.LogError($"OrisaLightingControl CloseHandle {ex.ToString()}", "CloseHandle");
            }
            return false;
        }
        /// <summary>
        /// Opens a separate handle for a worker. Unlike OpenHandle it does not touch handleIndex
        /// and returns the raw value, so callers must check for a positive number themselves; 0 is
        /// returned when the call throws.
        /// </summary>
        private async Task<int> OpenWorkerHandle()
        {
            try
            {
                int workerHandle = await HIDHelper.OpenDeviceAsync(34045, 4156, string.Empty);
                if (workerHandle <= 0)
                {
                    this.LogWarn($"OrisaLightingControl GetHidHandler Fail");
                }
                return workerHandle;
            }
            catch (Exception ex)
            {
                this.LogError($"OrisaLightingControl GetHidHandler {ex.ToString()}", "OpenWorkerHandle");
            }
            return 0;
        }

        /// <summary>
        /// When the current item is not a Light Studio item, the stored settings are reapplied on
        /// the thread pool. Otherwise only the two workers are stopped, so Light Studio's lighting
        /// is not overwritten by the audio or vitals loops.
        /// </summary>
        private void SharedConfigsChangedHandler()
        {
            if (!_lightStudioHelper.IsLightStudioItem)
            {
                Task.Run(() =>
                {
                    ResetLighting();
                });
            }
            else
            {
                StopSystemVitalsThread();
                StopAudioPulseThread();
            }
        }
        /// <summary>
        /// Returns at once; ResetLighting then runs on the thread pool.
        /// </summary>
        private void OnProfileChanged()
        {
            Task.Run(() =>
            {
                ResetLighting();
            });
        }

        /// <summary>
        /// async void, so callers get no task to await and see no exception from it. The order
        /// matters: the old handle is closed and both workers are stopped before settings are read,
        /// so no worker loop keeps writing to zones that are about to be reprogrammed.
        /// </summary>
        public async void ResetLighting(bool onlyLogoLightsOn = false)
        {
            await CloseHandle();
            StopSystemVitalsThread();
            StopAudioPulseThread();

            // Light Studio owns the lights here, so the handle stays closed and no worker is
            // restarted.
            if (_lightStudioHelper.IsLightStudioItem)
            {
                return;
            }

            // Zones with continuously updated effects are collected here and passed to worker
            // threads after the loop.
            var audioPulseLists = new List<Tuple<LightingZoneData, LightingAnimationData>>();
            var systemVitalLists = new List<Tuple<LightingZoneData, LightingAnimationData>>();
            var lightingZoneDatas = this.GetLightingZoneData();
            await OpenHandle();
            foreach (var lightingZoneData in lightingZoneDatas)
            {
                bool setResult = false;
                try
                {
                    // Zones the hardware reports as unsupported are skipped before any command is
                    // sent; other zones, such as Logo, always go through. Here `continue` moves to
                    // the next zone of the foreach, so no failure warning is logged for a skipped
                    // zone.
                    switch (lightingZoneData.Zone)
                    {
                        case LightingZone.InternalBar:
                            if (!OrisaLightingHelper.IsSupportInternalLightBar)
                            {
                                continue;
                            }
                            break;
                        case LightingZone.FrontFan:
                            if (!OrisaLightingHelper.IsSupportFrontFan)
                            {
                                continue;
                            }
                            break;
                        case LightingZone.CpuFan:
                            if (!OrisaLightingHelper.IsSupportCPUFan)
                            {
                                continue;
                            }
                            break;
                        case LightingZone.LiquidCooler:
                            if (!OrisaLightingHelper.IsSupportLiquidCooler)
                            {
                                continue;
                            }
                            break;
                    }

                    var zoneIndex = GetZoneIndexCmd(lightingZoneData.Zone);
                    // Every zone is switched off first, so each mode below starts from dark and
                    // zones skipped by the logo-only path stay off.
                    await TyphonChasisLightingHelper.SetLightingOff(handleIndex, (byte)1, zoneIndex, (byte)0);

                    // With onlyLogoLightsOn, non-logo zones stop here after being switched off,
                    // and the continue also skips the failure warning.
                    if (onlyLogoLightsOn && lightingZoneData.Zone != LightingZone.Logo)
                    {
                        continue;
                    }

                    switch (lightingZoneData.Mode)
                    {
                        case LightingMode.Static:
                            {
                                // The array length is the zone command value, not TotalZoneCount.
                                // For example, a command of 3 yields three entries, each filled
                                // with the same RGB from the zone's static colour.
                                var zoneColorList = new TyphonChasisLightingSDK.LedZoneColorInfo[zoneIndex];
                                for (int i = 0; i < zoneColorList.Length; i++)
                                {
                                    zoneColorList[i].Red = lightingZoneData.Color.Color.R;
                                    zoneColorList[i].Green = lightingZoneData.Color.Color.G;
                                    zoneColorList[i].Blue = lightingZoneData.Color.Color.B;
                                }
                                setResult = await TyphonChasisLightingHelper.SetStaticColorMode(
                                        handleIndex,
                                        zoneColorList,
                                        (byte)lightingZoneData.Brightness,
                                        (byte)1,
                                        zoneIndex,
                                        (byte)0);
                                break;
                            }
                        case LightingMode.Animation:
                            {
                                LightingAnimationData lightingAnimationData;
                                // A stored effect, added in GetLightingZoneData, takes priority.
                                // Otherwise the default entry with the same effect id is used.
                                if (lightingZoneData.EffectList.ContainsKey(lightingZoneData.Effect))
                                {
                                    lightingAnimationData = lightingZoneData.EffectList[lightingZoneData.Effect];
                                }
                                else
                                {
                                    lightingAnimationData = lightingZoneData.DefaultEffectList[lightingZoneData.Effect];
                                }
                                // The theme is converted by name, so every CommonAnimationTheme
                                // name reaching this line must also exist in McuThemeCmd.
                                // Enum.Parse throws otherwise, and the catch below logs the error
                                // for this zone.
                                var mcuThemeCmd = (McuThemeCmd)Enum.Parse(typeof(McuThemeCmd), lightingAnimationData.Theme.ToString());
                                // Speed is shifted by one for the device; for example, a speed
                                // whose enum value is 0 is sent as 1.
                                var speedCmd = (byte)((byte)(lightingAnimationData.Speed + 1));

                                TyphonChasisLightingSDK.LedZoneColorInfo[,] colorArray = null;
                                // Custom colours go into a grid with one row per colour and
                                // TotalZoneCount columns, but only this zone's column (command
                                // minus one) is filled. For example, command 2 with three colours
                                // fills column 1 of a 3 by 4 grid and leaves the other entries
                                // zero.
                                if (lightingAnimationData.Theme == CommonAnimationTheme.Custom && lightingAnimationData.CustomColors != null)
                                {
                                    var zoneColumnNumber = zoneIndex - 1;
                                    colorArray = new TyphonChasisLightingSDK.LedZoneColorInfo[lightingAnimationData.CustomColors.Count, TotalZoneCount];
                                    for (var index = 0; index < lightingAnimationData.CustomColors.Count; index++)
                                    {
                                        colorArray[index, zoneColumnNumber].Red = lightingAnimationData.CustomColors[index].Color.R;
                                        colorArray[index, zoneColumnNumber].Green = lightingAnimationData.CustomColors[index].Color.G;
                                        colorArray[index, zoneColumnNumber].Blue = lightingAnimationData.CustomColors[index].Color.B;
                                    }
                                }
                                else
                                {
                                    // Non-custom themes still pass a grid: a single default row of
                                    // TotalZoneCount entries.
                                    colorArray = new TyphonChasisLightingSDK.LedZoneColorInfo[1, TotalZoneCount];
                                }
                                // The stored int effect is read as AnimationEffect; a value
                                // matching none of these cases sends nothing.
                                switch ((AnimationEffect)lightingZoneData.Effect)
                                {
                                    case AnimationEffect.Breathing:
                                        setResult = await TyphonChasisLightingHelper.SetAnimationBreathingMode(
                                                                                handleIndex,
                                                                                zoneIndex,
                                                                                speedCmd,
                                                                                colorArray,
                                                                                (byte)lightingZoneData.Brightness,
                                                                                (byte)mcuThemeCmd,
                                                                                (byte)1,
                                                                                (byte)0);
                                        break;
                                    case AnimationEffect.ColorCycle:
                                        setResult = await TyphonChasisLightingHelper.SetAnimationColorCycleMode(
                                                                                handleIndex,
                                                                                zoneIndex,
                                                                                speedCmd,
                                                                                colorArray,
                                                                                (byte)lightingZoneData.Brightness,
                                                                                (byte)mcuThemeCmd,
                                                                                (byte)1,
                                                                                (byte)0);
                                        break;
                                    case AnimationEffect.Blinking:
                                        setResult = await TyphonChasisLightingHelper.SetAnimationBlinkingMode(
                                                                                handleIndex,
                                                                                zoneIndex,
                                                                                speedCmd,
                                                                                colorArray,
                                                                                (byte)lightingZoneData.Brightness,
                                                                                (byte)mcuThemeCmd,
                                                                                (byte)1,
                                                                                (byte)0);
                                        break;
                                    case AnimationEffect.AudioPulse:
                                        // Audio pulse and system vitals need repeated updates, so
                                        // they are only recorded here. The workers started after
                                        // the loop program them.
                                        audioPulseLists.Add(Tuple.Create(lightingZoneData, lightingAnimationData));
                                        break;
                                    case AnimationEffect.SystemVitals:
                                        systemVitalLists.Add(Tuple.Create(lightingZoneData, lightingAnimationData));
                                        break;
                                }
                                break;
                            }
                        // Off repeats the off command already sent above, and its result decides
                        // whether the warning below is logged.
                        case LightingMode.Off:
                            setResult = await TyphonChasisLightingHelper.SetLightingOff(
                                    handleIndex,
                                    (byte)1,
                                    zoneIndex,
                                    (byte)0);
                            break;
                        // Unknown modes send nothing and leave the zone off from the earlier
                        // command.
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    this.LogError($"OrisaLightingControl ResetLighting(Zone: {lightingZoneData.Zone}, Mode: {lightingZoneData.Mode}): {ex.ToString()}", "ResetLighting");
                }

                // A false result produces a warning naming the zone and mode. This covers a failed
                // device call, an exception, or a case that sends no command.
                if (!setResult)
                {
                    this.LogWarn($"OrisaLightingControl ResetLighting Fail !!!! (Zone: {lightingZoneData.Zone}, Mode: {lightingZoneData.Mode})", "ResetLighting");
                }
            }
            // The handle is closed before the workers start; each worker reopens the device and
            // keeps the result in its own local handle.
            await CloseHandle();

            // Each worker starts only when at least one zone needs it, and receives every such
            // zone as one list.
            if (audioPulseLists.Count != 0)
            {
                ResetAudioPulseForMultiZone(audioPulseLists);
            }
            if (systemVitalLists.Count != 0)
            {
                ResetSystemVitalForMultiZone(systemVitalLists);
            }
        }
        /// <summary>
        /// Fire-and-forget: because ResetLighting is async void, this returns before the device has
        /// been updated.
        /// </summary>
        public void SetAllZoneOffButLogo()
        {
            ResetLighting(true);
        }
        /// <summary>
        /// Maps a zone to its device zone command by adding one to its enum value. LiquidCooler is
        /// sent as CpuFan, so both share a command; for example, a zone with value 2 becomes 3.
        /// </summary>
        private byte GetZoneIndexCmd(LightingZone zone)
        {
            return (byte)(((zone == LightingZone.LiquidCooler ? LightingZone.CpuFan : zone) + 1));
        }
        /// <summary>
        /// Colours are picked before the thread starts, one per entry and in zoneData order, so
        /// colors[i] pairs with zoneData[i]. A zone without custom colours falls back to white and
        /// logs a warning.
        /// </summary>
        private void ResetAudioPulseForMultiZone(List<Tuple<LightingZoneData, LightingAnimationData>> zoneData)
        {
            var colors = new List<Color>();
            foreach (var tuple in zoneData)
            {
                if (tuple.Item2.CustomColors == null || tuple.Item2.CustomColors.Count == 0)
                {
                    colors.Add(Colors.White);
                    this.LogWarn($"OrisaLightingControl SetAudioPulse color is null, zone: {tuple.Item1.Zone.ToString()}", "ResetAudioPulseForMultiZone");
                }
                else
                {
                    colors.Add(tuple.Item2.CustomColors[0].Color);
                }
            }

            // The delegate is an async lambda, so the thread runs only until the first await that
            // has not completed; the rest may continue on the thread pool. That is why the loop is
            // ended by the reset event rather than by the thread.
            audioPulseThread = new Thread(async () =>
            {
                // Reset first, so a Set left over from an earlier stop does not end this loop at
                // once. Audio sampling is then turned on before the handle is opened.
                audioPulseManualResetEvent.Reset();
                audioMonitor.SetAudioMonitor(true);
                var audioHandle = await OpenWorkerHandle();
                // WaitOne returns false on each 200 ms timeout, so the zones are refreshed about
                // five times a second until the event is set.
                while (!audioPulseManualResetEvent.WaitOne(TimeSpan.FromMilliseconds(200)))
                {
                    try
                    {
                        for (var i = 0; i < zoneData.Count; i++)
                        {
                            var item = zoneData[i];
                            double value = 0;
                            // Modes other than Bass and Treble leave the level at 0.
                            switch (item.Item2.AudioPulseMode)
                            {
                                case AudioPulse.Bass:
                                    value = audioMonitor.LowValue;
                                    break;
                                case AudioPulse.Treble:
                                    value = audioMonitor.HighValue;
                                    break;
                            }

                            var audioPulseColor = colors[i];
                            // All TotalZoneCount entries carry the same level and colour, and the
                            // cast to byte drops the fraction; for example, 37.8 becomes 37.
                            var lightArray = new LedAudioZoneColorInfoV2[TotalZoneCount];
                            for (var index = 0; index < lightArray.Length; index++)
                            {
                                var ledAudioZoneColorInfoV2 = new LedAudioZoneColorInfoV2
                                {
                                    Volume = (byte)value,
                                    ColorR = audioPulseColor.R,
                                    ColorG = audioPulseColor.G,
                                    ColorB = audioPulseColor.B
                                };
                                lightArray[index] = ledAudioZoneColorInfoV2;
                            }
                            var zoneIndex = GetZoneIndexCmd(item.Item1.Zone);
                            // Each zone is sent on the worker's own handle, with that zone's
                            // command and brightness.
                            var setResult = await TyphonChasisLightingHelper.SetAudioMode(
                                                        audioHandle,
                                                        lightArray,
                                                        (byte)1,
                                                        zoneIndex,
                                                        (byte)item.Item1.Brightness,
                                                        (byte)0);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.LogError($"OrisaLightingControl ResetAudioPulse {ex.ToString()}", "ResetAudioPulseForMultiZone");
                        // An exception ends the loop for all zones rather than retrying, and the
                        // handle is then closed below.
                        break;
                    }
                }
                // Only a positive handle was opened, so only that one is closed.
                if (audioHandle > 0)
                {
                    await CloseHidHandler(audioHandle);
                }
            });
            audioPulseThread.IsBackground = true;
            audioPulseThread.Priority = ThreadPriority.Lowest;
            audioPulseThread.Start();
        }
        private void ResetSystemVitalForMultiZone(List<Tuple<LightingZoneData, LightingAnimationData>> zoneData)
        {
            // Same pattern as the audio worker, but refreshed once a second. The performance
            // callback is registered inside the worker so readings start arriving as the loop
            // begins; StopSystemVitalsThread removes it.
            systemVitalsThread = new Thread(async () =>
            {
                SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(PERFMONITORID, ReceiveMsg_PerformanceMonitor);
                systemVitalsManualResetEvent.Reset();
                var vitalsHandle = await OpenWorkerHandle();
                while (!systemVitalsManualResetEvent.WaitOne(TimeSpan.FromSeconds(1)))
                {
                    try
                    {
                        foreach (var item in zoneData)
                        {
                            double value = 0;
                            // Each zone uses one reading; unmatched modes give 0.
                            switch (item.Item2.SystemVitalsMode)
                            {
                                case SystemVitals.CpuUtilization:
                                    value = _cpu_Perf_Data.UsageInt;
                                    break;
                                case SystemVitals.GpuUtilization:
                                    value = _gpu_Perf_Data.UsageInt;
                                    break;
                                case SystemVitals.CPUTemperature:
                                    value = _cpu_Perf_Data.TemperatureInt;
                                    break;
                                case SystemVitals.GPUTemperature:
                                    value = _gpu_Perf_Data.TemperatureInt;
                                    break;
                            }

                            // Clamped to 0..100 before the byte cast; for example, a temperature
                            // of 105 is sent as 100 and a negative value as 0.
                            if (value > 100)
                            {
                                value = 100;
                            }
                            else if (value < 0)
                            {
                                value = 0;
                            }

                            var zoneIndex = GetZoneIndexCmd(item.Item1.Zone);

                            // All entries get the same clamped value and the zone's preset, with
                            // group 0.
                            var lightArray = new LedPerformanceZoneColorInfo[TotalZoneCount];
                            for (int i = 0; i < lightArray.Length; i++)
                            {
                                var zoneVitalInfo = new LedPerformanceZoneColorInfo()
                                {
                                    Value = (byte)value,
                                    Preset = (byte)item.Item2.SystemVitalsPresetMode,
                                    Group = 0
                                };
                                lightArray[i] = zoneVitalInfo;
                            }

                            var setResult = await TyphonChasisLightingHelper.SetPerformanceMode(
                                            vitalsHandle,
                                            lightArray,
                                            (byte)item.Item1.Brightness,
                                            (byte)1,
                                            zoneIndex,
                                            (byte)0);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.LogError($"OrisaLightingControl ResetSystemVital {ex.ToString()}", "ResetSystemVitalForMultiZone");
                        // An exception ends the loop for every zone, after which the vitals handle
                        // is closed.
                        break;
                    }
                }
                if (vitalsHandle > 0)
                {
                    await CloseHidHandler(vitalsHandle);
                }
            });
            systemVitalsThread.IsBackground = true;
            systemVitalsThread.Priority = ThreadPriority.Lowest;
            systemVitalsThread.Start();
        }
        /// <summary>
        /// Setting the event is what ends the loop. Abort is attempted too, and on runtimes where
        /// Thread.Abort throws PlatformNotSupportedException that exception is ignored. The field
        /// is cleared and the callback dismissed, so a second call returns at once.
        /// </summary>
        public void StopSystemVitalsThread()
        {
            if (systemVitalsThread == null)
            {
                return;
            }
            systemVitalsManualResetEvent.Set();
            try
            {
                systemVitalsThread.Abort();
            }
            catch (PlatformNotSupportedException)
            {
            }
            systemVitalsThread = null;

            SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(PERFMONITORID);
        }
        /// <summary>
        /// Called by SystemVitalsInfoUtility with a message whose SendParameter holds JSON.
        /// FuncType 0 updates the GPU reading, 1 updates the CPU reading, and other types are
        /// ignored; the cast throws if obj is not a PerseusRevMsg.
        /// </summary>
        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            PerseusRevMsg jsonmsg = (PerseusRevMsg)obj;
            if (jsonmsg.FuncType == 0)
            {
                PerformanceMonitorData_Simple stru = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(jsonmsg.SendParameter as string);
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, stru);
            }
            else if (jsonmsg.FuncType == 1)
            {
                PerformanceMonitorData_Simple stru = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(jsonmsg.SendParameter as string);
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, stru);
            }
        }


        /// <summary>
        /// Same stop sequence as the vitals worker, then audio sampling is switched off. Nothing
        /// happens if no worker was started.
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
        /// async void, so the caller cannot wait for the main handle to close. The workers are
        /// signalled first, so their loops end and close their own handles.
        /// </summary>
        public async void Dispose()
        {
            StopSystemVitalsThread();
            StopAudioPulseThread();
            audioMonitor.Dispose();
            if (handleIndex > 0)
            {
                await CloseHidHandler(handleIndex);
            }
        }

        /// <summary>
        /// The parameter shadows the field, so this closes exactly the handle passed in. Failures
        /// are logged and reported, and false is returned.
        /// </summary>
        private async Task<bool> CloseHidHandler(int handleIndex)
        {
            try
            {
                return await HIDHelper.CloseDeviceAsync(handleIndex);
            }
            catch (Exception ex)
            {
                this.LogError($"OrisaLightingControl CloseHidHandler {ex.ToString()}", "CloseHidHandler");
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "CloseHidHandler: " + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// Starts from the base defaults and overlays each value found under the zone's name,
        /// keeping the default wherever storage has none.
        /// </summary>
        public override List<LightingZoneData> GetLightingZoneData()
        {
            var lightingZoneData = base.GetLightingZoneData();
            foreach (var data in lightingZoneData)
            {
                string zone = data.Zone.ToString();
                // Values come back as boxed objects and are unboxed to their enum or int types
                // here.
                object mode = storage.GetValue(zone, "Mode");
                if (mode != null)
                {
                    data.Mode = (LightingMode)mode;
                }

                object brightness = storage.GetValue(zone, "Brightness");
                if (brightness != null)
                {
                    data.Brightness = (LEDBrightnessLevel)brightness;
                }
                object staticColor = storage.GetValue(zone, "StaticColor");
                if (staticColor != null)
                {
                    // The colour is stored as a string that BrushConverter can parse.
                    data.Color = (SolidColorBrush)conv.ConvertFromString(staticColor as string);
                }
                object effect = storage.GetValue(zone, "Effect");
                if (effect != null)
                {
                    data.Effect = (int)effect;
                }

                // Each subkey under the zone names an effect; Enum.Parse throws for a name that is
                // not an AnimationEffect member.
                foreach (var effectName in storage.GetSubKeyNames(zone))
                {
                    var effectEnum = (AnimationEffect)Enum.Parse(typeof(AnimationEffect), effectName);

                    // The default entry is cloned so that stored values do not alter
                    // DefaultEffectList itself.
                    var tmp = data.DefaultEffectList[(int)effectEnum].Clone();

                    // Effect values live under a path-style key: the zone name, the platform path
                    // separator, then the effect name.
                    string effectNameKey = Path.Combine(zone, effectName);
                    switch (effectEnum)
                    {
                        case AnimationEffect.Breathing:
                        case AnimationEffect.ColorCycle:
                        case AnimationEffect.Blinking:
                            // These values are unboxed without null checks, so each one must be
                            // stored under the effect key.
                            object schemeThemeValue = storage.GetValue(effectNameKey, "SchemeTheme");
                            tmp.SchemeTheme = (CommonAnimationTheme)schemeThemeValue;
                            object themeValue = storage.GetValue(effectNameKey, "Theme");
                            tmp.Theme = (CommonAnimationTheme)themeValue;
                            object speedValue = storage.GetValue(effectNameKey, "Speed");
                            tmp.Speed = (LedRunSpeed)speedValue;
                            break;
                        case AnimationEffect.AudioPulse:
                            object audioPulseModeValue = storage.GetValue(effectNameKey, "AudioPulseMode");
                            tmp.AudioPulseMode = (AudioPulse)audioPulseModeValue;
                            break;
                        case AnimationEffect.SystemVitals:
                            object systemVitalsModeValue = storage.GetValue(effectNameKey, "SystemVitalsMode");
                            tmp.SystemVitalsMode = (SystemVitals)systemVitalsModeValue;
                            object systemVitalsPresetValue = storage.GetValue(effectNameKey, "SystemVitalsPresetMode");
                            tmp.SystemVitalsPresetMode = (SystemVitalsPreset)systemVitalsPresetValue;
                            break;
                    }
                    // Custom colours are optional and stored as a JSON list of brushes.
                    if (storage.IsExist(effectNameKey, "CustomColors"))
                    {
                        object customColors = storage.GetValue(effectNameKey, "CustomColors");
                        tmp.CustomColors = JsonConvert.DeserializeObject<List<SolidColorBrush>>(customColors as string);
                    }
                    // Added under the clone's Effect id, which ResetLighting looks up in
                    // EffectList before falling back to the defaults.
                    data.EffectList.Add(tmp.Effect, tmp);
                }
            }

            return lightingZoneData;
        }
    }
}
