/*
 * Runs a CPU auto-overclock as a small state machine. Run resets tuning to defaults, reloads the
 * saved profile and builds the helper's tuning tables, then passes the starting state to
 * TuningAlgorithm. The speed state raises one active-core multiplier step by step, pairing each
 * ratio with an offset from a per-CPU table, until a benchmark's peak frequency falls below the
 * ratio under test. The benchmark state then lowers the ratio across other core-count controls,
 * and completion stores a chosen profile. The static TuningID and PhyscalCore are set once in
 * TuningAlgorithm and read by later steps, while finalRatio carries the chosen ratio to
 * completion.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.CommonData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;

namespace IXVEVO.Omen.OmenAutoOC
{
    public class AlgorithmV12 : Algorithm
    {
        /// <summary>
        /// Set in TuningAlgorithm before any tuning step runs; Enable_SpeedOptimizer matches
        /// optimizer entries against this id, so it must be set first.
        /// </summary>
        public static int TuningID { get; private set; } = 0;
        public static uint PhyscalCore { get; private set; } = 0;

        /// <summary>
        /// Holds a value only after Enable_SpeedOptimizer has found an entry for TuningID;
        /// otherwise it keeps its last value.
        /// </summary>
        private decimal speedOptVal = 0;

        /// <summary>
        /// Maps a CPU multiplier to the value applied to control 34 before that multiplier is
        /// tried; this table is used when the brand string contains "i9".
        /// </summary>
        private readonly Dictionary<decimal, decimal> rklVIDI7 = new Dictionary<decimal, decimal> {
            { 48, 0 },
            { 49, 0 },
            { 50, 0 },
            { 51, 0 },
            { 52, 0 },
            { 53, 100 },
            { 54, 250 },
        };

        /// <summary>
        /// Used for every brand string without "i9"; nonzero offsets start at multiplier 51 here,
        /// against 53 in the other table.
        /// </summary>
        private readonly Dictionary<decimal, decimal> rklVIDI5 = new Dictionary<decimal, decimal> {
            { 44, 0 },
            { 45, 0 },
            { 46, 0 },
            { 47, 0 },
            { 48, 0 },
            { 49, 0 },
            { 50, 0 },
            { 51, 100 },
            { 52, 150 },
            { 53, 350 },
            { 54, 450 }
        };

        /// <summary>
        /// Written when a tuning loop stops and by TuningXTUProcess on failure (one below the
        /// failed ratio); completion selects the profile whose CpuRatio equals it.
        /// </summary>
        private decimal finalRatio = 0;

        public AlgorithmV12(OcObject ocObject, AutoOcSettings autoOcSettings) : base(ocObject, autoOcSettings)
        {
            // The helper flag is static, so it stays set for every later helper call in the
            // process, not only for this instance.
            IntelXTUHelper.IsActiveCoreMode = true;
        }

        public override void Run(StateMachine stateMachine)
        {
            this.LogInfo($"AlgorithmV12::Run state [{stateMachine}]");

            this.LogInfo($"RestoreDefault()");
            // Stock values are restored first, so the tuning below starts from default controls
            // and not from a previous run's.
            IntelXTUHelper.RestoreDefault();

            this.LogInfo($"Read back Auto-OC profile");
            IntelXTUHelper.ReadbackProfile(true);

            this.LogInfo($"Run EstablishProfilingTable()");
            IntelXTUHelper.EstablishProfilingTable();

            this.LogInfo($"Run CreateTunningMap()");
            IntelXTUHelper.CreateTunningMap();
            this.LogInfo($"Run CreateTurningFlow()");
            IntelXTUHelper.CreateTurningFlow();

            this.LogInfo($"Run TuningAlgorithm()");
            this.TuningAlgorithm(stateMachine);
        }

        private void TuningAlgorithm(StateMachine stateMachine)
        {
            this.LogInfo($"AlgorithmV12::TuningAlgorithm Enter state [{stateMachine}]");

            // The first two entries of TurningObjectList must exist; their children are handed to
            // every state handler.
            var cpuAcores = IntelXTUHelper.TurningObjectList[0].Child;
            var cpuCacheCores = IntelXTUHelper.TurningObjectList[1].Child;
            PhyscalCore = IntelXtuSdkWrapper.GetPhysicalCpuCoreCount();
            // The index is the core count minus one, so 8 cores read entry 7; the count must be at
            // least 1 and no larger than the table.
            TuningID = OmenAutoOcConsts.Cpu_acrive_core_id[(int)PhyscalCore - 1];

            var state = stateMachine;
            // After each handler, CheckIfStopOC can end the loop; a returned state such as reboot
            // falls to default and ends it on the next pass.
            do
            {
                switch (state)
                {
                    case StateMachine.StateOfCpuSpeed:
                        this.AutoOcSettings.Delete("CurrentProgress");
                        state = this.ProcessStateOfNoneCrashTuningFinal(cpuAcores, cpuCacheCores);
                        UIHelper.UpdateProgress(50, 2);
                        break;
                    case StateMachine.StateOfCpuBenchmark:
                        // The benchmark state always runs the decreasing walk (inCrease false).
                        state = this.ProcessStateOfNoneCrashTuningByCoreID(cpuAcores, cpuCacheCores, false);
                        break;
                    case StateMachine.StateOfCompletion:
                        this.ProcessStateOfCompletion(cpuAcores, cpuCacheCores);
                        UIHelper.UpdateProgress(100, 2);
                        return;
                    case StateMachine.Options:
                        state = StateMachine.StateOfCompletion;
                        break;
                    default:
                        return;
                }
                this.LogInfo($"AlgorithmV12::TuningAlgorithm Nex state [{state}]");

            } while (!this.CheckIfStopOC());
        }


        private StateMachine ProcessStateOfNoneCrashTuningFinal(TuningObject cpuAcores, TuningObject cacheCores)
        {
            // Both exits of the loop below set StateOfCpuBenchmark, so the loop only decides how
            // far the ratio climbed.
            var state = StateMachine.reboot;
            IntelXTUHelper.IsBenchmarkComplete = false;

            // Any running benchmark is stopped and a baseline run is made before the first ratio
            // is applied.
            IntelXTUHelper.BenchLib.StopBenchmarkRun(true);

            Thread.Sleep(DelayApply);

            this.RunBenchmark(out bool isBenchTimeOut);

            bool isOptVal = this.Enable_SpeedOptimizer();

            decimal cpuRatio = -1;
            if (isOptVal)
            {
                cpuRatio = this.speedOptVal;
            }
            else
            {
                // Without an optimizer value the climb starts one above the XTU default, e.g.
                // default 49 gives 50.
                cpuRatio = OcUtility.GetXTUDefaultSetting().CoreRatio + 1;
            }

            decimal tuningCore = cpuRatio;
            decimal tuningVid = 0;

            bool isFirstTune = true;

            Dictionary<decimal, decimal> vidTable = this.GetVIDTableByCPU();

            while (isFirstTune)
            {
                // The ratio under test is written into the args before it is applied; completion
                // deletes these args.
                this.AutoOcSettings.WriteArgs("-unexpectedreboot -cpuRatio " + tuningCore.ToString());

                tuningVid = this.GetVIDfromTable(tuningCore, vidTable);

                this.LogInfo($"AlgorithmV12::ProcessStateOfNoneCrashTuning Tune [{tuningCore}] [{tuningVid}]");

                // A failed VID tune, multiplier tune or benchmark timeout leaves finalRatio one
                // below tuningCore.
                if (!this.TuningXTUProcess((uint)TuningID, tuningCore, tuningVid))
                {
                    state = StateMachine.StateOfCpuBenchmark;
                    break;
                }

                // E.g. tuningCore 50 gives limit 49.5; a MaxFrequency of 4.9 scales to 49 and
                // stops the climb at 50, while 5.0 scales to 50 and moves on to 51.
                decimal limit = (tuningCore - 0.5m);
                if (IntelXTUHelper.OcProfiles.Last().MaxFrequency * 10 < limit)
                {
                    isFirstTune = false;
                    this.finalRatio = tuningCore;

                    this.LogInfo($"AlgorithmV12::ProcessStateOfNoneCrashTuning Tune End [{this.finalRatio}]");

                    state = StateMachine.StateOfCpuBenchmark;
                    break;
                }
                tuningCore += 1;
            }

            return state;
        }

        private StateMachine ProcessStateOfNoneCrashTuningByCoreID(TuningObject cpuAcores, TuningObject cacheCores, bool inCrease = true)
        {
            var state = StateMachine.reboot;

            // The walk starts from the current active value of the TuningID control, the ratio the
            // speed phase left there.
            var acctiv_core_ctrl = IntelXtuSdkWrapper.GetControl((uint)TuningID);
            decimal startRatio = acctiv_core_ctrl.ActiveValue;

            decimal tuningCore = startRatio + 1;
            decimal tuningVid = 0;

            uint physicalCore = 0;
            // limited is the core index at which the current pass ends and the ratio steps again.
            uint limited = PhyscalCore - 2;

            Dictionary<decimal, decimal> vidTable = this.GetVIDTableByCPU();

            // When decreasing, each pass walks core indexes downward from the highest, one ratio
            // below the start.
            if (!inCrease)
            {
                tuningCore = startRatio - 1;
                physicalCore = PhyscalCore - 1;
                limited = 1;
            }

            while (true)
            {

                this.AutoOcSettings.WriteArgs("-unexpectedreboot -cpuRatio " + tuningCore.ToString());

                tuningVid = this.GetVIDfromTable(tuningCore, vidTable);

                this.LogInfo($"AlgorithmV12::ProcessStateOfNoneCrashTuningByCoreID Tune [{tuningCore}] [{tuningVid}]");

                // Each iteration applies the ratio to the control for a different entry of
                // Cpu_acrive_core_id.
                int selectedCore = OmenAutoOcConsts.Cpu_acrive_core_id[(int)physicalCore];

                if (!TuningXTUProcess((uint)selectedCore, tuningCore, tuningVid))
                {
                    state = StateMachine.StateOfCompletion;
                    break;
                }

                // The limit is fixed to startRatio, not tuningCore: with start 52 the limit is
                // 51.5, so a scaled frequency of 51 ends the walk.
                decimal limit = (startRatio - 0.5m);

                if (IntelXTUHelper.OcProfiles.Last().MaxFrequency * 10 < limit)
                {
                    this.finalRatio = tuningCore;

                    this.LogInfo($"AlgorithmV12::ProcessStateOfNoneCrashTuningByCoreID Tune End [{this.finalRatio}]");

                    state = StateMachine.StateOfCompletion;
                    break;
                }

                // With 8 cores the passes cover indexes 7..1, 7..2, 7..3, 7..4 and 7..5 at ratios
                // one to five below the start; after the fifth pass limited reaches 6 and the loop
                // breaks, returning reboot.
                if (!inCrease)
                {
                    if (physicalCore == limited)
                    {
                        physicalCore = PhyscalCore - 1;
                        tuningCore -= 1;
                        limited += 1;
                        if (limited == (PhyscalCore - 2))
                        {
                            break;
                        }
                        continue;
                    }
                    physicalCore -= 1;
                }
                else
                {
                    // Mirror of the decreasing walk: indexes climb from 0, each pass ends one
                    // index lower, and the ratio rises by one per pass until limited reaches 1.
                    if (physicalCore == limited)
                    {
                        physicalCore = 0;
                        tuningCore += 1;
                        limited -= 1;
                        if (limited == 1)
                        {
                            break;
                        }
                        continue;
                    }
                    physicalCore += 1;
                }
            };

            return state;
        }

        protected override void ProcessStateOfCompletion(TuningObject cpuAcores, TuningObject cacheCores)
        {
            // Only the first entry is dropped, and only when more than two entries exist.
            if (IntelXTUHelper.OcProfiles.Count > 2)
            {
                IntelXTUHelper.OcProfiles.RemoveAt(0);
            }

            OcProfile finalProfile = null;

            if (!IntelXTUHelper.UnexpectedReboot)
            {
                this.SaveOcprofileToJSON(IntelXTUHelper.OcProfiles);

                this.LogInfo($"AlgorithmV12::ProcessStateOfCompletion Completed !!! Final {this.finalRatio}");

                // No profile with CpuRatio equal to finalRatio leaves finalProfile null.
                finalProfile = IntelXTUHelper.OcProfiles.FirstOrDefault(x => x.CpuRatio == this.finalRatio);
            }
            else
            {

                this.LogInfo($"AlgorithmV12::ProcessStateOfCompletion Crash Completed !!!");

                // Without the backup file finalProfile stays null and the live controls are used
                // below.
                if (File.Exists(OmenAutoOcConsts.TuningProfileBakPath))
                {
                    this.LogInfo($"Restore old profile list");
                    File.Copy(OmenAutoOcConsts.TuningProfileBakPath, OmenAutoOcConsts.TuningProfilePath, true);

                    IntelXTUHelper.ReadbackProfile(false);
                    this.SaveOcprofileToJSON(IntelXTUHelper.OcProfiles);

                    finalProfile = IntelXTUHelper.OcProfiles.Last();
                }
            }

            OcObject destOcObject = new OcObject();
            if (finalProfile == null)
            {
                this.LogInfo($"AlgorithmV12::ProcessStateOfCompletion OcProfile not found");
                // Live control values are read; 0x22 is the same id (34) that TuningXTUProcess
                // sets for the VID offset.
                destOcObject.CpuAcoresRatio = IntelXtuSdkWrapper.GetControl(OmenAutoOcConsts.ProcessCoreRatio).ActiveValue;
                destOcObject.CacheCoreRatio = IntelXtuSdkWrapper.GetControl(0x4C).ActiveValue;
                destOcObject.CoreVoltageOffset = IntelXtuSdkWrapper.GetControl(0x22).ActiveValue;
                destOcObject.BenchmarkScore = this.OcObject.BenchmarkScore;
            }
            else
            {
                destOcObject.CpuAcoresRatio = finalProfile.CpuRatio;
                destOcObject.CacheCoreRatio = finalProfile.CacheRatio;
                destOcObject.CoreVoltageOffset = finalProfile.CoreVoltageOffset;
                destOcObject.BenchmarkScore = finalProfile.XtuScore;
            }

            // The result is written through a new settings instance; the ratio args are cleared
            // only after that write.
            var autoOcSettings = new AutoOcSettings();
            autoOcSettings.WriteOcObject(destOcObject);

            this.AutoOcSettings.DeleteArgs();

        }

        private bool TuningXTUProcess(uint tuneingID, decimal startCore, decimal tuningVid)
        {
            var isCompleteOC = false;
            var isBenchmarkTimeout = false;

            // The offset is applied before the multiplier, and a failure here means the multiplier
            // is never touched.
            bool isTuneVID = IntelXTUHelper.Tune(34, tuningVid);
            if (!isTuneVID)
            {
                this.LogInfo($"AlgorithmV12::ProcessStateOfNoneCrashTuningByCoreID Tune VID [{tuningVid}] Error");
                this.finalRatio = startCore - 1;

                return isCompleteOC;
            }

            Thread.Sleep(DelayApply);

            // The multiplier goes on only after DelayApply has passed since the offset was set.
            var isTune = IntelXTUHelper.Tune(tuneingID, startCore);

            if (isTune)
            {
                IntelXTUHelper.IsBenchmarkComplete = false;
                IntelXTUHelper.BenchLib.StopBenchmarkRun(true);
                Thread.Sleep(DelayApply);

                this.RunBenchmark(out isBenchmarkTimeout);
            }
            else
            {
                this.LogInfo($"AlgorithmV12::ProcessStateOfNoneCrashTuningByCoreID Tune Multiplier [{startCore}] Error");
                this.finalRatio = startCore - 1;
                return isCompleteOC;
            }

            if (isBenchmarkTimeout)
            {
                // On timeout the control is set back to one below the tried ratio and given
                // DelayApply to settle before returning false.
                this.finalRatio = startCore - 1;
                this.LogInfo($"AlgorithmV12::ProcessStateOfNoneCrashTuningByCoreID Tune End TimeOut [{this.finalRatio}]");
                IntelXTUHelper.Tune(tuneingID, this.finalRatio);
                Thread.Sleep(DelayApply);
                return isCompleteOC;
            }
            else
            {
                isCompleteOC = true;
            }

            return isCompleteOC;
        }

        private Dictionary<decimal, decimal> GetVIDTableByCPU()
        {
            string brandString = IntelXtuSdkWrapper.GetBrandString();
            Dictionary<decimal, decimal> vidTable = this.rklVIDI7;
            string currentCPUStr = "i9";

            // Contains is a case-sensitive ordinal match, so a brand string without "i9" selects
            // rklVIDI5.
            if (!brandString.Contains("i9"))
            {
                vidTable = this.rklVIDI5;
                currentCPUStr = "i5 or i7";
            }
            this.LogInfo($"AlgorithmV12::ProcessStateOfNoneCrashTuning [{currentCPUStr}] VID");
            return vidTable;
        }

        private bool Enable_SpeedOptimizer()
        {
            bool res = false;

            if (IntelXTUHelper.TuningLib.IsIntelSpeedOptimizerSupported())
            {
                IntelXTUHelper.TuningLib.UpdateSpeedOptimizerState(true);

                var speedOptVals = IntelXTUHelper.TuningLib.GetSpeedOptimizerValues();

                // Every entry is checked, so if several match TuningID the last one's value is
                // kept.
                foreach (var soptv in speedOptVals)
                {
                    if (soptv.Id == AlgorithmV12.TuningID)
                    {
                        this.speedOptVal = soptv.Value;
                        res = true;
                    }
                }
            }
            // TuningID is logged as two-digit hex.
            this.LogInfo($"AlgorithmV12::SpeedOptimizer [{res}] [{TuningID.ToString("x2")}] [{this.speedOptVal}]");

            return res;
        }

        /// <summary>
        /// E.g. with rklVIDI7, 53 gives 100; 56 is absent and above 51 so it takes the last entry;
        /// 45 is absent and not above 51 so it takes the first entry.
        /// </summary>
        private decimal GetVIDfromTable(decimal cpuMultiplier, Dictionary<decimal, decimal> vidTable)
        {
            decimal res = 0;

            // For a multiplier missing from the table, values above 51 take the last (highest)
            // entry's offset and all others take the first entry's offset.
            if (!vidTable.ContainsKey(cpuMultiplier))
            {
                if (51 < cpuMultiplier)
                {
                    res = vidTable.Last().Value;
                }
                else
                {
                    res = vidTable.First().Value;
                }
            }
            else
            {
                res = vidTable[cpuMultiplier];
            }
            return res;
        }

        private void SaveOcprofileToJSON(List<OcProfile> ocProfiles)
        {
            string result = this.SetOCProfileToJSON(ocProfiles);

            // intelligent.json in SystemSaveDir is overwritten on each call.
            File.WriteAllText(Path.Combine(CommonConsts.SystemSaveDir, "intelligent.json"), result);
        }
    }
}
