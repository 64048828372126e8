/*
 * Runs a polling loop that adjusts the CPU PL1 power limit from GPU and CPU temperatures, GPU
 * usage, battery charge, throttling samples and an IR temperature reading. MonitorThread waits for
 * IsIntelXtuInit and calls SetPL1DefaultValue. It then runs one of two loops, depending on whether
 * GetActiveValue(XTUTuningID.PL1) is zero: a fixed loop that picks preset wattages by GPU
 * temperature, or a dynamic loop. Each dynamic round fills one PowerContext through GetSystemData,
 * lets the IR check pre-empt the round, slides the sample windows, and then dispatches on
 * ctx.Status to the throttling handlers, which call SetPL1. State carried between rounds lives in
 * that single PowerContext, passed by ref, and in the instance fields below.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IXVEVO.Omen.Core.Common.PowerControl
{
    public class AdaptivePowerControl : PowerControlBase
    {
        // SFTDEV-22142 (1A) Thermal threshold
        private const int GpuTemperatureThreshold = 70;

        private const int PL1Preset1 = 45;

        private const int PL1Preset2Default = 35;

        private const int PL1Preset2PerformanceMaxQ = 40;

        private const int PL1Preset2PerformanceMaxP = 45;

        private const int PL1FluctuationThreshold = 70;

        private const int GpuUsageThreshold = 80;
        private const int GpuUsageThresholdBattery = 30;

        // SFTDEV-22142 (2A) CPU power throttling limit
        private const int CpuTemperatureThreshold = 90;

        private const int NbPL1UpperBound = 90;

        private const int NbPL1UpperBoundDefaultMode = 55;
        /// <summary>
        /// SystemInformation.PowerStatus.BatteryLifePercent reports charge as a fraction from 0 to
        /// 1, so these compare against 90% and 93% charge.
        /// </summary>
        private const float BatteryLifeThreshold = 0.9f;
        private const float BatteryLifeThreshold2 = 0.93f;
        /// <summary>
        /// Next slot to overwrite in context.CpuTempList; it wraps modulo 3, so the list must have
        /// at least three slots.
        /// </summary>
        private int _indexCpuTemp;

        /// <summary>
        /// Round counter modulo Settings.RecorderLong, advanced only in performance mode;
        /// ProcessThrottlingNo applies PL1 only when it is 0. For example, with RecorderLong 4 the
        /// counter runs 1, 2, 3, 0, so a change lands every fourth round.
        /// </summary>
        private int _increaseCounter;

        // SFTDEV-21184
        private const int CpuTemperatureThresholdLower = 85;

        /// <summary>
        /// CPU temperature captured when the IR reading first enters the low band; 0 means no
        /// baseline yet, and it is cleared when IR drops below the band or performance mode ends.
        /// </summary>
        private double _tempCpuForIR;

        private double _tempGpuForIR;

        /// <summary>
        /// Blocks, polling IsIntelXtuInit at the short interval, before any PL1 is touched; then it
        /// stays inside whichever loop is chosen until that loop ends.
        /// </summary>
        public override void MonitorThread(object data)
        {
            this.LogInfo("Enter MonitorThread()");

            while (!IsIntelXtuInit)
            {
                Thread.Sleep(PowerContext.Settings.IntervalAlgoShort);
                continue;
            }

            this.LogInfo("Intel XTU service init was done...");

            SetPL1DefaultValue();

            if (GetActiveValue(XTUTuningID.PL1) == 0)
            {
                // The currently active preset is a fixed PL1 value.
                AlgoPowerControlFix();
                return;
            }

            // The currently active preset is a dynamic PL1 value.
            AlgoPowerControlDynamic();
            return;
        }

        /// <summary>
        ///     algorithm for power control - fix mode
        /// </summary>
        private void AlgoPowerControlFix()
        {
            // The fixed loop paces itself with the long interval and does nothing on desktops, so
            // fixed presets only ever apply to notebooks.
            var interval = PowerContext.Settings.IntervalAlgoLong;

            if (PowerContext.IsDesktop)
            {
                return;
            }

            while (IsRunning)
            {
                // 1. get GPU temperature
                var gpuTemperature = Convert.ToInt32(Task.Run(async () => await SystemPerformanceHelper
                    .GetTemperature(OmenHsaConsts.SystemType.GPU)).Result);

                DebugLog(
                    $"gpuTemperature = [{gpuTemperature}], IsPerformanceMode = [{IsPerformanceMode}], IsGraphicsCardMaxQ = [{IsGraphicsCardMaxQ}]");

                // The Task.Run(...).Result above blocks this thread until the reading completes; a
                // reading of zero or below counts as unavailable, so the round leaves PL1 as it
                // is.
                if (gpuTemperature <= 0)
                {
                    Thread.Sleep(interval);
                    continue;
                }

                // 2. determine PL1
                decimal pl1;
                // At or below 70 °C the value is 45 W. Above that it is 40 W in performance mode
                // (45 W on a non-MaxQ graphics card), otherwise 35 W.
                if (GpuTemperatureThreshold >= gpuTemperature)
                {
                    pl1 = PL1Preset1;
                }
                else
                {
                    pl1 = IsPerformanceMode ? (IsGraphicsCardMaxQ ? PL1Preset2PerformanceMaxQ : PL1Preset2PerformanceMaxP) : PL1Preset2Default;
                }

                // 3. set PL1
                SetPL1(pl1);

                // IsRunning is checked only once per interval, so stopping can take up to one long
                // interval.
                Thread.Sleep(interval);
            }
        }

        /// <summary>
        ///     If no throttling
        /// </summary>
        /// <param name="context"></param>
        private void ProcessThrottlingNo(ref PowerContext context)
        {
            // The first branch only flips Status to Yes and leaves PL1 alone. The second raises
            // PL1 when the CPU draws near its limit. The third re-applies the current limit on the
            // counter's cadence.
            DebugLog("enter ProcessThrottlingNo()");

            // Power at or below PL1 plus PL1DeltaValue, combined with the throttling flag, sends
            // the next round down the Yes path.
            if (context.CpuPower <= context.CpuPL1 + PowerContext.Settings.PL1DeltaValue &&
                context.IsThrottling)
            {
                context.Status = (int) CpuThrottlingStatusType.Yes;
                DebugLog("Throttling!");
            }
            else if (context.CpuPower >= context.CpuPL1 * PowerContext.Settings.WorkingRatioPL1)
            {
                // Power reached the WorkingRatioPL1 share of the current limit, so a higher PL1 is
                // computed.
                DebugLog("CpuPower exceeds the threshold.");

                var increase = PowerContext.Settings.Increase;
                // Averages the three-slot ring kept by UpdateCpuTempList. The step stays
                // Settings.Increase between 85 and 90 °C with no throttling; it drops to 1 above
                // 90 °C or after any throttle in the 30 s window, and rises to 10 below 85 °C with
                // none. For example, an average of 80 °C with no throttles takes PL1 from 45 to
                // 55.
                var cpuTemp = context.CpuTempList.Average();
                if (cpuTemp > CpuTemperatureThreshold || context.ThrottlingCount30 > 0)
                    // SFTDEV-22142 (2A)
                {
                    increase = 1;
                }

                if (cpuTemp < CpuTemperatureThresholdLower && context.ThrottlingCount30 == 0) // SFTDEV-21184
                {
                    increase = 10;
                }

                var pl1 = context.CpuPL1 + increase;

                if (PowerContext.IsDesktop)
                {
                    // Desktops are capped only by DtPL1UpperBound.
                    if (pl1 > PowerContext.Settings.DtPL1UpperBound)
                    {
                        pl1 = PowerContext.Settings.DtPL1UpperBound;
                    }
                }
                else
                {
                    // GPU usage is read fresh here for the battery rule, separately from
                    // context.GpuUsage, which the next branch tests.
                    var gpuUsage = Task.Run(async () => await SystemPerformanceHelper
                        .GetPercentage(OmenHsaConsts.SystemType.GPU)).Result;
                    var batteryLifePercent =
                        SystemInformation.PowerStatus.BatteryLifePercent; // old solution with UL has issue
                    // On battery below 90% with GPU usage over 30, PL1 steps down instead of up
                    // and is applied at once, whatever the counter says.
                    if (batteryLifePercent < BatteryLifeThreshold && gpuUsage > GpuUsageThresholdBattery) // PL1 -= 1W
                    {
                        // Above the bound, the stored limit itself drops by 1: 60 with a bound of
                        // 55 becomes 59. At or below the bound, both inner branches leave pl1
                        // equal to context.CpuPL1.
                        if (context.CpuPL1 > PowerContext.Settings.NbPL1UpperBound)
                        {
                            context.CpuPL1 = context.CpuPL1 - 1;
                            pl1 = context.CpuPL1;
                            if (pl1 < PowerContext.Settings.NbPL1UpperBound)
                            {
                                pl1 = PowerContext.Settings.NbPL1UpperBound;
                            }
                        }
                        else
                        {
                            if (context.CpuPL1 == PowerContext.Settings.NbPL1UpperBound)
                            {
                                pl1 = PowerContext.Settings.NbPL1UpperBound;
                            }
                            else
                            {
                                pl1 = context.CpuPL1;
                            }
                        }

                        SetPL1(pl1);
                    }
                    else if (batteryLifePercent < BatteryLifeThreshold2 && context.GpuUsage > GpuUsageThreshold) // should not PL1 ++
                    {
                        // Below 93% charge with heavy GPU load, the increase is cancelled by
                        // holding the current limit.
                        pl1 = context.CpuPL1;
                    }

                    // A notebook's PL1 never goes above 90, whatever the settings say.
                    if (pl1 > 90)
                    {
                        pl1 = 90;
                    }
                }

                // Runs only once per RecorderLong rounds; the battery branch above may already
                // have called SetPL1 in this same round.
                if (IsPerformanceMode && _increaseCounter == 0)
                {
                    SetPL1(pl1);
                }
            }
            else
            {
                if (IsPerformanceMode && _increaseCounter == 0)
                {
                    // Re-applies the current limit at the same cadence as the increases.
                    SetPL1(context.CpuPL1);
                }
            }
        }

        /// <summary>
        ///     determine GPU usage scenario (hit rate)
        /// </summary>
        private void DetermineGpuScenario(ref PowerContext context)
        {
            // Keeps a sliding window of DataCount hits, where 1 means usage above UsageThreshold.
            // Once the window is full, GpuHitRate becomes UsageGaming if the hits reach UsageCount
            // and UsageVideo otherwise; until then the previous value stays. For example, with
            // DataCount 10 and UsageCount 6, seven hits give UsageGaming.
            int counter = 0;
            context.GpuUsage = (int)Task.Run(async () => await SystemPerformanceHelper
                .GetPercentage(OmenHsaConsts.SystemType.GPU)).Result;

            if (context.GpuUsage > PowerContext.Settings.GpuSettings.UsageThreshold)
            {
                context.GpuList.Add(1);
            }
            else
            {
                context.GpuList.Add(0);
            }

            if (context.GpuList.Count > PowerContext.Settings.GpuSettings.DataCount)
            {
                // One sample is added per call, so a single removal keeps the window at DataCount.
                context.GpuList.RemoveAt(0);
            }

            counter = context.GpuList.FindAll(x => x == 1).Count;
            if (context.GpuList.Count >= PowerContext.Settings.GpuSettings.DataCount)
            {
                if (counter >= PowerContext.Settings.GpuSettings.UsageCount)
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
        ///     when counter is full, decide status
        /// </summary>
        /// <param name="context"></param>
        private void ProcessThrottlingList30s(ref PowerContext context)
        {
            // ThrottlingCount30 is refreshed every call and steers ProcessThrottlingNo's step
            // size. Status is decided only once the window holds RecorderLong samples, and it
            // becomes Yes only when the count strictly exceeds GpuHitRate: with a rate of 5, six
            // hits give Yes and five give No.
            var countList = context.ThrottlingList30.FindAll(x => x == 1);
            context.ThrottlingCount30 = countList.Count;
            if (context.ThrottlingList30.Count >= PowerContext.Settings.RecorderLong)
            {
                if (context.ThrottlingCount30 > context.GpuHitRate)
                {
                    context.Status = (int) CpuThrottlingStatusType.Yes;
                }
                else
                {
                    context.Status = (int) CpuThrottlingStatusType.No;
                }
            }
        }

        /// <summary>
        /// PL1 drops by Decrease only when every sample in the short window is 1 and BufferCount3s
        /// has reached RecorderShort. Resetting the buffer means the next drop needs another
        /// RecorderShort rounds. For example, with RecorderShort 3 and Decrease 5, three throttled
        /// rounds take 50 to 45.
        /// </summary>
        private void ProcessThrottlingList3s(ref PowerContext context)
        {
            var countList3 = context.ThrottlingList3.FindAll(x => x == 1);
            context.ThrottlingCount3 = countList3.Count;

            if (context.ThrottlingCount3 >= PowerContext.Settings.RecorderShort &&
                context.BufferCount3s == PowerContext.Settings.RecorderShort)
            {
                var pl1 = context.CpuPL1 - PowerContext.Settings.Decrease;

                if (PowerContext.IsDesktop)
                {
                    // Desktops never go below the stored default PL1; notebooks never go below
                    // NbPL1LowerBoundMaxQ.
                    if (pl1 < PL1DefaultValue.Value)
                    {
                        pl1 = PL1DefaultValue.Value;
                    }
                }
                else
                {
                    var nbPL1LowerBound = PowerContext.Settings.NbPL1LowerBoundMaxQ;

                    if (pl1 < nbPL1LowerBound)
                    {
                        pl1 = nbPL1LowerBound;
                    }
                }

                if (IsPerformanceMode)
                {
                    SetPL1(pl1);
                }

                context.BufferCount3s = 0;
            }
        }

        /// <summary>
        ///     If throttling
        /// </summary>
        /// <param name="context"></param>
        private void ProcessThrottlingYes(ref PowerContext context)
        {
            // Status is not reset here; it returns to No only when the 30 s window evaluation says
            // so.
            DebugLog("enter ProcessThrottlingYes()");

            ProcessThrottlingList3s(ref context);
        }

        private void AlgoPowerControlDynamic()
        {
            // A single context is reused across rounds, so sample lists, status and the hit rate
            // carry over.
            var ctx = new PowerContext();

            // SFTDEV-22197
            var interval = PowerContext.Settings.IntervalAlgoShort;
            decimal pl1Value = 0;
            // SFTDEV-22144 & SFTDEV-62628
            var is2Lcd = false;
            // Null means no TGP setting has been sent yet, which forces a SetTGPAsync call on the
            // first performance round and after every exit from performance mode.
            bool? is2LcdTemp = null;
            // Persists across rounds because CheckIfHandledByIrSensor recomputes it only when
            // IrSensorCounter is 0, so its answer holds for a whole IR cycle.
            bool isHandled = false;
            while (IsRunning)
            {
                // Restore to default mode if mode changed
                if (IsModeChange)
                {
                    DebugLog($"IsModeChange = {IsModeChange}");
                    IsModeChange = false;
                    // A mode change resets PL1 to the default before this round's logic runs.
                    SetPL1(PL1DefaultValue.Value);
                }

                if (IsPerformanceMode)
                {
                    // Incremented before use, so the logged round number is the counter plus one.
                    _increaseCounter = (_increaseCounter + 1) % PowerContext.Settings.RecorderLong;

                    DebugLog("");
                    DebugLog($"----- Round ({_increaseCounter + 1}) -----");

                    // 1. Get CPU/GPU information
                    GetSystemData(ref ctx);

                    DebugLog(
                        $"AlgoPowerControlDynamic(), CpuPL1 = {ctx.CpuPL1}, CpuPower = {ctx.CpuPower}, IsThrottling = {ctx.IsThrottling}, GpuUsage = {ctx.GpuUsage}, CpuTemp = {ctx.CpuTemp}");
                    DebugLog($"AlgoPowerControlDynamic(), Status = {ctx.Status}");

                    DebugLog($"CurrentMode = {CurrentMode}");

                    // Assume someone is changing PL1 by intelXTU in real-time since last time...
                    pl1Value = Convert.ToDecimal(ReadDataFromStorage(RegKeyPL1)); // take care of it if it is NULL
                    // A stored value of 0 is treated as nothing stored. On desktops, continue
                    // skips the sleep and the IR counter step at the bottom of the loop.
                    if (pl1Value != 0 && pl1Value != ctx.CpuPL1)
                    {
                        this.LogInfo("PL1 setting was changed externally");
                        if (PowerContext.IsDesktop)
                        {
                            CurrentMode = PerformanceMode.Default;
                            interval = PowerContext.Settings.IntervalAlgoLong;
                            continue;
                        }

                        // Note: This part of code is for 2D control (cTGP part)
                        // set PL1 as the latest value
                        SetPL1(pl1Value);
                    }

                    // SFTDEV-22144 & SFTDEV-62628
                    is2Lcd = ctx.GpuUsage > GpuUsageThreshold;
                    // TGP is sent only when the load state flips. Usage of 85 then 90 makes one
                    // call with true; a later drop to 50 makes one call with false.
                    if (!is2LcdTemp.HasValue || is2LcdTemp.Value != is2Lcd)
                    {
                        is2LcdTemp = is2Lcd;
                        SetTGPAsync(is2Lcd);
                    }

                    // A handled round skips the temperature ring, the throttling windows and the
                    // status dispatch, but still advances the IR counter once and sleeps.
                    if (CheckIfHandledByIrSensor(ref ctx, ref isHandled))
                    {
                        DebugLog("Handled by IR sensor.");
                        IrSensorCounter = (IrSensorCounter + 1) % PowerContext.Settings.IrCycle;
                        Thread.Sleep(interval);
                        continue;
                    }

                    // 2A.
                    UpdateCpuTempList(ref ctx);

                    // 2C. Outside shock within 30s / 2E. Outside shock within 3s & judge CpuThrottling::Yes/No
                    UpdateThrottlingList(ref ctx);

                    // A status matching neither case changes nothing this round.
                    switch (ctx.Status)
                    {
                        case (int) CpuThrottlingStatusType.No:
                            ProcessThrottlingNo(ref ctx);
                            // Restores the short interval after a desktop external change had
                            // switched it to the long one.
                            interval = PowerContext.Settings.IntervalAlgoShort;
                            break;
                        case (int) CpuThrottlingStatusType.Yes:
                            ProcessThrottlingYes(ref ctx);
                            interval = PowerContext.Settings.IntervalAlgoShort;
                            break;
                    }
                }
                else
                {
                    // Leaving performance mode clears the counters, IR baselines and TGP memo, so
                    // the next entry starts fresh.
                    IrSensorCounter = _increaseCounter = 0;
                    _tempCpuForIR = _tempGpuForIR = 0;
                    is2LcdTemp = null;
                }

                // The IR check evaluates only on rounds where this counter is 0, that is, once per
                // IrCycle rounds.
                IrSensorCounter = (IrSensorCounter + 1) % PowerContext.Settings.IrCycle;

                Thread.Sleep(interval);
            }
        }

        private void UpdateCpuTempList(ref PowerContext context)
        {
            // Overwrites the oldest of three readings, so the average in ProcessThrottlingNo
            // covers the last three rounds.
            context.CpuTempList[_indexCpuTemp] = context.CpuTemp;
            _indexCpuTemp = (_indexCpuTemp + 1) % 3;
        }

        private void UpdateThrottlingList(ref PowerContext context)
        {
            // 2B. determine GpuHitRate
            DetermineGpuScenario(ref context);

            // decide if add judge
            if (context.CpuPower <= context.CpuPL1 + PowerContext.Settings.PL1DeltaValue)
            {
                // A throttled sample counts only when power sits within PL1DeltaValue of the
                // limit; high power with the flag set still records 0.
                var count = Convert.ToInt32(context.IsThrottling);

                context.ThrottlingList30.Add(count);
                context.ThrottlingList3.Add(count); // #6393 power flow #2
            }
            else
            {
                context.ThrottlingList30.Add(0);
                context.ThrottlingList3.Add(0); // #6393 power flow #3
            }

            if (context.ThrottlingList30.Count > PowerContext.Settings.RecorderLong)
            {
                context.ThrottlingList30.RemoveAt(0);
            }

            if (context.ThrottlingList3.Count > PowerContext.Settings.RecorderShort) // #6393 power flow #5
            {
                context.ThrottlingList3.RemoveAt(0);
            }

            // BufferCount3s saturates at RecorderShort, and ProcessThrottlingList3s resets it
            // after a drop.
            if (context.BufferCount3s < PowerContext.Settings.RecorderShort)
            {
                context.BufferCount3s++;
            }

            ProcessThrottlingList30s(ref context);

            DebugLog(
                $"UpdateThrottlingList(), ListCount30s = {context.ThrottlingList30.FindAll(x => x == 1).Count}");
            DebugLog(
                $"UpdateThrottlingList(), ListCount3s = {context.ThrottlingList3.FindAll(x => x == 1).Count}");
        }

        /// <summary>
        ///     If handled by IR
        /// </summary>
        /// <param name="context"></param>
        /// <param name="isHandled"></param>
        private bool CheckIfHandledByIrSensor(ref PowerContext context, ref bool isHandled)
        {
            // Off-cycle rounds return the previous isHandled unchanged.
            if (IrSensorCounter == 0)
            {
                isHandled = false;

                const int lowerLevelOffsetBelowCriticalTemperature = 5;
                const int middleLevelOffsetBelowCriticalTemperature = 2;

                // With threshold T, the bands are low T-5 to T-3, middle T-2 to T-1, and high T
                // and above. For example, T = 50 gives 45–47, 48–49 and 50 or more.
                var lowerLevelLowerBound = PowerContext.Settings.IrSensorThreshold -
                                           lowerLevelOffsetBelowCriticalTemperature;
                var middleLevelLowerBound = PowerContext.Settings.IrSensorThreshold -
                                            middleLevelOffsetBelowCriticalTemperature;
                var highLevelLowerBound = PowerContext.Settings.IrSensorThreshold;

                DebugLog($"CheckIfHandledByIrSensor() triggers, IrSensorThreshold = {highLevelLowerBound}");

                // convert to tempIr
                var tempIr = (int) context.IrTemp;

                DebugLog(
                    $"tempIr = {tempIr}, _tempCpuForIR = {_tempCpuForIR}, _tempGpuForIR = {_tempGpuForIR}, current CpuTemp = {context.CpuTemp}, current GpuTemp = {context.GpuTemp}");

                if (tempIr >= lowerLevelLowerBound)
                {
                    // The first warm reading only records the baselines and does not handle the
                    // round.
                    if (_tempCpuForIR == 0 || _tempGpuForIR == 0)
                    {
                        // update temp CPU/GPU
                        _tempCpuForIR = context.CpuTemp;
                        _tempGpuForIR = context.GpuTemp;
                        DebugLog(
                            $"update CPU/GPU temperature, _tempCpuForIR = {_tempCpuForIR}, _tempGpuForIR = {_tempGpuForIR}");
                    }
                    else if (tempIr >= lowerLevelLowerBound &&
                             tempIr <= lowerLevelLowerBound + lowerLevelOffsetBelowCriticalTemperature - 3)
                    {
                        DebugLog("--- In low level");
                        // The low band is handled only while both temperatures hold or rise past
                        // the baseline, which then moves up; a cooling reading lets the normal
                        // algorithm run.
                        if (context.CpuTemp >= _tempCpuForIR && context.GpuTemp >= _tempGpuForIR)
                        {
                            // update temp CPU/GPU
                            _tempCpuForIR = context.CpuTemp;
                            _tempGpuForIR = context.GpuTemp;
                            DebugLog(
                                $"update CPU/GPU temperature, _tempCpuForIR = {_tempCpuForIR}, _tempGpuForIR = {_tempGpuForIR}");
                            isHandled = true;
                        }
                    }
                    else if (tempIr >= middleLevelLowerBound &&
                             tempIr <= middleLevelLowerBound + middleLevelOffsetBelowCriticalTemperature - 1)
                    {
                        DebugLog("--- In middle level");
                        // The middle band holds PL1 where it is and skips the algorithm.
                        isHandled = true;
                    }
                    else if (tempIr >= highLevelLowerBound)
                    {
                        DebugLog("--- In high level");
                        // The high band cuts 5 from the current limit. Reaching the floor also
                        // turns TGP off: 40 with a floor of 35 gives 35 and SetTGPAsync(false).
                        var tempPl1 = context.CpuPL1 - 5;
                        var nbPL1LowerBound = PowerContext.Settings.NbPL1LowerBoundMaxQ;
                        if (tempPl1 <= nbPL1LowerBound)
                        {
                            tempPl1 = nbPL1LowerBound;
                            SetTGPAsync(false);
                        }

                        SetPL1(tempPl1);
                        isHandled = true;
                    }
                }
                else
                {
                    // Below the low band the baselines are cleared, and isHandled stays false from
                    // the reset above.
                    _tempCpuForIR = _tempGpuForIR = 0;
                }
            }

            return isHandled;
        }
    }
}
