/*
 * Drives CPU tuning through the XTU SDK wrapper. It registers callbacks for benchmark progress and
 * for proposed and applied changes, and those callbacks share static state: BechmarkTimeout under
 * LockBenchmark, plus NeedReboot, RebootOnApply and CanRunBenchmark. It builds a map of test items
 * keyed by plan id times 256 plus an index, then turns that map into TuningObject trees. Tune and
 * AdjustCpuCoreRatio call ApplyChanges only after TuningTest returns a positive value.
 */
using System;
using System.Runtime.CompilerServices;
using IXVEVO.Omen.Core.Common.Utilities;
using System.Linq.Expressions;
using System.Threading;

namespace IXVEVO.Omen.OmenAutoOC
{ 
    public partial class IntelXTUHelper
    {
        /// <summary>
        /// Any positive percentage resets BechmarkTimeout to 0. The reset is taken under
        /// LockBenchmark so it does not race other code using that counter.
        /// </summary>
        private static void CaptureProgressDelegate(double percentage)
        {
            OMENEventSource.Log.Info("enter CaptureProgressDelegate(), percentage = " + percentage); 
            lock (LockBenchmark)
            {
                if (percentage > 0)
                {
                    BechmarkTimeout = 0;
                }
            }
            // This is an exact comparison, so only a report of exactly 50 updates the UI; 49.5 or
            // 51 does not.
            if (percentage == 50)
            {
                UIHelper.UpdateProgress(0, 1);
            }
        }
        public static void BenchmarkSet()
        {
            #region Guardian Code

            // Set up benchmarking and capture the benchmark results and progress using delegates.
            IntelXtuSdkWrapper.BenchmarkSet(CaptureBenchResultsDelegate, CaptureProgressDelegate);

            #endregion
        }

