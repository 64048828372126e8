/*
 * Runs a looping background algorithm that reads sensor data each round and adjusts CPU PL1, PL4
 * and the GPU TGP/PPAB/DState/GPS settings, and drives software fan control. What it does depends
 * on the performance mode, the throttling history, the IR temperature and the battery level.
 * MonitorThread sets the default PL1 and enters AlgoPowerControlDynamic, which holds
 * ApplySettingsLock for each round. A round applies pending mode changes, runs CleanCreek fan
 * reversal and idle-mode fan handling, then on AC power picks between IR handling, Unleashed-mode
 * settings and the throttling state machine. State carried between rounds lives in the inherited
 * Context (PL1, rolling throttling and GPU windows, cached TGP/PPAB state) and in private
 * counters, baselines and latches. Each round's finally block reports the clipping status and,
 * outside Unleashed mode, a serialized AlgorithmState over the pipe, then releases the lock and
 * sleeps.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PerformanceControl;
using IXVEVO.Omen.Core.Common.PowerControl;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.SharedMemory;
using IXVEVO.Omen.Core.Common.SharedMemory.Struct;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.Model.Device.PowerControl;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SwFanControl = IXVEVO.Omen.Core.Model.Device.PowerControl.SwFanControl;

namespace IXVEVO.Omen.Background.PerformanceControl
{
    /// <summary>
    /// Builds on PowerControlBase, which supplies Context, PowerContextSettings, the
    /// SetPL1/SetPL4/SetGpuStatus calls, SendPipeMessage and IsRunning used throughout. One call to
    /// MonitorThread blocks for the life of the algorithm and returns only when IsRunning turns
    /// false or NoWayToSetPL1 reports that PL1 can no longer be written.
    /// </summary>
    public class AdaptivePowerControlV1 : PowerControlBase
    {
        private const int GpuTemperatureThreshold = 70;
        private const int PL1Preset1 = 45;
        private const int PL1Preset2Default = 35;
        private const int PL1Preset2PerformanceMaxQ = 40;
        private const int PL1Preset2PerformanceMaxP = 45;
        /// <summary>
        /// The threshold constants below are compared directly with Context temperatures, power and
        /// usage values in the methods that reference them.
        /// </summary>
        private const int PL1FluctuationThreshold = 70;
        private const int CpuTemperatureThreshold = 90;
        /// <summary>
        /// Added to BatteryDrainThreshold in ProcessBatteryDrain to form a hold band.
        /// BatteryLifePercent is a 0 to 1 fraction, so if the threshold were 0.20, charge below
        /// 0.20 steps PL1 down, charge in [0.20, 0.23) freezes PL1, and charge of 0.23 or more lets
        /// it rise again.
        /// </summary>
        private const float BatteryDrainBuffer = 0.03f;
        /// <summary>
        /// Together with CpuTemperatureThreshold this picks the PL1 step in ProcessBatteryDrain. An
        /// average CPU temperature above 90, or any 30-sample throttling, gives a step of 1. An
        /// average below 85 with no throttling gives 10. Anything in between uses
        /// PowerContextSettings.Increase.
        /// </summary>
        private const int CpuTemperatureThresholdLower = 85;
        private const int CpuTemperatureThresholdDefault = 90;
        private const int GpuMaxqThreshold = 10;
        /// <summary>
        /// GpsMaxTemperature and GpsMinTemperature are the GPS range used by the IR logic: tuned
        /// GPS values are clamped to [75, 87]. The IR exit case and SetTgpPpab both restore or
        /// record 87.
        /// </summary>
        private const byte GpsMaxTemperature = 87;
        private const byte GpsMinTemperature = 75;
        /// <summary>
        /// In UpdateTgpPpab, Max-Q cards in the performance group switch TGP on and PPAB off when
        /// CpuPower exceeds this value, and the reverse when it does not.
        /// </summary>
        private const int PPABcpuPower = 35;

        /// <summary>
        /// Hysteresis latch for PCH temperature. It is set when PchTemp rises above
        /// PchOverheatThreshold and cleared only when it falls to PchOverheatThreshold2 or below;
        /// between the two it keeps its last state. It is updated inside the NbPL1UpperBound
        /// getter, so every read of that property can flip it.
        /// </summary>
        private bool _isPchOverheating;
        /// <summary>
        /// Same kind of latch for VrTemp. It is updated only on AC power with VR sensor support,
        /// and while set it drives PL4 down to PL4_Threshold in the main loop.
        /// </summary>
        private bool _isVrOverheating;
        /// <summary>
        /// Raw PL1 ceiling stored by UpdateSettings. The NbPL1UpperBound getter derives the
        /// effective ceiling from it on every read.
        /// </summary>
        private int _nbPL1UpperBound;
        /// <summary>
        /// The effective notebook PL1 ceiling. Starting from the stored value, it is capped to
        /// NbPL1UpperBoundGaming when GpuUsage exceeds 30, then to DefaultConcurrentTdp while the
        /// PCH latch holds. For example, stored 80 with a gaming cap of 65 and GPU at 50% reads 65,
        /// or lower if the PCH is overheating. Reads log and change the latch, and one round reads
        /// it several times (debug output, ProcessBatteryDrain, the IR clamp).
        /// </summary>
        private int NbPL1UpperBound
        {
            get
            {
                int nbPL1UpperBound = _nbPL1UpperBound;

                // Lowers only, never raises: a stored value already below the gaming cap passes
                // through unchanged.
                if (Context.GpuUsage > 30 && nbPL1UpperBound > PowerContextSettings.NbPL1UpperBoundGaming)
                {
                    nbPL1UpperBound = PowerContextSettings.NbPL1UpperBoundGaming;
                }

                // PCH thermal runaway protection
                if (!_isPchOverheating)
                {
                    // The round that first crosses the threshold applies the cap in that same
                    // read, not one round later.
                    if (Context.PchTemp > PowerContextSettings.PchOverheatThreshold)
                    {
                        OMENEventSource.Log.Info($"NbPL1UpperBound, PchTemp={Context.PchTemp} is overheating");
                        _isPchOverheating = true;

                        if (nbPL1UpperBound > PerformanceControlHelper.DefaultConcurrentTdp)
                        {
                            nbPL1UpperBound = PerformanceControlHelper.DefaultConcurrentTdp;
                        }
                    }
                }
                else
                {
                    // On the read that clears the latch no cap is applied, so the ceiling goes
                    // back to the gaming-adjusted stored value at once.
                    if (Context.PchTemp <= PowerContextSettings.PchOverheatThreshold2)
                    {
                        OMENEventSource.Log.Info($"NbPL1UpperBound, PchTemp={Context.PchTemp} is cooling");
                        _isPchOverheating = false;
                    }
                    else
                    {
                        // Still inside the hysteresis band, so the cap keeps applying until the
                        // temperature falls to the lower threshold.
                        if (nbPL1UpperBound > PerformanceControlHelper.DefaultConcurrentTdp)
                        {
                            nbPL1UpperBound = PerformanceControlHelper.DefaultConcurrentTdp;
                        }
                    }
                }

                return nbPL1UpperBound;
            }
            // Stores the value without caps. The gaming and PCH caps are applied only when read,
            // so they track current usage and temperature.
            set
            {
                _nbPL1UpperBound = value;
            }
        }

        /// <summary>
        /// Notebook PL1 floor chosen per mode by SetNbPL1LowerBound. It bounds throttling
        /// decreases, raises the battery-drain floor, and clamps IR adjustments.
        /// </summary>
        private int NbPL1LowerBound { get; set; }

        /// <summary>
        /// IR temperature seen at the previous IR V1 check, used to compute irGap. It starts at 0,
        /// so the first check sees a gap equal to the whole IR temperature.
        /// </summary>
        private int _lastIrSensorValue { get; set; }
        /// <summary>
        /// These four IR thresholds are loaded by UpdateIrSettings from per-index lists or from the
        /// Unleashed SurfaceTemp. They keep their previous values when a list is null or too short.
        /// </summary>
        private int _irOverheatThreshold { get; set; }
        private int _irGpsThreshold { get; set; }
        private int _irPl1Threshold { get; set; }
        private int _irReleaseThreshold { get; set; }

        /// <summary>
        /// Next write slot in Context.CpuTempList, cycling 0, 1, 2.
        /// </summary>
        private int _indexCpuTemp;
        /// <summary>
        /// Round counter taken modulo RecorderLong. ProcessBatteryDrain applies a normal PL1
        /// increase only on rounds where it is 0, so PL1 can rise at most once per RecorderLong
        /// rounds. A mode change resets it, and since the loop increments it before use, the next
        /// allowed increase comes a full cycle later.
        /// </summary>
        private int _increaseCounter;
        /// <summary>
        /// Created only when software fan control is supported. Whether it is null selects between
        /// the V1 and the older IR handler, and gates all fan-table, EWMA and idle-mode steps.
        /// </summary>
        private SwFanControl _swFanControl { get; set; }

        /// <summary>
        /// CPU and GPU temperature baselines for the older IR handler. A value of 0 means "not
        /// recorded yet", and both are cleared on mode change or when IR falls below the low level.
        /// </summary>
        private double _tempCpuForIR;
        private double _tempGpuForIR;

        /// <summary>
        /// Last clipping states that were logged and reported. The finally block compares each
        /// round's results against these so log lines are written only on change, while pipe
        /// messages go out every round.
        /// </summary>
        private bool _lastPl1ClipByBatteryDrain;
        /// <summary>
        /// Starts at the exit case, which the reporting treats as "not clipped by IR overheat".
        /// </summary>
        private IrOverheatCase _lastPl1ClipByIrOverheat = IrOverheatCase.IrReleaseThresholdIncreaseGps;

        private CleanCreek.AutoCleanCreek _autoCleanCreek;
        private CleanCreek.ManualCleanCreek _manualCleanCreek;
        /// <summary>
        /// Created on first access from the platform CleanCreek CPU, GPU and IR temperatures and
        /// idle time. The values are captured once, so later changes to the platform settings do
        /// not reach an existing instance.
        /// </summary>
        public CleanCreek.AutoCleanCreek AutoCleanCreek
        {
            get
            {
                if (_autoCleanCreek == null)
                {
                    _autoCleanCreek = new CleanCreek.AutoCleanCreek(
                        PerformanceControlHelper.PlatformSettings.CleanCreekCpuTemp,
                        PerformanceControlHelper.PlatformSettings.CleanCreekGpuTemp,
                        PerformanceControlHelper.PlatformSettings.CleanCreekIrTemp,
                        PerformanceControlHelper.PlatformSettings.CleanCreekIdleTime
                        );
                }

                return _autoCleanCreek;
            }
        }
        /// <summary>
        /// Built lazily like AutoCleanCreek, but without the idle-time argument.
        /// </summary>
        public CleanCreek.ManualCleanCreek ManualCleanCreek
        {
            get
            {
                if (_manualCleanCreek == null)
                {
                    _manualCleanCreek = new CleanCreek.ManualCleanCreek(
                        PerformanceControlHelper.PlatformSettings.CleanCreekCpuTemp,
                        PerformanceControlHelper.PlatformSettings.CleanCreekGpuTemp,
                        PerformanceControlHelper.PlatformSettings.CleanCreekIrTemp
                        );
                }

                return _manualCleanCreek;
            }
        }
        /// <summary>
        /// Supported-flag check comes first and short-circuits, so unsupported platforms never
        /// build either CleanCreek object. When true, both fan-control paths stand aside so the
        /// reversal fan levels are not overwritten.
        /// </summary>
        public bool IsCleanCreekInProgress
        {
            get
            {
                return PerformanceControlHelper.IsCleanCreekSupport &&
                    (AutoCleanCreek.Status == CleanCreekStatus.ReverseFanInProgress || ManualCleanCreek.Status == CleanCreekStatus.ReverseFanInProgress);
            }
        }

        public AdaptivePowerControlV1()
        {
        }

        /// <summary>
        /// The data argument is not used. The default PL1 is established before the loop starts,
        /// because the loop and ProcessModeChange read PL1DefaultValue.Value.
        /// </summary>
        public override void MonitorThread(object data)
        {
            this.LogInfo("Enter MonitorThread()");

            SetPL1DefaultValue();
            AlgoPowerControlDynamic();
        }

        /// <summary>
        /// Throttling = NO
        /// </summary>
        private bool ProcessThrottlingNo(bool isIrHandled)
        {
            DebugLog("enter ProcessThrottlingNo()");

            if (Context.CpuPower <= (Context.CpuPL1 + PowerContextSettings.PL1DeltaValue) && Context.IsThrottling)
            {
                if (Context.Status != 1)
                {
                    Context.Status = 1;
                    Pl1ClipEventSource.Log.Info($"CPU throttling (1) - CPU throttling threshold ({TemperatureThrottling}), CpuTemp ({Context.CpuTemp})");
                }

                DebugLog($"Throttling!");
            }
            else
            {
                return ProcessBatteryDrain(isIrHandled);
            }

            return false;
        }

        /// <summary>
        /// Raises PL1 toward the upper bound when the CPU is working close to its limit, or lowers
        /// it one step per round on a notebook draining its battery under GPU load. Returns true
        /// only in that draining case. The floor for draining is 35, raised or lowered for two
        /// device types, then lifted to at least NbPL1LowerBound.
        /// </summary>
        private bool ProcessBatteryDrain(bool isIrHandled)
        {
            bool batteryDrain = false;

            int defaultValue = 35;
            if (DeviceModel.Instance.GetDevice() == DeviceType.N18)
            {
                defaultValue = 60;
            }
            else if (DeviceModel.Instance.GetDevice() == DeviceType.X41)
            {
                defaultValue = 30;
            }

            defaultValue = Math.Max(defaultValue, NbPL1LowerBound);

            DebugLog("enter ProcessBatteryDrain()");

            // Only a CPU drawing at least WorkingRatioPL1 of its PL1 is considered for a change.
            // For example, PL1 45 with ratio 0.9 needs 40.5 or more; otherwise the else-if below
            // merely re-asserts the current PL1.
            if (Context.CpuPower >= Context.CpuPL1 * PowerContextSettings.WorkingRatioPL1)
            {
                DebugLog("CpuPower exceeds the threshold.");
                decimal newPL1 = Context.CpuPL1;

                // When IR handling has claimed this round (and the Unleashed path always passes
                // true), newPL1 stays at the current PL1. The call then only applies caps and
                // battery-drain steps.
                if (isIrHandled == false)
                {
                    decimal delta = PowerContextSettings.Increase;
                    // Averages every entry of CpuTempList, the three-slot window filled by
                    // UpdateCpuTempList.
                    double cpuTempAverage = Context.CpuTempList.Average();
                    if (cpuTempAverage > CpuTemperatureThreshold || Context.ThrottlingCount30 > 0)
                    {
                        delta = 1;
                    }
                    // The two temperature ranges do not overlap, but throttling can make the first
                    // test pass while blocking this one. An average of 80 with two throttled
                    // samples therefore gets a step of 1, and 80 with none gets 10.
                    if (cpuTempAverage < CpuTemperatureThresholdLower && Context.ThrottlingCount30 == 0)
                    {
                        delta = 10;
                    }
                    newPL1 = Context.CpuPL1 + delta;
                }

                if (DeviceModel.IsDesktop)
                {
                    if (newPL1 > PowerContextSettings.DtPL1UpperBound)
                    {
                        newPL1 = PowerContextSettings.DtPL1UpperBound;
                    }
                }
                else
                {
                    // Battery drain applies only when GPU usage is above 30 and IsBatteryDrain
                    // holds. In that case the charge is compared with the threshold and the buffer
                    // band.
                    PowerStatus powerStatus = SystemInformation.PowerStatus;
                    if (Context.GpuUsage > 30 && IsBatteryDrain)
                    {
                        float batteryLifePercent = powerStatus.BatteryLifePercent;

                        if (batteryLifePercent < BatteryDrainThreshold)
                        {
                            // Steps down one unit per round toward the floor, for example PL1 36
                            // with floor 35 goes to 35. When PL1 is already below the floor,
                            // neither branch runs and newPL1 keeps the value computed above.
                            if (Context.CpuPL1 > defaultValue)
                            {
                                Context.CpuPL1--;
                                newPL1 = Context.CpuPL1;

                                if (newPL1 < defaultValue)
                                {
                                    newPL1 = defaultValue;
                                }
                            }
                            else if (Context.CpuPL1 == defaultValue)
                            {
                                newPL1 = defaultValue;
                            }

                            // Written at once, without waiting for _increaseCounter, so the drain
                            // decrease acts every round. The cap and gated write below can then
                            // write it again.
                            batteryDrain = true;
                            SetPL1(newPL1, 0);
                            Context.CpuPL1 = newPL1;

                            Pl1ClipEventSource.Debug($"SetPL1 ({newPL1})");
                        }
                        else if (batteryLifePercent < BatteryDrainThreshold + BatteryDrainBuffer)
                        {
                            newPL1 = Context.CpuPL1;
                        }
                    }

                    // Clamped to the effective ceiling, which includes the gaming and PCH caps and
                    // may update the PCH latch.
                    if (newPL1 > NbPL1UpperBound)
                    {
                        newPL1 = NbPL1UpperBound;
                    }
                }

                // Normal increases only land on the round where the counter wraps to 0; on other
                // rounds newPL1 is discarded.
                if (_increaseCounter == 0)
                {
                    SetPL1(newPL1, 0);
                    Context.CpuPL1 = newPL1;
                }
            }
            else if (_increaseCounter == 0)
            {
                SetPL1(Context.CpuPL1, 0);
            }

            return batteryDrain;
        }

        /// <summary>
        /// Keeps a rolling window of 0/1 GPU-busy samples, capped at DataCount entries. Once the
        /// window is full it sets GpuHitRate to UsageGaming when at least UsageCount samples are
        /// busy, else UsageVideo; until then GpuHitRate keeps its previous value. For example, with
        /// DataCount 10 and UsageCount 6, seven busy samples select the gaming rate.
        /// ProcessThrottlingList30s uses GpuHitRate as its threshold.
        /// </summary>
        private void DetermineGpuScenario()
        {
            int last10s = 0;
            if (Context.GpuUsage > PowerContextSettings.GpuSettings.UsageThreshold)
            {
                Context.GpuList.Add(1);
            }
            else
            {
                Context.GpuList.Add(0);
            }

            if (Context.GpuList.Count > PowerContextSettings.GpuSettings.DataCount)
            {
                Context.GpuList.RemoveAt(0);
            }

            // Counts the busy entries in the whole window, which holds at most DataCount samples.
            last10s = Context.GpuList.FindAll(x => x == 1).Count;
            if (Context.GpuList.Count >= PowerContextSettings.GpuSettings.DataCount)
            {
                if (last10s >= PowerContextSettings.GpuSettings.UsageCount)
                {
                    Context.GpuHitRate = PowerContextSettings.GpuSettings.UsageGaming;
                }
                else
                {
                    Context.GpuHitRate = PowerContextSettings.GpuSettings.UsageVideo;
                }
            }
        }

        /// <summary>
        /// Decides the throttling status from the long window. Once it holds RecorderLong samples,
        /// status becomes 1 when the count of throttled samples exceeds GpuHitRate and 0 otherwise.
        /// For example, a hit rate of 5 with 6 throttled samples gives 1. This is the only path
        /// here that returns status from 1 to 0; the count is also stored for ProcessBatteryDrain's
        /// step choice.
        /// </summary>
        private void ProcessThrottlingList30s()
        {
            var count30s = Context.ThrottlingList30.FindAll(x => x == 1);
            Context.ThrottlingCount30 = count30s.Count;

            if (Context.ThrottlingList30.Count >= PowerContextSettings.RecorderLong)
            {
                int status = Context.Status;
                if (Context.ThrottlingCount30 > Context.GpuHitRate)
                {
                    status = 1;
                }
                else
                {
                    status = 0;
                }

                // Logs only on an actual transition, so a steady status produces no repeated log
                // lines.
                if (Context.Status != status)
                {
                    Context.Status = status;
                    Pl1ClipEventSource.Log.Info($"CPU throttling ({status}) - CPU throttling threshold ({TemperatureThrottling}), CpuTemp ({Context.CpuTemp})");
                }
            }
        }

        /// <summary>
        /// Lowers PL1 by PowerContextSettings.Decrease when every sample in the full short window
        /// is throttled. A further decrease also needs BufferCount3s to have refilled to
        /// RecorderShort. For example, with RecorderShort 3 and Decrease 5, PL1 45 drops to 40, and
        /// the next drop needs three more rounds.
        /// </summary>
        private void ProcessThrottlingList3s()
        {
            var count3s = Context.ThrottlingList3.FindAll(x => x == 1);
            Context.ThrottlingCount3 = count3s.Count;

            if (Context.ThrottlingCount3 >= PowerContextSettings.RecorderShort && Context.BufferCount3s == PowerContextSettings.RecorderShort)
            {
                decimal newPL1 = Context.CpuPL1 - PowerContextSettings.Decrease;

                // Desktops use the default PL1 as their floor; notebooks use the per-mode
                // NbPL1LowerBound.
                if (DeviceModel.IsDesktop)
                {
                    if (newPL1 < PL1DefaultValue.Value)
                    {
                        newPL1 = PL1DefaultValue.Value;
                    }
                }
                else
                {
                    int defaultValue = this.NbPL1LowerBound;
                    if (newPL1 < defaultValue)
                    {
                        newPL1 = defaultValue;
                    }
                }

                SetPL1(newPL1, 0);
                Context.CpuPL1 = newPL1;
                // Restarts the spacing between decreases; UpdateThrottlingList refills this
                // counter one per round up to RecorderShort.
                Context.BufferCount3s = 0;
            }
        }

        /// <summary>
        /// Status 1 handler: only decreases happen here. Returning to status 0 is left to
        /// ProcessThrottlingList30s, which runs in UpdateThrottlingList before this is called.
        /// </summary>
        private void ProcessThrottlingYes()
        {
            DebugLog("enter ProcessThrottlingYes()");
            ProcessThrottlingList3s();
        }

        /// <summary>
        /// Applies a pending mode change when NeedResetParam is set, and returns whether it did.
        /// The loop ignores the return value.
        /// </summary>
        private bool ProcessModeChange()
        {
            if (NeedResetParam)
            {
                DebugLog("NeedResetParam = " + NeedResetParam);

                // Zero makes both IR handlers act in the coming round and delays the next normal
                // PL1 increase by a full RecorderLong cycle. Clearing the IR baselines makes the
                // older handler re-record them.
                _increaseCounter = IrSensorCounter = 0;
                _tempCpuForIR = _tempGpuForIR = 0;

                // Reloads fan presets, PL1 bounds and IR thresholds for the new mode before the
                // default PL1 is refreshed and used below.
                UpdateSettings();
                SetPL1DefaultValue();

                if (NeedResetPL1)
                {
                    NeedResetPL1 = false;
                    
                    // Writes the default PL1 and PL2 together and syncs the tracked PL1 so the
                    // next round's external-change check does not misfire.
                    SetPL1(PL1DefaultValue.Value, PL2DefaultValue.Value);
                    Context.CpuPL1 = PL1DefaultValue.Value;

                    // For non-Unleashed modes on Unleashed-capable systems, the PL2, PL4,
                    // concurrent TDP and load line produced by the reset are captured. The finally
                    // block then reports them as this mode's AlgorithmState.
                    if (PerformanceControlHelper.IsUnleashedModeSupport && CurrentMode != PerformanceMode.Unknown && CurrentMode != PerformanceMode.Unleashed)
                    {
                        if (IsMsrDriverInit && PerformanceControlHelper.IsPowerLimit2Support)
                        {
                            // Only the PL2 output is kept; the PL1 read is discarded.
                            decimal nouse;
                            GetPowerLimitByMsr(out nouse, out _algorithmStatePL2);
                        }

                        if (PerformanceControlHelper.IsPowerLimit4Support ||
                            (PerformanceControlHelper.IsTppSupport && !PerformanceControlHelper.ChangeTppToDynamicBoost))
                        {
                            GetPowerData(out _algorithmStatePL4, out _algorithmStateConcurrentTdp);
                        }

                        if (PerformanceControlHelper.IsLoadLineSupport)
                        {
                            _algorithmStateLoadLine = PerformanceControlHelper.GetLoadLine();
                        }
                    }
                }

                // Passing true bypasses SetTgpPpab's cache, so the GPU state is rewritten after
                // every mode change even when the cached values match.
                UpdateTgpPpab(true);

                if (PerformanceControlHelper.IsIccMaxSupport && IsMsrDriverInit)
                {
                    // Unleashed mode with a positive user IccMax uses that value; all other cases,
                    // including every non-Unleashed mode, get UnleashedModeDefaultIccMax.
                    int iccMax = (CurrentMode == PerformanceMode.Unleashed && CurrentSettings.IccMax > 0) ?
                        CurrentSettings.IccMax : PowerContextSettings.UnleashedModeDefaultIccMax;
                    SetIccMaxByMsr(iccMax);
                }

                if (PerformanceControlHelper.IsLoadLineSupport && CurrentMode == PerformanceMode.Unleashed)
                {
                    if (CurrentSettings.LoadLine.HasValue)
                    {
                        PerformanceControlHelper.SetLoadLine(CurrentSettings.LoadLine.Value);
                    }
                }

                // Fan control is restarted from a clean state so the new mode's fan table takes
                // effect.
                if (_swFanControl != null)
                {
                    ResetManualFanSpeed();
                    _swFanControl.Reset();
                }

                // Cleared only at the end, so an exception earlier in the method leaves the flag
                // set and the reset is retried next round.
                NeedResetParam = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles the software fan idle mode. When idle it samples idle data, updates the idle
        /// EWMA, sets the loop delay to 5000 ms and returns true. The loop then skips the rest of
        /// the round, but its finally block still reports and sleeps. The 5000 ms delay stays until
        /// a full round resets it to IntervalAlgoShort.
        /// </summary>
        private bool ProcessSwFanControlIdleMode(ref int delay)
        {
            if (_swFanControl != null && !IsNBBiosFanControl && !IsCleanCreekInProgress)
            {
                // Loads the default or performance fan table first, so IsIdleMode judges against
                // the current mode's table.
                UpdateFanTable(false);

                if (!IsPerformanceMode && _swFanControl.IsIdleMode())
                {
                    DebugLog("IN IDLE MODE");

                    // When no stored power data is available, the fan mode is left as it was, but
                    // idle sampling below still runs.
                    DynamicPowerData dynamicPowerData = DynamicPowerStorage.ReadData();
                    if (dynamicPowerData != null)
                    {
                        FanSpeedEventSource.Debug($"[idle mode] thermal mode = {dynamicPowerData.Mode.ToString()}, IsInEcoMode = {IsInEcoMode}");
                        CurrentThermalMode = dynamicPowerData.Mode;

                        if (CurrentThermalMode == ThermalControl.Bios_Default)
                        {
                            _swFanControl.SetIdleModeFanSpeed();
                            ResetManualFanSpeed();
                        }
                        else
                        {
                            // An enabled custom fan curve leaves idle mode: the counter is cleared
                            // and false is returned so a full round runs ProcessSwFanControl with
                            // the custom table.
                            if (CurrentThermalMode == ThermalControl.OmenControl && dynamicPowerData.CustomFanCurve?.IsEanble == true)
                            {
                                FanSpeedEventSource.Debug("[idle mode] CustomFanCurve is enabled!");
                                IdleModeCounter = 0;
                                return false;
                            }
                            else
                            {
                                if (CurrentThermalMode == ThermalControl.OmenControl)
                                {
                                    SetManualFanSpeed(dynamicPowerData.FanSpeed, CurrentMode, true);
                                }
                            }

                            _swFanControl.Reset();
                        }

                    }

                    GetSystemDataIdleMode();

                    _swFanControl.CalculateEWMAIdleMode();

                    // Cycles 0 to 5 while idle and is reset to 0 whenever idle handling does not
                    // apply.
                    IdleModeCounter = (IdleModeCounter + 1) % 6;
                    delay = 5000;
                    return true;
                }
            }

            IdleModeCounter = 0;
            return false;
        }

        /// <summary>
        /// Runs after the power logic each round and applies the stored thermal mode. Bios_Default
        /// tunes with the default or performance table. An enabled custom curve tunes with the
        /// custom table when it loaded. Any other mode sets the manual fan speed (OmenControl only)
        /// and resets and recomputes the EWMA. When the custom table fails to load, nothing further
        /// happens in that round.
        /// </summary>
        private void ProcessSwFanControl()
        {
            if (_swFanControl != null && !IsNBBiosFanControl && !IsCleanCreekInProgress)
            {
                DynamicPowerData dynamicPowerData = DynamicPowerStorage.ReadData();
                if (dynamicPowerData != null)
                {
                    FanSpeedEventSource.Debug($"thermal mode = {dynamicPowerData.Mode.ToString()}, IsInEcoMode = {IsInEcoMode}");
                    CurrentThermalMode = dynamicPowerData.Mode;

                    if (CurrentThermalMode == ThermalControl.Bios_Default)
                    {
                        UpdateFanTable(false);
                        _swFanControl.FanControlTuning(true);
                        ResetManualFanSpeed();
                    }
                    else if (CurrentThermalMode == ThermalControl.OmenControl && dynamicPowerData.CustomFanCurve?.IsEanble == true)
                    {
                        // The custom curve table is rebuilt from the stored data each round,
                        // before it is checked for null.
                        UpdateCustomFanCurveTable(dynamicPowerData.CustomFanCurve.CustomTable);

                        if (PowerContextSettings.SwFanControlCustomFanCurve != null)
                        {
                            FanSpeedEventSource.Debug($"CustomFanCurve is enabled!");
                            UpdateFanTable(true);
                            _swFanControl.FanControlTuning(false);
                            ResetManualFanSpeed();
                            return;
                        }
                    }
                    else
                    {
                        if (CurrentThermalMode == ThermalControl.OmenControl)
                        {
                            SetManualFanSpeed(dynamicPowerData.FanSpeed, CurrentMode, false);
                        }

                        _swFanControl.Reset();
                        _swFanControl.CalculateEWMA();
                    }

                }
            }
        }

        /// <summary>
        /// Runs at most one CleanCreek fan reversal at a time, checking the automatic one first. A
        /// running reversal stops when its criteria fail or its duration is reached. Otherwise a
        /// pending manual request starts, or an automatic one starts when enabled, its temperature
        /// and other criteria pass and its time-difference check leaves it in CheckingCriteria. A
        /// status report goes out every round; duration stays 0 unless a running reversal was
        /// checked.
        /// </summary>
        private void ProcessCleanCreek()
        {
            if (PerformanceControlHelper.IsCleanCreekSupport)
            {
                CleanCreekCriterion autoCriteria = CleanCreekCriterion.OK;
                CleanCreekCriterion manualCriteria = CleanCreekCriterion.OK;
                double duration = 0;

                if (AutoCleanCreek.Status == CleanCreekStatus.ReverseFanInProgress)
                {
                    autoCriteria = AutoCleanCreek.VerifyCriteria();
                    bool isReverseDone = AutoCleanCreek.IsReverseDone(ref duration);
                    if (autoCriteria != CleanCreekCriterion.OK || isReverseDone)
                    {
                        FanSpeedEventSource.Log.Info("ProcessCleanCreek(), AutoCleanCreek StopReverse, autoCriteria=" + autoCriteria.ToString());
                        AutoCleanCreek.StopReverse(isReverseDone);
                        ResetManualFanSpeed();
                        _swFanControl.Reset();
                    }
                }
                else if (ManualCleanCreek.Status == CleanCreekStatus.ReverseFanInProgress)
                {
                    manualCriteria = ManualCleanCreek.VerifyCriteria();
                    bool isReverseDone = ManualCleanCreek.IsReverseDone(ref duration);
                    if (manualCriteria != CleanCreekCriterion.OK || isReverseDone)
                    {
                        FanSpeedEventSource.Log.Info("ProcessCleanCreek(), ManualCleanCreek StopReverse, manualCriteria=" + manualCriteria.ToString());
                        ManualCleanCreek.StopReverse(isReverseDone);
                        ResetManualFanSpeed();
                        _swFanControl.Reset();
                    }
                }
                else
                {
                    if (ManualCleanCreek.Status == CleanCreekStatus.CheckingCriteria)
                    {
                        ManualCleanCreek.StartReverse(PowerContextSettings.CleanCreekDuration);
                    }
                    else if (AutoCleanCreek.Status == CleanCreekStatus.ReverseFanReady && CurrentMode != PerformanceMode.Unknown)
                    {
                        if (!CurrentSettings.IsAutoCleanCreekDisabled &&
                            AutoCleanCreek.RunTempCriteria(Context.CpuTemp, Context.GpuTemp, Context.IrTemp) &&
                            AutoCleanCreek.RunOtherCriteria())
                        {
                            AutoCleanCreek.VerifyTimeDiff();
                            if (AutoCleanCreek.Status == CleanCreekStatus.CheckingCriteria)
                            {
                                AutoCleanCreek.StartReverse(PowerContextSettings.CleanCreekDuration);
                            }
                        }
                    }

                    // After a start above this is true, so reversal fan levels are sent only in
                    // the round that starts a reversal.
                    if (IsCleanCreekInProgress)
                    {
                        // An enabled capability sends the configured speed plus 128, for example
                        // 40 becomes 168; a disabled one sends 0xFF.
                        int cpuFanSpeed = PerformanceControlHelper.CleanCreekCapabilities[0] ?
                            PowerContextSettings.CleanCreekCpuFanSpeed + 128 : 0xFF;
                        int gpuFanSpeed = PerformanceControlHelper.CleanCreekCapabilities[1] ?
                            PowerContextSettings.CleanCreekGpuFanSpeed + 128 : 0xFF;

                        FanSpeedEventSource.Log.Info($"ProcessCleanCreek(), StartReverse, cpuFanSpeed={cpuFanSpeed}, gpuFanSpeed={gpuFanSpeed}");
                        // Not awaited: the loop carries on without waiting for the fan level and
                        // does not observe its result or any error.
                        Task.Run(async () => { return await _omenHsaClient.SetSwFanControlLevel(cpuFanSpeed, gpuFanSpeed); });
                    }
                }

                SendPipeMessage(PerformanceControlCmd.CleanCreekReport,
                    JsonConvert.SerializeObject(new CleanCreekReport(
                        AutoCleanCreek.Status, ManualCleanCreek.Status,
                        autoCriteria, manualCriteria,
                        duration)));
            }
        }

        /// <summary>
        /// The main loop, one round per iteration. Every round in which PL1 can still be written
        /// ends in the finally block, which logs and reports clipping status, publishes the
        /// AlgorithmState, releases ApplySettingsLock and sleeps for delay. The values isIrHandled,
        /// delay and currentPL1 are declared outside the loop, so they carry over between rounds.
        /// </summary>
        private void AlgoPowerControlDynamic()
        {
            int delay = PowerContextSettings.IntervalAlgoShort;
            decimal currentPL1 = 0;
            bool isIrHandled = false;

            // Local copies of the last reported states. Handlers change these, and the finally
            // block compares them with the fields to decide what to log.
            IrOverheatCase pl1ClipByIrOverheat = _lastPl1ClipByIrOverheat;
            bool batteryDrain = _lastPl1ClipByBatteryDrain;

            if (PowerControlHelper.IsSwFanControlSupport)
            {
                _swFanControl = new SwFanControl();
            }

            UpdateSettings();

            while (IsRunning)
            {
                // Checked before taking the lock; returning here ends the algorithm thread for
                // good.
                if (NoWayToSetPL1())
                {
                    this.LogError("No way to set PL1. Leaving the algorithm...");
                    return;
                }

                try
                {
                    // Held for the whole round so settings applied from elsewhere through this
                    // lock cannot change mid-round. It is released only in finally, before the
                    // sleep.
                    ApplySettingsLock.Wait();

                    // Restarted each round from the reported values, so a round in which no
                    // handler changes them reports no change.
                    pl1ClipByIrOverheat = _lastPl1ClipByIrOverheat;
                    batteryDrain = _lastPl1ClipByBatteryDrain;

                    ProcessModeChange();

                    _increaseCounter = (_increaseCounter + 1) % PowerContextSettings.RecorderLong;
                    DebugLog("");
                    DebugLog("----- Round (" + (_increaseCounter + 1) + ") -----");

                    ProcessCleanCreek();

                    // A continue inside try still runs the finally block, so idle rounds also
                    // report status, release the lock and sleep.
                    if (ProcessSwFanControlIdleMode(ref delay))
                    {
                        continue;
                    }

                    GetSystemData();

                    DebugLog("AlgoPowerControlDynamic(), CpuPL1 = " + Context.CpuPL1 + ", " +
                        "CpuPower = " + Context.CpuPower + ", " +
                        "IsThrottling = " + Context.IsThrottling + ", " +
                        "GpuUsage = " + Context.GpuUsage + ", " +
                        "CpuTemp = " + Context.CpuTemp + ", " +
                        "PchTemp = " + Context.PchTemp + ", " +
                        "VrTemp = " + Context.VrTemp
                        );

                    DebugLog("AlgoPowerControlDynamic(), Status = " + Context.Status);
                    DebugLog("CurrentMode = " + CurrentMode);

                    PowerStatus powerStatus = SystemInformation.PowerStatus;

                    // On battery, all PL1, PL4, IR and throttling logic is skipped; only
                    // CleanCreek and fan control run this round.
                    if (powerStatus.PowerLineStatus == PowerLineStatus.Offline)
                    {
                        DebugLog("isDcMode is true");
                    }
                    else
                    {
                        // Trigger VR thermal runaway protection
                        if (PerformanceControlHelper.IsVrSensorSupport)
                        {
                            if (!_isVrOverheating)
                            {
                                if (Context.VrTemp > PowerContextSettings.VrOverheatThreshold)
                                {
                                    this.LogInfo($"VrTemp={Context.VrTemp} is overheating");
                                    _isVrOverheating = true;
                                }
                            }
                            else
                            {
                                if (Context.VrTemp <= PowerContextSettings.VrOverheatThreshold2)
                                {
                                    this.LogInfo($"VrTemp={Context.VrTemp} is cooling");
                                    _isVrOverheating = false;
                                }
                            }
                        }

                        // adjust PL4 only when PL4 exists and PL4_Threshold exists
                        if (PerformanceControlHelper.IsIntelPlatform &&
                            PerformanceControlHelper.PL4DefaultValue > 0 && PowerContextSettings.PL4_Threshold > 0)
                        {
                            // With a VR sensor, the VR latch decides whether PL4 drops to
                            // PL4_Threshold; without one, GPU usage above 30 decides.
                            if (PerformanceControlHelper.IsVrSensorSupport ? _isVrOverheating : (Context.GpuUsage > 30))
                            {
                                SetPL4(PowerContextSettings.PL4_Threshold);
                            }
                            else if (PerformanceControlHelper.IsPowerLimit4Support && CurrentMode == PerformanceMode.Unleashed
                                && CurrentSettings.PowerLimit4 > 0)
                            {
                                SetPL4(CurrentSettings.PowerLimit4);
                            }
                            else
                            {
                                SetPL4(PerformanceControlHelper.PL4DefaultValue);
                            }
                        }

                        if (_swFanControl != null)
                        {
                            // The V1 handler never skips the rest of the round; its result only
                            // flows through isIrHandled into the steps below.
                            if (CheckIfHandledByIrSensorV1(ref isIrHandled, ref pl1ClipByIrOverheat))
                            {
                                DebugLog("Handled by CheckIfHandledByIrSensorV1()");
                            }
                        }
                        else
                        {
                            // The older handler skips the rest of the round when it takes over,
                            // including fan control. It therefore advances IrSensorCounter and
                            // resets delay itself, because the lines at the end of the try block
                            // are skipped.
                            if (CheckIfHandledByIrSensor(ref isIrHandled))
                            {
                                DebugLog("Handled by CheckIfHandledByIrSensor()");
                                IrSensorCounter = (IrSensorCounter + 1) % PowerContextSettings.IrCycle;
                                delay = PowerContextSettings.IntervalAlgoShort;
                                continue;
                            }
                        }

                        // isIrHandled can carry over from earlier rounds, because both IR handlers
                        // change it only on rounds where IrSensorCounter is 0.
                        if (IsPerformanceMode && (isIrHandled == false))
                        {
                            UpdateTgpPpab();
                        }
                        else
                        {
                            UpdateThrottlingStatus();
                        }

                        DebugLog($"UpperBound = {NbPL1UpperBound}");
                        DebugLog($"LowerBound = {NbPL1LowerBound}");

                        // A non-zero stored PL1 that differs from the tracked value is adopted and
                        // written, so the algorithm continues from it; 0 is treated as "no stored
                        // value".
                        currentPL1 = Convert.ToDecimal(ReadDataFromStorage(RegKeyPL1));
                        if (currentPL1 != 0 && currentPL1 != Context.CpuPL1)
                        {
                            this.LogInfo("PL1 setting was changed externally");

                            SetPL1(currentPL1, 0);
                            Context.CpuPL1 = currentPL1;
                        }

                        if (PerformanceControlHelper.IsUnleashedModeSupport && CurrentMode == PerformanceMode.Unleashed)
                        {
                            // Passing true makes this call skip increases and keep only the caps
                            // and the battery-drain step-down.
                            batteryDrain = ProcessBatteryDrain(true);

                            if (PerformanceControlHelper.IsPowerLimit1Support)
                            {
                                // The user's PL1 takes over each round unless IR handling or
                                // battery drain clipped PL1 in this round.
                                if (CurrentSettings.PowerLimit1 > 0 && isIrHandled == false && batteryDrain == false)
                                {
                                    SetPL1(CurrentSettings.PowerLimit1, 0);
                                    Context.CpuPL1 = CurrentSettings.PowerLimit1;
                                }
                            }
                        }
                        else
                        {
                            // The temperature window and throttling windows are updated first;
                            // UpdateThrottlingList may change Context.Status before the switch
                            // reads it.
                            UpdateCpuTempList();
                            UpdateThrottlingList();

                            switch (Context.Status)
                            {
                                // Status values other than 0 and 1 run neither handler and leave
                                // batteryDrain as it was.
                                case 0:
                                    batteryDrain = ProcessThrottlingNo(isIrHandled); //使用者在transition state,應該還是需要保障Throttling的安全
                                    break;
                                case 1:
                                    batteryDrain = false;
                                    ProcessThrottlingYes();
                                    break;
                            }
                        }
                    }

                    ProcessSwFanControl();

                    // IR handlers act only when this counter is 0, so they run once every IrCycle
                    // rounds.
                    IrSensorCounter = (IrSensorCounter + 1) % PowerContextSettings.IrCycle;
                    // Resets any 5000 ms idle delay after a full round.
                    delay = PowerContextSettings.IntervalAlgoShort;
                }
                catch (Exception ex)
                {
                    this.LogError($"{ex}");
                }
                finally
                {
                    // Battery status is read again so the reported flags are forced to false while
                    // the system is on battery.
                    bool isDcMode = SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Offline;

                    // Logs only when the IR case changes; the pipe flag below is sent every round.
                    if (_lastPl1ClipByIrOverheat != pl1ClipByIrOverheat)
                    {
                        _lastPl1ClipByIrOverheat = pl1ClipByIrOverheat;
                        switch (pl1ClipByIrOverheat)
                        {
                            case IrOverheatCase.IrOverheatThresholdDecreasePl1:
                                Pl1ClipEventSource.Log.Info($"IR handled (1) - _irOverheatThreshold ({_irOverheatThreshold}), IrTemp ({Context.IrTemp})");
                                break;
                            case IrOverheatCase.IrGpsThresholdDecreaseGps:
                                Pl1ClipEventSource.Log.Info($"IR handled (1) - _irGpsThreshold ({_irGpsThreshold}), IrTemp ({Context.IrTemp})");
                                break;
                            case IrOverheatCase.IrPl1ThresholdDecreasePl1:
                                Pl1ClipEventSource.Log.Info($"IR handled (1) - _irPl1Threshold ({_irPl1Threshold}), IrTemp ({Context.IrTemp})");
                                break;
                            case IrOverheatCase.IrReleaseThresholdIncreasePl1:
                                Pl1ClipEventSource.Log.Info($"IR handled (1) - _irReleaseThreshold ({_irReleaseThreshold}), IrTemp ({Context.IrTemp})");
                                break;
                            case IrOverheatCase.IrReleaseThresholdIncreaseGps:
                                Pl1ClipEventSource.Log.Info($"IR handled (0) - _irReleaseThreshold ({_irReleaseThreshold}), IrTemp ({Context.IrTemp})");
                                break;
                        }
                    }
                    // Reports a limit due to IR only for the overheat case on AC power; the other
                    // IR cases report false.
                    SendPipeMessage(PerformanceControlCmd.IsPerformanceLimitDueToIrOverheat, (!isDcMode && _lastPl1ClipByIrOverheat == IrOverheatCase.IrOverheatThresholdDecreasePl1));

                    if (_lastPl1ClipByBatteryDrain != batteryDrain)
                    {
                        _lastPl1ClipByBatteryDrain = batteryDrain;
                        Pl1ClipEventSource.Log.Info($"Battery Drain ({batteryDrain}) - BatteryDrainThreshold ({BatteryDrainThreshold})");
                    }
                    SendPipeMessage(PerformanceControlCmd.IsPerformanceLimitDueToBatteryDrain, (!isDcMode && _lastPl1ClipByBatteryDrain));

                    // For non-Unleashed modes on Unleashed-capable systems, publishes the limits
                    // this mode runs with, using the values captured in ProcessModeChange.
                    if (PerformanceControlHelper.IsUnleashedModeSupport && (CurrentMode != PerformanceMode.Unknown) && (CurrentMode != PerformanceMode.Unleashed))
                    {
                        AlgorithmState algorithmState = new AlgorithmState();

                        if (PerformanceControlHelper.IsPowerLimit1Support)
                        {
                            algorithmState.PowerLimit1 = (int)Context.CpuPL1;
                        }

                        if (PerformanceControlHelper.IsPowerLimit2Support)
                        {
                            // Reported PL2 is raised to at least PL1, and PL4 to at least PL1 and
                            // PL2. For example, PL1 50 with captured PL2 45 and PL4 40 reports PL2
                            // 50 and PL4 50.
                            decimal pl2 = _algorithmStatePL2;
                            if (PerformanceControlHelper.IsPowerLimit1Support && pl2 < algorithmState.PowerLimit1)
                            {
                                pl2 = algorithmState.PowerLimit1;
                            }
                            algorithmState.PowerLimit2 = (int)pl2;
                        }

                        if (PerformanceControlHelper.IsPowerLimit4Support)
                        {
                            int pl4 = _algorithmStatePL4;
                            if (PerformanceControlHelper.IsPowerLimit1Support && pl4 < algorithmState.PowerLimit1)
                            {
                                pl4 = algorithmState.PowerLimit1;
                            }
                            if (PerformanceControlHelper.IsPowerLimit2Support && pl4 < algorithmState.PowerLimit2)
                            {
                                pl4 = algorithmState.PowerLimit2;
                            }
                            algorithmState.PowerLimit4 = pl4;
                        }

                        if (PerformanceControlHelper.IsIccMaxSupport)
                        {
                            algorithmState.IccMax = PowerContextSettings.UnleashedModeDefaultIccMax;
                        }

                        if (PerformanceControlHelper.IsLoadLineSupport)
                        {
                            algorithmState.LoadLine = _algorithmStateLoadLine;
                        }

                        if (PerformanceControlHelper.IsSurfaceTempSupport)
                        {
                            // Reports entry 7 of IrOverheatThreshold in performance mode and entry
                            // 2 otherwise, independent of the current IrSensorIndex.
                            algorithmState.SurfaceTemp = IsPerformanceMode ? PowerContextSettings.IrOverheatThreshold[7] : PowerContextSettings.IrOverheatThreshold[2];
                        }

                        if (PerformanceControlHelper.IsTppSupport)
                        {
                            algorithmState.PerformanceModeMinimumBatteryValue = 10;

                            // The TPP and cTGP modes are copied from the SetTgpPpab cache and are
                            // left unset while that cache is still null.
                            if (Context.PpabEnable != null)
                            {
                                algorithmState.PerformanceModeTppMode = Context.PpabEnable;
                            }

                            if (!PerformanceControlHelper.ChangeTppToDynamicBoost)
                            {
                                algorithmState.PerformanceModeTppOffset = _algorithmStateConcurrentTdp;
                            }
                        }

                        if (PerformanceControlHelper.IsCtgpModeSupport)
                        {
                            if (Context.TgpEnable != null)
                            {
                                algorithmState.CtgpMode = Context.TgpEnable;
                            }
                        }

                        SendPipeMessage(PerformanceControlCmd.AlgorithmState, JsonConvert.SerializeObject(algorithmState));
                    }

                    // Released before sleeping so settings can be applied while the loop waits.
                    ApplySettingsLock.Release();
                    Thread.Sleep(delay);
                }
            }
        }

        /// <summary>
        /// Copies the fan table and its increase/decrease lambdas from one of three presets: the
        /// custom curve, performance or default. A null preset is logged and the previous table
        /// stays in use.
        /// </summary>
        private void UpdateFanTable(bool isCustomFanCurve)
        {
            if (isCustomFanCurve)
            {
                if (PowerContextSettings.SwFanControlCustomFanCurve != null)
                {
                    PowerContextSettings.FanTable = PowerContextSettings.SwFanControlCustomFanCurve.FanTable;
                    PowerContextSettings.Lamda_Increase = PowerContextSettings.SwFanControlCustomFanCurve.Lamda_Increase;
                    PowerContextSettings.Lamda_Decrease = PowerContextSettings.SwFanControlCustomFanCurve.Lamda_Decrease;
                }
                else
                {
                    FanSpeedEventSource.Log.Error("SwFanControlCustomFanCurve is null");
                }
            }
            else
            {
                if (IsPerformanceMode)
                {
                    if (PowerContextSettings.SwFanControlCustomPerformance != null)
                    {
                        PowerContextSettings.FanTable = PowerContextSettings.SwFanControlCustomPerformance.FanTable;
                        PowerContextSettings.Lamda_Increase = PowerContextSettings.SwFanControlCustomPerformance.Lamda_Increase;
                        PowerContextSettings.Lamda_Decrease = PowerContextSettings.SwFanControlCustomPerformance.Lamda_Decrease;
                    }
                    else
                    {
                        FanSpeedEventSource.Log.Error("SwFanControlCustomPerformance is null");
                    }
                }
                else
                {
                    if (PowerContextSettings.SwFanControlCustomDefault != null)
                    {
                        PowerContextSettings.FanTable = PowerContextSettings.SwFanControlCustomDefault.FanTable;
                        PowerContextSettings.Lamda_Increase = PowerContextSettings.SwFanControlCustomDefault.Lamda_Increase;
                        PowerContextSettings.Lamda_Decrease = PowerContextSettings.SwFanControlCustomDefault.Lamda_Decrease;
                    }
                    else
                    {
                        FanSpeedEventSource.Log.Error("SwFanControlCustomDefault is null");
                    }
                }
            }
        }

        /// <summary>
        /// Maps the current mode, AC/DC state, Eco mode and graphics type to a TGP/PPAB pair,
        /// always with DState D1, and applies it through SetTgpPpab. Returns false only for modes
        /// not listed here, such as Unknown, in which case nothing is written. With alwaysReset
        /// false, repeated calls for an unchanged state cost nothing thanks to the cache.
        /// </summary>
        private bool UpdateTgpPpab(bool alwaysReset=false)
        {
            bool isDcMode = SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Offline;

            switch (CurrentMode)
            {
                case PerformanceMode.Unleashed:
                    {
                        // Without cTGP mode support, TGP is forced on in Unleashed mode.
                        bool ctgpMode = PerformanceControlHelper.IsCtgpModeSupport ? CurrentSettings.CtgpMode : true;
                        if (isDcMode == false && PerformanceControlHelper.IsTppSupport)
                        {
                            SetTgpPpab(ctgpMode, CurrentSettings.PerformanceModeTppMode, GpuDState.D1, alwaysReset);
                        }
                        else
                        {
                            SetTgpPpab(ctgpMode, true, GpuDState.D1, alwaysReset);
                        }
                    }
                    break;
                case PerformanceMode.Default:
                case PerformanceMode.GamingRaceShiftVid:
                    {
                        // On AC in Eco mode PPAB is switched off; otherwise it is on, with TGP off
                        // in both cases.
                        if (isDcMode == false && IsInEcoMode)
                        {
                            SetTgpPpab(false, false, GpuDState.D1, alwaysReset);
                        }
                        else
                        {
                            SetTgpPpab(false, true, GpuDState.D1, alwaysReset);
                        }
                    }
                    break;
                case PerformanceMode.Cool:
                case PerformanceMode.GamingRace:
                case PerformanceMode.GamingRaceShift:
                case PerformanceMode.GamingRaceShiftVid30:
                case PerformanceMode.GamingRaceShiftVid35:
                    {
                        // This group enables PPAB only on battery and never enables TGP.
                        if (isDcMode)
                        {
                            SetTgpPpab(false, true, GpuDState.D1, alwaysReset);
                        }
                        else
                        {
                            SetTgpPpab(false, false, GpuDState.D1, alwaysReset);
                        }
                    }
                    break;
                case PerformanceMode.Performance:
                case PerformanceMode.GamingRaceShiftPro:
                case PerformanceMode.GamingRaceShiftPro45:
                case PerformanceMode.GamingRaceRestrict:
                    {
                        // Max-Q cards choose by CPU load. For example, 40 W is above PPABcpuPower,
                        // so TGP goes on and PPAB off; 30 W gives TGP off and PPAB on.
                        if (IsGraphicsCardMaxQ)
                        {
                            if (Context.CpuPower > PPABcpuPower)
                            {
                                SetTgpPpab(true, false, GpuDState.D1, alwaysReset);
                            }
                            else
                            {
                                SetTgpPpab(false, true, GpuDState.D1, alwaysReset);
                            }
                        }
                        else
                        {
                            if (PowerControlHelper.IsEnableTgpPpab)
                            {
                                // The user's TPP mode is honored only on AC with TPP support on
                                // systems without Unleashed mode; otherwise PPAB is on.
                                if (isDcMode == false && PerformanceControlHelper.IsTppSupport && !PerformanceControlHelper.IsUnleashedModeSupport)
                                {
                                    SetTgpPpab(true, CurrentSettings.PerformanceModeTppMode, GpuDState.D1, alwaysReset);
                                }
                                else
                                {
                                    SetTgpPpab(true, true, GpuDState.D1, alwaysReset);
                                }
                            }
                            else
                            {
                                SetTgpPpab(true, false, GpuDState.D1, alwaysReset);
                            }
                        }
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Overwrites the oldest of three slots, so the average in ProcessBatteryDrain covers the
        /// last three samples. CpuTempList must therefore hold at least three entries.
        /// </summary>
        private void UpdateCpuTempList()
        { 
            Context.CpuTempList[_indexCpuTemp] = Context.CpuTemp;
            _indexCpuTemp = (_indexCpuTemp + 1) % 3;
        }

        /// <summary>
        /// Appends one sample per round to the 30-sample and 3-sample throttling windows and trims
        /// each to its length. It refreshes GpuHitRate first, so the long-window decision below
        /// uses this round's GPU scenario. BufferCount3s rises to at most RecorderShort. Only the
        /// long window is evaluated here; ProcessThrottlingYes evaluates the short one.
        /// </summary>
        private void UpdateThrottlingList()
        {
            DetermineGpuScenario();

            // On Intel, throttling counts only while CPU power stays within PL1 plus
            // PL1DeltaValue; a CPU drawing more records 0 even when throttling.
            if (PerformanceControlHelper.IsIntelPlatform)
            {
                if (Context.CpuPower <= (Context.CpuPL1 + PowerContextSettings.PL1DeltaValue))
                {
                    int isThrottling = Convert.ToInt32(Context.IsThrottling);
                    Context.ThrottlingList30.Add(isThrottling);
                    Context.ThrottlingList3.Add(isThrottling);
                }
                else
                {
                    Context.ThrottlingList30.Add(0);
                    Context.ThrottlingList3.Add(0);
                }
            }
            else
            {
                int isThrottling = Convert.ToInt32(Context.IsThrottling);
                Context.ThrottlingList30.Add(isThrottling);
                Context.ThrottlingList3.Add(isThrottling);
            }

            // Each call adds exactly one sample, so removing one entry keeps the window at
            // RecorderLong at most.
            if (Context.ThrottlingList30.Count > PowerContextSettings.RecorderLong)
            {
                Context.ThrottlingList30.RemoveAt(0);
            }

            if (Context.ThrottlingList3.Count > PowerContextSettings.RecorderShort)
            {
                Context.ThrottlingList3.RemoveAt(0);
            }

            if (Context.BufferCount3s < PowerContextSettings.RecorderShort)
            {
                Context.BufferCount3s++;
            }

            ProcessThrottlingList30s();

            DebugLog("UpdateThrottlingList(), ListCount30s = " + Context.ThrottlingList30.FindAll(x => x == 1).Count);
            DebugLog("UpdateThrottlingList(), ListCount3s = " + Context.ThrottlingList3.FindAll(x => x == 1).Count);
        }

        /// <summary>
        /// Older IR handler, used when software fan control is absent; it acts only on rounds where
        /// IrSensorCounter is 0. It uses three levels under the per-index IR threshold T. For
        /// example, with T 50: 45 to 47 is low, 48 to 49 is middle, and 50 or more is high, which
        /// cuts PL1 by 5. Reaching 45 for the first time only records CPU/GPU baselines.
        /// </summary>
        private bool CheckIfHandledByIrSensor(ref bool isIrHandled)
        {
            if (IrSensorCounter == 0)
            {
                isIrHandled = false;
                // The threshold list is chosen by BIOS performance-mode support. When the chosen
                // list is null, the previous Context.IrSensorThreshold is kept.
                if (PowerControlHelper.IsBiosPerformanceModeSupport)
                {
                    if (PowerContextSettings.IrSensorThresholdN18E != null)
                    {
                        Context.IrSensorThreshold = PowerContextSettings.IrSensorThresholdN18E[IrSensorIndex];
                    }
                }
                else
                {
                    if (PowerContextSettings.IrSensorThresholdN18P != null)
                    {
                        Context.IrSensorThreshold = PowerContextSettings.IrSensorThresholdN18P[IrSensorIndex];
                    }
                }

                int irThreshold1 = Context.IrSensorThreshold - 5;
                int irThreshold2 = Context.IrSensorThreshold - 2;
                int irThreshold3 = Context.IrSensorThreshold;

                DebugLog("CheckIfHandledByIrSensor() triggers, IrSensorThreshold = " + irThreshold3);

                int tempIr = Context.IrTemp;

                DebugLog("tempIr = " + tempIr + ", _tempCpuForIR = " + _tempCpuForIR + ", _tempGpuForIR = " + _tempGpuForIR + ", current CpuTemp = " + Context.CpuTemp + ", current GpuTemp = " + Context.GpuTemp);

                if (tempIr >= irThreshold1)
                {
                    // The first round at or above the low level only records baselines and leaves
                    // isIrHandled false.
                    if (_tempCpuForIR == 0 || _tempGpuForIR == 0)
                    {
                        _tempCpuForIR = Context.CpuTemp;
                        _tempGpuForIR = Context.GpuTemp;
                        DebugLog("update CPU/GPU temperature, _tempCpuForIR = " + _tempCpuForIR + ", _tempGpuForIR = " + _tempGpuForIR);
                    }
                    else if (tempIr >= irThreshold1 && tempIr <= irThreshold1 + 2)
                    {
                        DebugLog("--- In low level");

                        // At the low level, IR handling takes over only while neither CPU nor GPU
                        // temperature has dropped below its baseline; the baselines then move up
                        // to the current values.
                        if (Context.CpuTemp >= _tempCpuForIR && Context.GpuTemp >= _tempGpuForIR)
                        {
                            _tempCpuForIR = Context.CpuTemp;
                            _tempGpuForIR = Context.GpuTemp;
                            DebugLog("update CPU/GPU temperature, _tempCpuForIR = " + _tempCpuForIR + ", _tempGpuForIR = " + _tempGpuForIR);
                            isIrHandled = true;
                        }
                    }
                    else if (tempIr >= irThreshold2 && tempIr <= irThreshold2 + 1)
                    {
                        DebugLog("--- In middle level");
                        isIrHandled = true;
                    }
                    else if (tempIr >= irThreshold3)
                    {
                        DebugLog("--- In high level");
                        // The floor is NbPL1LowerBound, replaced by the positive L0 or L1 values
                        // in the two GamingRace modes.
                        decimal pl1 = Context.CpuPL1 - 5;

                        int defaultValue = NbPL1LowerBound;
                        switch (CurrentMode)
                        {
                            case PerformanceMode.GamingRace:
                                if (PowerContextSettings.NbPL1LowerBoundL0 > 0)
                                {
                                    defaultValue = PowerContextSettings.NbPL1LowerBoundL0;
                                }
                                break;
                            case PerformanceMode.GamingRaceShift:
                                if (PowerContextSettings.NbPL1LowerBoundL1 > 0)
                                {
                                    defaultValue = PowerContextSettings.NbPL1LowerBoundL1;
                                }
                                break;
                        }

                        // At or below the floor, PL1 is pinned there and the GamingRace modes move
                        // the GPU to D2.
                        if (pl1 <= defaultValue)
                        {
                            pl1 = defaultValue;
                            if (PerformanceMode.GamingRace == CurrentMode ||
                                PerformanceMode.GamingRaceShift == CurrentMode)
                            {
                                SetTgpPpab(false, false, GpuDState.D2);
                            }
                        }
                        else if (pl1 <= NbPL1LowerBound)
                        {
                            // cTGP/PPAB 0/0 but higher than minPL1
                            if (PerformanceMode.GamingRace == CurrentMode ||
                                PerformanceMode.GamingRaceShift == CurrentMode)
                            {
                                SetTgpPpab(false, false, GpuDState.D2);
                            }
                        }
                        else
                        {
                            SetTgpPpab(false, false);
                        }

                        SetPL1(pl1, 0);
                        Context.CpuPL1 = pl1;
                        isIrHandled = true;
                    }
                }
                else
                {
                    // Dropping below the low level clears the baselines so the next approach
                    // records fresh ones.
                    _tempGpuForIR = _tempCpuForIR = 0;
                }
            }

            return isIrHandled;
        }

        /// <summary>
        /// Loads the IR thresholds for the current sensor index. In Unleashed mode with a positive
        /// SurfaceTemp, that single value serves as the overheat, GPS and PL1 threshold, and
        /// release is 5 lower; for example 48 gives 48, 48, 48 and 43.
        /// </summary>
        private void UpdateIrSettings()
        {
            if (PerformanceControlHelper.IsSurfaceTempSupport && CurrentMode == PerformanceMode.Unleashed)
            {
                if (CurrentSettings.SurfaceTemp > 0)
                {
                    _irOverheatThreshold = CurrentSettings.SurfaceTemp;
                    _irGpsThreshold = CurrentSettings.SurfaceTemp;
                    _irPl1Threshold = CurrentSettings.SurfaceTemp;
                    _irReleaseThreshold = CurrentSettings.SurfaceTemp - 5;
                    return;
                }
            }

            if (PowerContextSettings.IrOverheatThreshold != null && IrSensorIndex < PowerContextSettings.IrOverheatThreshold.Count)
            {
                _irOverheatThreshold = PowerContextSettings.IrOverheatThreshold[IrSensorIndex];
            }
            if (PowerContextSettings.IrGpsThreshold != null && IrSensorIndex < PowerContextSettings.IrGpsThreshold.Count)
            {
                _irGpsThreshold = PowerContextSettings.IrGpsThreshold[IrSensorIndex];
            }
            if (PowerContextSettings.IrPl1Threshold != null && IrSensorIndex < PowerContextSettings.IrPl1Threshold.Count)
            {
                _irPl1Threshold = PowerContextSettings.IrPl1Threshold[IrSensorIndex];
            }
            if (PowerContextSettings.IrReleaseThreshold != null && IrSensorIndex < PowerContextSettings.IrReleaseThreshold.Count)
            {
                _irReleaseThreshold = PowerContextSettings.IrReleaseThreshold[IrSensorIndex];
            }
        }

        /// <summary>
        /// IR handler used with software fan control; it acts only on rounds where IrSensorCounter
        /// is 0. irGap is the IR change since the previous check (positive means warming).
        /// Overheat, GPS tuning and PL1 decrease or increase are tested in turn, so the last
        /// matching case is the one reported. isIrHandled becomes true at or above the GPS or PL1
        /// threshold and stays true across checks until IR falls to the release threshold. An
        /// exception reports false.
        /// </summary>
        private bool CheckIfHandledByIrSensorV1(ref bool isIrHandled, ref IrOverheatCase pl1ClipByIrOverheat)
        {
            try
            {
                if (IrSensorCounter == 0)
                {
                    int irGap = Context.IrTemp - _lastIrSensorValue;
                    _lastIrSensorValue = Context.IrTemp;

                    if (Context.IrTemp >= _irGpsThreshold || Context.IrTemp >= _irPl1Threshold)
                    {
                        isIrHandled = true;
                    }

                    // Reads the GPU state as four bytes in this order: cTGP, PPAB, DState, GPS.
                    var gpu = GetGpuStatus();
                    byte currentcTGP = gpu[0];
                    byte currentPPAB = gpu[1];
                    byte currentDState = gpu[2];
                    byte currentGps = gpu[3];

                    DebugLog($"IrThreshold: {_irOverheatThreshold}, IrGpsThreshold: {_irGpsThreshold}, IrCpuThreshold: {_irPl1Threshold}, IrRelease: {_irReleaseThreshold}");
                    DebugLog($"CurrentGpu: [currentcTGP:{currentcTGP}, currentPPAB:{currentPPAB}, currentDState:{currentDState}, currentGps:{currentGps}]");

                    decimal newPL1 = Context.CpuPL1;

                    bool isGamingRaceMode = CurrentMode == PerformanceMode.GamingRace || CurrentMode == PerformanceMode.GamingRaceShift;
                    bool isGamingRaceShiftVidMode = CurrentMode == PerformanceMode.GamingRaceShiftVid || CurrentMode == PerformanceMode.GamingRaceShiftVid30 || CurrentMode == PerformanceMode.GamingRaceShiftVid35;

                    // IR overheat case
                    if (Context.IrTemp >= _irOverheatThreshold)
                    {
                        DebugLog("=====IR overheat case:=====");
                        pl1ClipByIrOverheat = IrOverheatCase.IrOverheatThresholdDecreasePl1;

                        if (isGamingRaceMode)
                        {
                            // triggered only when GPS=75 && DState=2
                            if (currentGps == GpsMinTemperature)
                            {
                                int newState = currentDState + 1;
                                if (newState == 2)
                                {
                                    SetGpuStatus(0, 0, newState, GpsMinTemperature);
                                    currentDState = Convert.ToByte(newState);
                                }
                            }
                            else
                            {
                                SetGpuStatus(0, 0, currentDState, GpsMinTemperature);
                            }
                        }

                        if (isGamingRaceShiftVidMode)
                        {
                            SetGpuStatus(0, 0, 1, GpsMaxTemperature);
                        }

                        // Issued after the mode-specific calls, so when it applies, the final GPU
                        // state keeps the current cTGP with PPAB off, DState 1 and maximum GPS.
                        if (PowerContextSettings.PpabOffWhenIrOverheat && IsPerformanceMode && CurrentThermalMode != ThermalControl.Unknown)
                        {
                            SetGpuStatus(currentcTGP, 0, 1, GpsMaxTemperature);
                        }

                        newPL1 = Context.CpuPL1 - PowerContextSettings.IrOverheatPl1Reduce;
                    }
                    // IR tune GPS case
                    // IR irGap = 0 --> setGpu as current gps; IR irGap > 0 --> temp down(substract irGap); IR irGap < 0 --> temp up(add irGap)
                    if (isGamingRaceMode && Context.IrTemp >= _irGpsThreshold && Context.IrTemp < _irOverheatThreshold)
                    {
                        DebugLog($"=====IR tune GPS case: irGap {irGap}=====");
                        pl1ClipByIrOverheat = IrOverheatCase.IrGpsThresholdDecreaseGps;

                        int changedGps = 0;
                        if (irGap == 0)
                        {
                            changedGps = currentGps;
                        }
                        else if (irGap > 0)
                        {
                            if (Context.GpuTemp > GpsMinTemperature)
                            {
                                changedGps = Convert.ToInt32(Context.GpuTemp) - irGap;
                            }
                            else
                            {
                                changedGps = GpsMinTemperature;
                            }
                        }
                        else if (irGap < 0)
                        {
                            changedGps = currentGps - irGap;
                        }

                        // Written only when it differs from the current GPS and DState is 1;
                        // clamping to [75, 87] happens after that comparison.
                        if (changedGps != currentGps && currentDState == 1)
                        {
                            if (changedGps > GpsMaxTemperature)
                            {
                                changedGps = GpsMaxTemperature;
                            }
                            else if (changedGps < GpsMinTemperature)
                            {
                                changedGps = GpsMinTemperature;
                            }

                            SetGpuStatus(0, 0, 1, changedGps);
                        }
                    }

                    // PL1 decrease case
                    if (irGap > 0 && Context.IrTemp >= _irPl1Threshold && Context.IrTemp < _irOverheatThreshold)
                    {
                        DebugLog($"=====PL1 decrease case: irGap {irGap}=====");
                        pl1ClipByIrOverheat = IrOverheatCase.IrPl1ThresholdDecreasePl1;

                        int plus = irGap > 3 ? 3 * PowerContextSettings.IrPl1Reduce : irGap * PowerContextSettings.IrPl1Reduce;
                        newPL1 = Context.CpuPL1 - plus;
                    }
                    // Increase CPU PL1 case
                    else if (irGap <= 0 && Context.IrTemp > _irReleaseThreshold && Context.IrTemp < _irOverheatThreshold)
                    {
                        DebugLog($"=====PL1 increase case: irGap {irGap}=====");
                        pl1ClipByIrOverheat = IrOverheatCase.IrReleaseThresholdIncreasePl1;

                        newPL1 = Context.CpuPL1 + 1 - irGap * 2;
                    }

                    // Both bounds are read through their properties; the upper bound's getter
                    // applies the gaming and PCH caps.
                    if (newPL1 > NbPL1UpperBound)
                    {
                        newPL1 = NbPL1UpperBound;
                    }
                    else if (newPL1 < NbPL1LowerBound)
                    {
                        newPL1 = NbPL1LowerBound;
                    }

                    if (newPL1 != Context.CpuPL1)
                    {
                        SetPL1(newPL1, 0);
                        Context.CpuPL1 = newPL1;
                        Pl1ClipEventSource.Debug($"SetPL1 ({newPL1})");
                    }

                    // IR exit case: temp < release and settings need to recover
                    if (isIrHandled && Context.IrTemp <= _irReleaseThreshold)
                    {
                        DebugLog("=====IR exit case:=====");
                        pl1ClipByIrOverheat = IrOverheatCase.IrReleaseThresholdIncreaseGps;

                        if (currentDState != 1 || currentGps != GpsMaxTemperature)
                        {
                            SetGpuStatus(currentcTGP, currentPPAB, 1, GpsMaxTemperature);
                        }

                        isIrHandled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogError($"CheckIfHandledByIrSensorV1(): {ex.Message}");
                isIrHandled = false;
            }

            return isIrHandled;
        }

        /// <summary>
        /// Writes TGP, PPAB and DState only when they differ from the Context cache or alwaysReset
        /// is true, and returns whether a write was issued. Context.Gps is always recorded as
        /// GpsMaxTemperature, so a cache match also requires the cached GPS to be at maximum. The
        /// write itself goes through SetTgpPpabAsync.
        /// </summary>
        private bool SetTgpPpab(bool tgp, bool ppab, GpuDState state = GpuDState.D1, bool alwaysReset =false)
        {
            if (!alwaysReset && Context.TgpEnable == tgp && Context.PpabEnable == ppab && Context.DState == state && Context.Gps == GpsMaxTemperature)
            {
                return false;
            }

            Context.TgpEnable = tgp;
            Context.PpabEnable = ppab;
            Context.DState = state;
            Context.Gps = GpsMaxTemperature;

            SetTgpPpabAsync(tgp, ppab, state);
            return true;
        }

        /// <summary>
        /// Loads mode-dependent settings: the software fan preset, the stored PL1 ceiling, the PL1
        /// floor and the IR thresholds. ProcessModeChange calls it on every mode change, and the
        /// loop calls it once at startup.
        /// </summary>
        private void UpdateSettings()
        {
            if (IsPerformanceMode)
            {
                if (PowerControlHelper.IsSwFanControlSupport)
                {
                    if (PowerContextSettings.SwFanControlCustomPerformance != null)
                    {
                        PowerContextSettings.FanTable = PowerContextSettings.SwFanControlCustomPerformance.FanTable;
                        PowerContextSettings.Lamda_Increase = PowerContextSettings.SwFanControlCustomPerformance.Lamda_Increase;
                        PowerContextSettings.Lamda_Decrease = PowerContextSettings.SwFanControlCustomPerformance.Lamda_Decrease;
                    }
                    else
                    {
                        this.LogError("SwFanControlCustomPerformance is null");
                    }
                }

                // In Unleashed mode, a positive user PL1 becomes the stored ceiling; the getter's
                // gaming and PCH caps still apply on read.
                if (PerformanceControlHelper.IsPowerLimit1Support && CurrentMode == PerformanceMode.Unleashed && CurrentSettings.PowerLimit1 > 0)
                {
                    NbPL1UpperBound = CurrentSettings.PowerLimit1;
                }
                else
                {
                    NbPL1UpperBound = PowerContextSettings.NbPL1UpperBoundPerformance;
                    // With BIOS-defined OC support, a positive OC ceiling replaces the performance
                    // ceiling.
                    if (PerformanceControlHelper.IsBiosDefinedOcSupport && (PowerContextSettings.NbPL1UpperBoundPerformanceWithOC > 0))
                    {
                        NbPL1UpperBound = PowerContextSettings.NbPL1UpperBoundPerformanceWithOC;
                    }
                }

                SetNbPL1LowerBound();
            }
            else
            {
                if (PowerControlHelper.IsSwFanControlSupport)
                {
                    if (PowerContextSettings.SwFanControlCustomDefault != null)
                    {
                        PowerContextSettings.FanTable = PowerContextSettings.SwFanControlCustomDefault.FanTable;
                        PowerContextSettings.Lamda_Increase = PowerContextSettings.SwFanControlCustomDefault.Lamda_Increase;
                        PowerContextSettings.Lamda_Decrease = PowerContextSettings.SwFanControlCustomDefault.Lamda_Decrease;
                    }
                    else
                    {
                        this.LogError("SwFanControlCustomDefault is null");
                    }
                }

                NbPL1UpperBound = PowerContextSettings.NbPL1UpperBoundDefault;
                SetNbPL1LowerBound();
            }

            UpdateIrSettings();
        }
        /// <summary>
        /// Picks the PL1 floor for the current mode. The per-mode list is used only when it has
        /// exactly eight entries, one per GamingRace variant in the order of the switch.
        /// </summary>
        private void SetNbPL1LowerBound()
        {
            if (PowerContextSettings.NbPL1LowerBound != null && PowerContextSettings.NbPL1LowerBound.Count == 8)
            {
                switch (CurrentMode)
                {
                    case PerformanceMode.GamingRace:
                        NbPL1LowerBound = PowerContextSettings.NbPL1LowerBound[0];
                        break;
                    case PerformanceMode.GamingRaceShift:
                        NbPL1LowerBound = PowerContextSettings.NbPL1LowerBound[1];
                        break;
                    case PerformanceMode.GamingRaceShiftVid:
                        NbPL1LowerBound = PowerContextSettings.NbPL1LowerBound[2];
                        break;
                    case PerformanceMode.GamingRaceShiftVid30:
                        NbPL1LowerBound = PowerContextSettings.NbPL1LowerBound[3];
                        break;
                    case PerformanceMode.GamingRaceShiftVid35:
                        NbPL1LowerBound = PowerContextSettings.NbPL1LowerBound[4];
                        break;
                    case PerformanceMode.GamingRaceShiftPro:
                        NbPL1LowerBound = PowerContextSettings.NbPL1LowerBound[5];
                        break;
                    case PerformanceMode.GamingRaceShiftPro45:
                        NbPL1LowerBound = PowerContextSettings.NbPL1LowerBound[6];
                        break;
                    case PerformanceMode.GamingRaceRestrict:
                        NbPL1LowerBound = PowerContextSettings.NbPL1LowerBound[7];
                        break;
                    case PerformanceMode.Unleashed:
                        {
                            // Unleashed uses the lower of entry 2 and the user's PL1. For example,
                            // entry 2 at 45 with a user PL1 of 35 gives 35, so the user's value is
                            // not pushed up by the floor.
                            List<int> pl1List = new List<int>();
                            pl1List.Add(PowerContextSettings.NbPL1LowerBound[2]);
                            if (PerformanceControlHelper.IsPowerLimit1Support && CurrentSettings.PowerLimit1 > 0)
                            {
                                pl1List.Add(CurrentSettings.PowerLimit1);
                            }

                            NbPL1LowerBound = pl1List.Min();
                        }
                        break;
                    default:
                        // Modes without their own list entry, including Default and Performance,
                        // get the Max-Q floor plus 10 in performance mode and the plain Max-Q
                        // floor otherwise. For example, 25 becomes 35 or stays 25.
                        NbPL1LowerBound = IsPerformanceMode ? PowerContextSettings.NbPL1LowerBoundMaxQ + 10 : PowerContextSettings.NbPL1LowerBoundMaxQ;
                        break;
                }
                return;
            }

            // Without a valid eight-entry list, every mode falls back to the same Max-Q-based
            // floor.
            NbPL1LowerBound = IsPerformanceMode ? PowerContextSettings.NbPL1LowerBoundMaxQ + 10 : PowerContextSettings.NbPL1LowerBoundMaxQ;
        }
    }
}
