/*
 * Runs a continuous power loop for notebooks and desktops. From periodic samples of CPU power,
 * temperature, throttling, GPU usage and an IR temperature sensor, it adjusts the CPU PL1 limit,
 * PL4, the GPU TGP/PPAB/D-state/GPS settings and software fan control. MonitorThread waits for the
 * service, reads the default PL1 and enters AlgoPowerControlDynamic. Each round, that loop handles
 * a pending mode change, idle mode, IR-sensor limiting and throttling bookkeeping, then raises PL1
 * when there is no throttling or lowers it when there is, and sleeps. Per-round state lives in one
 * PowerContext instance that the loop creates and passes by reference to the helpers, while
 * thresholds and bounds come from the shared static PowerContext.Settings. Several fields carry
 * state across rounds: the counters that gate PL1 increases and IR checks, the IR baseline
 * temperatures and the last IR reading.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using IXVEVO.Omen.Core.Common.BiosOC;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.SharedMemory;
using IXVEVO.Omen.Core.Common.SharedMemory.Struct;
using System.Windows.Forms;

namespace IXVEVO.Omen.Core.Common.PowerControl
{
    /// <summary>
    /// Class of Algorithm for Adaptive Power Control V1
    /// </summary>
    public class AdaptivePowerControlV1 : PowerControlBase
    {
        /// <summary>
        /// GPU Temperature Threshold
        /// </summary>
        private const int GpuTemperatureThreshold = 70;

        /// <summary>
        /// Fixed PL1 value in Performance mode - Preset 1
        /// </summary>
        private const int PL1Preset1 = 45;

        /// <summary>
        /// Default value of PL1 in Performance mode - Preset 2
        /// </summary>
        private const int PL1Preset2Default = 35;

        /// <summary>
        /// Value of PL1 in Performance mode - Preset 2 - CPU is AMD and GPU is MaxQ
        /// </summary>
        private const int PL1Preset2PerformanceMaxQ = 40;

        /// <summary>
        /// Value of PL1 in Performance mode - Preset 2 - CPU is AMD and GPU is MaxP
        /// </summary>
        private const int PL1Preset2PerformanceMaxP = 45;

        /// <summary>
        /// PL1 fluctuation threshold, exceeding which transitions from Preset 1 to Preset 2
        /// </summary>
        private const int PL1FluctuationThreshold = 70;

        /// <summary>
        /// GPU Usage Threshold
        /// </summary>
        private const int GpuUsageThreshold = 30;

        /// <summary>
        /// CPU Temperature Threshold
        /// </summary>
        private const int CpuTemperatureThreshold = 90;

        /// <summary>
        /// Upper bound of PL1 set by NB. 
        /// Additional concern: we still need to consider what thermal solution to enable in Low Power mode.
        /// </summary>
        private const int NbPL1UpperBound = 90;

        /// <summary>
        /// Upper bound of PL1 set by NB on default mode/MaxQ GPU.
        /// </summary>
        private const int NbPL1UpperBoundDefaultModeMaxQ = 35;

        /// <summary>
        /// Battery life threshold
        /// </summary>
        private const float BatteryLifeThreshold = 0.9f;

        /// <summary>
        /// Battery life threshold 2 for modify PL1 control.
        /// </summary>
        private const float BatteryLifeThreshold2 = 0.93f;

        /// <summary>
        /// CPU Temperature Lower Threshold
        /// </summary>
        private const int CpuTemperatureThresholdLower = 85;

        /// <summary>
        /// CPU Temperature Default Threshold
        /// </summary>
        private const int CpuTemperatureThresholdDefault = 90;

        /// <summary>
        /// GPU MaxQ Threshold
        /// </summary>
        private const int GpuMaxqThreshold = 10;

        /// <summary>
        /// Clamp range for the GPS value sent to the GPU: tuning keeps GPS within 75..87, 87 is
        /// restored when IR handling ends or GPU settings are reapplied, and 75 is the first step
        /// on IR overheat in performance modes.
        /// </summary>
        private const byte GpsMaxTemperature = 87;
        private const byte GpsMinTemperature = 75;

        /// <summary>
        /// Write position in the three-slot CpuTempList ring; it cycles 0, 1, 2.
        /// </summary>
        private int _indexCpuTemp;
        /// <summary>
        /// Round counter that wraps at Settings.RecorderLong. ProcessThrottlingNo writes a raised
        /// PL1 only when it is 0, so with RecorderLong 30 an increase lands once every 30 rounds.
        /// ProcessModeChange resets it to 0 and the loop increments it before use, so the first
        /// round after a mode change sees 1.
        /// </summary>
        private int _increaseCounter;

        /// <summary>
        /// CPU and GPU temperatures captured when the IR reading first enters the low band in
        /// CheckIfHandledByIrSensor. Zero means no baseline; both are cleared when IR drops below
        /// the band or the mode changes.
        /// </summary>
        private double _tempCpuForIR;
        private double _tempGpuForIR;

        /// <summary>
        /// IR reading from the previous IR check in CheckIfHandledByIrSensorV1, used to compute the
        /// rise or fall between checks.
        /// </summary>
        private int _lastIrSensorValue { get; set; }
        /// <summary>
        /// Per-mode IR thresholds loaded by UpdateIrSettings; each stays 0 until a configured list
        /// covers the current mode index.
        /// </summary>
        private int _irOverheatThreshold { get; set; }
        private int _irGpsThreshold { get; set; }
        private int _irPl1Threshold { get; set; }
        private int _irReleaseThreshold { get; set; }
        /// <summary>
        /// Created only when software fan control is supported. Every fan-control path checks it
        /// for null, and its presence also selects the V1 IR handler in the loop.
        /// </summary>
        private SwFanControl _swFanControl { get; set; }

        /// <summary>
        /// Constructor of AdaptivePowerControlV1
        /// </summary>
        public AdaptivePowerControlV1()
        {

        }

        /// <summary>
        /// Constructor of AdaptivePowerControlV1
        /// </summary>
        /// <param name="settings">platform settings</param>
        public AdaptivePowerControlV1(PlatformSettings settings)
        {
            // A null argument leaves the existing static PowerContext.Settings in place; the
            // settings object is static, so all code reading PowerContext.Settings sees the same
            // value.
            if (settings != null)
            {
                PowerContext.Settings = settings;
            }
        }

        /// <summary>
        /// Monitor thread of PowerControl
        /// </summary>
        /// <param name="data">input parameters for thread</param>
        public override void MonitorThread(object data)
        {
            this.LogInfo("Enter MonitorThread()");
            // A running XTU init must answer before the PL1 default is read and the loop starts.
            WaitForServiceReady();
            // PL1DefaultValue must be read before the loop, because mode changes and desktop
            // throttling decreases use PL1DefaultValue.Value.
            SetPL1DefaultValue();
            // Stays in the control loop until IsRunning turns false or the XTU check ends it.
            AlgoPowerControlDynamic();
        }


        /// <summary>
        /// Raises PL1 when no throttling is recorded and CPU power is close to the current limit.
        /// If power is within PL1 + PL1DeltaValue while the CPU reports throttling, it only
        /// switches Status to throttling and returns. Otherwise, once power reaches PL1 ×
        /// WorkingRatioPL1, the step is Settings.Increase. It becomes 1 when the three-sample
        /// average temperature exceeds 90 or the long window holds any throttling, and 10 when the
        /// average is below 85 with no throttling; for example, PL1 40 at 80 degrees becomes 50.
        /// </summary>
        private void ProcessThrottlingNo(ref PowerContext context, bool isIrHandled)
        {
            // Floor used by the notebook battery rule below: 35, or 60 on the Cybug platform.
            int pl1 = 35;
            if (PowerControlHelper.Platform == Platform.Cybug.ToString())
            {
                pl1 = 60;
            }
            DebugLog("enter ProcessThrottlingNo()");

            if (context.CpuPower <= (context.CpuPL1 + PowerContext.Settings.PL1DeltaValue)
                && context.IsThrottling == true)
            {
                context.Status = 1;
                DebugLog("Throttling!");
                return;
            }

            if (context.CpuPower >= (context.CpuPL1 * PowerContext.Settings.WorkingRatioPL1))
            {
                DebugLog("CpuPower exceeds the threshold.");
                decimal nextPL1 = context.CpuPL1;
                // While the IR handler is active the increase is skipped and nextPL1 stays at the
                // current PL1, though the clamps and the write below still run.
                if (isIrHandled == false)
                {
                    decimal increase = PowerContext.Settings.Increase;
                    var averageTemp = context.CpuTempList.Average();
                    if (averageTemp > CpuTemperatureThresholdDefault || context.ThrottlingCount30 > 0)
                    {
                        increase = 1;
                    }
                    if (averageTemp < CpuTemperatureThresholdLower && context.ThrottlingCount30 == 0)
                    {
                        increase = GpuMaxqThreshold;
                    }
                    nextPL1 = context.CpuPL1 + increase;
                }

                // Desktops clamp only to DtPL1UpperBound; notebooks also apply the battery rules
                // and NbPL1UpperBound.
                if (PowerContext.IsDesktop == true)
                {
                    if (nextPL1 > PowerContext.Settings.DtPL1UpperBound)
                    {
                        nextPL1 = PowerContext.Settings.DtPL1UpperBound;
                    }
                }
                else
                {
                    // BatteryLifePercent is a fraction from 0 to 1, so the thresholds mean 90% and
                    // 93%. Below 90% with GPU usage above 30, PL1 steps down by 1 toward the floor
                    // and is written at once, regardless of the round counter. Between 90% and 93%
                    // the increase is dropped and PL1 is held.
                    var batteryLifePercent = SystemInformation.PowerStatus.BatteryLifePercent;
                    if (batteryLifePercent < BatteryLifeThreshold &&
                        context.GpuUsage > GpuUsageThreshold)
                    {
                        //decrease PL1 by one step intill lower bound.
                        if (context.CpuPL1 > pl1)
                        {
                            context.CpuPL1 = context.CpuPL1 - 1;
                            nextPL1 = context.CpuPL1;
                            if (nextPL1 < pl1)
                            {
                                nextPL1 = pl1;
                            }
                        }
                        else if (context.CpuPL1 == pl1)
                        {
                            nextPL1 = pl1;
                        }
                        SetPL1(nextPL1);
                        context.CpuPL1 = nextPL1;
                    }
                    else if (batteryLifePercent < BatteryLifeThreshold2 &&
                        context.GpuUsage > GpuUsageThreshold)
                    {
                        //maintain previous PL1 value.
                        nextPL1 = context.CpuPL1;
                    }

                    // The notebook cap applies after the battery rules, so NbPL1UpperBound from
                    // UpdateSettings is the final limit.
                    if (nextPL1 > context.NbPL1UpperBound)
                    {
                        nextPL1 = context.NbPL1UpperBound;
                    }
                }

                // Only every RecorderLong-th round writes the new value; on other rounds
                // context.CpuPL1 is left as it was, so the increase does not accumulate.
                if (_increaseCounter == 0)
                {
                    SetPL1(nextPL1);
                    context.CpuPL1 = nextPL1;
                }
            }
            else
            {
                // Below the working ratio PL1 is not raised, but the current value is rewritten on
                // the same cadence.
                if (_increaseCounter == 0)
                {
                    SetPL1(context.CpuPL1);
                }
            }

        }
        /// <summary>
        /// Keeps a sliding window of GpuList flags, each 1 when GPU usage exceeds
        /// GpuSettings.UsageThreshold, trimmed to DataCount entries. Once the window is full,
        /// GpuHitRate becomes UsageGaming when at least UsageCount flags are set, and UsageVideo
        /// otherwise. ProcessThrottlingList30s then uses GpuHitRate as the number of throttled
        /// samples to tolerate. Before the window fills, GpuHitRate keeps its previous value.
        /// </summary>
        private void DetermineGpuScenario(ref PowerContext context)
        {
            int gpuHitCount = 0;

            if (context.GpuUsage > PowerContext.Settings.GpuSettings.UsageThreshold)
            {
                context.GpuList.Add(1);
            }
            else
            {
                context.GpuList.Add(0);
            }

            // Removing one entry per call keeps the list at DataCount, since each call adds
            // exactly one.
            if (context.GpuList.Count > PowerContext.Settings.GpuSettings.DataCount)
            {
                context.GpuList.RemoveAt(0);
            }

            gpuHitCount = context.GpuList.FindAll(x => x == 1).Count;

            if (context.GpuList.Count >= PowerContext.Settings.GpuSettings.DataCount)
            {
                if (gpuHitCount >= PowerContext.Settings.GpuSettings.UsageCount)
                {
                    context.GpuHitRate = PowerContext.Settings.GpuSettings.UsageGaming;
                }
                else
                {
                    context.GpuHitRate = PowerContext.Settings.GpuSettings.UsageVideo;
                }
            }
        }
        /// <summary>
        /// Counts throttled samples in the long window. Only once the window holds RecorderLong
        /// samples does it set Status: 1 when the count exceeds GpuHitRate, 0 otherwise. With
        /// GpuHitRate 5, six throttled samples out of 30 mark throttling and five clear it.
        /// </summary>
        private void ProcessThrottlingList30s(ref PowerContext context)
        {
            List<int> list = context.ThrottlingList30.FindAll(x => x == 1);
            context.ThrottlingCount30 = list.Count;

            if (context.ThrottlingList30.Count >= PowerContext.Settings.RecorderLong)
            {
                if (context.ThrottlingCount30 > context.GpuHitRate)
                {
                    context.Status = 1;
                }
                else
                {
                    context.Status = 0;
                }
            }
        }
        /// <summary>
        /// Lowers PL1 by Settings.Decrease when every sample in the short window is throttled and
        /// BufferCount3s shows RecorderShort rounds since the last decrease. Desktops floor the
        /// result at PL1DefaultValue, notebooks at NbPL1LowerBound. Resetting BufferCount3s makes
        /// the next decrease wait RecorderShort more rounds: with RecorderShort 3 and Decrease 5,
        /// PL1 60 becomes 55, and at most 50 three rounds later.
        /// </summary>
        private void ProcessThrottlingList3s(ref PowerContext context)
        {
            List<int> list = context.ThrottlingList3.FindAll(x => x == 1);
            context.ThrottlingCount3 = list.Count;

            // ThrottlingList3 is capped at RecorderShort entries, so the count can reach the limit
            // only when all entries are 1.
            if (context.ThrottlingCount3 >= PowerContext.Settings.RecorderShort && context.BufferCount3s == PowerContext.Settings.RecorderShort)
            {
                decimal tempPL1 = context.CpuPL1;
                tempPL1 = tempPL1 - PowerContext.Settings.Decrease;
                if (PowerContext.IsDesktop == true)
                {
                    if (tempPL1 < PL1DefaultValue.Value)
                    {
                        tempPL1 = PL1DefaultValue.Value;
                    }
                }
                else
                {
                    //set CPU PL1 lower bound based one the gpu type.
                    int pl1LowerBound = context.NbPL1LowerBound;
                    if (tempPL1 < pl1LowerBound)
                    {
                        tempPL1 = pl1LowerBound;
                    }
                }
                // Unlike increases, decreases are written immediately rather than on the
                // _increaseCounter cadence.
                SetPL1(tempPL1);
                context.CpuPL1 = tempPL1;

                context.BufferCount3s = 0;
            }
        }
        /// <summary>
        /// While throttling, only the short-window decrease runs; Status returns to 0 through
        /// ProcessThrottlingList30s.
        /// </summary>
        private void ProcessThrottlingYes(ref PowerContext context)
        {
            DebugLog("enter ProcessThrottlingYes()");
            ProcessThrottlingList3s(ref context);
        }
        /// <summary>
        /// Applies a pending mode switch flagged by IsSetMode. It resets the round counter, IR
        /// counter and IR baselines, reloads bounds and fan tables for the new mode, restores the
        /// default PL1 and the mode's GPU TGP/PPAB settings, and resets fan control. Returns true
        /// only when a switch was handled, which lets the loop reapply performance-mode GPU
        /// settings that round even if the IR handler is active.
        /// </summary>
        private bool ProcessModeChange(PowerContext context)
        {
            if (IsSetMode == true)
            {
                DebugLog("IsSetMode = " + IsSetMode);
                _increaseCounter = 0;
                IrSensorCounter = 0;

                _tempCpuForIR = _tempGpuForIR = 0;

                UpdateSettings(ref context);
                SetPL1(PL1DefaultValue.Value);
                context.CpuPL1 = PL1DefaultValue.Value;
                UpdateTgpPpab(ref context);
                if (_swFanControl != null)
                {
                    ResetManualFanSpeed();
                    _swFanControl.Reset();
                }

                // Cleared last so each switch is processed once.
                IsSetMode = false;

                return true;
            }

            return false;
        }
        /// <summary>
        /// Runs the end-of-round fan step from the stored thermal mode. Auto tunes with the mode's
        /// fan table and clears any manual speed. Manual with an enabled custom curve loads the
        /// custom table and tunes with it. Any other case applies the manual speed when the mode is
        /// Manual, resets the tuner and still updates its EWMA. IsResume is consumed by the first
        /// tuning call after it is set.
        /// </summary>
        private void ProcessSwFanControl()
        {
            if (_swFanControl != null)
            {
                var data = DynamicPowerStorage.ReadData();
                if (data != null)
                {
                    DebugLog("thermal mode = " + data.Mode);
                    CurrentThermalMode = data.Mode;

                    if (data.Mode == ThermalControl.Auto)
                    {
                        UpdateFanTable(false);
                        _swFanControl.FanControlTuning(IsResume);
                        IsResume = false;
                        ResetManualFanSpeed();
                    }
                    else if (data.Mode == ThermalControl.Manual && data.CustomFanCurve != null &&
                        data.CustomFanCurve.IsEanble == true)
                    {
                        UpdateCustomFanCurveTable(data.CustomFanCurve.CustomTable);
                        // When SwFanControlCustomFanCurve is still null after the table update,
                        // this round makes no fan change.
                        if (PowerContext.Settings.SwFanControlCustomFanCurve != null)
                        {
                            DebugLog("CustomFanCurve is enabled!");
                            UpdateFanTable(true);
                            _swFanControl.FanControlTuning(IsResume);
                            IsResume = false;
                            ResetManualFanSpeed();
                        }
                    }
                    else
                    {
                        if (data.Mode == ThermalControl.Manual)
                        {
                            SetManualFanSpeed(data.FanSpeed, CurrentMode);
                        }

                        _swFanControl.Reset();
                        _swFanControl.CalculateEWMA();
                    }
                }
            }
        }
        /// <summary>
        /// Main control loop. Each round it stops on Intel without XTU or WMI, applies a pending
        /// mode change, advances the round counter, diverts to idle mode, reads system data and
        /// skips PL1 work on battery power. It then sets PL4 from GPU load, runs the IR handler,
        /// sets GPU TGP/PPAB or refreshes throttling status, and adopts an externally stored PL1.
        /// Finally it updates the temperature and throttling windows, raises or lowers PL1 by
        /// Status, runs fan control and sleeps IntervalAlgoShort milliseconds.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void AlgoPowerControlDynamic()
        {
            // One context lives for the whole loop, so the windows, bounds and cached GPU settings
            // carry over from round to round.
            PowerContext context = new PowerContext();
            int intervalShort = PowerContext.Settings.IntervalAlgoShort;
            decimal actual = default(decimal);
            // Persists across rounds; the IR handlers update it only on IR check rounds, so in
            // between it keeps the last decision.
            bool isIrHandled = false;

            if (PowerControlHelper.IsSwFanControlSupport)
            {
                _swFanControl = new SwFanControl(context);
            }

            UpdateSettings(ref context);

            while (IsRunning)
            {
                // On Intel, PL1 writes need XTU unless BIOS WMI is available; without either, the
                // loop ends and no further power control runs.
                if (PowerControlHelper.IsIntelPlatform && !IsIntelXtuInit && !BiosOCHelper.IsWmiSupport)
                {
                    this.LogError("AlgoPowerControlDynamic(), XTU service error...");
                    break;
                }

                bool isModeChange = ProcessModeChange(context);

                // Advanced before processing, so ProcessThrottlingNo sees the new value; 0 recurs
                // every RecorderLong rounds.
                _increaseCounter = (_increaseCounter + 1) % PowerContext.Settings.RecorderLong;
                DebugLog(string.Empty);
                DebugLog("----- Round (" + (_increaseCounter + 1) + ") -----");

                if (_swFanControl != null)
                {
                    UpdateFanTable(false);
                    //idle mode
                    if (!IsPerformanceMode && _swFanControl.IsIdleMode())
                    {
                        DebugLog("IN IDLE MODE");
                        DynamicPowerData data = DynamicPowerStorage.ReadData();
                        if (data != null)
                        {
                            DebugLog("[idle mode] thermal mode = " + data.Mode);
                            CurrentThermalMode = data.Mode;
                            if (data.Mode == ThermalControl.Auto)
                            {
                                _swFanControl.SetIdleModeFanSpeed();
                                ResetManualFanSpeed();
                            }
                            else if (data.Mode == ThermalControl.Manual && data.CustomFanCurve != null &&
                                data.CustomFanCurve.IsEanble == true)
                            {
                                DebugLog("[idle mode] CustomFanCurve is enabled!");

                                // An enabled custom curve must be handled by the normal fan path,
                                // so idle mode is left for this round and the idle counter
                                // restarts.
                                IdleModeCounter = 0;
                                goto NormalMode;
                            }
                            else
                            {
                                if (data.Mode == ThermalControl.Manual)
                                {
                                    SetManualFanSpeed(data.FanSpeed, CurrentMode);
                                }

                                _swFanControl.Reset();
                            }
                        }

                        GetSystemDataIdleMode(ref context);
                        _swFanControl.CalculateEWMAIdleMode();

                        // IdleModeCounter cycles 0 to 5 while idle, about 30 seconds per cycle at
                        // 5 seconds per round.
                        IdleModeCounter = (IdleModeCounter + 1) % 6;
                        System.Threading.Thread.Sleep(5000);
                        continue;
                    }
                    else
                    {
                        // Leaving idle restarts the idle cycle at 0.
                        IdleModeCounter = 0;
                    }
                }

                NormalMode:
                GetSystemData(ref context);

                DebugLog("AlgoPowerControlDynamic(), CpuPL1 = " + context.CpuPL1 +
                    ", CpuPower = " + context.CpuPower +
                    ", IsThrottling = " + context.IsThrottling +
                    ", GpuUsage = " + context.GpuUsage +
                    ", CpuTemp = " + context.CpuTemp);

                DebugLog("AlgoPowerControlDynamic(), Status = " + context.Status);
                DebugLog("CurrentMode = " + CurrentMode);

                // On battery power only fan control and the sleep run; PL1, PL4, IR handling and
                // the throttling windows are not updated.
                if (SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Offline)
                {
                    DebugLog("isDcMode is true");
                    goto Next;
                }

                // PL4 is switched only when both a default and a threshold are configured: the
                // threshold while GPU usage exceeds 30, the default otherwise.
                if (PowerControlHelper.PL4DefaultValue > 0 && PowerContext.Settings.PL4_Threshold > 0)
                {
                    if (context.GpuUsage > GpuUsageThreshold)
                    {
                        SetPL4(PowerContext.Settings.PL4_Threshold);
                    }
                    else
                    {
                        SetPL4(PowerControlHelper.PL4DefaultValue);
                    }
                }

                // The V1 handler lets the round continue, with isIrHandled suppressing PL1
                // increases and performance GPU settings. The legacy handler instead ends the
                // round early whenever isIrHandled is true, including between IR checks when the
                // flag carries over.
                if (_swFanControl != null)
                {
                    if (CheckIfHandledByIrSensorV1(ref context, ref isIrHandled))
                    {
                        DebugLog("Handled by CheckIfHandledByIrSensorV1()");
                    }
                }
                else if (CheckIfHandledByIrSensor(ref context, ref isIrHandled))
                {
                    DebugLog("Handled by CheckIfHandledByIrSensor()");
                    // The early continue skips the end of the round, so the IR cycle counter must
                    // be advanced and the sleep done here.
                    IrSensorCounter = (IrSensorCounter + 1) % PowerContext.Settings.IrCycle;
                    System.Threading.Thread.Sleep(intervalShort);
                    continue;
                }

                // In performance mode, GPU TGP/PPAB is chosen here unless IR handling owns the
                // GPU, and a mode change overrides that. A MaxQ GPU gets TGP when CPU power
                // exceeds 35 and PPAB otherwise; other GPUs get TGP, plus PPAB when the helper
                // enables it.
                if (IsPerformanceMode == true && (isModeChange == true || isIrHandled == false))
                {
                    {
                        if (IsGraphicsCardMaxQ)
                        {
                            if (context.CpuPower > PL1Preset2Default)
                            {
                                SetTgpPpab(ref context, true, false);
                            }
                            else
                            {
                                SetTgpPpab(ref context, false, true);
                            }
                        }
                        else if (PowerControlHelper.IsEnableTgpPpab)
                        {
                            SetTgpPpab(ref context, true, true);
                        }
                        else
                        {
                            SetTgpPpab(ref context, true, false);
                        }
                    }
                }
                else
                {
                    // Outside that case the throttling status is refreshed instead.
                    UpdateThrottlingStatus(context);
                }

                DebugLog($"UpperBound = {context.NbPL1UpperBound}");
                DebugLog($"LowerBound = {context.NbPL1LowerBound}");
                // A nonzero stored PL1 that differs from the context is treated as an external
                // change and applied, so later steps start from it; a stored 0 is ignored.
                actual = Convert.ToDecimal(ReadDataFromStorage(RegKeyPL1));
                if (actual != 0 && actual != context.CpuPL1)
                {
                    this.LogInfo("PL1 setting was changed externally");
                    SetPL1(actual);
                    context.CpuPL1 = actual;
                }

                // The windows are updated before the switch, so Status already reflects this
                // round's throttling sample.
                UpdateCpuTempList(ref context);
                UpdateThrottlingList(ref context);

                // Any Status other than No or Yes leaves PL1 unchanged this round.
                switch (context.Status)
                {
                    case (int)CpuThrottlingStatusType.No:
                        {
                            ProcessThrottlingNo(ref context, isIrHandled);
                            intervalShort = PowerContext.Settings.IntervalAlgoShort;
                            break;
                        }
                    case (int)CpuThrottlingStatusType.Yes:
                        {
                            ProcessThrottlingYes(ref context);
                            intervalShort = PowerContext.Settings.IntervalAlgoShort;
                            break;
                        }
                    default:
                        break;
                }

                // Fan control and the IR cycle counter run on every non-idle round, including on
                // battery.
                Next:
                ProcessSwFanControl();
                // IR checks happen only when this counter is 0, so once every IrCycle rounds.
                IrSensorCounter = (IrSensorCounter + 1) % PowerContext.Settings.IrCycle;
                System.Threading.Thread.Sleep(intervalShort);
            }
        }
        /// <summary>
        /// Copies the fan table and the Lamda_Increase/Lamda_Decrease pair from the custom-curve,
        /// performance or default profile into the active PowerContext.Settings fields. A missing
        /// profile is logged and the previous active values stay.
        /// </summary>
        private void UpdateFanTable(bool isCustomFanCurve)
        {
            if (isCustomFanCurve)
            {
                if (PowerContext.Settings.SwFanControlCustomFanCurve != null)
                {
                    PowerContext.Settings.FanTable = PowerContext.Settings.SwFanControlCustomFanCurve.FanTable;
                    PowerContext.Settings.Lamda_Increase = PowerContext.Settings.SwFanControlCustomFanCurve.Lamda_Increase;
                    PowerContext.Settings.Lamda_Decrease = PowerContext.Settings.SwFanControlCustomFanCurve.Lamda_Decrease;
                }
                else
                {
                    this.LogError("SwFanControlCustomFanCurve is null");
                }
            }
            else
            {
                if (IsPerformanceMode == true)
                {
                    if (PowerContext.Settings.SwFanControlCustomPerformance != null)
                    {
                        PowerContext.Settings.FanTable = PowerContext.Settings.SwFanControlCustomPerformance.FanTable;
                        PowerContext.Settings.Lamda_Increase = PowerContext.Settings.SwFanControlCustomPerformance.Lamda_Increase;
                        PowerContext.Settings.Lamda_Decrease = PowerContext.Settings.SwFanControlCustomPerformance.Lamda_Decrease;
                    }
                    else
                    {
                        this.LogError("SwFanControlCustomPerformance is null");
                    }
                }
                else
                {
                    if (PowerContext.Settings.SwFanControlCustomDefault != null)
                    {
                        PowerContext.Settings.FanTable = PowerContext.Settings.SwFanControlCustomDefault.FanTable;
                        PowerContext.Settings.Lamda_Increase = PowerContext.Settings.SwFanControlCustomDefault.Lamda_Increase;
                        PowerContext.Settings.Lamda_Decrease = PowerContext.Settings.SwFanControlCustomDefault.Lamda_Decrease;
                    }
                    else
                    {
                        this.LogError("SwFanControlCustomDefault is null");
                    }
                }
            }
        }
        /// <summary>
        /// Sets GPU TGP/PPAB for a mode switch, both at D1. Default and L2 get PPAB only; Cool, L0,
        /// L1, L3 and L4 get neither. Any other mode keeps its current settings.
        /// </summary>
        private void UpdateTgpPpab(ref PowerContext context)
        {
            switch (CurrentMode)
            {
                case PerformanceMode.Default:
                case PerformanceMode.L2:
                    {
                        SetTgpPpab(ref context, false, true);
                        break;
                    }
                case PerformanceMode.Cool:
                case PerformanceMode.L0:
                case PerformanceMode.L1:
                case PerformanceMode.L3:
                case PerformanceMode.L4:
                    {
                        SetTgpPpab(ref context, false, false);
                        break;
                    }
            }
        }
        /// <summary>
        /// Stores the latest CPU temperature in a three-slot ring that ProcessThrottlingNo
        /// averages. CpuTempList must already hold at least three entries, since it is written by
        /// index.
        /// </summary>
        private void UpdateCpuTempList(ref PowerContext context)
        {
            context.CpuTempList[_indexCpuTemp] = context.CpuTemp;
            _indexCpuTemp = (_indexCpuTemp + 1) % 3;
        }
        /// <summary>
        /// Adds one sample per round to ThrottlingList30 and ThrottlingList3 and trims them to
        /// RecorderLong and RecorderShort. It counts rounds since the last short-window decrease in
        /// BufferCount3s, capped at RecorderShort, and recomputes Status from the long window.
        /// GpuHitRate is refreshed first, so the long-window decision uses the current GPU
        /// scenario.
        /// </summary>
        private void UpdateThrottlingList(ref PowerContext context)
        {
            //update throttling list for recorder

            // Determine which GPU scenario is.
            DetermineGpuScenario(ref context);

            if (PowerControlHelper.IsIntelPlatform)
            {
                //If we are in MaxQ case and PL1 is nearly equal to PL2, there might be 
                //some throttling cases due to thermal issues, which are invalid.
                if (context.CpuPower <= context.CpuPL1 + PowerContext.Settings.PL1DeltaValue)
                {
                    int throttlingValue = Convert.ToInt32(context.IsThrottling);
                    context.ThrottlingList30.Add(throttlingValue);
                    context.ThrottlingList3.Add(throttlingValue);
                }
                else
                {
                    context.ThrottlingList30.Add(0);
                    context.ThrottlingList3.Add(0);
                }
            }
            else
            {
                int throttlingValue = Convert.ToInt32(context.IsThrottling);
                context.ThrottlingList30.Add(throttlingValue);
                context.ThrottlingList3.Add(throttlingValue);
            }

            #region  Really implementation.
            // Each call adds exactly one entry, so removing one keeps each window at its limit.
            if (context.ThrottlingList30.Count > PowerContext.Settings.RecorderLong)
            {
                context.ThrottlingList30.RemoveAt(0);
            }
            if (context.ThrottlingList3.Count > PowerContext.Settings.RecorderShort)
            {
                context.ThrottlingList3.RemoveAt(0);
            }
            if (context.BufferCount3s < PowerContext.Settings.RecorderShort)
            {
                context.BufferCount3s++;
            }

            ProcessThrottlingList30s(ref context);
            #endregion
            DebugLog("UpdateThrottlingList(), ListCount30s = " + context.ThrottlingList30.FindAll(x => x == 1).Count);
            DebugLog("UpdateThrottlingList(), ListCount3s = " + context.ThrottlingList3.FindAll(x => x == 1).Count);
        }

        /// <summary>
        /// Legacy IR handler, evaluated only when IrSensorCounter is 0. Threshold T comes from a
        /// per-mode list indexed by the last character of the mode name, so L3 uses index 3 and
        /// names not ending in a digit use 0. Bands: T-5 to T-3 is low, T-2 to T-1 is middle, T and
        /// above is high; with T 50 that gives 45-47, 48-49 and 50 up. The first reading in range
        /// only records baseline temperatures. Low counts as handled only while CPU and GPU
        /// temperatures are not falling; middle always does.
        /// </summary>
        private bool CheckIfHandledByIrSensor(ref PowerContext context, ref bool isIrHandled)
        {
            if (IrSensorCounter == 0)
            {
                isIrHandled = false;

                int pl1Level = 0;
                // IrSensorThresholdN18E is used when BIOS performance modes are supported, N18P
                // otherwise; when the chosen list is null, the context keeps its previous
                // threshold.
                List<int> irSensorThreshold = PowerControlHelper.IsBiosPerformanceModeSupport ?
                    PowerContext.Settings.IrSensorThresholdN18E : PowerContext.Settings.IrSensorThresholdN18P;
                if (irSensorThreshold != null)
                {
                    int.TryParse(CurrentMode.ToString().Last().ToString(), out pl1Level);
                    context.IrSensorThreshold = irSensorThreshold[pl1Level];
                }

                int thresholdLow = context.IrSensorThreshold - 5;
                int thresholdMedium = context.IrSensorThreshold - 2;
                int thresholdHigh = context.IrSensorThreshold;
                DebugLog("CheckIfHandledByIrSensor() triggers, IrSensorThreshold = " + thresholdHigh);

                int tempIr = context.IrTemp;
                DebugLog("tempIr = " + tempIr + ", _tempCpuForIR = " + _tempCpuForIR + ", _tempGpuForIR = "
                    + _tempGpuForIR + ", current CpuTemp = " + context.CpuTemp + ", current GpuTemp = " + context.GpuTemp);

                if (tempIr >= thresholdLow)
                {
                    if (_tempCpuForIR == 0 || _tempGpuForIR == 0)
                    {
                        _tempCpuForIR = context.CpuTemp;
                        _tempGpuForIR = context.GpuTemp;
                        DebugLog("update CPU/GPU temperature, _tempCpuForIR = " + _tempCpuForIR + ", _tempGpuForIR = " + _tempGpuForIR);
                    }
                    else if (tempIr >= thresholdLow && tempIr <= thresholdLow + 2)
                    {
                        DebugLog("--- In low level");
                        //We will bypass this Case handling if Cpu/Gpu temperature decreases
                        if (context.CpuTemp >= _tempCpuForIR && context.GpuTemp >= _tempGpuForIR)
                        {
                            _tempCpuForIR = context.CpuTemp;
                            _tempGpuForIR = context.GpuTemp;
                            DebugLog("update CPU/GPU temperature, _tempCpuForIR = " + _tempCpuForIR + ", _tempGpuForIR = " + _tempGpuForIR);

                            isIrHandled = true;
                        }
                    }
                    else if (tempIr >= thresholdMedium && tempIr <= thresholdMedium + 1)
                    {
                        DebugLog("--- In middle level");
                        isIrHandled = true;
                    }
                    else if (tempIr >= thresholdHigh)
                    {
                        DebugLog("--- In high level");
                        // The high band lowers PL1 by 5 toward a floor: NbPL1LowerBound, or a
                        // configured L0/L1 floor in those modes. Reaching NbPL1LowerBound or the
                        // floor in L0/L1 moves the GPU to D2; otherwise it goes to D1 with TGP and
                        // PPAB off. For example, with floor 35 in L0, NbPL1LowerBound 45 and PL1
                        // 45, next is 40, so D2 is set and PL1 becomes 40.
                        decimal nextPL1 = context.CpuPL1 - 5;
                        //Set PL1 lower bound for CPU.
                        int lowerBound = context.NbPL1LowerBound;
                        if (CurrentMode == PerformanceMode.L0)
                        {
                            if (PowerContext.Settings.NbPL1LowerBoundL0 > 0)
                            {
                                lowerBound = PowerContext.Settings.NbPL1LowerBoundL0;
                            }
                        }
                        else if (CurrentMode == PerformanceMode.L1)
                        {
                            if (PowerContext.Settings.NbPL1LowerBoundL1 > 0)
                            {
                                lowerBound = PowerContext.Settings.NbPL1LowerBoundL1;
                            }
                        }
                        if (nextPL1 <= lowerBound)
                        {
                            nextPL1 = lowerBound;
                            if (PerformanceMode.L0 == CurrentMode || PerformanceMode.L1 == CurrentMode)
                            {
                                SetTgpPpab(ref context, false, false, GpuDState.D2);
                            }
                        }
                        else if (nextPL1 <= context.NbPL1LowerBound)
                        {
                            if (PerformanceMode.L0 == CurrentMode || PerformanceMode.L1 == CurrentMode)
                            {
                                SetTgpPpab(ref context, false, false, GpuDState.D2);
                            }
                        }
                        else
                        {
                            SetTgpPpab(ref context, false, false, GpuDState.D1);
                        }

                        SetPL1(nextPL1);
                        context.CpuPL1 = nextPL1;

                        isIrHandled = true;
                    }
                }
                else
                {
                    // Below the low band the baselines are dropped, so the next entry into range
                    // records fresh ones.
                    _tempCpuForIR = _tempGpuForIR = 0;
                }
            }
            // On non-check rounds the incoming flag is returned unchanged.
            return isIrHandled;
        }

        /// <summary>
        /// Loads the four IR thresholds for the current mode, using the mode name's last digit as
        /// index, or 0 when it has none. A null list or an index past its end leaves that threshold
        /// at its previous value.
        /// </summary>
        private void UpdateIrSettings()
        {
            int pl1Level = 0;
            int.TryParse(CurrentMode.ToString().Last().ToString(), out pl1Level);
            if (PowerContext.Settings.IrOverheatThreshold != null && pl1Level < PowerContext.Settings.IrOverheatThreshold.Count)
            {
                _irOverheatThreshold = PowerContext.Settings.IrOverheatThreshold[pl1Level];
            }

            if (PowerContext.Settings.IrGpsThreshold != null && pl1Level < PowerContext.Settings.IrGpsThreshold.Count)
            {
                _irGpsThreshold = PowerContext.Settings.IrGpsThreshold[pl1Level];
            }

            if (PowerContext.Settings.IrPl1Threshold != null && pl1Level < PowerContext.Settings.IrPl1Threshold.Count)
            {
                _irPl1Threshold = PowerContext.Settings.IrPl1Threshold[pl1Level];
            }

            if (PowerContext.Settings.IrReleaseThreshold != null && pl1Level < PowerContext.Settings.IrReleaseThreshold.Count)
            {
                _irReleaseThreshold = PowerContext.Settings.IrReleaseThreshold[pl1Level];
            }
        }

        /// <summary>
        /// IR handler used with software fan control, evaluated only when IrSensorCounter is 0. It
        /// compares the IR reading with the per-mode thresholds and with its change since the
        /// previous check (irGap). It then adjusts GPS, GPU D-state and PL1, clamps PL1 to the
        /// notebook bounds, and restores GPU defaults once IR falls to the release threshold. Any
        /// exception is logged and reported as not handled.
        /// </summary>
        private bool CheckIfHandledByIrSensorV1(ref PowerContext context, ref bool isIrHandled)
        {
            try
            {
                if (IrSensorCounter == 0)
                {
                    int irGap = context.IrTemp - _lastIrSensorValue;
                    _lastIrSensorValue = context.IrTemp;

                    // Reaching either the GPS or the PL1 threshold marks IR as handling the round;
                    // the flag stays set on later rounds until the release case clears it.
                    if (context.IrTemp >= _irGpsThreshold || context.IrTemp >= _irPl1Threshold)
                    {
                        isIrHandled = true;
                    }

                    //get GPU status
                    byte[] gpuStatus = GetGpuStatus();
                    // The GPU status is read as four bytes: current cTGP, PPAB, D-state and GPS,
                    // in that order.
                    byte cTgp = gpuStatus[0];
                    byte ppab = gpuStatus[1];
                    byte dState = gpuStatus[2];
                    byte gps = gpuStatus[3];

                    DebugLog($"IrThreshold: {_irOverheatThreshold}, IrGpsThreshold: {_irGpsThreshold}, IrCpuThreshold: {_irPl1Threshold}, IrRelease: {_irReleaseThreshold}");
                    DebugLog($"CurrentGpu: [currentcTGP:{cTgp}, currentPPAB:{ppab}, currentDState:{dState}, currentDState:{gps}]");
                    decimal nextPL1 = context.CpuPL1;
                    bool isPerformanceMode = CurrentMode == PerformanceMode.L0 || CurrentMode == PerformanceMode.L1;
                    bool isDefaultMode = CurrentMode == PerformanceMode.L2 || CurrentMode == PerformanceMode.L3 || CurrentMode == PerformanceMode.L4;

                    // On overheat in L0/L1, GPS first drops to 75 at the current D-state; if GPS
                    // is already 75, the D-state rises by one, but only when that gives 2. L2-L4
                    // go to D1 with GPS 87 and TGP/PPAB off. PL1 also drops by
                    // IrOverheatPl1Reduce.
                    if (context.IrTemp >= _irOverheatThreshold)
                    {
                        DebugLog("=====IR overheat case:=====");

                        if (isPerformanceMode)
                        {
                            if (gps == GpsMinTemperature)
                            {
                                int dStateNew = dState + 1;
                                if (dStateNew == 2)
                                {
                                    SetGpuStatus(ref context, 0, 0, dStateNew, GpsMinTemperature);
                                    dState = Convert.ToByte(dStateNew);
                                }
                            }
                            else
                            {
                                SetGpuStatus(ref context, 0, 0, dState, GpsMinTemperature);
                            }
                        }

                        if (isDefaultMode)
                        {
                            SetGpuStatus(ref context, 0, 0, 1, GpsMaxTemperature);
                        }

                        // For the N20E and N20P SKUs on Hendricks or Nolet, in performance mode
                        // with a non-Auto thermal mode, the current cTGP is restored at D1 and GPS
                        // 87, after the settings above.
                        bool limitedCase = PowerControlHelper.Platform == Platform.Hendricks.ToString() && (PowerControlHelper.Sku == "N20E" || PowerControlHelper.Sku == "N20P");
                        bool disallowCase = PowerControlHelper.Platform == Platform.Nolet.ToString() && (PowerControlHelper.Sku == "N20E" || PowerControlHelper.Sku == "N20P");

                        if (limitedCase || disallowCase)
                        {
                            if (IsPerformanceMode && CurrentThermalMode != ThermalControl.Auto)
                            {
                                SetGpuStatus(ref context, cTgp, 0, 1, GpsMaxTemperature);
                            }
                        }

                        nextPL1 -= PowerContext.Settings.IrOverheatPl1Reduce;
                    }

                    // GPS tuning between the GPS and overheat thresholds. Unchanged IR keeps GPS.
                    // Rising IR sets GPS to GPU temperature minus the rise, or 75 when the GPU is
                    // at or below 75. Falling IR raises GPS by the fall. The result is clamped to
                    // 75..87 and sent only when it differs and the GPU is in D1; for example, GPU
                    // 84 with a rise of 2 gives 82, and GPS 80 with a fall of 2 gives 82.
                    if (isPerformanceMode)
                    {
                        if (context.IrTemp >= _irGpsThreshold && context.IrTemp < _irOverheatThreshold)
                        {
                            DebugLog($"=====IR tune GPS case: irGap {irGap}=====");
                            int gpsTune;

                            if (irGap == 0)
                            {
                                gpsTune = gps;
                            }
                            else if (irGap > 0)
                            {
                                if (context.GpuTemp > GpsMinTemperature)
                                {
                                    gpsTune = Convert.ToInt32(context.GpuTemp) - irGap;
                                }
                                else
                                {
                                    gpsTune = GpsMinTemperature;
                                }
                            }
                            else
                            {
                                gpsTune = gps - irGap;
                            }

                            if (gpsTune != gps && dState == 1)
                            {
                                if (gpsTune > GpsMaxTemperature)
                                {
                                    gpsTune = GpsMaxTemperature;
                                }
                                else if (gpsTune < GpsMinTemperature)
                                {
                                    gpsTune = GpsMinTemperature;
                                }

                                SetGpuStatus(ref context, 0, 0, 1, gpsTune);
                            }
                        }
                    }

                    // Rising IR between the PL1 and overheat thresholds lowers PL1 by the rise,
                    // capped at 3, times IrPl1Reduce: a rise of 5 with IrPl1Reduce 2 lowers it by
                    // 6.
                    if (irGap > 0 && context.IrTemp >= _irPl1Threshold && context.IrTemp < _irOverheatThreshold)
                    {
                        DebugLog($"=====PL1 decrease case: irGap {irGap}=====");

                        int reduceValue = irGap > 3 ? 3 * PowerContext.Settings.IrPl1Reduce : irGap * PowerContext.Settings.IrPl1Reduce;
                        nextPL1 -= reduceValue;
                    }
                    else if (irGap <= 0 && context.IrTemp > _irReleaseThreshold && context.IrTemp < _irOverheatThreshold)
                    {
                        DebugLog($"=====PL1 increase case: irGap {irGap}=====");

                        nextPL1 = context.CpuPL1 + 1 - (irGap * 2);
                    }

                    // The bounds from UpdateSettings clamp the result, and PL1 is written only
                    // when it changed.
                    if (nextPL1 > context.NbPL1UpperBound)
                    {
                        nextPL1 = context.NbPL1UpperBound;
                    }
                    else if (nextPL1 < context.NbPL1LowerBound)
                    {
                        nextPL1 = context.NbPL1LowerBound;
                    }

                    if (nextPL1 != context.CpuPL1)
                    {
                        SetPL1(nextPL1);
                        context.CpuPL1 = nextPL1;
                    }

                    // Once IR is at or below the release threshold, the GPU returns to D1 with GPS
                    // 87, keeping the cTGP and PPAB just read, and handling ends.
                    if (isIrHandled == true && context.IrTemp <= _irReleaseThreshold)
                    {
                        DebugLog("=====IR exit case:=====");

                        if (dState != 1 || gps != GpsMaxTemperature)
                        {
                            SetGpuStatus(ref context, cTgp, ppab, 1, GpsMaxTemperature);
                        }

                        isIrHandled = false;
                    }
                }
            }
            catch(Exception ex)
            {
                this.LogError($"CheckIfHandledByIrSensorV1(): {ex.Message}");
                isIrHandled = false;
            }
            return isIrHandled;
        }

        /// <summary>
        /// Sends TGP, PPAB and D-state only when they differ from the values cached in the context,
        /// or when the cached GPS is not 87, then records them with GPS 87. Repeated calls with the
        /// same settings issue no further request.
        /// </summary>
        private void SetTgpPpab(ref PowerContext ctx, bool tgp, bool ppab, GpuDState state = GpuDState.D1)
        {
            if (ctx.TgpEnable != tgp || ctx.PpabEnable != ppab || ctx.DState != state || ctx.Gps != GpsMaxTemperature)
            {
                ctx.TgpEnable = tgp;
                ctx.PpabEnable = ppab;
                ctx.DState = state;
                ctx.Gps = GpsMaxTemperature;

                SetTgpPpabAsync(tgp, ppab, state);
            }
        }

        /// <summary>
        /// Sets the notebook PL1 bounds and fan profile for the current performance state.
        /// Performance mode uses NbPL1UpperBoundPerformance, or the OC value on AMD OC systems when
        /// it is above 0, with a lower bound of NbPL1LowerBoundMaxQ + 10. Otherwise the bounds are
        /// NbPL1UpperBoundDefault and NbPL1LowerBoundMaxQ. IR thresholds are reloaded last so they
        /// match the current mode.
        /// </summary>
        private void UpdateSettings(ref PowerContext context)
        {
            if (IsPerformanceMode == true)
            {
                if (PowerControlHelper.IsSwFanControlSupport)
                {
                    if (PowerContext.Settings.SwFanControlCustomPerformance != null)
                    {
                        PowerContext.Settings.FanTable = PowerContext.Settings.SwFanControlCustomPerformance.FanTable;
                        PowerContext.Settings.Lamda_Increase = PowerContext.Settings.SwFanControlCustomPerformance.Lamda_Increase;
                        PowerContext.Settings.Lamda_Decrease = PowerContext.Settings.SwFanControlCustomPerformance.Lamda_Decrease;
                    }
                    else
                    {
                        this.LogError("SwFanControlCustomPerformance is null");
                    }
                }

                context.NbPL1UpperBound = PowerContext.Settings.NbPL1UpperBoundPerformance;
                context.NbPL1LowerBound = PowerContext.Settings.NbPL1LowerBoundMaxQ + GpuMaxqThreshold;

                if (PowerControlHelper.IsAmdOcSupport && PowerContext.Settings.NbPL1UpperBoundPerformanceWithOC > 0)
                {
                    context.NbPL1UpperBound = PowerContext.Settings.NbPL1UpperBoundPerformanceWithOC;
                }
            }
            else
            {
                if (PowerControlHelper.IsSwFanControlSupport)
                {
                    if (PowerContext.Settings.SwFanControlCustomDefault != null)
                    {
                        PowerContext.Settings.FanTable = PowerContext.Settings.SwFanControlCustomDefault.FanTable;
                        PowerContext.Settings.Lamda_Increase = PowerContext.Settings.SwFanControlCustomDefault.Lamda_Increase;
                        PowerContext.Settings.Lamda_Decrease = PowerContext.Settings.SwFanControlCustomDefault.Lamda_Decrease;
                    }
                    else
                    {
                        this.LogError("SwFanControlCustomDefault is null");
                    }
                }

                context.NbPL1UpperBound = PowerContext.Settings.NbPL1UpperBoundDefault;
                context.NbPL1LowerBound = PowerContext.Settings.NbPL1LowerBoundMaxQ;
            }

            UpdateIrSettings();
        }
    }
}
