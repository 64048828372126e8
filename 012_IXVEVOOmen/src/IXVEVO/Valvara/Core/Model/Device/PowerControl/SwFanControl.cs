/*
 * Turns CPU, GPU and IR temperatures into one fan level and sends it through
 * OmenHsaClient.SetSwFanControlLevel. Each FanControlTuning call refreshes the CPU moving average
 * in the shared PerformanceControlHelper.PowerContext. Every fifth call maps each temperature to a
 * level from the platform fan table, takes the largest, derives a GPU level from it, and sends
 * both only when the level has changed. Per source, a fan table that has a low-trigger list uses
 * the step-based FanTuning; otherwise the band lookup is used. IsIdleMode and SetIdleModeFanSpeed
 * form a separate idle path that shares _lastFanSpeed with tuning, and Reset clears that value.
 */
namespace IXVEVO.Omen.Core.Model.Device.PowerControl
{
    using Common;
    using Common.PowerControl.Struct;
    using IXVEVO.Omen.Core.Model.Device.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using IXVEVO.Omen.Core.Common.Utilities;

    public class SwFanControl
    {
        #region filed

        /// <summary>
        /// Levels are computed on one call in every five. Because the counter starts at 0, calls 1,
        /// 6, 11 and so on compute and send, while the others only update the moving average.
        /// </summary>
        private const int FanControlInterval = 5;

        /// <summary>
        /// Cycles from 0 to 4. It advances only after a call finishes without an exception, so a
        /// computing call that fails is retried on the next call.
        /// </summary>
        private int _fanControlCounter { get; set; }

        /// <summary>
        /// The last level handed to SetSwFanControlLevel, with -1 meaning none has been sent yet.
        /// It holds the maximum over all three sources, and CpuFanTuning and GpuFanTuning also
        /// compare their table entries against it for hysteresis.
        /// </summary>
        private int _lastFanSpeed { get; set; }

        /// <summary>
        /// The shared context, read on every access. It holds the temperatures, the CPU moving
        /// average and the per-source trigger steps that FanTuning updates by reference.
        /// </summary>
        private PowerContext Context => PerformanceControlHelper.PowerContext;

        private OmenHsaClient _valvaraHsaClient { get; set; }

        /// <summary>
        /// GPU level mapping, loaded once in the constructor. When it is null, or when it maps to a
        /// negative value, the GPU level falls back to the CPU level minus 2.
        /// </summary>
        private SwFanControlTable SwFanControlTable { get; set; }
        #endregion

        #region constructor

        public SwFanControl()
        {
            // Starts at -1 so the first computed level always differs from it and is sent.
            _lastFanSpeed = -1;
            _valvaraHsaClient = new OmenHsaClient();
            // Clears the moving average in the shared context before this instance starts feeding
            // it.
            Context.ResetEwmaCpuTemp();
            // Runs the async table load on the thread pool and blocks the constructor until it
            // finishes. An exception from the load comes out of Result wrapped in an
            // AggregateException, and construction fails.
            SwFanControlTable = Task.Run(async () => await PerformanceControlHelper.GetSwFanControlTable().ConfigureAwait(false)).Result;
        }

        #endregion

        #region public

        /// <summary>
        /// Forgets the last sent level, so the next tuning or idle call sends its level even if it
        /// is unchanged. Trigger steps in the shared context are left as they are.
        /// </summary>
        public void Reset()
        {
            _lastFanSpeed = -1;
        }

