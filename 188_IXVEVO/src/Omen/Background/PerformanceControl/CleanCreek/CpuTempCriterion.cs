/*
 * Checks whether the CPU temperature stays at or below a threshold. StartMonitor registers a
 * callback under a per-pipe, per-session id, and each CPU_SIMPLE message is parsed from JSON and
 * its integer temperature cached. Run compares either a passed value or, when given 0, that cached
 * reading. StopMonitor unregisters the callback and clears the cache.
 */
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Utilities;
using Newtonsoft.Json;
using System;
using System.Diagnostics;

namespace IXVEVO.Omen.Background.PerformanceControl.CleanCreek
{
    public class CpuTempCriterion : ICriterion, IDisposable
    {
        private readonly string _performanceMonitorId; // Performance monitor pipe id.
        private PerformanceMonitorData_Simple _cpu_Perf_Data;
        private int _cpuTemp;
        private readonly int _threashold;
        public CpuTempCriterion(string pipeName, int threashold)
        {
            // Example: pipe name "AutoCleanCreek" in session 1 yields
            // "AutoCleanCreek.CpuTempCriterion1", which keeps the automatic and manual flows'
            // registrations apart.
            _performanceMonitorId = $"{pipeName}.{nameof(CpuTempCriterion)}{Process.GetCurrentProcess().SessionId}";
            _threashold = threashold;
        }

        public void Dispose()
        {
            StopMonitor();
        }

        public void StartMonitor()
        {
            SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(_performanceMonitorId, ReceiveMsg_PerformanceMonitor);
        }

        public void StopMonitor()
        {
            SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(_performanceMonitorId);
            // Clearing to 0 means a later Run() without an argument compares 0, which passes any
            // threshold of zero or more.
            _cpuTemp = 0;
        }

        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            var perseusRevMsg = (PerseusRevMsg)obj;
            var jsonStr = perseusRevMsg.SendParameter as string;
            // Performance Monitor event callback
            if (perseusRevMsg.FuncType == (int)Core.Common.Enums.PerformanceMonitorRegisterType.CPU_SIMPLE)
            {
                var perfMonitor = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(jsonStr);
                // The parsed data goes into the stored field through the ref helper, and the
                // temperature is then read from that stored copy rather than from the fresh
                // object.
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, perfMonitor);
                _cpuTemp = _cpu_Perf_Data.TemperatureInt;
            }
        }

        public CleanCreekCriterion Run(int value = 0)
        {
            // 0 doubles as "no value supplied", so an explicit reading of 0 is also replaced by
            // the cached one.
            if (value == 0)
            {
                value = _cpuTemp;
            }

            if (value > _threashold)
            {
                return CleanCreekCriterion.ErrorHighCpuTemp;
            }
            return CleanCreekCriterion.OK;
        }
    }
}
