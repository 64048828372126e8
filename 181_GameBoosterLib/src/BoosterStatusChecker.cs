/*
 * Records which boost features are active in registry-backed storage and undoes them later.
 * SetStatus writes a "True"/"False" string under the feature's key, and Check reads every key
 * back, running that feature's restore action when the stored value is true. Each restore action
 * clears its own flag, so a second Check finds nothing to do. Only Processor, CoreAffinity and DVR
 * have both a key and an action; the other features are skipped.
 */
using IXVEVO.Omen.Core.Logger;
using GameBoosterLib.SystemOptimizer;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace GameBoosterLib
{
    /// <summary>
    /// Core: System status checker.
    /// </summary>
    public class BoosterStatusChecker
    {
        private const string GameBoosterRootGlobalFullPath = @"SOFTWARE\IXVEVO\OMEN Ally\GameBooster";
        private const string DVRBoostedKey = "DVRBoosted";
        private const string ProcessorBoostedKey = "ProcessorBoosted";
        private const string CoreAffinityBoostedKey = "CoreAffinityBoosted";
        private static IXVEVO.Omen.Core.Common.Storage.IStorage _storage = null;

        /// <summary>
        /// Created on first access and reused by every later call.
        /// </summary>
        public static IXVEVO.Omen.Core.Common.Storage.IStorage Storage
        {
            get
            {
                if (_storage == null)
                    _storage = new IXVEVO.Omen.Core.Common.Storage.RegistryStorage(GameBoosterRootGlobalFullPath);
                return _storage;
            }
        }


        /// <summary>
        /// A null key means the feature's state is not stored, so Check and SetStatus both skip it.
        /// </summary>
        private static readonly Dictionary<GameBoosterLib.SystemOptimizer.SystemFeatureList, string> _registryKeyTable = new Dictionary<SystemFeatureList, string>()
        {
            {SystemFeatureList.Processor, ProcessorBoostedKey},
            {SystemFeatureList.Memory, null},
            {SystemFeatureList.FilePrintSharing, null},
            {SystemFeatureList.AutomaticUpdate, null},
            {SystemFeatureList.Clipboard, null},
            {SystemFeatureList.WindowsHotkey, null},
            {SystemFeatureList.CoreAffinity, CoreAffinityBoostedKey},
            {SystemFeatureList.GPUPriorityMaxine, null},
            {SystemFeatureList.DVR, DVRBoostedKey}
        };

        /// <summary>
        /// Must hold an entry for each feature that has a key, because Check looks the action up by
        /// the same enum value.
        /// </summary>
        private static readonly Dictionary<GameBoosterLib.SystemOptimizer.SystemFeatureList, Action> _actionTable = new Dictionary<SystemFeatureList, Action>()
        {
            {SystemFeatureList.Processor, ProcessorRestore},
            {SystemFeatureList.Memory, null},
            {SystemFeatureList.FilePrintSharing, null},
            {SystemFeatureList.AutomaticUpdate, null},
            {SystemFeatureList.Clipboard, null},
            {SystemFeatureList.WindowsHotkey, null},
            {SystemFeatureList.CoreAffinity, CoreAffinityRestore},
            {SystemFeatureList.GPUPriorityMaxine, null},
            {SystemFeatureList.DVR, DVRRestore}
        };

        /// <summary>
        /// Checks stored system statues and restores them if needed.
        /// </summary>
        public static void Check()
        {
            OMENTrace.Log.Info("Check: Begin check");
            foreach (KeyValuePair<SystemFeatureList, string> pair in _registryKeyTable)
            {
                if (pair.Value != null)
                {
                    object isBoosted = Storage.GetValue(pair.Value);
                    // bool.Parse accepts "True" or "False" in any case and throws on any other
                    // text, which stops the loop for the remaining features.
                    if (isBoosted != null && bool.Parse(isBoosted.ToString()))
                    {
                        OMENTrace.Log.Info($"{nameof(Check)}: Restore {pair.Key}");
                        // For example, a stored "True" under ProcessorBoosted runs
                        // ProcessorRestore, which writes "False" back.
                        _actionTable[pair.Key]?.Invoke();
                    }
                }
            }
        }      

        public static void SetStatus(SystemFeatureList feature, bool status)
        {
            // The indexer throws if the feature is missing from the table; a null or empty key
            // makes the call do nothing.
            if (!string.IsNullOrEmpty(_registryKeyTable[feature]))
            {
                Storage.SetValue(_registryKeyTable[feature], status.ToString());
            }
        }

        private static void DVRRestore()
        {
            OMENTrace.Log.Info($"{nameof(DVRRestore)}: Entry");
            // Writes HistoricalCaptureEnabled as DWord 1 through the DVR optimizer's own storage
            // before clearing the flag.
            GameDVROptimizer.Storage.SetValue("", "HistoricalCaptureEnabled", 1, RegistryValueKind.DWord);
            Storage.SetValue(DVRBoostedKey, bool.FalseString);
        }

        private static void ProcessorRestore()
        {
            OMENTrace.Log.Info($"{nameof(ProcessorRestore)}: Entry");
            // Runs on a background task, so the flag below is cleared without waiting for the
            // processor work to finish.
            Task.Run(() =>
            {
                // If Resume returns false, the processor settings are reset to defaults instead.
                if (!ProcessorOptimizer.Resume())
                    ProcessorOptimizer.RestoreDefault();
            });
            Storage.SetValue(ProcessorBoostedKey, bool.FalseString);
        }

        private static void CoreAffinityRestore()
        {
            OMENTrace.Log.Info($"{nameof(CoreAffinityRestore)}: Entry");
            // Started without being awaited; the flag is cleared right after the task is queued.
            Task.Run(() =>
            {
                CoreAffinity.CoreAffinityManager.Resume(false);
            });
            Storage.SetValue(CoreAffinityBoostedKey, bool.FalseString);
        }
    }
}
