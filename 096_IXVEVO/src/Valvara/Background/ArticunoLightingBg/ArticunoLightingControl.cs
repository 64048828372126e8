/*
 * Drives a chassis lighting device over HID, reading per-zone lighting settings from profile
 * storage and running background loops for the audio-pulse and system-vitals effects. Initialize
 * subscribes to profile changes and creates a LightStudioHelper, whose shared-config callback
 * either resets lighting or stops both loops. Each loop opens the HID handle, re-sends zone
 * commands on a timer until its static reset event is set, and then closes the handle. The vitals
 * loop reads CPU and GPU figures that ReceiveMsg_PerformanceMonitor copies into static fields from
 * pipe messages. GetLightingZoneData layers stored values over the base defaults, optionally
 * reshaped for sleep mode.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.LightStudio;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.Lighting.McuChassis;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using TyphonChasisLightingSDK;

namespace IXVEVO.Omen.Background.ArticunoLightingBg;
public partial class ArticunoLightingControl : SettingDataModel
{
    #region Fields
    /// <summary>
    /// Number of entries in each per-zone color array sent to the device; every entry is filled
    /// with the same values.
    /// </summary>
    private const int TotalZoneCount = 7;
    /// <summary>
    /// Key under which the vitals callback is registered and later dismissed, so both calls must
    /// use this same string.
    /// </summary>
    private const string PERFMONITORID = "ArticunoLightingBg";
    /// <summary>
    /// HID handle from OpenHandle; a value above zero is treated as open, and both loops and
    /// Dispose share this one field.
    /// </summary>
    private int handleIndex;
    private AudioMonitor audioMonitor;
    private Thread systemVitalsThread;
    private Thread audioPulseThread;
    /// <summary>
    /// Static, so every instance shares it; Set ends the vitals loop at its next wait, and Reset
    /// runs at the loop's start.
    /// </summary>
    private static ManualResetEvent systemVitalsManualResetEvent = new ManualResetEvent(initialState: false);
    /// <summary>
    /// Static like the vitals event; the audio loop checks it every 200 ms and stops once it is
    /// set.
    /// </summary>
    private static ManualResetEvent audioPulseManualResetEvent = new ManualResetEvent(initialState: false);
    /// <summary>
    /// Profile storage scoped to "ArticunoLighting"; GetLightingZoneData reads keys from it under
    /// paths such as "Wake\Logo".
    /// </summary>
    public readonly IStorage Storage = ProfileService.ProfileFactory.CreateProfileStorage("ArticunoLighting", null);
    private LightStudioHelper _lightStudioHelper;
    /// <summary>
    /// Parses stored "StaticColor" strings back into brushes.
    /// </summary>
    private readonly BrushConverter bConv = new BrushConverter();
    #endregion
    #region Static 字段

    /// <summary>
    /// Latest GPU figures, written by ReceiveMsg_PerformanceMonitor and read by the vitals loop;
    /// default until the first message arrives.
    /// </summary>
    private static PerformanceMonitorData_Simple _gpu_Perf_Data = default(PerformanceMonitorData_Simple);
    /// <summary>
    /// Latest CPU figures, filled the same way as the GPU field from messages whose FuncType is 1.
    /// </summary>
    private static PerformanceMonitorData_Simple _cpu_Perf_Data = default(PerformanceMonitorData_Simple);
    #endregion
    public ArticunoLightingControl()
    {
    }
    /// <summary>
    /// Must run before ControlDeviceLighting or any config callback, since those use the helper
    /// created here; failures are logged and reported as an event, not rethrown.
    /// </summary>
    public void Initialize()
    {
        try
        {
            audioMonitor = AudioMonitor.Instance();
            ProfileService.ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            // Chassis-lighting devices use the fixed "ArticunoBarebone" name; other devices ask
            // OmenDeviceTypeHelper for their type string.
            var deviceType = DeviceModel.IsArticunoChassisLighting ? "ArticunoBarebone" : OmenDeviceTypeHelper.GetOmenDeviceTypeString();
            _lightStudioHelper = new LightStudioHelper(deviceType, SharedConfigsChangedHandler);
        }
        catch (Exception ex)
        {
            this.LogError($"ArticunoLightingControl Initialize {ex}");
            VSAppCenterLogger.Instance?.SendEvent("RpcCallEvent", "Initialize lighting control: " + ex.Message);
        }
    }
    /// <summary>
    /// Drops the device from the light-studio helper if it is currently an item there; otherwise
    /// nothing happens.
    /// </summary>
    public void ControlDeviceLighting()
    {
        if (_lightStudioHelper.IsLightStudioItem)
        {
            _lightStudioHelper.RemoveLightStudioItem();
            this.LogInfo("ArticunoLightingControl: Device remove from OLS due to easter egg");
        }
    }
    /// <summary>
    /// Called by the helper when shared configs change. If the device is not a light-studio item,
    /// this class reapplies its own lighting in the background; if it is, both effect loops are
    /// stopped.
    /// </summary>
    private void SharedConfigsChangedHandler()
    {
        if (!_lightStudioHelper.IsLightStudioItem)
        {
            Task.Run(() => ResetLighting());
            return;
        }
        StopSystemVitalsThread();
        StopAudioPulseThread();
    }

    /// <summary>
    /// Runs on the thread pool so the profile event returns at once: it reapplies lighting with the
    /// default arguments, waits 200 ms, then reapplies it for sleep mode with onlyLogoLightsOn
    /// false.
    /// </summary>
    private void OnProfileChanged()
    {
        Task.Run(async () =>
        {
            await ResetLighting();
            await Task.Delay(200);
            await ResetLighting(onlyLogoLightsOn: false, WakeSleepMode.Sleep);
        });
    }
    public async Task SetAllZoneOffButLogo()
    {
        await ResetLighting(onlyLogoLightsOn: true);
    }
    /// <summary>
    /// Maps a zone to its device index by adding one, e.g. a zone whose enum value is 2 gives
    /// command byte 3.
    /// </summary>
    private byte GetZoneIndexCmd(LightingZone zone)
    {
        return (byte)((int)zone + 1);
    }
    /// <summary>
    /// Returns at once if no vitals loop was started. Otherwise it sets the event so the loop exits
    /// at its next wait, then unregisters the performance callback.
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
            // On runtimes that do not support Abort this throws PlatformNotSupportedException,
            // which is swallowed; the event set above is what ends the loop there.
            systemVitalsThread.Abort();
        }
        catch (PlatformNotSupportedException)
        {
        }
        systemVitalsThread = null;
        SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(PERFMONITORID);
    }
    /// <summary>
    /// Same sequence as the vitals stop, then turns audio monitoring off so the low and high values
    /// stop updating.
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
        audioMonitor.SetAudioMonitor(audioMonitorflag: false);
    }
    /// <summary>
    /// Colors are taken once, before the thread starts, so later edits to zoneData colors are not
    /// picked up by a running loop.
    /// </summary>
    private void ResetAudioPulseForMultiZone(List<Tuple<LightingZoneData, LightingAnimationData>> zoneData)
    {
        var colorList = new List<Color>();
        foreach (var data in zoneData)
        {
            // A zone with null or empty CustomColors falls back to white and logs a warning;
            // otherwise only the first color is used.
            if ((data.Item2.CustomColors?.Count ?? 0) == 0)
            {
                colorList.Add(Colors.White);
                this.LogWarn($"ArticunoLightingControl SetAudioPulse color is null, zone: {data.Item1.Zone}");
            }
            else
                colorList.Add(data.Item2.CustomColors[0].Color);
        }

        audioPulseThread = new Thread(async delegate ()
        {
            // The event is static, so it is reset here in case an earlier stop left it set and the
            // loop would exit before its first pass.
            audioPulseManualResetEvent.Reset();
            audioMonitor.SetAudioMonitor(audioMonitorflag: true);
            await OpenHandle();
            // WaitOne returns false on the 200 ms timeout, so each timeout runs one pass over all
            // zones; it returns true once the event is set.
            while (!audioPulseManualResetEvent.WaitOne(TimeSpan.FromMilliseconds(200.0)))
            {
                try
                {
                    for (int i = 0; i < zoneData.Count; i++)
                    {
                        var item = zoneData[i];
                        byte volume = 0;
                        // Bass uses the monitor's low value and Treble its high value; any other
                        // mode sends volume 0. Values are cast straight to byte.
                        switch (item.Item2.AudioPulseMode)
                        {
                            case AudioPulse.Bass:
                                volume = (byte)audioMonitor.LowValue;
                                break;
                            case AudioPulse.Treble:
                                volume = (byte)audioMonitor.HighValue;
                                break;
                        }
                        Color current = colorList[i];
                        var info = new LedAudioZoneColorInfoV2[TotalZoneCount];
                        for(int j = 0; j < info.Length; ++j)
                        {
                            LedAudioZoneColorInfoV2 optInfo = new LedAudioZoneColorInfoV2();
                            optInfo.Volume = volume;
                            optInfo.ColorR = current.R;
                            optInfo.ColorG = current.G;
                            optInfo.ColorB = current.B;
                            info[j] = optInfo;
                        }
                        byte indexCmd = GetZoneIndexCmd(item.Item1.Zone);
                        // Sends one command per zone, with its index command and brightness as a
                        // byte; the other numeric arguments are fixed.
                        await TyphonChasisLightingHelper.SetAudioMode(handleIndex, info, 1, indexCmd, (byte)item.Item1.Brightness, 0);
                    }
                }
                catch (Exception ex)
                {
                    this.LogError($"ArticunoLightingControl ResetAudioPulse {ex}");
                    // Any exception ends the loop for good, and the handle is still closed below;
                    // only a new call restarts the effect.
                    break;
                }
            }

            await CloseHandle();
        });
        audioPulseThread.IsBackground = true;
        audioPulseThread.Priority = ThreadPriority.Lowest;
        audioPulseThread.Start();
    }
    /// <summary>
    /// Registers for performance messages, then every second sends each zone's chosen vital as a
    /// 0–100 value; it ends when the event is set or a send fails.
    /// </summary>
    private void ResetSystemVitalForMultiZone(List<Tuple<LightingZoneData, LightingAnimationData>> zoneData)
    {
        systemVitalsThread = new Thread(async delegate ()
        {
            // Registered inside the thread, so the static perf fields start filling only after the
            // thread begins; until then reads see the default values.
            SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(PERFMONITORID, new PipeServer.ReceiveMsg(ReceiveMsg_PerformanceMonitor));
            systemVitalsManualResetEvent.Reset();
            await OpenHandle();
            while (!systemVitalsManualResetEvent.WaitOne(TimeSpan.FromSeconds(1.0)))
            {
                try
                {
                    foreach (var item in zoneData)
                    {
                        double vitalValue = 0;
                        switch (item.Item2.SystemVitalsMode)
                        {
                            case SystemVitals.CpuUtilization:
                                vitalValue = _cpu_Perf_Data.UsageInt;
                                break;
                            case SystemVitals.GpuUtilization:
                                vitalValue = _gpu_Perf_Data.UsageInt;
                                break;
                            case SystemVitals.CpuTemperature:
                                vitalValue = _cpu_Perf_Data.TemperatureInt;
                                break;
                            case SystemVitals.GpuTemperature:
                                vitalValue = _gpu_Perf_Data.TemperatureInt;
                                break;
                        }
                        // Clamps to 0–100 before the byte cast, e.g. a reading of 130 is sent as
                        // 100 and -5 as 0; a mode not listed in the switch sends 0.
                        if (vitalValue > 100)
                            vitalValue = 100;
                        else if (vitalValue < 0)
                            vitalValue = 0;
                        var info = new LedPerformanceZoneColorInfo[TotalZoneCount];
                        for(int i = 0; i < info.Length; ++i)
                        {
                            LedPerformanceZoneColorInfo optInfo = new LedPerformanceZoneColorInfo();
                            optInfo.Value = (byte)vitalValue;
                            // The preset enum goes to the device as a byte alongside the value,
                            // and Group stays 0 in all entries.
                            optInfo.Preset = (byte)item.Item2.SystemVitalsPresetMode;
                            optInfo.Group = 0;
                            info[i] = optInfo;
                        }
                        byte indexCmd = GetZoneIndexCmd(item.Item1.Zone);
                        await TyphonChasisLightingHelper.SetPerformanceMode(handleIndex, info, (byte)item.Item1.Brightness, 1, indexCmd, 0);
                    }
                }
                catch (Exception ex)
                {
                    this.LogError($"ArticunoLightingControl ResetSystemVital {ex}");
                    break;
                }
            }
            await CloseHandle();
        });
        systemVitalsThread.IsBackground = true;
        systemVitalsThread.Priority = ThreadPriority.Lowest;
        systemVitalsThread.Start();
    }
    /// <summary>
    /// Handles pipe messages: FuncType 0 carries GPU data and 1 carries CPU data, both as JSON in
    /// SendParameter; other types are ignored.
    /// </summary>
    private void ReceiveMsg_PerformanceMonitor(object obj)
    {
        var msg = (PerseusRevMsg)obj;
        if (msg.FuncType == 0)
        {
            PerformanceMonitorData_Simple d = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(msg.SendParameter as string);
            PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, d);
        }
        else if (msg.FuncType == 1)
        {
            PerformanceMonitorData_Simple d2 = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(msg.SendParameter as string);
            PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, d2);
        }
    }
    /// <summary>
    /// Stops both loops, disposes the audio monitor, and if a handle looks open closes it in the
    /// background without waiting for the result.
    /// </summary>
    public void Dispose()
    {
        StopSystemVitalsThread();
        StopAudioPulseThread();
        audioMonitor?.Dispose();
        if (handleIndex > 0)
        {
            Task.Run(async () => await CloseHandle());
        }
    }
    /// <summary>
    /// Opens the HID device matched by the two fixed numbers and stores the handle even on failure;
    /// returns true only for a handle above zero, and returns false with a log entry otherwise.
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
            this.LogWarn($"ArticunoLightingControl GetHidHandler Fail");
        }
        catch (Exception ex)
        {
            this.LogError($"ArticunoLightingControl GetHidHandler {ex}");
        }
        return false;
    }
    /// <summary>
    /// Only exceptions thrown synchronously by CloseDeviceAsync are caught here; a fault in the
    /// returned task reaches whoever awaits it.
    /// </summary>
    public Task<bool> CloseHandle()
    {
        try
        {
            return HIDHelper.CloseDeviceAsync(handleIndex);
        }
        catch (Exception ex)
        {
            this.LogError($"ArticunoLightingControl CloseHandle {ex}");
            return Task.FromResult(result: false);
        }
    }
    /// <summary>
    /// Starts from the base class defaults, applies the sleep-mode reshaping if asked, then
    /// overrides each zone with any values stored under "&lt;mode&gt;\&lt;zone&gt;".
    /// </summary>
    public List<LightingZoneData> GetLightingZoneData(WakeSleepMode wakeSleepMode = WakeSleepMode.Wake)
    {
        var lightingZoneData = base.GetLightingZoneData();
        // In sleep mode every non-logo zone becomes static gray and the logo becomes a white
        // custom audio pulse; stored sleep values read below can still override these.
        if (wakeSleepMode == WakeSleepMode.Sleep)
        {
            foreach(var item in lightingZoneData.Where(i => i.Zone != LightingZone.Logo).ToList())
            {
                item.Color = item.DefaultColor = Brushes.Gray;
                item.Mode = LightingMode.Static;
            }
            // First needs a Logo zone and an AudioPulse entry in its default list; this code sits
            // outside the try below, so a missing one throws to the caller.
            var logo = lightingZoneData.First(i => i.Zone == LightingZone.Logo);
            logo.Mode = LightingMode.Effect;
            logo.Effect = (int)AnimationEffect.AudioPulse;
            var logoAudio = logo.DefaultEffectList.First(i => i.Effect == (int)AnimationEffect.AudioPulse);
            logoAudio.Theme = CommonAnimationTheme.Custom;
            logoAudio.SchemeTheme = CommonAnimationTheme.Custom;
            logoAudio.CustomColors = new List<SolidColorBrush>(){Brushes.White};
        }
        try
        {
            foreach (LightingZoneData item in lightingZoneData)
            {
                // Path.Combine builds keys such as "Sleep\FrontFan", so wake and sleep settings
                // are stored apart.
                string path = System.IO.Path.Combine(wakeSleepMode.ToString(), item.Zone.ToString());
                object? objectValue = Storage.GetValue(path, "Mode");
                if (objectValue != null)
                {
                    item.Mode = (LightingMode)objectValue;
                    this.LogInfo($"ArticunoLightingControl GetLightingZoneData zone {path} mode = {item.Mode}");
                }
                // With no stored "Install" value, Logo and InternalBar count as installed and the
                // fan zones follow hardware flags; zones not listed keep whatever the base data
                // set.
                object? objectValue2 = Storage.GetValue(path, "Install");
                if (objectValue2 == null)
                {
                    switch (item.Zone)
                    {
                        case LightingZone.Logo:
                        case LightingZone.InternalBar:
                            item.IsInstall = true;
                            break;
                        case LightingZone.FrontFan:
                            // ARGB devices use the RGB flag for the front fan; other devices use
                            // the front-fan support flag.
                            item.IsInstall = ArticunoLightingHelper.IsARGBDevice ? ArticunoLightingHelper.IsRGB : OrisaLightingHelper.IsSupportFrontFan;
                            break;
                        case LightingZone.CpuFan:
                            // A CPU fan or liquid cooler counts only when there is no LCD CPU cap,
                            // e.g. a supported cooler with an LCD cap gives false.
                            item.IsInstall = (OrisaLightingHelper.IsSupportCPUFan || OrisaLightingHelper.IsSupportLiquidCooler) && !ArticunoLightingHelper.IsLcdCpuCap;
                            break;
                        case LightingZone.ARGB_1:
                        case LightingZone.ARGB_2:
                            // Zones one and two need a two- or three-fan ARGB setup; zone three
                            // below needs the three-fan one.
                            item.IsInstall = ArticunoLightingHelper.IsTwoFansARGB || ArticunoLightingHelper.IsThreeFansARGB;
                            break;
                        case LightingZone.ARGB_3:
                            item.IsInstall = ArticunoLightingHelper.IsThreeFansARGB;
                            break;
                    }

                }
                else
                    item.IsInstall = Convert.ToBoolean(objectValue2);
                object? objectValue3 = Storage.GetValue(path, "Brightness");
                if (objectValue3 != null)
                {
                    item.Brightness = (LEDBrightnessLevel)objectValue3;
                }
                object? objectValue4 = Storage.GetValue(path, "StaticColor");
                if (objectValue4 != null)
                {
                    item.Color = (SolidColorBrush)bConv.ConvertFromString(objectValue4 as string);
                }
                object? objectValue5 = Storage.GetValue(path, "Effect");
                if (objectValue5 != null)
                {
                    item.Effect = (int)objectValue5;
                    this.LogInfo($"ArticunoLightingControl GetLightingZoneData zone {path} effect = {item.Effect}");
                }
                // Each stored subkey names an AnimationEffect; Enum.Parse throws on an unknown
                // name, which the catch below logs, leaving this zone and the ones after it only
                // partly loaded.
                string[] subKeys = Storage.GetSubKeyNames(path);
                foreach (string subKey in subKeys)
                {
                    AnimationEffect animationEffect = (AnimationEffect)Enum.Parse(typeof(AnimationEffect), subKey);
                    // Indexes the default list by the effect's enum value and clones it, so stored
                    // values never change the shared defaults.
                    LightingAnimationData lightingAnimationData = item.DefaultEffectList[(int)animationEffect].Clone();
                    string path2 = System.IO.Path.Combine(path, subKey);
                    switch (animationEffect)
                    {
                        // These five effects share the same stored keys: scheme theme, theme,
                        // speed and direction.
                        case AnimationEffect.ColorCycle:
                        case AnimationEffect.Wave:
                        case AnimationEffect.Spiral:
                        case AnimationEffect.Blinking:
                        case AnimationEffect.Breathing:
                            {
                                object? objectValue9 = Storage.GetValue(path2, "SchemeTheme");
                                if (objectValue9 != null)
                                {
                                    lightingAnimationData.SchemeTheme = (CommonAnimationTheme)objectValue9;
                                }
                                object? objectValue10 = Storage.GetValue(path2, "Theme");
                                if (objectValue10 != null)
                                {
                                    lightingAnimationData.Theme = (CommonAnimationTheme)objectValue10;
                                }
                                object? objectValue11 = Storage.GetValue(path2, "Speed");
                                if (objectValue11 != null)
                                {
                                    lightingAnimationData.Speed = (LedRunSpeed)objectValue11;
                                }
                                object? objectValue12 = Storage.GetValue(path2, "Direction");
                                if (objectValue12 != null)
                                {
                                    lightingAnimationData.Direction = (LedDirections)objectValue12;
                                }
                                break;
                            }
                        case AnimationEffect.AudioPulse:
                            {
                                object? objectValue8 = Storage.GetValue(path2, "AudioPulseMode");
                                if (objectValue8 != null)
                                {
                                    lightingAnimationData.AudioPulseMode = (AudioPulse)objectValue8;
                                }
                                break;
                            }
                        case AnimationEffect.SystemVitals:
                            {
                                object? objectValue6 = Storage.GetValue(path2, "SystemVitalsMode");
                                if (objectValue6 != null)
                                {
                                    lightingAnimationData.SystemVitalsMode = (SystemVitals)objectValue6;
                                }
                                object? objectValue7 = Storage.GetValue(path2, "SystemVitalsPresetMode");
                                if (objectValue7 != null)
                                {
                                    lightingAnimationData.SystemVitalsPresetMode = (SystemVitalsPreset)objectValue7;
                                }
                                break;
                            }
                    }
                    // Custom colors are kept as a JSON list of brushes and read only when the key
                    // exists and holds a value.
                    if (Storage.IsExist(path2, "CustomColors"))
                    {
                        object? objectValue13 = Storage.GetValue(path2, "CustomColors");
                        if (objectValue13 != null)
                        {
                            lightingAnimationData.CustomColors = JsonConvert.DeserializeObject<List<SolidColorBrush>>(objectValue13 as string);
                        }
                    }
                    // Each loaded effect is added keyed by its own Effect value, after the base
                    // data has been built for this call.
                    item.EffectList.Add(lightingAnimationData.Effect, lightingAnimationData);
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged rather than thrown, so callers get the list with whatever was
            // loaded before the failure.
            this.LogError($"ArticunoLightingControl GetLightingZoneData failed, message: {ex}");
        }
        return lightingZoneData;
    }
}
