using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.NVidiaApi;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PipeUtility.DataType;
using IXVEVO.Omen.Core.Common.PowerControl;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.Logger.APIs;
using Newtonsoft.Json;
using Windows.ApplicationModel;

namespace IXVEVO.Omen.OmenInstallMonitor
{
    /// <summary>
    /// All state is static and shared by the startup path, the timer and file-watcher callbacks,
    /// and the pipe callback.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Base mutex name for the long-running monitor. Each one-shot command appends its own
        /// suffix, so "-update" locks "OmenInstallMonitor-update". That lets a command run while
        /// the monitor still holds the base name, while two launches of the same command cannot
        /// overlap.
        /// </summary>
        const string MutexID = "OmenInstallMonitor";
        const string MutexIDinit = MutexID + "-init";
        const string MutexIDadminInstall = MutexID + "-adminInstall";
        const string MutexIDupdate = MutexID + "-update";
        const string MutexIDdeinit = MutexID + "-deinit";
        const string MutexIDrestoreForEcoMode = MutexID + "-restoreForEcoMode";
        /// <summary>
        /// Subkey under the root given to _registry. ReceiveMsg writes the saved eco-mode values
        /// here, and RestoreForEcoMode reads and then deletes them.
        /// </summary>
        const string GlobalRegSubKey = @"Settings\OmenInstallMonitor";

        /// <summary>
        /// Holds the mutex from the latest IsAnotherInstanceRunning call; the static reference
        /// keeps that object alive while the process runs.
        /// </summary>
        static Mutex _mutex = null;
        /// <summary>
        /// Value Main returns after the message loop ends; nothing in this file assigns it after
        /// startup, so that path returns 0.
        /// </summary>
        static int _returnCode = 0;
        /// <summary>
        /// Assigned first thing in Main; every install, update, removal and cleanup step in this
        /// class goes through it.
        /// </summary>
        static IAppInstallUtilities _iAppInstallUtilities = null;
        /// <summary>
        /// Root key for all saved eco-mode values; the keys under GlobalRegSubKey are relative to
        /// this path.
        /// </summary>
        static readonly RegistryStorage _registry = new RegistryStorage(@"SOFTWARE\IXVEVO\OMEN Ally");

        /// <summary>
        /// Kept in a static field so the server outlives InitializePipe and keeps listening for the
        /// life of the message loop.
        /// </summary>
        private static PipeServerV3 _pipeServer = null;
        /// <summary>
        /// One-shot debounce timer. Main configures it, the file and package handlers restart it,
        /// and OnTimedEvent runs once 5 seconds after the last restart.
        /// </summary>
        private static System.Timers.Timer _CheckOGHTimer = new System.Timers.Timer();

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [STAThread]
        public static int Main(string[] args)
        {
            // WinForms setup for Application.Run. No window is created; the loop only keeps the
            // process alive until Application.Exit is called.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Must be created before ProcessCommands and the checks, since all of them dereference
            // it.
            _iAppInstallUtilities = OmenInstallMonitorAppInstallUtilities.Create();
            // Logging starts before commands are handled, and the log file name depends on the
            // arguments.
            InitializeLog(args);
            OMENEventSource.Log.Info(($"----- Log Start -----"));
            // Any recognized single switch makes Main return 1. This happens even when the action
            // was skipped because another run of the same command held its mutex.
            if (ProcessCommands(args))
            {
                OMENEventSource.Log.Info(($"----- program exits, ProcessCommands"));
                return 1;
            }

            // A second monitor exits with 2. The first keeps holding the base mutex for as long as
            // it runs.
            if (IsAnotherInstanceRunning(MutexID))
            {
                OMENEventSource.Log.Info(($"----- program exits, IsAnotherInstanceRunning"));
                return 2;
            }

            // The || short-circuits, so when uninstall is detected the update check never runs.
            // Whichever check returns true has already scheduled its follow-up task, so the
            // monitor exits with 3 instead of watching.
            if (CheckForUnInstall() ||
                CheckForUpdate())
            {
                return 3;
            }

            // Starts background cleanup without waiting; setup of the timer and watcher continues
            // at once.
            Cleanup();

            // With AutoReset false, each Start produces one Elapsed. Because the handlers call
            // Stop then Start, a burst of events at 0 s, 2 s and 4 s yields a single check at 9 s.
            _CheckOGHTimer.Interval = 5000;
            _CheckOGHTimer.Elapsed += OnTimedEvent;
            _CheckOGHTimer.AutoReset = false;

            // If the folder is null or empty, no watcher is created, and only package-uninstall
            // events drive the timer.
            string uwpBase = _iAppInstallUtilities.GetUwpInstalledFolder(bValidate: false);
            OMENEventSource.Log.Info(($"RegisterOGHFolderMonitor uwpBase: {uwpBase}"));
            if (uwpBase != null && !uwpBase.Equals(String.Empty))
            {
                FileSystemWatcher watcher = new FileSystemWatcher(uwpBase);
                watcher.NotifyFilter = NotifyFilters.FileName
                                     | NotifyFilters.DirectoryName
                                     | NotifyFilters.Attributes
                                     | NotifyFilters.Size
                                     | NotifyFilters.LastWrite
                                     | NotifyFilters.LastAccess
                                     | NotifyFilters.CreationTime
                                     | NotifyFilters.Security;
                // Only .exe files anywhere under the package folder are watched. OnChanged further
                // filters on the change type.
                watcher.IncludeSubdirectories = true;
                watcher.Filter = "*.exe";
                watcher.Changed += OnChanged;
                watcher.Deleted += OnDeleted;
                watcher.EnableRaisingEvents = true;
            }
            // Opened only after the startup checks, so a monitor that exits with 1, 2 or 3 never
            // serves the pipe.
            InitializePipe();

            // The handler ignores which package is uninstalling, so removing any package in the
            // current user's catalog triggers a new check.
            PackageCatalog catalog = PackageCatalog.OpenForCurrentUser();
            catalog.PackageUninstalling += App_PackageUninstalling;

            // Blocks until OnTimedEvent calls Application.Exit.
            Application.Run();
            OMENEventSource.Log.Info(($"----- program exits"));
            return _returnCode;
        }