        /// <summary>
        /// isAutoFan only changes the log text.
        /// </summary>
        public void FanControlTuning(bool isAutoFan = false)
        {
            try
            {
                // Runs on every call, not only on computing calls, so the moving average advances
                // once per call.
                CalculateEWMA();

                if (_fanControlCounter == 0)
                {
                    // Each source picks its method independently. An empty low-trigger list
                    // selects the band lookup with midpoint hysteresis; otherwise FanTuning's step
                    // method is used. Only the CPU uses the moving-average temperature; GPU and IR
                    // use their raw readings.
                    var cpuFanSpeed = PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Temperature_Low_List.Count == 0 
                        ? CpuFanTuning()
                        : FanTuning(ref Context.CpuTriggerStep, Context.EWMA_CPU_Temp, 
                                PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Temperature_List,
                                PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Temperature_Low_List,
                                PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Fan_Speed_List);

                    var gpuFanSpeed = PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Temperature_Low_List.Count == 0 
                        ? GpuFanTuning()
                        : FanTuning(ref Context.GpuTriggerStep, Context.GpuTemp,
                                PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Temperature_List,
                                PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Temperature_Low_List,
                                PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Fan_Speed_List);

                    var irFanSpeed = PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Temperature_Low_List.Count == 0 
                        ? IrFanTuning()
                        : FanTuning(ref Context.IrTriggerStep, Context.IrTemp,
                                PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Temperature_List,
                                PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Temperature_Low_List,
                                PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Fan_Speed_List);

                    FanSpeedEventSource.Debug(
                        $"lastFanSpeed: {_lastFanSpeed}");

                    FanSpeedEventSource.Debug(
                        $"===== Fan Control: EWMA_CPU_Temp : { Convert.ToInt32(Context.EWMA_CPU_Temp) } °C, GpuTemp: { Context.GpuTemp } °C, IrTemp: { Context.IrTemp } °C =====");
                    FanSpeedEventSource.Debug(
                        $"===== Fan Control: Calculated fan result: CPU: { cpuFanSpeed } RPM, GPU: { gpuFanSpeed } RPM, IR: { irFanSpeed } RPM =====");

                    // The largest of the three levels wins; for example, CPU 30, GPU 45 and IR 20
                    // give 45.
                    int maxFanSpeed = cpuFanSpeed > gpuFanSpeed ? (cpuFanSpeed > irFanSpeed ? cpuFanSpeed : irFanSpeed) : (gpuFanSpeed > irFanSpeed ? gpuFanSpeed : irFanSpeed);

                    // Nothing is sent while the level stays the same, so a send happens only on a
                    // change or after Reset.
                    if (maxFanSpeed != _lastFanSpeed)
                    {
                        var tempCpuFanSpeed = maxFanSpeed;
                        // By default the GPU level is two below the CPU level, so a CPU level of
                        // 45 gives 43 unless the mapping table returns a non-negative value. A
                        // level of 1 gives -1, which is clamped to 0 below.
                        var tempGpuFanSpeed = tempCpuFanSpeed - 2;

                        if (SwFanControlTable != null)
                        {
                            var mappingGpuFanSpeed = SwFanControlTable.GetGpuFan(tempCpuFanSpeed);

                            if (mappingGpuFanSpeed >= 0)
                            {
                                tempGpuFanSpeed = mappingGpuFanSpeed;
                            }
                        }

                        if (tempGpuFanSpeed < 0)
                        {
                            tempGpuFanSpeed = 0;
                        }

                        FanSpeedEventSource.Debug($"FanControlTuning(), {(isAutoFan ? "AutoFan" : "ManualCustomFanCurve")} case, cpuFanSpeed = {tempCpuFanSpeed}, gpuFanSpeed = {tempGpuFanSpeed}");

                        // The send is fire-and-forget. _lastFanSpeed is updated at once, before
                        // the send completes, and an exception thrown inside the task is not
                        // caught by this method's catch.
                        _ = Task.Run(async () => await _valvaraHsaClient.SetSwFanControlLevel(tempCpuFanSpeed, tempGpuFanSpeed));
                        _lastFanSpeed = maxFanSpeed;
                    }
                }

                _fanControlCounter = (_fanControlCounter + 1) % FanControlInterval;
            }
            catch (Exception ex)
            {
                FanSpeedEventSource.Log.Error("FanControlTuning() Error: " + ex.Message);
            }
        }
       
        /// <summary>
        /// Calculate the CPU, GPU, relative IR EMA (exponential moving average) temp using in Fan Control algorithm
        /// </summary>
        public void CalculateEWMA()
        {
            Context.CalculateEWMA(PerformanceControlHelper.PlatformSettings.Lamda_Increase, 
                 PerformanceControlHelper.PlatformSettings.Lamda_Decrease);
        }

        public void CalculateEWMAIdleMode()
        {
            Context.CalculateEWMAIdleMode();
        }

        public bool IsIdleMode()
        {
            // Each check reads index 1, the second threshold of its list, so every temperature
            // list needs at least two entries or this throws; there is no catch here. Idle means
            // all three sources are below their second threshold.
            bool isCpuTempLow = Context.EWMA_CPU_Temp < PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Temperature_List[1];
            bool isGpuTempLow = Context.GpuTemp < (PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Temperature_List[1]);
            bool isIrTempLow = Context.IrTemp < (PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Temperature_List[1]);

            DebugLog($"IsIdleMode(), EWMA_CPU_Temp = {Context.EWMA_CPU_Temp}, GpuTemp = {Context.GpuTemp}, IrTemp = {Context.IrTemp}");

            return isCpuTempLow & isGpuTempLow && isIrTempLow;
        }

