/*
 * Runs a background service that drives daisy-chained fans, either at fixed speeds or from
 * temperature curves. Initial opens a per-session command pipe and a shared performance-monitor
 * pipe, registers FanChange with SqDaisyChainControl and subscribes to profile changes. FanChange,
 * a profile change or a display-on report starts a single background loop. Once per second that
 * loop copies the latest CPU and GPU temperatures received on the monitor pipe, smooths the CPU
 * value with an asymmetric EWMA, maps each curve fan's temperature through its step table and
 * sends out all speeds. Pipe commands set one fan or one group directly, sharing ApplySettingsLock
 * with the loop so a command never lands in the middle of a round.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.DaisyChain.Enums;
using IXVEVO.Omen.Core.Common.DaisyChain.Structs;
using IXVEVO.Omen.Core.Common.DaisyChain.Utilities;
using IXVEVO.Omen.Core.Common.DialogAware.DaisyChain;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.PerformanceData;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.Background.DaisyChainFanBg
{
    public class Entry : BaseEntry
    {
        /// <summary>
        /// Guards creation and teardown of _threadMonitor, so StartMonitorThread and
        /// StopDaisyChainFanCurveAlgorithm never interleave; a new thread is only created while the
        /// field is null.
        /// </summary>
        private readonly object _lock = new object();
        PipeServer _pipeServer;
        /// <summary>
        /// Set by UserLock and cleared by UserUnlock; while it is true, a display-on report does
        /// not restart fan control.
        /// </summary>
        private bool IsUserLock = false;

        #region PerformanceMonitor
        PipeServer _pipeServer_PerformanceMonitor;
        /// <summary>
        /// Latest GPU and CPU readings from the monitor pipe; GetSystemTemperatureData copies them
        /// each round, so the loop's temperatures change only when new messages arrive.
        /// </summary>
        protected PerformanceMonitorData_Simple _gpu_Perf_Data;
        protected PerformanceMonitorData_Simple _cpu_Perf_Data;
        Thread _threadMonitor;
        /// <summary>
        /// Round counter used only in debug text; it wraps from 29 back to 0, so the logged round
        /// number cycles from 1 to 30.
        /// </summary>
        int _increaseCounter = 0;

        /// <summary>
        /// FanChange, command handling and every loop round replace this list from storage rather
        /// than editing it, so readers on other threads see whichever list was assigned last.
        /// </summary>
        public List<DaisyChainFanControlItem> AllDaisyChainFanList { get; set; } = new List<DaisyChainFanControlItem>();

        /// <summary>
        /// Single-slot gate shared by pipe commands and the monitor loop, so reloading the fan list
        /// and sending speeds happen as one step for each holder.
        /// </summary>
        public SemaphoreSlim ApplySettingsLock { get; } = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Static storage helper built on the profile storage for the "DaisyChain" key; every fan
        /// list in this class is read from it, and FanChange writes the list back into it.
        /// </summary>
        public static DaisyChainFanUtility DaisyChainFanStorageHelper { get; set; } = new DaisyChainFanUtility(
            IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService.ProfileFactory.CreateProfileStorage("DaisyChain", null));

        public override bool Initial()
        {
            base.Initial();
            InitialPipe();

            OMENEventSource.Log.Info("DaisyChainFanBg Initial");
            // Initial never starts the monitor thread itself; a FanChange callback, a profile
            // change or a display-on report is needed.
            SqDaisyChainControl.RegisterFanChange(FanChange);
            SqDaisyChainControl.IsAttached = true;
            // Each profile switch restarts the loop through OnProfileChanged.
            IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService.ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);

            return true;
        }

        public void InitialPipe()
        {
            OMENEventSource.Log.Info("DaisyChainFanBg InitialPipe");

            // The command pipe name ends with the session id, so each user session gets its own
            // server; the monitor pipe below uses a fixed name.
            _pipeServer = new PipeServerV3("IXVEVO.Omen.Background.DaisyChainFanBgStr" + Process.GetCurrentProcess().SessionId, ReceiveMsg);
            _pipeServer.StartServer();
            OMENEventSource.Log.Info("DaisyChainFanBg InitialPipe start with string IXVEVO.Omen.Background.DaisyChainFanBgStr" + Process.GetCurrentProcess().SessionId);

            // The monitor pipe is created on a worker task, so Initial returns without waiting for
            // it; the null check keeps a repeated InitialPipe call from opening a second monitor
            // server.
            Task.Factory.StartNew(() =>
            {
                if (_pipeServer_PerformanceMonitor == null)
                {
                    _pipeServer_PerformanceMonitor = new PipeServerV3("IXVEVO.Omen.Background.DaisyChainFanBgStr.PerformanceMonitor", ReceiveMsg_PerformanceMonitor);
                    _pipeServer_PerformanceMonitor.StartServer();

                    OMENEventSource.Log.Info("DaisyChainFanBg InitialPipe start with string IXVEVO.Omen.Background.LCDDisplayHelper.PerformanceMonitor" + Process.GetCurrentProcess().SessionId);
                    // Both registrations pass the monitor pipe name, and
                    // ReceiveMsg_PerformanceMonitor stores the GPU_SIMPLE and CPU_SIMPLE messages
                    // that arrive on it.
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, "IXVEVO.Omen.Background.DaisyChainFanBgStr.PerformanceMonitor", PerformanceMonitorRegisterType.GPU_SIMPLE);
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, "IXVEVO.Omen.Background.DaisyChainFanBgStr.PerformanceMonitor", PerformanceMonitorRegisterType.CPU_SIMPLE);
                }
            });
        }

        private void ReceiveMsg(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainFanBg ReceiveMsg");
            try
            {
                // A payload of another type makes the cast throw, which the outer catch logs; a
                // null payload returns without action.
                PerseusRevMsg msg = (PerseusRevMsg)obj;
                if (msg == null)
                {
                    return;
                }
                else
                {
                    // A FuncType outside DaisyChainFanCommand logs with a blank name and matches
                    // no case, so nothing happens.
                    OMENEventSource.Log.Info("DaisyChainFanBg DaisyChainFanCommand: " + Enum.GetName(typeof(DaisyChainFanCommand), msg.FuncType));
                    switch (msg.FuncType)
                    {
                        case (int)DaisyChainFanCommand.Fan:
                            {
                                // The payload is parsed before the semaphore is taken, so a
                                // malformed payload throws to the outer catch without touching the
                                // semaphore.
                                DaisyChainFanSendParameter para = JsonConvert.DeserializeObject<DaisyChainFanSendParameter>(msg.SendParameter as string);
                                try
                                {
                                    ApplySettingsLock.Wait();
                                    UpdateAllDaisyChainFanList();
                                    // The speed is sent at once, but the next loop round sends
                                    // every fan's stored FanRPM or curve value again and can
                                    // replace it.
                                    ApplyDaisyChainFanSetting(para.FanId, para.FanRPM);
                                }
                                catch (Exception ex)
                                {
                                    OMENEventSource.Log.Error("DaisyChainFanBg DaisyChainFanCommand.Fan " + ex.ToString());
                                }
                                finally
                                {
                                    ApplySettingsLock.Release();
                                }
                                break;
                            }

                        case (int)DaisyChainFanCommand.Group:
                            {
                                DaisyChainFanSendParameter para = JsonConvert.DeserializeObject<DaisyChainFanSendParameter>(msg.SendParameter as string);
                                try
                                {
                                    ApplySettingsLock.Wait();
                                    // Group membership is read from the list just loaded under the
                                    // lock, so fans assigned to the group in storage since the
                                    // last round are included.
                                    UpdateAllDaisyChainFanList();
                                    ApplyDaisyChainGroupSetting(para);
                                }
                                catch (Exception ex)
                                {
                                    OMENEventSource.Log.Error("DaisyChainFanBg DaisyChainFanCommand.Group " + ex.ToString());
                                }
                                finally
                                {
                                    ApplySettingsLock.Release();
                                }
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("DaisyChainFanBg receive msg " + ex.ToString());
            }
        }

        private void FanChange()
        {
            OMENEventSource.Log.Info("DaisyChainFanBg FanChange");
            try
            {
                // The list is read from storage and written back as JSON; TypeNameHandling.All
                // embeds .NET type names for every object so polymorphic members can be restored
                // when read.
                AllDaisyChainFanList = DaisyChainFanStorageHelper.GetAllDaisyChainFans();
                string value = JsonConvert.SerializeObject(AllDaisyChainFanList, new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.All,
                    Formatting = Formatting.Indented
                });
                DaisyChainFanStorageHelper.DaisyChainFans = value;
                // Starts the monitor loop if none exists; while one is running the call has no
                // effect.
                StartMonitorThread();
            }
            catch (Exception ex)
            {
                // A failure is logged at Info level, and the loop is not started for that change.
                OMENEventSource.Log.Info("DaisyChainFanBg FanChange ex: " + ex.ToString());
            }
        }

        private void InitializeFanSpeed()
        {
            foreach (DaisyChainFanControlItem item in AllDaisyChainFanList)
            {
                // Only fixed-speed fans are set here; curve fans get their speed from the loop.
                if (!item.IsDynamicFanCurve)
                {
                    SqDaisyChainControl.SetFanSpeed(item.FanId, item.FanRPM);
                }
            }
        }

        private void SetAllFanSpeeds(Dictionary<string, int> allFanSpeeds)
        {
            foreach (DaisyChainFanControlItem item in AllDaisyChainFanList)
            {
                // Fans missing from the map, such as curve fans without a table, keep whatever
                // speed they had; ids in the map but absent from the list are ignored.
                if (allFanSpeeds.ContainsKey(item.FanId))
                {
                    SqDaisyChainControl.SetFanSpeed(item.FanId, allFanSpeeds[item.FanId]);
                }
            }
        }

        private void UpdateAllDaisyChainFanList()
        {
            AllDaisyChainFanList = DaisyChainFanStorageHelper.GetAllDaisyChainFans();
        }

        private void ApplyDaisyChainFanSetting(string fanId, int fanRPM)
        {
            SqDaisyChainControl.SetFanSpeed(fanId, (int)fanRPM);
        }

        private void ApplyDaisyChainGroupSetting(DaisyChainFanSendParameter parameter)
        {
            // Fans are matched by FanGroupId against the freshly loaded list; with no match, an
            // empty id list is still passed to SetGroupSpeed.
            var fanIds = new List<string>();
            foreach (var fan in AllDaisyChainFanList)
            {
                if (fan.FanGroupId == parameter.GroupId)
                {
                    fanIds.Add(fan.FanId);
                }
            }

            SqDaisyChainControl.SetGroupSpeed(fanIds, parameter.FanRPM);
        }

        private void OnProfileChanged()
        {
            OMENEventSource.Log.Info("DaisyChainFanBg OnProfileChanged");
            // Stopping aborts the loop and unregisters monitoring; after a one-second pause that
            // blocks the caller's thread, starting re-registers monitoring and spawns a new loop
            // thread.
            StopDaisyChainFanCurveAlgorithm();
            Thread.Sleep(1000);
            StartDaisyChainFanCurveAlgorithm();
        }

        #endregion

        #region EWMA
        /// <summary>
        /// Starts at 0, so unless ResetEwmaCpuTemp runs first, the smoothed value climbs from 0
        /// toward the real temperature over several rounds.
        /// </summary>
        public double EWMA_CPU_Temp { get; set; } = 0;

        /// <summary>
        /// Calculate EWMA_Temp by parameter lamda_Increase and lamda_Decrease.
        /// </summary>
        /// <param name="customTable"></param>
        public void CalculateEWMA(DtSwFanControlCustom customTable)
        {
            CalculateEWMA(customTable.Lamda_Increase, customTable.Lamda_Decrease);
        }

        /// <summary>
        /// Calculate EWMA_Temp by parameter lamda_Increase and lamda_Decrease.
        /// </summary>
        /// <param name="lamdaIncrease"></param>
        /// <param name="lamdaDecrease"></param>
        public void CalculateEWMA(double lamdaIncrease, double lamdaDecrease)
        {
            // Rising readings use lamdaIncrease and falling ones lamdaDecrease, so the two
            // directions can react at different rates. With EWMA 40, reading 60 and lamdaIncrease
            // 0.5 the result is 0.5*60 + 0.5*40 = 50; with EWMA 50, reading 40 and lamdaDecrease
            // 0.1 it is 0.1*40 + 0.9*50 = 49.
            if (CpuTemp >= EWMA_CPU_Temp)
            {
                EWMA_CPU_Temp = lamdaIncrease * CpuTemp + (1.0 - lamdaIncrease) * EWMA_CPU_Temp;
            }
            else
            {
                EWMA_CPU_Temp = lamdaDecrease * CpuTemp + (1.0 - lamdaDecrease) * EWMA_CPU_Temp;
            }
        }

        /// <summary>
        /// Reset EWMA_CPU_Temp
        /// </summary>
        public void ResetEwmaCpuTemp()
        {
            // Snaps the smoothed value to the current raw reading, dropping all earlier history.
            EWMA_CPU_Temp = CpuTemp;
        }

        #endregion

        #region Variables

        /// <summary>
        /// IsRunning
        /// </summary>
        public bool IsRunning { get; private set; } = false;

        /// <summary>
        /// Is Need to Reset Fan Control Parameters
        /// </summary>
        public bool NeedResetParam { get; set; } = false;

        #endregion

        #region SensorData
        /// <summary>
        /// Sensor data.
        /// CPU Temperature
        /// </summary>
        public double CpuTemp { get; set; } = 0.0;

        /// <summary>
        /// Sensor data.
        /// GPU Temperature
        /// </summary>
        public double GpuTemp { get; set; } = 0.0;

        #endregion

        #region Function

        /// <summary>
        /// Start monitor thread.
        /// </summary>
        public void StartMonitorThread()
        {
            lock (_lock)
            {
                // Repeated calls while a thread exists do nothing; IsRunning is set before Start
                // so the new loop does not exit on its first check.
                if (_threadMonitor == null)
                {
                    IsRunning = true;
                    OMENEventSource.Log.Info("DaisyChainFanBg StartMonitorThread");
                    _threadMonitor = new Thread(MonitorThread);
                    // A background thread does not keep the process alive at shutdown.
                    _threadMonitor.IsBackground = true;
                    _threadMonitor.Start();
                }
            }
        }

        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            // There is no try block here, so a failed cast or parse is not caught in this method;
            // function types other than GPU_SIMPLE and CPU_SIMPLE are dropped.
            PerseusRevMsg msg = (PerseusRevMsg)obj;

            if (msg.FuncType == (int)PerformanceMonitorRegisterType.GPU_SIMPLE)
            {
                PerformanceMonitorData_Simple perfData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(msg.SendParameter as String);
                // The field is passed by ref, so the helper can fill or replace the value the loop
                // reads on its next round.
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, perfData);
            }
            else if (msg.FuncType == (int)PerformanceMonitorRegisterType.CPU_SIMPLE)
            {
                PerformanceMonitorData_Simple perfData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(msg.SendParameter as String);
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, perfData);
            }
        }

        /// <summary>
        /// Dynamic Tuning Fan Control Thread
        /// </summary>
        public void MonitorThread(Object data)
        {
            // The thread argument is not used; the thread runs until IsRunning turns false or the
            // thread is aborted.
            DynamicFanCurveAlgo();
        }

        /// <summary>
        /// Dynamic Fan Control Algorithm
        /// </summary>
        private void DynamicFanCurveAlgo()
        {
            // The first round starts one second after the thread does.
            Thread.Sleep(1000);
            while (IsRunning)
            {
                try
                {
                    // The whole round runs under ApplySettingsLock, so pipe commands wait for it.
                    // Release and the one-second sleep sit in finally, so the sleep happens
                    // outside the lock and a failed round still waits one second before the next.
                    ApplySettingsLock.Wait();
                    DebugLog(nameof(DynamicFanCurveAlgo), "");
                    DebugLog(nameof(DynamicFanCurveAlgo), "----- Round (" + (_increaseCounter + 1) + ") -----");
                    // ResetParameters sets this flag, and here it is only cleared; nothing else in
                    // the round reads it.
                    if (NeedResetParam)
                    {
                        NeedResetParam = false;
                    }

                    #region Get System Parameter info
                    // Get all temperature information
                    GetSystemTemperatureData();
                    #endregion

                    #region Manual Mode Fan Speed Control
                    ProcessManualMode();
                    #endregion

                    // Keeps the counter in 0..29: after round value 29 it becomes (29 + 1) % 30 =
                    // 0.
                    _increaseCounter = (_increaseCounter + 1) % 30;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"DaisyChainFanBg DynamicFanCurveAlgo ex: {ex}");
                }
                finally
                {
                    ApplySettingsLock.Release();
                    Thread.Sleep(1000);
                }
            }
        }

        public void ProcessManualMode()
        {
            // Storage is read again every round, so fan edits saved elsewhere take effect within
            // about a second.
            AllDaisyChainFanList = DaisyChainFanStorageHelper.GetAllDaisyChainFans();

            var curveFan = AllDaisyChainFanList.FirstOrDefault(f => f.FanCurveInfo != null);
            if (AllDaisyChainFanList.Count > 0 && curveFan != null)
            {
                // The CPU EWMA advances once per pass, using the curve factors of the first fan
                // that has a curve table for all fans.
                CalculateEWMA(curveFan.FanCurveInfo);
            }

            // Built new each round; a duplicate FanId makes Add throw, the loop logs the failure
            // and no speeds are sent that round.
            Dictionary<string, int> allFanSpeeds = new Dictionary<string, int>();

            foreach (var fan in AllDaisyChainFanList)
            {
                if (fan.IsDynamicFanCurve)
                {
                    DaisyChainFanCurveType FanCurveType = fan.FanCurveType;
                    DtSwFanControlCustom customTable = fan.FanCurveInfo;
                    // A curve fan with no table, or with a negative computed speed, gets no entry
                    // and keeps its current speed.
                    if (customTable != null)
                    {
                        var tmp = FanControlTuning(FanCurveType, customTable);
                        if (tmp >= 0)
                        {
                            allFanSpeeds.Add(fan.FanId, tmp);
                        }
                    }
                }
                else
                {
                    // Fixed fans are sent their stored FanRPM every round, which also replaces any
                    // speed a direct Fan command set since then.
                    var b = fan.FanRPM;
                    allFanSpeeds.Add(fan.FanId, b);
                }
            }
            SetAllFanSpeeds(allFanSpeeds);
        }

        protected int GetMappedFanSpeed(int percentageSpeed)
        {
            int Upper = 100;
            int Lower = IXVEVO.Omen.Core.Model.Device.Models.PerformanceControlHelper.PlatformSettings.DtManualFanSliderLowerBound;

            // Maps a 0..100 slider value onto Lower..100. If the platform bound were 30, ratio is
            // 70/100 = 0.7, so 50 maps to 30 + 35 = 65, 0 gives 30 and 100 gives 100; the int cast
            // truncates, so 33 maps to 30 + (int)23.1 = 53.
            float ratio = (float)(Upper - Lower) / Upper;
            int ManualFanSpeed = Lower + (int)(percentageSpeed * ratio);

            return ManualFanSpeed;
        }

        /// <summary>
        /// Calculate Fan Speed based on temperature.
        /// </summary>
        /// <param name="referenceTemp"></param>
        /// <param name="customTable"></param>
        public int FanControlTuning(DaisyChainFanCurveType referenceTemp, DtSwFanControlCustom customTable)
        {
            // CPU curves are fed the smoothed EWMA value and GPU curves the raw reading; the
            // result is the step-table entry, not an interpolated value.
            int FanControlResult = FanTuning(customTable, GetSettingTemperature(referenceTemp));
            DebugLog(nameof(FanControlTuning), $"===== Fan Control: Calculated fan result: {FanControlResult} RPM =====");

            return FanControlResult;
        }

        /// <summary>
        /// Calculate Fan Speed based on temperature.
        /// </summary>
        /// <param name="customTable"></param>
        /// <param name="temperature"></param>
        private int FanTuning(DtSwFanControlCustom customTable, int temperature)
        {
            try
            {
                // A step lookup with clamping at both ends. With temperatures [30, 50, 70] and
                // fans [20, 40, 80]: 25 gives 20, 55 falls in [50, 70) and gives 40, 75 gives 80.
                // With empty tables both FirstOrDefault and LastOrDefault yield 0, so the result
                // is 0.
                if (temperature <= customTable.TemperatureTable.FirstOrDefault())
                {
                    return customTable.FanTable.FirstOrDefault();
                }
                else if (temperature >= customTable.TemperatureTable.LastOrDefault())
                {
                    return customTable.FanTable.LastOrDefault();
                }
                else
                {
                    // The loop bound follows FanTable's count. If TemperatureTable is shorter,
                    // indexing throws and the catch returns the last fan entry; if no segment
                    // matches, such as with unsorted temperatures, the first fan entry is
                    // returned.
                    for (int i = 0; i < (customTable.FanTable.Count - 1); i++)
                    {
                        if (customTable.TemperatureTable[i] <= temperature && temperature < customTable.TemperatureTable[i + 1])
                        {
                            return customTable.FanTable[i];
                        }
                    }
                    return customTable.FanTable.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("DaisyChainFanBg FanTuning ex: " + ex.Message);
                return customTable.FanTable.LastOrDefault();
            }
        }

        /// <summary>
        /// Calculate Setting Temperature
        /// </summary>
        /// <param name="referenceTemp"></param>
        private int GetSettingTemperature(DaisyChainFanCurveType referenceTemp)
        {
            int temperature = 0;
            switch (referenceTemp)
            {
                case DaisyChainFanCurveType.CPU:
                    // The cast truncates toward zero, so 67.9 becomes 67; curve types other than
                    // CPU and GPU give 0, which usually selects the first fan entry.
                    temperature = (int)EWMA_CPU_Temp;
                    break;
                case DaisyChainFanCurveType.GPU:
                    temperature = (int)GpuTemp;
                    break;
                default:
                    break;
            }
            DebugLog(nameof(GetSettingTemperature), "temperature = {temperature}, referenceTemp = {referenceTemp}");

            return temperature;
        }

        public void GetSystemTemperatureData()
        {
            // If reading either field throws, the error is logged and any temperature not yet
            // assigned keeps its previous value for this round.
            try
            {
                //cpu
                CpuTemp = _cpu_Perf_Data.TemperatureRawDouble;
                //gpu
                GpuTemp = _gpu_Perf_Data.TemperatureRawDouble;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("DaisyChainFanBg GetSystemTemperatureData: " + ex.Message);
            }
        }

        public void StartDaisyChainFanCurveAlgorithm()
        {
            // Registers monitoring again after StopDaisyChainFanCurveAlgorithm unregistered it,
            // then starts the loop if no thread exists.
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, "IXVEVO.Omen.Background.DaisyChainFanBgStr.PerformanceMonitor", PerformanceMonitorRegisterType.GPU_SIMPLE);
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, "IXVEVO.Omen.Background.DaisyChainFanBgStr.PerformanceMonitor", PerformanceMonitorRegisterType.CPU_SIMPLE);

            StartMonitorThread();
        }

        public void StopDaisyChainFanCurveAlgorithm()
        {
            // Held for the whole teardown so a concurrent StartMonitorThread cannot see a
            // half-stopped thread; IsRunning is cleared first so the loop would exit at its next
            // check.
            lock (_lock)
            {
                OMENEventSource.Log.Info("DaisyChainFanBg ApplySleep");
                IsRunning = false;

                if (_threadMonitor != null)
                {
                    // Abort can end the loop thread at any point in a round; clearing the field
                    // lets the next StartMonitorThread create a new thread.
                    _threadMonitor.Abort();
                    _threadMonitor = null;
                }

                // Unregisters both readings, so the monitor pipe stops receiving data until
                // monitoring is registered again.
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, "IXVEVO.Omen.Background.DaisyChainFanBgStr.PerformanceMonitor", PerformanceMonitorRegisterType.GPU_SIMPLE);
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, "IXVEVO.Omen.Background.DaisyChainFanBgStr.PerformanceMonitor", PerformanceMonitorRegisterType.CPU_SIMPLE);

                ResetParameters();
            }
        }
        /// <summary>
        /// Reset Parameters
        /// </summary>
        public void ResetParameters()
        {
            OMENEventSource.Log.Info("DaisyChainFanBg ResetParameters");

            // Only raises the flag; the next loop round clears it.
            NeedResetParam = true;
        }

        public void DebugLog(string functionName, string message)
        {
        }

        #endregion

        public override void UserUnlock()
        {
            IsUserLock = false;
        }

        public override void UserLock()
        {
            IsUserLock = true;
        }

        public override void PowerEvent(object arg)
        {
            PowerEventObject data = (PowerEventObject)arg;
            // Only power-setting reports of this kind are handled, and among them only console
            // display state changes act.
            if (data.Payload.Flags == POWERBROADCAST_SETTINGConst.POWERBROADCAST_SETTING_FLAG.POWERBROADCAST_SETTING_TYPE_ViaPowrprofSetPowerSettingValue) //global power report. OLED state has little different than Screen. Sysdm always correct
            {
                var power = ((PowerbroadcastSetting)data.Payload.Object);
                if (power.PowerSetting == OmenCommonConsts.GUID_CONSOLE_DISPLAY_STATE) //display monitor via registry
                {
                    var state = (OmenCommonConsts.MONITOR_STATE)power.Data;
                    this.LogInfo("DaisyChainFanBg (Monitor): State=" + state.ToString());
                    switch (state)
                    {
                        case OmenCommonConsts.MONITOR_STATE.FULLY_OFF:   // PowerOff Screensaver Screenlock
                        case OmenCommonConsts.MONITOR_STATE.DIMMED:  // Screensaver
                            {
                                // Screen off or dimmed detaches the controller, then stops the
                                // loop, unregisters monitoring and raises the reset flag.
                                SqDaisyChainControl.IsAttached = false;
                                StopDaisyChainFanCurveAlgorithm();
                                break;
                            }
                        case OmenCommonConsts.MONITOR_STATE.FULL:    // PowerOn Screenlock EndScreensaver
                            {
                                // While the user is locked, a display-on report is ignored;
                                // UserUnlock only clears the flag, so the loop stays stopped until
                                // a later display-on report or another start.
                                if(IsUserLock == false)
                                {
                                    SqDaisyChainControl.IsAttached = true;
                                    StartDaisyChainFanCurveAlgorithm();
                                }
                                break;
                            }
                        // Unknown and unlisted states leave attachment and the loop unchanged.
                        case OmenCommonConsts.MONITOR_STATE.UNKNOWN:     // Power off, combined standby
                        default:
                            {
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// React to power event, like screen lock, suspend , sleep/awake and etc.
        /// </summary>
        /// <param name="obj"></param>
        public override void OnPowerOptionEvent(PowerOptionEventObject obj)
        {
            try
            {
                // Base handling runs first; any exception from it or from scheduling the task is
                // logged here instead of propagating.
                base.OnPowerOptionEvent(obj);
                Task.Run(() =>
                {
                    if (obj.IsKeyboardMouseTimerStart == true)
                    {
                        if (IsUserLock == false)
                        {
                        }
                    }
                });

            }
            catch (Exception ex)
            {
                this.LogInfo($"DaisyChainFanBg OnPowerOptionEvent " + ex.Message);
            }
        }
    }
}
