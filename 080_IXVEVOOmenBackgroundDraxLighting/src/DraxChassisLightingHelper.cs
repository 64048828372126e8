/*
 * Drives the chassis LEDs by packing colours into a 128-byte buffer and sending it through the HSA
 * client's BIOS WMI LED command. DraxChassisLightingHelper loads the system-vitals gradient tables
 * once at start-up and then, on reset, reads the user's chassis setting and routes it to an off,
 * static or animation call. Breathing and colour cycle are one-shot writes. Audio pulse and system
 * vitals start a background loop that keeps rewriting a static colour. Those two loops share one
 * cancellation source and the TaskIsWorkingOn flag, so only one can run, and CancelLightingTask
 * must run before another can start.
 */
using IXVEVO.Omen.Background.DraxLightingBg.Enums;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.UI.Common.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Logger;
using CommonAnimationTheme = IXVEVO.Omen.Core.Model.DataStructure.Enums.CommonAnimationTheme;

namespace IXVEVO.Omen.Background.DraxLightingBg
{
    /// <summary>
    /// Static entry points for the background process: start-up table loading, reapplying the saved
    /// setting, and choosing an animation by type.
    /// </summary>
    public class DraxChassisLightingHelper
    {
        /// <summary>
        /// Resource names passed to CommonDataStructureHelper to open the embedded JSON lists of
        /// hex colours for the two system-vitals gradient presets.
        /// </summary>
        private const string _gradient1JSONFilePath = "IXVEVO.Omen.Core.Model.DataStructure.JSON.Gradient1.json";
        private const string _gradient2JSONFilePath = "IXVEVO.Omen.Core.Model.DataStructure.JSON.Gradient2.json";

