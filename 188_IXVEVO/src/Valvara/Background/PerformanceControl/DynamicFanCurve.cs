/*
 * Runs a fan-control loop on the monitor thread, one round about every second. Each round reads
 * the stored dynamic power data. In custom mode it works out a speed for each fan from its curve
 * and sends the speeds to the HSA client; in any other mode it only reloads a default table into
 * the EWMA calculation. It then drives the lighting-board fans over HID. Speeds are sent only when
 * they differ from the last list sent, or when a reset was requested for that round. In the V4
 * custom path, an overheat check holds fans at a minimum speed, reports the state over the pipe
 * and can show a rate-limited toast.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PerformanceControl;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Properties;
using IXVEVO.Omen.Core.Common.SharedMemory;
using IXVEVO.Omen.Core.Common.SharedMemory.Struct;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.PowerControl;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;

namespace IXVEVO.Omen.Background.PerformanceControl
{
    public class DynamicFanCurve : PowerControlBase
    {
        /// <summary>
        /// Minimum speed for each fan in the V4 custom path while the overheat state holds: a
        /// computed 30 is raised to 50, and 70 is left as it is.
        /// </summary>
        const int OverheatMinFanSpeed = 50;
        /// <summary>
        /// Once all temperatures fall below their thresholds, the overheat state still holds until
        /// this many seconds have passed since the last reading at or above a threshold.
        /// </summary>
        const int OverheatCoolDownTime = 10; // seconds
        const string ToastArgOpenPerformanceControl = "OpenPerformanceControl";
        const string ToastArgDontShowAgain = "DontShowAgain";
        /// <summary>
        /// Minimum gap between overheat toasts, checked against _lastOverheatToastTime.
        /// </summary>
        const int OverheatToastInterval = 5; // minutes

        /// <summary>
        /// Set each time a reading is at or above a threshold. Its default of DateTime.MinValue
        /// makes the cool-down check false until the first overheat.
        /// </summary>
        private DateTime _lastOverheatTime;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first overheat shows a toast at once.
        /// </summary>
        private DateTime _lastOverheatToastTime;
        /// <summary>
        /// Set from the toast callback on a thread-pool task and read by the monitor loop. Nothing
        /// in this class clears it again.
        /// </summary>
        private bool _dontShowOverheatToastAgain;

        /// <summary>
        /// Round counter that wraps at 30. Within this class it is used only in the debug round
        /// label.
        /// </summary>
        private int _increaseCounter;

        /// <summary>
        /// Last list passed to DtSetFanLevel. It stays null until the first send, so the first
        /// non-empty round always sends.
        /// </summary>
        private List<int> _oldFanLevelList;

        /// <summary>
        /// When true, the next ProcessLightingBoard call closes the current HID handle and opens a
        /// new one. The loop sets it once at start.
        /// </summary>
        public bool ReopenLightingBoardHandle { get; set; } = false;

        /// <summary>
        /// A value below 1 means no usable device. This covers the default 0, the -1 written by
        /// CloseLightingBoardDevice and a failed open.
        /// </summary>
        private int _lightingBoardHandle;

        /// <summary>
        /// Last duty-cycle bytes written to the lighting board, compared on each round to skip
        /// repeat writes.
        /// </summary>
        private List<byte> _oldLightingBoardFanLevelList;

        public DtSwFanControl SwFanControl { get; private set; }

        /// <summary>
        /// True for exactly one completed round after NeedResetParam was seen. It forces both fan
        /// lists to be resent even when unchanged.
        /// </summary>
        private bool _resetThisRound = false;

        public DynamicFanCurve() : base()
        {
            IsCustomFanCurveAlgo = true;
            SwFanControl = new DtSwFanControl();
        }

        /// <summary>
        /// Blocks the calling thread until IsRunning turns false.
        /// </summary>
        public override void MonitorThread(object data)
        {
            DynamicFanCurveAlgo();
        }

        /// <summary>
        /// Builds one level for each entry of FanTypeList and gives every slot whose type matches a
        /// key that key's speed. For example, FanTypeList [Cpu, Gpu, Cpu] with {Cpu: 40} gives [40,
        /// 255, 40]. With an empty dictionary or an empty FanTypeList nothing is sent and
        /// _oldFanLevelList keeps its old value.
        /// </summary>
        private void SetFanSpeeds(Dictionary<FanType, int> fanSpeeds)
        {
            if (fanSpeeds.Count > 0)
            {
                DebugLog($"----- SetFanSpeeds()");

                if (PerformanceControlHelper.FanTypeList.Count > 0)
                {
                    // Slots whose fan type has no entry in fanSpeeds keep 255.
                    var fanLevelList = Enumerable.Repeat(255, PerformanceControlHelper.FanTypeList.Count).ToList();
                    foreach (var speed in fanSpeeds)
                    {
                        var fanType = speed.Key;
                        var fanSpeed = speed.Value;
                        DebugLog($"fanType = {fanType}, fanSpeed = {fanSpeed}");
                        // Set fan speed by each FanType
                        Enumerable.Range(0, PerformanceControlHelper.FanTypeList.Count).Where(x => PerformanceControlHelper.FanTypeList[x] == fanType).ToList()
                            .ForEach(x => fanLevelList[x] = fanSpeed);
                    }

                    // Set fan speed with the List<int>
                    if (_oldFanLevelList == null || !_oldFanLevelList.SequenceEqual(fanLevelList) || _resetThisRound)
                    {
                        _omenHsaClient.DtSetFanLevel(fanLevelList);
                        _oldFanLevelList = fanLevelList;
                    }
                }
            }
        }

        /// <summary>
        /// Places speeds by each fan's FanIndex instead of matching by type. An index at or past
        /// the list length is skipped: with three slots, FanIndex 3 is ignored. Sending follows the
        /// same change-or-reset rule as the FanType overload.
        /// </summary>
        private void SetFanSpeeds(Dictionary<FanDataDT, int> fanSpeeds)
        {
            if (fanSpeeds.Count > 0)
            {
                DebugLog($"----- SetFanSpeeds()");

                if (PerformanceControlHelper.FanTypeList.Count > 0)
                {
                    var fanLevelList = Enumerable.Repeat(255, PerformanceControlHelper.FanTypeList.Count).ToList();
                    foreach (var speed in fanSpeeds)
                    {
                        var fan = speed.Key;
                        var fanSpeed = speed.Value;
                        if (fan.FanIndex < fanLevelList.Count)
                        {
                            DebugLog($"fanType = {fan.FanType}, fanSpeed = {fanSpeed}");
                            fanLevelList[(int)fan.FanIndex] = fanSpeed;
                        }
                    }

                    // Set fan speed with the List<int>
                    if (_oldFanLevelList == null || !_oldFanLevelList.SequenceEqual(fanLevelList) || _resetThisRound)
                    {
                        _omenHsaClient.DtSetFanLevel(fanLevelList);
                        _oldFanLevelList = fanLevelList;
                    }
                }
            }
        }

        /// <summary>
        /// Computes custom-mode speeds. A fan whose curve is enabled and has a table gets its speed
        /// from FanControlTuning, and a negative result drops that fan. A fan whose curve is
        /// disabled gets its slider value mapped by GetMappedFanSpeed. A fan with no curve is left
        /// out and its slot stays 255. The CPU table is fed to CalculateEWMA before any tuning in
        /// the round.
        /// </summary>
        public void ProcessManualMode(DynamicPowerData data)
        {
            if (data.HasMigratedToV4)
            {
                var cpuFan = data.FanList.FirstOrDefault(x => x.FanType == FanType.Cpu && x.CustomFanCurve != null && x.CustomFanCurve.DtCustomTable != null);
                if (cpuFan != null)
                {
                    this.SwFanControl.CalculateEWMA(cpuFan.CustomFanCurve.DtCustomTable);
                }

                // IsOverheating runs only when some fan uses a disabled (slider) curve. Otherwise
                // false is reported, and _lastOverheatTime is not updated in that round.
                var isOverheatingState = data.FanList.Any(x => x.CustomFanCurve != null && !x.CustomFanCurve.IsEanble) ? IsOverheating() : false;
                SendPipeMessage(PerformanceControlCmd.IsOverheating, isOverheatingState);

                if (isOverheatingState && !_dontShowOverheatToastAgain)
                {
                    // With the default MinValue timestamp this interval is very large, so the
                    // first toast is not held back.
                    var timeSinceLastOverheatToast = DateTime.Now.Subtract(this._lastOverheatToastTime);
                    if (timeSinceLastOverheatToast.TotalMinutes >= OverheatToastInterval)
                    {
                        this._lastOverheatToastTime = DateTime.Now;
                        SendOverheatToast();
                    }
                }


                // Add throws if FanList holds two equal FanDataDT keys. The loop's catch then ends
                // the round, skipping the lighting board and the counter updates.
                Dictionary<FanDataDT, int> fanSpeedsByFan = new Dictionary<FanDataDT, int>();
                foreach (FanDataDT fan in data.FanList)
                {
                    var customCurve = fan.CustomFanCurve;
                    if (customCurve != null)
                    {
                        if (customCurve.IsEanble)
                        {
                            var refTemp = fan.ReferenceTemp;
                            var dtCustomTable = customCurve.DtCustomTable;
                            if (dtCustomTable != null)
                            {
                                var fanSpeed = this.SwFanControl.FanControlTuning(fan.FanType, refTemp, dtCustomTable);
                                if (fanSpeed >= 0)
                                {
                                    // The floor only raises speeds, so tuned values of 50 or more
                                    // are untouched.
                                    if (isOverheatingState && fanSpeed < OverheatMinFanSpeed)
                                    {
                                        fanSpeed = OverheatMinFanSpeed;
                                    }
                                    fanSpeedsByFan.Add(fan, fanSpeed);
                                }
                            }
                        }
                        else
                        {
                            // FanSpeed is treated as a 0–100 slider percentage and rescaled into
                            // the platform's allowed range.
                            var fanSpeed = fan.FanSpeed;
                            fanSpeed = GetMappedFanSpeed(fanSpeed, customCurve);
                            if (isOverheatingState && fanSpeed < OverheatMinFanSpeed)
                            {
                                fanSpeed = OverheatMinFanSpeed;
                            }
                            fanSpeedsByFan.Add(fan, fanSpeed);
                        }
                    }
                }
                SetFanSpeeds(fanSpeedsByFan);
                return;
            }


            // Path for data not yet migrated to V4: four fixed fan types taken from separate
            // fields. No overheat check or floor is applied here.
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
                this.SwFanControl.CalculateEWMA(cpuCustomFanCurve.DtCustomTable);
            }

            var fanSpeeds = new Dictionary<FanType, int>();

            // A fan type whose curve is null is skipped below, so its slots stay 255.
            var fanCurves = new Dictionary<FanType, (DtCustomFanCurve customFanCurve, ReferenceTemp refTemp, int fanSpeed)>();
            fanCurves.Add(FanType.Cpu, (cpuCustomFanCurve, cpuReferenceTemp, cpuFanSpeed));
            fanCurves.Add(FanType.Gpu, (gpuCustomFanCurve, gpuReferenceTemp, gpuFanSpeed));
            fanCurves.Add(FanType.Intake, (intakeCustomFanCurve, intakeReferenceTemp, intakeFanSpeed));
            fanCurves.Add(FanType.Exhaust, (exhaustCustomFanCurve, exhaustReferenceTemp, exhaustFanSpeed));

            foreach (KeyValuePair<FanType, (DtCustomFanCurve customFanCurve, ReferenceTemp refTemp, int fanSpeed)> fanCurve in fanCurves)
            {
                var customFanCurve = fanCurve.Value.customFanCurve;
                if (customFanCurve != null)
                {
                    var fanType = fanCurve.Key;
                    if (customFanCurve.IsEanble)
                    {
                        var refTemp = fanCurve.Value.refTemp;
                        var dtCustomTable = customFanCurve.DtCustomTable;
                        if (dtCustomTable != null)
                        {
                            DebugLog("run " + fanType.ToString() + " FanControlTuning");
                            var fanSpeed = this.SwFanControl.FanControlTuning(fanType, refTemp, dtCustomTable);
                            // A negative tuning result means no speed for this type in the round.
                            if (fanSpeed >= 0)
                            {
                                fanSpeeds.Add(fanType, fanSpeed);
                            }
                        }
                    }
                    else
                    {
                        var fanSpeed = fanCurve.Value.fanSpeed;
                        fanSpeed = GetMappedFanSpeed(fanSpeed, customFanCurve);
                        fanSpeeds.Add(fanType, fanSpeed);
                    }
                }
            }
            SetFanSpeeds(fanSpeeds);
        }

        /// <summary>
        /// Sends no fan levels in this mode. It loads a new default table each round, choosing the
        /// performance or balanced table from IsPerformanceMode, and feeds it to CalculateEWMA.
        /// </summary>
        private void ProcessAutoMode()
        {
            var fanCurve = new DtCustomFanCurve();
            if (IsPerformanceMode)
            {
                PerformanceControlHelper.LoadDefaultDTPerformanceTable(fanCurve);
            }
            else
            {
                PerformanceControlHelper.LoadDefaultDTBalancedTable(fanCurve);
            }
            SwFanControl.CalculateEWMA(fanCurve.DtCustomTable);
        }

        /// <summary>
        /// Returns early if the board is unsupported, the data is missing or the handle is closed.
        /// It builds one byte for each entry of LightingBoardFanList in list order, using 255 where
        /// there is no curve or tuning gives a negative value. The bytes are written only when they
        /// changed or on a reset round.
        /// </summary>
        private void ProcessLightingBoard(DynamicPowerData data)
        {
            if (!PerformanceControlHelper.IsLightingBoardSupport)
            {
                return;
            }
            if (data is null || data.LightingBoardFanList is null)
            {
                DebugLog($"Invalid data.LightingBoardFanList");
                return;
            }
            // The old handle is closed before the new one replaces it. .Result blocks the monitor
            // thread until the open finishes.
            if (ReopenLightingBoardHandle)
            {
                ReopenLightingBoardHandle = false;
                CloseLightingBoardDevice();
                _lightingBoardHandle = HIDHelper.OpenDeviceAsync(PerformanceControlHelper.PlatformSettings.LightingBoardPid, PerformanceControlHelper.PlatformSettings.LightingBoardVid, string.Empty).Result;
                this.LogInfo($"OpenDeviceAsync={_lightingBoardHandle}");
            }

            // After a failed open or failed write the handle stays below 1, and the board is
            // skipped until ReopenLightingBoardHandle is set again. Within this class that happens
            // only when the loop starts.
            if (_lightingBoardHandle < 1)
            {
                return;
            }

            var allFanSpeeds = new List<byte>();
            foreach (var fan in data.LightingBoardFanList)
            {
                int fanSpeed = 255;

                var customCurve = fan.CustomFanCurve;
                if (customCurve != null)
                {
                    if (customCurve.IsEanble)
                    {
                        var refTemp = fan.ReferenceTemp;
                        var dtCustomTable = customCurve.DtCustomTable;
                        if (dtCustomTable != null)
                        {
                            var tempSpeed = this.SwFanControl.FanControlTuning(fan.FanType, refTemp, dtCustomTable);
                            if (tempSpeed >= 0)
                            {
                                fanSpeed = tempSpeed;
                            }
                        }
                    }
                    else
                    {
                        fanSpeed = fan.FanSpeed;
                        fanSpeed = GetMappedFanSpeed(fanSpeed, customCurve);
                    }
                }
                allFanSpeeds.Add((byte)fanSpeed);

            }
            if (allFanSpeeds.Count > 0)
            {
                // The list is recorded as sent before the write, and a failed write closes the
                // handle.
                if (_oldLightingBoardFanLevelList is null || !_oldLightingBoardFanLevelList.SequenceEqual(allFanSpeeds) || _resetThisRound)
                {
                    this.LogInfo($"allFanSpeeds={BitConverter.ToString(allFanSpeeds.ToArray())}");
                    _oldLightingBoardFanLevelList = allFanSpeeds;
                    if (!TyphonChasisLightingSDK.FanHelper.SetFanDutyCycle(_lightingBoardHandle, allFanSpeeds).Result)
                    {
                        this.LogError($"SetFanDutyCycle failed");
                        CloseLightingBoardDevice();
                    }
                }
            }
        }

        private void DynamicFanCurveAlgo()
        {
            if (SwFanControl is null)
            {
                this.LogError($"SwFanControl init failed");
                return;
            }
            // Forces the first round to open the lighting-board device.
            ReopenLightingBoardHandle = true;

            // Waits one second before the first round.
            Thread.Sleep(1000);

            while (IsRunning) // The main algorithm here
            {
                try
                {
                    // The lock is held for the whole round and released in finally. Other code
                    // that takes ApplySettingsLock therefore runs only between rounds.
                    ApplySettingsLock.Wait();

                    DebugLog($"");
                    DebugLog($"----- Round (" + (_increaseCounter + 1).ToString() + ") -----");

                    // Consumes the shared reset request so it affects exactly this round.
                    if (NeedResetParam)
                    {
                        NeedResetParam = false;
                        _resetThisRound = true;
                    }

                    GetSystemTemperatureData();

                    // Update performance control data
                    var data = DynamicPowerStorage.ReadData();
                    // With null data the thermal mode is not updated and no fan levels are sent.
                    // ProcessLightingBoard below then logs and returns.
                    if (data != null)
                    {
                        DebugLog("thermal mode = " + data.Mode.ToString());

                        CurrentThermalMode = data.Mode;

                        if (data.Mode == ThermalControl.Custom)
                        {
                            ProcessManualMode(data);
                        }
                        else
                        {
                            ProcessAutoMode();
                        }
                    }
                    // Runs in both custom and auto mode, after the main fans have been handled.
                    ProcessLightingBoard(data);

                    _increaseCounter = (_increaseCounter + 1) % 30;
                    // Cycles from 0 to IrCycle − 1. An IrCycle of 0 would throw
                    // DivideByZeroException into the catch below.
                    IrSensorCounter = (IrSensorCounter + 1) % PowerContextSettings.IrCycle;
                    // Reached only when the round had no exception. A failed reset round therefore
                    // leaves the flag set, and the next round forces a resend too.
                    _resetThisRound = false;
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and the loop keeps going. The one-second sleep in
                    // finally still applies.
                    this.LogError($"{ex}");
                }
                finally
                {
                    ApplySettingsLock.Release();
                    Thread.Sleep(1000);
                }
            }
            // Runs once IsRunning turns false, so the HID handle is released when the loop stops.
            CloseLightingBoardDevice();
        }

        /// <summary>
        /// Exceptions thrown by the close call are logged. The handle is set to -1 in every case,
        /// so later rounds treat the device as closed.
        /// </summary>
        void CloseLightingBoardDevice()
        {
            if (_lightingBoardHandle >= 1)
            {
                try
                {
                    HIDHelper.CloseDeviceAsync(_lightingBoardHandle);
                }
                catch (Exception ex)
                {
                    this.LogError($"{ex}");
                }
            }
            _lightingBoardHandle = -1;
        }

        /// <summary>
        /// Maps a 0–100 slider value linearly onto [lower bound, 100] and truncates the result.
        /// With a lower bound of 30 and an input of 50: the unit is 70/100 = 0.7, 50 × 0.7 = 35,
        /// and the result is 65. An input of 0 gives 30, and 100 gives 100.
        /// </summary>
        protected int GetMappedFanSpeed(int percentageSpeed, DtCustomFanCurve customFanCurve)
        {
            // Set bound.
            var optimalSpeedLowerBound = PerformanceControlHelper.PlatformSettings.DtManualFanSliderLowerBound;
            var optimalSpeedUpperBound = 100;

            // Get unit speed
            // The range of percentageSpeed is between 0~100
            var unitPercentageSpeed = (float)(optimalSpeedUpperBound - optimalSpeedLowerBound) / optimalSpeedUpperBound;
            return optimalSpeedLowerBound + (int)(percentageSpeed * unitPercentageSpeed);
        }

        /// <summary>
        /// True when the EWMA CPU, GPU or ambient temperature is at or above its threshold, and
        /// each such reading restamps _lastOverheatTime. Otherwise it stays true until 10 s have
        /// passed since that stamp. For example, an overheat at t = 0 s with cool readings
        /// afterwards gives true at t = 5 s and false at t = 10 s.
        /// </summary>
        private bool IsOverheating()
        {
            if (this.Context.EWMA_CPU_Temp >= this.PowerContextSettings.CpuOverheatThreshold
            || this.Context.GpuTemp >= this.PowerContextSettings.GpuOverheatThreshold
            || this.Context.AmbientTemp >= this.PowerContextSettings.AmbientOverheatThreshold)
            {
                _lastOverheatTime = DateTime.Now;
                return true;
            }
            else
            {
                var timeSinceLastOverheat = DateTime.Now.Subtract(this._lastOverheatTime);
                var shouldKeepOverheating = timeSinceLastOverheat.TotalSeconds < OverheatCoolDownTime;

                return shouldKeepOverheating;  // continue overheating
            }
        }

        /// <summary>
        /// Shows a toast with two buttons whose arguments are compared in
        /// OverheatToastActivatedCallBack. A failure to send is logged and does not reach the loop.
        /// </summary>
        private void SendOverheatToast()
        {
            this.LogInfo("SendOverheatToast");
            // Looks for the logo in an images folder beside the executing assembly.
            string imagePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\images\\OCC_Logo.png";

            var buttons = new Microsoft.Toolkit.Uwp.Notifications.ToastButton[]
            {
                new Microsoft.Toolkit.Uwp.Notifications.ToastButton(Resources.Text_SystemOverheatingCta, ToastArgOpenPerformanceControl),
                new Microsoft.Toolkit.Uwp.Notifications.ToastButton(Resources.Text_DontShowAgainUpperCase, ToastArgDontShowAgain),
            };


            try
            {
                Utility.SendToast(Resources.Text_SystemOverheating, Resources.Text_SystemOverheatingDescription, null, imagePath, ToastTag.SystemOverheating, true,
                    buttons,
                    Microsoft.Toolkit.Uwp.Notifications.ToastScenario.Default,
                    OverheatToastActivatedCallBack,
                    OverheatToastDismissedCallBack);
            }
            catch (Exception ex)
            {
                this.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// The button's argument string picks the action, which runs on a thread-pool task. "Don't
        /// show again" sets the flag that suppresses later toasts. Any other argument opens the
        /// performance-control URI through the shell.
        /// </summary>
        private void OverheatToastActivatedCallBack(Windows.UI.Notifications.ToastNotification sender, object args)
        {
            string action = (args as Windows.UI.Notifications.ToastActivatedEventArgs).Arguments;
            this.LogInfo("OverheatToastActivatedCallBack: action=" + action);
            Task.Run(() =>
            {
                if (action.Equals(ToastArgDontShowAgain))
                {
                    this._dontShowOverheatToastAgain = true;
                }
                else
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("omencommandcenter:performancecontrol") { UseShellExecute = true });
                }
            });
        }

        /// <summary>
        /// Dismissing has no effect, so another toast can follow after the interval.
        /// </summary>
        private void OverheatToastDismissedCallBack(Windows.UI.Notifications.ToastNotification sender, Windows.UI.Notifications.ToastDismissedEventArgs args)
        {
        }
    }
}
