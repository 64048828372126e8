/*
 * Extends the manual reverse-fan flow with an automatic trigger. It builds five checks (CPU, GPU
 * and IR temperature, power adapter and idle time) and keeps typed references to them. Callers can
 * then run the temperature checks with live readings and run the adapter and idle checks on their
 * own. Once enough time has passed since the last recorded run, VerifyTimeDiff calls
 * PrepareForReverse, which starts monitoring and moves Status to CheckingCriteria.
 */
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Background.PerformanceControl.CleanCreek
{
    public class AutoCleanCreek : ManualCleanCreek
    {
        const int FREQUENCY = 14400000; //4hrs
        private CpuTempCriterion _cpuTempCriterion;
        private GpuTempCriterion _gpuTempCriterion;
        private IrTempCriterion _irTempCriterion;
        private PowerAdapterCriterion _powerAdapterCriterion;
        private IdleTimeCriterion _idleTimeCriterion;

        public AutoCleanCreek(int cpuTempThreshold, int gpuTempThreshold, int irTempThreshold, int idleTimeThreshold)
        {
            SetCriteria(cpuTempThreshold, gpuTempThreshold, irTempThreshold, idleTimeThreshold);
        }

        private void SetCriteria(int cpuTempThreshold, int gpuTempThreshold, int irTempThreshold, int idleTimeThreshold)
        {
            _cpuTempCriterion = new CpuTempCriterion("AutoCleanCreek", cpuTempThreshold);
            _gpuTempCriterion = new GpuTempCriterion("AutoCleanCreek", gpuTempThreshold);
            _irTempCriterion = new IrTempCriterion("AutoCleanCreek", irTempThreshold);
            _powerAdapterCriterion = new PowerAdapterCriterion();
            _idleTimeCriterion = new IdleTimeCriterion(idleTimeThreshold);

            Criteria = new List<ICriterion>();
            Criteria.Add(_cpuTempCriterion);
            Criteria.Add(_gpuTempCriterion);
            Criteria.Add(_irTempCriterion);
            Criteria.Add(_powerAdapterCriterion);
            Criteria.Add(_idleTimeCriterion);
        }

        public override void StopReverse(bool isDone)
        {
            // Unlike the base version, this stamps the last-run time whether or not isDone is
            // true, so an aborted run also restarts the four-hour wait.
            Criteria.ForEach(x => x.StopMonitor()); 
            Status = CleanCreekStatus.ReverseFanReady;
            PerformanceControlGlobalSettings.LastCleanCreekTime = DateTime.Now;
        }

        public bool RunTempCriteria(double cpuTemp, double gpuTemp, int irTemp)
        {
            // Readings are rounded before comparison, so 85.4 becomes 85 and passes a threshold of
            // 85, because only values above it fail. A rounded reading of 0 makes the check fall
            // back to its monitored value.
            return _cpuTempCriterion.Run((int)Math.Round(cpuTemp)) == CleanCreekCriterion.OK
                &&_gpuTempCriterion.Run((int)Math.Round(gpuTemp)) == CleanCreekCriterion.OK
                && _irTempCriterion.Run(irTemp) == CleanCreekCriterion.OK;
        }

        public bool RunOtherCriteria()
        {
            return _powerAdapterCriterion.Run() == CleanCreekCriterion.OK
                && _idleTimeCriterion.Run() == CleanCreekCriterion.OK;
        }

        public void VerifyTimeDiff()
        {
            var timeDiff = (DateTime.Now - PerformanceControlGlobalSettings.LastCleanCreekTime);
            // Example: a last run three hours ago gives 14400000 - 10800000 > 0, so nothing
            // happens. At four hours or more the difference is zero or negative and monitoring
            // starts.
            if (FREQUENCY - timeDiff.TotalMilliseconds <= 0)
            {
                PrepareForReverse();
            }
        }
    }
}
