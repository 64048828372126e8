using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Threading;

namespace IXVEVO.Omen.OmenAutoOC
{
    /// <summary>
    /// Preset voltage of processors with multiple core options
    /// Method: Based on the profiling results, adjust the cpu core ratio to the lowest value (34X), 
    ///         then turn the cache core ratio by up-ticking, when the cpu max temperature close
    ///         to TjunctionMax, turn the cache core ratio back by 4 steps.  Then turn the cpu core ratio
    ///         back by 3 steps.  Manually run the benchmark score, adjusting cache core ratio back by 1
    ///         step. 
    /// Pros  : System compatibility is the top priority.  No voltage preset is used, the core ratio is adjusted
    ///         only 3 steps up from the lowest value, cache core ratio is much more stable.
    /// Cons  : Benchmark example showed the temperature stayed at the lowest ratio (34X), the performance 
    ///         potential of the HW has not been fully utilized. 
    /// </summary>
    public class AlgorithmV10 : Algorithm
    {
        /// <summary>
        /// Switches the helper into active-core mode before Run builds any table, so every later
        /// profiling and tuning call works on the active-core ratio list.
        /// </summary>
        public AlgorithmV10(OcObject ocObject, AutoOcSettings autoOcSettings) : base(ocObject, autoOcSettings)
        {
            IntelXTUHelper.IsActiveCoreMode = true;
        }

        /// <summary>
        /// The set-up steps run in this order: restore the defaults, build the profiling table,
        /// then the tuning map, then the flow. Each step feeds the next, and TuningAlgorithm reads
        /// TurningObjectList, which the flow step fills. Run executes once per restart, and the
        /// state machine picks which stage runs.
        /// </summary>
        public override void Run(StateMachine stateMachine)
        {
            this.LogInfo("Restore default value before OC tuning");
            IntelXTUHelper.RestoreDefault();

            this.LogInfo("Run EstablishProfilingTable()");
            IntelXTUHelper.EstablishProfilingTable();

            this.LogInfo("Run CreateTunningMap()");
            IntelXTUHelper.CreateTunningMap();

            this.LogInfo("Run CreateTurningFlow()");
            IntelXTUHelper.CreateTurningFlow();

            this.LogInfo("Run TuningAlgorithm()");
            TuningAlgorithm(stateMachine);
        }

        /// <summary>
        /// Each stage writes the arguments for the next stage before it tests a value, then
        /// restarts. If a test hangs or crashes the machine, the next boot resumes with the last
        /// ratio that was tried. StateOfVoltageCpuBenchmark does nothing here.
        /// </summary>
        private void TuningAlgorithm(StateMachine stateMachine)
        {
            // Index 0 of TurningObjectList is taken as the CPU core-ratio chain and index 1 as the
            // cache-ratio chain.
            var cpuAcores = IntelXTUHelper.TurningObjectList[0].Child;
            var cacheCores = IntelXTUHelper.TurningObjectList[1].Child;

            this.LogInfo($"TuningAlgorithm(), stateMachine = {stateMachine}");
            switch (stateMachine)
            {
                case StateMachine.StateOfCpuSpeed:
                    UIHelper.UpdateProgress(20, 2);
                    ProcessStateOfCpuSpeed(cpuAcores);
                    break;
                case StateMachine.StateOfCacheSpeed:
                    UIHelper.UpdateProgress(40, 2);
                    ProcessStateOfCacheSpeed(cpuAcores, cacheCores);
                    break;
                case StateMachine.StateOfCpuBenchmark:
                    UIHelper.UpdateProgress(60, 2);
                    ProcessStateOfCpuBenchmark(cpuAcores, cacheCores);
                    break;
                case StateMachine.StateOfCacheBenchmark:
                    UIHelper.UpdateProgress(80, 2);
                    ProcessStateOfCacheBenchmark(cpuAcores, cacheCores);
                    break;
                case StateMachine.StateOfVoltageCpuBenchmark:
                    // mode of CpuCore ratio, cache ratio, and voltage, skip this step
                    break;
                case StateMachine.StateOfCompletion:
                    UIHelper.UpdateProgress(100, 2);
                    ProcessStateOfCompletion(cpuAcores, cacheCores);
                    break;
            }
        }

