/*
 * Wraps Intel's overclocking and benchmark SDK behind static methods that choose between two
 * library instances based on the installed XTU service version. The static constructor runs once
 * and reads the version of XtuService.exe. Before building the "old" instance it copies an SQLite
 * DLL into the Auto-OC folder. Either way it publishes the chosen instance as OcSdk and the
 * benchmark singleton as BenchLib. Each public method then branches on IsNewVer and forwards to
 * that instance. Callers register callbacks through SetupTune and BenchmarkSet, which store them
 * in static delegates that the SDK events invoke.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Intel.Overclocking.SDK;
using IXTU = Intel.Overclocking.SDK;
using IBSDK = Intel.Benchmark.SDK;
using System.IO;
using IXVEVO.Omen.Core.Common.Utilities;
using Microsoft.Win32;

namespace IXVEVO.Omen.OmenAutoOC
{
    class IntelXtuSdkWrapper
    {
        /// <summary>
        /// Resolved for the running process, so a 32-bit process on 64-bit Windows gets the x86
        /// Program Files folder.
        /// </summary>
        static readonly string PATH_PROGRAM_FILES = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        /// <summary>
        /// Destination folder for the SQLite DLL copied by UpdateOldSdkLibsToRuningFolder.
        /// </summary>
        static readonly string PATH_AUTOOC = Path.Combine(PATH_PROGRAM_FILES, @"IXVEVO\Auto-OC");
        /// <summary>
        /// The static constructor assigns only one of these two fields, chosen by IsNewVer, and the
        /// other stays null. Forwarding methods therefore must test IsNewVer before touching either
        /// one.
        /// </summary>
        static IntelOverclockingLibrary _oldOcSdkInstance { get; set; }
        static IntelOverclockingLibrary _newOcSdkInstance { get; set; }

        /// <summary>
        /// Set once in the static constructor. Changing it later through the public setter would
        /// route calls to the instance that was never created.
        /// </summary>
        public static bool IsNewVer { get; set; } 
        /// <summary>
        /// Typed as object so callers, and the generic TuningTest, reach TuningLib through dynamic
        /// binding.
        /// </summary>
        public static object OcSdk { get; set; }
        public static object BenchLib { get; set; }

        /// <summary>
        /// Runs before the first use of any member. An exception anywhere here fails type
        /// initialization, and every later access to the class then throws
        /// TypeInitializationException.
        /// </summary>
        static IntelXtuSdkWrapper()
        {
            IsNewVer = CheckIfNewXtuSdkVersion();
            OMENEventSource.Log.Info($"IsNewVer = {IsNewVer}");

            if (IsNewVer)
            {
                _newOcSdkInstance = new IntelOverclockingLibrary();
                var benchLib = IBSDK.Profile.BenchmarkLibrary.Instance;

                OcSdk = _newOcSdkInstance;
                BenchLib = benchLib;
            }
            else
            {
                // Must run before the old instance is constructed, so the copied DLL is already in
                // the Auto-OC folder when that constructor runs.
                UpdateOldSdkLibsToRuningFolder();

                _oldOcSdkInstance = new IntelOverclockingLibrary();
                var benchLib = IBSDK.Profile.BenchmarkLibrary.Instance;

                OcSdk = _oldOcSdkInstance;
                BenchLib = benchLib;
            }
        }
        /// <summary>
        /// Searches only the top level of Auto-OC\oldSdk for System.Data.SQLite.dll and overwrites
        /// any copy already in Auto-OC. It logs "Done" or "Fail". GetFiles throws
        /// DirectoryNotFoundException if oldSdk does not exist.
        /// </summary>
        private static void UpdateOldSdkLibsToRuningFolder()
        {
            var source = Path.Combine(PATH_PROGRAM_FILES, @"IXVEVO\Auto-OC\oldSdk");

            DirectoryInfo dir = new DirectoryInfo(source);

            // string.Equals here is ordinal and case-sensitive, so a file named differently only
            // by case is not matched and the Fail message is logged.
            FileInfo theFile = dir.GetFiles().FirstOrDefault(x => x.Name.Equals("System.Data.SQLite.dll"));
            string msg = "Copy System.Data.SQLite.dll Fail";

            if (theFile != null)
            {
                var targetFileName = Path.Combine(PATH_AUTOOC, "System.Data.SQLite.dll");
                theFile.CopyTo(targetFileName, true);
                msg = "Copy System.Data.SQLite.dll Done";
            }
            OMENEventSource.Log.Info($"{msg}");
        }

        /// <summary>
        /// Recursively copies a folder tree, overwriting existing files. A missing source returns
        /// silently, and a missing destination is created. Any file whose name contains "_old" or
        /// "-116" is skipped at every level.
        /// </summary>
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            OMENEventSource.Log.Info($"enter DirectoryCopy");
            // Get the files in the directory
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            OMENEventSource.Log.Info($"dir = {dir.FullName}");

            // If the source doesn't exist, return.
            if (!dir.Exists)
            {
                return;
            }

            // Subdirectories are listed before any copying, and are used only when copySubDirs is
            // true.
            DirectoryInfo[] dirs = dir.GetDirectories();
            
            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the file contents of the directory to copy.
            FileInfo[] files = dir.GetFiles();

            foreach (FileInfo file in files)
            {
                OMENEventSource.Log.Info($"file = " + file.Name);

                //don't copy *_old.dll, or XtuCore_116.dll
                if ((!file.Name.Contains("_old")) && (!file.Name.Contains("-116")))
                {
                    OMENEventSource.Log.Info($"copy file..." + file.Name);
                    // Create the path to the new copy of the file.
                    string temppath = Path.Combine(destDirName, file.Name);
                    // Copy the file.
                    file.CopyTo(temppath, true);
                }
            }

            // If copySubDirs is true, copy the subdirectories.
            if (copySubDirs)
            {
                // copySubDirs is passed down unchanged, so each nested level applies the same
                // filter and keeps recursing.
                foreach (DirectoryInfo subdir in dirs)
                {
                    // Create the subdirectory.
                    string temppath = Path.Combine(destDirName, subdir.Name);

                    // Copy the files and overwrite the destination files if they already exist.
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }

        /// <summary>
        /// Decides which SDK path to use from the file version of XtuService.exe at a fixed
        /// SysWOW64 path. The first two version parts are concatenated as text and parsed. Example:
        /// parts "7" and "9" give "79", which counts as new, while "7" and "5" give 75, which
        /// counts as old. Text that does not parse also returns false.
        /// </summary>
        private static bool CheckIfNewXtuSdkVersion()
        {
            string xtuPath = @"C:\Windows\SysWOW64\XtuService.exe"; //works for new
            var xtuVersions = UtilitySingleton.Instance.GetFileVersion(xtuPath);
            string xtuVer = xtuVersions[0] + xtuVersions[1];
            bool is92 = false;
            OMENEventSource.Log.Info($"CheckIfNewXtuSdkVersion(), xtuVer = " + xtuVer);
            // The inner if has no braces of its own, so the block below belongs to it. Both
            // conditions must hold for true.
            if (Int32.TryParse(xtuVer, out int ver))
                if (ver >= 79)
            { 
                is92 = true;
            }
            return is92;
        }
        /// <summary>
        /// Builds one or two proposals, sends them to OcSdk's TuningLib.ProposeChange through
        /// dynamic binding, and returns how many result entries come back. Id and Value are set on
        /// a boxed default struct through dynamic. That box is unboxed into the list when added, so
        /// the list holds the filled-in values.
        /// </summary>
        static int TuningTest<TProposal, TResult>(uint id, decimal value) where TProposal : struct where TResult: struct
        {
            // Filled by ProposeChange but never read, so the reboot requirement is discarded.
            bool requriesReboot;
            List<TProposal> proposalList = new List<TProposal>();
            // This list is replaced by the out argument of ProposeChange, and only that returned
            // list is counted.
            List<TResult> deltaList = new List<TResult>();

            dynamic clientProposal = Activator.CreateInstance<TProposal>();
            clientProposal.Id = id;
            clientProposal.Value = value;
            proposalList.Add(clientProposal);

            //special case for vLLC - Cache Voltage Offset". When tune vLLC, need to tune vLLC Cache Voltage Offset as well
            if (id == 34)
            {
                OMENEventSource.Log.Info($"need to tune the cache voltage offset as well");
                dynamic clientProposaVLC_CachForMtl = Activator.CreateInstance<TProposal>();
                clientProposaVLC_CachForMtl.Id = (uint)79;
                clientProposaVLC_CachForMtl.Value = value;
                proposalList.Add(clientProposaVLC_CachForMtl);
            }

            ((dynamic)OcSdk).TuningLib.ProposeChange(proposalList, out requriesReboot, out deltaList);
            // Uses LINQ Count() over the returned list, which here equals the list's Count
            // property.
            return deltaList.Count();
        }

        /// <summary>
        /// Like the forwarders below, this touches only the instance that the static constructor
        /// created for the current IsNewVer value.
        /// </summary>
        public static bool SystemInfoLib_InitializeCheck()
        {
            if (IsNewVer)
            {
                return _newOcSdkInstance.SystemInfoLib.InitializeCheck();
            }
            else
            {
                return _oldOcSdkInstance.SystemInfoLib.InitializeCheck();
            }
        }

        public static void SystemInfoLib_Initialize()
        {
            if (IsNewVer)
            {
                _newOcSdkInstance.SystemInfoLib.Initialize();
            }
            else
            {
                _oldOcSdkInstance.SystemInfoLib.Initialize();
            }
        }

        public static string GetOverclockingClientVersion()
        {
            if (IsNewVer)
            {
                return _newOcSdkInstance.SystemInfoLib.ServiceInfo.GetOverclockingClientVersion();
            }
            else
            {
                return _oldOcSdkInstance.SystemInfoLib.ServiceInfo.GetOverclockingClientVersion();
            }
        }

        public static bool IsOverclockSupported()
        {
            if (IsNewVer)
            {
                return _newOcSdkInstance.SystemInfoLib.Processor.IsOverclockSupported();
            }
            else
            {
                return _oldOcSdkInstance.SystemInfoLib.Processor.IsOverclockSupported();
            }
        }

        public static uint GetPhysicalCpuCoreCount()
        {
            if (IsNewVer)
            {
                return _newOcSdkInstance.SystemInfoLib.Processor.GetPhysicalCpuCoreCount();
            }
            else
            {
                return _oldOcSdkInstance.SystemInfoLib.Processor.GetPhysicalCpuCoreCount();
            }
        }

        public static uint GetPhysicalCpuSmallCoreCount()
        {
            if (IsNewVer)
            {
                return _newOcSdkInstance.SystemInfoLib.Processor.GetPhysicalCpuEfficientCoreCount();
            }
            else
            {
                return _oldOcSdkInstance.SystemInfoLib.Processor.GetPhysicalCpuEfficientCoreCount();
            }
        }

        public static string GetProcessorFamily()
        {
            if (IsNewVer)
            {
                // The null-conditional keeps a null family as null rather than throwing. ToLower
                // uses the current culture.
                return _newOcSdkInstance.SystemInfoLib.Processor.ProcessorFamily()?.ToLower();
            }
            else
            {
                return _oldOcSdkInstance.SystemInfoLib.Processor.ProcessorFamily()?.ToLower();
            }
        }

        public static uint GetLogicalCpuCoreCount()
        {
            if (IsNewVer)
            {
                return _newOcSdkInstance.SystemInfoLib.Processor.GetLogicalCpuCoreCount();
            }
            else
            {
                return _oldOcSdkInstance.SystemInfoLib.Processor.GetLogicalCpuCoreCount();
            }
        }

        public static string GetBrandString()
        {
            if (IsNewVer)
            {
                return _newOcSdkInstance.SystemInfoLib.Processor.GetBrandString();
            }
            else
            {
                return _oldOcSdkInstance.SystemInfoLib.Processor.GetBrandString();
            }

        }

        public static void ProfileLib_Initialize()
        {
            if (IsNewVer)
            {
                _newOcSdkInstance.ProfileLib.Initialize();
            }
            else
            {
                _oldOcSdkInstance.ProfileLib.Initialize();
            }
        }

        public static dynamic GetDefaultProfile()
        {
            if (IsNewVer)
            {
                return _newOcSdkInstance.ProfileLib.GetDefaultProfile();
            }
            else
            {
                return _oldOcSdkInstance.ProfileLib.GetDefaultProfile();
            }
        }

        public static void TuningLib_Initialize()
        {
            if (IsNewVer)
            {
                _newOcSdkInstance.TuningLib.Initialize();
            }
            else
            {
                _oldOcSdkInstance.TuningLib.Initialize();
            }
        }
        
        /// <summary>
        /// Each of these four handlers forwards to the stored callback. They are subscribed only in
        /// SetupTune, after the callbacks are assigned, but a null callback passed there would
        /// throw when the event fires.
        /// </summary>
        private static void NewOnProposeChangeComplete(List<IXTU.Tuning.ClientTuningProposalResult> proposalDelta, bool requriesReboot)
        {
            OnProposeChanges(proposalDelta, requriesReboot);
        }
        private static void NewOnApplyChanged(IXTU.Tuning.ApplyChangeStatus status)
        {
            OnApplyChanges(status);
        }
        private static void OldOnProposeChangeComplete(List<IXTU.Tuning.ClientTuningProposalResult> proposalDelta, bool requriesReboot)
        {
            OnProposeChanges(proposalDelta, requriesReboot);
        }
        private static void OldOnApplyChanged(IXTU.Tuning.ApplyChangeStatus status)
        {
            OnApplyChanges(status);
        }

        /// <summary>
        /// Assigns the callbacks before subscribing, so an event raised right after subscription
        /// already finds them set. Calling this again adds another subscription. Each later event
        /// would then invoke the newest callbacks once per call made.
        /// </summary>
        public static void SetupTune(Action<object, bool> onProposeChanges, Action<object> onApplyChanges)
        {
            OnProposeChanges = onProposeChanges;
            OnApplyChanges = onApplyChanges;

            if (IsNewVer)
            {
                _newOcSdkInstance.TuningLib.ProposeChangeComplete += NewOnProposeChangeComplete;
                _newOcSdkInstance.TuningLib.ApplyChangeComplete += NewOnApplyChanged;
            }
            else
            {
                _oldOcSdkInstance.TuningLib.ProposeChangeComplete += OldOnProposeChangeComplete;
                _oldOcSdkInstance.TuningLib.ApplyChangeComplete += OldOnApplyChanged;
            }
        }

        /// <summary>
        /// Both branches use the same proposal and result types, so the outcome depends only on
        /// which instance OcSdk holds.
        /// </summary>
        public static int TuningTest(uint id, decimal value)
        {
            if (IsNewVer)
            {
                return TuningTest<Intel.Overclocking.SDK.Tuning.ClientTuningProposal, Intel.Overclocking.SDK.Tuning.ClientTuningProposalResult>(id, value);
            }
            else
            {
                return TuningTest<Intel.Overclocking.SDK.Tuning.ClientTuningProposal, Intel.Overclocking.SDK.Tuning.ClientTuningProposalResult>(id, value);
            }
        }
        
        /// <summary>
        /// Returned as dynamic, so members of the control are resolved at the caller's use site.
        /// </summary>
        public static dynamic GetControl(uint id)
        {
            if (IsNewVer)
            {
                return _newOcSdkInstance.TuningLib.GetControl(id);
            }
            else
            {
                return _oldOcSdkInstance.TuningLib.GetControl(id);
            }

        }

        public static void MonitorLib_Initialize()
        {
            if (IsNewVer)
            {
                _newOcSdkInstance.MonitoringLib.Initialize();
            }
            else
            {
                _oldOcSdkInstance.MonitoringLib.Initialize();
            }
        }

        /// <summary>
        /// Both benchmark handlers forward to BenchmarkfullRunCompletedCallback, which BenchmarkSet
        /// assigns before subscribing either handler.
        /// </summary>
        static void NewCaptureBenchResultsDelegate(IBSDK.Profile.XtuBenchmarkData benchResults)
        {
            BenchmarkfullRunCompletedCallback(benchResults);
        }

        static void OldCaptureBenchResultsDelegate(IBSDK.Profile.XtuBenchmarkData benchResults)
        {
            BenchmarkfullRunCompletedCallback(benchResults);
        }

        /// <summary>
        /// Null until BenchmarkSet is called. Each call replaces the value, so the latest callback
        /// is the one used.
        /// </summary>
        static Action<object> BenchmarkfullRunCompletedCallback;

        /// <summary>
        /// Null until SetupTune assigns them. Each later SetupTune call replaces them.
        /// </summary>
        static Action<object, bool> OnProposeChanges;
        static Action<object> OnApplyChanges;

        /// <summary>
        /// Subscribes to the benchmark singleton's events through dynamic binding, with typed
        /// Action delegates matching the event signatures. The progress callback is attached
        /// directly rather than stored, so repeated calls stack extra progress handlers that all
        /// fire.
        /// </summary>
        public static void BenchmarkSet(Action<object> callbackResult, Action<double> callbackProgress)
        {
            BenchmarkfullRunCompletedCallback = callbackResult;

            if (IsNewVer)
            {
                dynamic benchLib = BenchLib;

                benchLib.BenchmarkfullRunCompleted += new Action<Intel.Benchmark.SDK.Profile.XtuBenchmarkData>(NewCaptureBenchResultsDelegate);

                benchLib.BenchMarkPercentDone += new Action<double>(callbackProgress);
            }
            else
            {
                dynamic benchLib = BenchLib;

                benchLib.BenchmarkfullRunCompleted += new Action<Intel.Benchmark.SDK.Profile.XtuBenchmarkData>(OldCaptureBenchResultsDelegate);

                benchLib.BenchMarkPercentDone += new Action<double>(callbackProgress);
            }
        }

        /// <summary>
        /// Creates a fresh tuning profile on each call and returns it as dynamic. Both branches
        /// build the same type.
        /// </summary>
        public static dynamic CreateXtuTuningProfile()
        {
            dynamic xbsp = null;
            if (IsNewVer)
            {
                xbsp = new IXTU.Profile.XtuTuningProfile();
            }
            else
            {
                xbsp = new IXTU.Profile.XtuTuningProfile();
            }
            return xbsp;
        }

        /// <summary>
        /// Returns true only when state equals ImportState.Success. The comparison is bound at
        /// runtime using the actual type of state. The initial 0 is always overwritten before the
        /// comparison.
        /// </summary>
        public static bool IsProfileStateSuccess(dynamic state)
        {
            dynamic Success = 0;
            if (IsNewVer)
            {
                Success = IXTU.Profile.ImportState.Success;
            }
            else
            {
                Success = IXTU.Profile.ImportState.Success;
            }

            return state == Success;
        }
    }
}
