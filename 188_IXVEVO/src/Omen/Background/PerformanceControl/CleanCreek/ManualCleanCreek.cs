/*
 * Drives a reverse-fan run through three states. PrepareForReverse starts every check's monitoring
 * and enters CheckingCriteria. StartReverse records the start time and duration and enters
 * ReverseFanInProgress, and StopReverse stops monitoring and returns to ReverseFanReady. The
 * manual check set covers CPU, GPU and IR temperatures plus the power adapter, without idle time,
 * and VerifyCriteria and IsReverseDone let a caller poll readiness and progress between steps.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Background.PerformanceControl.CleanCreek
{
    public class ManualCleanCreek
    {
        public List<ICriterion> Criteria { get; protected set; }
        public CleanCreekStatus Status
        {
            get => _status;
            protected set
            {
                // Logging only on a real change keeps repeated assignments of the same state out
                // of the log.
                if (_status != value)
                {
                    this.LogInfo($"Status is changed from {_status} to {value}", nameof(Status));
                }
                _status = value;
            }
        }
        private CleanCreekStatus _status = CleanCreekStatus.ReverseFanReady;
        private int _duration;
        private DateTime _startReverseTime;

        public ManualCleanCreek()
        {
        }

        public ManualCleanCreek(int cpuTempThreshold, int gpuTempThreshold, int irTempThreshold) : this()
        {
            SetCriteria(cpuTempThreshold, gpuTempThreshold, irTempThreshold);
        }

        private void SetCriteria(int cpuTempThreshold, int gpuTempThreshold, int irTempThreshold)
        {
            Criteria = new List<ICriterion>();
            Criteria.Add(new CpuTempCriterion("ManualCleanCreek", cpuTempThreshold));
            Criteria.Add(new GpuTempCriterion("ManualCleanCreek", gpuTempThreshold));
            Criteria.Add(new IrTempCriterion("ManualCleanCreek", irTempThreshold));
            Criteria.Add(new PowerAdapterCriterion());
        }

        public CleanCreekCriterion VerifyCriteria()
        {
            // Checks run in list order and the first failure is returned, so with CPU and GPU both
            // too hot only the CPU error is reported. An empty list yields OK. A null list
            // (parameterless constructor with nothing setting Criteria) throws.
            foreach (ICriterion crit in Criteria)
            {
                var result = crit.Run();
                if (result != CleanCreekCriterion.OK)
                {
                    return result;
                }
            }
            return CleanCreekCriterion.OK;
        }

        public void PrepareForReverse()
        {
            Criteria.ForEach(x => x.StartMonitor());
            Status = CleanCreekStatus.CheckingCriteria;
        }

        public void StartReverse(int duration)
        {
            this._duration = duration;
            _startReverseTime = DateTime.Now;
            Status = CleanCreekStatus.ReverseFanInProgress;
        }

        public virtual void StopReverse(bool isDone)
        {
            Criteria.ForEach(x => x.StopMonitor());
            Status = CleanCreekStatus.ReverseFanReady;
            // Only a completed run records the last-run time.
            if (isDone)
            {
                PerformanceControlGlobalSettings.LastCleanCreekTime = DateTime.Now;
            }
        }

        public bool IsReverseDone(ref double progress)
        {
            var timeDiff = (DateTime.Now - _startReverseTime);
            // Example: a duration of 60000 with 30000 ms elapsed gives 50. Progress is clamped to
            // 0 to 100, while the return value compares raw elapsed time with the duration.
            progress = (timeDiff.TotalMilliseconds * 100.0) / _duration;
            progress = progress < 0 ? 0 : progress;
            progress = progress > 100 ? 100 : progress;
            return (timeDiff.TotalMilliseconds >= _duration);
        }
    }
}