        private void ProcessStateOfCpuSpeed(TuningObject cpuAcores)
        {
            this.LogInfo($"enter ProcessStateOfCpuSpeed()");
            
            // Only the last node of the core-ratio chain is tested and applied.
            while (cpuAcores.Next != null)
                cpuAcores = cpuAcores.Next;

            foreach (var tvalue in cpuAcores.Value)
            {
                if (CheckIfStopOC())
                    break;

                UIHelper.UpdateProgress(0, 1);

                // The arguments are written before the test, so a crash during TuningTest leaves
                // this ratio as the recorded CPU ratio for the cache stage. The loop climbs the
                // list, so the last ratio recorded is the highest one reached.
                string param = $"-stateOfCacheSpeed -cpuRatio {tvalue}";
                this.AutoOcSettings.WriteArgs(param);
                this.LogInfo("args = " + param);

                this.LogInfo($"TuningTest(cpuAcores.Id, tvalue)");
                if (IntelXTUHelper.TuningTest(cpuAcores.Id, tvalue) > 0)
                {
                    // auto apply changes only if the profiling test pass 
                    bool isPostback = false;
                    this.LogInfo($"ApplyChanges()");
                    IntelXTUHelper.TuningLib.ApplyChanges(isPostback);

                    // waiting for the changes applied
                    Thread.Sleep(DelayShort);
                }
            }
        }

        private void ProcessStateOfCacheSpeed(TuningObject cpuAcores, TuningObject cacheCores)
        {
            this.LogInfo($"enter ProcessStateOfCacheSpeed()");
            
            // goto the last element
            while (cpuAcores.Next != null)
                cpuAcores = cpuAcores.Next;

            // store default cpu core ratio and cpu cache ratio
            dynamic control = IntelXtuSdkWrapper.GetControl(cpuAcores.Id);
            decimal cpuDefault = control.ActiveValue;
            control = IntelXtuSdkWrapper.GetControl(cacheCores.Id);
            decimal cacheDefault = control.ActiveValue;
            this.LogInfo($"cpuDefault(ActiveValue) = {cpuDefault}, cacheDefault(ActiveValue) = {cacheDefault}");

            // This is a linear search that never checks the bounds, so CpuAcoresRatio must be one
            // of the values in the list. When it stops, index points one past the match.
            int index = 0;
            // apply low CPU core ratio :  
            // set CPU CoreScales as cpuCoreScaleBack
            while (cpuAcores.Value[index++] != this.OcObject.CpuAcoresRatio)
            {
            }

            // This takes the value two places below the match. For example, with Value =
            // [34,35,36,37] and a ratio of 37, index ends at 4 and Value[1] = 35 is picked. The
            // match must be at position 2 or higher.
            var cpuCoreScaleBack = cpuAcores.Value[index - 3];

            // adjust CPU CoreScales
            this.LogInfo($"TuningTest(), cpuAcores.Value[{index}] = {cpuCoreScaleBack}");
            if (IntelXTUHelper.TuningTest(cpuAcores.Id, cpuCoreScaleBack) > 0)
            {
                // auto apply changes only if the profiling test pass 
                bool isPostback = false;
                this.LogInfo($"enter ApplyChanges()");
                IntelXTUHelper.TuningLib.ApplyChanges(isPostback);

                // waiting for the changes applied
                Thread.Sleep(DelayShort);
            }

            // adjust CPU CacheScales
            foreach (var tvalue in cacheCores.Value)
            {
                if (CheckIfStopOC())
                    break;

                // skip ratios not above the default cache ratio
                if (tvalue <= cacheDefault)
                    continue;

                UIHelper.UpdateProgress(0, 2);

                // The arguments are recorded before each cache test so that a restart resumes from
                // the last cache ratio that was tried.
                string param = $"-stateOfCpuBenchmark -cpuRatio {this.OcObject.CpuAcoresRatio} -cacheRatio {tvalue}";
                this.AutoOcSettings.WriteArgs(param);
                this.LogInfo("args = " + param);

                this.LogInfo($"TuningTest(cacheCores.Id, tvalue)");
                if (IntelXTUHelper.TuningTest(cacheCores.Id, tvalue) > 0)
                {
                    // auto apply changes only if the profiling test pass 
                    bool isPostback = false;
                    this.LogInfo($"ApplyChanges()");
                    IntelXTUHelper.TuningLib.ApplyChanges(isPostback);

                    // waiting for the changes applied
                    Thread.Sleep(DelayShort);
                }

                // reach CPU Temp warning 
                if (tvalue + 1 >= cpuCoreScaleBack)
                {
                    this.LogInfo($"tvalue >= cpuCoreScaleBack ({tvalue + 1} >= {cpuCoreScaleBack})");
                    break;
                }
            }

            // set CPU CoreScales
            this.LogInfo($"TuningTest(cpuAcores.Id, cpuDefault)");
            // The core and cache ratios go back to their defaults before the restart. The tuned
            // ratios are carried to the next stage only through the written arguments.
            if (IntelXTUHelper.TuningTest(cpuAcores.Id, cpuDefault) > 0)
            {
                // auto apply changes only if the profiling test pass 
                bool isPostback = false;
                this.LogInfo($"ApplyChanges()");
                IntelXTUHelper.TuningLib.ApplyChanges(isPostback);

                // waiting for the changes applied
                Thread.Sleep(DelayShort);
            }

            // adjust CPU CacheScales
            this.LogInfo($"TuningTest(cacheCores.Id, cacheDefault)");
            if (IntelXTUHelper.TuningTest(cacheCores.Id, cacheDefault) > 0)
            {
                // auto apply changes only if the profiling test pass 
                bool isPostback = false;
                this.LogInfo($"ApplyChanges()");
                IntelXTUHelper.TuningLib.ApplyChanges(isPostback);

                // waiting for the changes applied
                Thread.Sleep(DelayShort);
            }

            this.LogInfo($"leave ProcessStateOfCacheSpeed(), will restart()");
            IntelXTUHelper.Restart();
        }

