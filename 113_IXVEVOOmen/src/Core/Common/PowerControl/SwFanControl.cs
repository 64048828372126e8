/*
 * Chooses software fan speeds from temperature-to-speed tables and sends them through
 * OmenHsaClient. Every FanControlTuning call updates the smoothed CPU temperature in the shared
 * PowerContext. Only every fifth call looks up CPU, GPU and IR targets and takes the largest. It
 * sends that target when it differs from the last one sent and the shared-memory thermal mode
 * allows it, paired with a GPU fan value from the fetched control table or two below.
 * _lastFanSpeed is shared by every path, so it both suppresses repeat sends and drives the
 * hysteresis in the CPU and GPU lookups. IsIdleMode and SetIdleModeFanSpeed form a separate path
 * that pins the first CPU table speed.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.SharedMemory;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.PowerControl
{
    public class SwFanControl
    {
        /// <summary>
        /// Speeds are recomputed only when the counter is 0, so a fresh instance tunes on calls 1,
        /// 6, 11 and so on.
        /// </summary>
        private const int FanControlInterval = 5;

        private int _fanControlCounter { get; set; }
        /// <summary>
        /// Last CPU fan value sent. The constructor and Reset set it to -1, so the next computed
        /// value is sent unless it is also -1.
        /// </summary>
        private int _lastFanSpeed { get; set; }

        private PowerContext Context { get; set; }

        private OmenHsaClient _omenHsaClient { get; set; }
        private SwFanControlTable SwFanControlTable { get; set; }

        /// <summary>
        /// Blocks until the control table is fetched; a failure there surfaces from the constructor
        /// as an AggregateException through Result, and a null table is tolerated later.
        /// </summary>
        public SwFanControl(PowerContext context)
        {
            _lastFanSpeed = -1;
            _omenHsaClient = new OmenHsaClient();
            Context = context;
            context.ResetEwmaCpuTemp();
            SwFanControlTable = Task.Run(async () => await _omenHsaClient.GetSwFanControlTable().ConfigureAwait(false)).Result;
        }

        /// <summary>
        /// Leaves the cycle counter alone; it only forces the next tuning or idle call to send even
        /// if the value is unchanged.
        /// </summary>
        public void Reset()
        {
            _lastFanSpeed = -1;
        }

        public void FanControlTuning(bool isReset)
        {
            try
            {
                // Reinitialises the average before this call's smoothing step, so the step starts
                // from the reset value.
                if (isReset)
                {
                    Context.ResetEwmaCpuTemp();
                    DebugLog($"reset the EWMA_CPU_Temp with {Context.EWMA_CPU_Temp} °C");
                }

                // Runs on every call, not just every fifth, so the average follows each
                // temperature sample.
                CalculateEWMA();

                if (_fanControlCounter == 0)
                {
                    int targetCpuFanSpeed = CpuFanTuning();
                    int targetGpuFanSpeed = GpuFanTuning();
                    int targetIrFanSpeed = IrFanTuning();
                    DebugLog($"lastFanSpeed: {_lastFanSpeed}");
                    DebugLog($"===== Fan Control: EWMA_CPU_Temp : {Convert.ToInt32(Context.EWMA_CPU_Temp)} °C, GpuTemp: {Context.GpuTemp} °C, IrTemp: {Context.IrTemp} °C =====");
                    DebugLog($"===== Fan Control: Calculated fan result: CPU: {targetCpuFanSpeed} RPM, GPU: {targetGpuFanSpeed} RPM, IR: {targetIrFanSpeed} RPM =====");

                    // Takes the largest of the three targets, e.g. CPU 30, GPU 35, IR 20 gives 35.
                    int targetFanSpeed = targetCpuFanSpeed > targetGpuFanSpeed ? targetCpuFanSpeed : targetGpuFanSpeed;
                    targetFanSpeed = targetFanSpeed > targetIrFanSpeed ? targetFanSpeed : targetIrFanSpeed;

                    if (targetFanSpeed != _lastFanSpeed)
                    {
                        var sharedMemoryData = DynamicPowerStorage.ReadData();
                        if (sharedMemoryData != null)
                        {
                            // Sends only in Auto mode, or in Manual mode with the custom fan curve
                            // flag set. Otherwise _lastFanSpeed is left unchanged and the send is
                            // retried next cycle.
                            if ((sharedMemoryData.Mode == ThermalControl.Auto) || ((sharedMemoryData.Mode == ThermalControl.Manual) && sharedMemoryData.CustomFanCurve.IsEanble))
                            {
                                DebugLog($"SetSwFanControlLevel(), targetFanSpeed = {targetFanSpeed}");
                                int cpufanSpeed = targetFanSpeed;
                                // Default GPU value is two below the CPU value, e.g. 40 gives 38,
                                // unless the table supplies a non-negative entry.
                                int gpuFanSpeed = cpufanSpeed - 2;
                                if (SwFanControlTable != null)
                                {
                                    int tableGpuFan = SwFanControlTable.GetGpuFan(cpufanSpeed);
                                    if (tableGpuFan >= 0)
                                    {
                                        gpuFanSpeed = tableGpuFan;
                                    }
                                }
                                // Clamps low CPU values, e.g. 1 gives -1, which becomes 0.
                                if (gpuFanSpeed < 0)
                                {
                                    gpuFanSpeed = 0;
                                }

                                // Not awaited, so a failed send is not caught here and
                                // _lastFanSpeed is still updated.
                                Task.Run(async () => await _omenHsaClient.SetSwFanControlLevel(cpufanSpeed, gpuFanSpeed));
                                _lastFanSpeed = targetFanSpeed;
                            }
                        }
                    }
                }

                // An exception earlier in the method skips this line, so the counter stays at 0
                // and the next call tunes again.
                _fanControlCounter = (_fanControlCounter + 1) % FanControlInterval;
            }
            catch (Exception ex)
            {
                this.LogError("FanControlTuning() Error: " + ex.Message);
            }
        }

        public void CalculateEWMA()
        {
            // Passes separate rates for a rising and a falling temperature to the smoothing in
            // PowerContext.
            Context.CalculateEWMA(PowerContext.Settings.Lamda_Increase, PowerContext.Settings.Lamda_Decrease);
        }

        public void CalculateEWMAIdleMode()
        {
            Context.CalculateEWMAIdleMode();
        }

        /// <summary>
        /// Idle means all three temperatures are below the second entry of their lists, so each
        /// list needs at least two entries; CPU uses the smoothed value.
        /// </summary>
        public bool IsIdleMode()
        {
            bool cpuRes = (Context.EWMA_CPU_Temp < PowerContext.Settings.FanTable.Fan_Table_CPU_Temperature_List[1]);
            bool gpuRes = (Context.GpuTemp < PowerContext.Settings.FanTable.Fan_Table_GPU_Temperature_List[1]);
            bool irRes = (Context.IrTemp < PowerContext.Settings.FanTable.Fan_Table_IR_Temperature_List[1]);
            DebugLog($"IsIdleMode(), EWMA_CPU_Temp = {Context.EWMA_CPU_Temp}, Context.GpuTemp = {Context.GpuTemp}, Context.IrTemp = {Context.IrTemp}");
            return cpuRes && gpuRes && irRes;
        }

        /// <summary>
        /// Uses the first CPU table speed and the same GPU derivation as tuning. The table lookup
        /// is null-safe, and the send happens only when the value differs from the last one sent.
        /// </summary>
        public void SetIdleModeFanSpeed()
        {
            int cpufanSpeed = PowerContext.Settings.FanTable.Fan_Table_CPU_Fan_Speed_List[0];
            int gpuFanSpeed = cpufanSpeed - 2;
            int? tableGpuFan = SwFanControlTable?.GetGpuFan(cpufanSpeed);
            if (tableGpuFan.HasValue && tableGpuFan.Value >= 0)
            {
                gpuFanSpeed = tableGpuFan.Value;
            }

            if (gpuFanSpeed < 0)
            {
                gpuFanSpeed = 0;
            }

            if (cpufanSpeed != _lastFanSpeed)
            {
                DebugLog($"SetIdleModeFanSpeed(), cpuFanSpeed = {cpufanSpeed}, gpuFanSpeed = {gpuFanSpeed}");
                Task.Run(async () => await _omenHsaClient.SetSwFanControlLevel(cpufanSpeed, gpuFanSpeed));
                _lastFanSpeed = cpufanSpeed;
            }
        }

        /// <summary>
        /// Example with temperatures [40,60,80] and speeds [20,30,40] at 65: the interval is
        /// 60..80. If the last value sent was 40, the midpoint is 70, so 65 gives 30 and 75 keeps
        /// 40. Any other last value gives 30. A higher speed is thus held until the temperature
        /// falls below the midpoint.
        /// </summary>
        private int CpuFanTuning()
        {
            try
            {
                // On an empty list FirstOrDefault yields 0, so the bound becomes 0 and the
                // returned speed also 0.
                if (Context.EWMA_CPU_Temp <= PowerContext.Settings.FanTable.Fan_Table_CPU_Temperature_List.FirstOrDefault())
                {
                    return PowerContext.Settings.FanTable.Fan_Table_CPU_Fan_Speed_List.FirstOrDefault();
                }
                else if (Context.EWMA_CPU_Temp >= PowerContext.Settings.FanTable.Fan_Table_CPU_Temperature_List.LastOrDefault())
                {
                    return PowerContext.Settings.FanTable.Fan_Table_CPU_Fan_Speed_List.LastOrDefault();
                }
                else
                {
                    // The bound comes from the speed list but indexes the temperature list at i+1.
                    // A shorter temperature list throws into the catch below.
                    for (int i = 0; i < PowerContext.Settings.FanTable.Fan_Table_CPU_Fan_Speed_List.Count - 1; i++)
                    {
                        if ((Context.EWMA_CPU_Temp >= PowerContext.Settings.FanTable.Fan_Table_CPU_Temperature_List[i]) && (Context.EWMA_CPU_Temp < PowerContext.Settings.FanTable.Fan_Table_CPU_Temperature_List[i + 1]))
                        {
                            // look for transition point
                            if (_lastFanSpeed == PowerContext.Settings.FanTable.Fan_Table_CPU_Fan_Speed_List[i + 1])
                            {
                                // decreasing speed mode
                                return (Context.EWMA_CPU_Temp < ((PowerContext.Settings.FanTable.Fan_Table_CPU_Temperature_List[i] + PowerContext.Settings.FanTable.Fan_Table_CPU_Temperature_List[i + 1]) / 2) ? PowerContext.Settings.FanTable.Fan_Table_CPU_Fan_Speed_List[i] : PowerContext.Settings.FanTable.Fan_Table_CPU_Fan_Speed_List[i + 1]);
                            }
                            else
                            {
                                return PowerContext.Settings.FanTable.Fan_Table_CPU_Fan_Speed_List[i];
                            }
                        }
                    }
                }

                // Reached only when no interval matched, for example with temperatures out of
                // ascending order.
                return PowerContext.Settings.FanTable.Fan_Table_CPU_Fan_Speed_List.FirstOrDefault();
            }
            catch (Exception ex)
            {
                this.LogError("CpuFanTuning() Error: " + ex.Message);
                // On any failure the last speed in the list is returned.
                return PowerContext.Settings.FanTable.Fan_Table_CPU_Fan_Speed_List.LastOrDefault();
            }
        }

        /// <summary>
        /// Same lookup as the CPU one using GpuTemp. _lastFanSpeed holds the overall maximum sent,
        /// so the midpoint hold applies only when that value equals the GPU list's next speed.
        /// </summary>
        private int GpuFanTuning()
        {
            try
            {
                if (Context.GpuTemp <= PowerContext.Settings.FanTable.Fan_Table_GPU_Temperature_List.FirstOrDefault())
                    return PowerContext.Settings.FanTable.Fan_Table_GPU_Fan_Speed_List.FirstOrDefault();
                else if (Context.GpuTemp >= PowerContext.Settings.FanTable.Fan_Table_GPU_Temperature_List.LastOrDefault())
                {
                    return PowerContext.Settings.FanTable.Fan_Table_GPU_Fan_Speed_List.LastOrDefault();
                }
                else
                {
                    for (int i = 0; i < PowerContext.Settings.FanTable.Fan_Table_GPU_Fan_Speed_List.Count - 1; i++)
                    {
                        if ((Context.GpuTemp >= PowerContext.Settings.FanTable.Fan_Table_GPU_Temperature_List[i]) && (Context.GpuTemp < PowerContext.Settings.FanTable.Fan_Table_GPU_Temperature_List[i + 1]))
                        {
                            // look for transition point
                            if (_lastFanSpeed == PowerContext.Settings.FanTable.Fan_Table_GPU_Fan_Speed_List[i + 1])
                            {
                                // decreasing speed mode
                                return (Context.GpuTemp < ((PowerContext.Settings.FanTable.Fan_Table_GPU_Temperature_List[i] + PowerContext.Settings.FanTable.Fan_Table_GPU_Temperature_List[i + 1]) / 2) ? PowerContext.Settings.FanTable.Fan_Table_GPU_Fan_Speed_List[i] : PowerContext.Settings.FanTable.Fan_Table_GPU_Fan_Speed_List[i + 1]);
                            }
                            else
                            {
                                // increasing speed mode
                                return PowerContext.Settings.FanTable.Fan_Table_GPU_Fan_Speed_List[i];
                            }
                        }
                    }
                }

                return PowerContext.Settings.FanTable.Fan_Table_GPU_Fan_Speed_List.FirstOrDefault();
            }
            catch (Exception ex)
            {
                this.LogError("GpuFanTuning() Error: " + ex.Message);
                return PowerContext.Settings.FanTable.Fan_Table_GPU_Fan_Speed_List.LastOrDefault();
            }

        }

        /// <summary>
        /// Same bounds and interval search as the others but without the midpoint hold: inside an
        /// interval it always returns the interval's lower speed.
        /// </summary>
        private int IrFanTuning()
        {
            try
            {
                if (Context.IrTemp <= PowerContext.Settings.FanTable.Fan_Table_IR_Temperature_List.FirstOrDefault())
                {
                    return PowerContext.Settings.FanTable.Fan_Table_IR_Fan_Speed_List.FirstOrDefault();
                }
                else if (Context.IrTemp >= PowerContext.Settings.FanTable.Fan_Table_IR_Temperature_List.LastOrDefault())
                {
                    return PowerContext.Settings.FanTable.Fan_Table_IR_Fan_Speed_List.LastOrDefault();
                }
                else
                {
                    for (int i = 0; i < PowerContext.Settings.FanTable.Fan_Table_IR_Fan_Speed_List.Count - 1; i++)
                    {
                        if ((Context.IrTemp >= PowerContext.Settings.FanTable.Fan_Table_IR_Temperature_List[i]) && (Context.IrTemp < PowerContext.Settings.FanTable.Fan_Table_IR_Temperature_List[i + 1]))
                        {
                            return PowerContext.Settings.FanTable.Fan_Table_IR_Fan_Speed_List[i];
                        }
                    }
                }

                return PowerContext.Settings.FanTable.Fan_Table_IR_Fan_Speed_List.FirstOrDefault();
            }
            catch (Exception ex)
            {
                this.LogError("IrFanTuning() Error: " + ex.Message);
                return PowerContext.Settings.FanTable.Fan_Table_IR_Fan_Speed_List.LastOrDefault();
            }
        }

        /// <summary>
        /// Body is empty, so every DebugLog message in this class is discarded.
        /// </summary>
        private void DebugLog(string message)
        {
        }
    }
}