        private static void OnProposeChangeComplete(dynamic proposalDelta, bool requriesReboot)
        {
            // Stops at the first entry whose RebootRequired is true. NeedReboot is only ever set
            // here, never cleared.
            foreach (var p in proposalDelta)
            {
                if (p.RebootRequired)
                {
                    NeedReboot = true;
                    return;
                }
            }
        }
        private static void onApplyChanged(dynamic status)
        {
            // A status of 0 turns an earlier reboot requirement from OnProposeChangeComplete into
            // RebootOnApply. Any non-zero status sets CanRunBenchmark to false.
            if ((int)status == 0)
            {
                if (NeedReboot)
                {
                    RebootOnApply = true;
                }
            }
            else
            {
                CanRunBenchmark = false;
            }
        }
        public static void SetupTune()
        {
            IntelXtuSdkWrapper.SetupTune(OnProposeChangeComplete, onApplyChanged);
        }
        public static void CreateTunningMap()
        {
            foreach (var p in OmenAutoOcConsts.TurningPlanVoltage)
            {
                // Each plan id p owns the key range starting at p*256. For p=34 the keys are 8704,
                // 8705 and so on, one per core control. For p=79 the single key 20224 maps to 76.
                // Any other p adds nothing.
                uint key = p * 256u;

                uint count = 0;
                var coreCntDecimal = (decimal)IntelXtuSdkWrapper.GetPhysicalCpuCoreCount();
                switch (p)
                {
                    case 34:
                        if (true == IsActiveCoreMode)
                        {
                            foreach (var coreId in OmenAutoOcConsts.Cpu_acrive_core_id)
                            {
                                uint id = (uint)coreId;
                                _tuningTestItems.Add(key++, id);
                                count += 1;
                                // The check runs after each add, so with 8 physical cores exactly
                                // 8 entries are added. Even a count of 0 still adds the first
                                // entry.
                                if (count >= coreCntDecimal)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            foreach (var coreId in OmenAutoOcConsts.Cpu_core_id)
                            {
                                uint id = (uint)coreId;
                                _tuningTestItems.Add(key++, id);
                                count += 1;
                                if (count >= coreCntDecimal)
                                {
                                    break;
                                }
                            }
                        }
                        break;
                    case 79:
                        _tuningTestItems.Add(key, 76u);
                        break;
                }
            }
        }
        /// <summary>
        /// Creating tuning objects recursively based on the map _tuningTestItems
        /// </summary>
        private static TuningObject CreateTuningObj(uint key)
        {
            // Follows consecutive keys key, key+1, … and links each found item through Next until
            // a key is missing. It returns null when the first key is absent, and the recursion
            // depth equals the length of the run.
            TuningObject obj = null;
            uint target;
            if (_tuningTestItems.TryGetValue(key, out target))
            {
                obj = new TuningObject();
                if (_idDictionary.TryGetValue(target, out string name))
                    obj.Name = name;
                else
                    obj.Name = null;
                obj.Child = null;
                obj.Id = target;
                // _profileIDList is indexed by the mapped target id, not by the map key.
                obj.Value = _profileIDList[obj.Id];
                obj.Next = CreateTuningObj(key + 1);
            }
            return obj;
        }
        /// <summary>
        /// Creating whole tuning flow
        /// </summary>
        public static void CreateTurningFlow()
        {
            // Step 1: Creating map
            OnMapCreate();

            // Step 2: Creating tuning flow;
            foreach (var id in OmenAutoOcConsts.TurningPlanVoltage)
            {
                // Each voltage-plan id becomes a top-level object whose Child is the chain
                // starting at id*256. Unlike CreateTuningObj, this uses the indexer on
                // _idDictionary, so a name must exist for every plan id.
                TuningObject obj = new TuningObject();
                obj.Id = id;
                obj.Name = _idDictionary[obj.Id];
                obj.Value = _profileIDList[obj.Id];
                obj.Child = CreateTuningObj(obj.Id * 256u);
                TurningObjectList.Add(obj);
            }
        }
        public static int TuningTest(uint tId, decimal tValue)
        {
            return IntelXtuSdkWrapper.TuningTest(tId, tValue);
        }
        /// <summary>
        /// Tuning
        /// </summary>
        public static bool Tune(uint id, decimal value)
        {
            bool ret = false;
            OMENEventSource.Log.Info($"TuningTest(0x{id:X}, {value})");

            // Changes are applied only when TuningTest returns a positive result. The sleep
            // afterwards delays the caller by DelayShort before it returns true.
            if (TuningTest(id, value) > 0)
            {
                bool success = false;
                OMENEventSource.Log.Info("ApplyChanges()");
                TuningLib.ApplyChanges(success);
                Thread.Sleep(DelayShort);
                ret = true;
            }

            return ret;
        }
        public static bool IsCpuCoreRatioAdjusted()
        {
            uint index = IntelXtuSdkWrapper.GetPhysicalCpuCoreCount();
            // Uses the element at (core count − 1); with 8 cores that is element 7. The result is
            // true when that control's active ratio is below the saved CpuAcoresRatio.
            var cpuCoreId = OmenAutoOcConsts.Cpu_acrive_core_id[(int)index - 1];
            var obj = IntelXtuSdkWrapper.GetControl((uint)cpuCoreId);
            AutoOcSettings autoOcSettings = new AutoOcSettings();
            var powerSetting = autoOcSettings.ReadOcObject();
            return obj.ActiveValue < powerSetting.CpuAcoresRatio;
        }

        /// <summary>
        /// For tuning CPU A-core ratio via XTU SDK 
        /// </summary>
        /// <param name="offsetValue">The delta value to be increased or decreased for A-core ratio</param>
        public static bool AdjustCpuCoreRatio(decimal offsetValue)
        {
            uint index = IntelXtuSdkWrapper.GetPhysicalCpuCoreCount();
            AutoOcSettings autoOcSettings = new AutoOcSettings();
            var powerSetting = autoOcSettings.ReadOcObject();
            bool retVal = false;
            OMENEventSource.Log.Info("enter AdjustCpuCoreRatio(), offsetValue = " + offsetValue);
            uint cpuCoreId = (uint)OmenAutoOcConsts.Cpu_acrive_core_id[0];
            uint cpuCoreIdMax = (uint)OmenAutoOcConsts.Cpu_acrive_core_id[(int)index - 1];
            var obj = IntelXtuSdkWrapper.GetControl(cpuCoreIdMax);
            decimal adjustedValue = obj.ActiveValue + offsetValue;
            OMENEventSource.Log.Info($"Active value of max active core = {obj.ActiveValue.ToString()}");

            // A positive offset targets the control at (core count − 1); zero or a negative offset
            // targets element 0.
            uint uCoreId = (offsetValue > 0.0M) ? cpuCoreIdMax : cpuCoreId;

            // Adjusts only when the new value lands within 1 of the saved ratio. With target 52
            // and active 50, an offset of +1 gives 51, which proceeds. With active 52 and +1 the
            // result is 53, which is clamped to 52. With active 48 and +1 the result is 49, three
            // away, so it is skipped.
            if (Math.Abs(adjustedValue - powerSetting.CpuAcoresRatio) <= 1.0M)
            {
                OMENEventSource.Log.Info("TuningTest(), cpuCoreId = " + uCoreId + ", adjustedValue = " + adjustedValue);
                if (adjustedValue > powerSetting.CpuAcoresRatio)
                {
                    adjustedValue = powerSetting.CpuAcoresRatio;
                    OMENEventSource.Log.Info("change adjustedValue to " + adjustedValue);
                }
                if (TuningTest(uCoreId, adjustedValue) > 0)
                {
                    bool success = false;
                    OMENEventSource.Log.Info("enter ApplyChanges()");
                    TuningLib.ApplyChanges(success);
                    retVal = true;
                }
            }
            else
                OMENEventSource.Log.Info($"No adjustment! active value = {obj.ActiveValue.ToString()}, Auto-OC value = {powerSetting.CpuAcoresRatio.ToString()}");
            return retVal;
        }
    }
}