        private void ProcessStateOfCpuBenchmark(TuningObject cpuAcores, TuningObject cacheCores)
        {
            this.LogInfo($"enter ProcessStateOfCpuBenchmark()");
            
            dynamic controlCache = IntelXtuSdkWrapper.GetControl(cacheCores.Id);
            decimal cacheActiveValue = controlCache.ActiveValue;
            this.LogInfo($"cacheActiveValue: {cacheActiveValue}, turned value: {this.OcObject.CacheCoreRatio}");
            Thread.Sleep(DelayApply);

            // goto the last element
            while (cpuAcores.Next != null)
                cpuAcores = cpuAcores.Next;

            int cpuAcoresIndex = 0, cpuCacheIndex = 0, tindex, s;
            // Both searches end one past their matches, and both ratios must be present in their
            // lists.
            while (cpuAcores.Value[cpuAcoresIndex++] != this.OcObject.CpuAcoresRatio)
            {
            }

            while (cacheCores.Value[cpuCacheIndex++] != this.OcObject.CacheCoreRatio)
            {
            }
            
            // s is the last index
            s = cpuAcoresIndex - 1;

            // This starts three places below the tuned core ratio and requires the match to be at
            // position 3 or higher. The loop below climbs back up to position s.
            cpuAcoresIndex = s - 3;

            // lower the CPU cache ratio before stepping up the CPU core ratio
            tindex = cpuCacheIndex - 6;
            this.LogInfo($"TuningTest(cacheCores.Id), value = {cacheCores.Value[tindex]}");
            if (IntelXTUHelper.TuningTest(cacheCores.Id, cacheCores.Value[tindex]) > 0)
            {
                // auto apply changes only if the profiling test pass 
                bool isPostback = false;
                this.LogInfo($"ApplyChanges()");
                IntelXTUHelper.TuningLib.ApplyChanges(isPostback);

                // waiting for the changes applied
                Thread.Sleep(DelayApply);
            }

            while (true)
            {
                UIHelper.UpdateProgress(0, 1);

                // The arguments hold the ratio about to be applied, before the post-increment, so
                // a crash during the stress test records that ratio.
                string param = $"-stateOfCacheBenchmark -cpuRatio {cpuAcores.Value[cpuAcoresIndex]} -cacheRatio {this.OcObject.CacheCoreRatio}";

                this.AutoOcSettings.WriteArgs(param);
                this.LogInfo("args = " + param);

                // waiting for manual run benchmark
                Thread.Sleep(DelayApply);

                // recover CPU CoreScales until the last element
                this.LogInfo($"TuningTest(cpuAcores.Id)");
                if (IntelXTUHelper.TuningTest(cpuAcores.Id, cpuAcores.Value[cpuAcoresIndex++]) > 0)
                {
                    // auto apply changes only if the profiling test pass 
                    bool isPostback = false;
                    this.LogInfo($"ApplyChanges()");
                    IntelXTUHelper.TuningLib.ApplyChanges(isPostback);

                    // launch a stress CPU test.
                    StressCPU();
                }

                if (CheckIfStopOC())
                {
                    // Returns without restarting, so the arguments written last remain the resume
                    // point.
                    return;
                }

                // The loop exits after the value at s, which is the tuned core ratio itself, has
                // been applied.
                if (cpuAcoresIndex > s)
                {
                    break;
                }
            }

            IntelXTUHelper.Restart();
        }

