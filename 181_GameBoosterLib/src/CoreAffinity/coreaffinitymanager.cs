/*
 * Applies and reverts CPU affinity and priority across running processes, using masks from one
 * shared CoreAffinityUtility. Boost marks the feature active, samples total processor utility and
 * asks GetCoreMask for masks. It then walks every process: system white list entries are left
 * alone, game white list entries get the first mask and High priority, and all others get the
 * second mask. Resume marks the feature inactive and puts every process back on the default mask.
 * AdjustAllCoreWhenAppLaunched reapplies the boost mask to game white list entries, with lookups
 * keyed by process id.
 */
using GameBoosterLib.ProcessOptimize;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using GameBoosterLib.SystemOptimizer;

namespace GameBoosterLib.CoreAffinity
{
    public static class CoreAffinityManager
    {
        static CoreAffinityUtility _coreAffinityUtility;

        /// <summary>
        /// Created on first access and then reused, so every method here reads the same masks, such
        /// as _defaultActiveCoreMask and _boostActiveCoreMask.
        /// </summary>
        public static CoreAffinityUtility CoreAffinityUtility { get { if (_coreAffinityUtility == null) { _coreAffinityUtility = new CoreAffinityUtility(); } return _coreAffinityUtility; } }

        [ExcludeFromCodeCoverage]
        public static bool Boost(bool isTest = false)
        {
            BoosterStatusChecker.SetStatus(SystemFeatureList.CoreAffinity, true);
            bool result = true;

            Process[] processList = Process.GetProcesses();
            OMENEventSource.Log.Info($"Core affinity API Do Boost, process count = {processList.Length}");
            // The first NextValue on a new counter commonly reads 0. The one-second sleep and
            // second read therefore supply most of the sum passed to GetCoreMask.
            PerformanceCounter pc = new PerformanceCounter("Processor Information", "% Processor Utility", "_Total", true);
            float totalCPUUtilityPercent = pc.NextValue();
            System.Threading.Thread.Sleep(1000);
            totalCPUUtilityPercent += pc.NextValue();

            var auto = CoreAffinityUtility.GetCoreMask(totalCPUUtilityPercent);//here dynamically calculate the core mask

            // Index 0 goes to game white list processes, and index 1 goes to every other process
            // not in the system white list.
            long coreMask = auto[0];
            long gameCoreMAsk = auto[1];

            // Binary text used only for logging. For example, mask 0xF0 becomes 24 zeros followed
            // by 11110000. PadLeft never truncates, so masks wider than 32 bits print in full.
            string boost_str = Convert.ToString(coreMask, 2).PadLeft(32, '0');
            StringBuilder errMsg = new StringBuilder();
            StringBuilder skipMsg = new StringBuilder();
            skipMsg.AppendLine("Process adjustment result 1:");
            foreach (var p in processList)
            {
                try
                {
                    // The system white list is checked first, so a process in both lists is
                    // skipped rather than boosted.
                    if (ProcessManagement.Instance.SystemWhiteList.ProcessTable.ContainsKey(p.Id))
                    {
                        skipMsg.AppendLine(string.Concat("--- Ignore becuz process in system white list: ", p.ProcessName ?? "<null>", "  ", p.PriorityClass.ToString()));
                        continue;
                    }
                    if (ProcessManagement.Instance.GameWhiteList.ProcessTable.ContainsKey(p.Id))
                    {
                        var y = CoreAffinityUtility.SetCoreAffinity_ByProcessObj(p, coreMask);
                        p.PriorityClass = System.Diagnostics.ProcessPriorityClass.High;
                        skipMsg.AppendLine(string.Concat("--- Set process in game white list: ", p.ProcessName ?? "<null>", "  ", p.PriorityClass.ToString(), "    ", y.ToString(), "  ", boost_str));
                    }
                    else
                    {

                        // The inner try logs a failed affinity call for one process on its own.
                        // The outer catch still covers property reads such as PriorityClass, which
                        // throw for processes this one cannot open.
                        try
                        {
                            if (!CoreAffinityUtility.SetCoreAffinity_ByProcessObj(p, gameCoreMAsk))
                                errMsg.AppendLine("--- FAIL when set affinity " + (p.ProcessName ?? "<null>"));
                        }
                        catch (Exception ex)
                        {
                            errMsg.AppendLine("--- FAIL when set affinity " + (p.ProcessName ?? "<null>") + " with Exception " + ex.ToString());
                        }
                        // Pauses 10 ms after each non-game process, so a walk over N such
                        // processes takes at least N×10 ms.
                        System.Threading.Thread.Sleep(10);
                    }

                }
                catch (Exception ex)
                {
                    errMsg.AppendLine("--- FAIL when set affinity " + (p.ProcessName ?? "<null>") + " with Exception " + ex.ToString());
                }
                if (isTest)
                    break;

            }
            OMENEventSource.Log.Info("Core affinity API Do Boost Information ==> " + skipMsg.ToString() + errMsg.ToString());
            return result;
        }
        [ExcludeFromCodeCoverage]
        public static bool Resume(bool isTest = false)
        {
            BoosterStatusChecker.SetStatus(SystemFeatureList.CoreAffinity, false);
            bool result = true;
            Process[] processList = Process.GetProcesses();
            OMENEventSource.Log.Info($"Core affinity API Do Resume, process count = {processList.Length}");
            foreach (var p in processList)
            {
                try
                {
                    // With isTest, no affinity is changed and the loop ends after the first
                    // process. Otherwise, result turns false once any call returns false, while an
                    // exception is only logged and leaves result unchanged.
                    if (!isTest)
                    {
                        result &= CoreAffinityUtility.SetCoreAffinity_ByProcessObj(p, CoreAffinityUtility._defaultActiveCoreMask);
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("Core affinity Resume API Exception " + p.ProcessName + " : " + ex.Message);
                }
                if (isTest)
                {
                    break;
                }
            }

            return result;
        }
        [ExcludeFromCodeCoverage]
        public static void AdjustAllCoreWhenAppLaunched()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Core affinity API Adjust All Core affinity When boosting and games launched, game count " + ProcessManagement.Instance.GameWhiteList.ProcessTable.Count);
            string b_str = Convert.ToString(CoreAffinityUtility._boostActiveCoreMask, 2).PadLeft(32, '0');
            foreach (var p in ProcessManagement.Instance.GameWhiteList.ProcessTable)
            {
                Process proc = p.Value;
                try
                {
                    // Priority is raised to High only when the affinity call succeeded. The log
                    // line records name, id, priority, the priority boost flag, the result and the
                    // mask.
                    var ret = CoreAffinityUtility.SetCoreAffinity_ByProcessObj(proc, CoreAffinityUtility._boostActiveCoreMask);
                    if (ret) proc.PriorityClass = System.Diagnostics.ProcessPriorityClass.High;
                    sb.AppendLine(string.Format("-ad {0} done {1} p={2} e={3} s={4} {5}", proc.ProcessName, proc.Id, proc.PriorityClass.ToString(), proc.PriorityBoostEnabled.ToString(), ret.ToString(), b_str));

                }
                catch (Exception ex)
                {
                    sb.AppendLine(string.Format("-ad {0} ex {1} {2} {3}", proc.ProcessName, proc.Id, b_str, ex.ToString()));
                }
            }
            OMENEventSource.Log.Info(sb.ToString());
        }
    }
}
