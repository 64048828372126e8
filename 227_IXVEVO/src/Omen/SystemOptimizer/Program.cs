/*
 * Runs as a windowless Windows Forms process that performs game boosting and system cleaning on
 * request from other processes over named pipes. Boosting pauses processes and services and
 * changes system settings; cleaning covers cleanup, tweaks and defragmentation. Command-line
 * switches run install, update, admin install or uninstall through scheduled tasks and then exit
 * at once. With no switch, a named mutex keeps one instance, and a file watcher on the package
 * folder triggers an uninstall or update check. Pipe messages reach ReceiveMsg, which works
 * directly or queues boost and resume actions for a single worker sharing one lock with the boost
 * and resume tasks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.LCDDisplay.Enums;
using IXVEVO.Omen.Core.Common.LCDDisplay.Structs;
using IXVEVO.Omen.Core.Common.LCDDisplay.Utilities;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using AppInstallHelper = IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.GameStore.Common;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Linq;
using Newtonsoft.Json;
using GameBoosterLib.WindowsHotkey;
using GameBoosterLib;
using GameBoosterLib.CoreAffinity;
using SystemCleanerLib.CleanupOptimizer;
using SystemCleanerLib.TweaksOptimizer;
using SystemCleanerLib.Defragment;
using System.Text;
using SystemCleanerLib.CommonUtilities;
using System.Threading.Tasks;
using System.IO;
using SystemCleanerLib;
using IXVEVO.Omen.Features.Services.Games.Common;
using GameList = IXVEVO.Omen.Features.Services.Games.Common.GameList;
using GameBoosterLib.ProcessOptimize;
using GameBoosterLib.SystemOptimizer;
using GameBoosterLib.WindowsService;
using Microsoft.Win32;
using IXVEVO.Omen.Logger;
using Timer = System.Timers.Timer;
using Task = System.Threading.Tasks.Task;

namespace IXVEVO.Omen.SystemOptimizer
{
    /// <summary>
    /// All state is in static fields, so every pipe callback, timer handler and worker task reads
    /// and writes the same settings, status flags and reports.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// One-shot throttle timers, one per kind of boost toast. Each is created anew when its
        /// toast is shown, and it clears the matching _send...Toast flag when it fires.
        /// </summary>
        private static Timer _enabledTimer;
        private static Timer _boostingTimer;
        private static Timer _boostedTimer;

        /// <summary>
        /// True while a toast of that kind was shown within the last throttle window. The matching
        /// Popup method shows nothing while its flag is set.
        /// </summary>
        private static bool _sendEnabledToast = false;
        private static bool _sendBoostingToast = false;
        private static bool _sendBoostedToast = false;

        /// <summary>
        /// Kept in a static field for the whole life of the process so the named mutex stays owned
        /// and later launches see an existing instance.
        /// </summary>
        private static Mutex _mutex = null;
        /// <summary>
        /// Process exit code that every exit path of Main returns.
        /// </summary>
        private static int _returnCode = 0;
        /// <summary>
        /// Seven-day window. IsLongTimeNoClean and BeginAutoScanFlow treat a last clean older than
        /// this as due for a scan.
        /// </summary>
        private static TimeSpan DEFINED_LONGTIME = TimeSpan.FromDays(7);

        /// <summary>
        /// One-shot 3-second timer that debounces file watcher events. Each Changed or Deleted
        /// event restarts it, so a burst of writes gives a single uninstall or update check 3 s
        /// after the last event.
        /// </summary>
        private static System.Timers.Timer _CheckOGHTimer = new System.Timers.Timer();

        /// <summary>
        /// Measures how long a boost lasts. BoostTask restarts it, and ResumeTask reads and stops
        /// it to report the restore time.
        /// </summary>
        private static Stopwatch _boostDuration = new Stopwatch();

        /// <summary>
        /// Install helper, created first in Main. Scheduled tasks, folder paths, copying and
        /// version lookups all go through it, so nearly every install-related method needs it set.
        /// </summary>
        private static IAppInstallUtilities _iAppInstallUtilities = null;

        /// <summary>
        /// Created in Main before the message loop and disposed after Application.Run returns.
        /// </summary>
        private static KeyboardHook _keyboardHook = null;

        //Pipe communication
        private static PipeServerV3 _pipeServer = null;
        /// <summary>
        /// Outgoing pipe clients. The UI and BG pipe names end with the session id, so each user
        /// session talks only to its own peers.
        /// </summary>
        private static PipeClient _pipeClientUI = null;
        private static PipeClient _pipeClientBG = null;
        private static PipeClientV3 _pipeClientGamePass = null;
        /// <summary>
        /// Server for toggle and toast-activation messages, handled by ReceiveMsgToggleBg.
        /// </summary>
        private static PipeServerV3 _pipeServerGamePassBg = null;

        //Toggle We want to show the GamePass notification
        private static bool ShowGamePassToast { get; set; } = true;

        //If we need to display the notification even if the device is not gaming device
        private static bool ShouldEnableOptimizerNotification { get; set; } = false;

        //If We need to show the Custome notification or not like "Boosting in progress"
        private static int CustomNotificationCount { get; set; } = 0;

        //Auto Clean
        private static Timer _cleanerTimer = new Timer();

        //Auto Scan
        private static DateTime? _nextAutoScanTime = null;
        /// <summary>
        /// Poller for the auto scan flow. CheckAutoScanTimer arms it as a 20 s one-shot, and
        /// OnAutoScanTimedEvent re-arms it until the stored scan time arrives.
        /// </summary>
        private static Timer _autoScanTimer = new Timer();

        //Game running or not
        private static bool _isGameRunning = false;

        //Booster status
        private static ServiceOperator GameBoosterStatus = ServiceOperator.RESUME;

        //If Boost done by Game Attach to ByPass GFN
        private static bool IsAutoBoosted { get; set; } = false;

        /// <summary>
        /// Serializes the action queue worker with the bodies of DoBoost and ResumeTask. The worker
        /// holds it while it invokes one queued action, and the boost and resume tasks take it on
        /// their own threads, so those two never overlap each other.
        /// </summary>
        private static readonly object _locker = new object();

        //Cleaner Status
        private static ServiceOperator SystemCleanerAutoActionStatus = ServiceOperator.NONE;

        //Auto Scan Report for Ui
        private static Dictionary<SystemCleanerCategory, List<Report>> _cleanerAutoScanResult = new Dictionary<SystemCleanerCategory, List<Report>>();

        //Auto Clean Report for Ui
        private static Dictionary<SystemCleanerCategory, List<Report>> _cleanerAutoCleanReport = new Dictionary<SystemCleanerCategory, List<Report>>();

        /// <summary>
        /// Per-step reports of the latest auto clean. AutoClean overwrites them on each run, and
        /// the cleanup one feeds the freed-size toast.
        /// </summary>
        private static List<Report> _cleanupReport = new List<Report>();
        private static List<Report> _tweaksReport = new List<Report>();
        private static List<Report> _defragReport = new List<Report>();

        //Cancelation token while user click Scan Button
        private static System.Threading.CancellationToken _scanCancellationToken = System.Threading.CancellationToken.None;

        /// <summary>
        /// First-in, first-out queue of boost and resume actions. ReceiveMsg fills it and
        /// PerformActionQueue drains it one action at a time, so these requests run in arrival
        /// order.
        /// </summary>
        private static Queue<System.Action> _actionQueue = new Queue<System.Action>();
        /// <summary>
        /// Loop flag for the queue worker. It is cleared after the message loop ends so the worker
        /// leaves its loop at the next check.
        /// </summary>
        private static bool _appMonitorRunning = true;

        //Auto Tweaks Setting
        private static CleanerSettings _cleanerSettings;

        //Boost Setting
        private static BoosterSettings _boosterSettings;

        //Toast Flag
        private static readonly string ToastArgCleanNow = "Toast_DoNothingCleanNow";
        /// <summary>
        /// Toast button arguments. ToastActivatedCallBack matches them against the activation
        /// arguments with Contains to choose what to do.
        /// </summary>
        private static readonly string ToastArgOpenSystemCleanerAutoScan = "Toast_DoNothingOpenSystemCleanerAutoScan";
        private static readonly string ToastArgOpenSystemCleanerAutoClean = "Toast_DoNothingOpenSystemCleanerAutoClean";
        private static readonly string ToastArgBoostEnabledDontShowAgain = "Toast_DoNothingBoostEnabledDontShowAgain";
        private static readonly string ToastArgAutoScanFlowCleanNow = "Toast_DoNothingAutoScanFlowCleanNow";
        private static readonly string ToastArgAutoScanFlowDontShowAgain = "Toast_DoNothingAutoScanFlowDontShowAgain";

        /// <summary>
        /// Pause in milliseconds used when the queue is idle, by the booster settings retry loop
        /// and between auto clean steps.
        /// </summary>
        private const int WAIT_INTERVAL_MS = 1000;
        /// <summary>
        /// Payloads of AUTO_SCAN_FLOW messages sent to the background. SHOWTOAST is sent with the
        /// size text appended directly, with no separator.
        /// </summary>
        private const string SHOWTOAST = "SHOWTOAST";
        private const string CLEANNOW = "CLEANNOW";
        private const string DISMISS = "DISMISS";

        /// <summary>
        /// Throttle window for boost toasts, in milliseconds. It is added to the timer's default
        /// 100 ms interval, so one window lasts 30100 ms.
        /// </summary>
        private static int TOAST_DELAY => 30000;

        /// <summary>
        /// Starts tracing to a daily log in the local application data folder. A lone -update or
        /// -deinit argument is added to the file name, giving Optimizer-update_.log, so installer
        /// runs write apart from the normal Optimizer_.log. Any other argument keeps the default
        /// name. Exceptions are swallowed, so a locked log file cannot stop startup.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void InitializeLog(string version, string[] args)
        {
            try
            {
                string dayLogName = "Optimizer";
                if (args.Length == 1)
                {
                    if (args[0].Equals("-update") || args[0].Equals("-deinit"))
                    {
                        dayLogName += args[0];
                    }
                }
                dayLogName += "_.log";

                string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                OMENLogConfig.Instance.StartTracing(OMENTrace.Log, folder, "OGH", dayLogName, 30, false, false);

                OMENEventSource.Log.Info("Optimizer log Start, APP version: " + version);
            }
            catch (Exception e) { /*log file exist and be locked*/ }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [STAThread]
        public static int Main(string[] args)
        {
            // Order matters here. Installer switches are handled and exit before the mutex is
            // taken, so an install run is not blocked by an instance that is already running. Then
            // come the single-instance check and an immediate uninstall or update check. Only
            // after those are the watcher, the pipes and the workers set up.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            //used to manipulation System
            _iAppInstallUtilities = AppInstallHelper.OptimizerAppInstallUtilities.Create();

            // Version of the running executable. It is logged here and compared with the packaged
            // executable in CheckForUpdate.
            string appVersion = Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion;
            InitializeLog(appVersion, args);
            OMENEventSource.Log.Info("----- Log Start, version: " + appVersion);
            // A recognized switch (-init, -update, -deinit, -adminInstall) runs its install step
            // and ends the process here. Any other argument falls through to a normal start.
            if (ProcessCommands(args))
            {
                OMENEventSource.Log.Info(string.Format("----- program exits, returnCode = {0}", _returnCode));
                return _returnCode;
            }
            // The mutex name has no Global\ prefix, so only an instance in the same session counts
            // as already running.
            if (IsAnotherInstanceRunning("SystemOptimizer"))
            {
                OMENEventSource.Log.Info("----- program exits");
                return _returnCode;
            }

            // If the app is no longer installed or the packaged executable has a different
            // version, a temporary task for deinit or update has just been scheduled. This
            // instance then exits and leaves the work to that task.
            if (CheckForUnInstall() || CheckForUpdate())
            {
                return _returnCode;
            }

            string uwpDir = "";

            // The timer is configured but not started here. Only watcher events start it.
            _CheckOGHTimer.Interval = 3000;
            _CheckOGHTimer.Elapsed += OnTimedEvent;
            _CheckOGHTimer.AutoReset = false;

            // Package folder looked up with false as its argument. The same lookup runs again in
            // CheckForUpdate.
            uwpDir = _iAppInstallUtilities.GetUwpInstalledFolder(false);
            OMENEventSource.Log.Info("RegisterOGHFolderMonitor uwpBase: " + uwpDir);

            // No watcher is created when no package folder is found, so a later update or removal
            // is only noticed at the next start.
            if (uwpDir != null && !uwpDir.Equals(string.Empty))
            {
                FileSystemWatcher watcher = new FileSystemWatcher(uwpDir);
                // Only .exe files anywhere below the folder are watched. OnChanged ignores every
                // change type except Changed, while OnDeleted reacts to any deletion.
                watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.LastAccess | NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.CreationTime | NotifyFilters.Security;
                watcher.IncludeSubdirectories = true;
                watcher.Filter = "*.exe";
                watcher.Changed += OnChanged;
                watcher.Deleted += OnDeleted;
                // Begin watching.
                watcher.EnableRaisingEvents = true;
            }

            _keyboardHook = new KeyboardHook();

            //Observe Pipe server here
            InitializePipe();
            // Query Booster Settings
            SendPipeQueryBoosterSettings();
            // Query Cleaner Settings
            SendPipeQueryCleanerSettings(20);

            // Runs in the background and removes what a previous update or uninstall run left
            // behind.
            Cleanup();

            //Action thread
            PerformActionQueue();

            // The booster status check runs 10 s after start, off the startup path.
            Task.Run(async () => 
            {
                await Task.Delay(10000);

                BoosterStatusChecker.Check();
            });
            // Saves core affinity support info on a worker task so startup does not wait for it.
            Task.Run(() => 
            {
                //Check if support CCD
                CoreAffinityManager.CoreAffinityUtility.SaveSupportInfo();
            });

            // Blocks in a windowless message loop until OnTimedEvent calls Application.Exit. All
            // other work runs on timers, pipe callbacks and worker tasks.
            Application.Run();

            _keyboardHook.Dispose();

            // Lets the queue worker leave its loop at its next check.
            _appMonitorRunning = false;

            OMENEventSource.Log.Info("----- program exits");
            return _returnCode;
        }

        /// <summary>
        /// Uses a separate install helper object for the helper app. It launches that helper's
        /// installer only when the helper is not already under Program Files.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void InstallOmenInstallMonitor()
        {
            OMENEventSource.Log.Info("InstallOmenInstallMonitor (Optimizer)");
            AppInstallHelper.IAppInstallUtilities iAppInstallUtilities = AppInstallHelper.OmenInstallMonitorAppInstallUtilities.Create();

            if (!iAppInstallUtilities.IsHelperInProgramFiles())
            {
                iAppInstallUtilities.LaunchHelper();
            }
        }

        /// <summary>
        /// Restarting the stopped one-shot timer pushes the check to 3 s after the latest change.
        /// Other change types return early.
        /// </summary>
        private static void OnChanged(object sender, FileSystemEventArgs e)
        {
            OMENEventSource.Log.Info(String.Format("FileSystemWatcher OnChanged(), e.ChangeType: {0}", e.ChangeType));
            if (e.ChangeType != WatcherChangeTypes.Changed)
            {
                return;
            }

            _CheckOGHTimer.Stop();
            _CheckOGHTimer.Start();
        }

        /// <summary>
        /// Any deletion below the package folder restarts the same debounce timer.
        /// </summary>
        private static void OnDeleted(object sender, FileSystemEventArgs e)
        {
            OMENEventSource.Log.Info("FileSystemWatcher OnDeleted()");

            _CheckOGHTimer.Stop();
            _CheckOGHTimer.Start();
        }

        /// <summary>
        /// Runs on a thread-pool thread once the debounce ends. If either check has scheduled an
        /// uninstall or update, ending the message loop makes Main return and the process exit.
        /// </summary>
        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            if (CheckForUnInstall() || CheckForUpdate())
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Returns true when the helper reports the app as no longer installed. In that case it
        /// first unhooks and stops the debounce timer, so no later event can schedule deinit twice,
        /// and then stages deinit. If the query throws, the app counts as installed and false is
        /// returned.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static bool CheckForUnInstall()
        {
            bool isItemInstalled = true;

            try
            {
                isItemInstalled = _iAppInstallUtilities.IsAppInstalled();

                if (!isItemInstalled)
                {
                    _CheckOGHTimer.Elapsed -= OnTimedEvent;
                    _CheckOGHTimer.Stop();
                    PrepareDeInit();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("CheckForUnInstall(), ex: " + ex.Message);
            }

            return !isItemInstalled;
        }

        /// <summary>
        /// Compares this executable's product version with the packaged SystemOptimizer.exe in a
        /// fixed subfolder of the package. Any difference counts, so 2.1.0 running against 2.0.5
        /// packaged also triggers an update. A missing file or unparsable version throws; the
        /// exception is logged and false returned.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static bool CheckForUpdate()
        {
            bool isUpdateAvailable = false;
            string uwpDir = string.Empty;

            try
            {
                uwpDir = _iAppInstallUtilities.GetUwpInstalledFolder(false);
                string fileName = System.IO.Path.Combine(uwpDir, "OmenCommandCenterApp") + "\\SystemOptimizer.exe";
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(fileName);
                string uwpProductVersion = fileVersionInfo.ProductVersion;
                string currentAppVersion = Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion;

                Version newVersion = new Version(currentAppVersion);
                Version oldVersion = new Version(uwpProductVersion);

                // CompareTo being nonzero means the versions are unequal, not that one is newer.
                isUpdateAvailable = (newVersion.CompareTo(oldVersion) != 0);

                if (isUpdateAvailable)
                {
                    _CheckOGHTimer.Elapsed -= OnTimedEvent;
                    _CheckOGHTimer.Stop();
                    // Unhooked and stopped before staging, so staging runs at most once per
                    // process.
                    PrepareUpdate();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("CheckForUpdate(), uwpDir = " + uwpDir + ":::::ex: " + ex.Message);
            }

            return isUpdateAvailable;
        }

        /// <summary>
        /// Tries to create and own the named mutex. createNew is false when a mutex of that name
        /// already exists, meaning another instance holds it.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static bool IsAnotherInstanceRunning(string appName)
        {
            bool createNew;

            // create new mutex
            _mutex = new Mutex(true, appName, out createNew);

            // if mutex not create yet
            if (createNew == true)
                return false;

            return true;
        }

        /// <summary>
        /// Only exactly one argument is treated as a switch; zero or several arguments go to a
        /// normal start. isProceeded is set before the switch runs, so it returns true both when a
        /// known step finishes and when one throws. A failing install step therefore still ends the
        /// process.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static bool ProcessCommands(string[] args)
        {
            bool isProceeded = false;
            try
            {
                if (args.Length == 1) /*pipeline mode*/
                {
                    isProceeded = true;
                    OMENEventSource.Log.Info("args[0] = " + args[0]);
                    switch (args[0])
                    {
                        case "-init":
                            DoInit();
                            break;
                        case "-update":
                            DoUpdate();
                            break;
                        case "-deinit":
                            DoDeInit();
                            break;
                        case "-adminInstall":
                            DoAdminInit();
                            break;
                        default:
                            isProceeded = false;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"ProcessCommands exception: {e}");
            }

            return isProceeded;
        }

        /// <summary>
        /// On a worker task, stops and deletes the temporary scheduled task, waits half a second,
        /// then deletes both temporary install folders. It also removes sibling folders under a
        /// fixed Program Files folder whose names contain the process name but are not equal to it.
        /// DoUpdate gives the old install folder that shape: its name plus a timestamp.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void Cleanup()
        {
            OMENEventSource.Log.Info("Cleanup()");
            Task.Run(() =>
            {
                // Delete task scheduler
                _iAppInstallUtilities.TaskSchedulerStopTemp();
                _iAppInstallUtilities.TaskSchedulerDeleteTemp();
                System.Threading.Thread.Sleep(500);
                // Delete folder
                _iAppInstallUtilities.DeleteFolder(_iAppInstallUtilities.InstallDirTemp);
                _iAppInstallUtilities.DeleteFolder(_iAppInstallUtilities.InstallDirTempWin32);

                //clean up old version, rename version is not able to be deleted, should check program data version
                string programFileHPPath = System.IO.Path.Combine(_iAppInstallUtilities.PathProgramFiles, "IXVEVO");
                System.IO.DirectoryInfo programFileHP = new System.IO.DirectoryInfo(programFileHPPath);
                if (programFileHP.Exists)
                {
                    System.IO.DirectoryInfo[] oldFolder = programFileHP.GetDirectories();
                    foreach (System.IO.DirectoryInfo d in oldFolder)
                    {
                        // For example, with process name P, a folder named P followed by a
                        // timestamp is deleted, while P itself is kept.
                        if (d.Name.Contains(_iAppInstallUtilities.ProcessName) && !d.Name.Equals(_iAppInstallUtilities.ProcessName))
                        {
                            OMENEventSource.Log.Info("Cleanup() Find old version " + d.Name);
                            _iAppInstallUtilities.DeleteFolder(d.FullName);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Kills every other process with this app's process name and waits for each to exit, so
        /// install steps can replace files. One try block wraps the whole loop, so the first
        /// failure ends it and is only logged.
        /// </summary>
        private static void CleanProcess()
        {
            OMENEventSource.Log.Info("CleanProcess()");
            try
            {
                var procs = Process.GetProcessesByName(_iAppInstallUtilities.ProcessName);
                foreach (var proc in procs)
                {
                    if (proc.Id != Process.GetCurrentProcess().Id)
                    {
                        proc.Kill();
                        proc.WaitForExit();
                        proc.Dispose();
                    }

                }


            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("CleanProcess() " + e.Message);
            }
        }

        /// <summary>
        /// Runs in the instance started by the temporary -update task. It kills other instances,
        /// recreates the scheduled tasks, renames the current install folder with a timestamp
        /// suffix and copies the staged files from the temporary folder into the install folder.
        /// Finally it starts the main task and the helper installer. Cleanup removes the renamed
        /// folder on a later normal start. If the rename throws, it is logged and the copy still
        /// runs.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void DoUpdate()
        {
            OMENEventSource.Log.Info("DoUpdate()" + _iAppInstallUtilities.InstallDir);

            CleanProcess();
            _iAppInstallUtilities.TaskSchedulerStop();

            _iAppInstallUtilities.TaskSchedulerCreate();
            _iAppInstallUtilities.TaskSchedulerCreateCustomEvent();
            _iAppInstallUtilities.DoUpdateItemsCheck();

            System.Threading.Thread.Sleep(300);
            try
            {
                // Repeats the kill pass from CleanProcess after the task changes above.
                int pid = Process.GetCurrentProcess().Id;
                //clean process other than current process
                Process[] processList = Process.GetProcessesByName(_iAppInstallUtilities.ProcessName);
                foreach (Process pro in processList)
                {
                    if (pro.Id != pid)
                    {
                        pro.Kill();
                        pro.WaitForExit();
                        pro.Dispose();
                    }
                }


                // The renamed folder stays in the same parent, with the current time appended to
                // its name.
                System.IO.DirectoryInfo oldReleaseFolder = new System.IO.DirectoryInfo(_iAppInstallUtilities.InstallDir);
                if (oldReleaseFolder.Exists)
                {
                    oldReleaseFolder.MoveTo(System.IO.Path.Combine(oldReleaseFolder.Parent.FullName,
                        $"{oldReleaseFolder.Name}{DateTime.Now.ToString(DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss"))}"));
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("DoUpdate() " + ex.ToString());

            }
            // Runs outside the try block, so it happens whether or not the rename succeeded.
            _iAppInstallUtilities.DirectoryCopy(_iAppInstallUtilities.InstallDirTemp, _iAppInstallUtilities.InstallDir);

            _iAppInstallUtilities.TaskSchedulerRun();

            // Install OmenInstallMonitor
            InstallOmenInstallMonitor();
        }

        /// <summary>
        /// Stages an update from the package folder. It copies the files named in the package's
        /// migrate list into the temporary install folder, then creates and runs a temporary
        /// scheduled task that relaunches the app with -update. A missing package folder is only
        /// logged and nothing is staged.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void PrepareUpdate()
        {
            OMENEventSource.Log.Info("PrepareUpdate()");
            string uwpDir = _iAppInstallUtilities.GetUwpInstalledFolder();

            if (!System.IO.Directory.Exists(uwpDir))
            {
                OMENEventSource.Log.Error("PrepareUpdate folder not exist, method 1 FAIL : " + uwpDir);
                return;
            }

            string fileList = System.IO.Path.Combine(uwpDir, _iAppInstallUtilities.BinaryFolder, _iAppInstallUtilities.MigrateList);
            _iAppInstallUtilities.FileListCopyFromUWPPackage(fileList, _iAppInstallUtilities.InstallDirTemp, uwpDir);

            _iAppInstallUtilities.TaskSchedulerCreateTemp("-update");
            _iAppInstallUtilities.TaskSchedulerRunTemp();
        }

        /// <summary>
        /// Fresh install. It kills other instances, stops the task, copies the Win32 temporary
        /// folder into the install folder, creates and runs the main task, registers the custom
        /// event task and installs the helper.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void DoInit()
        {
            OMENEventSource.Log.Info("DoInit()");
            CleanProcess();
            _iAppInstallUtilities.TaskSchedulerStop();

            _iAppInstallUtilities.DirectoryCopy(_iAppInstallUtilities.InstallDirTempWin32, _iAppInstallUtilities.InstallDir);
            _iAppInstallUtilities.TaskSchedulerCreate();
            _iAppInstallUtilities.TaskSchedulerRun();
            _iAppInstallUtilities.TaskSchedulerCreateCustomEvent();

            // Install OmenInstallMonitor
            InstallOmenInstallMonitor();
        }

        /// <summary>
        /// Runs the same steps as DoInit, for the -adminInstall switch.
        /// </summary>
        private static void DoAdminInit()
        {
            OMENEventSource.Log.Info("DoAdminInit()");
            CleanProcess();
            _iAppInstallUtilities.TaskSchedulerStop();

            _iAppInstallUtilities.DirectoryCopy(_iAppInstallUtilities.InstallDirTempWin32, _iAppInstallUtilities.InstallDir);
            _iAppInstallUtilities.TaskSchedulerCreate();
            _iAppInstallUtilities.TaskSchedulerRun();
            _iAppInstallUtilities.TaskSchedulerCreateCustomEvent();

            // Install OmenInstallMonitor
            InstallOmenInstallMonitor();
        }

        /// <summary>
        /// Runs in the copy started by the temporary -deinit task. It removes the scheduled tasks,
        /// waits 10 s, deletes the install folder recursively and then deletes its own folder
        /// through SelfDelete. Any failure skips the remaining steps and is only logged.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void DoDeInit()
        {
            OMENEventSource.Log.Info("DoDeInit()");
            // Delete task scheduler
            try
            {
                _iAppInstallUtilities.TaskSchedulerStop();
                _iAppInstallUtilities.TaskSchedulerDelete();
                _iAppInstallUtilities.TaskSchedulerDeleteCustomEvent(); 
                System.Threading.Thread.Sleep(10000);

                // Delete folder
                System.IO.DirectoryInfo d = new System.IO.DirectoryInfo(_iAppInstallUtilities.InstallDir);
                if (d.Exists)
                    d.Delete(true);

                SelfDelete();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("DoDeInit() exception: " + ex.Message);
            }

        }

        /// <summary>
        /// The running executable copies its own folder into the temporary install folder and
        /// schedules that copy to run with -deinit. The uninstall therefore runs from a different
        /// folder than the install folder it deletes.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void PrepareDeInit()
        {
            OMENEventSource.Log.Info("PrepareDeInit()");
            string currentDir = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            _iAppInstallUtilities.DirectoryCopy(currentDir, _iAppInstallUtilities.InstallDirTemp);

            _iAppInstallUtilities.TaskSchedulerCreateTemp("-deinit");
            _iAppInstallUtilities.TaskSchedulerRunTemp();
        }

        /// <summary>
        /// Removes the temporary task, then starts a hidden cmd. The cmd waits 3 s (choice with
        /// default Y after a 3 s timeout) and then removes this executable's folder recursively.
        /// The delay gives this process time to exit so its files are no longer in use.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void SelfDelete()
        {
            OMENEventSource.Log.Info("SelfDelete()");
            _iAppInstallUtilities.TaskSchedulerDeleteTemp();

            string currentProcess = Process.GetCurrentProcess().MainModule.FileName;
            string currentDir = System.IO.Path.GetDirectoryName(currentProcess);
            OMENEventSource.Log.Info("currentDir=" + currentDir);

            ProcessStartInfo Info = new ProcessStartInfo();
            Info.Arguments = "/C choice /C Y /N /D Y /T 3 & rmdir /S /Q \"" + currentDir + "\"";
            Info.WindowStyle = ProcessWindowStyle.Hidden;
            Info.CreateNoWindow = true;
            Info.FileName = "cmd.exe";
            Process.Start(Info);
            
            
        }

        /// <summary>
        /// Starts the server for background toggles, sends an empty object to the background init
        /// pipe, and creates the per-session UI and BG clients. It starts the session's main
        /// command server last, so the reply clients already exist when the first command arrives.
        /// </summary>
        private static void InitializePipe()
        {
            //Game Pass Background
            _pipeServerGamePassBg = new PipeServerV3("IXVEVO.Omen.Notification.GamsPassBg", ReceiveMsgToggleBg);
            _pipeServerGamePassBg.StartServer();


            //Game Pass UI Notofication
            _pipeClientGamePass = new PipeClientV3("IXVEVO.Omen.Notification.GamsPass");
            PipeClientV3 clientBgInit = new PipeClientV3("IXVEVO.Omen.SystemOptimizer.Background.Init");
            clientBgInit.SendMsgAsync(new object());

            _pipeClientUI = new PipeClientV3("IXVEVO.Omen.SystemOptimizer.UI" + $"{Process.GetCurrentProcess().SessionId}");
            _pipeClientBG = new PipeClientV3("IXVEVO.Omen.SystemOptimizer.BG" + $"{Process.GetCurrentProcess().SessionId}");

            //OMEN Client 
            _pipeServer = new PipeServerV3("IXVEVO.Omen.SystemOptimizer.DesktopApp" + $"{Process.GetCurrentProcess().SessionId}", ReceiveMsg);
            _pipeServer.StartServer();
        }

        /// <summary>
        /// Dispatches commands from the session's desktop-app pipe. Boost and resume requests are
        /// only queued, so PerformActionQueue runs them one after another. Scan, clean and settings
        /// messages are handled in this callback, and several of them start their own tasks. The
        /// status-only operators listed at the end are ignored.
        /// </summary>
        private static void ReceiveMsg(object obj)
        {
            PerseusRevMsg message = (PerseusRevMsg)obj;
            OMENEventSource.Log.Info("SystemOptimizer Program ReceiveMsg " + (ServiceOperator)message.FuncType);

            switch ((ServiceOperator)message.FuncType)
            {
                case ServiceOperator.UPDATE_GAME_WHITELIST:
                    ProcessManagement.Instance.UpdateTargetList(ProcessManagement.Instance.GameWhiteList, message.SendParameter);
                    break;
                case ServiceOperator.BOOST:
                    try
                    {
                        if (message == null || message.SendParameter == null)
                        {
                            OMENEventSource.Log.Info("_actionQueue BOOST Enqueue - message.SendParameter == NULL");
                            break;
                        }
                        // Settings and whitelist are applied here in the callback; only the boost
                        // itself waits in the queue.
                        var recMsg = message.SendParameter.ToString();
                        var dataset = JsonConvert.DeserializeObject<BoosterDataset>(recMsg);
                        _boosterSettings = dataset.BoosterSettings;
                        ProcessManagement.Instance.UpdateTargetList(ProcessManagement.Instance.GameWhiteList, dataset.GameWhiteList);

                        // The queued closure reads _boosterSettings when it runs. A settings
                        // message handled before the closure runs therefore changes which items
                        // are boosted.
                        _actionQueue.Enqueue(() =>
                        {
                            try
                            {
                                if (dataset == null || dataset.BoosterSettings == null)
                                {
                                    OMENEventSource.Log.Info("_actionQueue BOOST Enqueue - dataset.App == NULL");
                                    return;
                                }
                                ManualBoost(_boosterSettings.BoosterItems);
                            }
                            catch (Exception e)
                            {
                                OMENEventSource.Log.Error("SystemOptimizer Program BOOST Enqueue exception " + e.ToString());
                            }
                        });
                    }
                    catch (Exception e)
                    {
                        OMENEventSource.Log.Error("SystemOptimizer Program ReceiveMsg BOOST Enqueue exception " + e.ToString());
                    }

                    OMENEventSource.Log.Info("SystemOptimizer Program _actionQueue.Enqueue with count " + _actionQueue.Count.ToString() + " BOOST");
                    break;
                case ServiceOperator.BOOST_MYGAME:
                    try
                    {
                        if (message == null || message.SendParameter == null)
                        {
                            OMENEventSource.Log.Info("_actionQueue BOOST_MYGAME Enqueue - message.SendParameter == NULL");
                            break;
                        }
                        var recMsg = message.SendParameter.ToString();
                        var dataset = JsonConvert.DeserializeObject<BoosterDataset>(recMsg);
                        _boosterSettings = dataset.BoosterSettings;
                        // Besides what the BOOST case does, this case logs the received settings
                        // before applying the whitelist.
                        ShowBoostSettings(_boosterSettings);
                        ProcessManagement.Instance.UpdateTargetList(ProcessManagement.Instance.GameWhiteList, dataset.GameWhiteList);

                        _actionQueue.Enqueue(() =>
                        {
                            try
                            {
                                // Only a dataset that carries an App boosts; otherwise the closure
                                // returns after logging.
                                if (dataset == null || dataset.App == null)
                                {
                                    OMENEventSource.Log.Info("_actionQueue BOOST_MYGAME Enqueue - dataset.App == NULL");
                                    return;
                                }
                                AutoBoostNow(dataset.App);
                            }
                            catch (Exception e)
                            {
                                OMENEventSource.Log.Error("SystemOptimizer Program BOOST_MYGAME Enqueue exception " + e.ToString());
                            }
                        });
                    }
                    catch (Exception e)
                    {
                        OMENEventSource.Log.Error("SystemOptimizer Program ReceiveMsg BOOST_MYGAME Enqueue exception " + e.ToString());
                    }

                    OMENEventSource.Log.Info("SystemOptimizer Program _actionQueue.Enqueue with count " + _actionQueue.Count.ToString() + " BOOST_MYGAME");
                    break;
                case ServiceOperator.RESUME:
                    _actionQueue.Enqueue(() =>
                    {
                        // Manual resume undoes any boost, automatic or manual.
                        ManualResume();
                    });
                    OMENEventSource.Log.Info("SystemOptimizer Program _actionQueue.Enqueue with count " + _actionQueue.Count.ToString() + " RESUME");
                    break;
                case ServiceOperator.RESUME_MYGAME:
                    _actionQueue.Enqueue(() =>
                    {
                        // Resumes only if the current boost was started automatically; see
                        // AutoResume.
                        AutoResume();
                    });
                    OMENEventSource.Log.Info("SystemOptimizer Program _actionQueue.Enqueue with count " + _actionQueue.Count.ToString() + " RESUME_MYGAME");
                    break;
                case ServiceOperator.SCAN:
                    // Manual scan and manual clean both reset the scan actions and clear the auto
                    // action status. The next GET_CLEANER_STATUS then no longer replays an auto
                    // scan or auto clean report.
                    SystemCleanupAPI.ResetScanActions();

                    ResetAutoActionStatus();
                    Scan();
                    break;
                case ServiceOperator.CLEAN:
                    SystemCleanupAPI.ResetScanActions();

                    ResetAutoActionStatus();
                    Clean(message);
                    break;
                case ServiceOperator.UPDATE_AUTO_CAEAN:
                    // Requests cleaner settings with a single retry. The reply arrives as
                    // GET_CLEANER_SETTINGS and re-arms the timers.
                    SendPipeQueryCleanerSettings(1);
                    break;
                case ServiceOperator.SCAN_CANCEL:
                    SystemCleanupAPI.CancelActions();
                    break;
                case ServiceOperator.GET_CLEANER_SETTINGS:
                    // Each settings reply restarts the scheduled clean timer and re-checks the
                    // auto scan flow timer.
                    _cleanerSettings = JsonConvert.DeserializeObject<CleanerSettings>(message.SendParameter.ToString());
                    RestartAutoCleanTimer();
                    CheckAutoScanTimer();
                    break;
                case ServiceOperator.GET_BOOSTER_SETTING:
                    _boosterSettings = JsonConvert.DeserializeObject<BoosterSettings>(message.SendParameter.ToString());
                    ShowBoostSettings(_boosterSettings);
                    break;
                case ServiceOperator.GET_BOOSTER_STATUS:
                    // The parameter names who asked; SendPipeReadBoostState picks the reply pipe
                    // from it.
                    SendPipeReadBoostState(message.SendParameter);
                    break;
                case ServiceOperator.GET_CLEANER_STATUS:
                    SendPipeReadCleanerState();
                    break;
                case ServiceOperator.RESTORE_WINDOWS_DEFAULT:
                    RestoreToDefault();
                    break;
                case ServiceOperator.CLEAN_CANCEL:
                    SystemCleanupAPI.CancelActions();
                    break;
                case ServiceOperator.RESET_CLEANER_STATUS:
                    ResetAutoActionStatus();
                    break;
                case ServiceOperator.PROFILE_CHANGED:
                    // The new profile replaces the booster settings before being applied.
                    _boosterSettings = JsonConvert.DeserializeObject<BoosterSettings>(message.SendParameter.ToString());
                    DoProfileChanged();
                    break;
                case ServiceOperator.UNBOOST_GFN_GAME:
                    try
                    {
                        string sendParams = message.SendParameter.ToString();
                        OMENEventSource.Log.Info("UNBOOST_GFN_GAME param - " + sendParams);

                        var getApps = JsonConvert.DeserializeObject<GameList.App>(sendParams);
                        // Removes the game from the whitelist and rebuilds the table of running
                        // whitelisted processes. Resume is queued only when that table is empty,
                        // so another running game keeps the boost.
                        ProcessManagement.Instance.GameWhiteList.RemoveData(getApps.GameProcessName);
                        ProcessManagement.Instance.GameWhiteList.ReBuildProcessTable();
                        if (ProcessManagement.Instance.GameWhiteList.ProcessTable.Count == 0)
                        {//No other Game
                            OMENEventSource.Log.Info("SystemOptimizer Program UNBOOST_GFN_GAME No other games. _actionQueue.Enqueue with count " + _actionQueue.Count.ToString());
                            _actionQueue.Enqueue(() =>
                            {
                                AutoResume();
                            });
                        }
                        else if (ProcessManagement.Instance.GameWhiteList.ProcessTable.Count > 0)
                        {
                            OMENEventSource.Log.Info("SystemOptimizer Program UNBOOST_GFN_GAME Still other games running.");
                        }
                    }
                    catch (Exception e)
                    {
                        OMENEventSource.Log.Error("SystemOptimizer Program UNBOOST_GFN_GAME: " + e.Message);
                    }
                    break;
                case ServiceOperator.GET_GAME_RUNNING_STATUS:
                    // Reply to BeginAutoScanFlow's query. The background is told to update the
                    // next scan time with this busy flag.
                    _isGameRunning = bool.Parse(message.SendParameter.ToString());
                    OMENEventSource.Log.Info($"{ServiceOperator.GET_GAME_RUNNING_STATUS.ToString()} _isGameRunning = {_isGameRunning}");
                    Task.Run(() => 
                    {
                        UpdateNextAutoScanTime(_isGameRunning);
                    });
                    // A scan starts only when no game is running and scheduled auto clean is not
                    // fully on, since that schedule cleans on its own.
                    if (!_isGameRunning && !(_cleanerSettings.IsCleanScheduleOn && _cleanerSettings.IsAutoCleanOn))
                    {
                        OMENEventSource.Log.Info(ServiceOperator.GET_GAME_RUNNING_STATUS.ToString() + " AutoScan triggered");
                        SystemCleanupAPI.ResetScanActions();
                        AutoScan(true);
                    }
                    break;
                case ServiceOperator.TOAST_FEATURE_TOGGLE:
                    {
                        // A parameter that is not a string, or is empty, leaves the flag
                        // unchanged. bool.Parse accepts True and False in any casing.
                        if (message.SendParameter is string sParameter && !string.IsNullOrEmpty(sParameter))
                        {
                            ShowGamePassToast = bool.Parse(sParameter);
                        }
                        break;
                    }
                case ServiceOperator.TOAST_OPTIMIZER_FEATURE_TOGGLE:
                    {
                        if (message.SendParameter is string sParameter && !string.IsNullOrEmpty(sParameter))
                        {
                            ShouldEnableOptimizerNotification = bool.Parse(sParameter);
                        }
                        break;
                    }
                case ServiceOperator.SCAN_PROGRESS:
                case ServiceOperator.SCAN_COMPLETE:
                case ServiceOperator.PROGRESS:
                case ServiceOperator.CLEAN_PROGRESS:
                case ServiceOperator.CLEAN_COMPLETE:
                case ServiceOperator.BOOSTER_NOTIFY_STATUS:
                case ServiceOperator.AUTO_SCAN_FLOW:
                case ServiceOperator.REFRESH_BOOST_ITEMS:
                case ServiceOperator.UPDATE_NEXT_AUTO_SCAN_FLOW_TIME:
                case ServiceOperator.LAUNCH_OPTIMIZER_HELPER:
                    break;
            }
        }



        /// <summary>
        /// FuncType 1 and 2 set the two toast flags, 3 replays a toast activation passed as JSON,
        /// and 4 sets CustomNotificationCount. Messages whose parameter is not a non-empty string
        /// are ignored, and so are other FuncType values.
        /// </summary>
        private static void ReceiveMsgToggleBg(object parameter)
        {
            PerseusRevMsg message = (PerseusRevMsg)parameter;
            if (message.SendParameter is string sP && !string.IsNullOrEmpty(sP))
            {
                switch (message.FuncType)
                {
                    case 1:
                        ShowGamePassToast = bool.Parse(sP);
                        break;
                    case 2:
                        ShouldEnableOptimizerNotification = bool.Parse(sP);
                        break;

                    case 3:
                        {
                            Tuple<Windows.UI.Notifications.ToastNotification, object> eventObj = JsonConvert.DeserializeObject<Tuple<Windows.UI.Notifications.ToastNotification, object>>(sP);
                            ToastActivatedCallBack(eventObj.Item1, eventObj.Item2);
                            break;
                        }
                    case 4:
                        {
                            // A count above zero routes the boost toasts through
                            // _pipeClientGamePass when ShowGamePassToast is on.
                            CustomNotificationCount = Convert.ToInt32(sP);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Applies the new profile per category, then shows a completion toast. BoosterItems must
        /// contain all four categories, because the indexer throws for a missing key.
        /// </summary>
        private static void DoProfileChanged()
        {
            SystemAPI.DoProfileChanged(_boosterSettings.BoosterItems[GameBoosterCategory.SYSTEM]);
            ProcessAPI.DoProfileChanged(_boosterSettings.BoosterItems[GameBoosterCategory.PROCESSES]);
            ServiceAPI.DoProfileChanged(_boosterSettings.BoosterItems[GameBoosterCategory.BASIC_WINDOWS_SERVICES], GameBoosterCategory.BASIC_WINDOWS_SERVICES);
            ServiceAPI.DoProfileChanged(_boosterSettings.BoosterItems[GameBoosterCategory.ADVANCED_SERVICES], GameBoosterCategory.ADVANCED_SERVICES);
            PopupProfileChangedCompleteToast();
        }

        /// <summary>
        /// Once cleared, SendPipeReadCleanerState sends NONE to the UI.
        /// </summary>
        private static void ResetAutoActionStatus()
        {
            SystemCleanerAutoActionStatus = ServiceOperator.NONE;
        }

        #region SendMsg

        /// <summary>
        /// Returns silently when the UI pipe server is absent. The send runs as a fire-and-forget
        /// task, and the caller then sleeps `waiting` ms (50 by default), which spaces out bursts
        /// such as scan progress updates. A null payload is sent as an empty string.
        /// </summary>
        private static void SendPipeToUI(ServiceOperator command, object obj = null, int waiting = 50)
        {
            if (!_pipeClientUI.IsServerExist())
            {
                OMENEventSource.Log.Error("SystemOptimizer Program SendPipeToUI _pipeClientUI server not exist");
                return;
            }

            PerseusRevMsg message = new PerseusRevMsg
            {
                FuncType = (int)command,
                SendParameter = obj ?? string.Empty,
            };
            // The task's result is never observed, so a failed send does not reach the caller.
            Task.Run(async () => { return await _pipeClientUI.SendMsgAsync(message); });
            OMENEventSource.Log.Info("SystemOptimizer Program SendPipeToUI _pipeClientUI sendMsg " + command.ToString());
            System.Threading.Thread.Sleep(waiting);
        }

        /// <summary>
        /// Sends without waiting for completion and without the pause that SendPipeToUI adds. A
        /// null payload stays null. timeout goes straight to SendMsgAsync and defaults to -1.
        /// </summary>
        private static void SendPipeToBG(ServiceOperator command, object obj = null, int timeout = -1)
        {
            if (!_pipeClientBG.IsServerExist())
            {
                OMENEventSource.Log.Error("SystemOptimizer Program SendPipeToBG _pipeClientBG server not exist");
                return;
            }

            PerseusRevMsg message = new PerseusRevMsg
            {
                FuncType = (int)command,
                SendParameter = obj
            };
            _ = _pipeClientBG?.SendMsgAsync(message, timeout);
            OMENEventSource.Log.Info("SystemOptimizer Program SendPipeToBG _pipeClientBG sendMsg " + command.ToString());
        }

        /// <summary>
        /// Reports the same boost or resume percentage to both the UI and the background.
        /// </summary>
        private static void SendBoostProgress(int progress)
        {
            SendPipeToUI(ServiceOperator.PROGRESS, progress);
            SendPipeToBG(ServiceOperator.PROGRESS, progress);
            OMENEventSource.Log.Info("SystemOptimizer Program SendPipeToBG _pipeClientBG sendMsg " + ServiceOperator.PROGRESS.ToString() + " " + progress.ToString());
        }

        private static void SendPipeBoostingItemsGA()
        {
            OMENEventSource.Log.Info("SendPipeBoostingItemsGA");
            SendPipeToBG(ServiceOperator.SEND_GA_EVENT_BOOSTERENBLED_TRIGGERS);
        }

        /// <summary>
        /// Polls for the background server once a second, up to 30 tries (about 30 s), then sends
        /// the query either way. SendPipeToBG drops it if the server is still absent. The reply
        /// returns as GET_BOOSTER_SETTING in ReceiveMsg.
        /// </summary>
        private static void SendPipeQueryBoosterSettings()
        {
            OMENEventSource.Log.Info("SendPipeQueryBoosterSettings");
            Task.Run(() =>
            {
                int retry = 30;
                while (!_pipeClientBG.IsServerExist() && retry > 0)
                {
                    retry--;
                    Thread.Sleep(WAIT_INTERVAL_MS);
                    OMENEventSource.Log.Info("SendPipeQueryBoosterSettings retry no " + (30 - retry));
                }

                SendPipeToBG(ServiceOperator.GET_BOOSTER_SETTING, 500);
            });
        }


        /// <summary>
        /// Same polling, but with 10 s between tries. Main passes 20, allowing up to about 200 s;
        /// other callers pass 1, allowing about 10 s. The retry argument is captured and
        /// decremented in place.
        /// </summary>
        private static void SendPipeQueryCleanerSettings(int retry = 1)
        {
            OMENEventSource.Log.Info("SendPipeQueryCleanerSettings");
            Task.Run(() =>
            {
                while (!_pipeClientBG.IsServerExist() && retry > 0)
                {
                    retry--;
                    Thread.Sleep(10000);
                    OMENEventSource.Log.Info("SendPipeQueryCleanerSettings retry no " + retry);
                }

                SendPipeToBG(ServiceOperator.GET_CLEANER_SETTINGS);
            });
        }

        /// <summary>
        /// Polls up to 10 times at 1.5 s intervals (about 15 s) before asking for the game
        /// whitelist.
        /// </summary>
        private static void SendPipeQueryGamesData()
        {
            OMENEventSource.Log.Info("SendPipeQueryGamesData");
            Task.Run(() =>
            {
                int retry = 10;
                while (!_pipeClientBG.IsServerExist() && retry > 0)
                {
                    Thread.Sleep(1500);
                    retry--;
                    OMENEventSource.Log.Error("SystemOptimizer Program SendPipeQueryGamesData connect to BG fail retry : " + retry.ToString());
                }

                SendPipeToBG(ServiceOperator.UPDATE_GAME_WHITELIST);
            });
        }

        /// <summary>
        /// Tells the background to record the clean time, on a task so the caller never waits.
        /// </summary>
        private static void SendPipeSetLastCleanTime()
        {
            OMENEventSource.Log.Info("SendPipeSetLastCleanTime");
            Task.Run(() =>
            {
                SendPipeToBG(ServiceOperator.SET_LAST_CLEAN_TIME);
            });

        }

        /// <summary>
        /// A requester string containing "Bg" gets only the status. Any other requester gets the
        /// status plus the list of boosted processes over the UI pipe. A null parameter becomes an
        /// empty string through Convert.ToString and so goes to the UI.
        /// </summary>
        private static void SendPipeReadBoostState(object parameter)
        {
            OMENEventSource.Log.Info("SendPipeReadBoostState");
            var dest = Convert.ToString(parameter);

            OMENEventSource.Log.Info("SendPipeReadBoostState data = " + (dest ?? "<null>"));

            Task.Run(() =>
            {
                if (dest.Contains("Bg"))
                {
                    var boostDataset = new BoosterDataset
                    {
                        ServiceOperator = (int)GameBoosterStatus
                    };
                    var data = JsonConvert.SerializeObject(boostDataset);
                    SendPipeToBG(ServiceOperator.GET_BOOSTER_STATUS, data);
                }
                else
                {
                    var boostDataset = new BoosterDataset
                    {
                        ServiceOperator = (int)GameBoosterStatus,
                        BoostedProcess = ProcessAPI.BoostedProcessTable.Values.ToList()
                    };
                    var data = JsonConvert.SerializeObject(boostDataset);
                    SendPipeToUI(ServiceOperator.GET_BOOSTER_STATUS, data);
                }
            });
        }

        /// <summary>
        /// Replays the last auto action to the UI. A finished auto scan or clean resends its
        /// report; otherwise the bare status is sent (NONE, START_AUTOSCAN or START_AUTOCLEAN).
        /// </summary>
        private static void SendPipeReadCleanerState()
        {
            OMENEventSource.Log.Info("SendPipeReadCleanerState");
            Task.Run(() =>
            {
                if (SystemCleanerAutoActionStatus == ServiceOperator.READ_AUTOSCAN_REPORT)
                {
                    SendPipeReadAutoScanResult();
                }
                else if (SystemCleanerAutoActionStatus == ServiceOperator.READ_AUTOCLEAN_REPORT)
                {
                    SendPipeReadAutoCleanReport();
                }
                else
                {
                    SendPipeToUI(SystemCleanerAutoActionStatus);
                }
            });
        }

        private static void SendPipePromptAutoScan()
        {
            OMENEventSource.Log.Info("SendPipePromptAutoScan");
            Task.Run(() =>
            {
                // The status is recorded even when no UI is connected, so a UI that connects later
                // learns of the scan through SendPipeReadCleanerState.
                SystemCleanerAutoActionStatus = ServiceOperator.START_AUTOSCAN;
                if (_pipeClientUI.IsServerExist())
                {
                    SendPipeToUI(ServiceOperator.START_AUTOSCAN);
                }
            });
        }

        private static void SendPipeReadAutoScanResult()
        {
            OMENEventSource.Log.Info("SendPipeReadAutoScanResult");
            Task.Run(() =>
            {
                SystemCleanerAutoActionStatus = ServiceOperator.READ_AUTOSCAN_REPORT;
                if (_pipeClientUI.IsServerExist())
                {
                    // The scan report goes as the dictionary object itself, while the auto clean
                    // report is sent as a JSON string.
                    SendPipeToUI(ServiceOperator.READ_AUTOSCAN_REPORT, _cleanerAutoScanResult);
                }
            });
        }

        private static void SendPipePromptAutoClean()
        {
            OMENEventSource.Log.Info("SendPipePromptAutoClean");
            Task.Run(() =>
            {
                SystemCleanerAutoActionStatus = ServiceOperator.START_AUTOCLEAN;
                if (_pipeClientUI.IsServerExist())
                {
                    SendPipeToUI(ServiceOperator.START_AUTOCLEAN);
                }
            });
        }

        /// <summary>
        /// Runs synchronously on the caller's thread, unlike the other Send methods. The status is
        /// recorded even if SendPipeToUI drops the send because no UI is connected.
        /// </summary>
        private static void SendPipeReadAutoCleanReport()
        {
            OMENEventSource.Log.Info("SendPipeReadAutoCleanReport");
            SystemCleanerAutoActionStatus = ServiceOperator.READ_AUTOCLEAN_REPORT;
            SendPipeToUI(ServiceOperator.READ_AUTOCLEAN_REPORT, JsonConvert.SerializeObject(_cleanerAutoCleanReport));
        }
        #endregion SendMsg

        #region AutoActions

        /// <summary>
        /// Always stops and unhooks the timer first. It then re-arms a repeating 20 s poll only for
        /// an enabled schedule whose next time is still in the future. A past time is logged and
        /// leaves the timer off until new settings arrive.
        /// </summary>
        private static void RestartAutoCleanTimer()
        {
            StopCleanerTimer();

            if (_cleanerSettings != null && _cleanerSettings.IsCleanScheduleOn && _cleanerSettings.NextCleanTime != null)
            {
                if (_cleanerSettings.NextCleanTime > DateTime.Now)
                {
                    _cleanerTimer.Interval = 20000;
                    // The handler is added here and removed in StopCleanerTimer, which always runs
                    // first, so it is attached only once.
                    _cleanerTimer.Elapsed += CleanerTimer_Elapsed;
                    _cleanerTimer.AutoReset = true;
                    _cleanerTimer.Start();
                }
                else
                {
                    OMENEventSource.Log.Error($"RestartAutoCleanTimer failed: Next time={_cleanerSettings.NextCleanTime} and Now={DateTime.Now}");
                }
            }
        }

        /// <summary>
        /// Compares times at minute resolution. The two strings match only while the clock is in
        /// the same minute as NextCleanTime, for example 14:05:00 to 14:05:59. A 20 s poll lands in
        /// that minute about three times. The first match stops the timer, runs the auto actions
        /// and asks for new settings, which carry the next NextCleanTime and re-arm the timer.
        /// </summary>
        private static void CleanerTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_cleanerSettings != null
                && _cleanerSettings.IsCleanScheduleOn
                && _cleanerSettings.NextCleanTime != null)
            {
                string nextCleanTimeStr = _cleanerSettings.NextCleanTime?.ToString("MM/dd/yyyy HH:mm");
                string currentTimeStr = DateTime.Now.ToString("MM/dd/yyyy HH:mm");
                if (currentTimeStr == nextCleanTimeStr)
                {
                    // Stopping first keeps the later ticks in the same minute from starting a
                    // second run.
                    StopCleanerTimer();
                    StartAutoActions();
                    SendPipeQueryCleanerSettings();
                }
            }
        }

        private static void StopCleanerTimer()
        {
            // Stop timer
            if (_cleanerTimer != null)
            {
                _cleanerTimer.Stop();
                _cleanerTimer.Elapsed -= CleanerTimer_Elapsed;
            }
        }

        /// <summary>
        /// On a scheduled run, auto clean runs when it is enabled; otherwise only an auto scan
        /// reports what could be cleaned.
        /// </summary>
        private static void StartAutoActions()
        {
            SystemCleanupAPI.ResetScanActions();

            if (_cleanerSettings.IsAutoCleanOn)
            {
                // Do auto clean
                AutoClean();
            }
            else
            {
                // Do auto scan
                AutoScan();
            }
        }

        /// <summary>
        /// Wraps the saved cleaner items as JSON in a message shaped like a pipe message, so they
        /// go through the same conversion as AutoClean(PerseusRevMsg). Nothing runs without
        /// settings.
        /// </summary>
        private static void AutoClean()
        {
            if (_cleanerSettings != null)
            {
                AutoClean(new PerseusRevMsg
                {
                    FuncType = 0,
                    SendParameter = JsonConvert.SerializeObject(_cleanerSettings.CleanerItems)
                });
            }
        }

        // auto clean
        private static void AutoClean(PerseusRevMsg message)
        {
            // Runs cleanup, tweaks and defragmentation in that order on one task, about 1 s apart.
            // Only non-empty reports go into _cleanerAutoCleanReport. Afterwards it may show the
            // freed size in a toast, sends the report, records the clean time and, 10 s later,
            // asks for settings again so the schedule picks up the next time. The items must
            // include all three categories.
            NotifyToLCDDisplay(ServiceOperator.CLEAN_PROGRESS, 0);

            Task.Run(async () =>
            {
                // The UI is told the auto clean has started before any work begins.
                SendPipePromptAutoClean();
                SendPipeToBG(ServiceOperator.SEND_GA_EVENT_CLEANERSTART_AUTOMATIC);

                // Cleared first so the report holds only this run; the Add calls below need
                // distinct keys.
                _cleanerAutoCleanReport.Clear();
                Dictionary<SystemCleanerCategory, Dictionary<string, List<string>>> cleanerItems = ConverCleanerItems(message);

                // Auto Clean
                _cleanupReport = SystemCleanupAPI.AutoClean(cleanerItems[SystemCleanerCategory.SYSTEM_CLEAN_UP]);
                // Cleanup's Count is read without a null check, unlike the tweak and defrag
                // results below.
                if (_cleanupReport.Count > 0)
                    _cleanerAutoCleanReport.Add(SystemCleanerCategory.SYSTEM_CLEAN_UP, _cleanupReport);

                await Task.Delay(WAIT_INTERVAL_MS);

                // Auto Tweaks
                _tweaksReport = SystemTweaksAPI.AutoTweaks(cleanerItems[SystemCleanerCategory.SYSTEM_TWEAKS]);
                if (_tweaksReport?.Count > 0)
                    _cleanerAutoCleanReport.Add(SystemCleanerCategory.SYSTEM_TWEAKS, _tweaksReport);

                await Task.Delay(WAIT_INTERVAL_MS);

                // Auto Defrag
                _defragReport = DefragmentAPI.AutoDefrag(cleanerItems[SystemCleanerCategory.DISK_DEFRAGMENT]);
                if (_defragReport?.Count > 0)
                    _cleanerAutoCleanReport.Add(SystemCleanerCategory.DISK_DEFRAGMENT, _defragReport);

                await Task.Delay(WAIT_INTERVAL_MS);

                // Popup toast if need
                if (_cleanerSettings != null && _cleanerSettings.IsNotificationOn)
                {
                    // The toast shows the sum of the cleanup report's SizeDiff values.
                    PopupAutoCleanCompletedToast(CalculateTotalSizeDiff(_cleanupReport));
                }

                //Get report
                SendPipeReadAutoCleanReport();
                SendPipeSetLastCleanTime();

                // The delay gives the background time to store the clean time before the settings
                // are read back.
                await Task.Delay(TimeSpan.FromSeconds(10));
                SendPipeQueryCleanerSettings();
            });
        }

        /// <summary>
        /// Turns lists of "key|value" strings per category into maps from key to values per
        /// category. For example ["A|x", "A|y", "B"] gives A -&gt; [x, y] and B -&gt; [""]. A
        /// missing part after the bar becomes an empty string, repeated keys append, and any text
        /// after a second bar is dropped.
        /// </summary>
        private static Dictionary<SystemCleanerCategory, Dictionary<string, List<string>>> ConverCleanerItems(PerseusRevMsg message)
        {
            Dictionary<SystemCleanerCategory, List<string>> cleanerItemGroup = JsonConvert.DeserializeObject<Dictionary<SystemCleanerCategory, List<string>>>(message.SendParameter.ToString());
            Dictionary<SystemCleanerCategory, Dictionary<string, List<string>>> cleanerItems = new Dictionary<SystemCleanerCategory, Dictionary<string, List<string>>>();
            foreach(KeyValuePair<SystemCleanerCategory,List<string>> item in cleanerItemGroup)
            {
                Dictionary<string, List<string>> childItems = new Dictionary<string, List<string>>();
                item.Value.ForEach(x =>
                {
                    string[] split = x.Split(new char[] { '|' });
                    var key = split[0];
                    var value = split.Length > 1 ? split[1] : string.Empty;
                    if (!childItems.ContainsKey(key))
                    {
                        childItems.Add(key, new List<string>() { value });
                        return;
                    }

                    childItems[key].Add(value);
                });

                cleanerItems.Add(item.Key, childItems);
            }

            return cleanerItems;
        }

        /// <summary>
        /// True only when settings are loaded, the last clean is long ago and no clean schedule is
        /// on.
        /// </summary>
        private static bool NeedAutoScan()
        {
            bool result = false;

            if (_cleanerSettings != null && IsLongTimeNoClean() && _cleanerSettings.IsCleanScheduleOn == false)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// True when settings exist and either no clean was ever recorded or the last one is more
        /// than seven days old. False when there are no settings.
        /// </summary>
        private static bool IsLongTimeNoClean()
        {
            // execute AutoScan if the setting had been executed 7 days ago
            if (_cleanerSettings != null)
            {
                if (_cleanerSettings.LastCleanTime != null)
                {
                    return (DateTime.Now - _cleanerSettings.LastCleanTime) > DEFINED_LONGTIME;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies NextAutoScanTime from the settings. It starts the 20 s one-shot poll when the
        /// flow is on and the timer is idle; the -= before += keeps a single handler across
        /// repeated calls. When the flow is off, the timer stops.
        /// </summary>
        private static void CheckAutoScanTimer()
        {
            OMENEventSource.Log.Info($"Entry CheckAutoScanTimer");
            if (_cleanerSettings != null)
            {
                _nextAutoScanTime = _cleanerSettings.NextAutoScanTime;
                OMENEventSource.Log.Info($"CheckAutoScanTimer Next auto scan date time: {_nextAutoScanTime}");
                if (!_autoScanTimer.Enabled && _cleanerSettings.IsAutoScanFlowOn)
                {
                    OMENEventSource.Log.Info($"CheckAutoScanTimer Create timer");
                    _autoScanTimer.Interval = TimeSpan.FromSeconds(20).TotalMilliseconds;
                    _autoScanTimer.Elapsed -= OnAutoScanTimedEvent;
                    _autoScanTimer.Elapsed += OnAutoScanTimedEvent;
                    _autoScanTimer.AutoReset = false;
                    _autoScanTimer.Start();
                }
                else if (!_cleanerSettings.IsAutoScanFlowOn)
                {
                    OMENEventSource.Log.Info($"CheckAutoScanTimer Auto scan flow stopped");
                    _autoScanTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Starts the flow when the current time is within one minute either side of the stored
        /// time; a stored 10:00 matches between 09:59 and 10:01. Otherwise the poll re-arms itself.
        /// A stored time more than a minute in the past keeps the poll running without a match
        /// until new settings change it.
        /// </summary>
        private static void OnAutoScanTimedEvent(object sender, ElapsedEventArgs e)
        {
            if (_nextAutoScanTime == null)
            {
                return;
            }

            if (Math.Abs(_nextAutoScanTime.Value.Ticks - DateTime.Now.Ticks) < TimeSpan.FromMinutes(1).Ticks)
            {
                _autoScanTimer.Stop();
                BeginAutoScanFlow();
            }
            else
            {
                _autoScanTimer.Start();
            }
        }

        private static void UpdateNextAutoScanTime(bool isBusy = false)
        {
            OMENEventSource.Log.Info($"{nameof(UpdateNextAutoScanTime)} isBusy = {isBusy}");
            SendPipeToBG(ServiceOperator.UPDATE_NEXT_AUTO_SCAN_FLOW_TIME, isBusy.ToString());
        }

        /// <summary>
        /// A clean within the last seven days, measured as an absolute gap on either side of now,
        /// only asks the background to move the next scan time. Otherwise it asks whether a game is
        /// running, and the reply in ReceiveMsg decides whether AutoScan(true) starts.
        /// </summary>
        private static void BeginAutoScanFlow()
        {
            OMENEventSource.Log.Info($"Entry BeginAutoScanFlow");
            if (_cleanerSettings == null)
            {
                OMENEventSource.Log.Info($"BeginAutoScanFlow _cleanerSettings == null");
                return;
            }

            var lastCleanTime = _cleanerSettings.LastCleanTime;
            bool cleanedWithinAWeek = false;

            if (lastCleanTime != null)
            {
                cleanedWithinAWeek = Math.Abs(DateTime.Now.Ticks - lastCleanTime.Value.Ticks) < DEFINED_LONGTIME.Ticks;
            }

            OMENEventSource.Log.Info($"{nameof(BeginAutoScanFlow)} cleanedWithinAWeek = {cleanedWithinAWeek}");
            if (!cleanedWithinAWeek)
            {
                SendPipeToBG(ServiceOperator.GET_GAME_RUNNING_STATUS);
            }
            else
            {
                UpdateNextAutoScanTime();
            }
        }

        /// <summary>
        /// Asks the background for the game state; the answer arrives as GET_GAME_RUNNING_STATUS.
        /// </summary>
        private static void OnGameRunningTimerEvent(object sender, ElapsedEventArgs e)
        {
            SendPipeToBG(ServiceOperator.GET_GAME_RUNNING_STATUS);
        }
        #endregion AutoActions

        #region BoostAsnyc

        /// <summary>
        /// Does nothing while already boosted, so repeated boost requests have no effect. The
        /// status changes before the task starts, so the next queued action already sees BOOST.
        /// </summary>
        private static void ManualBoost(Dictionary<GameBoosterCategory, List<string>> boostItems)
        {
            LogForDebugVersion("ManualBoost 1 : " + GameBoosterStatus.ToString());
            if (GameBoosterStatus != ServiceOperator.BOOST)
            {
                GameBoosterStatus = ServiceOperator.BOOST;
                LogForDebugVersion($"ManualBoost 2 : get parameter {boostItems.Count}");
                BoostTask(boostItems);
            }
        }

        /// <summary>
        /// Restarts the duration clock, then on a task shows the boosting toast, boosts and reports
        /// the gain in available physical memory. For example, 6.0 GB free before and 6.5 GB after
        /// gives 0.5 GB. If less memory is free afterwards the gain is 0, and the enabled toast
        /// shows the generic text.
        /// </summary>
        private static void BoostTask(Dictionary<GameBoosterCategory, List<string>> boostItems, bool isFirstAutoBoost = false)
        {
            LogForDebugVersion("BoostTask 5");

            _boostDuration.Restart();

            Task.Run(() =>
            {
                // The first automatic boost skips only the in-progress toast; the enabled toast
                // still follows when notifications are on.
                if (_boosterSettings != null && _boosterSettings.IsNotificationOn && !isFirstAutoBoost)
                {
                    PopupBoostingToast();
                }

                var beforeSize = MemoryCacheUtility.GetMemoryInfo();

                LogForDebugVersion("BoostTask 6 before do boost");
                DoBoost(boostItems);

                var afterSize = MemoryCacheUtility.GetMemoryInfo();

                ulong diffSize = (afterSize.AvailablePhysicalMemory > beforeSize.AvailablePhysicalMemory) ? (afterSize.AvailablePhysicalMemory - beforeSize.AvailablePhysicalMemory) : 0;
                var size = SizeCaculateUtility.ConvertSizePresent(Convert.ToInt64(diffSize > 0 ? diffSize : 0), 2);

                if (_boosterSettings != null && _boosterSettings.IsNotificationOn)
                {
                    PopupBoostEnabledToast(size);
                }
            });
        }

        /// <summary>
        /// Boosts processes, basic services, advanced services and system settings in that order,
        /// reporting 25, 50, 75, 85 and 100 percent. All of it runs under _locker, so it never
        /// overlaps ResumeTask. boostItems must hold all four categories.
        /// </summary>
        private static void DoBoost(Dictionary<GameBoosterCategory, List<string>> boostItems)
        {
            // Notify to LCD Display
            NotifyToLCDDisplay(ServiceOperator.PROGRESS, 0);
            LogForDebugVersion("Boost flow, 1" + " DoBoost before lock");

            lock (_locker)
            {
                LogForDebugVersion("Boost flow, 2" + " DoBoost in the lock");

                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Boost flow - DoBoost");
                Stopwatch timer = new Stopwatch();
                timer.Start();
                SendBoostProgress(25);
                sb.AppendLine("------------------------------------------------");
                sb.AppendLine($"BOOST {GameBoosterCategory.PROCESSES.ToString()} {boostItems[GameBoosterCategory.PROCESSES].Count} ");
                ProcessAPI.Boost(boostItems[GameBoosterCategory.PROCESSES], sb);
                System.Threading.Tasks.Task.Delay(WAIT_INTERVAL_MS);

                SendBoostProgress(50);
                sb.AppendLine("------------------------------------------------");
                sb.AppendLine($"BOOST {GameBoosterCategory.BASIC_WINDOWS_SERVICES.ToString()} {boostItems[GameBoosterCategory.BASIC_WINDOWS_SERVICES].Count} ");
                ServiceAPI.Boost(GameBoosterCategory.BASIC_WINDOWS_SERVICES, boostItems[GameBoosterCategory.BASIC_WINDOWS_SERVICES], sb);
                System.Threading.Tasks.Task.Delay(WAIT_INTERVAL_MS);

                SendBoostProgress(75);
                sb.AppendLine("------------------------------------------------");
                sb.AppendLine($"BOOST {GameBoosterCategory.ADVANCED_SERVICES.ToString()} {boostItems[GameBoosterCategory.ADVANCED_SERVICES].Count} ");
                ServiceAPI.Boost(GameBoosterCategory.ADVANCED_SERVICES, boostItems[GameBoosterCategory.ADVANCED_SERVICES], sb);
                System.Threading.Tasks.Task.Delay(WAIT_INTERVAL_MS);
                // The process table is refreshed after the services change and before the system
                // step.
                ProcessManagement.Instance.UpdateProcessTable();

                SendBoostProgress(85);
                sb.AppendLine("------------------------------------------------");
                sb.AppendLine($"BOOST {GameBoosterCategory.SYSTEM.ToString()} {boostItems[GameBoosterCategory.SYSTEM].Count} ");
                SystemAPI.Boost(boostItems[GameBoosterCategory.SYSTEM], sb);

                // An extra memory-only step runs when the system list names Memory.
                if (boostItems[GameBoosterCategory.SYSTEM].Contains(SystemFeatureList.Memory.ToString()))
                {
                    SystemAPI.OnlyBoostMemory(sb);
                }
                SendBoostProgress(100);

                timer.Stop();
                sb.AppendLine("------------------------------------------------");
                sb.AppendLine("TOTAL COST " + timer.ElapsedMilliseconds + "ms");
                sb.AppendLine("------------------------------------------------");
                LogForDebugVersion(sb.ToString());
            }
        }

        #endregion BoostAsnyc

        #region ResumeAsync

        /// <summary>
        /// Resumes any boost, manual or automatic, and clears IsAutoBoosted so that a later game
        /// exit does not resume again.
        /// </summary>
        private static void ManualResume()
        {
            if (GameBoosterStatus != ServiceOperator.RESUME)
            {
                GameBoosterStatus = ServiceOperator.RESUME;
                IsAutoBoosted = false;
                ResumeTask();
            }
        }

        /// <summary>
        /// Undoes the boost in the reverse order of DoBoost: advanced services, basic services,
        /// processes, then system. Progress counts down 90, 75, 50, 25, 0, all under _locker. The
        /// boost duration report and the process table update run on the calling thread right away,
        /// without waiting for the resume task.
        /// </summary>
        private static void ResumeTask()
        {
            Task.Run(() =>
            {
                lock (_locker)
                {
                    Stopwatch timer = new Stopwatch();
                    timer.Start();
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("Resume flow - ResumeTask");

                    System.Threading.Tasks.Task.Delay(WAIT_INTERVAL_MS);
                    SendBoostProgress(90);
                    sb.AppendLine("------------------------------------------------")
                        .AppendLine("RESUME " + GameBoosterCategory.ADVANCED_SERVICES.ToString() + " ");
                    ServiceAPI.Resume(GameBoosterCategory.ADVANCED_SERVICES, sb);

                    SendBoostProgress(75);
                    System.Threading.Tasks.Task.Delay(WAIT_INTERVAL_MS);
                    sb.AppendLine("------------------------------------------------")
                        .AppendLine("RESUME " + GameBoosterCategory.BASIC_WINDOWS_SERVICES.ToString() + " ");
                    ServiceAPI.Resume(GameBoosterCategory.BASIC_WINDOWS_SERVICES, sb);

                    SendBoostProgress(50);
                    sb.AppendLine("------------------------------------------------")
                        .AppendLine("RESUME " + GameBoosterCategory.PROCESSES.ToString() + " ");
                    ProcessAPI.Resume(sb);
                    System.Threading.Tasks.Task.Delay(WAIT_INTERVAL_MS);

                    SendBoostProgress(25);
                    sb.AppendLine("------------------------------------------------")
                        .AppendLine("RESUME " + GameBoosterCategory.SYSTEM.ToString() + " ");
                    SystemAPI.Resume(sb);
                    System.Threading.Tasks.Task.Delay(WAIT_INTERVAL_MS);

                    SendBoostProgress(0);

                    timer.Stop();
                    sb.AppendLine("------------------------------------------------");
                    sb.AppendLine("TOTAL COST " + timer.ElapsedMilliseconds + "ms");
                    sb.AppendLine("------------------------------------------------");
                    LogForDebugVersion(sb.ToString());
                }
            });

            // Reports the boost length in seconds once per boost. Because the stopwatch is stopped
            // here, a second resume sends nothing.
            if (_boostDuration.IsRunning)
            {
                double restoreTime = _boostDuration.Elapsed.TotalSeconds;
                _boostDuration.Stop();
                SendPipeToBG(ServiceOperator.SEND_GA_EVENT_BOOSTRESTORED, restoreTime);
            }

            ProcessManagement.Instance.UpdateProcessTable();

        }

        /// <summary>
        /// Logs the notification flag and every item in each category. A null settings object only
        /// logs that fact.
        /// </summary>
        private static void ShowBoostSettings(BoosterSettings boostSettings)
        {
            if (boostSettings == null)
            {
                OMENEventSource.Log.Info("ShowBoostSettings : boostSettings is NULL ");
                return;
            }

            var boostItems = boostSettings.BoosterItems;
               
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("ShowBoostSettings : IsNotificationOn "+ boostSettings.IsNotificationOn.ToString()+ " WITH ITEMS : ");
            foreach (GameBoosterCategory boosterCategory in boostItems.Keys)
            {
                var items = boostItems[boosterCategory];
                sb.AppendLine($"|||{boosterCategory.ToString()} {items.Count} ");
                foreach (string item in items)
                {
                    sb.AppendLine(" | " + item);
                }
            }
            LogForDebugVersion(sb.ToString());
        }

        /// <summary>
        /// Logs at Info level in every build.
        /// </summary>
        private static void LogForDebugVersion(string log)
        {
            OMENEventSource.Log.Info(log);
        }
        #endregion ResumeAsync

        #region ScanAsnyc
        /// <summary>
        /// Scans cleanup, tweaks and defragmentation in turn into _cleanerAutoScanResult, then
        /// picks a toast. A normal auto scan shows the scan-complete toast when notifications are
        /// on. The auto scan flow shows its own toast and sends SHOWTOAST plus the size text to the
        /// background, but only while the flow is enabled. The report goes to the UI in both cases.
        /// </summary>
        private static void AutoScan(bool isAutoScanFlow = false)
        {
            NotifyToLCDDisplay(ServiceOperator.SCAN_PROGRESS, 0);

            SendPipePromptAutoScan();
            Task.Run(() =>
            {
                SendPipeToBG(ServiceOperator.SEND_GA_EVENT_CLEANERSCANSTART_AUTOMATIC);
                // Do Clean
                _cleanerAutoScanResult.Clear();
                List<Report> cleanupReports = SystemCleanupAPI.AutoScanAll();
                _cleanerAutoScanResult.Add(SystemCleanerCategory.SYSTEM_CLEAN_UP, cleanupReports);


                System.Threading.Tasks.Task.Delay(WAIT_INTERVAL_MS);

                // Do Tweaks
                List<Report> tweaksReports = SystemTweaksAPI.AutoScanAll();
                _cleanerAutoScanResult.Add(SystemCleanerCategory.SYSTEM_TWEAKS, tweaksReports);
                System.Threading.Tasks.Task.Delay(WAIT_INTERVAL_MS);

                // Do Defrag
                List<Report> defragReports = DefragmentAPI.AutoScanAll();
                _cleanerAutoScanResult.Add(SystemCleanerCategory.DISK_DEFRAGMENT, defragReports);
                System.Threading.Tasks.Task.Delay(WAIT_INTERVAL_MS);

                if (!isAutoScanFlow)
                {
                    if (_cleanerSettings != null && _cleanerSettings.IsNotificationOn)
                    {
                        PopupAutoCleanScanCompletedToast(CalculateTotalSize(cleanupReports));
                    } 
                }
                else
                {
                    if (_cleanerSettings.IsAutoScanFlowOn)
                    {
                        SystemCleanerLib.CommonUtilities.SizeObject size = CalculateTotalSize(cleanupReports);
                        PopupAutoScanFlowToast(size);
                        SendPipeToBG(ServiceOperator.AUTO_SCAN_FLOW, $"{SHOWTOAST}{size.ShowString}");
                    }
                }

                //Get report
                SendPipeReadAutoScanResult();
            });
        }

        /// <summary>
        /// Sums the ActualSize of each report, so 300 MB and 200 MB give 500 MB, then converts the
        /// total with SizeCaculateUtility.ConvertSizePresent.
        /// </summary>
        private static SizeObject CalculateTotalSize(List<Report> cleanSize)
        {
            long totalSize = 0;
            foreach (Report sizeObj in cleanSize)
            {
                totalSize += sizeObj.Size.ActualSize;
            }
            return SizeCaculateUtility.ConvertSizePresent(totalSize, 2);
        }

        /// <summary>
        /// Same as CalculateTotalSize, but sums SizeDiff, the change each cleanup step reports.
        /// </summary>
        private static SizeObject CalculateTotalSizeDiff(List<Report> cleanSize)
        {
            long totalSizeDiff = 0;
            foreach (Report sizeObj in cleanSize)
            {
                totalSizeDiff += sizeObj.SizeDiff;
            }
            return SizeCaculateUtility.ConvertSizePresent(totalSizeDiff, 2);
        }

        // Do scan 2
        private static void Scan()
        {
            // Notify to LCD Display
            NotifyToLCDDisplay(ServiceOperator.SCAN_PROGRESS, 0);

            // Runs a manual scan of the three categories in enum declaration order. Each streams
            // progress through its own callback, and SCAN_COMPLETE is sent at the end. The token
            // passed is always None; SCAN_CANCEL stops work through SystemCleanupAPI.CancelActions
            // instead. Other enum values are skipped.
            Task.Run(() =>
            {
                _scanCancellationToken = System.Threading.CancellationToken.None;

                foreach (SystemCleanerCategory category in Enum.GetValues(typeof(SystemCleanerCategory)))
                {
                    switch (category)
                    {
                        case SystemCleanerCategory.SYSTEM_CLEAN_UP:
                            SystemCleanupAPI.Scan2(_scanCancellationToken, CleanupScanProgressUpdate);
                            break;
                        case SystemCleanerCategory.SYSTEM_TWEAKS:
                            SystemTweaksAPI.Scan(_scanCancellationToken, TweaksScanProgressUpdate);
                            break;
                        case SystemCleanerCategory.DISK_DEFRAGMENT:
                            DefragmentAPI.Scan2(_scanCancellationToken, DefragmentScanProgressUpdate);
                            break;
                        default:
                            continue;
                    }
                }

                SendPipeToUI(ServiceOperator.SCAN_COMPLETE);
            });
        }

        /// <summary>
        /// Maps the step's 0–100 onto 0–33 of the overall bar, truncating: 50 gives (int)(0.5 × 33)
        /// = 16.
        /// </summary>
        private static void CleanupScanProgressUpdate(string item, int progress, SizeObject size)
        {
            Report result = new Report
            {
                Category = SystemCleanerCategory.SYSTEM_CLEAN_UP,
                Item = item,
                Progress = (int)((progress / 100f) * 33f),  //Cleanup: 0% -> 33%; Tweaks: 34% -> 66%; Defrage: 67% -> 99%
                Size = size

            };
            SendPipeToUI(ServiceOperator.SCAN_PROGRESS, result);
        }

        /// <summary>
        /// Maps onto 67–100: 50 gives 67 + 16 = 83, and 100 gives 100.
        /// </summary>
        private static void DefragmentScanProgressUpdate(string item, int progress, DiskDefragmentUtility.MyDrive drive)
        {
            Report result = new Report
            {
                Category = SystemCleanerCategory.DISK_DEFRAGMENT,
                Item = item,
                Progress = 67 + (int)((progress / 100f) * 33f),  //Cleanup: 0% -> 33%; Tweaks: 34% -> 66%; Defrage: 67% -> 99%
                Drive = drive
            };

            SendPipeToUI(ServiceOperator.SCAN_PROGRESS, result);
        }

        /// <summary>
        /// Maps onto 33–66. A value of 0 gives 33, the same value cleanup ends on.
        /// </summary>
        private static void TweaksScanProgressUpdate(string item, int progress, bool boosted)
        {
            Report result = new Report
            {
                Category = SystemCleanerCategory.SYSTEM_TWEAKS,
                Item = item,
                Progress = 33 + (int)((progress / 100f) * 33f),  //Cleanup: 0% -> 33%; Tweaks: 34% -> 66%; Defrage: 67% -> 99%
                State = boosted

            };

            SendPipeToUI(ServiceOperator.SCAN_PROGRESS, result);
        }

        #endregion ScanAsnyc

        #region CleanAsync

        // Do clean 2
        private static void Clean(PerseusRevMsg message)
        {
            // Notify to LCD Display
            NotifyToLCDDisplay(ServiceOperator.CLEAN_PROGRESS, 0);

            // Manual clean. The UI sends items already grouped as category, key and values, so
            // ConverCleanerItems is not needed. It runs cleanup, tweaks and defragmentation with
            // progress callbacks, then sends CLEAN_COMPLETE. All three categories must be present.
            Task.Run(() =>
            {
                Dictionary<SystemCleanerCategory, Dictionary<string, List<string>>> cleanerItems = JsonConvert.DeserializeObject<Dictionary<SystemCleanerCategory, Dictionary<string, List<string>>>>(message.SendParameter.ToString());
                SystemCleanupAPI.Clean2(cleanerItems[SystemCleanerCategory.SYSTEM_CLEAN_UP], ReportCleanupProgress);

                System.Threading.Tasks.Task.Delay(WAIT_INTERVAL_MS);

                SystemTweaksAPI.DoTweaks(cleanerItems[SystemCleanerCategory.SYSTEM_TWEAKS], ReportTweakProgress);
                System.Threading.Tasks.Task.Delay(WAIT_INTERVAL_MS);

                DefragmentAPI.DefragV2(cleanerItems[SystemCleanerCategory.DISK_DEFRAGMENT], ReportDefragmentProgress);
                System.Threading.Tasks.Task.Delay(WAIT_INTERVAL_MS);

                SendPipeToUI(ServiceOperator.CLEAN_COMPLETE);
            });
        }

        /// <summary>
        /// Restores every tweak that SystemTweaksAPI lists, reporting each item under
        /// RESTORE_WINDOWS_DEFAULT.
        /// </summary>
        private static void RestoreToDefault()
        {
            Task.Run(() =>
            {
                SystemTweaksAPI.RestoreTweaks(SystemTweaksAPI.GetSystemTweaks(), ReportRestoreToDeafultProgress);
                System.Threading.Tasks.Task.Delay(WAIT_INTERVAL_MS);

            });
        }
        /// <summary>
        /// Same 0–33 mapping as the scan callback, sent as CLEAN_PROGRESS.
        /// </summary>
        private static void ReportCleanupProgress(string item, int progress, SizeObject size)
        {
            Report result = new Report
            {
                Category = SystemCleanerCategory.SYSTEM_CLEAN_UP,
                Item = item,
                Progress = (int)((progress / 100f) * 33f),
                Size = size
            };

            SendPipeToUI(ServiceOperator.CLEAN_PROGRESS, result);
        }

        /// <summary>
        /// Same 33–66 mapping as the tweak scan callback.
        /// </summary>
        private static void ReportTweakProgress(string item, int progress, bool hasBoosted)
        {
            Report result = new Report
            {
                Category = SystemCleanerCategory.SYSTEM_TWEAKS,
                Item = item,
                Progress = 33 + (int)((progress / 100f) * 33f),
                State = hasBoosted
            };

            SendPipeToUI(ServiceOperator.CLEAN_PROGRESS, result);
        }

        /// <summary>
        /// Progress passes through unscaled, since restore is the only step.
        /// </summary>
        private static void ReportRestoreToDeafultProgress(string item, int progress, bool restoredDefault)
        {
            Report result = new Report
            {
                Category = SystemCleanerCategory.SYSTEM_TWEAKS,
                Item = item,
                Progress = progress,
                State = restoredDefault ? !restoredDefault : restoredDefault
            };

            SendPipeToUI(ServiceOperator.RESTORE_WINDOWS_DEFAULT, result);
        }



        /// <summary>
        /// Sends the raw step progress as ItemProgress next to the 67–100 overall value, and logs
        /// the overall value.
        /// </summary>
        private static void ReportDefragmentProgress(string item, int progress, bool hasDefraged)
        {
            Report result = new Report
            {
                Category = SystemCleanerCategory.DISK_DEFRAGMENT,
                Item = item,
                ItemProgress = progress,
                Progress = 67 + (int)((progress / 100f) * 33f),
                State = hasDefraged
            };
            int resultProgress = 67 + (int)((progress / 100f) * 33f);
            OMENEventSource.Log.Error("Defragment - Do Defrag progress : " + resultProgress.ToString() + " ");

            SendPipeToUI(ServiceOperator.CLEAN_PROGRESS, result);
        }

        /// <summary>
        /// Sends an event only at the start of an action (progress 0) and only on devices with
        /// display support. The mode selects the booster, clean or scan event; any other mode sends
        /// the enum's default value.
        /// </summary>
        private static void NotifyToLCDDisplay(ServiceOperator mode, int progress)
        {

            if (progress == 0 && LCDDisplayUtility.GetLCDDisplaySuppot())
            {
                LCDOGHEvent lcdOGHEvent = default(LCDOGHEvent);
                if (mode == ServiceOperator.PROGRESS)
                {
                    lcdOGHEvent = LCDOGHEvent.Booster;
                }
                else if (mode == ServiceOperator.CLEAN_PROGRESS)
                {
                    lcdOGHEvent = LCDOGHEvent.Clean;
                }
                else if (mode == ServiceOperator.SCAN_PROGRESS)
                {
                    lcdOGHEvent = LCDOGHEvent.Scan;
                }

                var lcdSendParam = new LCDSendParameter
                {
                    CurrentOGHEvent = lcdOGHEvent
                };
                LCDDisplayUtility.ApplyLCDOGHEventToBg(LCDDisplayCommand.OGHEvent, lcdSendParam);
            }
        }
        #endregion CleanAsnyc

        #region KeyBoard

        /// <summary>
        /// Worker loop that runs queued actions one at a time inside _locker. Boost and resume
        /// actions start their own task and return at once, and that task then competes with the
        /// next dequeue for the same lock. The loop sleeps 1 s only when the queue was empty, so
        /// queued actions run back to back.
        /// </summary>
        private static void PerformActionQueue()
        {
            Task.Run(() =>
            {
                while (_appMonitorRunning)
                {
                    bool isIdle = false;
                    lock (_locker)
                    {
                        if (_actionQueue.Count > 0)
                        {
                            OMENEventSource.Log.Info("QQQQQQQQQQueue before dequeue count = " + _actionQueue.Count.ToString());
                            _actionQueue.Dequeue().Invoke();
                            OMENEventSource.Log.Info("QQQQQQQQQQueue after invoke count = " + _actionQueue.Count.ToString());
                        }
                        else
                        {
                            isIdle = true;
                        }
                    }
                    if (isIdle)
                    {
                        System.Threading.Thread.Sleep(WAIT_INTERVAL_MS);
                    }
                }
            });
        }

        /// <summary>
        /// Collects the ids of processes whose main module path contains appInstallPath, ignoring
        /// case. For example, C:\Games\X matches C:\games\x\bin\x.exe. Processes whose module
        /// cannot be read are skipped silently.
        /// </summary>
        private static List<int> GetProcessID(string appInstallPath)
        {
            List<int> appProcessId = new List<int>();

            Process[] processList = Process.GetProcesses();
            processList?.ToList()?.ForEach(x =>
            {
                try
                {
                    if (x.MainModule.FileName.ToLower().Contains(appInstallPath.ToLower()))
                    {
                        appProcessId.Add(x.Id);
                    }
                }
                catch (Exception e) { }
            });

            return appProcessId;
        }


        #endregion KeyBoard

        #region AutoBoostResume
        /// <summary>
        /// Adds the game to the whitelist. If not yet boosted and settings are known, it boosts and
        /// marks the boost as automatic so AutoResume may undo it. If already boosted, it may show
        /// the already-boosted toast and, on a task, rebuilds the running-game table and calls
        /// CoreAffinityManager.AdjustAllCoreWhenAppLaunched.
        /// </summary>
        private static void AutoBoostNow(GameList.App app)
        {
            OMENEventSource.Log.Info("AutoBoostNow BOOST_MYGAME app - " + app.FriendlyName);
            string appInstallPath = app.AppInstallPath;
            string appPath = app.ExecutablePath;
            string appImageName = app.ProcessNameToTrack;
            string appNeedToBeTrack = app.GameProcessName;
            ProcessManagement.Instance.GameWhiteList.UpdateData(appNeedToBeTrack);

            if (GameBoosterStatus != ServiceOperator.BOOST)
            {

                ShowBoostSettings(_boosterSettings);

                if (_boosterSettings != null)
                {
                    GameBoosterStatus = ServiceOperator.BOOST;
                    // The status changes before the task starts, so a second game arriving
                    // meanwhile takes the already-boosted branch.
                    BoostTask(_boosterSettings.BoosterItems, _boosterSettings.IsFirstAutoBoost);
                    IsAutoBoosted = true;
                }
            }
            else if (_boosterSettings != null)
            {
                if (_boosterSettings.IsNotificationOn)
                {
                    PopupAlreadyBoostedToast();
                }
                Task.Run(() =>
                {
                    ProcessManagement.Instance.GameWhiteList.ReBuildProcessTable();
                    CoreAffinityManager.AdjustAllCoreWhenAppLaunched();
                });
            }
        }

        /// <summary>
        /// Resumes only a boost started through AutoBoostNow; a manual boost stays until a manual
        /// resume.
        /// </summary>
        private static void AutoResume()
        {
            if ((GameBoosterStatus != ServiceOperator.RESUME) && IsAutoBoosted)
            {
                IsAutoBoosted = false;
                GameBoosterStatus = ServiceOperator.RESUME;
                ResumeTask();
            }
        }

        #endregion

        #region Toast

        /// <summary>
        /// Alarm-scenario toast showing the freed size, with one button that opens the auto clean
        /// report through ToastActivatedCallBack.
        /// </summary>
        private static void PopupAutoCleanCompletedToast(SizeObject size)
        {
            string iconPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\images\\Cleaner_Icon.png";
            ToastButton[] toastButtons = new ToastButton[]
            {
                new ToastButton(Properties.Resources.Text_Open_VALVARA_Optimizer, ToastArgOpenSystemCleanerAutoClean),
            };

            Utility.SendToast(Properties.Resources.Text_System_Clean_Complete,
                               string.Format(Properties.Resources.Text_System_Clean_Complete_Description, size.ShowString),
                               null,
                               iconPath,
                               definedAudio: ToastTag.Default,
                               callback: ToastActivatedCallBack,
                               toastButtons: toastButtons,
                               toastScenario: ToastScenario.Alarm);
        }

        /// <summary>
        /// Alarm-scenario toast with buttons to clean now or to open the auto scan report.
        /// </summary>
        private static void PopupAutoCleanScanCompletedToast(SizeObject size)
        {
            string iconPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\images\\Cleaner_Icon.png";
            ToastButton[] toastButtons = new ToastButton[]
            {
                new ToastButton(Properties.Resources.Text_Clean_Now_UpperCase, ToastArgCleanNow),
                new ToastButton(Properties.Resources.Text_Open_VALVARA_Optimizer, ToastArgOpenSystemCleanerAutoScan),
            };

            Utility.SendToast(Properties.Resources.Text_System_Scan_Complete,
                               string.Format(Properties.Resources.Text_System_Scan_Complete_Description, size.ShowString),
                               null,
                               iconPath,
                               definedAudio: ToastTag.Default,
                               callback: ToastActivatedCallBack,
                               toastButtons: toastButtons,
                               toastScenario: ToastScenario.Alarm);
        }

        /// <summary>
        /// When ShouldEnableOptimizerNotification is set, the toast is skipped on a machine that
        /// has the consumer device registry key but not the gaming device key. In every other case
        /// it is shown. Its buttons send clean now or don't show again to the background through
        /// AUTO_SCAN_FLOW.
        /// </summary>
        private static void PopupAutoScanFlowToast(SizeObject size)
        {
            bool proceedCheck = true;
            if (ShouldEnableOptimizerNotification)
            {
                // Check if it's not consumer device but gaming device
                RegistryKey consumerKey = Registry.LocalMachine.OpenSubKey(OmenRegistryPaths.ConsumerDeviceKey);
                RegistryKey gamingKey = Registry.LocalMachine.OpenSubKey(OmenRegistryPaths.GamingDeviceKey);

                if (consumerKey != null && gamingKey == null)
                {
                    OMENEventSource.Log.Info($"This Device is Consumer Device and not Gaming Device...");
                    proceedCheck = false;
                }
            }

            if (proceedCheck)
            {
                string iconPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\images\\Cleaner_Icon.png";
                ToastButton[] toastButtons = new ToastButton[]
                {
                    new ToastButton(Properties.Resources.Text_Clean_Now_UpperCase, ToastArgAutoScanFlowCleanNow),
                    new ToastButton(Properties.Resources.Text_DontShowAgainUpperCaseStr, ToastArgAutoScanFlowDontShowAgain),
                };

                Utility.SendToast($"{string.Format(Properties.Resources.Text_Auto_Scan_Flow_Content, size.ShowString)}",
                                    null,
                                    null,
                                    iconPath,
                                    definedAudio: ToastTag.Default,
                                    callback: ToastActivatedCallBack,
                                    toastButtons: toastButtons,
                                    toastScenario: ToastScenario.Reminder);
            }
        }

        /// <summary>
        /// Each button argument is tested separately with Contains, so one activation triggers
        /// every branch whose argument its text contains. The work runs on a task, so the handler
        /// returns right away. ReceiveMsgToggleBg also calls this with activations replayed from
        /// another process.
        /// </summary>
        private static void ToastActivatedCallBack(Windows.UI.Notifications.ToastNotification sender, object args)
        {
            var argument = (args as Windows.UI.Notifications.ToastActivatedEventArgs).Arguments;

            Task.Run(async () =>
            {
                if (argument.Contains(ToastArgCleanNow))
                {
                    SystemCleanupAPI.ResetScanActions();
                    AutoClean();
                    SendPipeToBG(ServiceOperator.SEND_GA_EVENT_CLEANERSTART_NOTIFICATIONBTN);
                }

                if (argument.Contains(ToastArgOpenSystemCleanerAutoScan))
                {
                    SendPipeToBG(ServiceOperator.SHOW_AUTO_SCAN_REPORT);
                    SendPipeReadAutoScanResult();
                }

                if (argument.Contains(ToastArgOpenSystemCleanerAutoClean))
                {
                    SendPipeToBG(ServiceOperator.SHOW_AUTO_CLEAN_REPORT);
                    SendPipeReadAutoCleanReport();
                }

                if (argument.Contains(ToastArgBoostEnabledDontShowAgain))
                {
                    // Turns off boost toasts locally at once, then notifies the background and,
                    // 200 ms later, the UI if it is running.
                    _boosterSettings.IsNotificationOn = false;
                    SendPipeToBG(ServiceOperator.BOOSTER_NOTIFY_STATUS);
                    await Task.Delay(200);

                    if (OmenSessionHelper.IsOmenUiRunning)
                        SendPipeToUI(ServiceOperator.BOOSTER_NOTIFY_STATUS);
                }

                if (argument.Contains(ToastArgAutoScanFlowCleanNow))
                {
                    SendPipeToBG(ServiceOperator.AUTO_SCAN_FLOW, CLEANNOW);
                    SendPipeReadAutoScanResult();
                }

                if (argument.Contains(ToastArgAutoScanFlowDontShowAgain))
                {
                    SendPipeToBG(ServiceOperator.AUTO_SCAN_FLOW, DISMISS);
                }
            });
        }

        /// <summary>
        /// Sets the throttle flag and builds a fresh timer; the caller starts it.
        /// </summary>
        private static void SetupEnabledTimer()
        {
            _sendEnabledToast = true;

            _enabledTimer = new Timer();
            _enabledTimer.Interval += TOAST_DELAY;
            _enabledTimer.Elapsed += EnabledTimerTick;
        }

        /// <summary>
        /// Clears the flag once the window ends and unhooks itself. AutoReset stays true, but Stop
        /// ends the timer.
        /// </summary>
        private static void EnabledTimerTick(object sender, EventArgs e)
        {
            _sendEnabledToast = false;

            _enabledTimer.Stop();
            _enabledTimer.Elapsed -= EnabledTimerTick;
        }

        /// <summary>
        /// Shows at most one enabled toast per throttle window, and a zero gain swaps in the
        /// generic boosting text. With ShowGamePassToast on and CustomNotificationCount above zero,
        /// the toast model is serialized and sent over _pipeClientGamePass with FuncType 2 for the
        /// other process to show. Otherwise a local toast is sent with id PopupBoostEnabledToast in
        /// group Optimizer.
        /// </summary>
        private static void PopupBoostEnabledToast(SizeObject size)
        {

            if (!_sendEnabledToast)
            {
                SetupEnabledTimer();
                _enabledTimer.Start();

                ToastButton[] toastButtons = new ToastButton[]
                {
                    new ToastButton(Properties.Resources.Text_DontShowAgainUpperCaseStr, ToastArgBoostEnabledDontShowAgain),
                };

                string message = $"{String.Format(Properties.Resources.Text_Boost_Enabled_Description, size.ShowString)}";
                if (size.ActualSize == 0)
                {
                    message = Properties.Resources.Text_BoostingMessage_new;
                }

                if (ShowGamePassToast && CustomNotificationCount > 0)
                {
                    var toastModelGamePass = new GamePassToastModel();

                    toastModelGamePass.Title = Properties.Resources.Text_Boost_Enabled;
                    toastModelGamePass.Message = $"{message}";
                    toastModelGamePass.ToastButons = JsonConvert.SerializeObject(toastButtons);
                    toastModelGamePass.ToastTag = "PopupBoostEnabledToast";

                    var toastGamePass = new PerseusRevMsg();
                    toastGamePass.SendParameter = JsonConvert.SerializeObject(toastModelGamePass);
                    toastGamePass.FuncType = 2;

                    _ = _pipeClientGamePass?.SendMsgAsync(toastGamePass, -1);
                }
                else
                {
                    string iconPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\images\\Booster_Icon.png";
                    Utility.SendToast(Properties.Resources.Text_Boost_Enabled,
                                      $"{message}",
                                      null,
                                      iconPath,
                                      definedAudio: ToastTag.Default,
                                      toastButtons: toastButtons,
                                      callback: ToastActivatedCallBack,
                                      notificationid: "PopupBoostEnabledToast",
                                      toastGroup: "Optimizer"
                                     );
                }
            }
        }

        /// <summary>
        /// Same flag-and-timer setup as SetupEnabledTimer, for the in-progress toast.
        /// </summary>
        private static void SetupBoostingTimer()
        {
            _sendBoostingToast = true;

            _boostingTimer = new Timer();
            _boostingTimer.Interval += TOAST_DELAY;
            _boostingTimer.Elapsed += BoostingTimerTick;
        }

        private static void BoostingTimerTick(object sender, EventArgs e)
        {
            _sendBoostingToast = false;

            _boostingTimer.Stop();
            _boostingTimer.Elapsed -= BoostingTimerTick;
        }

        /// <summary>
        /// Same throttle and routing as PopupBoostEnabledToast, with the in-progress title, no
        /// message and no buttons.
        /// </summary>
        private static void PopupBoostingToast()
        {
            if (!_sendBoostingToast)
            {
                SetupBoostingTimer();
                _boostingTimer.Start();

                if (ShowGamePassToast && CustomNotificationCount > 0)
                {
                    var toastModelGamePass = new GamePassToastModel();

                    toastModelGamePass.Title = Properties.Resources.Text_Boosting_in_progress;
                    toastModelGamePass.Message = $"";
                    toastModelGamePass.ToastTag = "PopupBoostingToast";

                    var toastGamePass = new PerseusRevMsg();
                    toastGamePass.SendParameter = JsonConvert.SerializeObject(toastModelGamePass);
                    toastGamePass.FuncType = 2;

                    _ = _pipeClientGamePass?.SendMsgAsync(toastGamePass, -1);
                }
                else
                {
                    string iconPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\images\\Booster_Icon.png";
                    Utility.SendToast(Properties.Resources.Text_Boosting_in_progress,
                                      $"",
                                      null,
                                      iconPath,
                                      notificationid: "PopupBoostingToast",
                                      toastGroup: "Optimizer"
                                     );
                }
            }
        }

        /// <summary>
        /// Same flag-and-timer setup, for the already-boosted toast.
        /// </summary>
        private static void SetupBoostedTimer()
        {
            _sendBoostedToast = true;

            _boostedTimer = new Timer();
            _boostedTimer.Interval += TOAST_DELAY;
            _boostedTimer.Elapsed += BoostedTimerTick;
        }

        private static void BoostedTimerTick(object sender, EventArgs e)
        {
            _sendBoostedToast = false;

            _boostedTimer.Stop();
            _boostedTimer.Elapsed -= BoostedTimerTick;
        }

        /// <summary>
        /// Same scheme with its own flag and timer. The pipe model reuses the PopupBoostingToast
        /// tag, and the local toast has no id, group or callback.
        /// </summary>
        private static void PopupAlreadyBoostedToast()
        {
            if (!_sendBoostedToast)
            {
                SetupBoostedTimer();
                _boostedTimer.Start();

                if (ShowGamePassToast && CustomNotificationCount > 0)
                {
                    var toastModelGamePass = new GamePassToastModel();

                    toastModelGamePass.Title = Properties.Resources.Text_Booster_is_already_enabled;
                    toastModelGamePass.Message = $"";
                    toastModelGamePass.ToastTag = "PopupBoostingToast";

                    var toastGamePass = new PerseusRevMsg();
                    toastGamePass.SendParameter = JsonConvert.SerializeObject(toastModelGamePass);
                    toastGamePass.FuncType = 2;

                    _ = _pipeClientGamePass?.SendMsgAsync(toastGamePass, -1);
                }
                else
                {
                    string iconPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\images\\Booster_Icon.png";
                    Utility.SendToast(Properties.Resources.Text_Booster_is_already_enabled,
                                      $"",
                                      null,
                                      iconPath
                                     );
                }
            }
        }

        /// <summary>
        /// Shown after every profile change, with no throttle and no check of the notification
        /// setting.
        /// </summary>
        private static void PopupProfileChangedCompleteToast()
        {
            string iconPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\images\\Booster_Icon.png";
            Utility.SendToast(Properties.Resources.Text_Boost_Settings_Has_Changed,
                               $"",
                               null,
                               iconPath);
        }

        #endregion
    }
}
