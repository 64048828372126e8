/*
 * Runs a once-per-second desktop fan control loop that reads temperatures into a shared
 * PowerContext, then reads the stored power settings. In manual mode it works out a speed per fan,
 * either from a custom temperature table via DtSwFanControl or from a fixed speed. It sends the
 * speeds to the hardware as a list indexed by fan position, skipping the write when nothing
 * changed. In auto mode it only keeps the smoothed CPU temperature moving, using a default table
 * for the current mode. When a manual curve is disabled it also checks overheat thresholds, raises
 * low speeds to a floor, reports the state over the pipe and may show a toast.
 */
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Properties;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.SharedMemory;
using IXVEVO.Omen.Core.Common.SharedMemory.Struct;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Windows.UI.Notifications;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Diagnostics;
using IXVEVO.Omen.Core.Common.PipeUtility;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.PowerControl
{
    public class DynamicFanCurve : PowerControlBase
    {
        /// <summary>
        /// Floor applied to manual fan speeds while IsOverheating reports true.
        /// </summary>
        private const int OverheatMinFanSpeed = 50;
        /// <summary>
        /// After all temperatures drop below their thresholds, overheating is still reported for
        /// this many seconds.
        /// </summary>
        private const int OverheatCoolDownTime = 10; //seconds

        private const string ToastArgOpenPerformanceControl = "OpenPerformanceControl";
        private const string ToastArgDontShowAgain = "DontShowAgain";

        private const int OverheatToastInterval = 5; // minutes

        /// <summary>
        /// Starts at DateTime.MinValue, so IsOverheating returns false until a threshold is first
        /// reached.
        /// </summary>
        private DateTime _lastOverheatTime;

        /// <summary>
        /// Also starts at MinValue, so the first overheat toast is shown at once.
        /// </summary>
        private DateTime _lastOverheatToastTime;
        /// <summary>
        /// Set only from the toast callback, which runs on a Task.Run thread; nothing here sets it
        /// back to false.
        /// </summary>
        private bool _dontShowOverheatToastAgain;

        /// <summary>
        /// Round counter wrapping at 30, read here only for the round log line.
        /// </summary>
        private int _increaseCounter;

        /// <summary>
        /// The last list sent to DtSetFanLevel; null until the first write, which forces that
        /// write.
        /// </summary>
        private List<int> _oldFanLevelList;

        private OmenHsaClient _valvaraHsaClient { get; set; }
        private PowerContext Context { get; set; }
        private DtSwFanControl SwFanControl { get; set; }

        private List<FanType> FanTypeList { get; set; }

        public DynamicFanCurve()
        {
            IsCustomFanCurveAlgo = true;
            FanTypeList = PowerControlHelper.FanTypeList;
            _valvaraHsaClient = new OmenHsaClient();
            Context = new PowerContext();
            // SwFanControl gets the same Context instance, so the temperatures
            // GetSystemTemperatureData writes into it are the ones the tuning reads.
            SwFanControl = new DtSwFanControl(Context);
        }

        

        public override void MonitorThread(Object data)
        {
            // After a resume the smoothed CPU value is reset once before the loop starts; the loop
            // then blocks this thread until IsRunning turns false.
            if (IsResume)
            {
                SwFanControl.ResetTemperature();
                IsResume = false;
            }
            DynamicFanCurveAlgo();
        }



        private void SetFanSpeeds(Dictionary<FanType, int> fanSpeeds)
        {
            if (fanSpeeds.Count > 0)
            {
                DebugLog("----- SetFanSpeeds()");

                if (FanTypeList.Count > 0)
                {
                    // One slot per FanTypeList entry, each starting at 255; a slot keeps 255 when
                    // no speed is given for its type.
                    var fanLevelList = Enumerable.Repeat(255, FanTypeList.Count).ToList();

                    foreach (var item in fanSpeeds)
                    {
                        var fanType = item.Key;
                        var fanSpeed = item.Value;
                        DebugLog($"fanType = {fanType}, fanSpeed = {fanSpeed}");
                        // Every position whose type matches gets the speed, so two fans of the
                        // same type both receive it.
                        Enumerable.Range(0, FanTypeList.Count).Where(x => FanTypeList[x] == fanType).ToList().ForEach(x => fanLevelList[x] = fanSpeed);
                    }

                    // Writes only when the list differs from the previous one or IsSetMode asks
                    // for a write; sending {40,60} twice in a row skips the second write.
                    if (_oldFanLevelList == null || _oldFanLevelList.SequenceEqual(fanLevelList) == false || IsSetMode == true)
                    {
                        _valvaraHsaClient.DtSetFanLevel(fanLevelList);
                        _oldFanLevelList = fanLevelList;
                        IsSetMode = false;
                    }
                }
            }
        }


        /// <summary>
        /// Per-fan overload that places each speed by FanIndex rather than by type; an index at or
        /// beyond the list length is ignored.
        /// </summary>
        private void SetFanSpeeds(Dictionary<FanDataDT, int> fanSpeeds)
        {
            if (fanSpeeds.Count > 0)
            {
                DebugLog("----- SetFanSpeeds()");

                if (FanTypeList.Count > 0)
                {
                    var fanLevelList = Enumerable.Repeat(255, FanTypeList.Count).ToList();

                    foreach (var item in fanSpeeds)
                    {
                        var fan = item.Key;
                        var fanSpeed = item.Value;
                        
                        if(fan.FanIndex < fanLevelList.Count)
                        {
                            DebugLog($"fanType = {fan.FanType}, fanSpeed = {fanSpeed}");
                            fanLevelList[fan.FanIndex] = fanSpeed;
                        }
                    }

                    if (_oldFanLevelList == null || _oldFanLevelList.SequenceEqual(fanLevelList) == false || IsSetMode == true)
                    {
                        _valvaraHsaClient.DtSetFanLevel(fanLevelList);
                        _oldFanLevelList = fanLevelList;
                        IsSetMode = false;
                    }
                }
            }
        }


        public void ProcessManualMode(DynamicPowerData data)
        {
            // Migrated data carries a per-fan list; older data carries four fixed CPU, GPU, intake
            // and exhaust fields handled in the else branch.
            if (data.HasMigratedToV4)
            {
                var fanDataCPU = data.FanList.FirstOrDefault(x => x.FanType == FanType.Cpu);
                if (fanDataCPU != null && fanDataCPU.CustomFanCurve != null && fanDataCPU.CustomFanCurve.DtCustomTable != null)
                {
                    // Advances the smoothed CPU value from the CPU fan's table before any speed is
                    // worked out.
                    SwFanControl.CalculateEWMA(fanDataCPU.CustomFanCurve.DtCustomTable);
                }
                
                var isOverheating = false;
                
                // A fan operates at a customized speed only when its curve is enabled.
                var anyFanCurveDisabled = data.FanList.Any(x => x.CustomFanCurve != null && !x.CustomFanCurve.IsEanble);
                if (anyFanCurveDisabled)
                {
                    // In manual mode, when any fan curve is disabled, for safety, all fans operate at ≥ 50% minimum speed if a thermal event occurs. 
                    isOverheating = IsOverheating();
                }

                // The overheat state is sent every manual round, and is false whenever all curves
                // are enabled.
                _pipeClient.SendMsg(new PerseusRevMsg()
                {
                    SendParameter = new PerformanceControlMsg
                    {
                        Command = (int)PerformanceControlCmd.IsOverheating,
                        Data = isOverheating
                    }
                });

                if (isOverheating && !_dontShowOverheatToastAgain)
                {
                    var now = DateTime.Now;
                    // Toasts are limited to one per OverheatToastInterval minutes while
                    // overheating lasts.
                    var minutes = now.Subtract(_lastOverheatToastTime);

                    if (minutes.TotalMinutes >= OverheatToastInterval)
                    {
                        _lastOverheatToastTime = DateTime.Now;
                        SendOverheatToast();
                    }

                }

                var fanSpeeds = new Dictionary<FanDataDT, int>();

                foreach (var fan in data.FanList)
                {
                    var customFanCurve = fan.CustomFanCurve;
                    if (customFanCurve == null) continue;

                    if (fan.CustomFanCurve.IsEanble)
                    {
                        var referenceTemp = fan.ReferenceTemp;
                        var customTable = customFanCurve.DtCustomTable;

                        if (customTable != null)
                        {
                            var fanSpeed = SwFanControl.FanControlTuning(fan.FanType, referenceTemp, customTable);
                            // Negative results are dropped, so that fan is left at 255 in the list
                            // sent.
                            if (fanSpeed >= 0)
                            {
                                if (isOverheating && fanSpeed < OverheatMinFanSpeed)
                                    fanSpeed = OverheatMinFanSpeed;

                                fanSpeeds.Add(fan, fanSpeed);
                            }
                        }
                    }
                    else
                    {
                        // A disabled curve uses the fan's fixed speed, rescaled by
                        // GetMappedFanSpeed.
                        var fanSpeed = fan.FanSpeed;
                        fanSpeed = GetMappedFanSpeed(fanSpeed, customFanCurve);

                        if (isOverheating && fanSpeed < OverheatMinFanSpeed)
                            fanSpeed = OverheatMinFanSpeed;

                        fanSpeeds.Add(fan, fanSpeed);
                    }
                }
                SetFanSpeeds(fanSpeeds);
            }
            else
            {

                // Unlike the per-fan path, this path applies no overheat floor and sends no pipe
                // message.
                var cpuCustomFanCurve = data.CpuCustomFanCurve;
                var gpuCustomFanCurve = data.GpuCustomFanCurve;
                var intakeCustomFanCurve = data.IntakeCustomFanCurve;
                var exhaustCustomFanCurve = data.ExhaustCustomFanCurve;

                var cpuReferenceTemp = data.CpuReferenceTemp;
                var gpuReferenceTemp = data.GpuReferenceTemp;
                var intakeReferenceTemp = data.IntakeReferenceTemp;
                var exhaustReferenceTemp = data.ExhaustReferenceTemp;

                var cpuFanSpeed = data.CpuFanSpeed;
                var gpuFanSpeed = data.GpuFanSpeed;
                var intakeFanSpeed = data.IntakeFanSpeed;
                var exhaustFanSpeed = data.ExhaustFanSpeed;

                if (cpuCustomFanCurve != null && cpuCustomFanCurve.DtCustomTable != null)
                {
                    SwFanControl.CalculateEWMA(cpuCustomFanCurve.DtCustomTable);
                }

                var fanSpeeds = new Dictionary<FanType, int>();

                // Fans are handled in the fixed order CPU, GPU, intake, exhaust; a null curve
                // leaves that fan out.
                var customFanCurves = new Dictionary<FanType, (DtCustomFanCurve customFanCurve, ReferenceTemp referenceTemp, int fanSpeed)>();
                customFanCurves.Add(FanType.Cpu, (cpuCustomFanCurve, cpuReferenceTemp, cpuFanSpeed));
                customFanCurves.Add(FanType.Gpu, (gpuCustomFanCurve, gpuReferenceTemp, gpuFanSpeed));
                customFanCurves.Add(FanType.Intake, (intakeCustomFanCurve, intakeReferenceTemp, intakeFanSpeed));
                customFanCurves.Add(FanType.Exhaust, (exhaustCustomFanCurve, exhaustReferenceTemp, exhaustFanSpeed));

                foreach (var item in customFanCurves)
                {
                    var customFanCurve = item.Value.customFanCurve;
                    if (customFanCurve == null) continue;
                    var fanType = item.Key;

                    if (customFanCurve.IsEanble)
                    {
                        var referenceTemp = item.Value.referenceTemp;
                        var customTable = customFanCurve.DtCustomTable;

                        if (customTable != null)
                        {
                            DebugLog($"run {fanType.ToString()} FanControlTuning");
                            var fanSpeed = SwFanControl.FanControlTuning(fanType, referenceTemp, customTable);

                            if (fanSpeed >= 0)
                            {
                                fanSpeeds.Add(fanType, fanSpeed);
                            }
                        }
                    }
                    else
                    {
                        var fanSpeed = item.Value.fanSpeed;
                        fanSpeed = GetMappedFanSpeed(fanSpeed, customFanCurve);

                        fanSpeeds.Add(fanType, fanSpeed);
                    }
                }
                SetFanSpeeds(fanSpeeds);
            }
        }

        /// <summary>
        /// No fan level is written here; the default performance or balanced table only supplies
        /// the EWMA factors, so EWMA_CPU_Temp keeps updating in auto mode.
        /// </summary>
        private void ProcessAutoMode()
        {
            var customFanCurve = new DtCustomFanCurve();
            if (IsPerformanceMode)
            {
                PowerControlHelper.LoadDefaultDTPerformanceTable(customFanCurve);
            }
            else
            {
                PowerControlHelper.LoadDefaultDTBalancedTable(customFanCurve);
            }

            SwFanControl.CalculateEWMA(customFanCurve.DtCustomTable);
        }

        private void DynamicFanCurveAlgo()
        {
            if (SwFanControl == null)
            {
                this.LogError("SwFanControl init failed");
                return;
            }
            // One-second wait before the first round.
            Thread.Sleep(1000);

            while (IsRunning)
            {
                DebugLog("");
                DebugLog("----- Round (" + (_increaseCounter+1) + ") -----");

                // Temperatures are read before the stored data, so this round's tuning and
                // overheat check see fresh values.
                GetSystemTemperatureData(Context);

                // With no stored data the round does nothing but advance the counters.
                var data = DynamicPowerStorage.ReadData();
                if (data != null)
                {
                    DebugLog($"thermal mode = {data.Mode}");

                    CurrentThermalMode = data.Mode;

                    if (data.Mode == ThermalControl.Manual)
                    {
                        ProcessManualMode(data);
                    }
                    else
                    {
                        ProcessAutoMode();
                    }
                }

                _increaseCounter = (_increaseCounter + 1) % 30;

                // Settings.IrCycle must be positive for this modulo.
                IrSensorCounter = (IrSensorCounter + 1) % PowerContext.Settings.IrCycle;

                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Rescales 0–100 into 20–100 with a step of 0.8, truncating: 0 gives 20, 50 gives 60, 33
        /// gives 20 + 26 = 46, 100 gives 100.
        /// </summary>
        protected int GetMappedFanSpeed(int percentageSpeed, DtCustomFanCurve customFanCurve)
        {
            int flatOutFanSpeed = 20;
            int maxFanSpeed = 100;
            float step = (maxFanSpeed - flatOutFanSpeed) / (float)(maxFanSpeed);
            int updatedFanSpeed = flatOutFanSpeed + (int)(percentageSpeed * step);

            return updatedFanSpeed;
        }

        private bool IsOverheating()
        {
            // Any one of the CPU (smoothed), GPU or ambient thresholds being reached counts as
            // overheating and restarts the cool-down timer.
            if (Context.EWMA_CPU_Temp >= PowerContext.Settings.CpuOverheatThreshold ||
                Context.GpuTemp >= PowerContext.Settings.GpuOverheatThreshold ||
                Context.AmbientTemp >= PowerContext.Settings.AmbientOverheatThreshold)
            {
                _lastOverheatTime = System.DateTime.Now;

                return true;
            }
            else
            {
                var now = System.DateTime.Now;
                // With a threshold last reached at t=0 and temperatures back down at t=3, this
                // still returns true until t=10.
                if (now.Subtract(_lastOverheatTime).TotalSeconds >= OverheatCoolDownTime)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        private void SendOverheatToast()
        {
            this.LogInfo("SendOverheatToast");
            // The icon is looked up in an images folder next to the executing assembly.
            string iconPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), @"images\OCC_Logo.png");
            var buttons = new ToastButton[2]
            {
                new ToastButton(Resources.Text_SystemOverheatingCta, ToastArgOpenPerformanceControl),
                new ToastButton(Resources.Text_DontShowAgainUpperCase, ToastArgDontShowAgain)
            };

            try
            {
                // Failures from showing the toast are logged and do not stop the control loop.
                Utility.SendToast(Resources.Text_SystemOverheating, Resources.Text_SystemOverheatingDescription, null, iconPath, ToastTag.Default,
                       true, buttons, ToastScenario.Default, OverheatToastActivatedCallBack, OverheatToastDismissedCallBack);
            }
            catch (Exception exception)
            {
                this.LogError(exception.ToString());
            }
        }

        private void OverheatToastActivatedCallBack(ToastNotification sender, object args)
        {
            var eventArgs = args as ToastActivatedEventArgs;
            // The argument is the button's action string: ToastArgDontShowAgain,
            // ToastArgOpenPerformanceControl, or whatever the activation passes.
            string action = eventArgs.Arguments;
            this.LogInfo($"OverheatToastActivatedCallBack: action={action}");

            // Handled on a pool thread; any argument other than DontShowAgain opens the
            // performance control page through its protocol URI.
            Task.Run(() =>
            {
                if (action.Equals(ToastArgDontShowAgain))
                {
                    _dontShowOverheatToastAgain = true;
                }
                else
                {
                    Process.Start(new ProcessStartInfo("omencommandcenter:performancecontrol") { UseShellExecute = true });
                }
            });
        }

        private void OverheatToastDismissedCallBack(ToastNotification sender, ToastDismissedEventArgs args)
        {

            this.LogInfo("OverheatToastDismissedCallBack");
            // Removes the dismissed toast from display.
            ToastNotificationManager.CreateToastNotifier().Hide(sender);
        }
    }
}
