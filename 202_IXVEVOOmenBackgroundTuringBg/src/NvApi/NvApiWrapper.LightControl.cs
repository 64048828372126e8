/*
 * Drives GPU lighting through a static controller that runs one animation at a time: color cycle,
 * breathing, audio pulse or system vitals. TaskIsWorkingOn is the shared gate. Each start method
 * refuses to run unless it is NotUse, sets it, then launches a Task or a background thread that
 * keeps sending colors to the core NVAPI static-color call. Color cycle, breathing and audio pulse
 * share one CancellationTokenSource, while system vitals uses a thread ended by a reset event.
 * CancelLightingTask stops whichever is active and returns the gate to NotUse. The theme and
 * gradient tables must be loaded from embedded JSON before the starts that look them up.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Background.TuringBg.Enums;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.NVidiaApi;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Enums;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Background.TuringBg.NvApi
{
    public partial class NvApiWrapper
    {
        /// <summary>
        /// Signature of OnStaticColor handlers: the color to show and a brightness from 0 to 100.
        /// The system-vital path always passes 100.
        /// </summary>
        public delegate void SetStaticColor(Color color, byte brightness);

        public class LightControl
        {
            /// <summary>
            /// Which animation currently owns the lighting. NotUse (0) means idle, and it is the
            /// only state in which a start method proceeds.
            /// </summary>
            public enum UsingLightingTaskEnum
            {
                NotUse = 0,
                ColorCycle,
                Breathing,
                AudioPulse,
                SystemVital,
            }

            /// <summary>
            /// Set by each start method before its loop begins and reset to NotUse by
            /// CancelLightingTask. The SystemVitalGradientIdx and AudioPulseBrightness setters also
            /// read it, so they drop values arriving after their animation has stopped.
            /// </summary>
            public static UsingLightingTaskEnum TaskIsWorkingOn
            {
                get; private set;
            }

            /// <summary>
            /// When a handler is attached, the system-vital and audio-pulse paths hand each color
            /// to it instead of calling NVAPI. Color cycle and breathing always call NVAPI
            /// directly.
            /// </summary>
            public static event SetStaticColor OnStaticColor;

            #region ColorCycle/Breathing Related

            /// <summary>
            /// Shared by color cycle, breathing and audio pulse. Each of those starts replaces it
            /// with a new source, and CancelLightingTask cancels the current one. It is not set
            /// back to null on cancel, so after the first start it stays non-null.
            /// </summary>
            private static CancellationTokenSource _cts = null;
            /// <summary>
            /// Holds the latest animation Task. Cancellation does not wait on it; the loop stops at
            /// its next token check.
            /// </summary>
            private static Task _continueslyLightingControl = null;

            #endregion

            #region SystemVital Related

            /// <summary>
            /// Starts unsignaled. The vitals thread waits on it for one second per tick, and
            /// CancelLightingTask sets it so that wait returns true and the loop ends.
            /// </summary>
            private static readonly ManualResetEvent _systemVitalsManualResetEvent = new ManualResetEvent(false);
            /// <summary>
            /// The running vitals thread, or null after a cancel. If it is non-null when
            /// StartSystemVitalTask runs, that method cancels first.
            /// </summary>
            private static Thread _systemVitalsThread;

            /// <summary>
            /// Gradient color lists keyed by preset, filled by
            /// InitialSystemVitalGradientColorTableFromJson. Each list is indexed by a metric value
            /// from 0 to 100.
            /// </summary>
            private static Dictionary<SystemVitalsPreset, List<Color>> _systemVitalMultiGradientColorTable =
                new Dictionary<SystemVitalsPreset, List<Color>>();

            /// <summary>
            /// The preset's list chosen by StartSystemVitalTask. The gradient setter does nothing
            /// while this is null.
            /// </summary>
            private static List<Color> _usingSystemVitalGradientColorTable = null;

            /// <summary>
            /// Write-only. Assigning a value from 0 to 100 shows the gradient entry at that index
            /// at full brightness. Values above 100, assignments outside a running system-vital
            /// task, and a missing table are ignored. For example, a GPU temperature of 65 shows
            /// entry 65, so a complete table needs 101 colors. A shorter table makes the list
            /// indexer throw, and that exception is caught and logged below.
            /// </summary>
            public static byte SystemVitalGradientIdx
            {
                set
                {
                    if (TaskIsWorkingOn != UsingLightingTaskEnum.SystemVital
                       )
                        return;

                    if (value > 100)
                        return;

                    if (_usingSystemVitalGradientColorTable == null)
                        return;

                    try
                    {
                        var neededColor = _usingSystemVitalGradientColorTable[value];
                        if (OnStaticColor != null)
                        {
                            OnStaticColor(neededColor, 100);
                        }
                        else
                        {
                            // With no subscriber, falls back to the NVAPI call through the
                            // NvColorInfo overload. Its returned status is discarded here.
                            SetStaticColor(new NvColorInfo(
                               neededColor.R,
                               neededColor.G,
                               neededColor.B,
                               100));
                        }
                    }
                    catch (Exception e)
                    {
                        OMENEventSource.Log.Error("NvApiWrapper.LightControl.SystemVitalGradientIdx : " + e.ToString());
                    }
                }
            }

            #endregion

            #region AnimationTheme Related

            /// <summary>
            /// Theme colors keyed by AnimationTheme, filled by InitialColorCycleThemesFromJson. The
            /// theme overloads of the color-cycle and breathing starts read from it.
            /// </summary>
            public static Dictionary<AnimationTheme, List<Color>> _animationThemesDictionary = new Dictionary<AnimationTheme, List<Color>>();

            /// <summary>
            /// Set to the looked-up theme's list by the theme overloads of the color-cycle and
            /// breathing starts.
            /// </summary>
            private static List<Color> _usingAnimationTheme = null;

            #endregion

            #region AudioPulse Related

            /// <summary>
            /// Color taken from the brush at audio-pulse start. Afterwards only the brightness sent
            /// with it changes.
            /// </summary>
            private static Color _audioPulseColor;
            /// <summary>
            /// AudioMonitor singleton fetched on the first audio-pulse start. It is reused by later
            /// starts, by CancelLightingTask and by Dispose.
            /// </summary>
            private static AudioMonitor audioMonitor;

            /// <summary>
            /// Write-only. Each assignment shows the audio-pulse color at that brightness. Values
            /// above 100 are dropped rather than clamped, so a level above 100 leaves the previous
            /// brightness showing. Outside a running audio-pulse task every value is ignored.
            /// </summary>
            public static byte AudioPulseBrightness
            {
                set
                {
                    if (TaskIsWorkingOn != UsingLightingTaskEnum.AudioPulse)
                        return;

                    if (value > 100)
                        return;

                    if (_audioPulseColor == null)
                        return;

                    try
                    {
                        var neededColor = _audioPulseColor;
                        if (OnStaticColor != null)
                        {
                            OnStaticColor(neededColor, value);
                        }
                        else
                        {
                            SetStaticColor(new NvColorInfo(
                               neededColor.R,
                               neededColor.G,
                               neededColor.B,
                               value));
                        }
                    }
                    catch (Exception e)
                    {
                        OMENEventSource.Log.Error("NvApiWrapper.LightControl.AudioPulseBrightness : " + e.ToString());
                    }
                }
            }

            #endregion

            #region Basic

            /// <summary>
            /// Mutable color whose brightness saturates at 100, so setting 150 stores 100. The
            /// breathing loop changes Brightness on copies of it while fading.
            /// </summary>
            public class NvColorInfo
            {
                public NvColorInfo()
                {
                    this.R = 0;
                    this.G = 0;
                    this.B = 0;
                    this.Brightness = 100;
                }

                public NvColorInfo(byte r, byte g, byte b, byte brightness = 100)
                {
                    this.R = r;
                    this.G = g;
                    this.B = b;
                    this.Brightness = brightness;
                }

                /// <summary>
                /// Copy constructor. The animation loops copy each input color, so when breathing
                /// changes Brightness on the copy, the caller's array stays untouched.
                /// </summary>
                public NvColorInfo(NvColorInfo cloneColor)
                {
                    this.R = cloneColor.R;
                    this.G = cloneColor.G;
                    this.B = cloneColor.B;
                    this.Brightness = cloneColor.Brightness;
                }

                public byte R { get; set; }
                public byte G { get; set; }
                public byte B { get; set; }
                /// <summary>
                /// Backing field. The constructors assign through the Brightness property, so the
                /// 100 cap applies to them as well.
                /// </summary>
                private byte _brightness = 0;
                public byte Brightness
                {
                    get
                    {
                        return this._brightness;
                    }
                    set
                    {
                        if (value > 100)
                        {
                            this._brightness = 100;
                            return;
                        }

                        this._brightness = value;
                    }
                }
            }

            /// <summary>
            /// Passes the color and its brightness straight to the core NVAPI static-color call and
            /// returns that call's status unchanged.
            /// </summary>
            public static int SetStaticColor(NvColorInfo singleColor)
            {
                return IXVEVO.Omen.Core.Common.NVidiaApi.NvApiWrapper.NVAPI_SetStaticColorForAllTheSameEffect(
                    singleColor.R,
                    singleColor.G,
                    singleColor.B,
                    singleColor.Brightness);
            }

            /// <summary>
            /// Takes the RGB from the brush and uses the separate brightness argument, which is not
            /// capped here. The brush's alpha channel is not used.
            /// </summary>
            public static int SetStaticColor(SolidColorBrush singleColor, byte brightness = 100)
            {
                return IXVEVO.Omen.Core.Common.NVidiaApi.NvApiWrapper.NVAPI_SetStaticColorForAllTheSameEffect(
                    singleColor.Color.R,
                    singleColor.Color.G,
                    singleColor.Color.B,
                    brightness);
            }

            /// <summary>
            /// Stops whichever animation TaskIsWorkingOn names and leaves the gate at NotUse. It
            /// does not wait for the loop or thread to finish; a Task loop exits at its next token
            /// check.
            /// </summary>
            public static int CancelLightingTask()
            {
                // NotUse shares this branch. Cancelling while idle returns UnknownFailed before
                // any token-based start has run. After one has run, the kept _cts makes it return
                // Success.
                if ((TaskIsWorkingOn == UsingLightingTaskEnum.NotUse) ||
                    (TaskIsWorkingOn == UsingLightingTaskEnum.ColorCycle) ||
                    (TaskIsWorkingOn == UsingLightingTaskEnum.Breathing))
                {
                    if (_cts == null)
                    {
                        TaskIsWorkingOn = UsingLightingTaskEnum.NotUse;
                        return (int)ErrorCode.UnknownFailed;
                    }
                    _cts.Cancel();

                    TaskIsWorkingOn = UsingLightingTaskEnum.NotUse;
                    return (int)ErrorCode.Success;
                }
                else if (TaskIsWorkingOn == UsingLightingTaskEnum.SystemVital)
                {
                    if (_cts != null)
                    {
                        _cts.Cancel();
                    }

                    if (_systemVitalsThread != null)
                    {
                        // The event is set first so the thread's one-second wait returns true;
                        // Abort then stops the thread wherever it is in its loop.
                        _systemVitalsManualResetEvent.Set();
                        _systemVitalsThread.Abort();
                        _systemVitalsThread = null;
                    }

                    // Unregisters the performance callback under the same PERFMONITORID used at
                    // start, so GPU data stops updating _gpu_Perf_Data.
                    SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(PERFMONITORID);

                    TaskIsWorkingOn = UsingLightingTaskEnum.NotUse;
                    return (int)ErrorCode.Success;
                }
                else if (TaskIsWorkingOn == UsingLightingTaskEnum.AudioPulse)
                {
                    // Audio sampling is switched off before the polling task is cancelled.
                    if (audioMonitor != null)
                    {
                        audioMonitor.SetAudioMonitor(false);
                    }

                    if (_cts == null)
                    {
                        TaskIsWorkingOn = UsingLightingTaskEnum.NotUse;
                        return (int)ErrorCode.UnknownFailed;
                    }
                    _cts.Cancel();

                    TaskIsWorkingOn = UsingLightingTaskEnum.NotUse;
                    return (int)ErrorCode.Success;
                }

                // Reached only for a TaskIsWorkingOn value outside the enum's named members.
                return (int)ErrorCode.UnknownFailed;
            }

            #endregion

            #region ColorCycle

            /// <summary>
            /// Starts a looping fade on one color, or a crossfade around several, and returns at
            /// once. The loop runs on the thread pool until the token is cancelled, sending one
            /// color per step and then waiting timeInterval.
            /// </summary>
            public static int StartColorCycleTask(NvColorInfo[] multiColors, long cycleTime)
            {
                if (TaskIsWorkingOn != UsingLightingTaskEnum.NotUse)
                {
                    OMENEventSource.Log.Warn($"NvApiWrapper.LightControl.StartColorCycleTask: Task in using, not able to get start a new task");
                    return (int)ErrorCode.LightingTaskOccupied;
                }

                TaskIsWorkingOn = UsingLightingTaskEnum.ColorCycle;

                if (multiColors.Length == 0)
                {
                    OMENEventSource.Log.Warn($"NvApiWrapper.LightControl.StartColorCycleTask:  no colors");
                    return (int)ErrorCode.UnknownFailed;
                }

                // delay is cycleTime / 50 minus 2 ms. For example, 5000 gives 98 ms, and 50 steps
                // of 98 ms plus 2 ms each add up to 5000. Any cycleTime below 100 gives a negative
                // value, which is clamped to 0.
                double delay = (cycleTime / 50.0) - 2;
                if (delay < 0)
                {
                    delay = 0;
                }

                _cts = new CancellationTokenSource();
                var ct = _cts.Token;
                var timeInterval = TimeSpan.FromMilliseconds(delay);
                var ratioInterval = 0.02;

                // With one color there is nothing to crossfade, so the loop dims that color and
                // brings it back up instead.
                if (multiColors.Length == 1)
                {
                    var singleColor = multiColors[0];

                    _continueslyLightingControl = Task.Run(async () =>
                    {
                        // Doubling the step to 0.04 splits one dim-and-brighten round trip into
                        // about 25 steps down and 25 up. The round trip therefore still takes
                        // about 50 steps, one cycleTime.
                        ratioInterval = ratioInterval * 2;

                        do
                        {
                            var varientRatio = 1.0;
                            // The ratio runs roughly 1.0, 0.96, down to 0.04 and stops before 0.
                            // The rising loop then starts at 0.0, so the darkest frame is sent
                            // there.
                            while (varientRatio > 0)
                            {
                                await SetAndAwaitForOneColorForColorCycle(timeInterval, singleColor, varientRatio);

                                if (ct.IsCancellationRequested)
                                {
                                    return;
                                }

                                varientRatio -= ratioInterval;
                            }

                            varientRatio = 0.0;
                            while (varientRatio < 1.0)
                            {
                                await SetAndAwaitForOneColorForColorCycle(timeInterval, singleColor, varientRatio);

                                if (ct.IsCancellationRequested)
                                {
                                    return;
                                }

                                varientRatio += ratioInterval;
                            }

                        } while (!ct.IsCancellationRequested);
                    }, ct);
                }
                else
                {
                    // Crossfades each color into the next, wrapping from the last color back to
                    // the first.
                    _continueslyLightingControl = Task.Run(async () =>
                    {
                        int index = 0;
                        int len = multiColors.Length;

                        do
                        {
                            // index is reduced modulo len both here and after stepping, so it
                            // stays below len. With three colors the pairs run 0→1, 1→2, 2→0 and
                            // then repeat.
                            index = index % len;
                            var currentColor = new NvColorInfo(multiColors[index]);

                            index = index + 1;
                            index = index % len;
                            var nextColor = new NvColorInfo(multiColors[index]);

                            // The ratio is the weight of currentColor. It falls by 0.02 per step,
                            // about 50 steps in all, and ends just short of nextColor. The next
                            // pair then starts from that color at full weight.
                            var varientRatio = 1.0;
                            while (varientRatio > 0)
                            {
                                await SetAndAwaitForOneOfMultipleColorForColorCycle(timeInterval, currentColor,
                                   nextColor,
                                   varientRatio);

                                if (ct.IsCancellationRequested)
                                {
                                    return;
                                }

                                varientRatio -= ratioInterval;
                            }
                        } while (!ct.IsCancellationRequested);
                    }, ct);
                }

                return (int)ErrorCode.Success;
            }

            /// <summary>
            /// Converts each brush's RGB to a full-brightness NvColorInfo and delegates. An empty
            /// array reaches the empty check in the array overload.
            /// </summary>
            public static int StartColorCycleTask(SolidColorBrush[] solidColorBrushs, long cycleTime)
            {
                var convertedColors = new NvColorInfo[solidColorBrushs.Length];
                for (int i = 0; i < solidColorBrushs.Length; i++)
                {
                    convertedColors[i] = new NvColorInfo(
                        solidColorBrushs[i].Color.R,
                        solidColorBrushs[i].Color.G,
                        solidColorBrushs[i].Color.B,
                        100);
                }

                return StartColorCycleTask(convertedColors, cycleTime);
            }

            /// <summary>
            /// Looks the theme up in the table loaded by InitialColorCycleThemesFromJson. An
            /// unloaded theme makes the dictionary indexer throw KeyNotFoundException before
            /// TaskIsWorkingOn changes.
            /// </summary>
            public static int StartColorCycleTask(AnimationTheme theme, long cycleTime)
            {
                _usingAnimationTheme = _animationThemesDictionary[theme];

                var multiColors = _usingAnimationTheme;

                var convertedColors = new NvColorInfo[multiColors.Count];
                for (int i = 0; i < multiColors.Count; i++)
                {
                    convertedColors[i] = new NvColorInfo(
                        multiColors[i].R,
                        multiColors[i].G,
                        multiColors[i].B,
                        100);
                }

                return StartColorCycleTask(convertedColors, cycleTime);
            }

            private static async Task SetAndAwaitForOneColorForColorCycle(TimeSpan timeInterval, NvColorInfo singleColor, double varientRatio)
            {
                try
                {
                    // Scales the color's own brightness by the ratio, so 0.5 with brightness 100
                    // sends 50. The byte cast truncates any fraction.
                    var varientBrightness = varientRatio * singleColor.Brightness;
                    IXVEVO.Omen.Core.Common.NVidiaApi.NvApiWrapper.NVAPI_SetStaticColorForAllTheSameEffect(
                        singleColor.R,
                        singleColor.G,
                        singleColor.B,
                        (byte)varientBrightness);

                    await Task.Delay(timeInterval);
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("NvApiWrapper.LightControl.SetAndAwaitForOneColorForColorCycle: " + e.ToString());
                }
            }

            private static async Task SetAndAwaitForOneOfMultipleColorForColorCycle(TimeSpan timeInterval, NvColorInfo lastColor, NvColorInfo nextColor, double varientRatio)
            {
                try
                {
                    // The weighted sum blends the two colors at full intensity. For example, at
                    // ratio 1 with R = 200, the value sent is 200. The blended result never
                    // exceeds 255, which keeps the byte cast below 256.
                    var bufferColor_R = ((varientRatio) * (lastColor.R) + (1 - varientRatio) * (nextColor.R));
                    var bufferColor_G = ((varientRatio) * (lastColor.G) + (1 - varientRatio) * (nextColor.G));
                    var bufferColor_B = ((varientRatio) * (lastColor.B) + (1 - varientRatio) * (nextColor.B));

                    IXVEVO.Omen.Core.Common.NVidiaApi.NvApiWrapper.NVAPI_SetStaticColorForAllTheSameEffect(
                        (byte)bufferColor_R,
                        (byte)bufferColor_G,
                        (byte)bufferColor_B,
                        100);
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("NvApiWrapper.LightControl.SetAndAwaitForOneOfMultipleColorForColorCycle: " + e.ToString());
                }

                // The wait sits outside the try, so each step still paces the loop when the NVAPI
                // call throws.
                await Task.Delay(timeInterval);
            }

            #endregion

            #region Breathing

            /// <summary>
            /// Each color fades up, holds at full, fades down and holds off, then the next color
            /// follows. Runs on the thread pool until cancelled.
            /// </summary>
            public static int StartBreathingTask(NvColorInfo[] multiColors, long cycleTime)
            {
                if (TaskIsWorkingOn != UsingLightingTaskEnum.NotUse)
                {
                    OMENEventSource.Log.Warn($"NvApiWrapper.LightControl.StartBreathingTask: Task in using, not able to get start a new task");
                    return (int)ErrorCode.LightingTaskOccupied;
                }

                TaskIsWorkingOn = UsingLightingTaskEnum.Breathing;

                if (multiColors.Length == 0)
                {
                    OMENEventSource.Log.Warn($"NvApiWrapper.LightControl.StartBreathingTask: no colors");
                    return (int)ErrorCode.UnknownFailed;
                }

                // Each hold takes 20% of cycleTime and each fade 30%. For cycleTime 5000,
                // staticTime is 1000 ms and delay is 5000 × 0.6 / 2 / 50 − 2 = 28 ms. Each 50-step
                // fade then takes 50 × (28 + 2) = 1500 ms, and 1500 + 1000 + 1500 + 1000 = 5000.
                var staticTime = TimeSpan.FromMilliseconds((cycleTime * 0.4) / 2.0);
                double delay = ((cycleTime * 0.6) / 2.0 / 50.0) - 2;
                if (delay < 0)
                {
                    delay = 0;
                }

                _cts = new CancellationTokenSource();
                var ct = _cts.Token;
                var timeInterval = TimeSpan.FromMilliseconds(delay);
                var ratioInterval = 0.02;

                _continueslyLightingControl = Task.Run(async () =>
                {
                    int index = 0;
                    int len = multiColors.Length;

                    do
                    {
                        index = index % len;
                        // A copy, because Brightness is overwritten on every step.
                        var currentColor = new NvColorInfo(multiColors[index]);

                        var varientRatio = 0.0;
                        while (varientRatio < 1.0)
                        {
                            // Brightness climbs 0, 2, 4 and so on to about 98. The explicit 100
                            // after the loop completes the fade-in.
                            currentColor.Brightness = (byte)(varientRatio * 100);

                            SetStaticColor(currentColor);

                            await Task.Delay(timeInterval);

                            if (ct.IsCancellationRequested)
                            {
                                return;
                            }
                            varientRatio += ratioInterval;
                        }

                        currentColor.Brightness = 100;
                        SetStaticColor(currentColor);

                        await Task.Delay(staticTime);
                        if (ct.IsCancellationRequested)
                        {
                            return;
                        }

                        varientRatio = 1.0;
                        while (varientRatio > 0)
                        {
                            currentColor.Brightness = (byte)(varientRatio * 100);

                            SetStaticColor(currentColor);

                            await Task.Delay(timeInterval);

                            if (ct.IsCancellationRequested)
                            {
                                return;
                            }
                            varientRatio -= ratioInterval;
                        }

                        // Brightness 0 is sent for the off hold, because the fade-down loop stops
                        // just above zero.
                        currentColor.Brightness = 0;
                        SetStaticColor(currentColor);

                        await Task.Delay(staticTime);
                        if (ct.IsCancellationRequested)
                        {
                            return;
                        }

                        // index grows by one per color, but the modulo at the top of the loop
                        // brings it under len before it is used.
                        index++;
                    } while (!ct.IsCancellationRequested);
                }, ct);

                return (int)ErrorCode.Success;
            }

            /// <summary>
            /// Same brush conversion as the color-cycle overload, at full brightness.
            /// </summary>
            public static int StartBreathingTask(SolidColorBrush[] solidColorBrushs, long cycleTime)
            {
                var convertedColors = new NvColorInfo[solidColorBrushs.Length];
                for (int i = 0; i < solidColorBrushs.Length; i++)
                {
                    convertedColors[i] = new NvColorInfo(
                        solidColorBrushs[i].Color.R,
                        solidColorBrushs[i].Color.G,
                        solidColorBrushs[i].Color.B,
                        100);
                }

                return StartBreathingTask(convertedColors, cycleTime);
            }

            /// <summary>
            /// Same theme lookup as the color-cycle overload. A theme missing from the table throws
            /// before the gate changes.
            /// </summary>
            public static int StartBreathingTask(AnimationTheme theme, long cycleTime)
            {
                _usingAnimationTheme = _animationThemesDictionary[theme];

                var multiColors = _usingAnimationTheme;

                var convertedColors = new NvColorInfo[multiColors.Count];
                for (int i = 0; i < multiColors.Count; i++)
                {
                    convertedColors[i] = new NvColorInfo(
                        multiColors[i].R,
                        multiColors[i].G,
                        multiColors[i].B,
                        100);
                }

                return StartBreathingTask(convertedColors, cycleTime);
            }

            #endregion

            #region SystemVital

            /// <summary>
            /// Reads an embedded resource named filePath from this assembly as a JSON array of
            /// color strings. Each string is converted with ColorConverter and the list is stored
            /// under preset. Loading the same preset twice throws, because Dictionary.Add rejects
            /// duplicate keys. A resource name that is not found yields a null stream, which the
            /// StreamReader constructor rejects.
            /// </summary>
            public static void InitialSystemVitalGradientColorTableFromJson(string filePath, SystemVitalsPreset preset)
            {
                List<Color> colors = new List<Color>();

                using (var fileStreamReader = new System.IO.StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(filePath)))
                {
                    List<string> _colors = JsonConvert.DeserializeObject<List<string>>(fileStreamReader.ReadToEnd());

                    foreach (var color in _colors)
                    {
                        colors.Add((Color)ColorConverter.ConvertFromString(color));
                    }

                    _systemVitalMultiGradientColorTable.Add(preset, colors);
                }
            }

            /// <summary>
            /// Reads an embedded JSON array of ColorCycleTheme entries and stores each theme's
            /// colors. Each Data string goes through BrushConverter and is cast to SolidColorBrush.
            /// A repeated theme makes Add throw partway through, leaving the earlier themes stored.
            /// </summary>
            public static void InitialColorCycleThemesFromJson(string filePath)
            {
                var brushConverter = new BrushConverter();

                using (var fileStreamReader = new System.IO.StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(filePath)))
                {
                    List<ColorCycleTheme> themes = JsonConvert.DeserializeObject<List<ColorCycleTheme>>(fileStreamReader.ReadToEnd());

                    foreach (var theme in themes)
                    {
                        List<Color> colors = new List<Color>();

                        foreach (var data in theme.Data)
                        {
                            colors.Add(((SolidColorBrush)brushConverter.ConvertFromString(data)).Color);
                        }

                        _animationThemesDictionary.Add(theme.Theme, colors);
                    }
                }
            }

            /// <summary>
            /// Starts a background thread that maps a GPU metric to a gradient color once a second.
            /// mode selects usage or temperature. Any other mode leaves the metric at 0, which
            /// shows the first gradient entry.
            /// </summary>
            public static int StartSystemVitalTask(SystemVitalsPreset preset, SystemVitals mode)
            {
                if (TaskIsWorkingOn != UsingLightingTaskEnum.NotUse)
                {
                    OMENEventSource.Log.Warn($"NvApiWrapper.LightControl.SetSystemVitalTask: Task in using, not able to get start a new task");
                    return (int)ErrorCode.LightingTaskOccupied;
                }

                TaskIsWorkingOn = UsingLightingTaskEnum.SystemVital;

                try
                {
                    // An unloaded preset throws here. The catch then runs CancelLightingTask,
                    // which, with the gate at SystemVital, unregisters the callback and returns
                    // the gate to NotUse.
                    _usingSystemVitalGradientColorTable = _systemVitalMultiGradientColorTable[preset];

                    // A leftover thread is stopped first. CancelLightingTask resets the gate to
                    // NotUse, so the next line sets it back to SystemVital.
                    if (_systemVitalsThread != null)
                    {
                        CancelLightingTask();
                        TaskIsWorkingOn = UsingLightingTaskEnum.SystemVital;
                    }

                    // Registers the callback that keeps _gpu_Perf_Data current. The thread below
                    // only reads that field.
                    SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(
                        PERFMONITORID,
                        ReceiveMsg_PerformanceMonitor);

                    _systemVitalsThread = new Thread(new ThreadStart(() =>
                   {
                       try
                       {
                           // Reset clears the signal left by an earlier cancel; otherwise the wait
                           // would return true at once and the loop would never run.
                           _systemVitalsManualResetEvent.Reset();
                           while (!_systemVitalsManualResetEvent.WaitOne(TimeSpan.FromSeconds(1)))
                           {
                               double metricValue = 0;
                               switch (mode)
                               {
                                   case SystemVitals.GpuUtilization:
                                       {
                                           metricValue = _gpu_Perf_Data.UsageInt;
                                           break;
                                       }
                                   case SystemVitals.GpuTemperature:
                                       {
                                           metricValue = _gpu_Perf_Data.TemperatureInt;
                                           break;
                                       }
                               }

                               // Clamping keeps the value in the 0 to 100 range the gradient
                               // setter accepts. For example, a reading of 120 becomes 100.
                               if (metricValue > 100)
                               {
                                   metricValue = 100;
                               }
                               else if (metricValue < 0)
                               {
                                   metricValue = 0;
                               }

                               SystemVitalGradientIdx = (byte)metricValue;
                           }
                       }
                       catch (Exception e)
                       {
                           OMENEventSource.Log.Error("NvApiWrapper.LightControl.SetSystemVitalTask Error: " + e.Message);
                       }
                   }));

                    // A background thread does not keep the process alive at exit, and this one
                    // runs at the lowest scheduling priority.
                    _systemVitalsThread.IsBackground = true;
                    _systemVitalsThread.Priority = ThreadPriority.Lowest;
                    _systemVitalsThread.Start();

                    return (int)ErrorCode.Success;
                }
                catch (Exception e)
                {
                    CancelLightingTask();
                    OMENEventSource.Log.Warn($"NvApiWrapper.LightControl.SetSystemVitalTask: {e.ToString()}");
                    return (int)ErrorCode.UnknownFailed;
                }
            }

            /// <summary>
            /// Latest GPU readings. The performance callback writes them and the vitals thread
            /// reads them, without a lock.
            /// </summary>
            private static PerformanceMonitorData_Simple _gpu_Perf_Data = new PerformanceMonitorData_Simple();

            /// <summary>
            /// Receives messages registered under PERFMONITORID. Only GPU_SIMPLE messages are used:
            /// their SendParameter JSON is deserialized and copied into _gpu_Perf_Data.
            /// </summary>
            private static void ReceiveMsg_PerformanceMonitor(object obj)
            {
                var msg = obj as PerseusRevMsg;
                if (msg.FuncType == (int)Core.Common.Enums.PerformanceMonitorRegisterType.GPU_SIMPLE)
                {
                    string json = (string)(msg.SendParameter);

                    var receive_refreshData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(json);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, receive_refreshData);
                }
            }

            #endregion

            #region AudioPulse

            /// <summary>
            /// Polls the audio monitor every 200 ms and sets the brush color's brightness from the
            /// treble or bass level. Any other mode leaves the brightness unchanged.
            /// </summary>
            public static int StartAudioPulseTask(SolidColorBrush brush, AudioTrebleBass mode)
            {
                if (TaskIsWorkingOn != UsingLightingTaskEnum.NotUse)
                {
                    OMENEventSource.Log.Warn($"NvApiWrapper.LightControl.SetAudioPulseTask: Task in using, not able to get start a new task");
                    return (int)ErrorCode.LightingTaskOccupied;
                }

                TaskIsWorkingOn = UsingLightingTaskEnum.AudioPulse;

                try
                {
                    if (audioMonitor == null)
                    {
                        audioMonitor = AudioMonitor.Instance();
                    }
                    _audioPulseColor = brush.Color;

                    _cts = new CancellationTokenSource();
                    var cancelToken = _cts.Token;

                    _continueslyLightingControl = Task.Run(async () =>
                    {
                        // Audio sampling is switched on inside the task; CancelLightingTask
                        // switches it off.
                        audioMonitor.SetAudioMonitor(true);
                        do
                        {
                            try
                            {
                                switch (mode)
                                {
                                    case AudioTrebleBass.Treble:
                                        // The level is cast to byte before the setter sees it, and
                                        // the setter drops any value above 100.
                                        AudioPulseBrightness = (byte)(audioMonitor.HighValue);
                                        break;
                                    case AudioTrebleBass.Bass:
                                        AudioPulseBrightness = (byte)(audioMonitor.LowValue);
                                        break;
                                    default:
                                        {
                                            break;
                                        }
                                }

                                // Cancelling during this delay makes Task.Delay throw. The catch
                                // below logs it, and the loop condition then ends the task.
                                await Task.Delay(200, cancelToken);
                            }
                            catch (Exception e)
                            {
                                OMENEventSource.Log.Error("NvApiWrapper.LightControl.StartAudioPulseTask Error: " + e.Message);
                            }
                        } while (!cancelToken.IsCancellationRequested);
                    }, cancelToken);

                    return (int)ErrorCode.Success;
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Warn($"NvApiWrapper.LightControl.SetAudioPulseTask: {e.ToString()}");
                    return (int)ErrorCode.UnknownFailed;
                }
            }

            #endregion

            /// <summary>
            /// Stops the running animation, then disposes the audio monitor if one was ever
            /// fetched.
            /// </summary>
            public static void Dispose()
            {
                CancelLightingTask();
                if (audioMonitor != null)
                {
                    audioMonitor.Dispose();
                }
            }

            /// <summary>
            /// The key for both AddPerformanceMonitorCallback and
            /// DismissPerformanceMonitorCallback. The two must match for the callback to be
            /// removed.
            /// </summary>
            private const string PERFMONITORID = "TuringBg.NvApi";

            /// <summary>
            /// Shape of each entry in the theme JSON: an AnimationTheme value under
            /// "AnimationTheme" and a list of color strings under "Data".
            /// </summary>
            internal class ColorCycleTheme
            {
                [JsonProperty("AnimationTheme")]
                public AnimationTheme Theme
                {
                    get; set;
                }

                [JsonProperty("Data")]
                public List<string> Data
                {
                    get; set;
                }
            }
        }
    }
}