        public void SetIdleModeFanSpeed()
        {           
            // The idle level is the first CPU fan-table entry. The GPU level goes through the same
            // minus-2 default, mapping and clamp as in FanControlTuning.
            int tempCpuFanSpeed = PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Fan_Speed_List[0];
            int tempGpuFanSpeed = tempCpuFanSpeed - 2;
            // The null-conditional call yields null when no table was loaded, which keeps the
            // minus-2 default.
            var mappingGpuFanSpeed = this.SwFanControlTable?.GetGpuFan(tempCpuFanSpeed);

            if (mappingGpuFanSpeed != null && mappingGpuFanSpeed >= 0)
            {
                tempGpuFanSpeed = (int)mappingGpuFanSpeed;
            }

            if (tempGpuFanSpeed < 0)
            {
                tempGpuFanSpeed = 0;
            }

            // Only the CPU level is compared, which matches how _lastFanSpeed is stored here.
            if (tempCpuFanSpeed != _lastFanSpeed)
            {
                FanSpeedEventSource.Debug($"SetIdleModeFanSpeed(), IdleMode AutoFan case, cpuFanSpeed = {tempCpuFanSpeed}, gpuFanSpeed = {tempGpuFanSpeed}");

                _ = Task.Run(async () => await _valvaraHsaClient.SetSwFanControlLevel(tempCpuFanSpeed, tempGpuFanSpeed));
                _lastFanSpeed = tempCpuFanSpeed;
            }
        }
        #endregion


        #region private

        /// <summary>
        /// Maps the CPU moving average through parallel threshold and speed lists. A value at or
        /// below the first threshold gives the first speed, at or above the last gives the last,
        /// and inside band i (T[i] &lt;= t &lt; T[i+1]) gives speed i. If the last sent level
        /// equals speed i+1, it stays there until t drops below the integer-divided band midpoint.
        /// Example: thresholds 40, 50, 60 and speeds 20, 30, 40 with t = 55 give 40 if 40 was last
        /// sent, else 30; t = 54 gives 30.
        /// </summary>
        private int CpuFanTuning()
        {
            try
            {
                var EWMA_CPU_Temp = Context.EWMA_CPU_Temp;
                if (EWMA_CPU_Temp <= PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Temperature_List.FirstOrDefault())
                {
                    return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Fan_Speed_List.FirstOrDefault();
                }

                if (EWMA_CPU_Temp >= PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Temperature_List.LastOrDefault())
                {
                    return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Fan_Speed_List.LastOrDefault();
                }

                // The loop bound comes from the speed list while thresholds are read at i+1, so
                // both lists must be the same length. A shorter threshold list throws, and the
                // catch returns the last speed.
                for (var i = 0; i < PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Fan_Speed_List.Count - 1; i++)
                {
                    if (EWMA_CPU_Temp >= PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Temperature_List[i] &&
                        EWMA_CPU_Temp < PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Temperature_List[i + 1])
                    {
                        if (_lastFanSpeed == PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Fan_Speed_List[i + 1])
                        {
                            return EWMA_CPU_Temp < ((PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Temperature_List[i] + PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Temperature_List[i + 1]) / 2)
                                ? PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Fan_Speed_List[i]
                                : PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Fan_Speed_List[i + 1];
                        }
                        else
                        {
                            return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Fan_Speed_List[i];
                        }
                    }
                }
                
                // Reached only when no band matched, for example when the thresholds are not
                // ascending.
                return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Fan_Speed_List.FirstOrDefault();
            }
            catch (Exception ex)
            {
                FanSpeedEventSource.Log.Error("CpuFanTuning() Error: " + ex.Message);
                // On any error the last table speed is returned.
                return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_CPU_Fan_Speed_List.LastOrDefault();
            }
        }

        /// <summary>
        /// Same band lookup and midpoint hysteresis as CpuFanTuning, applied to the raw GPU
        /// temperature and the GPU lists.
        /// </summary>
        private int GpuFanTuning()
        {
            try
            {
                var GpuTemp = Context.GpuTemp;
                if (GpuTemp <= PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Temperature_List.FirstOrDefault())
                {
                    return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Fan_Speed_List.FirstOrDefault();
                }

                if (GpuTemp >= PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Temperature_List.LastOrDefault())
                {
                    return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Fan_Speed_List.LastOrDefault();
                }

                for (var i = 0; i < PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Fan_Speed_List.Count - 1; i++)
                {
                    if (GpuTemp >= PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Temperature_List[i] &&
                        GpuTemp < PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Temperature_List[i + 1])
                    {
                        if (_lastFanSpeed == PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Fan_Speed_List[i + 1])
                        {
                            return GpuTemp < ((PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Temperature_List[i] + PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Temperature_List[i + 1]) / 2)
                                ? PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Fan_Speed_List[i]
                                : PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Fan_Speed_List[i + 1];
                        }
                        else
                        {
                            return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Fan_Speed_List[i];
                        }
                    }
                }

                return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Fan_Speed_List.FirstOrDefault();
            }
            catch (Exception ex)
            {
                FanSpeedEventSource.Log.Error("GpuFanTuning() Error: " + ex.Message);
                return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_GPU_Fan_Speed_List.LastOrDefault();
            }
        }