        /// <summary>
        /// Builds the log tag from the arguments. For example, a single "-update" gives
        /// "OmenInstallMonitor-update_.log", while "-init", "-adminInstall", no arguments or
        /// several arguments all give "OmenInstallMonitor_.log". Any exception is swallowed so a
        /// logging failure never stops startup.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void InitializeLog(string[] args)
        {
            try
            {
                string tag = MutexID;
                if (args.Length == 1)
                {
                    if (args[0].Equals(@"-update") || args[0].Equals(@"-deinit"))
                    {
                        tag += args[0];
                    }
                }
                tag += @"_.log";
                string appLocalDir_OMEN = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                // Logs go under the user's local application data in an OGH subfolder. DoDeInit
                // deletes that folder later, which is why it stops tracing first.
                OMENLogConfig.Instance.StartTracing(OMENTrace.Log, appLocalDir_OMEN, "OGH", tag, 30);
                OMENEventSource.Log.Info(($"OmenInstallMonitor log Start"));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true only when there is exactly one argument and it matches one of the four
        /// switches; other input returns false so Main continues as the monitor. Because found is
        /// set before the switch, an exception thrown inside an action is logged and true is still
        /// returned.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static bool ProcessCommands(string[] args)
        {
            bool found = false;
            try
            {
                if (args.Length == 1)
                {
                    found = true;
                    OMENEventSource.Log.Info(($"args[0] = " + args[0]));
                    switch (args[0])
                    {
                        case @"-init":
                            // When the per-command mutex is already held, the action is skipped
                            // but found stays true.
                            if (IsAnotherInstanceRunning(MutexIDinit))
                            {
                                break;
                            }
                            DoInit();
                            break;
                        case @"-adminInstall":
                            if (IsAnotherInstanceRunning(MutexIDadminInstall))
                            {
                                break;
                            }
                            DoAdminInit();
                            break;
                        case @"-update":
                            if (IsAnotherInstanceRunning(MutexIDupdate))
                            {
                                break;
                            }
                            DoUpdate();
                            break;
                        case @"-deinit":
                            if (IsAnotherInstanceRunning(MutexIDdeinit))
                            {
                                break;
                            }
                            DoDeInit();
                            break;
                        default:
                            found = false;
                            break;
                    }

                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(String.Format("ProcessCommands exception: {0}", e));
            }
            return found;
        }

        /// <summary>
        /// Asks for initial ownership of the named mutex. If the name already exists, createdNew is
        /// false and the method returns true; in that case this thread does not own the mutex.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static bool IsAnotherInstanceRunning(string appName)
        {
            bool createdNew;
            _mutex = new Mutex(true, appName, out createdNew);
            return !createdNew;
        }

        /// <summary>
        /// Uninstall event callback API
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void App_PackageUninstalling(PackageCatalog sender, PackageUninstallingEventArgs args)
        {
            // Restarting the timer here, rather than checking right away, lets the check run 5
            // seconds after the last event.
            OMENEventSource.Log.Info(($"App_PackageUninstalling()"));
            _CheckOGHTimer.Stop();
            _CheckOGHTimer.Start();
        }

        /// <summary>
        /// File Change API
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnChanged(Object sender, FileSystemEventArgs e)
        {
            OMENEventSource.Log.Info(($"FileSystemWatcher OnChanged(), e.ChangeType: {e.ChangeType}"));
            // Only Changed events restart the timer here; deletions arrive through OnDeleted, and
            // Created and Renamed are not subscribed.
            if (e.ChangeType != WatcherChangeTypes.Changed)
            {
                return;
            }
            _CheckOGHTimer.Stop();
            _CheckOGHTimer.Start();
        }

        /// <summary>
        /// Every deletion of a watched .exe restarts the timer, so removing package executables
        /// leads to a fresh check.
        /// </summary>
        private static void OnDeleted(Object sender, FileSystemEventArgs e)
        {
            OMENEventSource.Log.Info(($"FileSystemWatcher OnDeleted()"));
            _CheckOGHTimer.Stop();
            _CheckOGHTimer.Start();
        }

        /// <summary>
        /// Timer API
        /// </summary>
        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread because the timer has no synchronizing object. It uses
            // the same short-circuit as Main, and Application.Exit ends the loop so Main returns
            // _returnCode.
            if (CheckForUnInstall() ||
                CheckForUpdate())
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Check if OMEN Command Center is uninstalled
        /// </summary>
        /// <returns></returns>
        private static bool CheckForUnInstall()
        {
            // Starts as true, so if IsAppInstalled throws, the method reports not uninstalled and
            // no removal is prepared.
            bool returnValue = true;
            try
            {
                returnValue = _iAppInstallUtilities.IsAppInstalled();
                if (returnValue == false)
                {
                    // Removal is staged before returning, so callers only need to exit.
                    PrepareDeInit();
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(($"CheckForUnInstall(), ex: " + e.Message));
            }
            OMENEventSource.Log.Error(($"CheckForUnInstall(), return value: {!returnValue}"));
            // Inverted on purpose: true means the app is no longer installed.
            return !returnValue;
        }

        /// <summary>
        /// Check if an update is needed.
        /// </summary>
        /// <returns></returns>
        private static bool CheckForUpdate()
        {
            // When both the device-model check and the Utilities install check hold, no update is
            // considered and false is returned.
            if (DeviceModel.IsHP && Utilities.IsFusionInstalled())
            {
                //skip update for fusion
                return false;
            }

            bool returnValue = IsUpdateNeeded();
            if (returnValue == true)
            {
                // The update is staged and its task started before returning true, so the caller
                // only needs to exit.
                PrepareUpdate();
            }
            return returnValue;
        }

        /// <summary>
        ///  Determine if the installed version of this process older than the available version.
        /// </summary>
        /// <returns>true or false</returns>
        private static bool IsUpdateNeeded()
        {
            bool updateNeeded = false;
            string uwpDir = string.Empty;
            try
            {
                uwpDir = _iAppInstallUtilities.GetUwpInstalledFolder(bValidate: false);

                // Determine source/updated version
                string verHPFullMarket_src2 = FileVersionInfo
                    .GetVersionInfo(
                        (Path.Combine(uwpDir, @"OmenCommandCenterApp") + @"\OverlayHelper.exe")).ProductVersion;
                string CurrentVersion = Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion;
                Version verCurrentVersion = new Version(CurrentVersion);
                // Version parsing needs two to four numeric parts. A null ProductVersion, a
                // missing file or text like "1.2.3-beta" throws, is caught below, and leaves
                // updateNeeded false.
                Version verSourceVersion = new Version(verHPFullMarket_src2);

                // updateNeeded if the current version of this process is older than the 'new' source.
                updateNeeded = (verCurrentVersion.CompareTo(verSourceVersion) < 0);
                OMENEventSource.Log.Error(($"IsUpdateNeeded(), currentVersion: {CurrentVersion} , sourceversion: {verHPFullMarket_src2}, needUpdate={updateNeeded}"));
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(($"IsUpdateNeeded(), uwpDir = " + uwpDir + @":::::ex: " + e.Message));
            }
            OMENEventSource.Log.Error(($"IsUpdateNeeded(), return value: {updateNeeded}"));
            return updateNeeded;
        }

        /// <summary>
        ///  Cleanup for installtion/update
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void Cleanup()
        {
            // Runs on a background task that Main does not await. It stops and deletes the
            // temporary scheduled task, waits 500 ms, deletes both staging folders, then removes
            // older side-by-side folders under Program Files.
            OMENEventSource.Log.Info(($"Cleanup()"));

            Task.Run(() =>
            {
                _iAppInstallUtilities.TaskSchedulerStopTemp();
                _iAppInstallUtilities.TaskSchedulerDeleteTemp();
                Thread.Sleep(500);
                _iAppInstallUtilities.DeleteFolder(_iAppInstallUtilities.InstallDirTemp);
                _iAppInstallUtilities.DeleteFolder(_iAppInstallUtilities.InstallDirTempWin32);

                DirectoryInfo di = new DirectoryInfo(Path.Combine(_iAppInstallUtilities.PathProgramFiles, "IXVEVO"));
                if (di.Exists)
                {
                    foreach (DirectoryInfo dirInfo in di.GetDirectories())
                    {
                        // Deletes folders whose name contains ProcessName but is not exactly equal
                        // to it. If ProcessName is "X", a folder "X_1" is removed and "X" itself
                        // is kept.
                        if (dirInfo.Name.Contains(_iAppInstallUtilities.ProcessName) && !dirInfo.Name.Equals(_iAppInstallUtilities.ProcessName))
                        {
                            OMENEventSource.Log.Info(($"Cleanup() Find old version " + dirInfo.Name));
                            _iAppInstallUtilities.DeleteFolder(dirInfo.FullName);
                        }
                    }
                }
            });

        }

        /// <summary>
        /// Other copies are killed and the task stopped before the copy so running executables
        /// don't block overwriting. The task is recreated and run afterwards so it starts from the
        /// new files.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void DoInit()
        {
            OMENEventSource.Log.Info(($"DoInit()"));
            PrepareInit();
            _iAppInstallUtilities.TaskSchedulerStop();
            _iAppInstallUtilities.DirectoryCopy(_iAppInstallUtilities.InstallDirTempWin32, _iAppInstallUtilities.InstallDir);
            _iAppInstallUtilities.TaskSchedulerCreate();
            _iAppInstallUtilities.TaskSchedulerRun();
            _iAppInstallUtilities.TaskSchedulerCreateCustomEvent();
        }

        /// <summary>
        /// Runs the same sequence as DoInit but under its own mutex name, so an admin install and a
        /// normal init do not block each other.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void DoAdminInit()
        {
            OMENEventSource.Log.Info(($"DoAdminInit()"));

            PrepareInit();
            _iAppInstallUtilities.TaskSchedulerStop();
            _iAppInstallUtilities.DirectoryCopy(_iAppInstallUtilities.InstallDirTempWin32, _iAppInstallUtilities.InstallDir);
            _iAppInstallUtilities.TaskSchedulerCreate();
            _iAppInstallUtilities.TaskSchedulerRun();
            _iAppInstallUtilities.TaskSchedulerCreateCustomEvent();
        }

        /// <summary>
        /// Kills every process with ProcessName except this one and waits for each to exit. The
        /// loop is inside one try, so the first failure is logged and any processes not yet reached
        /// stay running.
        /// </summary>
        private static void PrepareInit()
        {
            OMENEventSource.Log.Info($"PrepareInit()");
            try
            {
                int currentProcessID = Process.GetCurrentProcess().Id;
                foreach (Process p in Process.GetProcessesByName(_iAppInstallUtilities.ProcessName))
                {
                    if (p.Id == currentProcessID) continue;
                    p.Kill();
                    p.WaitForExit();
                    p.Dispose();
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Info(($"PrepareInit(), kill " + _iAppInstallUtilities.ProcessName + ", " + e.Message));
            }
        }

        /// <summary>
        /// Runs in the process started by the temporary task with -update. It repeats the skip and
        /// version checks itself and returns early if either says no update.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void DoUpdate()
        {
            OMENEventSource.Log.Info(($"DoUpdate()" + _iAppInstallUtilities.InstallDir));

            if (DeviceModel.IsHP && Utilities.IsFusionInstalled())
            {
                //skip update for fusion
                return;
            }

            if (IsUpdateNeeded() == false)
            {
                return;
            }

            // The scheduled task and custom event are recreated before the files are replaced.
            _iAppInstallUtilities.TaskSchedulerStop();
            _iAppInstallUtilities.TaskSchedulerCreate();
            _iAppInstallUtilities.TaskSchedulerCreateCustomEvent();

            _iAppInstallUtilities.DoUpdateItemsCheck(); // avoid file lock issue

            // After a 300 ms pause, other copies are killed. This loop has no try of its own, so a
            // failure propagates to ProcessCommands and aborts the update before the install
            // folder is touched.
            Thread.Sleep(300);
            int currentProcessID = Process.GetCurrentProcess().Id;
            foreach (Process p in Process.GetProcessesByName(_iAppInstallUtilities.ProcessName))
            {
                if (p.Id == currentProcessID) continue;
                p.Kill();
                p.WaitForExit();
                p.Dispose();
            }
            try
            {
                // A failed delete is only logged; the copy below still runs over whatever remains.
                DirectoryInfo di = new DirectoryInfo(_iAppInstallUtilities.InstallDir);
                if (di.Exists)
                {
                    di.Delete(true);
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(($"DoUpdate() " + e.ToString()));
            }
            // Copies from InstallDirTemp, the folder PrepareUpdate fills, unlike init, which
            // copies from InstallDirTempWin32.
            _iAppInstallUtilities.DirectoryCopy(_iAppInstallUtilities.InstallDirTemp, _iAppInstallUtilities.InstallDir);
            _iAppInstallUtilities.TaskSchedulerRun();
        }

        /// <summary>
        /// Runs in the monitor before it exits. It runs the hardware-data uninstaller hidden, if
        /// present, and waits for it. It then copies the files named in the package's migrate list
        /// into InstallDirTemp and starts the temporary task with -update. Only the uninstaller
        /// step is guarded; exceptions from the later steps go to the caller.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void PrepareUpdate()
        {
            OMENEventSource.Log.Info(($"PrepareUpdate()"));

            OMENEventSource.Log.Info(($"PrepareUpdate() - start unistall HPReadHWData driver"));
            try
            {
                string path = Path.Combine(
                    _iAppInstallUtilities.InstallDir,
                    "HPReadHWData",
                    "HPReadHWDataUninstall.exe");
                if (File.Exists(path))
                {
                    var psInfo = new ProcessStartInfo(path);
                    psInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    var proc = System.Diagnostics.Process.Start(psInfo);
                    proc.WaitForExit();
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"PrepareUpdate() - HPReadHWData driver - msg={e.Message}");
            }

            // Called with default validation here, unlike the bValidate: false calls in Main and
            // IsUpdateNeeded.
            string uwpDir = _iAppInstallUtilities.GetUwpInstalledFolder();
            // The list path is the package folder plus BinaryFolder plus MigrateList.
            string migrateListPath = Path.Combine(uwpDir, _iAppInstallUtilities.BinaryFolder, _iAppInstallUtilities.MigrateList);
            _iAppInstallUtilities.FileListCopyFromUWPPackage(migrateListPath, _iAppInstallUtilities.InstallDirTemp, uwpDir);

            _iAppInstallUtilities.TaskSchedulerCreateTemp("-update");
            _iAppInstallUtilities.TaskSchedulerRunTemp();
        }

        /// <summary>
        /// Runs in the process started by the temporary task with -deinit. If the app is installed
        /// again by then, nothing is removed. Otherwise tasks are deleted, tracing stops before the
        /// wait because its log folder under local application data is deleted below, and the run
        /// pauses 10 seconds.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void DoDeInit()
        {
            OMENEventSource.Log.Info(($"DoDeInit()"));
            try
            {
                if (_iAppInstallUtilities.IsAppInstalled())
                {
                    OMENEventSource.Log.Info(($"DoDeInit() OGH is still installed, return"));
                    return;
                }
                _iAppInstallUtilities.TaskSchedulerStop();

                _iAppInstallUtilities.TaskSchedulerDelete();
                _iAppInstallUtilities.TaskSchedulerDeleteCustomEvent();

                OMENLogConfig.Instance.StopTracing();
                Thread.Sleep(10000);

                // Not separately guarded: a failure here jumps to the outer catch and skips all
                // later cleanup, including SelfDelete.
                DirectoryInfo di = new DirectoryInfo(_iAppInstallUtilities.InstallDir);
                if (di.Exists)
                {
                    di.Delete(true);
                }

                try
                {
                    // Helper processes are killed before their folders are deleted, then the run
                    // waits 2 seconds. The first failed kill skips the remaining kills and the
                    // wait.
                    foreach (Process p in Process.GetProcessesByName("OMENLCDDisplayHelper"))
                    {
                        p.Kill();
                    }

                    foreach (Process p in Process.GetProcessesByName("BridaRia"))
                    {
                        p.Kill();
                    }

                    Thread.Sleep(2000);
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error(($"DoDeInit() Kill LCDDisplay & GearSwitch process: " + e.Message));
                }

                // OGH
                var appLocalDir_OMEN = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                DirectoryInfo appLocalDir_OGH = new DirectoryInfo(Path.Combine(appLocalDir_OMEN, "OGH"));
                try
                {
                    if (appLocalDir_OGH.Exists)
                    {
                        appLocalDir_OGH.Delete(true);
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error(($"DoDeInit() delete appLocalDir_OGH: " + e.Message));
                }

                // OmenCamera
                DirectoryInfo appLocalDir_OmenCamera = new DirectoryInfo(Path.Combine(appLocalDir_OMEN, "OmenCamera"));
                try
                {
                    if (appLocalDir_OmenCamera.Exists)
                    {
                        appLocalDir_OmenCamera.Delete(true);
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error(($"DoDeInit() delete appLocalDir_OmenCamera: " + e.Message));
                }

                // OmenCameraConfig
                DirectoryInfo appLocalDir_OmenCameraConfig = new DirectoryInfo(Path.Combine(appLocalDir_OMEN, "OmenCameraConfig"));
                try
                {
                    if (appLocalDir_OmenCameraConfig.Exists)
                    {
                        appLocalDir_OmenCameraConfig.Delete(true);
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error(($"DoDeInit() delete appLocalDir_OmenCameraConfig: " + e.Message));
                }

                // DoDeleteFolder deletes recursively and logs its own failures, so these calls
                // never reach the outer catch.
                DoDeleteFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IXVEVO", "KeyboardRemap"));
                DoDeleteFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IXVEVO", "KBREMAP"));
                DoDeleteFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Publishers\v10z8vjag6ke6\KBREMAP"));
                DoDeleteFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Publishers\v10z8vjag6ke6\Support"));
                DoDeleteFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Publishers\v10z8vjag6ke6\OMEN"));

                //LCD 1.4.0.0
                try
                {
                   // Inside this try, only a failure in File.Delete can skip the remaining
                   // deletions; SelfDelete still runs.
                   DoDeleteFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IXVEVO", "LCDDisplayHelper"));
                    DoDeleteFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Publishers\v10z8vjag6ke6\LCDDisplay"));

                    string filepath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "OMEN_LCD_Display_SDK_Ver.exe");
                    if (File.Exists(filepath))
                    {
                        File.Delete(filepath);
                    }

                   DoDeleteFolder(Path.Combine(Path.GetTempPath(), "IXVEVO", "BridaRiaTemp"));
                    DoDeleteFolder(Path.Combine(Path.GetTempPath(), "IXVEVO", "BridaRiaTempWin32"));
                    DoDeleteFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IXVEVO", "BridaRia"));
                    DoDeleteFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Publishers\v10z8vjag6ke6\GearSwitch"));
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error(($"DoDeInit() delete LCDDisplay & GearSwitch folder: " + e.Message));
                }

                // Runs last because it removes the folder this process runs from.
                SelfDelete();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(($"DoDeInit() exception: " + e.Message));
            }
        }

        /// <summary>
        /// With checkFiles true, the folder is deleted only if it has no files and no subfolders;
        /// by default it is deleted recursively. A missing folder does nothing, and errors are
        /// logged with a DoDeInit prefix.
        /// </summary>
        private static void DoDeleteFolder(string path, bool checkFiles = false)
        {
            var folder = new DirectoryInfo(path);
            try
            {
                if (folder.Exists)
                {
                    if (checkFiles)
                    {
                        if (folder.GetFiles().Length == 0 && folder.GetDirectories().Length == 0)
                        {
                            folder.Delete(true);
                        }
                    }
                    else
                    {
                        folder.Delete(true);
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(($"DoDeInit() delete " + folder.Name + " " + folder.FullName + " : " + e.Message));
            }

        }

        /// <summary>
        /// Runs in the monitor once IsAppInstalled reports false. Each of its four steps has its
        /// own try, so a failure in one doesn't block the rest: the hardware-data uninstaller, the
        /// camera and voice uninstall, restoring eco-mode settings, then copying this executable's
        /// folder to InstallDirTemp and starting the temporary task with -deinit.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void PrepareDeInit()
        {
            OMENEventSource.Log.Info(($"PrepareDeInit()"));

            OMENEventSource.Log.Info(($"PrepareDeInit() - start unistall HPReadHWData driver"));
            try
            {
                string path = Path.Combine(
                    _iAppInstallUtilities.InstallDir,
                    "HPReadHWData",
                    "HPReadHWDataUninstall.exe");
                if (File.Exists(path))
                {
                    var psInfo = new ProcessStartInfo(path);
                    psInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    var proc = System.Diagnostics.Process.Start(psInfo);
                    proc.WaitForExit();
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"PrepareDeInit() - HPReadHWData driver - msg={e.Message}");
            }


            OMENEventSource.Log.Info(($"PrepareDeInit() - start unistall Cam & Voice driver"));
            try
            {
                UninstallCamVoiceDriver();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"PrepareDeInit() - UninstallCamVoiceDriver - msg={e.Message}");
            }


            try
            {
                // Reapplies saved frame-rate and refresh-rate values and clears them from the
                // registry before the removal step is scheduled.
                RestoreForEcoMode();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"PrepareDeInit() - RestoreForEcoMode - msg={e.Message}");
            }


            OMENEventSource.Log.Info(($"PrepareDeInit() - start unistall itself"));
            try
            {
                // The executable's folder is staged in InstallDirTemp, separate from InstallDir,
                // which the -deinit run deletes.
                string appDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                _iAppInstallUtilities.DirectoryCopy(appDir, _iAppInstallUtilities.InstallDirTemp);
                _iAppInstallUtilities.TaskSchedulerCreateTemp(@"-deinit");
                _iAppInstallUtilities.TaskSchedulerRunTemp();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"PrepareDeInit() - unistall itself - msg={e.Message}");
            }
        }

        /// <summary>
        /// Deletes the temporary task, then starts a hidden cmd that waits 3 seconds via choice
        /// with default Y and then runs rmdir /S /Q on this executable's folder. The process is not
        /// awaited, so this process can exit and release its files before the removal.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void SelfDelete()
        {
            OMENEventSource.Log.Info(($"SelfDelete()"));
            _iAppInstallUtilities.TaskSchedulerDeleteTemp();

            string appMainPath = Process.GetCurrentProcess().MainModule.FileName;
            string currentDir = Path.GetDirectoryName(appMainPath);
            OMENEventSource.Log.Info(($"currentDir=" + currentDir));
            var info = new ProcessStartInfo()
            {
                Arguments = $"/C choice /C Y /N /D Y /T 3 & rmdir /S /Q \"{currentDir}\"",
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true,
                FileName = "cmd.exe"
            };
            Process.Start(info);
        }

        /// <summary>
        /// Uninstalls the camera and voice driver by running the embedded uninstall command script elevated.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void UninstallCamVoiceDriver()
        {
            // Writes the embedded uninstall script into InstallDir, replacing any earlier copy. It
            // runs the script elevated through the shell "runas" verb, waits for it, and deletes
            // it. Because the work runs in Task.Run followed by Wait, the caller blocks. Every
            // exception, including a declined elevation prompt, is swallowed inside the task, so
            // PrepareDeInit's catch never sees one.
            const string cmdFileName = @"uninstall-enhancer.cmd";

            Task.Run(() =>
            {
                try
                {
                    string cmdPath = Path.Combine(_iAppInstallUtilities.InstallDir, cmdFileName);
                    if (File.Exists(cmdPath))
                    {
                        File.Delete(cmdPath);
                    }

                    // If the resource name doesn't match, the stream is null and the reader
                    // throws, which ends the step silently.
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream($"IXVEVO.Omen.OmenInstallMonitor.Commands.UninstallOMENCamVoice.cmd"))
                    {
                        string driverCommands = new StreamReader(stream).ReadToEnd();
                        File.WriteAllText(cmdPath, driverCommands);
                    }

                    Process cmd = new Process
                    {
                        StartInfo =
                        {
                            FileName = cmdPath,
                            UseShellExecute = true,
                            WindowStyle = ProcessWindowStyle.Hidden,
                            CreateNoWindow = false,
                            Verb = "runas"
                        }
                    };
                    cmd.Start();
                    cmd.WaitForExit();

                    File.Delete(cmdPath);
                }
                catch (Exception)
                {
                }
            }).Wait();
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void InitializePipe()
        {
            // The session id is appended so each session gets its own pipe; session 1 yields
            // "IXVEVO.Omen.OmenInstallMonitor1".
            string sPipeName = @"IXVEVO.Omen.OmenInstallMonitor" + Process.GetCurrentProcess().SessionId.ToString();
            _pipeServer = new PipeServerV3(sPipeName, ReceiveMsg, false, null, 3);
            _pipeServer.StartServer();
        }

        /// <summary>
        /// Dispatches on FuncType cast to OmenInstallMonitorCmd; values with no case are ignored.
        /// The registry cases run inline, while the process and file cases run on background tasks
        /// whose exceptions are not passed back to the sender.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void ReceiveMsg(object obj)
        {
            PerseusRevMsg message = (PerseusRevMsg)obj;
            OmenInstallMonitorCmd funcType = (OmenInstallMonitorCmd)message.FuncType;
            OMENEventSource.Log.Info($"ReceiveMsg: FuncType={funcType}, SendParameter={message.SendParameter}");

            switch (funcType)
            {
                case OmenInstallMonitorCmd.NvidiaMaxFrameRate:
                    // A non-null parameter is stored as an int, so 60 or "60" both become 60. Null
                    // removes the value, leaving RestoreForEcoMode nothing to restore.
                    if (message.SendParameter != null)
                    {
                        _registry.SetValue(GlobalRegSubKey, @"NvidiaMaxFrameRate", Convert.ToInt32(message.SendParameter));
                    }
                    else
                    {
                        _registry.DeleteValue(GlobalRegSubKey, @"NvidiaMaxFrameRate");
                    }
                    break;
                case OmenInstallMonitorCmd.DisplayRefreshRate:

                    // Two mutually exclusive forms are kept. A string is JSON for
                    // RefreshRateParam: its eight fields are stored and the single rate is
                    // removed. Any other value is a single rate: it is stored and the eight fields
                    // are removed. Null removes all nine.
                    if (message.SendParameter != null)
                    {
                        if (message.SendParameter is string)
                        {
                            var dispParams = JsonConvert.DeserializeObject<RefreshRateParam>(message.SendParameter.ToString());
                            OMENEventSource.Log.Info($"ReceiveMsg: DisplayNumerator={dispParams.DisplayNumerator}, DisplayDenominator={dispParams.DisplayDenominator}, DisplayFlags={dispParams.DisplayFlags}");

                            _registry.SetValue(GlobalRegSubKey, @"DisplayNumerator", Convert.ToInt32(dispParams.DisplayNumerator));
                            _registry.SetValue(GlobalRegSubKey, @"DisplayDenominator", Convert.ToInt32(dispParams.DisplayDenominator));
                            _registry.SetValue(GlobalRegSubKey, @"DisplayFlags", Convert.ToInt32(dispParams.DisplayFlags));
                            _registry.SetValue(GlobalRegSubKey, @"DisplayPixelRate", Convert.ToInt32(dispParams.DisplayPixelRate));
                            _registry.SetValue(GlobalRegSubKey, @"DisplayHSyncFreqNumerator", Convert.ToInt32(dispParams.DisplayHSyncFreqNumerator));
                            _registry.SetValue(GlobalRegSubKey, @"DisplayHSyncFreqDenominator", Convert.ToInt32(dispParams.DisplayHSyncFreqDenominator));
                            _registry.SetValue(GlobalRegSubKey, @"DisplayVSyncFreqNumerator", Convert.ToInt32(dispParams.DisplayVSyncFreqNumerator));
                            _registry.SetValue(GlobalRegSubKey, @"DisplayVSyncFreqDenominator", Convert.ToInt32(dispParams.DisplayVSyncFreqDenominator));
                            _registry.DeleteValue(GlobalRegSubKey, @"DisplayRefreshRate");
                        }
                        else
                        {
                            int iDisplayRefreshRate = Convert.ToInt32(message.SendParameter);
                            OMENEventSource.Log.Info($"ReceiveMsg: DisplayRefreshRate={iDisplayRefreshRate}");

                            _registry.SetValue(GlobalRegSubKey, @"DisplayRefreshRate", iDisplayRefreshRate);
                            _registry.DeleteValue(GlobalRegSubKey, @"DisplayNumerator");
                            _registry.DeleteValue(GlobalRegSubKey, @"DisplayDenominator");
                            _registry.DeleteValue(GlobalRegSubKey, @"DisplayFlags");
                            _registry.DeleteValue(GlobalRegSubKey, @"DisplayPixelRate");
                            _registry.DeleteValue(GlobalRegSubKey, @"DisplayHSyncFreqNumerator");
                            _registry.DeleteValue(GlobalRegSubKey, @"DisplayHSyncFreqDenominator");
                            _registry.DeleteValue(GlobalRegSubKey, @"DisplayVSyncFreqNumerator");
                            _registry.DeleteValue(GlobalRegSubKey, @"DisplayVSyncFreqDenominator");
                        }
                    }
                    else
                    {
                        _registry.DeleteValue(GlobalRegSubKey, @"DisplayNumerator");
                        _registry.DeleteValue(GlobalRegSubKey, @"DisplayDenominator");
                        _registry.DeleteValue(GlobalRegSubKey, @"DisplayFlags");
                        _registry.DeleteValue(GlobalRegSubKey, @"DisplayPixelRate");
                        _registry.DeleteValue(GlobalRegSubKey, @"DisplayHSyncFreqNumerator");
                        _registry.DeleteValue(GlobalRegSubKey, @"DisplayHSyncFreqDenominator");
                        _registry.DeleteValue(GlobalRegSubKey, @"DisplayVSyncFreqNumerator");
                        _registry.DeleteValue(GlobalRegSubKey, @"DisplayVSyncFreqDenominator");
                        _registry.DeleteValue(GlobalRegSubKey, @"DisplayRefreshRate");
                    }
                    break;

                case OmenInstallMonitorCmd.RestartOmenGamingHub:
                    // Running state is read before the kills so the relaunch can match what was
                    // running before.
                    bool isOmenUiRunning = OmenSessionHelper.IsUserOmenUiRunning;
                    bool isOverlayRunning = OmenSessionHelper.IsUserOmenOverlayRunning || OmenSessionHelper.IsUserOverlayHelperRunning;

                    OmenSessionHelper.KillUserOmenUi();
                    OmenSessionHelper.KillUserOmenBgMonitor();
                    OmenSessionHelper.KillUserOmenBackground();
                    OmenSessionHelper.KillUserOverlayHelper();
                    OmenSessionHelper.KillUserOmenOverlay();

                    // Runs in the background so the pipe callback returns at once. If the overlay
                    // was running, its scheduled task is started and the code waits 3 seconds;
                    // then the app's protocol URI is opened through explorer. A background-launch
                    // suffix is added only when the UI was not running beforehand.
                    Task.Run(async () =>
                    {
                        if (isOverlayRunning)
                        {
                            OverlayAppInstallUtilities.Create().TaskSchedulerRun();
                            await Task.Delay(3000);
                        }

                        var psInfo = new ProcessStartInfo
                        {
                            FileName = @"explorer.exe",
                            Arguments = @"omencommandcenter://" + (isOmenUiRunning ? string.Empty : "omenbackgroundapplaunch"),
                            UseShellExecute = true
                        };

                        new System.Diagnostics.Process { StartInfo = psInfo }.Start();
                    });
                    break;

                //metro flag
                case OmenInstallMonitorCmd.CreateSoftpaqFlag:
                    if (message.SendParameter != null)
                    {
                        Task.Run(() =>
                        {
                            // Creates an empty file, or truncates an existing one, and closes the
                            // handle at once; failures are not logged.
                            File.Create(message.SendParameter.ToString()).Dispose();
                        });
                    }
                    break;

                //metro flag
                case OmenInstallMonitorCmd.DelSoftpaqFlag:
                    if (message.SendParameter != null)
                    {
                        Task.Run(() =>
                        {
                            try
                            {
                                // File.Delete doesn't throw for a missing file, so the success
                                // line is logged even when nothing existed.
                                File.Delete(message.SendParameter.ToString());
                                OMENEventSource.Log.Info($"DelSoftpaqFlag {message.SendParameter.ToString()} Success");
                            }
                            catch (Exception ex)
                            {
                                OMENEventSource.Log.Error($"DelSoftpaqFlag ex: {ex.ToString()}");
                            }
                        });
                    }
                    break;

                case OmenInstallMonitorCmd.InstallWindowsLighting:
                    if (message.SendParameter != null)
                    {
                        Task.Run(() =>
                        {
                            try
                            {
                                string uwpFolderPath = message.SendParameter.ToString();
                                OMENEventSource.Log.Info($"InstallWindowsLighting uwpFolderPath: {message.SendParameter.ToString()}");

                                IAppInstallUtilities iAppInstallUtilities = OMENLightingAppInstallUtilities.Create();

                                // The package folder is copied to a fixed temp folder and the
                                // installer runs from that copy; the copy is deleted afterwards.
                                string installDirTemp = Path.Combine(Path.GetTempPath(), "IXVEVO", "OMENLightingTempWin32");
                                iAppInstallUtilities.DirectoryCopy(uwpFolderPath, installDirTemp);
                                Thread.Sleep(500);

                                ProcessStartInfo procStartInfo = new ProcessStartInfo();
                                procStartInfo.FileName = "cmd.exe";
                                // "cd /d" also switches drive, which is needed because the
                                // installer is started by its bare name from the temp folder. The
                                // exit code is only logged and does not change the outcome.
                                procStartInfo.Arguments = "/c cd /d \"" + installDirTemp + "\"" + " && \"OMENLightingInstall.exe\"";
                                procStartInfo.CreateNoWindow = true;
                                procStartInfo.UseShellExecute = false;

                                Process process = Process.Start(procStartInfo);
                                process.WaitForExit();
                                int exitCode = process.ExitCode;
                                process.Close();
                                OMENEventSource.Log.Info($"InstallWindowsLighting Arguments: {procStartInfo.Arguments}");
                                OMENEventSource.Log.Info($"InstallWindowsLighting exitCode: {exitCode}");

                                Thread.Sleep(500);
                                iAppInstallUtilities.DeleteFolder(installDirTemp);
                                OMENEventSource.Log.Info($"InstallWindowsLighting {message.SendParameter.ToString()} Success");
                            }
                            catch (Exception ex)
                            {
                                OMENEventSource.Log.Error($"InstallWindowsLighting ex: {ex.ToString()}");
                            }
                        });
                    }
                    break;
            }



        }

        /// <summary>
        /// A frame-rate value is applied and removed only if it is a stored int that passes the
        /// validity check; otherwise it stays in the registry. For the display, a valid single rate
        /// takes precedence. Only without one are the detailed values applied, and only when
        /// numerator, denominator and flags are each above zero, so a numerator of 0 skips them.
        /// All nine display values are deleted afterwards in every case.
        /// </summary>
        private static void RestoreForEcoMode()
        {
            // The "as int?" cast yields null when the value is missing or stored as another type,
            // which skips the restore.
            var maxFrameRate = _registry.GetValue(GlobalRegSubKey, @"NvidiaMaxFrameRate") as int?;
            if (maxFrameRate != null && PowerControlHelper.IsValidNvidiaMaxFrameRate(maxFrameRate.Value))
            {
                OMENEventSource.Log.Info($"RestoreForEcoMode() - restore maxFrameRate={maxFrameRate}");
                NvApiWrapper.NVAPI_SetMaxFrameRate(maxFrameRate.Value);
                _registry.DeleteValue(GlobalRegSubKey, @"NvidiaMaxFrameRate");
            }

            var refreshRate = _registry.GetValue(GlobalRegSubKey, @"DisplayRefreshRate") as int?;
            if (refreshRate != null && PowerControlHelper.IsValidDisplayRefreshRate(refreshRate.Value))
            {
                OMENEventSource.Log.Info($"RestoreForEcoMode() - restore refreshRate={refreshRate}");
                DisplayRefreshRateHelper.SetRefreshRate(refreshRate.Value);
            }
            else
            {
                var numerator = _registry.GetValue(GlobalRegSubKey, @"DisplayNumerator") as int?;
                var denominator = _registry.GetValue(GlobalRegSubKey, @"DisplayDenominator") as int?;
                var flags = _registry.GetValue(GlobalRegSubKey, @"DisplayFlags") as int?;
                var pixelRate = _registry.GetValue(GlobalRegSubKey, @"DisplayPixelRate") as int?;
                var hsynFreqNumerator = _registry.GetValue(GlobalRegSubKey, @"DisplayHSyncFreqNumerator") as int?;
                var hsynFreqDenominator = _registry.GetValue(GlobalRegSubKey, @"DisplayHSyncFreqDenominator") as int?;
                var vsynFreqNumerator = _registry.GetValue(GlobalRegSubKey, @"DisplayVSyncFreqNumerator") as int?;
                var vsynFreqDenominator = _registry.GetValue(GlobalRegSubKey, @"DisplayVSyncFreqDenominator") as int?;
                if (numerator != null && numerator > 0 && denominator != null && denominator > 0 && flags != null && flags > 0)
                {
                    OMENEventSource.Log.Info($"RestoreForEcoMode() - restore numerator={numerator}, denominator={denominator}, flags={flags}");
                    DisplayRefreshRateHelper.SetRefreshRateParam((uint)numerator, (uint)denominator, (uint)flags, pixelRate.Value, (uint)hsynFreqNumerator, (uint)hsynFreqDenominator, (uint)vsynFreqNumerator, (uint)vsynFreqDenominator);
                }
            }
            _registry.DeleteValue(GlobalRegSubKey, @"DisplayNumerator");
            _registry.DeleteValue(GlobalRegSubKey, @"DisplayDenominator");
            _registry.DeleteValue(GlobalRegSubKey, @"DisplayFlags");
            _registry.DeleteValue(GlobalRegSubKey, @"DisplayPixelRate");
            _registry.DeleteValue(GlobalRegSubKey, @"DisplayHSyncFreqNumerator");
            _registry.DeleteValue(GlobalRegSubKey, @"DisplayHSyncFreqDenominator");
            _registry.DeleteValue(GlobalRegSubKey, @"DisplayVSyncFreqNumerator");
            _registry.DeleteValue(GlobalRegSubKey, @"DisplayVSyncFreqDenominator");
            _registry.DeleteValue(GlobalRegSubKey, @"DisplayRefreshRate");
        }
    }
}
