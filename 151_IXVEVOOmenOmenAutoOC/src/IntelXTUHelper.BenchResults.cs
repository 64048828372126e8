/*
 * Handles a benchmark-finished callback. When the score is nonzero, it takes Lock, copies current
 * tuning controls and monitor readings into the shared _tempProfile, and appends a clone to
 * OcProfiles. It then calls WriteProfile and ResetParameters and sets IsBenchmarkComplete. The V12
 * path records the control chosen by AlgorithmV12.TuningID, frequency, limits and one ratio per
 * physical core. The other path divides accumulated sample sums by _profileSamplingCount.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.OmenAutoOC
{
    public partial class IntelXTUHelper
    {
        private static void CaptureBenchResultsDelegate(dynamic benchResults)
        {
            OMENEventSource.Log.Info(string.Format("enter {0}(), {1} = {2}", "CaptureBenchResultsDelegate", "BenchmarkScore", benchResults.BenchmarkScore.ToString()));
            // A zero score counts as no result: nothing is recorded, nothing is written, and
            // IsBenchmarkComplete is left untouched.
            if (benchResults.BenchmarkScore != 0)
            {
                // BenchmarkScore is assigned before Lock is taken.
                BenchmarkScore = (decimal)benchResults.BenchmarkScore;

                // The core count is read in both branches but used only by the non-V12 branch, to
                // pick its last core index.
                uint numCores = IntelXtuSdkWrapper.GetPhysicalCpuCoreCount();
                lock (Lock)
                {
                    if (AlgoVer == AlgorithmVersion.V12)
                    {
                        dynamic p0Freq = IntelXtuSdkWrapper.GetControl((uint)AlgorithmV12.TuningID);
                        decimal activeValue = (decimal)p0Freq.ActiveValue;
                        // A negative reported frequency is replaced with the control's active
                        // value divided by 10, so an active value of 45 yields 4.5.
                        if (benchResults.MaxCpuFrequency < 0)
                        {
                            OMENEventSource.Log.Info(string.Format("CaptureBenchResultsDelegate error [{0}]", benchResults.MaxCpuFrequency));

                            benchResults.MaxCpuFrequency = activeValue / 10;
                        }

                        OMENEventSource.Log.Info(string.Format("CaptureBenchResultsDelegate result [{0}] [{1}] [{2}] [{3}] [{4}] [{5}]", activeValue, benchResults.BenchmarkId, benchResults.BenchmarkScore, benchResults.HighestCpuTemperature, benchResults.MaxCpuFrequency, benchResults.Status));

                        dynamic tL = MonitorLib.GetValue(3);
                        dynamic pL = MonitorLib.GetValue(22);
                        dynamic cL = MonitorLib.GetValue(23);

                        OMENEventSource.Log.Info(string.Format("CaptureBenchResultsDelegate result Limits t [{0}] p [{1}] c [{2}]", tL, pL, cL));

                        // A fresh list is assigned on every capture, even when OcProfiles is null,
                        // so ratios from an earlier capture never carry over.
                        _tempProfile.ActiveCoreRatio = new List<decimal>();
                        if (OcProfiles != null)
                        {
                            _tempProfile.TuningID = (uint)p0Freq.Id;
                            _tempProfile.XtuScore = (decimal)benchResults.BenchmarkScore;
                            _tempProfile.MaxFrequency = (decimal)benchResults.MaxCpuFrequency;
                            _tempProfile.CpuRatio = activeValue;
                            _tempProfile.CacheRatio = (decimal)IntelXtuSdkWrapper.GetControl(76).ActiveValue;
                            _tempProfile.CoreVoltageOffset = (decimal)IntelXtuSdkWrapper.GetControl(34).ActiveValue;
                            _tempProfile.ThermalLimit = (decimal)tL;
                            _tempProfile.PowerLimit = (decimal)pL;
                            _tempProfile.CurrentLimit = (decimal)cL;
                            // Cpu_acrive_core_id is indexed by position, so it needs at least
                            // AlgorithmV12.PhyscalCore entries.
                            for (int p = 0; p < AlgorithmV12.PhyscalCore; p++)
                            {
                                dynamic coreRatio = IntelXtuSdkWrapper.GetControl((uint)OmenAutoOcConsts.Cpu_acrive_core_id[p]);
                                _tempProfile.ActiveCoreRatio.Add(coreRatio.ActiveValue);
                            }
                            // The clone is stored rather than _tempProfile itself, because
                            // _tempProfile is reused by every capture.
                            OcProfile profile = (OcProfile)_tempProfile.Clone();
                            OcProfiles.Add(profile);
                        }
                    }
                    else
                    {
                        if (OcProfiles != null)
                        {
                            _tempProfile.XtuScore = (decimal)benchResults.BenchmarkScore;
                            // These fields hold sums built up during sampling and become averages
                            // here; for example, a total of 9000 over 2 samples gives 4500.
                            _tempProfile.AverageMaxFreq /= _profileSamplingCount;
                            _tempProfile.AverageCoreVoltage /= _profileSamplingCount;
                            _tempProfile.AverageTemperature /= _profileSamplingCount;
                            // Index numCores - 1 selects the last entry for the physical core
                            // count; for example, 8 cores reads entry 7.
                            _tempProfile.CpuRatio = (decimal)IntelXtuSdkWrapper.GetControl((uint)OmenAutoOcConsts.Cpu_acrive_core_id[(int)numCores - 1]).ActiveValue;
                            _tempProfile.CacheRatio = (decimal)IntelXtuSdkWrapper.GetControl(76).ActiveValue;
                            _tempProfile.CoreVoltageOffset = (decimal)IntelXtuSdkWrapper.GetControl(34).ActiveValue;

                            OcProfile profile = (OcProfile)_tempProfile.Clone();
                            OcProfiles.Add(profile);

                            OMENEventSource.Log.Info("Add profile, CpuRatio = " + _tempProfile.CpuRatio.ToString() + ", CacheRatio = " + _tempProfile.CacheRatio.ToString() + ", CPUCoreVoltageOffset = " + _tempProfile.CoreVoltageOffset.ToString());
                        }
                    }

                    // Both branches reach these calls inside the lock, even when OcProfiles is
                    // null and no profile was added.
                    WriteProfile();
                    ResetParameters();
                }
                // This flag is set only after the lock is released.
                IsBenchmarkComplete = true;
            }
        }
    }
}
