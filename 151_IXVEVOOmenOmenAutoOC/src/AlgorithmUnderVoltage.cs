/*
 * Searches for a CPU undervolt offset on XTU control 34, keeping its state between runs in
 * AutoOcSettings args. Run first saves the control's current value once, then hands off to
 * UnderVoltageAlgorithm, which picks a path from the stored args. The "Initial" path steps through
 * VoltageBump and benchmarks each offset. The resumed path either turns the staged offset into a
 * suggested result or steps down from it by 5. Every loop ends only through CheckIfStopOC.
 * DoCancelProcedures then removes the scheduled tasks, writes "Cancel" as args and puts the saved
 * offset back.
 */
using System;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using System.Linq;
using System.Threading;

namespace IXVEVO.Omen.OmenAutoOC
{
    public class AlgorithmUnderVoltage : Algorithm
    {
        #region Constant and Overidden members

        /// <summary>
        /// Amount by which the resumed path lowers the offset after each benchmark; it also fixes
        /// the grid the suggestion must fall on.
        /// </summary>
        private const int _voltageStep = 5;
        /// <summary>
        /// Progress units per VoltageBump index on the initial path, e.g. index 3 gives progress
        /// 30.
        /// </summary>
        private const int _progressStep = 10;


        private const int _underVoltageTuneOffSet = 2;

        /// <summary>
        /// Offsets tried on the initial path: 0 down to -950 in steps of 50, then -990, 21 entries.
        /// </summary>
        protected decimal[] VoltageBump = new decimal[] {
            0m, -50,  -100,  -150,  -200,  -250,
            -300, -350, -400, -450, -500, -550, -600,
            -650, -700, -750, -800, -850, -900, -950,
            -990
        };
        /// <summary>
        /// Starts at 0 and is incremented before use, so the first offset tried is -50.
        /// </summary>
        protected int _voltageIndex = 0;

        private const string REG_CANCEL = "Cancel";
        private const string REG_PREVIOUSOFFSET = "PreviousSet";

        private const string LOGPREFIX = "Undervolting Algo";

        #endregion Constant and Overidden members

        public AlgorithmUnderVoltage(OcObject ocObject, AutoOcSettings autoOcSettings)
            : base(ocObject, autoOcSettings)
        {
        }

        #region Routines

        /// <summary>
        /// The original offset is stored only when no backup exists, so a resumed run keeps the
        /// value from before the first run.
        /// </summary>
        public override void Run(StateMachine stateMachine)
        {
            var oldValue = AutoOcSettings.Read(REG_PREVIOUSOFFSET);

            // backup-up the undervoltage offset
            if (oldValue is null)
            {
                var offset = IntelXtuSdkWrapper.GetControl(34);
                this.LogInfo($"Under Voltage previous [{offset.ActiveValue}]");
                AutoOcSettings.Write(REG_PREVIOUSOFFSET, offset.ActiveValue);
            }

            UnderVoltageAlgorithm();
        }

