/*
 * Runs a per-user background process that either performs one install step named on the command
 * line or stays resident to route hotkeys, pipe messages, device changes and display changes to a
 * GearSwitchController. Main first handles -init, -update or -deinit and exits; otherwise it takes
 * a named mutex, starts background cleanup and exits early if the app is gone or a newer build
 * sits in the package folder. The resident run installs the keyboard hook, pipes and device
 * notifications, watches the package folder and catalog, and blocks in Application.Run until
 * OnTimedEvent calls Application.Exit. Updates and uninstalls take two steps: this process stages
 * files and starts a temporary scheduled task with -update or -deinit, and that invocation
 * finishes the work in DoUpdate or DoDeInit.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using AppInstallHelper = IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using MadWizard.WinUSBNet;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

namespace IXVEVO.Omen.BridaRia
{
    public class Program
    {
        /// <summary>
        /// IsAnotherInstanceRunning creates it already owned; keeping it in a static field keeps
        /// the handle open until the process exits.
        /// </summary>
        private static Mutex       _mutex               = null;
        private static int         _returnCode          = 0;
        private static IAppInstallUtilities _iAppInstallUtilities = null;

        /// <summary>
        /// Never shown; only its window handle is used as the target for device-change
        /// registration, and Application.Run on the main thread pumps its messages.
        /// </summary>
        private static readonly Form _winForm = new Form();
        private static GearSwitchController _gearSwitchController = null;

        private static KeyboardHook _keyboardHook;
        /// <summary>
        /// Both timers are one-shot and are restarted with Stop then Start, which folds a burst of
        /// events into one run.
        /// </summary>
        private static System.Timers.Timer _displaySettingsChangedTimer = new System.Timers.Timer();
        private static System.Timers.Timer _checkOGHTimer = new System.Timers.Timer();

        private static PipeServerV3 _pipeServer = null;
        private static PipeClient _pipeClientUI = null;

        private static void InitializeLog(string version, string[] args)
        {
            try
            {
                // Example: a single "-update" yields "GearSwitch-update_.log"; no argument,
                // several, or any other single one yields "GearSwitch_.log".
                string avstLogName = "GearSwitch";
                if (args.Length == 1)
                {
                    if (args[0].Equals("-update") || args[0].Equals("-deinit"))
                    {
                        avstLogName += args[0];
                    }
                }
                avstLogName += "_.log";
                string localCacheFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                OMENLogConfig.Instance.StartTracing(OMENTrace.Log, localCacheFolder, "OGH", avstLogName);

                OMENEventSource.Log.Info("GearSwitch log Start, APP version: " + version);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("InitializeLog exception = " + ex.Message);
            }
        }

        [STAThread]
        public static int Main(string[] args)
        {
            // Must run first: the command modes and every later step go through this instance.
            _iAppInstallUtilities = AppInstallHelper.GearSwitchAppInstallUtilities.Create();
            

            string strVersion = Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion;
            InitializeLog(strVersion, args);
            OMENEventSource.Log.Info("----- Log Start, version: " + strVersion);
            
            // Command modes return before the mutex check, so a staged -update or -deinit copy can
            // run while the resident instance still holds the mutex.
            if (ProcessCommands(args))
            {
                OMENEventSource.Log.Info($"----- program exits, returnCode = {_returnCode}");
                return _returnCode;
            }

            if (IsAnotherInstanceRunning("GearSwitch"))
            {
                OMENEventSource.Log.Info("----- program exits");
                return _returnCode;
            }

            // Not awaited: deletes the temporary task, the staging folders and older versioned
            // folders on a pool thread while startup continues.
            Cleanup();

            // Uninstall is checked first and short-circuits, so at most one Prepare step runs
            // here; either way the process exits before installing any hook.
            if (CheckForUnInstall() || CheckForUpdate())
            {
                return _returnCode;
            }
            
            // The hook goes in before the controller exists; hotkeys in that gap are dropped by
            // the null check in KeyboardMessage.
            _keyboardHook = new KeyboardHook();
            _keyboardHook.NewKeyboardMessage += KeyboardMessage;
            _keyboardHook.RegisterKeyboardHook();

            // The pipe server starts before the controller is created; ReceiveMsg drops messages
            // until then, and the controller receives the UI client at construction.
            InitializePipe();
            _gearSwitchController = new GearSwitchController(_pipeClientUI);

            InitUsbDeviceHelper();

            _displaySettingsChangedTimer.Interval = 5000;   //5 Sec
            _displaySettingsChangedTimer.Elapsed += OnDisplaySettingsChangedTimedEvent;
            _displaySettingsChangedTimer.AutoReset = false;

            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

            // Any package-folder or catalog event arms this 300 ms check; once armed, OnTimedEvent
            // keeps re-arming it, so it then polls every 300 ms until an update or uninstall is
            // found.
            _checkOGHTimer.Interval = 300;  //0.3 Sec
            _checkOGHTimer.Elapsed += OnTimedEvent;
            _checkOGHTimer.AutoReset = false;

            //RegisterOGHFolderMonitor
            string uwpBase = _iAppInstallUtilities.GetUwpInstalledFolder(bValidate: false);
            OMENEventSource.Log.Info("RegisterOGHFolderMonitor uwpBase: " + uwpBase);
            // With no package folder the watcher is skipped and only the catalog event can arm the
            // check.
            if (uwpBase != null && !uwpBase.Equals(string.Empty))
            {
                // Watches every .exe below the package folder, subfolders included, for changes
                // and deletions.
                FileSystemWatcher fsw = new FileSystemWatcher(uwpBase)
                {
                    NotifyFilter = NotifyFilters.FileName |
                               NotifyFilters.DirectoryName |
                               NotifyFilters.Attributes |
                               NotifyFilters.Size |
                               NotifyFilters.LastWrite |
                               NotifyFilters.LastAccess |
                               NotifyFilters.CreationTime |
                               NotifyFilters.Security,
                    IncludeSubdirectories = true,
                    Filter = "*.exe",
                };
                fsw.Changed += OnChanged;
                fsw.Deleted += OnDeleted;
                fsw.EnableRaisingEvents = true;
            }

            Windows.ApplicationModel.PackageCatalog packagecatalog =
                Windows.ApplicationModel.PackageCatalog.OpenForCurrentUser();
            // Fires when any package of the current user is being uninstalled, not only this
            // app's; OnTimedEvent decides whether it matters.
            packagecatalog.PackageUninstalling += App_PackageUninstalling;

            // Pumps messages on this STA thread, which the low-level hook callbacks and the hidden
            // form's notifications both need; returns only after Application.Exit.
            Application.Run();

            // The hook is removed first so no more hotkeys reach the controller while it is
            // disposed.
            _keyboardHook.Dispose();

            DisposeUsbDeviceHelper();
            _gearSwitchController.Dispose();
            OMENEventSource.Log.Info("----- program exits");
            return _returnCode;
        }
        private static void InstallValvaraInstallMonitor()
        {
            OMENEventSource.Log.Info("InstallValvaraInstallMonitor (GearSwitch)");
            var iAppInstallUtilitiesValvaraInstallMonitor = AppInstallHelper.OmenInstallMonitorAppInstallUtilities.Create();

            // The helper is launched only when it is not already installed under Program Files.
            if (!iAppInstallUtilitiesValvaraInstallMonitor.IsHelperInProgramFiles())
            {
                iAppInstallUtilitiesValvaraInstallMonitor.LaunchHelper(false);
            }
        }
        private static void App_PackageUninstalling(Windows.ApplicationModel.PackageCatalog sender, Windows.ApplicationModel.PackageUninstallingEventArgs args)
        {
            OMENEventSource.Log.Info("App_PackageUninstalling()");
            _checkOGHTimer.Stop();
            _checkOGHTimer.Start();
        }
        private static void OnChanged(object sender, FileSystemEventArgs e)
        {
            OMENEventSource.Log.Info($"FileSystemWatcher OnChanged(), e.ChangeType: {e.ChangeType}");
            // Only content changes count; other change types are logged and ignored.
            if (e.ChangeType != WatcherChangeTypes.Changed)
            {
                return;
            }
            _checkOGHTimer.Stop();
            _checkOGHTimer.Start();
        }
        private static void OnDeleted(object sender, FileSystemEventArgs e)
        {
            OMENEventSource.Log.Info("FileSystemWatcher OnDeleted()");
            _checkOGHTimer.Stop();
            _checkOGHTimer.Start();
        }
        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            System.Timers.Timer timer = source as System.Timers.Timer;

            // Update is checked before uninstall here, the reverse of Main. On a hit,
            // Application.Exit ends the loop in Main, which then disposes and returns; otherwise
            // the timer is re-armed.
            if (CheckForUpdate() || CheckForUnInstall())
            {
                Application.Exit();
            }
            else
            {
                timer.Start();
            }
        }
        private static bool CheckForUnInstall()
        {
            // Starts true, so a check that throws reports the app as installed and the process
            // keeps running.
            bool isInstalled = true;
            try
            {
                isInstalled = _iAppInstallUtilities.IsAppInstalled();
                if (!isInstalled)
                {
                    // Stages an uninstall that a temporary task finishes with -deinit; the caller
                    // then exits.
                    PrepareDeInit();
                }
            }
            catch(Exception ex)
            {
                OMENEventSource.Log.Error("CheckForUnInstall(), ex: " + ex.Message);
            }
            return !isInstalled;
        }
        private static bool CheckForUpdate()
        {
            bool needUpdate = false;
            string uwpDir = string.Empty;

            try
            {
                uwpDir = _iAppInstallUtilities.GetUwpInstalledFolder(bValidate: false);
                // Reads the product version of BridaRia.exe inside the OmenCommandCenterApp folder
                // of the package.
                string otherVersion = FileVersionInfo.GetVersionInfo(Path.Combine(uwpDir, "OmenCommandCenterApp") + "\\BridaRia.exe").ProductVersion;
                System.Version currentVer = new System.Version(Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion);
                System.Version otherVer = new System.Version(otherVersion);

                needUpdate = currentVer.CompareTo(otherVer) < 0;
                if (needUpdate)
                {
                    PrepareUpdate();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("CheckForUpdate(), uwpDir = " + uwpDir + ":::::ex: " + ex.Message);
            }
            return needUpdate;
        }
        private static bool IsAnotherInstanceRunning(String appName)
        {
            bool createNew;
            // If another process created the mutex first, createNew is false and this instance
            // exits.
            _mutex = new Mutex(true, appName, out createNew);
            return !createNew;
        }

        private static bool ProcessCommands(string[] args)
        {
            bool processed = false;
            try
            {
                // Only exactly one argument selects a mode; none, several or an unknown one fall
                // through to the resident run.
                if (args.Length == 1)
                {
                    // Set before the mode runs, so a mode that throws still counts as processed
                    // and Main exits instead of starting the resident run.
                    processed = true; 
                    OMENEventSource.Log.Info("args[0] = " + args[0]);
                    switch (args[0])
                    {
                        case "-init":
                            DoInit();
                            break;
                        case "-update":    // by PrepareUpdate
                            DoUpdate();
                            break;
                        case "-deinit":      // by PrepareDeInit
                            DoDeInit();
                            break;
                        default:
                            processed = false;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{nameof(ProcessCommands)} exception: {e}");
            }

            return processed;
        }

        private static void Cleanup()
        {
            OMENEventSource.Log.Info("Cleanup()");
            Task.Run(() =>
            {
                _iAppInstallUtilities.TaskSchedulerStopTemp();
                _iAppInstallUtilities.TaskSchedulerDeleteTemp();
                _iAppInstallUtilities.SetSleepTime(500);
                _iAppInstallUtilities.DeleteFolder(_iAppInstallUtilities.InstallDirTemp);
                _iAppInstallUtilities.DeleteFolder(_iAppInstallUtilities.InstallDirTempWin32);

                DirectoryInfo dInfo = new DirectoryInfo(Path.Combine(_iAppInstallUtilities.PathProgramFiles, "IXVEVO"));
                if (dInfo.Exists)
                {
                    DirectoryInfo[] Dirs = dInfo.GetDirectories();
                    foreach (DirectoryInfo dir in Dirs)
                    {
                        // Removes folders whose name contains ProcessName plus extra text, keeping
                        // the folder named exactly ProcessName.
                        if ((dir.Name.Contains(_iAppInstallUtilities.ProcessName)) && (!dir.Name.Equals(_iAppInstallUtilities.ProcessName)))
                        {
                            OMENEventSource.Log.Info("Cleanup() Find old version " + dir.Name);
                            _iAppInstallUtilities.DeleteFolder(dir.FullName);
                        }
                    }

                }
            });
        }

        private static void DoUpdate()
        {
            OMENEventSource.Log.Info("DoUpdate()" + _iAppInstallUtilities.InstallDir);

            // Other copies are killed first so the install folder's files are not in use when it
            // is deleted below.
            CleanProcess();
            _iAppInstallUtilities.TaskSchedulerStop();
            _iAppInstallUtilities.TaskSchedulerCreate();
            _iAppInstallUtilities.TaskSchedulerCreateCustomEvent();
            _iAppInstallUtilities.DoUpdateItemsCheck();
            _iAppInstallUtilities.SetSleepTime(300);

            try
            {
                int processId = Process.GetCurrentProcess().Id;
                foreach (Process process in Process.GetProcessesByName(_iAppInstallUtilities.ProcessName))
                {
                    if (process.Id != processId)
                    {
                        process.Kill();
                        process.WaitForExit();
                        process.Dispose();
                    }
                }

                // A failed delete is only logged; the copy from the staging folder below still
                // runs.
                DirectoryInfo info = new DirectoryInfo(_iAppInstallUtilities.InstallDir);
                if (info.Exists)
                {
                    info.Delete(true);
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("DoUpdate() " + e.ToString());
            }
            // Installs the files PrepareUpdate staged in InstallDirTemp, then starts the scheduled
            // task.
            _iAppInstallUtilities.DirectoryCopy(_iAppInstallUtilities.InstallDirTemp, _iAppInstallUtilities.InstallDir);

            _iAppInstallUtilities.TaskSchedulerRun();

            InstallValvaraInstallMonitor();
        }

        private static void CleanProcess()
        {
            OMENEventSource.Log.Info("CleanProcess()");
            try
            {
                int processId = Process.GetCurrentProcess().Id;
                foreach (Process process in Process.GetProcessesByName(_iAppInstallUtilities.ProcessName))
                {
                    if (process.Id != processId)
                    {
                        process.Kill();
                        process.WaitForExit();
                        process.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("CleanProcess() " + e.Message);
            }
        }

        private static void PrepareUpdate()
        {
            OMENEventSource.Log.Info("PrepareUpdate()");
            
            string uwpDir = _iAppInstallUtilities.GetUwpInstalledFolder();
            // If the package folder is missing, staging stops here and no task is started.
            if (!Directory.Exists(uwpDir))
            {
                OMENEventSource.Log.Error("PrepareUpdate folder not exist, method 1 FAIL : " + uwpDir);
                return;
            }
            // approach 1 
            string inputFile = Path.Combine(uwpDir, _iAppInstallUtilities.BinaryFolder, _iAppInstallUtilities.MigrateList);
            _iAppInstallUtilities.FileListCopyFromUWPPackage(inputFile, _iAppInstallUtilities.InstallDirTemp, uwpDir);

            _iAppInstallUtilities.TaskSchedulerCreateTemp("-update");

            _iAppInstallUtilities.TaskSchedulerRunTemp();
        }

        private static void DoInit()
        {
            OMENEventSource.Log.Info("DoInit()");
            _iAppInstallUtilities.TaskSchedulerStop();

            // Copies from InstallDirTempWin32, not InstallDirTemp, into the install folder before
            // the scheduled task is created and started.
            _iAppInstallUtilities.DirectoryCopy(_iAppInstallUtilities.InstallDirTempWin32, _iAppInstallUtilities.InstallDir);

            _iAppInstallUtilities.TaskSchedulerCreate();

            _iAppInstallUtilities.TaskSchedulerRun();
            _iAppInstallUtilities.TaskSchedulerCreateCustomEvent();

            InstallValvaraInstallMonitor();
        }

        private static void DoDeInit()
        {
            OMENEventSource.Log.Info("DoDeInit()");

            try
            {
                CleanProcess();

                _iAppInstallUtilities.TaskSchedulerStop();
                _iAppInstallUtilities.TaskSchedulerDelete();
                _iAppInstallUtilities.TaskSchedulerDeleteCustomEvent();

                _iAppInstallUtilities.SetSleepTime(10000); 

                // The install folder is deleted only after other copies are killed and the tasks
                // removed; SelfDelete then removes the folder this process runs from.
                DirectoryInfo info = new DirectoryInfo(_iAppInstallUtilities.InstallDir);
                if (info.Exists)
                {
                    info.Delete(true);
                }
                SelfDelete();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("DoDeInit() exception: "+ e.Message);
            }
        }

        private static void PrepareDeInit()
        {
            OMENEventSource.Log.Info("PrepareDeInit()");

            string currentDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            // Stages the running build in InstallDirTemp for the -deinit task that DoDeInit runs
            // under.
            _iAppInstallUtilities.DirectoryCopy(currentDir, _iAppInstallUtilities.InstallDirTemp);

            _iAppInstallUtilities.TaskSchedulerCreateTemp("-deinit");

            _iAppInstallUtilities.TaskSchedulerRunTemp();
        }

        private static void SelfDelete()
        {
            OMENEventSource.Log.Info("SelfDelete()");

            _iAppInstallUtilities.TaskSchedulerDeleteTemp();

            string currentDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            OMENEventSource.Log.Info("currentDir=" + currentDir);
            // Removal of this process's own folder is handed to CmdToRemoveDir, since files of a
            // running executable stay locked.
            _iAppInstallUtilities.CmdToRemoveDir(currentDir);
        }

        private static void KeyboardMessage(object sender, String e)
        {
            // Parses back the enum name KeyboardHook sent as text.
            if (Enum.TryParse(e, out GearSwitchHotkeys hotkeys))
            {
                OMENEventSource.Log.Info($"KeyboardMessage: {hotkeys}");
                _gearSwitchController?.HotkeyRecevier(hotkeys);
            }
            else
            {
                OMENEventSource.Log.Info("KeyboardMessage: Not included in the enumeration.");
            }
        }

        #region  Pipe 
        private static void InitializePipe()
        {
            // The session id is appended, e.g. session 1 gives a name ending in GearSwitchUi1, so
            // each logged-on session gets its own pipes.
            _pipeClientUI = new PipeClientV3("IXVEVO.Omen.Background.MegaDriveGearSwitchUi" + Process.GetCurrentProcess().SessionId.ToString());
            _pipeServer = new PipeServerV3("IXVEVO.Omen.Background.MegaDriveGearSwitchUsb" + Process.GetCurrentProcess().SessionId.ToString(), ReceiveMsg);
            _pipeServer.StartServer();
        }

        private static void ReceiveMsg(Object obj)
        {
            _gearSwitchController?.PipeMsgRecevier(obj);
        }

        #endregion

        #region USB Connect/Disconnect detection

        public static void USBDeviceMessage(object sender, USBEvent e)
        {
            // Controller work runs on a pool task so the message-loop thread that delivered the
            // notification returns at once; the two handlers below do the same.
            Task.Factory.StartNew(() =>
            {
                OMENEventSource.Log.Info("-----MyUsbHandler");
                OMENEventSource.Log.Info("Type = " + e.Type.ToString());
                OMENEventSource.Log.Info("DevicePath = " + e.DevicePath);
                _gearSwitchController?.USBDeviceChangeRecevier(sender, e);
            });
        }

        public static void MonitorDeviceMessage(object sender, USBEvent e)
        {
            Task.Factory.StartNew(() =>
            {
                OMENEventSource.Log.Info("-----MyMonitorHandler");
                OMENEventSource.Log.Info("Type = " + e.Type.ToString());
                OMENEventSource.Log.Info("DevicePath = " + e.DevicePath);
                _gearSwitchController?.MonitorDeviceChangeRecevier(sender, e);
            });
        }

        public static void USBHubDeviceMessage(object sender, USBEvent e)
        {
            Task.Factory.StartNew(() =>
            {
                OMENEventSource.Log.Info("-----MyUsbHubHandler");
                OMENEventSource.Log.Info("Type = " + e.Type.ToString());
                OMENEventSource.Log.Info("DevicePath = " + e.DevicePath);
                _gearSwitchController?.USBHubDeviceChangeReceiver(sender, e);
            });
        }

        private static void InitUsbDeviceHelper()
        {
            // Reading Handle creates the hidden window on this thread if needed; all three
            // registrations use it.
            var handle = _winForm.Handle;
            UsbDeviceHelper.RegisterUsbDeviceChange(handle, USBDeviceMessage);
            UsbDeviceHelper.RegisterMonitorDeviceChange(handle, MonitorDeviceMessage);
            UsbDeviceHelper.RegisterUsbHubDeviceChange(handle, USBHubDeviceMessage);
        }

        private static void DisposeUsbDeviceHelper()
        {
            UsbDeviceHelper.UnRegisterUsbDeviceChange();
            UsbDeviceHelper.UnRegisterMonitorDeviceChange();
            UsbDeviceHelper.UnRegisterUsbHubDeviceChange();
        }

        #endregion

        #region Monitor Resolution / Refresh rate update via PIP Window API
        public static void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            OMENEventSource.Log.Info("SystemEvents_DisplaySettingsChanged");
            // Example: changes at 0 s, 2 s and 3 s restart the 5 s one-shot each time, so one PIP
            // update runs at 8 s.
            _displaySettingsChangedTimer.Stop();
            _displaySettingsChangedTimer.Start();
        }

        private static void OnDisplaySettingsChangedTimedEvent(Object source, ElapsedEventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
                OMENEventSource.Log.Info("OnDisplaySettingsChangedTimedEvent");
                _gearSwitchController?.DoPIPSettingUpdate();

            });
        }
        #endregion

    }
}
