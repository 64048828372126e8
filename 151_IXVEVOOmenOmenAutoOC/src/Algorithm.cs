/*
 * Base class for the automatic tuning algorithms, holding the stop check, a CPU stress run, a
 * benchmark run and JSON output of profiles that subclasses build on. The stress and benchmark
 * runs both start IntelXTUHelper.GenOutputMetrics on a background thread and then poll every
 * DelayShort ms. On each poll they call CheckIfStopOC, so a user cancel or unplugged AC ends the
 * wait early. They share static IntelXTUHelper state (IsBenchmarkComplete, BechmarkTimeout,
 * BenchmarkScore) with that metrics thread, and each run clears IsBenchmarkComplete on exit so the
 * next run starts from false. Subclasses do their work by overriding Run.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.CommonData;
using System.Threading;

namespace IXVEVO.Omen.OmenAutoOC
{
    public class Algorithm
    {
        /// <summary>
        /// Sticky stop flag: once set by a cancel it is never cleared, so every later CheckIfStopOC
        /// call returns true.
        /// </summary>
        private bool IsOCStopped = false;
        protected const int ScaleBack = 3;
        /// <summary>
        /// Poll interval in milliseconds for every wait loop here and in subclasses.
        /// </summary>
        protected const int DelayShort = 500;
        /// <summary>
        /// Pause in milliseconds before the metrics thread is started, and after a setting is
        /// applied.
        /// </summary>
        protected const int DelayApply = 3000;

        protected OcObject OcObject;
        protected AutoOcSettings AutoOcSettings;

        public Algorithm(OcObject ocObject, AutoOcSettings autoOcSettings)
        {
            this.OcObject = ocObject;
            this.AutoOcSettings = autoOcSettings;
        }

        /// <summary>
        /// Returns true when tuning must stop. While AC is unplugged it blocks, polling every
        /// DelayShort ms until power returns or the user cancels. Only the first call that sees the
        /// stop restores the XTU defaults; a failure there is logged, not thrown.
        /// </summary>
        protected bool CheckIfStopOC()
        {
            // Already stopped: later calls only clear the stored args and skip the restore.
            if (IsOCStopped)
            {
                AutoOcSettings.DeleteArgs();
                return true;
            }

            if (!Utility.IsACPluggedIn())
            {
                this.LogInfo("AC is unplugged");
                UIHelper.NotifyACState(false);

                while (true)
                {
                    Thread.Sleep(DelayShort);
                    if (Utility.IsACPluggedIn())
                    {
                        UIHelper.NotifyACState(true);
                        break;
                    }
                    if (UIHelper.IsCancel)
                    {
                        break;
                    }
                }
            }

            // Checked after the AC wait, so cancelling during that wait also stops the run.
            if (UIHelper.IsCancel)
            {
                this.LogInfo("User canceled");
                IsOCStopped = true;
            }

            if (IsOCStopped)
            {
                AutoOcSettings.DeleteArgs();
                try
                {
                    IntelXTUHelper.RestoreDefault();
                }
                catch (Exception e)
                {
                    this.LogError("IntelXTUHelper.RestoreDefault() error " + e.Message);
                }
            }

            return IsOCStopped;
        }

        /// <summary>
        /// Burns all logical cores through CPUStress while the metrics thread runs. It returns when
        /// the stress ends or CheckIfStopOC reports a stop.
        /// </summary>
        protected void StressCPU()
        {
            this.LogInfo("enter StressCPU()");
            decimal coreCount = IntelXtuSdkWrapper.GetLogicalCpuCoreCount();
            CPUStress obj = new CPUStress();


            Thread interruptCheck = new Thread(new ThreadStart(IXVEVO.Omen.OmenAutoOC.IntelXTUHelper.GenOutputMetrics));
            interruptCheck.IsBackground = true;
            Thread.Sleep(DelayApply);
            interruptCheck.Start();

            obj.CPUBurningStart(coreCount, 60000);

            // Wait to starting a CPU burn
            this.LogInfo("wait for the completion of CPU stress function");

            while (obj.isItrunning())
            {
                if (CheckIfStopOC())
                {
                    break;
                }

                Thread.Sleep(DelayShort);
            }
            // Stress is stopped and the metrics thread ended on both the normal and the cancelled
            // path.
            obj.CPUStressExit();
            interruptCheck.Abort();

            // Reset for the next Run of benchmark
            IXVEVO.Omen.OmenAutoOC.IntelXTUHelper.IsBenchmarkComplete = false;
            this.LogInfo("leave StressCPU()");
        }

        /// <summary>
        /// Runs one XTU benchmark and reports through isTimeout whether the completion flag was
        /// never set. That is also true when the loop left because of a cancel.
        /// </summary>
        protected void RunBenchmark(out bool isTimeout)
        {
            this.LogInfo("enter RunBenchmark()");
            Thread interruptCheck = new Thread(new ThreadStart(IXVEVO.Omen.OmenAutoOC.IntelXTUHelper.GenOutputMetrics));
            interruptCheck.IsBackground = true;
            Thread.Sleep(DelayApply);
            interruptCheck.Start();

            // A benchmark still running from before is stopped so the new run starts fresh.
            if (IntelXTUHelper.BenchLib.IsBenchmarkRunning())
            {
                this.LogInfo("StopBenchmarkRun()");
                IntelXTUHelper.BenchLib.StopBenchmarkRun(true);
            }

            IntelXTUHelper.BechmarkTimeout = 0;

            this.LogInfo("StartBenchmarkRun()");
            IntelXTUHelper.BenchLib.StartBenchmarkRun();
            this.LogInfo("wait for the completion of benchmark");
            while (!IntelXTUHelper.IsBenchmarkComplete)
            {
                if (CheckIfStopOC())
                {
                    break;
                }

                lock (IntelXTUHelper.LockBenchmark)
                {
                    // This loop increments the counter under LockBenchmark. The break comes once
                    // the value before increment exceeds 60, about 62 polls of 500 ms, roughly
                    // half a minute.
                    if (IntelXTUHelper.BechmarkTimeout++ > 60)
                    {
                        break;
                    }
                }

                Thread.Sleep(DelayShort);
            }

            isTimeout = !IntelXTUHelper.IsBenchmarkComplete;
            if (isTimeout)
            {
                this.LogInfo("Benchmark timeout! Try to stop the task.");
                IntelXTUHelper.BenchLib.StopBenchmarkRun(true);
            }
            interruptCheck.Abort();

            // Reset for the next StartBenchmarkRun()
            IntelXTUHelper.IsBenchmarkComplete = false;

            // OcObject keeps only the best score seen, so a lower or timed-out result leaves it
            // unchanged.
            if (IntelXTUHelper.BenchmarkScore > OcObject.BenchmarkScore)
            {
                this.LogInfo("Get better benchmarkScore!");
                OcObject.BenchmarkScore = IntelXTUHelper.BenchmarkScore;
            }
            this.LogInfo($"BenchmarkScore = {IntelXTUHelper.BenchmarkScore}");

            this.LogInfo("leave RunBenchmark()");
        }

        /// <summary>
        /// Serializes the given OC profiles to indented JSON, leaving out default and null values.
        /// </summary>
        /// <param name="tmpInfo"></param>
        /// <returns></returns>
        protected string SetOCProfileToJSON(List<OcProfile> tmpInfo)
        {
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings
            {
                Converters = { new ByteArrayConvertor(",") },
                Formatting = Formatting.Indented,
                DefaultValueHandling = DefaultValueHandling.Ignore,
                NullValueHandling = NullValueHandling.Ignore
            };

            return JsonConvert.SerializeObject(tmpInfo, jsonSettings);
        }

        /// <summary>
        /// Hook with an empty default; subclasses may override it.
        /// </summary>
        protected virtual void ProcessStateOfCompletion(TuningObject cpuAcores, TuningObject cacheCores) { }


        public void DebugLog(string message)
        {
        }

        /// <summary>
        /// Entry point for the tuning process; the base does nothing.
        /// </summary>
        public virtual void Run(StateMachine stateMachine) { }

        /// <summary>
        /// Base returns null, meaning no dynamic adjustment thread.
        /// </summary>
        public virtual Thread GetDynamicAdjustmentThread()
        {
            return null;
        }
    }
}