        /// <summary>
        /// How it works
        /// 1. On the initial run, each step applies the next offset of <c>VoltageBump</c>
        ///    and runs a benchmark, until the run is cancelled
        /// 2. On a resumed run without progress, the suggestion offset is calculated
        ///    and the result is written for OMEN UI
        /// 3. Otherwise the offset is lowered by 5 after each benchmark, until the run is cancelled
        /// </summary>
        protected virtual void UnderVoltageAlgorithm()
        {
            // args[0] picks the path; the resumed path reads args[1] as the staged offset and
            // args[3] as a count.
            string[] args = this.AutoOcSettings.ReadArgs();

            // This loop leaves only by returning on a stop, so the code below runs only when
            // args[0] is not "Initial".
            if (args[0].Equals("Initial"))
            {
                while (true)
                {
                    if (CheckIfStopOC())
                    {
                        DoCancelProcedures();
                        return;
                    }

                    // The index stops at the last entry, so once -990 is reached it keeps being
                    // retried.
                    if (_voltageIndex < VoltageBump.Length - 1)
                    {
                        _voltageIndex++;
                    }
                    WriteLogs(VoltageBump[_voltageIndex], _voltageIndex, _voltageIndex * _progressStep);

                    // wait for the Voltage splash thread
                    Thread.Sleep(DelayShort);

                    bool timeOut = true;
                    if (IntelXTUHelper.Tune(34, VoltageBump[_voltageIndex]))
                    {
                        UIHelper.UpdateProgress(_voltageIndex * _progressStep, 2);

                        if (IntelXTUHelper.IsBenchmarkComplete)
                        {
                            IntelXTUHelper.IsBenchmarkComplete = false;
                        }

                        IntelXTUHelper.BenchLib.IsBenchmarkRunning();
                        IntelXTUHelper.BenchLib.StopBenchmarkRun(true);

                        Thread.Sleep(DelayApply);
                        RunBenchmark(out timeOut);
                    }
                }
            }


            if (CheckIfStopOC())
            {
                DoCancelProcedures();
                return;
            }

            decimal idealStartOffset = 0m;
            int stagingOfset = int.Parse(args[1]);
            int count = int.Parse(args[3]);

            // Resume starts one entry closer to zero than the staged offset, e.g. staged -150
            // gives -100.
            if (VoltageBump.Contains((decimal)stagingOfset) && count != 0)
            {
                int index = Array.IndexOf(VoltageBump, (decimal)stagingOfset);
                idealStartOffset = VoltageBump[index -1];                        
            }

       
            // Count 0 means no progress was made; the result is roughly half the staged offset,
            // e.g. -150 gives Math.Round(-75) = -75. That is a multiple of 5, so it stands.
            if (count == 0)
            {
                double suggestion = Math.Round(stagingOfset / 2d);
                if (suggestion % _voltageStep != 0)
                {
                    // Integer division; e.g. staged -7 rounds to -4, not a multiple of 5, so this
                    // gives (-7+5)/2 = -1.
                    suggestion = (stagingOfset + _voltageStep) / 2;
                }
                this.LogInfo($"[{LOGPREFIX}] end here. = {stagingOfset} suggestion Voltage is {suggestion}");

                string asRet = $"-underVoltageResult {stagingOfset} {suggestion}";
                this.AutoOcSettings.WriteArgs(asRet);
                this.AutoOcSettings.WriteResult(decimal.Zero, stagingOfset, (decimal)suggestion, decimal.Zero);
                return;
            }

            while (true)
            {
                if (CheckIfStopOC())
                {
                    DoCancelProcedures();
                    return;
                }

                WriteLogs(idealStartOffset);
                // wait for the Voltage splash thread
                Thread.Sleep(DelayShort);

                bool timeOut = true;
                // When Tune fails, neither the offset nor count changes, so the same offset is
                // tried again on the next pass.
                if (IntelXTUHelper.Tune(34, idealStartOffset))
                {
                    UIHelper.UpdateProgress(count, 2);

                    if (IntelXTUHelper.IsBenchmarkComplete)
                    {
                        IntelXTUHelper.IsBenchmarkComplete = false;
                    }

                    IntelXTUHelper.BenchLib.IsBenchmarkRunning();
                    IntelXTUHelper.BenchLib.StopBenchmarkRun(true);

                    Thread.Sleep(DelayApply);
                    RunBenchmark(out timeOut);

                    // Each pass lowers the offset by 5 and raises count by 5, which is also the
                    // progress shown; e.g. -100 then -105, -110 with progress 10, 15, 20.
                    idealStartOffset -= _voltageStep;
                    count += 5;
                } // if tune operation success
                
            } // while loop
        }  // end of routine

        /// <summary>
        /// The "Cancel" args and the removed tasks mean no later run resumes. The backup key is
        /// deleted before control 34 is set back to the saved value.
        /// </summary>
        private void DoCancelProcedures()
        {
            this.AutoOcSettings.WriteArgs(REG_CANCEL);

            DeleteUndervoltingTasks();

            var oldValue = this.AutoOcSettings.Read(REG_PREVIOUSOFFSET);
            if (oldValue != null)
            {
                this.LogInfo($"[{LOGPREFIX}] Cancel and Read back [{oldValue.ToString()}]");
                this.AutoOcSettings.Delete(REG_PREVIOUSOFFSET);
                IntelXTUHelper.Tune(34, Convert.ToDecimal(oldValue));
            }
        }

        private void DeleteUndervoltingTasks()
        {
            bool result = UIHelper.RemoveTasks("IXVEVO OMEN AUTO-OC UI Task");
            this.LogInfo($"[{LOGPREFIX}] Cancel and RemoveTasks [IXVEVO OMEN AUTO-OC UI Task] [{result}]");

            result = UIHelper.RemoveTasks("IXVEVO OMEN Undervolting Task");
            this.LogInfo($"[{LOGPREFIX}] Cancel and RemoveTasks [IXVEVO OMEN Undervolting Task] [{result}]");

            result = UIHelper.RemoveTasks("IXVEVO OMEN AUTO-OC Task");
            this.LogInfo($"[{LOGPREFIX}] Cancel and RemoveTasks [IXVEVO OMEN AUTO-OC Task] [{result}]");
        }

        /// <summary>
        /// Stores the current step as "-underVoltageOffset offset index progress". The resumed path
        /// passes only the offset, so index and progress default to -1 and 0.
        /// </summary>
        private void WriteLogs(
            decimal vOffset, 
            int vCntDecTriggerOnce = -1,
            int progress = 0
        ) 
        {
            string strArgs = $"-underVoltageOffset {vOffset} {vCntDecTriggerOnce} {progress}";
            AutoOcSettings.WriteArgs(strArgs);
            this.LogInfo("[Undervolting Algo] write args = " + strArgs);
        }

        #endregion Routines

    }
}