        /// <summary>
        /// Must run before StartSystemVitalTask, which looks up its preset in the tables filled
        /// here. A second call throws on the duplicate dictionary key, and the error is logged.
        /// result is never assigned, so the return value is always false.
        /// </summary>
        public static bool Initialize()
        {
            var result = false;
            try {
                DraxChassisLightingWmiHelper.InitialSystemVitalGradientColorTableFromJson(_gradient1JSONFilePath,
                    SystemVitalsPreset.Gradient1);
                DraxChassisLightingWmiHelper.InitialSystemVitalGradientColorTableFromJson(_gradient2JSONFilePath,
                    SystemVitalsPreset.Gradient2);
            }
            catch (Exception ex) {
                OMENEventSource.Log.Error("ChassisLightingBG.Initial : " + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Reapplies the saved lighting mode. The Off, Static and breathing or colour-cycle paths
        /// call async void methods, so the hardware write may still be pending when this returns.
        /// Like Initialize, it always returns false.
        /// </summary>
        public static bool ResetLighting()
        {
            var result = false;
            try
            {
                var setting = new ChassisUserSettingLoadingHelper(new ChassisDefaultSettingLoadingHelper());
                // A mode outside Off, Static and Animation falls through the switch, and nothing
                // is written.
                switch (setting.LightingMode) {
                    case ChassisLightingMode.Off:
                        DraxChassisLightingWmiHelper.SetOffColorAsync();
                        break;
                    case ChassisLightingMode.Static:
                        DraxChassisLightingWmiHelper.SetStaticColorAsync(setting.StaticColorBrush);
                        break;
                    case ChassisLightingMode.Animation:
                        DraxChassisLightingHelper.AnimationLightingTaskDispatcher(setting.AnimationData);
                        break;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("ChassisLightingBG.ResetLighting : " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns false only for an animation type that has no case here. The Animations
        /// dictionary is indexed by the chosen type, so a missing entry throws
        /// KeyNotFoundException; that is logged and the method still returns true. Audio pulse and
        /// system vitals return at once and keep running in the background.
        /// </summary>
        public static bool AnimationLightingTaskDispatcher(ChassisLightingAnimationInfo animationInfo)
        {
            try
            {
                switch (animationInfo.Type)
                {
                    case ChassisAnimationType.Breathing:
                        DraxChassisLightingWmiHelper.SetBreathingEffectAsync(animationInfo.Animations[ChassisAnimationType.Breathing]);
                        break;
                    case ChassisAnimationType.ColorCycle:
                        DraxChassisLightingWmiHelper.SetColorcycleEffectAsync(animationInfo.Animations[ChassisAnimationType.ColorCycle]);
                        break;
                    case ChassisAnimationType.AudioPulse:
                        DraxChassisLightingWmiHelper.StartAudioPulseTask(animationInfo.AudioPulse.ColorBrush,
                             animationInfo.AudioPulse.AudioPulse);
                        break;
                    case ChassisAnimationType.SystemVitals:
                        DraxChassisLightingWmiHelper.StartSystemVitalTask(animationInfo.SystemVital.Preset,
                            animationInfo.SystemVital.Mode);
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception ex) {
                OMENEventSource.Log.Error("ChassisLightingGB.AnimationLightingTaskDispatcher : " + ex.ToString());
            }
            return true;
        }
    }

    /// <summary>
    /// Builds LED command buffers and owns the two background loops. All state is static, so the
    /// whole process shares one running task and one colour table.
    /// </summary>
    public class DraxChassisLightingWmiHelper
    {
        /// <summary>
        /// Acts as a single-slot lock: the Start methods refuse to run unless it is NotUse, and
        /// CancelLightingTask puts it back to NotUse.
        /// </summary>
        public static UsingLightingTaskEnum TaskIsWorkingOn { get; private set; }


        /// <summary>
        /// Shared by both loops; each Start call replaces it, and CancelLightingTask cancels
        /// whichever loop created it.
        /// </summary>
        private static CancellationTokenSource _cts = null;
        private static Task _continueslyLightingControl = null;

        /// <summary>
        /// Write-only. Each write sends the stored audio-pulse colour as a static colour, with the
        /// value as brightness in byte 3 of the buffer.
        /// </summary>
        public static byte AudioPulseBrightness {
            set {
                // Writes are ignored unless the audio-pulse loop owns the LEDs, so a late write
                // after a cancel changes nothing.
                if (TaskIsWorkingOn != UsingLightingTaskEnum.AudioPulse)
                {
                    return;
                }
                // Values from 101 to 255 are dropped rather than clamped, so the LEDs keep the
                // last accepted brightness.
                if (value > 100)
                {
                    return ;
                }

                try
                {
                    DraxChassisLightingWmiHelper.SetStaticColorAsync(
                        new SolidColorBrush(DraxChassisLightingWmiHelper._audioPulseColor),
                        value);
                }
                catch (Exception ex) {
                    OMENEventSource.Log.Error("AudioPulseBrightness : " + ex.ToString());
                }
            }
        }
        
        /// <summary>
        /// Set by StartAudioPulseTask before its loop starts, so AudioPulseBrightness never reads
        /// it before the first assignment of that run.
        /// </summary>
        private static Color _audioPulseColor;

        /// <summary>
        /// Filled by InitialSystemVitalGradientColorTableFromJson, one list per preset, in the JSON
        /// file's order.
        /// </summary>
        private static Dictionary<SystemVitalsPreset, List<Color>> _systemVitalMultiGradientColorTable = new Dictionary<SystemVitalsPreset, List<Color>>();
        /// <summary>
        /// Points at the preset's list chosen by StartSystemVitalTask; it stays null until that
        /// first start.
        /// </summary>
        private static List<Color> _usingSystemVitalGradientColorTable = null;

        /// <summary>
        /// Write-only, 0 to 100, used as an index into the active gradient list. Index 100 needs at
        /// least 101 colours in that list; a shorter list throws ArgumentOutOfRangeException, which
        /// is caught and logged below.
        /// </summary>
        public static byte SystemVitalGradientIdx
        {
            set {
                if (TaskIsWorkingOn != UsingLightingTaskEnum.SystemVital)
                {
                    return;
                }
                if (value > 100)
                {
                    return ;
                }

                // Guards against a write before any system-vitals start has chosen a table.
                if (_usingSystemVitalGradientColorTable == null)
                {
                    return ;
                }

                try
                {
                    // Each colour is sent at full brightness; only the colour changes with the
                    // reading.
                    DraxChassisLightingWmiHelper.SetStaticColorAsync(
                        new SolidColorBrush(_usingSystemVitalGradientColorTable[value]), 100);
                }
                catch (Exception ex) {
                    OMENEventSource.Log.Error("SystemVitalGradientIdx : " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Byte 2 of the breathing buffer. A faster speed maps to a smaller value: High 2, Medium
        /// 5, Low 10.
        /// </summary>
        private static readonly Dictionary<KeyboardLightingConsts.LedRunSpeed, byte> BreathingInterval =
            new Dictionary<KeyboardLightingConsts.LedRunSpeed, byte>()
                {
                    {KeyboardLightingConsts.LedRunSpeed.High, 0x02},
                    {KeyboardLightingConsts.LedRunSpeed.Medium, 0x05},
                    {KeyboardLightingConsts.LedRunSpeed.Low, 0x0a}
                };
        private static readonly Dictionary<KeyboardLightingConsts.LedRunSpeed, byte> ColorCycleInterval =
            new Dictionary<KeyboardLightingConsts.LedRunSpeed, byte>()
                {
                    {KeyboardLightingConsts.LedRunSpeed.High, 0x02},
                    {KeyboardLightingConsts.LedRunSpeed.Medium, 0x05},
                    {KeyboardLightingConsts.LedRunSpeed.Low, 0x0a}
                };

        private static PerformanceMonitorData_Simple _gpu_Perf_Data = new PerformanceMonitorData_Simple();
        private static PerformanceMonitorData_Simple _cpu_Perf_Data = new PerformanceMonitorData_Simple();
        private const string PERFMONITORID = "DraxLightingBg";

        /// <summary>
        /// Flattens brushes into consecutive R, G, B bytes, ignoring alpha; for example red and
        /// blue give 255,0,0,0,0,255. An empty array gives an empty result.
        /// </summary>
        private static byte[] GetColorData(SolidColorBrush[] colorBrushs)
        {
            var data = new byte[colorBrushs.Length * 3];
            var idx = 0;
            foreach (var colorBrush in colorBrushs)
            {
                data[idx++] = colorBrush.Color.R;
                data[idx++] = colorBrush.Color.G;
                data[idx++] = colorBrush.Color.B;
            }
            return data;
        }

        /// <summary>
        /// One client shared by every LED write in this class.
        /// </summary>
        private static OmenHsaClient _hsaClient = new OmenHsaClient();

        private static Dictionary<CommonAnimationTheme, List<Color>> _animationThemesDictionary = new Dictionary<CommonAnimationTheme, List<Color>>();
        private static Dictionary<CommonAnimationTheme, List<Color>> _animationThemes = null;

        /// <summary>
        /// Loaded lazily on first read and then cached. If loading throws, the field stays null,
        /// and the next read tries again.
        /// </summary>
        public static Dictionary<CommonAnimationTheme, List<Color>> AnimationThemes {
            get {
                if (_animationThemes != null)
                {
                    return _animationThemes;
                }
                return _animationThemes = InitialAnimationThemesFromJson();
            }
        }

        /// <summary>
        /// Stops whichever loop is running. The loop stops at its next cancellation check, up to
        /// one delay later, because Task.Delay is not given the token. Only the system-vitals
        /// branch returns true.
        /// </summary>
        public static bool CancelLightingTask()
        {
            if (TaskIsWorkingOn == UsingLightingTaskEnum.NotUse)
            {
                return false;
            }

            // The performance callback is dismissed here rather than in the loop, so it stops
            // feeding data as soon as cancel is called.
            if (TaskIsWorkingOn == UsingLightingTaskEnum.SystemVital)
            {
                if (_cts == null) { 
                    TaskIsWorkingOn = UsingLightingTaskEnum.NotUse;
                    return false;
                }
                _cts.Cancel();
                SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(PERFMONITORID);
                TaskIsWorkingOn = UsingLightingTaskEnum.NotUse;
                return true;
            }

            // The audio monitor is switched off before the token check, so it stops even when
            // there is no token source to cancel.
            if (TaskIsWorkingOn == UsingLightingTaskEnum.AudioPulse)
            {
                if(audioMonitor != null)
                {
                    audioMonitor.SetAudioMonitor(false);
                }

                if (_cts == null) { 
                    TaskIsWorkingOn = UsingLightingTaskEnum.NotUse;
                    return false;
                }

                _cts.Cancel();
                TaskIsWorkingOn = UsingLightingTaskEnum.NotUse;
                return false;
            }
            
            return false;
        }

        /// <summary>
        /// Each JSON entry must be a colour string that WPF's ColorConverter accepts. An invalid
        /// string throws before the Add, so that preset is left out. Dictionary.Add throws if the
        /// preset already has a table.
        /// </summary>
        public static void InitialSystemVitalGradientColorTableFromJson(string dataPath, SystemVitalsPreset preset)
        {
            var colors = new List<Color>();
            using (var sr = new StreamReader(CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(dataPath)))
            {
                var hexColors = JsonConvert.DeserializeObject<List<string>>(sr.ReadToEnd());
                foreach(var hexColor in hexColors){
                    colors.Add((Color)ColorConverter.ConvertFromString(hexColor));
                }
                // This runs inside the using block, so the stream is disposed only after the table
                // is stored.
                _systemVitalMultiGradientColorTable.Add(preset, colors);
            }
        }

        /// <summary>
        /// Expects a JSON array of ThemeColorCode objects and builds one colour list per theme,
        /// keeping each theme's colour order.
        /// </summary>
        private static Dictionary<CommonAnimationTheme, List<Color>> InitialAnimationThemesFromJson()
        {
            var bc = new BrushConverter();
            var returnThemes = new Dictionary<CommonAnimationTheme, List<Color>>();
            using (var sr = new StreamReader(CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(@"IXVEVO.Omen.Core.Model.DataStructure.JSON.ThemeColorCode.json")))
            {
                var themeColorCodes = JsonConvert.DeserializeObject<List<ThemeColorCode>>(sr.ReadToEnd());
                foreach(var themeColorCode in themeColorCodes){
                    List<Color> returnTheme = new List<Color>();
                    foreach(var hexCode in themeColorCode.Data){
                        // BrushConverter returns a SolidColorBrush for a colour string; only its
                        // Color is kept, so the lists hold plain colours and not brushes.
                        returnTheme.Add(((SolidColorBrush)bc.ConvertFromString(hexCode)).Color);
                    }
                    returnThemes.Add(themeColorCode.Theme, returnTheme);
                }
            }
            return returnThemes;
        }

        /// <summary>
        /// Performance callback. FuncType 0 carries GPU data and 1 carries CPU data, each as a JSON
        /// string; any other FuncType is ignored. The system-vitals loop reads the copied values
        /// once per second.
        /// </summary>
        private static void ReceiveMsg_PerformanceMonitor(object obj)
        {
            PerseusRevMsg data = (PerseusRevMsg)obj;
            if (data.FuncType == 0)
            {
                var performanceData =
                    JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>((string)data.SendParameter);
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, performanceData);
            }
            else if (data.FuncType == 1)
            {
                var performanceData =
                    JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>((string)data.SendParameter);
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, performanceData);
            }
        }
        /// <summary>
        /// Starts a loop that reads one metric every second, clamps it to 0–100 and uses it as the
        /// gradient index. It returns true once the task is scheduled, not once the first colour
        /// has been written.
        /// </summary>
        public static bool StartSystemVitalTask(Enums.SystemVitalsPreset preset, Enums.SystemVitals mode)
        {
            // Only one loop may run at a time; the caller must cancel the current one first.
            if (TaskIsWorkingOn != UsingLightingTaskEnum.NotUse)
            {
                OMENEventSource.Log.Warn("SetSystemVitalTask: Task in using, not able to get start a new task");
                return false;
            }

            // The flag is set before the try, so an exception below leaves it at SystemVital until
            // CancelLightingTask resets it.
            TaskIsWorkingOn = UsingLightingTaskEnum.SystemVital;
            
            try
            {
                // Throws KeyNotFoundException if Initialize did not load this preset; that is
                // caught below, and false is returned.
                _usingSystemVitalGradientColorTable = _systemVitalMultiGradientColorTable[preset];
                
                // Passing the token to Task.Run stops the loop from starting at all if it is
                // cancelled before it is scheduled.
                _cts = new CancellationTokenSource();
                var ct = _cts.Token;
                _continueslyLightingControl = Task.Run(async () =>
                    {
                        // The callback is registered inside the task and dismissed by
                        // CancelLightingTask, so a quick restart keeps the new registration.
                        SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(PERFMONITORID,
                            ReceiveMsg_PerformanceMonitor);
                        // A do-while, so at least one colour is written even if cancel arrives
                        // right after the start.
                        do
                        {
                            try
                            {
                                double valueDouble = 0;
                                string valueString = string.Empty;

                                switch (mode)
                                {
                                    case Enums.SystemVitals.GpuUtilization:
                                        valueDouble = _gpu_Perf_Data.UsageInt;
                                        break;
                                    case Enums.SystemVitals.GpuTemperature:
                                        valueDouble = _gpu_Perf_Data.TemperatureInt;
                                        break;
                                    case Enums.SystemVitals.CpuUtilization:
                                        valueDouble = _cpu_Perf_Data.UsageInt;
                                        break;
                                    case Enums.SystemVitals.CpuTemperature:
                                        valueDouble = _cpu_Perf_Data.TemperatureInt;
                                        break;
                                }


                                // For example, a reading of 105 becomes 100 and -3 becomes 0,
                                // keeping the index inside the setter's accepted range.
                                if (valueDouble > 100)
                                {
                                    valueDouble = 100;
                                }
                                else if (valueDouble < 0)
                                {
                                    valueDouble = 0;
                                }

                                // The cast drops the fraction: 57.9 becomes index 57.
                                SystemVitalGradientIdx = (byte)valueDouble;
                                
                                // An exception thrown before this delay is caught below, and the
                                // loop goes round again with no pause.
                                await Task.Delay(TimeSpan.FromSeconds(1));
                            }
                            catch (Exception ex)
                            {
                                OMENEventSource.Log.Error("SetSystemVitalTask Error: " + ex.Message);
                            }
                        } while (!ct.IsCancellationRequested);


                    }, ct);

                return true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Warn("SetSystemVitalTask: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Created on the first audio-pulse start and reused on later starts; Dispose releases it.
        /// </summary>
        private static AudioMonitor audioMonitor = null;
        /// <summary>
        /// Polls the audio monitor every 200 ms and turns the treble or bass level into the
        /// brightness of one fixed colour. The same single-task rule applies as for system vitals.
        /// </summary>
        public static bool StartAudioPulseTask(SolidColorBrush brush, AudioTrebleBass mode)
        {
            if (TaskIsWorkingOn != UsingLightingTaskEnum.NotUse)
            {
                OMENEventSource.Log.Warn("SetAudioPulseTask: Task in using, not able to get start a new task");
                return false;
            }

            TaskIsWorkingOn = UsingLightingTaskEnum.AudioPulse;

            try
            {
                // Kept across runs, so repeated starts reuse one monitor instance.
                if (audioMonitor == null)
                {
                    audioMonitor = AudioMonitor.Instance();
                }

                // Stored before the loop starts, so the first brightness write already uses the
                // new colour.
                DraxChassisLightingWmiHelper._audioPulseColor = brush.Color;

                _cts = new CancellationTokenSource();
                var ct = _cts.Token;
                // The monitor is switched on inside the task, and CancelLightingTask switches it
                // off.
                _continueslyLightingControl = Task.Run(async () =>
                    {
                        audioMonitor.SetAudioMonitor(true);
                        do
                        {
                            try
                            {
                                switch (mode)
                                {
                                    case AudioTrebleBass.Treble:
                                        // A level above 100 reaches the brightness setter, which
                                        // drops it.
                                        AudioPulseBrightness = (byte)audioMonitor.HighValue;
                                        break;
                                    case AudioTrebleBass.Bass:
                                        AudioPulseBrightness = (byte)audioMonitor.LowValue;
                                        break;

                                }
                                // Five brightness updates a second; cancelling takes effect after
                                // the current delay ends.
                                await Task.Delay(TimeSpan.FromMilliseconds(200));
                            }
                            catch (Exception ex)
                            {
                                OMENEventSource.Log.Error("StartAudioPulseTask Error: " + ex.Message);
                            }
                        } while (!ct.IsCancellationRequested);


                    }, ct);

                return true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Warn("SetAudioPulseTask: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Stops any running loop, then releases the audio monitor.
        /// </summary>
        public static void Dispose() {
            DraxChassisLightingWmiHelper.CancelLightingTask();
            if (audioMonitor != null) { 
                audioMonitor.Dispose();
            }
        }

        /// <summary>
        /// async void: callers cannot await it or see its errors, which are logged here. It writes
        /// black with brightness 0.
        /// </summary>
        public static async void SetOffColorAsync()
        {
            try
            {
            var valueIdx = 5;
            // Buffer layout used by every write: byte 1 selects the effect, byte 2 the interval,
            // byte 3 the brightness, byte 4 the colour count, and RGB triples start at byte 5.
            var byteData = new byte[128];
            byteData[0] = 0;
            byteData[2] = 0;
            byteData[1] = 0;
            byteData[3] = 0;
            // One colour follows, so its three bytes go at indexes 5 to 7.
            byteData[4] = 1;
            // Black is sent even with brightness 0, so both fields describe the LEDs as off.
            var dataArray = GetColorData(new SolidColorBrush[] { new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00)) });
            foreach (var data in dataArray)
            {
                byteData[valueIdx++] = data;
            }

            OMENEventSource.Log.Info("SetOffColorAysnc BG: byteData=" + string.Join(":", byteData));
            await _hsaClient.BiosWmiCmd_SetLedAnimation(byteData);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SetOffColorAsync : " + ex.ToString());
            }
        }

        /// <summary>
        /// Fire-and-forget, like SetOffColorAsync. Both loops call it repeatedly, so a new write
        /// can start before the previous one finishes.
        /// </summary>
        public static async void SetStaticColorAsync(SolidColorBrush colorBrush, int brightness = 100)
        {
            try
            {
            var valueIdx = 5;
            var byteData = new byte[128];
            byteData[0] = 0;
            byteData[2] = 0;
            byteData[1] = 0;
            // The cast keeps only the low 8 bits, so 300 would become 44. Both property setters
            // already limit the value to 0–100.
            byteData[3] = (byte)brightness;
            byteData[4] = 1;
            var dataArray = GetColorData(new SolidColorBrush[] { colorBrush });
            foreach (var data in dataArray)
            {
                byteData[valueIdx++] = data;
            }

            await _hsaClient.BiosWmiCmd_SetLedAnimation(byteData);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SetStaticColorAsync : " + ex.ToString());
            }
        }
        
        /// <summary>
        /// Picks the custom colours or the stored theme's colours and sends them with effect code 1
        /// and the speed's interval.
        /// </summary>
        public static async void SetBreathingEffectAsync(ChassisBasicAnimation data)
        {
            try
            {
            var valueIdx = 5;
            List<SolidColorBrush> customColors = new List<SolidColorBrush>();
            // A non-custom theme is read from AnimationThemes, which loads the theme JSON on first
            // use. A theme missing from that file throws, and the error is logged.
            if (data.Theme.Equals(CommonAnimationTheme.Custom))
            {
                customColors = data.CustomColor;
            }
            else
            {
                foreach (var color in AnimationThemes[data.Theme])
                {
                    customColors.Add(new SolidColorBrush(color));
                }
            }

            // With colours starting at byte 5, at most 41 colours fit in 128 bytes (5 + 41 * 3 =
            // 128); a 42nd would overflow the array and throw, and the error is logged.
            var byteData = new byte[128];
            byteData[0] = 0;
            // A speed not in the table throws KeyNotFoundException before anything is sent.
            byteData[2] = BreathingInterval[data.Speed];
            // Effect code 1 is breathing, 2 is colour cycle, and 0 is the static and off writes.
            byteData[1] = 1;
            byteData[3] = 100;
            // The count is cast to a byte, but the 128-byte buffer limits it well before it could
            // wrap.
            byteData[4] = (byte)customColors.Count;
            var dataArray = GetColorData(customColors.ToArray());
            foreach (var d in dataArray)
            {
                byteData[valueIdx++] = d;
            }

            OMENEventSource.Log.Info("SetBreathingEffectAsync: byteData=" + string.Join(" ", byteData));
            await _hsaClient.BiosWmiCmd_SetLedAnimation(byteData);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SetBreathingEffectAsync : " + ex.ToString());
            }
        }

        /// <summary>
        /// Same as SetBreathingEffectAsync except for effect code 2 and its own interval table. The
        /// same 41-colour limit applies.
        /// </summary>
        public static async void SetColorcycleEffectAsync(ChassisBasicAnimation data)
        {
            try
            {
            var valueIdx = 5;
            List<SolidColorBrush> customColors = new List<SolidColorBrush>();
            if (data.Theme.Equals(CommonAnimationTheme.Custom))
            {
                customColors = data.CustomColor;
            }
            else
            {
                foreach (var color in AnimationThemes[data.Theme])
                {
                    customColors.Add(new SolidColorBrush(color));
                }
            }

            var byteData = new byte[128];
            byteData[0] = 0;
            byteData[2] = ColorCycleInterval[data.Speed];
            // Byte 1 is what tells this effect apart from breathing.
            byteData[1] = 2;
            byteData[3] = 100;
            // If the custom list is empty, the count is 0 and no colour bytes follow.
            byteData[4] = (byte)customColors.Count;
            var dataArray = GetColorData(customColors.ToArray());
            foreach (var d in dataArray)
            {
                byteData[valueIdx++] = d;
            }
            OMENEventSource.Log.Info("SetColorCycleEffectAsync: byteData=" + string.Join(" ", byteData));
            await _hsaClient.BiosWmiCmd_SetLedAnimation(byteData);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SetColorcycleEffectAsync : " + ex.ToString());
            }
        }
    }
}

namespace IXVEVO.Omen.Background.DraxLightingBg {
    /// <summary>
    /// JSON shape of one theme: the AnimationTheme key is mapped to the enum and Data holds the hex
    /// colour strings in display order.
    /// </summary>
    internal class ThemeColorCode
    {
        [JsonProperty("AnimationTheme")]
        public CommonAnimationTheme Theme { get; set; }
        [JsonProperty("Data")]
        public List<string> Data { get; set; }
    }
}