        /// <summary>
        /// Same band lookup applied to the IR temperature, but without hysteresis: inside a band it
        /// always returns the lower speed of that band.
        /// </summary>
        private int IrFanTuning()
        {
            try
            {
                var IrTemp = Context.IrTemp;
                if (IrTemp <= PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Temperature_List.FirstOrDefault())
                {
                    return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Fan_Speed_List.FirstOrDefault();
                }

                if (IrTemp >= PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Temperature_List.LastOrDefault())
                {
                    return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Fan_Speed_List.LastOrDefault();
                }

                for (var i = 0; i < PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Fan_Speed_List.Count - 1; i++)
                {
                    if (IrTemp >= PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Temperature_List[i] &&
                        IrTemp < PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Temperature_List[i + 1])
                    {
                        return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Fan_Speed_List[i];
                    }
                }

                return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Fan_Speed_List.FirstOrDefault();
            }
            catch (Exception ex)
            {
                FanSpeedEventSource.Log.Error("IrFanTuning() Error: " + ex.Message);
                return PerformanceControlHelper.PlatformSettings.FanTable.Fan_Table_IR_Fan_Speed_List.LastOrDefault();
            }
        }

        /// <summary>
        /// Step-based hysteresis, where step indexes all three lists, so they must have equal
        /// length. Above step 0 it moves down one step when temperature &lt;= lowTriggerList[step];
        /// below the top step it moves up one when temperature &gt;= highTriggerList[step]. It
        /// moves at most one step per call. Example: speeds 20, 30, 40, high 50, 60, 70 and low 0,
        /// 45, 55 at step 1: 61 moves to step 2 (40), 56 stays there, and 54 returns to step 1.
        /// </summary>
        private int FanTuning(ref int step, double temperature, List<int> highTriggerList, List<int> lowTriggerList, List<int> fanSpeedList)
        {
            try
            {
                var maxStepIndex = fanSpeedList.Count - 1;

                // A step of -1 means none has been chosen yet, so the starting step comes from the
                // high triggers alone. A temperature in [high[i], high[i+1]) starts at step i+1;
                // for example, 55 with high triggers 50, 60, 70 starts at step 1.
                if (step == -1)
                {
                    if (temperature < highTriggerList.FirstOrDefault())
                    {
                        step = 0;
                        return fanSpeedList.FirstOrDefault();
                    }

                    if (temperature >= highTriggerList.LastOrDefault())
                    {
                        step = maxStepIndex;
                        return fanSpeedList.LastOrDefault();
                    }

                    for (var i = 0; i < fanSpeedList.Count - 1; i++)
                    {
                        if (temperature >= highTriggerList[i] && temperature < highTriggerList[i + 1])
                        {
                            step = i + 1;
                            return fanSpeedList[step];
                        }
                    }

                    // Fallback when no band matches, such as when the triggers are not ascending.
                    step = 0;
                    return fanSpeedList.FirstOrDefault();
                }

                // From here on, step is the persisted position kept in the shared context through
                // the ref parameter.
                var highTrigger = highTriggerList[step];
                var lowTrigger = lowTriggerList[step];

                // The down move is tested before the up move, and step 0 never goes lower.
                if (step != 0 && temperature <= lowTrigger)
                {
                    step = step - 1;
                    return fanSpeedList[step];
                }

                if (step != maxStepIndex && temperature >= highTrigger)
                {
                    step = step + 1;
                    return fanSpeedList[step];
                }

                return fanSpeedList[step];
            }
            catch (Exception ex)
            {
                FanSpeedEventSource.Log.Error("FanTuning(): " + ex.Message);
                // On error the last speed is returned and the step is not reset.
                return fanSpeedList.LastOrDefault();
            }
        }
        #endregion

        #region debug    
        private void DebugLog(string message)
        {
        }

        #endregion
    }
}
