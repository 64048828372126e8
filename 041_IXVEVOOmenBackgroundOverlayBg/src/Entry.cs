namespace IXVEVO.Omen.Background.OverlayBg
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using IXVEVO.Omen.Core.Analytics;
    using global::IXVEVO.Omen.Core.Background.Basic;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Common.PipeUtility;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
    using IXVEVO.Omen.Core.Model.Device.Models;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Core.Utilities.Extensions;
    using IXVEVO.Omen.Core.Utilities.RegistryProvider;
    using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;

    using Newtonsoft.Json;

    using Trace = IXVEVO.Omen.Core.Common.Utilities.OMENEventSource;

    /// <summary>
    /// The entry class for the OverlayBg plugin.
    /// </summary>
    /// 
    /// <seealso cref="IXVEVO.Omen.Core.Background.Basic.BaseEntry" />
    public class Entry : BaseEntry
    {
        private const string DISABLE_OVERLAY = "DisableOverlay";

        /// <summary>
        /// Marks a value that is not known; it is not used in this class.
        /// </summary>
        public const long UNKNOWN = 0L;

        private IRegistryService RegistryService { get; } = new WindowsRegistryService();

        private List<FileHandler.WidgetState> _widgetStates = new List<FileHandler.WidgetState>();
        private FileHandler _fh;
        private static PipeServer _pipeServer;
        private List<string> _finalAdditionalIni = new List<string>();

        [DllImport("shell32.dll")]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        public enum ShowWindowCommands
        {
            /// <summary>
            /// Hides the window and activates another window.
            /// </summary>
            SW_HIDE = 0,

            /// <summary>
            /// Activates and displays a window. If the window is minimized or
            /// maximized, the system restores it to its original size and position.
            /// An application should specify this flag when displaying the window
            /// for the first time.
            /// </summary>
            SW_SHOWNORMAL = 1,

            /// <summary>
            /// Activates the window and displays it as a normal window.
            /// </summary>
            SW_NORMAL = 1,

            /// <summary>
            /// Activates the window and displays it as a minimized window.
            /// </summary>
            SW_SHOWMINIMIZED = 2,

            /// <summary>
            /// Activates the window and displays it as a maximized window.
            /// </summary>
            SW_SHOWMAXIMIZED = 3,

            /// <summary>
            /// Maximizes the specified window.
            /// </summary>
            SW_MAXIMIZE = 3,

            /// <summary>
            /// Displays a window in its most recent size and position. This value
            /// is similar to
            /// the
            /// Windows.ShowWindowCommand.SHOWNORMAL,
            /// except the window is not activated.
            /// </summary>
            SW_SHOWNOACTIVATE = 4,

            /// <summary>
            /// Activates the window and displays it in its current size and position.
            /// </summary>
            SW_SHOW = 5,

            /// <summary>
            /// Minimizes the specified window and activates the next top-level
            /// window in the Z order.
            /// </summary>
            SW_MINIMIZE = 6,

            /// <summary>
            /// Displays the window as a minimized window. This value is similar to
            /// the
            /// Windows.ShowWindowCommand.SHOWMINIMIZED,
            /// except the window is not activated.
            /// </summary>
            SW_SHOWMINNOACTIVE = 7,

            /// <summary>
            /// Displays the window in its current size and position. This value is
            /// similar to the
            /// Windows.ShowWindowCommand.SHOW,
            /// except the window is not activated.
            /// </summary>
            SW_SHOWNA = 8,

            /// <summary>
            /// Activates and displays the window. If the window is minimized or
            /// maximized, the system restores it to its original size and position.
            /// An application should specify this flag when restoring a minimized window.
            /// </summary>
            SW_RESTORE = 9,

            /// <summary>
            /// Sets the show state based on the SW_* value specified in the
            /// STARTUPINFO structure passed to the CreateProcess function by the
            /// program that started the application.
            /// </summary>
            SW_SHOWDEFAULT = 10,

            /// <summary>
            /// The highest show command value.
            /// </summary>
            SW_MAX = 10
        }

        public override bool Initial()
        {
            this.LogInfo("OverlayBg Initial()");

            this.RegistryService.TryGetRegistryKey(OmenRegistryPaths.SettingsSubKey, Microsoft.Win32.RegistryHive.CurrentUser, out var settingsKey);
            using (var key = settingsKey)
            {
                // A missing key or value counts as not switched off, so by default the overlay is
                // installed and started.
                if (key == null || !key.GetBooleanValue(DISABLE_OVERLAY, false))
                {
                    this.LaunchThread();

                    if (_pipeServer == null)
                    {
                        // Static and created only once, so calling Initial again does not open a
                        // second server on the same pipe name. The session id in the name gives
                        // each logged-in session its own pipe.
                        _pipeServer = new PipeServerV3("IXVEVO.Omen.Overlay.BG.GA" + Process.GetCurrentProcess().SessionId, ReceiveMsg, false, null, 3);
                        _pipeServer.StartServer();
                    }
                }
            }

            // The install monitor is checked even when the overlay is switched off in the
            // registry.
            this.LaunchThread_Update_InstallMonitor();
            return true;
        }

        public override bool Dispose()
        {
            this.LogInfo("OverlayBg Dispose()");
            return true;
        }

        /// <summary>
        /// launch a thread for launch the overlay app
        /// </summary>
        public void LaunchThread()
        {
            this.LogInfo("[OverlayBg] LaunchThread()");
            // The lambda is async void inside a Thread, so the thread ends at the first await and
            // the rest runs on the thread pool. Priority and IsBackground apply only to that first
            // part, and the Thread.Sleep calls then block pool threads.
            var thread = new Thread(async () =>
            {
                try
                {
                    // use this method to avoid allocating and initializing the object twice
                    var iAppInstallUtilities = OverlayAppInstallUtilities.Create();

                    var finalAdditionalIni = OverlayHelper.GetFeatureListsByPlatform();
                    // The field is read further down, in the plugin count check, so it must be set
                    // before that comparison.
                    _finalAdditionalIni = OverlayHelper.CreateAdditionalMigrateIni(finalAdditionalIni);

                    await Task.Delay(100);

                    // C:\Program Files\IXVEVO\Overlay\OMENOverlayLauncher.exe
                    string overlayLauncherEXE = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IXVEVO", "Overlay", $"{"OMENOverlayLauncher"}" + ".exe");
                    if (!File.Exists(overlayLauncherEXE))
                    {
                        Trace.Log.Info("[OverlayBg] LaunchThread(): Overlay files are NOT in the ProgramFiles folder");
                        InstallOverlay();

                        // wait for Overlay Installation
                        while (!iAppInstallUtilities.IsHelperInProgramFiles())
                        {
                            Thread.Sleep(5000);
                        }

                        // Gives the new install time to settle before the helper is started and
                        // checked.
                        Thread.Sleep(10000);
                    }
                    else
                    {
                        // compare version in UWP and ProgramFiles
                        try
                        {
                            // 2049.10.0.1
                            string versionInProgramFiles = FileVersionInfo.GetVersionInfo(overlayLauncherEXE).ProductVersion;
                            string versionInUWP = Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion;
                            Trace.Log.Info($"[OverlayBg] LaunchThread(): vInProgramFiles={versionInProgramFiles}, vInUWP={versionInUWP}");

                            // A version string that cannot be parsed throws into the catch below,
                            // which forces a reinstall.
                            if (new Version(versionInUWP).CompareTo(new Version(versionInProgramFiles)) == 0)
                            {
                                Trace.Log.Info("[OverlayBg] LaunchThread(): Overlay files are in the ProgramFiles folder with same version as UWP");

                                var pluginFiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IXVEVO", "Overlay", "Overlay", "Plugins");
                                // GetFiles throws if the Plugins folder is missing, and that also
                                // leads to a forced reinstall in the catch.
                                var filesCountInProgramFiles = Directory.GetFiles(pluginFiles, "*.dll", SearchOption.AllDirectories).Length;

                                // OmenGameAlerts.dll and FeatureList.ini would not be included in Plugin folder
                                // so these two files must be added
                                var filesCountInIni = 2 + this._finalAdditionalIni.Count;
                                Trace.Log.Info($"[OverlayBg] LaunchThread(): Plugins in ProgramFiles={filesCountInProgramFiles}, Plugins in ini={filesCountInIni}");
                                if (filesCountInProgramFiles != filesCountInIni)
                                {
                                    // lauch installation
                                    this.InstallOverlay();

                                    // wait for Overlay Installation
                                    // 10 seconds (kill Overlay before Uninstall)
                                    Thread.Sleep(10000);

                                    // Waits while the helper is running after an update, because
                                    // the old helper is killed before the uninstall and reinstall.
                                    // A helper that never stops keeps the thread here.
                                    while (iAppInstallUtilities.IsHelperRunning())
                                    {
                                        Trace.Log.Info("[OverlayBg] LaunchThread(): After update Overlay, IsHelperRunning");
                                        Thread.Sleep(5000);
                                    }

                                    // Uninstall + install
                                    Thread.Sleep(5000);
                                }
                            }
                            else
                            {
                                Trace.Log.Info("[OverlayBg] LaunchThread(): Overlay files are in the ProgramFiles folder with different version as UWP");
                                // lauch installation
                                InstallOverlay();

                                // wait for Overlay Installation
                                // 10 seconds (kill Overlay before Uninstall)
                                Thread.Sleep(10000);

                                while (iAppInstallUtilities.IsHelperRunning())
                                {
                                    Trace.Log.Info("[OverlayBg] LaunchThread(): After update Overlay, IsHelperRunning");
                                    Thread.Sleep(5000);
                                }

                                // Uninstall + install
                                Thread.Sleep(5000);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.LogException(ex);
                            Trace.Log.Info("[OverlayBg] LaunchThread(): After Exception, force re-install");
                            // something occur after install
                            // force to re-install
                            // how to repeat:
                            // 1). when install Overlay, after UWP Copy files to Temp folder, click 'No' in UAC
                            // 2). after sleep 7 minutes, UAC jump out, click 'Yes'. However, Overlay will NOT be installed
                            InstallOverlay();

                            // wait for Overlay Installation
                            // 10 seconds (kill Overlay before Uninstall)
                            Thread.Sleep(10000);

                            while (iAppInstallUtilities.IsHelperRunning())
                            {
                                Trace.Log.Info("[OverlayBg] LaunchThread(): After update Overlay, IsHelperRunning");
                                Thread.Sleep(5000);
                            }

                            // Uninstall + install
                            Thread.Sleep(5000);
                        }
                    }

                    Trace.Log.Info("[OverlayBg] LaunchThread(): Launch OMENOverlayHelper and OMENOverlayLauncher");

                    // The scheduled task starts the helper without this process waiting on it, so
                    // the helper does not depend on this process staying alive.
                    if (iAppInstallUtilities.IsHelperInProgramFiles() && !iAppInstallUtilities.IsHelperRunning())
                    {
                        // can't wait for exit of the app
                        // it will block Overlay if UWP GO
                        iAppInstallUtilities.TaskSchedulerRunCustomEvent();
                    }

                    if (IsWidgetLocked() && File.Exists(overlayLauncherEXE))
                    {
                        PipeClient pipeOverlayBGGA = new PipeClient("IXVEVO.Omen.Overlay.BG.GA" + Process.GetCurrentProcess().SessionId);
                        PipeClient pipeOverlayHelperClient = new PipeClient("IXVEVO.Omen.OverlayHelper.DesktopApp" + Process.GetCurrentProcess().SessionId);
                        // Loops with no limit until both pipe servers exist: this process's own
                        // analytics server and the helper's. The overlay is launched only once
                        // both can take its messages.
                        while (true)
                        {
                            if (pipeOverlayBGGA.IsServerExist() && pipeOverlayHelperClient.IsServerExist())
                            {
                                // A short extra pause after both servers appear, before the
                                // launcher is started.
                                await Task.Delay(500);
                                this.LaunchOverlay(overlayLauncherEXE);
                                break;
                            }

                            await Task.Delay(300);
                        }
                    }

                    if (!File.Exists(overlayLauncherEXE))
                    {
                        AnalyticsLocator.AnalyticsService.TrackException("dbgData: OMENOverlayHelper does not exist", false);
                    }
                    else
                    {
                        if (iAppInstallUtilities.IsHelperInProgramFiles())
                        {
                            if (!iAppInstallUtilities.IsHelperRunning())
                            {
                                AnalyticsLocator.AnalyticsService.TrackException("dbgData: OMENOverlayHelper is not running", false);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                    AnalyticsLocator.AnalyticsService.TrackException("dbgData: there was an issue launching OverlayBg", false);
                }
            })
            {
                Priority = ThreadPriority.Lowest,
                IsBackground = true,
            };

            thread.Start();
        }

        public void InstallOverlay()
        {
            if (DeviceModel.IsHP)
            {
                if (Utilities.IsFusionInstalled())
                {
                    Trace.Log.Info("[OverlayBg] InstallOverlay(): try to install Overlay (IXVEVO)");
                    var installUtilities = OverlayAppInstallUtilities.Create();

                    // OmenOverlayHelperPkgv2.exe call into this funsion
                    // copy UWP files to Overlay Win32 temp folder
                    installUtilities.CopyFilesFromUWPToTempWin32();

                    // A pid of 0 means the Fusion install did not start. It is tried up to three
                    // times with 5 seconds between tries, and then the helper is copied and
                    // launched directly, which brings up UAC.
                    var pid = installUtilities.InstallByFusion();

                    // return pid 0 was failed
                    // maybe call into this function too quickly, workaround here
                    if (pid == 0)
                    {
                        Trace.Log.Info("[OverlayBg] InstallOverlay(): InstallByFusion return pid is 0 (#1), try again");
                        Thread.Sleep(5000);
                        if (installUtilities.InstallByFusion() == 0)
                        {
                            Trace.Log.Info("[OverlayBg] InstallOverlay(): InstallByFusion return pid is 0 (#2), try again");
                            Thread.Sleep(5000);
                            if (installUtilities.InstallByFusion() == 0)
                            {
                                Trace.Log.Info("[OverlayBg] InstallOverlay(): InstallByFusion return pid is 0 (#3)");
                                // if failed the 3rd time, enter non-Fusion workaround to install Overlay
                                // final ini would be empty here
                                var finalAdditionalIni = OverlayHelper.GetFeatureListsByPlatform();
                                // The returned list is discarded here and in the branch below;
                                // only the call's side effects matter, and the _finalAdditionalIni
                                // field stays as it was.
                                OverlayHelper.CreateAdditionalMigrateIni(finalAdditionalIni);
                                installUtilities.CopyFileAndLaunchHelper();
                                Trace.Log.Info("[OverlayBg] InstallOverlay(): Install Overlay components , UAC pop");
                            }
                        }
                    }
                }
                else
                {
                    Trace.Log.Info("[OverlayBg] InstallOverlay(): without Fusion");
                    AnalyticsLocator.AnalyticsService.TrackException("dbgData: Install overlay without Fusion", false);
                    var finalAdditionalIni = OverlayHelper.GetFeatureListsByPlatform();
                    OverlayHelper.CreateAdditionalMigrateIni(finalAdditionalIni);
                    var installUtilities = OverlayAppInstallUtilities.Create();

                    // P35-2069761
                    installUtilities.CopyFileAndLaunchHelper();
                    Trace.Log.Info("[OverlayBg] InstallOverlay(): Install Overlay components , UAC pop");
                }
            }
            else
            {
                Trace.Log.Info("[OverlayBg] InstallOverlay(): non-IXVEVO)");
            }
        }

        public bool IsWidgetLocked()
        {
            bool isLocked = false;
            try
            {
                // Try to read WidgetState.json and check our lock condition
                _fh = new FileHandler();
                Task<List<FileHandler.WidgetState>> task = Task.Run(async () =>
                {
                    return await _fh.ReadWidgetStateFile().ConfigureAwait(false);
                });
                task.Wait();

                // An empty list read from the file keeps the previous _widgetStates, so a lock
                // state seen by an earlier call still counts.
                if (task.Result.Count > 0)
                {
                    _widgetStates = task.Result;
                }

                Trace.Log.Info($"[OverlayBg] IsWidgetLocked() , _widgetStates.Count={_widgetStates.Count}");
                if (_widgetStates.Count > 0)
                {
                    foreach (FileHandler.WidgetState state in _widgetStates)
                    {
                        Trace.Log.Info($"[OverlayBg] IsWidgetLocked() , ID={state.ID},  Locked={state.Locked}");
                        if (state.Locked == true)
                        {
                            isLocked = true;
                            break;
                        }
                    }
                }
            }
            catch
            {
                // 1. No file acquires to be returned and wait for the timeout it will cause exception.
                // 2. All of the problems that might happen can be ignored or attribute them to 1.
            }

            return isLocked;
        }

        /// <summary>
        /// Launches an overlay from a path
        /// </summary>
        /// <param name="path">The path to the overlay</param>
        public void LaunchOverlay(string path)
        {
            this.LogInfo("LaunchOverlay: " + path);
            if (File.Exists(path))
            {
                try
                {
                    ShellExecute(IntPtr.Zero, "", path, "", "", (int)ShowWindowCommands.SW_SHOWNORMAL);
                }
                catch (Exception ex)
                {
                    this.LogError("LaunchOverlay: Exception: " + ex.Message);
                }
            }
            else
            {
                this.LogInfo("LaunchOverlay: File NOT Exists");
            }
        }

        public void LaunchThread_Update_InstallMonitor()
        {
            this.LogInfo("[OverlayBg] LaunchThread_Update_InstallMonitor()");

            var thread = new Thread(async () =>
            {
                try
                {
                    await Task.Delay(100);
                    var iOmenInstallMonitor = OmenInstallMonitorAppInstallUtilities.Create();

                    // C:\Program Files\OMEN_Gaming_Hub_Downloader\OmenInstallMonitor.exe
                    string installMonitorEXE = iOmenInstallMonitor.InstallDir + "\\" + iOmenInstallMonitor.ProcessName + ".exe";
                    if (!File.Exists(installMonitorEXE))
                    {
                        Trace.Log.Info("[OverlayBg] LaunchThread_Update_InstallMonitor(): InstallMonitor files are NOT in the ProgramFiles folder");
                        // Gives another installer time to place the monitor first, so this process
                        // only installs it if the file is still missing after 20 seconds.
                        await Task.Delay(20000);

                        if (!File.Exists(installMonitorEXE))
                        {
                            Trace.Log.Info("[OverlayBg] LaunchThread_Update_InstallMonitor(): InstallMonitor files are NOT in the ProgramFiles folder after 20 seconds, try to install");
                            Install_OMENInstallMonitor();
                        }
                    }
                    else
                    {
                        // compare version in UWP and ProgramFiles
                        // 2049.10.0.1
                        string versionInProgramFiles = FileVersionInfo.GetVersionInfo(installMonitorEXE).ProductVersion;
                        string versionInUWP = Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion;
                        // The Version constructor throws on a blank or malformed ProductVersion;
                        // the outer catch logs it and no install is tried.
                        Version versionInProgramFiles_Version = new Version(versionInProgramFiles);
                        Version versionInUWP_Version = new Version(versionInUWP);
                        // Only exact equality counts as current; a newer installed version is
                        // treated the same as an older one and goes down the update path.
                        if (versionInUWP_Version.CompareTo(versionInProgramFiles_Version) == 0)
                        {
                            Trace.Log.Info("[OverlayBg] LaunchThread_Update_InstallMonitor(): installMonitorEXE files are in the ProgramFiles folder with same version as UWP");
                            if (iOmenInstallMonitor.IsHelperInProgramFiles())
                            {
                                if (!iOmenInstallMonitor.IsHelperRunning())
                                {
                                    iOmenInstallMonitor.TaskSchedulerRunCustomEvent();
                                }
                            }
                        }
                        else
                        {
                            Trace.Log.Info("[OverlayBg] LaunchThread_Update_InstallMonitor(): installMonitorEXE files are in the ProgramFiles folder with different version as UWP");

                            // 1.You have an update to download. - popup
                            // WIN32
                            if (DeviceModel.IsHP && Utilities.IsFusionInstalled())
                            {
                                // Waits for the Fusion install path to update the monitor on its
                                // own. A second install is started only if the version is still
                                // different or cannot be parsed; a file missing after the wait is
                                // left as it is.
                                await Task.Delay(20000);

                                if (File.Exists(installMonitorEXE))
                                {
                                    Version versionAfterWait;
                                    string versionInProgramFilesAfterWait = FileVersionInfo.GetVersionInfo(installMonitorEXE).ProductVersion;
                                    if (!Version.TryParse(versionInProgramFilesAfterWait, out versionAfterWait) || versionInUWP_Version.CompareTo(versionAfterWait) != 0)
                                    {
                                        Install_OMENInstallMonitor();
                                    }
                                }
                            }
                            else
                            {
                                Trace.Log.Info($"[OverlayBg] LaunchThread_Update_InstallMonitor(): non-IXVEVO devices, workaround for 1366844, versionInProgramFiles.Minor={versionInProgramFiles_Version.Minor} , versionInProgramFiles.MajorRevision={versionInProgramFiles_Version.MajorRevision}");

                                // the latest InstallMonitor version would be 1.2406.7.x
                                // the worst case happened at 04-04 version, 1.2208.17.13
                                if (versionInProgramFiles_Version.Minor < 2406 || (versionInProgramFiles_Version.Minor == 2406 && versionInProgramFiles_Version.MajorRevision <= 7))
                                {
                                    Trace.Log.Info("[OverlayBg] LaunchThread_Update_InstallMonitor(): version <= 2406.7");

                                    // kill install monitor
                                    // kill for 50 ms
                                    for (int i = 0; i < 5; ++i)
                                    {
                                        foreach (Process prog in Process.GetProcessesByName(iOmenInstallMonitor.ProcessName))
                                        {
                                            // Kill throws if the process has already exited, which
                                            // leaves the loop and skips the reinstall; the outer
                                            // catch only logs it.
                                            prog.Kill();
                                            prog.WaitForExit();
                                            prog.Dispose();
                                        }

                                        await Task.Delay(10);
                                    }

                                    // The short pause gives the killed processes' files time to be
                                    // released before they are overwritten in the temp folder.
                                    await Task.Delay(100);

                                    var packagePath = iOmenInstallMonitor.GetUwpInstalledFolder();
                                    var modulesLogFile = Path.Combine(packagePath, iOmenInstallMonitor.BinaryFolder, iOmenInstallMonitor.MigrateList);

                                    // copy new files to Temp folder
                                    iOmenInstallMonitor.FileListCopyFromUWPPackage(modulesLogFile, iOmenInstallMonitor.InstallDirTempWin32, packagePath);

                                    var process = new Process()
                                    {
                                        StartInfo =
                                    {
                                        FileName = Path.Combine(iOmenInstallMonitor.InstallDirTempWin32, iOmenInstallMonitor.ProcessName + ".exe"),
                                        UseShellExecute = true,
                                        Arguments = "-init",
                                        Verb = "runas",
                                    },
                                    };

                                    // start this InstalMonitor
                                    // show UAC
                                    process.Start();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                }
            })
            {
                Priority = ThreadPriority.Lowest,
                IsBackground = true,
            };

            thread.Start();
        }

        public void Install_OMENInstallMonitor()
        {
            if (DeviceModel.IsHP)
            {
                if (Utilities.IsFusionInstalled())
                {
                    Trace.Log.Info("[OverlayBg] Install_OMENInstallMonitor(): try to install OMENInstallMonitor (IXVEVO)");
                    var installUtilities = OmenInstallMonitorAppInstallUtilities.Create();

                    // OMENInstallMonitor.exe call into this funsion
                    // copy UWP files to Overlay Win32 temp folder
                    installUtilities.CopyFilesFromUWPToTempWin32();

                    // The pid is not checked, so a failed start here is neither retried nor
                    // logged.
                    installUtilities.InstallByFusion();
                }
                else
                {
                    Trace.Log.Info("[OverlayBg] Install_OMENInstallMonitor(): without Fusion");
                    AnalyticsLocator.AnalyticsService.TrackException("dbgData: Install OMENInstallMonitor without Fusion", false);
                }
            }
            else
            {
                Trace.Log.Info("[OverlayBg] Install_OMENInstallMonitor(): non-IXVEVO)");
            }
        }

        // P166:982689 [MF][OSD] AckkSelect Click widget track [Overlay]
        #region GA

        internal static string OverlaySelector_ViewName { get; } = "OverlaySelector";
        internal static string OverlaySelector_Action_Open { get; } = "OverlaySelectorOpened";
        internal static string OverlaySelector_Action_ScreenTime { get; } = "ScreenTime";

        /// <summary>
        /// TrackEvent
        /// </summary>
        /// <param name="trackId"></param>
        /// <param name="category"></param>
        /// <param name="action"></param>
        /// <param name="label"></param>
        /// <param name="value"></param>
        /// <param name="forceTrackingEventWhenLoading"></param>
        public static void TrackEvent(
            string trackId,
            string category,
            string action,
            string label,
            long value,
            bool forceTrackingEventWhenLoading = false)
        {
            // A null or empty id is swapped for a new GUID, so every event sent on has an id.
            trackId = string.IsNullOrEmpty(trackId)
                ? Guid.NewGuid().ToString()
                : trackId;

            AnalyticsLocator.AnalyticsService.TrackEvent(
                trackId,
                category,
                action,
                label,
                value,
                forceTrackingEventWhenLoading);
        }

        public static void TrackEvent(
            string category,
            string action,
            string label,
            long value,
            bool forceTrackingEventWhenLoading = false) => TrackEvent(
            Guid.NewGuid().ToString(),
            category,
            action,
            label,
            value,
            forceTrackingEventWhenLoading);

        /// <summary>
        /// TrackView
        /// </summary>
        /// <param name="trackId"></param>
        /// <param name="viewData"></param>
        public static void TrackView(
            string trackId,
            string viewData)
        {
            // Same rule as TrackEvent: an empty id gets a fresh GUID.
            trackId = string.IsNullOrEmpty(trackId)
                ? Guid.NewGuid().ToString()
                : trackId;

            AnalyticsLocator.AnalyticsService.TrackView(
                trackId,
                viewData);
        }

        public static void TrackView(
            string viewData) => TrackView(
                Guid.NewGuid().ToString(),
                viewData);

        #endregion GA

        /// <summary>
        /// Receive message (pipe)
        /// </summary>
        /// <param name="obj"></param>
        public void ReceiveMsg(object obj)
        {
            // Runs synchronously on the UI thread, so the pipe's receive callback blocks until the
            // message is handled; this needs Application.Current to exist.
            Application.Current.Dispatcher.Invoke(() =>
                {
                    // The cast throws if obj is some other type. That exception is outside every
                    // per-type try block, so it goes back through Dispatcher.Invoke to the pipe
                    // server.
                    PerseusRevMsg pRevMsg = (PerseusRevMsg)obj;
                    if (pRevMsg.FuncType == 1)
                    {
                        try
                        {
                            // A missing or malformed payload makes ga null or throws, and the
                            // per-type catch logs it; each message type fails on its own.
                            var ga = JsonConvert.DeserializeObject<OverlayGAArgs>(pRevMsg.SendParameter.ToString());

                            TrackEvent(
                            OverlaySelector_ViewName,
                            ga.Action,
                            ga.Label,
                            0L,
                            false);

                            VSAppCenterLogger.Instance.SendEvent(
                                "UIActivityEvent",
                                $"Category={OverlaySelector_ViewName}, Action={ga.Action}, Label={ga.Label}");
                        }
                        catch (Exception ex)
                        {
                            this.LogError("OverlayBg - ReceiveMsg (1): Exception: " + ex.Message);
                        }
                    }
                    else if (pRevMsg.FuncType == 2)
                    {
                        try
                        {
                            var viewData = pRevMsg.SendParameter.ToString();
                            TrackView(viewData);

                            VSAppCenterLogger.Instance.SendEvent(
                                "UIActivityEvent",
                                $"ViewData={viewData}");
                        }
                        catch (Exception ex)
                        {
                            this.LogError("OverlayBg - ReceiveMsg (2): Exception: " + ex.Message);
                        }
                    }
                    else if (pRevMsg.FuncType == 3)
                    {
                        // ignored
                    }
                    else if (pRevMsg.FuncType == 4)
                    {
                        try
                        {
                            var ga = JsonConvert.DeserializeObject<OverlayGAArgs>(pRevMsg.SendParameter.ToString());

                            TrackEvent(
                                "Overlays",
                                ga.Action,
                                "n/a",
                                Convert.ToInt64(ga.Label),
                                false);
                            // Issue: OverlayBg - ReceiveMsg (1): Exception: Input string was not in a correct format.
                            // Cause: wrong format (parse to wrong format)

                            VSAppCenterLogger.Instance.SendEvent(
                                "UIActivityEvent",
$"Category=Overlays, Action={ga.Action}, Label=n/a, value={ga.Label}");
                        }
                        catch (Exception ex)
                        {
                            this.LogError("OverlayBg - ReceiveMsg (4): Exception: " + ex.Message);
                        }
                    }
                    else if (pRevMsg.FuncType == 5)
                    {
                        try
                        {
                            var ga = JsonConvert.DeserializeObject<OverlayGAArgs>(pRevMsg.SendParameter.ToString());

                            TrackEvent(
                                "Overlays",
                                "WidgetLockClicked",
                                ga.Action,
                                Convert.ToInt32(ga.Label),
                                false);

                            VSAppCenterLogger.Instance.SendEvent(
                                "UIActivityEvent",
                                $"Category=Overlays, Action=WidgetLockClicked, Label={ga.Action}, Value={ga.Label}");
                        }
                        catch (Exception ex)
                        {
                            this.LogError("OverlayBg - ReceiveMsg (5): Exception: " + ex.Message);
                        }
                    }
                });
        }
    }

    /// <summary>
    /// Newtonsoft fills this through the constructor, matching "action" and "label" without regard
    /// to case, because the setters are private.
    /// </summary>
    public class OverlayGAArgs
    {
        public string Action { get; private set; }

        public string Label { get; private set; }

        public OverlayGAArgs(string action, string label)
        {
            Action = action;
            Label = label;
        }
    }

    /// <summary>
    /// GA - Duration of Overlay UI opening
    /// </summary>
    public class widgetGA
    {
        public string ID { get; set; }
        public bool Visible { get; set; }
        public Stopwatch Stopwatch { get; set; }

        public widgetGA(string id, bool visible)
        {
            ID = id;
            Visible = visible;
            Stopwatch = new Stopwatch();
        }
    }

    /// <summary>
    /// Handles File IO for the OverlayBg when widget state is locked
    /// </summary>
    public class FileHandler
    {
        public const string WIDGET_STATE_FILE = "WidgetState.json";

        public string _ShareCache_SelectorRootPath;
        public string _WidgetStatePath;

        public FileHandler()
        {
            // For HELPER -> SELECTOR FILE SHARING
            // ApplicationData.Current.RoamingFolder == "C:\ProgramData\IXVEVO\OMEN Gaming Hub\store\GameHub\Publishers\v10z8vjag6ke6\RoamingState\Overlay"
            // ApplicationData.Current.LocalFolder    == "C:\ProgramData\IXVEVO\OMEN Gaming Hub\store\GameHub\Publishers\v10z8vjag6ke6\LocalState\Overlay"
            // UWP LocalState has permissions issues...
            // We'll need to manually grant permissions for the helper to be able to read files if we start using
            // LocalState (%ProgramData%) because the overlay uses Full_Trust.
            // ApplicationData.Current.LocalFolder.Path == "C:\ProgramData\IXVEVO\OMEN Gaming Hub\store\GameHub\Publishers\v10z8vjag6ke6\LocalState"
            // m_settings_root_path changed: LocalFolder     ->  RoamingFolder
            _ShareCache_SelectorRootPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Publishers",
                "v10z8vjag6ke6",
                "Overlay");
            _WidgetStatePath = Path.Combine(_ShareCache_SelectorRootPath, WIDGET_STATE_FILE);
        }

        public async Task<List<WidgetState>> ReadWidgetStateFile()
        {
            String json = await ReadJSON(_WidgetStatePath).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<WidgetState>>(json);
        }

        /// <summary>
        /// asynchronously reads a json stored in a string
        /// </summary>
        /// <param name="path">The path to read all text from</param>
        /// <returns></returns>
        public async Task<string> ReadJSON(string path)
        {
            // The yield makes the rest run as a continuation, so even the synchronous file work
            // below does not run inline on the caller's stack.
            await Task.Delay(1);
            bool hasContent = false;
            try
            {
                if (File.Exists(path))
                {
                    var stream = System.IO.File.OpenRead(path);
                    using (TextReader streamReader = new StreamReader(stream))
                    {
                        string text = streamReader.ReadToEnd();
                        stream.Close();
                        // If the string is empty we have a problem
                        if (!text.Equals(String.Empty))
                        {
                            hasContent = true;
                        }
                    }
                }
            }
            catch { }

            // The file is opened a second time, so its content can differ from the check above; if
            // it has been emptied or deleted in between, this read returns that content or throws,
            // and the exception reaches the caller.
            if (hasContent)
            {
                var st = System.IO.File.OpenRead(path);
                using (TextReader sr = new StreamReader(st))
                {
                    string txt = sr.ReadToEnd();
                    st.Close();
                    return txt;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Class for reading widget state from a file and storing it
        /// </summary>
        public class WidgetState
        {
            public String ID;
            public Double PositionX;
            public Double PositionY;
            public bool Launched;
            public bool Locked;
        }
    }
}
