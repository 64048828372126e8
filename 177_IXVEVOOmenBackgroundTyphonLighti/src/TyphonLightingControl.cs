/*
 * Drives a HID lighting device from settings stored under a current-user registry key.
 * ResetLighting is the single entry point: it stops any running effect thread and reads the saved
 * mode. It then either sends a one-shot command (static colors, color loop, off) or starts a
 * background thread that pushes a new frame every second from CPU and GPU figures, or every 200 ms
 * from audio levels. The vitals figures arrive through a performance-monitor callback that
 * overwrites two static snapshots, which the vitals thread only reads. Two static reset events end
 * the loops, and Dispose stops both loops before releasing the device.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Logger;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.Background.TyphonLightingBg
{
    public class TyphonLightingControl
    {
        /// <summary>
        /// Handle obtained from the HSA client in the constructor. Every device call passes it, and
        /// Dispose closes it only when it is greater than zero.
        /// </summary>
        private int handleIndex;

        private TyphonLightingHsaClient hsaClient;

        /// <summary>
        /// Open subkey that holds all lighting settings. It is null if the parent key could not be
        /// created, and then ResetLighting does nothing.
        /// </summary>
        private RegistryKey myRootReg;

        /// <summary>
        /// Phase 0 holds the static-mode colors, and phases 1 through totalPhase feed the color
        /// loop.
        /// </summary>
        private const int staticPhaseIndex = 0;
        private const int totalPhase = 4;

        /// <summary>
        /// Values stored under CurrMode. Any other value leaves the device untouched.
        /// </summary>
        private const int StaticMode = 1;
        private const int ColorLoopMode = 2;
        private const int SystemVitalsMode = 3;
        private const int AudioPulseMode = 4;
        private const int OffMode = 5;

        /// <summary>
        /// Static, so it is shared by all instances. Set ends the vitals loop, and the thread calls
        /// Reset before it starts looping.
        /// </summary>
        private static ManualResetEvent systemVitalsManualResetEvent = new ManualResetEvent(false);

        private Thread systemVitalsThread;

        private AudioMonitor audioMonitor;

        private static ManualResetEvent audioPulseManualResetEvent = new ManualResetEvent(false);

        private Thread audioPulseThread;

        /// <summary>
        /// The declaration order gives the byte compared with each package's Monitor value: CPU
        /// utilization 0, GPU utilization 1, CPU temperature 2, GPU temperature 3.
        /// </summary>
        private enum SystemVitals : byte
        {
            CpuUtilization,
            GpuUtilization,
            CpuTemperature,
            GpuTemperature,
        }

        private const string keyPath = @"SOFTWARE\IXVEVO\OMEN Ally";
        private const string keyRootKeyName = @"TyphonLed";
        private const string keyCurrMode = "CurrMode";
        private const string keyBrightnessStatic = "BStatic";
        private const string keyBrightnessColorShow = "BColorShow";
        private const string keyBrightnessSysMon = "BSysMon";
        private const string keyBrightnessAudio = "BAudio";
        private const string keyPhase = "P";
        private const string keyZone = "Z";
        private const string keyDuration = "Duration";
        private const string keySysMon = "SysMon";
        private const string keySysMonPreset = "SysMonPre";
        private const string keyAudioA = "AudioA";
        private const string keyAudioB = "AudioB";
        /// <summary>
        /// True once system-vitals mode has been applied. While it is false, entering that mode
        /// first turns the lights off.
        /// </summary>
        public bool IsSystemVitalsStart = false;

        /// <summary>
        /// Latest GPU and CPU figures. ReceiveMsg_PerformanceMonitor overwrites them and the vitals
        /// thread reads them once per second.
        /// </summary>
        private static PerformanceMonitorData_Simple _gpu_Perf_Data = new PerformanceMonitorData_Simple();
        private static PerformanceMonitorData_Simple _cpu_Perf_Data = new PerformanceMonitorData_Simple();
        private const string PERFMONITORID = "TyphonLightingBg";

        public TyphonLightingControl()
        {
            hsaClient = new TyphonLightingHsaClient();
            // Runs the async lookup on the thread pool and blocks on Result, so the handle is
            // known before any lighting call.
            handleIndex = Task.Run(async () => { return await hsaClient.GetTyphonHidHandler(); }).Result;

            audioMonitor = AudioMonitor.Instance();

            // CreateSubKey opens the key, or creates it if it is missing. The parent is disposed
            // once the child is open, while myRootReg stays open for the object's lifetime.
            var reg1 = Registry.CurrentUser.CreateSubKey(keyPath);
            if (reg1 == null)
            {
                return;
            }

            myRootReg = reg1.CreateSubKey(keyRootKeyName);
            reg1.Dispose();
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and a command may still be in
        /// flight when it returns. A missing or wrongly typed registry value throws on its int cast
        /// and is logged by the catch below.
        /// </summary>
        public async void ResetLighting()
        {
            int brightness;
            if (myRootReg == null)
            {
                return;
            }

            // Both loops are stopped first so that at most one effect thread drives the device
            // after the mode change.
            StopSystemVitalsThread();
            StopAudioPulseThread();

            // With no CurrMode value stored, the device keeps its current state.
            int? mode = (int?)myRootReg.GetValue(keyCurrMode);
            if (!mode.HasValue)
            {
                return;
            }

            try
            {
                switch (mode.Value)
                {
                    case StaticMode:
                        brightness = (int)myRootReg.GetValue(keyBrightnessStatic);
                        var staticColorSettings = GetPhaseColorSettings(staticPhaseIndex);
                        await hsaClient.SetStaticColor(handleIndex, (byte)brightness, staticColorSettings);
                        break;

                    case ColorLoopMode:
                        brightness = (int)myRootReg.GetValue(keyBrightnessColorShow);
                        int duration = (int)myRootReg.GetValue(keyDuration);

                        List<SolidColorBrush[]> _colorsForAllPhase = new List<SolidColorBrush[]>();
                        // Phases 1 to 4 are read in order, and a phase whose subkey is missing is
                        // skipped. The list can therefore hold fewer than four color sets: if only
                        // P1 and P3 exist, it holds two.
                        for (int phase = 1; phase <= totalPhase; phase++)
                        {
                            SolidColorBrush[] colorSettings = GetPhaseColorSettings(phase);
                            if (colorSettings != null)
                            {
                                _colorsForAllPhase.Add(colorSettings);
                            }
                        }

                        await hsaClient.SetColorLoop(handleIndex, (byte)brightness, (short)duration, _colorsForAllPhase);

                        break;

                    case SystemVitalsMode:
                        // The lights go off only on entry into this mode. A reset while the mode
                        // is already active (flag still true) restarts the thread without the
                        // blank frame.
                        if (!IsSystemVitalsStart)
                        {
                            await hsaClient.SetLightingOff(handleIndex);
                        }

                        systemVitalsThread = new Thread(async () =>
                        {
                            // Registers for CPU and GPU figures under a fixed id, and
                            // StopSystemVitalsThread unregisters that same id.
                            SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(PERFMONITORID, ReceiveMsg_PerformanceMonitor);

                            List<SystemVitalsCommandPackage> commandPackages = new List<SystemVitalsCommandPackage>();
                            try
                            {
                                brightness = (int)myRootReg.GetValue(keyBrightnessSysMon);
                                // Reads four slots, SysMon0 to SysMon3 and SysMonPre0 to
                                // SysMonPre3, each pairing a SystemVitals value with a preset. A
                                // missing value is logged and ends the thread before the loop
                                // starts.
                                for (int i = 0; i < 4; i++)
                                {
                                    SystemVitalsCommandPackage package = new SystemVitalsCommandPackage();
                                    package.Monitor = (byte)(int)myRootReg.GetValue(keySysMon + i.ToString());
                                    package.Preset = (byte)(int)myRootReg.GetValue(keySysMonPreset + i.ToString());
                                    commandPackages.Add(package);
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError(ex.Message);
                                return;
                            }

                            // WaitOne returns false on each one-second timeout, so a frame is sent
                            // every second until StopSystemVitalsThread sets the event.
                            systemVitalsManualResetEvent.Reset();
                            while (!systemVitalsManualResetEvent.WaitOne(TimeSpan.FromSeconds(1)))
                            {
                                try
                                {
                                    double value = 0;
                                    // Walks the vitals in declaration order. Every case reassigns
                                    // value, so it holds the figure for the current vital.
                                    var vitals = Enum.GetNames(typeof(SystemVitals));
                                    foreach (var vital in vitals)
                                    {
                                        SystemVitals vitalType = (SystemVitals)Enum.Parse(typeof(SystemVitals), vital);
                                        switch (vitalType)
                                        {
                                            case SystemVitals.CpuUtilization:
                                                value = _cpu_Perf_Data.UsageInt;
                                                break;
                                            case SystemVitals.GpuUtilization:
                                                value = _gpu_Perf_Data.UsageInt;
                                                break;
                                            case SystemVitals.CpuTemperature:
                                                value = _cpu_Perf_Data.TemperatureInt;
                                                break;
                                            case SystemVitals.GpuTemperature:
                                                value = _gpu_Perf_Data.TemperatureInt;
                                                break;
                                        }

                                        // Clamps the figure to the 0 to 100 range of a percentage
                                        // before the byte cast. For example, a GPU temperature of
                                        // 105 becomes 100.
                                        if (value > 100)
                                        {
                                            value = 100;
                                        }
                                        else if (value < 0)
                                        {
                                            value = 0;
                                        }
                                        // Every slot watching this vital gets the figure, so two
                                        // slots can show the same vital. The changed package is
                                        // stored back into the list at its index.
                                        for (int pIndex = 0; pIndex < commandPackages.Count; pIndex++)
                                        {
                                            SystemVitalsCommandPackage pack = commandPackages[pIndex];
                                            if (pack.Monitor == (byte)vitalType)
                                            {
                                                pack.Percentage = (byte)value;
                                                commandPackages[pIndex] = pack;
                                            }
                                        }
                                    }

                                    // One command carries all four slots with their latest
                                    // percentages. A failed send is logged, and the next tick
                                    // sends again.
                                    await hsaClient.SetSystemVitalsColor(handleIndex, (byte)brightness, commandPackages);
                                }
                                catch (Exception ex)
                                {
                                    LogError(ex.Message);
                                }
                            }
                        });
                        // A background thread does not keep the process alive, and the lowest
                        // priority keeps the polling from competing with foreground work.
                        systemVitalsThread.IsBackground = true;
                        systemVitalsThread.Priority = ThreadPriority.Lowest;
                        systemVitalsThread.Start();
                        break;

                    case AudioPulseMode:
                        audioPulseThread = new Thread(async () =>
                        {
                            Color trebleBrush;
                            Color bassBrush;
                            try
                            {
                                brightness = (int)myRootReg.GetValue(keyBrightnessAudio);

                                int _colorHex = (int)myRootReg.GetValue(keyAudioA);
                                // Each stored int becomes a #RRGGBB string: 0xFF8000 gives FF8000,
                                // and 255 gives FF, padded to 0000FF. AudioA is the treble color
                                // and AudioB the bass color.
                                trebleBrush = (Color)ColorConverter.ConvertFromString("#" + _colorHex.ToString("X").PadLeft(6, '0'));
                                _colorHex = (int)myRootReg.GetValue(keyAudioB);
                                bassBrush = (Color)ColorConverter.ConvertFromString("#" + _colorHex.ToString("X").PadLeft(6, '0'));
                            }
                            catch (Exception ex)
                            {
                                LogError(ex.Message);
                                return;
                            }

                            audioPulseManualResetEvent.Reset();
                            // The audio monitor is switched on only after both colors parse, so a
                            // bad setting leaves it off.
                            audioMonitor.SetAudioMonitor(true, this.GetFullFilePath());

                            // Every 200 ms the current high and low levels are sent with their
                            // colors, until StopAudioPulseThread sets the event.
                            while (!audioPulseManualResetEvent.WaitOne(TimeSpan.FromMilliseconds(200)))
                            {
                                try
                                {
                                    byte highValue = (byte)audioMonitor.HighValue;
                                    byte lowValue = (byte)audioMonitor.LowValue;
                                    await hsaClient.SetAudioPulseColor(handleIndex, (byte)brightness, highValue, trebleBrush, lowValue, bassBrush);
                                }
                                catch (Exception ex)
                                {
                                    LogError(ex.Message);
                                }
                            }
                        });
                        audioPulseThread.IsBackground = true;
                        audioPulseThread.Priority = ThreadPriority.Lowest;
                        audioPulseThread.Start();
                        break;

                    case OffMode:
                        await hsaClient.SetLightingOff(handleIndex);
                        break;
                }

                // Set only after the mode's command was sent or its thread started. An exception
                // above skips this line and leaves the previous value.
                IsSystemVitalsStart = mode.Value == SystemVitalsMode;
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
            }
        }

        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            PerseusRevMsg perseusRev = (PerseusRevMsg)obj;
            // FuncType 0 carries GPU figures and 1 carries CPU figures, each as a JSON string in
            // SendParameter. Other types are ignored.
            if (perseusRev.FuncType == 0)
            {
                PerformanceMonitorData_Simple newData;
                newData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(perseusRev.SendParameter as string);
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, newData);
            }
            else if (perseusRev.FuncType == 1)
            {
                PerformanceMonitorData_Simple newData;
                newData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(perseusRev.SendParameter as string);
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, newData);
            }
        }

        /// <summary>
        /// Returns ten brushes, one per zone Z0 to Z9 of subkey P followed by phaseIndex, or null
        /// when that subkey is missing. A missing zone value defaults to 0, which gives black
        /// (#000000).
        /// </summary>
        private SolidColorBrush[] GetPhaseColorSettings(int phaseIndex)
        {
            var settings = new SolidColorBrush[10];

            using (var reg = myRootReg.OpenSubKey(keyPhase + phaseIndex.ToString()))
            {
                if (reg == null)
                {
                    return null;
                }

                for (int i = 0; i < 10; i++)
                {
                    int hexValue = (int)reg.GetValue(keyZone + i.ToString(), 0);
                    Color _color = (Color)ColorConverter.ConvertFromString("#" + hexValue.ToString("X").PadLeft(6, '0'));
                    settings[i] = new SolidColorBrush(_color);
                }
            }

            return settings;
        }

        public void StopSystemVitalsThread()
        {
            if (systemVitalsThread == null)
            {
                return;
            }

            // Setting the event lets the loop exit at its next wait. On runtimes without thread
            // abort, Abort throws PlatformNotSupportedException, which is ignored, so there the
            // event alone stops the thread.
            systemVitalsManualResetEvent.Set();
            try
            {
                systemVitalsThread.Abort();
            }
            catch (PlatformNotSupportedException)
            {
            }
            systemVitalsThread = null;
            // Dismissing the callback stops performance data arriving for this id.
            SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(PERFMONITORID);
        }

        public void StopAudioPulseThread()
        {
            // Runs before the null check, so the audio monitor is switched off even when no pulse
            // thread exists.
            audioMonitor.SetAudioMonitor(false, this.GetFullFilePath());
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
        }

        /// <summary>
        /// Stops both loops before releasing the audio monitor and the device handle. Because this
        /// is async void, the handle may still be closing after it returns.
        /// </summary>
        public async void Dispose()
        {
            StopSystemVitalsThread();
            StopAudioPulseThread();
            audioMonitor.Dispose();

            if (handleIndex > 0)
            {
                await hsaClient.CloseTyphonHidHandler(handleIndex);
            }
        }

        /// <summary>
        /// Returns the path of this source file, which the compiler fills in. It is passed to the
        /// audio monitor when it is switched on and off.
        /// </summary>
        private string GetFullFilePath([CallerFilePath] string filePath = "") => filePath;

        /// <summary>
        /// Prefixes each message with the component name and the calling member's name, which
        /// CallerMemberName fills in.
        /// </summary>
        private void LogError(string msg, [CallerMemberName] string callerName = "")
        {
            OMENEventSource.Log.Error($"TyphonLightingBg ({callerName}) : {msg}");
        }
    }
}