        private void ProcessStateOfCacheBenchmark(TuningObject cpuAcores, TuningObject cacheCores)
        {
            this.LogInfo($"enter ProcessStateOfCacheBenchmark()");
            
            dynamic control = IntelXtuSdkWrapper.GetControl(cacheCores.Id);
            decimal cacheActiveValue = control.ActiveValue;
            this.LogInfo($"cacheActiveValue: {cacheActiveValue}, turned value: {this.OcObject.CacheCoreRatio}");
            Thread.Sleep(DelayApply);

            // goto the last element
            while (cpuAcores.Next != null)
                cpuAcores = cpuAcores.Next;

            int cpuCacheIndex = 0, cpuAcoresIndex = 0, tindex, cindex, matchIndex = 0;
            while (cacheCores.Value[cpuCacheIndex++] != this.OcObject.CacheCoreRatio)
            {
            }

            while (cpuAcores.Value[cpuAcoresIndex++] != this.OcObject.CpuAcoresRatio)
            {
            }

            // cpuAcoresIndex is one past the match, so tindex is one place below the tuned ratio
            // and cindex is five places below it. For example, with a match at position 7, tindex
            // = 6 and cindex = 2.
            tindex = cpuAcoresIndex - 2;
            cindex = tindex - 4;
            // Looks for the core value at cindex inside the cache list. That value must exist
            // there, or the search runs off the end. The cache climb then starts from the matched
            // position.
            while (cacheCores.Value[matchIndex++] != cpuAcores.Value[cindex])
            {
            }

            cindex = matchIndex - 1;

            // set CPU Core ratio one step below the tuned ratio
            this.LogInfo($"TuningTest(cpuAcores.Id), value: {cpuAcores.Value[tindex]}");
            // Applies the value at tindex, which is one place below the tuned core ratio.
            if (IntelXTUHelper.TuningTest(cpuAcores.Id, cpuAcores.Value[tindex]) > 0)
            {
                // auto apply changes only if the profiling test pass 
                bool isPostback = false;
                this.LogInfo($"ApplyChanges()");
                IntelXTUHelper.TuningLib.ApplyChanges(isPostback);
            }

            // step the CPU cache ratio up and keep benchmarking 
            // until the benchmark fails or the cache ratio exceeds the CPU core ratio
            control = IntelXtuSdkWrapper.GetControl(cpuAcores.Id);
            // The core ratio is read back from the control, not taken from the list, so the
            // written arguments reflect what is actually active.
            decimal cpuActiveValue = control.ActiveValue;

            while (true)
            {
                UIHelper.UpdateProgress(0, 1);

                // The arguments are written before each cache test, so a crash during a benchmark
                // records the cache ratio that was being tried.
                string param = $"-stateOfCompletion -cpuRatio {cpuActiveValue} -cacheRatio {cacheCores.Value[cindex]} -BenchmarkScore {this.OcObject.BenchmarkScore}";

                this.AutoOcSettings.WriteArgs(param);
                this.LogInfo("args = " + param);

                // recover CPU CoreScales until the last element
                this.LogInfo($"TuningTest(cacheCores.Id)");
                if (IntelXTUHelper.TuningTest(cacheCores.Id, cacheCores.Value[cindex++]) > 0)
                {
                    // auto apply changes only if the profiling test pass 
                    bool isPostback = false;
                    this.LogInfo($"ApplyChanges()");
                    IntelXTUHelper.TuningLib.ApplyChanges(isPostback);

                    // waiting for the changes applied
                    Thread.Sleep(DelayApply);

                    bool isReachedBenchmarkFail;
                    RunBenchmark(out isReachedBenchmarkFail);
                    if (isReachedBenchmarkFail)
                    {
                        // reached benchmark fail situation
                        // step backward to keep the stable state
                        cindex--;
                        break;
                    }
                }

                // reach the most reasonable CPU cache ratio
                if (cacheCores.Value[cindex] > cpuActiveValue)
                {
                    this.LogInfo($"cacheCores.Value[index] > cpuActiveValue ({cacheCores.Value[cindex]} > {cpuActiveValue})");
                    break;
                }

                if (CheckIfStopOC())
                {
                    return;
                }

                // cpuCacheIndex is one past the tuned cache ratio, which caps the climb one step
                // above it.
                if (cindex > cpuCacheIndex)
                {
                    break;
                }
            }

            if (CheckIfStopOC())
            {
                return;
            }

            // Every exit path leaves cindex one past the last ratio that was tested, so this steps
            // back to it.
            cindex--;

            {
                // backup result
                string param = $"-stateOfCompletion -cpuRatio {cpuActiveValue} -cacheRatio {cacheCores.Value[cindex]} -BenchmarkScore {this.OcObject.BenchmarkScore}";
                // Overwrites the arguments with the final cache ratio before restarting into the
                // completion stage.
                this.AutoOcSettings.WriteArgs(param);
            }

            IntelXTUHelper.Restart();
        }

        protected override void ProcessStateOfCompletion(TuningObject cpuAcores, TuningObject cacheCores)
        {
            this.LogInfo($"enter ProcessStateOfCompletion()");
            
            // goto the last element
            while (cpuAcores.Next != null)
                cpuAcores = cpuAcores.Next;

            int cpuAcoresIndex = 0, cacheIndex = 0;
            while (cpuAcores.Value[cpuAcoresIndex++] != this.OcObject.CpuAcoresRatio)
            {
            }

            if (CheckIfStopOC())
            {
                return;
            }
            // value CPU core ratio (ratio - 1): 
            // set CPU CoreScales as setValue - 1
            this.LogInfo($"TuningTest(cpuAcores.Id), value: {cpuAcores.Value[cpuAcoresIndex - 2]}");
            // An offset of -2 from the one-past index is one place below the recorded ratio. For
            // example, if the ratio matches at position 5, Value[4] is applied. A core ratio in
            // the first position would give index -1.
            if (IntelXTUHelper.TuningTest(cpuAcores.Id, cpuAcores.Value[cpuAcoresIndex - 2]) > 0)
            {
                // auto apply changes only if the profiling test pass 
                bool isPostback = false;
                this.LogInfo($"ApplyChanges()");
                IntelXTUHelper.TuningLib.ApplyChanges(isPostback);

                // waiting for the changes applied
                Thread.Sleep(DelayApply);
            }

            while (cacheCores.Value[cacheIndex++] != this.OcObject.CacheCoreRatio)
            {
            }

            if (CheckIfStopOC())
            {
                return;
            }

            // value CPU cache ratio (cur - 1): 
            // set CPU CacheScales as setValue - 1
            this.LogInfo($"TuningTest(cacheCores.Id), value: {cacheCores.Value[cacheIndex - 2]}");
            // The cache ratio also steps back one place below the recorded value, following the
            // same indexing.
            if (IntelXTUHelper.TuningTest(cacheCores.Id, cacheCores.Value[cacheIndex - 2]) > 0)
            {
                // auto apply changes only if the profiling test pass 
                bool isPostback = false;
                this.LogInfo($"ApplyChanges()");
                IntelXTUHelper.TuningLib.ApplyChanges(isPostback);

                // waiting for the changes applied
                Thread.Sleep(DelayApply);
            }
            
            this.LogInfo($"congratulations, the system has been turned to an ultimate performance mode with CPU Core ratio set to: {cpuAcores.Value[cpuAcoresIndex - 2]}, cache ratio: {cacheCores.Value[cacheIndex - 2]}, benchmark score: {this.OcObject.BenchmarkScore}");

            // backup result
            OcObject ocStable = new OcObject()
            {
                CpuAcoresRatio = cpuAcores.Value[cpuAcoresIndex - 2],
                CacheCoreRatio = cacheCores.Value[cacheIndex - 2],
                BenchmarkScore = this.OcObject.BenchmarkScore
            };

            // The stable result is persisted in a new settings object, separate from the argument
            // chain.
            AutoOcSettings autoOcSettings = new AutoOcSettings();
            autoOcSettings.WriteOcObject(ocStable);
        }


        /// <summary>
        /// This runs forever with no exit condition, sampling load and stepping both ratios down by
        /// NumOfNotch under sustained high load and back up under sustained low load.
        /// </summary>
        private void ThreadAdjustCpuCoreRatio(object state)
        {
            AutoOcSettings autoOcTuning = new AutoOcSettings();

            this.LogInfo($"enter ThreadAdjustCpuCoreRatio()");

            DynamicAdjustObject DynamicAdjustObj = autoOcTuning.ReadDynamicAdjustObject();

            // caution: you may burn out you CPU if the OC settings are not correct!!
            int interval = DynamicAdjustObj.LongIntervalMs;             // interval in every sec

            int NumOfNotch = DynamicAdjustObj.NumOfNotch;
            // A negative step lowers the ratios and a positive NumOfNotch raises them back.
            int downStep = -1 * NumOfNotch;
            int count = 0;
            double val = 0f;
            bool isAdjusted = false;
            // The starting state comes from the hardware, so a restart while the ratios are
            // lowered resumes in restore mode.
            isAdjusted = IntelXTUHelper.IsCpuCoreRatioAdjusted();
            this.LogInfo($"isAdjusted = {isAdjusted}");
                
            while (true)
            {
                // Get CPU usage
                val = System.Threading.Tasks.Task.Run(async () => await IXVEVO.Omen.Core.Common.Utilities.SystemPerformanceHelper.GetPercentage(IXVEVO.Omen.Core.Common.OmenHsaConsts.SystemType.CPU)).Result;
                if (!isAdjusted)
                {
                    // check load
                    if (val >= DynamicAdjustObj.GpuThresholdHigh)
                    {
                        interval = DynamicAdjustObj.ShortIntervalMs;
                        count +=1 ;
                            
                        // Lowering needs NumOfRound consecutive high samples. Any sample below the
                        // threshold resets count to zero.
                        if (count == DynamicAdjustObj.NumOfRound)
                        {
                            // The cache ratio is only moved, and the flag only written, when the
                            // core adjustment succeeds. This keeps the two ratios and the stored
                            // flag in step.
                            if (IntelXTUHelper.AdjustCpuCoreRatio(downStep))
                            {
                                IntelXTUHelper.AdjustCpuCacheRatio(downStep);

                                isAdjusted = true;
                                // The persisted flag records the lowered state across restarts.
                                autoOcTuning.WriteFlagIsAdjusted(isAdjusted);
                            }
                              
                            // The interval reverts to long whether or not the adjustment
                            // succeeded, so a failed attempt waits a full long interval before
                            // sampling again.
                            interval = DynamicAdjustObj.LongIntervalMs;
                            count = 0;
                        }
                    }
                    else 
                    {
                        interval = DynamicAdjustObj.LongIntervalMs;
                        count = 0;
                    }
                }
                else
                {
                    // check load
                    if (val <= DynamicAdjustObj.GpuThresholdLow)
                    {
                        interval = DynamicAdjustObj.ShortIntervalMs;
                        count +=1 ;
                            
                        // Restoring needs 24 times as many consecutive low samples as lowering
                        // needs high ones. For example, with NumOfRound = 5, lowering takes 5
                        // samples and restoring takes 120. This stops the ratios flipping under
                        // bursty load.
                        if (count == DynamicAdjustObj.NumOfRound * 24)
                        {
                            if (IntelXTUHelper.AdjustCpuCoreRatio(NumOfNotch))
                            {
                                IntelXTUHelper.AdjustCpuCacheRatio(NumOfNotch);
                                isAdjusted = false;
                                autoOcTuning.WriteFlagIsAdjusted(isAdjusted);
                            }
                              
                            interval = DynamicAdjustObj.LongIntervalMs;
                            count = 0;
                        }
                    }
                    else 
                    {
                        interval = DynamicAdjustObj.LongIntervalMs;
                        count = 0;
                    }
                }

                // Sampling runs at the short interval while a streak is building and at the long
                // interval otherwise.
                Thread.Sleep(interval);
            }
        }
    }
}
