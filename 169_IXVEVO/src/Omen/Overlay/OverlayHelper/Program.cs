/*
 * Keeps one background helper per session that either carries out a one-argument install command
 * and exits, or stays resident to relay keyboard input and frame rates to overlay UI processes
 * over named pipes. In resident mode, Main takes a named mutex and checks install and update
 * state. It then wires a keyboard hook, a folder watcher, package-uninstall events, the pipes and
 * the FPS timer before entering a message loop. Three flags, set by incoming pipe messages, decide
 * whether the native frame trace runs; each one-second tick picks the foreground process's rate
 * and sends it to the consumers that asked. Folder changes and package uninstalls restart a 300 ms
 * one-shot timer that rechecks install and update state and ends the loop when either calls for
 * it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32.SafeHandles;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Threading.Tasks;
using System.Windows.Forms;
using Windows.ApplicationModel;

using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Logger;
using System.Linq;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;

namespace IXVEVO.Omen.Overlay.OverlayHelper
{
    /// <summary>
    /// Holds all state in static fields, shared by the main thread, timer threads, pipe callbacks
    /// and pool tasks.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Also the base of the log file name in InitializeLog, so changing it changes the mutex
        /// name and the log name together.
        /// </summary>
        private const string MutexID = "OverlayHelper";
        /// <summary>
        /// Set in IsAnotherInstanceRunning and kept in this static field so the named mutex handle
        /// stays open for as long as the process lives.
        /// </summary>
        private static Mutex _mutex = null;
        private static int _returnCode = 0;
        private static Stopwatch _boostDuration = new Stopwatch();
        /// <summary>
        /// Cleared after Application.Run returns, so IsFPSNeeded turns false and any later timer
        /// tick does no work.
        /// </summary>
        private static bool bProcessRunning = true;
        /// <summary>
        /// True between a StartEtw call and the next stop, so repeated starts call StartEtw only
        /// once; StopEtw is called on every stop whether or not a trace is running.
        /// </summary>
        private static bool bETWRunning = false;
        /// <summary>
        /// The three FPS flags are set and cleared by ReceiveMsg; any one of them being true keeps
        /// the FPS timer running, and each selects which pipe gets the value.
        /// </summary>
        private static bool bSystemVitals_FPS = false;
        private static bool bGameStatics_FPS = false;
        private static bool bSystemVitalsCompact_FPS = false;
        private static KeyboardHook _keyboardHook;
        /// <summary>
        /// StartTrace replaces this instance with a newly configured one-second one-shot timer.
        /// </summary>
        private static System.Timers.Timer _fpsOutputTimer = new System.Timers.Timer();
        /// <summary>
        /// A one-shot 300 ms debounce: every file or package event stops and restarts it, so a
        /// burst of events leads to a single check 300 ms after the last one.
        /// </summary>
        private static System.Timers.Timer _CheckOGHTimer = new System.Timers.Timer();
        private static IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper.IAppInstallUtilities _iAppInstallUtilities = null;
        private static PipeServerV3 _pipeServer = null;
        private static PipeClient _pipeClientSelectorUI = null;
        private static PipeClient _pipeClientSystemVitalsUI = null;
        private static PipeClient _pipeClientGameStatic = null;
        private static PipeClient _pipeClientSystemVitalsCompact = null;
        /// <summary>
        /// Filled by StartTrace; the overlay and window-manager ids exclude those processes as
        /// foreground, and the frame-host id selects the parent-process search.
        /// </summary>
        public static int _pid_DWM = 0;
        public static int _pid_Overlay = 0;
        public static int _pid_ApplicationFrameHost = 0;
        /// <summary>
        /// Created and started only on the first StartTrace call; later calls keep the running
        /// instance.
        /// </summary>
        private static Stopwatch watch = null;
        /// <summary>
        /// Serializes FPS sampling, because System.Timers handlers run on pool threads.
        /// </summary>
        private static object sync = new object();
        /// <summary>
        /// Maps a process id to its parent process so that each id is looked up through
        /// NtQueryInformationProcess only once.
        /// </summary>
        public static Dictionary<uint, Process> _parentTable = new Dictionary<uint, Process>();
        /// <summary>
        /// Process name that PrepareInit, PrepareUpdate and PrepareDeInit kill.
        /// </summary>
        private const string OVERLAY_APP_NAME = "OMENOverlay";

        /// <summary>
        /// Used with GetWindowThreadProcessId on each FPS tick to find the process that owns the
        /// foreground window.
        /// </summary>
        [DllImport("user32.dll")] static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hHandle);

        [DllImport("shell32.dll")]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        /// <summary>
        /// Entry points of the native frame-rate library; StartEtw and StopEtw bracket the trace
        /// that GenerateItems reads from.
        /// </summary>
        [DllImport("IXVEVO.Omen.OMENPresentMonLib.dll", EntryPoint = "QueryFPSData")]
        public static extern bool QueryFPSData(UInt32 pid, ref double fpsResult);

        [DllImport("IXVEVO.Omen.OMENPresentMonLib.dll", EntryPoint = "StartEtw")]
        public static extern void StartEtw();

        [DllImport("IXVEVO.Omen.OMENPresentMonLib.dll", EntryPoint = "StopEtw")]
        public static extern void StopEtw();

        /// <summary>
        /// Returns a native array of records plus a count, along with a handle that owns the array;
        /// the pointer is valid only until that handle is released through ReleaseItems.
        /// </summary>
        [DllImport("IXVEVO.Omen.OMENPresentMonLib.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = nameof(GenerateItems))]
        private static extern unsafe bool GenerateItems(out ItemsSafeHandle itemsHandle, out FPS_DATA_STRU* items, out int itemCount);

        [DllImport("IXVEVO.Omen.OMENPresentMonLib.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = nameof(ReleaseItems))]
        private static extern bool ReleaseItems(IntPtr itemsHandle);

        /// <summary>
        /// NtQueryInformationProcess writes straight into this layout, so adding, removing or
        /// reordering fields changes Marshal.SizeOf and the offset of InheritedFromUniqueProcessId,
        /// and the query then fails or returns the wrong id.
        /// </summary>
        public struct ParentProcessUtilities
        {
            // These members must match PROCESS_BASIC_INFORMATION
            internal IntPtr Reserved1;
            internal IntPtr PebBaseAddress;
            internal IntPtr Reserved2_0;
            internal IntPtr Reserved2_1;
            internal IntPtr UniqueProcessId;
            /// <summary>
            /// Parent process id, read by GetParentProcess.
            /// </summary>
            internal IntPtr InheritedFromUniqueProcessId;

            [DllImport("ntdll.dll")]
            private static extern int NtQueryInformationProcess(IntPtr processHandle, int processInformationClass, ref ParentProcessUtilities processInformation, int processInformationLength, out int returnLength);

            /// <summary>
            /// Gets the parent process of the specified process.
            /// </summary>
            /// <returns>An instance of the Process class.</returns>
            public static Process GetParentProcess()
            {
                return GetParentProcess(Process.GetCurrentProcess().Handle);
            }

            /// <summary>
            /// Gets the parent process of a specified process.
            /// </summary>
            /// <param name="id">The process id.</param>
            /// <returns>An instance of the Process class.</returns>
            public static Process GetParentProcess(int id)
            {
                // Throws ArgumentException when no process has this id; the FPS tick catches it
                // separately for each record.
                Process process = Process.GetProcessById(id);
                return GetParentProcess(process.Handle);
            }

            /// <summary>
            /// Gets the parent process of specified process.
            /// </summary>
            /// <param name="handle">The process handle.</param>
            /// <returns>An instance of the Process class.</returns>
            public static Process GetParentProcess(IntPtr handle)
            {
                ParentProcessUtilities pbi = new ParentProcessUtilities();
                int returnLength;
                // Information class 0 asks for the basic-information block mirrored by this
                // struct; a nonzero NTSTATUS result becomes a Win32Exception.
                int status = NtQueryInformationProcess(handle, 0, ref pbi, Marshal.SizeOf(pbi), out returnLength);
                if (status != 0)
                    throw new Win32Exception(status);

                try
                {
                    // If the parent has already exited, GetProcessById throws ArgumentException
                    // and the method returns null instead of a process.
                    return Process.GetProcessById(pbi.InheritedFromUniqueProcessId.ToInt32());
                }
                catch (ArgumentException)
                {
                    // not found
                    return null;
                }
            }
        }

        /// <summary>
        /// Owns the native FPS array: disposing it calls ReleaseItems, and a handle value of zero
        /// or -1 counts as invalid and is not released.
        /// </summary>
        private class ItemsSafeHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            public ItemsSafeHandle()
                : base(true)
            {
            }

            protected override bool ReleaseHandle()
            {
                return ReleaseItems(handle);
            }
        }

        /// <summary>
        /// Three packed uint fields make each record 12 bytes; this must match the native layout,
        /// because items[j] strides by this size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FPS_DATA_STRU
        {
            public uint _id;
            public uint _fps;
            public uint _runtime; //hard-coded value, 0 - d3d, 1 - dxgi, 2 - win32 
        }

        /// <summary>
        /// Values for the nShowCmd argument of ShellExecute; of these, only SW_SHOWNORMAL is passed
        /// in this program.
        /// </summary>
        public enum ShowWindowCommands : int
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_MAX = 10,
        }

        /// <summary>
        /// Turns a false result from GenerateItems into InvalidOperationException; on success the
        /// caller must dispose the returned handle and stop reading items after that.
        /// </summary>
        private static unsafe ItemsSafeHandle GenerateItemsWrapper(out FPS_DATA_STRU* items, out int itemsCount)
        {
            ItemsSafeHandle itemsSafeHandle;
            if (!GenerateItems(out itemsSafeHandle, out items, out itemsCount))
            {
                throw new InvalidOperationException();
            }
            return itemsSafeHandle;
        }

        [ExcludeFromCodeCoverage]
        [STAThread]
        public static int Main(string[] args)
        {
            // Must run first, because logging setup is the only step before it and every later
            // step, from command handling to cleanup, goes through this object.
            _iAppInstallUtilities = Core.Common.Utilities.AppInstallHelper.OverlayAppInstallUtilities.Create();

            // Logging starts before command handling so that commands are logged; InitializeLog
            // swallows its own exceptions, so a logging failure never blocks startup.
            InitializeLog(args);
            OMENEventSource.Log.Info("----- Log Start -----");

            // A recognized single argument performs its install action and exits before the mutex
            // is taken, so commands still run while a resident instance holds the mutex.
            if (ProcessCommands(args))
            {
                OMENEventSource.Log.Info(string.Format("----- program exits, returnCode = {0}", _returnCode));
                return _returnCode;
            }

            // A second resident instance in the same session exits here, and the first keeps
            // running.
            if (IsAnotherInstanceRunning(MutexID))
            {
                OMENEventSource.Log.Info("----- program exits");
                return _returnCode;
            }

            // Short-circuit evaluation runs CheckForUpdate only when the app is still installed;
            // whichever returns true has already started the deinit or update preparation, and the
            // process then exits.
            if (CheckForUnInstall() || CheckForUpdate())
            {
                return _returnCode;
            }

            // Runs on a pool thread without being awaited, so startup carries on while the
            // temporary tasks and folders are removed.
            Cleanup();

            // Each message from the hook reaches KeyboardMessage, which forwards it to the
            // selector UI.
            _keyboardHook = new KeyboardHook();
            _keyboardHook.NewKeyboardMessage += new EventHandler<string>(KeyboardMessage);

            _CheckOGHTimer.Interval = 300;
            _CheckOGHTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            _CheckOGHTimer.AutoReset = false;

            // With a null or empty folder no watcher is created, and only package-uninstall events
            // can then trigger the recheck.
            string uwpBase = _iAppInstallUtilities.GetUwpInstalledFolder();

            OMENEventSource.Log.Info("RegisterOGHFolderMonitor uwpBase: " + uwpBase);
            if (uwpBase != null && !uwpBase.Equals(string.Empty))
            {
                FileSystemWatcher watcher = new FileSystemWatcher();
                watcher.Path = uwpBase;

                // Subscribes to a broad set of changes for executables in all subfolders;
                // OnChanged then drops every change type except Changed.
                watcher.NotifyFilter = NotifyFilters.LastAccess
                                     | NotifyFilters.LastWrite
                                     | NotifyFilters.FileName
                                     | NotifyFilters.DirectoryName
                                     | NotifyFilters.Attributes
                                     | NotifyFilters.Size
                                     | NotifyFilters.CreationTime
                                     | NotifyFilters.Security;

                watcher.IncludeSubdirectories = true;
                watcher.Filter = "*.exe";

                watcher.Changed += OnChanged;
                watcher.Deleted += OnDeleted;

                watcher.EnableRaisingEvents = true;
            }

            // Creates the outbound clients used by the keyboard and FPS handlers and starts the
            // server whose messages switch the FPS flags.
            InitializePipe();

            // At startup all FPS flags are false, so StartTrace only records process ids, builds
            // the timer and goes through the stop branch of StartFPSTimer.
            StartTrace();

            // Uninstalling any package for the current user restarts the same 300 ms recheck as a
            // folder change.
            PackageCatalog catalog = PackageCatalog.OpenForCurrentUser();
            catalog.PackageUninstalling += App_PackageUninstalling;


            // Runs a message loop with no main form; it returns only when OnTimedEvent calls
            // Application.Exit.
            Application.Run();

            bProcessRunning = false;
            _keyboardHook.Dispose();

            OMENEventSource.Log.Info("----- program exits");
            return _returnCode;
        }

        [ExcludeFromCodeCoverage]
        private static void InitializeLog(string[] args)
        {
            try
            {
                string mutex = MutexID;

                // Only "-update" and "-deinit" get their own log names, for example "-update"
                // gives "OverlayHelper-update_.log"; resident runs and the other commands share
                // "OverlayHelper_.log".
                if (args.Length == 1)
                {
                    if (args[0].Equals("-update") || args[0].Equals("-deinit"))
                    {
                        mutex += args[0];
                    }
                }

                mutex += "_.log";

                string logParentPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                OMENLogConfig.Instance.StartTracing(OMENTrace.Log, logParentPath, "OGH", mutex);

                OMENEventSource.Log.Info("Overlay log Start");
            }
            catch (Exception)
            {
            }
        }

        [ExcludeFromCodeCoverage]
        private static bool ProcessCommands(string[] args)
        {
            bool bStatus = false;

            try
            {
                // Only exactly one argument counts as a command; with zero or several arguments
                // the program goes on in resident mode.
                if (args.Length == 1)
                {
                    // Set before dispatch, so a command that throws is still reported as handled
                    // and the process exits; only an unknown argument resets it to false.
                    bStatus = true;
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
                            bStatus = false;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error(String.Format("ProcessCommands exception: {0}", ex));
            }

            return bStatus;
        }

        [ExcludeFromCodeCoverage]
        private static bool IsAnotherInstanceRunning(string appName)
        {
            bool createdNew;
            // Created with initial ownership; createdNew is false when the name already exists. An
            // unprefixed name lives in the session-local namespace, so the limit is one instance
            // per session.
            _mutex = new Mutex(true, appName, out createdNew);
            return !createdNew;
        }

        [ExcludeFromCodeCoverage]
        private static void InstallOmenInstallMonitor()
        {
            OMENEventSource.Log.Info("InstallOmenInstallMonitor (Overlay)");
            IAppInstallUtilities iOmenInstallMonitorAppInstallUtilities = Core.Common.Utilities.AppInstallHelper.OmenInstallMonitorAppInstallUtilities.Create();

            // Launches the monitor helper only when IsHelperInProgramFiles reports that it is not
            // already there.
            if (!iOmenInstallMonitorAppInstallUtilities.IsHelperInProgramFiles())
            {
                iOmenInstallMonitorAppInstallUtilities.LaunchHelper(false);
            }
        }

        private static void LaunchOMENOverlayEXE()
        {
            // Fixed launcher path under Program Files; if the file is missing, the error is only
            // logged and nothing is started.
            string strOmenOverlayPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IXVEVO", "Overlay", "OMENOverlayLauncher.exe");

            if (File.Exists(strOmenOverlayPath))
            {
                try
                {
                    // ShellExecute reports failure through its returned value rather than an
                    // exception, so the catch only covers marshalling errors.
                    ShellExecute(IntPtr.Zero,
                        "",
                        strOmenOverlayPath,
                        "",
                        "",
                        (int)ShowWindowCommands.SW_SHOWNORMAL);
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("LaunchOMENOverlayEXE: Exception: " + e.Message);
                }
            }
            else
            {
                OMENEventSource.Log.Error("LaunchOMENOverlayEXE: file not exist: " + strOmenOverlayPath);
            }
        }

        [ExcludeFromCodeCoverage]
        private static void KeyboardMessage(object sender, string e)
        {
            // When the selector UI server is absent, a pool task starts the launcher, polls every
            // 10 ms until the server appears, waits another 100 ms and then sends the key text;
            // otherwise the text goes out at once.
            if (!_pipeClientSelectorUI.IsServerExist())
            {
                Task.Run(async () =>
                {
                    LaunchOMENOverlayEXE();

                    while (true)
                    {
                        if (_pipeClientSelectorUI.IsServerExist())
                            break;
                        else
                            await Task.Delay(10);
                    }

                    // sometimes, cannot connect to the OGHOverlayUI.exe server. Increase waiting time
                    await Task.Delay(100);
                    SendPipeToOverlaySelectorUI(1, e, 50);
                });
            }
            else
            {
                SendPipeToOverlaySelectorUI(1, e, 50);
            }
        }

        [ExcludeFromCodeCoverage]
        private static void MouseEventMessage(object sender, NewMouseMessageEventArgs e)
        {
            SendPipeToOverlaySelectorUI(2, e, 50);
        }

        [ExcludeFromCodeCoverage]
        private static void InitializePipe()
        {
            OMENEventSource.Log.Info(String.Format("InitializePipe, SessionId={0}", Process.GetCurrentProcess().SessionId));

            // Each pipe name ends with this process's session id, so the helper only reaches UI
            // processes in its own session; in session 1, for example, the selector pipe is
            // "IXVEVO.Omen.Overlay.UI1".
            _pipeClientSelectorUI = new PipeClientV3("IXVEVO.Omen.Overlay.UI" + Process.GetCurrentProcess().SessionId.ToString());
            _pipeClientSystemVitalsUI = new PipeClientV3("IXVEVO.Omen.Overlay.SystemVitals" + Process.GetCurrentProcess().SessionId.ToString());
            _pipeClientGameStatic = new PipeClientV3("IXVEVO.Omen.Features.Services.Games.Background.GamePerformanceStatics" + Process.GetCurrentProcess().SessionId.ToString());
            _pipeClientSystemVitalsCompact = new PipeClientV3("IXVEVO.Omen.Overlay.SystemVitalsCompactPlugin" + Process.GetCurrentProcess().SessionId.ToString());

            // Overlay pipe server for message arrive from UI_Plugin
            _pipeServer = new PipeServerV3("IXVEVO.Omen.OverlayHelper.DesktopApp" + Process.GetCurrentProcess().SessionId.ToString(), ReceiveMsg, false, null, 3);
            // The server's name carries the same session suffix, and each message it receives goes
            // to ReceiveMsg.
            _pipeServer.StartServer();
        }

        [ExcludeFromCodeCoverage]
        private static void ReceiveMsg(object obj)
        {
            // FuncType pairs switch one flag each: 3 and 4 for system vitals, 5 and 6 for game
            // statistics, 7 and 8 for the compact plugin; any other value changes no flag but
            // still re-evaluates the timer.
            PerseusRevMsg data = (PerseusRevMsg)obj;
            if (data.FuncType == 3)
            {
                bSystemVitals_FPS = true;
            }
            else if (data.FuncType == 4)
            {
                bSystemVitals_FPS = false;
            }
            else if (data.FuncType == 5)
            {
                bGameStatics_FPS = true;
            }
            else if (data.FuncType == 6)
            {
                bGameStatics_FPS = false;
            }
            else if (data.FuncType == 7)
            {
                bSystemVitalsCompact_FPS = true;
            }
            else if (data.FuncType == 8)
            {
                bSystemVitalsCompact_FPS = false;
            }
            // Example: after messages 3, 5 and 4, game statistics is still true, so the timer
            // keeps running; each message also restarts the one-second countdown.
            StartFPSTimer(IsFPSNeeded());
        }

        [ExcludeFromCodeCoverage]
        private static void SendPipeToOverlaySelectorUI(int cmd, object obj = null, int waiting = 50)
        {
            // Fire-and-forget on a pool thread; when the server is absent the message is dropped
            // without any error, and the wait after sending only delays the end of this task, not
            // the caller.
            Task.Run(async () =>
            {
                if (_pipeClientSelectorUI.IsServerExist())
                {
                    PerseusRevMsg data = new PerseusRevMsg();
                    data.FuncType = cmd;
                    // A null payload is sent as an empty string.
                    data.SendParameter = obj ?? string.Empty;
                    await _pipeClientSelectorUI.SendMsgAsync(data);
                    await Task.Delay(waiting);
                }
            });
        }

        [ExcludeFromCodeCoverage]
        private static void SendPipeToSystemVitalsUI(int cmd, object obj = null, int waiting = 50)
        {
            // Same send pattern as the selector UI sender, using the system vitals client.
            Task.Run(async () =>
            {
                if (_pipeClientSystemVitalsUI.IsServerExist())
                {
                    PerseusRevMsg data = new PerseusRevMsg();
                    data.FuncType = cmd;
                    data.SendParameter = obj ?? string.Empty;
                    await _pipeClientSystemVitalsUI.SendMsgAsync(data);
                    await Task.Delay(waiting);
                }
            });
        }

        private static void SendPipeToGameStatic(int cmd, object obj = null, int waiting = 50)
        {
            // Same send pattern, using the game statistics client.
            Task.Run(async () =>
            {
                if (_pipeClientGameStatic.IsServerExist())
                {
                    PerseusRevMsg data = new PerseusRevMsg();
                    data.FuncType = cmd;
                    data.SendParameter = obj ?? string.Empty;
                    await _pipeClientGameStatic.SendMsgAsync(data);
                    await Task.Delay(waiting);
                }
            });
        }

        private static void SendPipeToSystemVitalsCompact(int cmd, object obj = null, int waiting = 50)
        {
            // Same send pattern, using the compact system vitals client.
            Task.Run(async () =>
            {
                if (_pipeClientSystemVitalsCompact.IsServerExist())
                {
                    PerseusRevMsg data = new PerseusRevMsg();
                    data.FuncType = cmd;
                    data.SendParameter = obj ?? string.Empty;
                    await _pipeClientSystemVitalsCompact.SendMsgAsync(data);
                    await Task.Delay(waiting);
                }
            });
        }

        private static void App_PackageUninstalling(PackageCatalog sender, PackageUninstallingEventArgs args)
        {
            OMENEventSource.Log.Info("App_PackageUninstalling()");
            // Stopping and then starting the one-shot timer restarts its 300 ms countdown, which
            // debounces bursts of events.
            _CheckOGHTimer.Stop();
            _CheckOGHTimer.Start();
        }

        private static void OnChanged(object sender, FileSystemEventArgs e)
        {
            OMENEventSource.Log.Info(String.Format("FileSystemWatcher OnChanged(), e.ChangeType: {0}", e.ChangeType));
            // Only content changes restart the check; deletions arrive through OnDeleted, and
            // creations or renames have no handler.
            if (e.ChangeType != WatcherChangeTypes.Changed)
            {
                return;
            }

            _CheckOGHTimer.Stop();
            _CheckOGHTimer.Start();
        }

        private static void OnDeleted(object sender, FileSystemEventArgs e)
        {
            OMENEventSource.Log.Info("FileSystemWatcher OnDeleted()");
            _CheckOGHTimer.Stop();
            _CheckOGHTimer.Start();
        }

        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Runs on a timer thread; Application.Exit ends the message loop on the main thread,
            // and Main then returns.
            if (CheckForUnInstall() || CheckForUpdate())
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// The local variable actually holds IsAppInstalled, and the method returns its negation:
        /// installed gives false, not installed gives true after PrepareDeInit has run.
        /// </summary>
        private static bool CheckForUnInstall()
        {
            bool needUnInstall = true;
            try
            {
                needUnInstall = _iAppInstallUtilities.IsAppInstalled();
                // If IsAppInstalled throws, the variable keeps its true default, so the error is
                // treated as the app still being installed and the method returns false.
                if (needUnInstall == false)
                {
                    PrepareDeInit();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("CheckForUnInstall(), ex: " + ex.Message);
            }

            OMENEventSource.Log.Error(String.Format("CheckForUnInstall(), return value: {0}", !needUnInstall));
            return !needUnInstall;
        }

        private static bool CheckForUpdate()
        {
            // When both the device-model flag and the FileIpc installation check hold, update
            // checks are skipped and the method reports that no update is needed.
            if (DeviceModel.IsHP
                && IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc.Utilities.IsFusionInstalled())
            {
                return false;
            }

            bool needUpdate = IsUpdateNeeded();
            if (needUpdate)
                PrepareUpdate();

            return needUpdate;
        }

        private static bool IsUpdateNeeded()
        {
            bool needUpdate = false;

            string uwpDir = string.Empty;
            try
            {
                uwpDir = _iAppInstallUtilities.GetUwpInstalledFolder();
                // Compares this process's product version with the helper copy inside the
                // installed app folder; a missing file, a null folder or an unparsable version
                // throws, is logged, and leaves needUpdate false.
                string sourceVersion = FileVersionInfo.GetVersionInfo(Path.Combine(uwpDir, "OmenCommandCenterApp") + "\\OverlayHelper.exe").ProductVersion;
                string currentVersion = Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion;

                Version v1 = new Version(currentVersion);
                Version v2 = new Version(sourceVersion);

                needUpdate = v1.CompareTo(v2) < 0;

                OMENEventSource.Log.Error(String.Format("IsUpdateNeeded(), currentVersion: {0} , sourceversion: {1}, needUpdate={2}",
                                                        currentVersion,
                                                        sourceVersion,
                                                        needUpdate));
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("IsUpdateNeeded(), uwpDir = " + uwpDir + ":::::ex: " + ex.Message);
            }

            OMENEventSource.Log.Error(String.Format("IsUpdateNeeded(), return value: {0}", needUpdate));
            return needUpdate;
        }

        [ExcludeFromCodeCoverage]
        private static void Cleanup()
        {
            OMENEventSource.Log.Info("Cleanup()");

            // On a pool thread, stops and deletes the temporary scheduled task, waits 500 ms, then
            // deletes the two temporary install folders.
            Task.Run(() =>
            {
                _iAppInstallUtilities.TaskSchedulerStopTemp();
                _iAppInstallUtilities.TaskSchedulerDeleteTemp();

                Thread.Sleep(500);

                _iAppInstallUtilities.DeleteFolder(_iAppInstallUtilities.InstallDirTemp);
                _iAppInstallUtilities.DeleteFolder(_iAppInstallUtilities.InstallDirTempWin32);

                //cleanup old version folders
                DirectoryInfo dirHP = new DirectoryInfo(Path.Combine(_iAppInstallUtilities.PathProgramFiles, "IXVEVO"));
                if (dirHP.Exists == true)
                {
                    foreach (var dirChild in dirHP.GetDirectories())
                    {
                        if (dirChild.Name.Contains(_iAppInstallUtilities.ProcessName) && !dirChild.Name.Equals(_iAppInstallUtilities.ProcessName))
                        {
                            OMENEventSource.Log.Info("Cleanup() Find old version " + dirChild.Name);
                            _iAppInstallUtilities.DeleteFolder(dirChild.FullName);
                        }
                    }
                }
            });
        }

        [ExcludeFromCodeCoverage]
        private static void DoInit()
        {
            OMENEventSource.Log.Info("DoInit()");
            // Kills running copies first, then stops the task and copies the Win32 temp files into
            // the install folder, and only then creates, runs and registers the task.
            PrepareInit();

            _iAppInstallUtilities.TaskSchedulerStop();

            _iAppInstallUtilities.DirectoryCopy(_iAppInstallUtilities.InstallDirTempWin32, _iAppInstallUtilities.InstallDir);

            _iAppInstallUtilities.TaskSchedulerCreate();
            _iAppInstallUtilities.TaskSchedulerRun();
            _iAppInstallUtilities.TaskSchedulerCreateCustomEvent();
        }

        private static void DoAdminInit()
        {
            OMENEventSource.Log.Info("DoAdminInit()");
            // Runs the same steps in the same order as DoInit.
            PrepareInit();

            _iAppInstallUtilities.TaskSchedulerStop();

            _iAppInstallUtilities.DirectoryCopy(_iAppInstallUtilities.InstallDirTempWin32, _iAppInstallUtilities.InstallDir);

            _iAppInstallUtilities.TaskSchedulerCreate();
            _iAppInstallUtilities.TaskSchedulerRun();
            _iAppInstallUtilities.TaskSchedulerCreateCustomEvent();
        }

        [ExcludeFromCodeCoverage]
        private static void PrepareInit()
        {
            OMENEventSource.Log.Info("PrepareInit()");
            try
            {
                int selfPID = Process.GetCurrentProcess().Id;
                // Kills every other process with the helper's name and waits for each one; an
                // exception ends this loop, but the overlay loop below sits in its own try and
                // still runs.
                foreach (var process in Process.GetProcessesByName(_iAppInstallUtilities.ProcessName))
                {
                    if (process.Id != selfPID)
                    {
                        process.Kill();
                        process.WaitForExit();
                        process.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info("PrepareInit(), kill " + _iAppInstallUtilities.ProcessName + ", " + ex.Message);
            }

            try
            {
                foreach (var process in Process.GetProcessesByName(OVERLAY_APP_NAME))
                {
                    process.Kill();
                    process.WaitForExit();
                    process.Dispose();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info("PrepareInit(), kill OMENOverlay, " + ex.Message);
            }
        }

        [ExcludeFromCodeCoverage]
        private static void DoUpdate()
        {
            OMENEventSource.Log.Info("DoUpdate()" + _iAppInstallUtilities.InstallDir);

            if (DeviceModel.IsHP
                 && IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc.Utilities.IsFusionInstalled())
            {
                return;
            }

            // Exits without changing anything unless the packaged helper carries a newer version.
            if (!IsUpdateNeeded())
            {
                return;
            }

            // Stops and recreates the scheduled task and its custom event before the files are
            // replaced; the task is run only after the copy.
            _iAppInstallUtilities.TaskSchedulerStop();
            _iAppInstallUtilities.TaskSchedulerCreate();
            _iAppInstallUtilities.TaskSchedulerCreateCustomEvent();

            _iAppInstallUtilities.DoUpdateItemsCheck();

            Thread.Sleep(300);

            // Unlike PrepareInit, this kill loop is not inside a try, so an exception here ends
            // DoUpdate; ProcessCommands logs it, and the process still exits.
            int selfPID = Process.GetCurrentProcess().Id;
            foreach (var process in Process.GetProcessesByName(_iAppInstallUtilities.ProcessName))
            {
                if (process.Id != selfPID)
                {
                    process.Kill();
                    process.WaitForExit();
                    process.Dispose();
                }
            }

            try
            {
                DirectoryInfo installDir = new DirectoryInfo(_iAppInstallUtilities.InstallDir);
                if (installDir.Exists == true)
                {
                    // Failure to delete the old install folder is only logged, and the copy below
                    // still proceeds over whatever remains.
                    installDir.Delete(true);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("DoUpdate() " + ex.ToString());
            }

            _iAppInstallUtilities.DirectoryCopy(_iAppInstallUtilities.InstallDirTemp, _iAppInstallUtilities.InstallDir);

            _iAppInstallUtilities.TaskSchedulerRun();
            InstallOmenInstallMonitor();
        }

        [ExcludeFromCodeCoverage]
        private static void PrepareUpdate()
        {
            OMENEventSource.Log.Info("PrepareUpdate()");
            // Asks the selector UI to terminate over its pipe, then kills the overlay processes on
            // a pool thread; neither step is awaited, so the caller continues at once.
            OverlayHelper.Program.TerminateOMENOverlay();

            Task.Run(() =>
            {
                foreach (var process in Process.GetProcessesByName(OVERLAY_APP_NAME))
                {
                    process.Kill();
                    process.WaitForExit();
                    process.Dispose();
                }
            });
        }

        [ExcludeFromCodeCoverage]
        private static void DoDeInit()
        {
            OMENEventSource.Log.Info("DoDeInit()");
            try
            {
                // Returns without changes while the app is still installed, so a -deinit run does
                // nothing unless the app has really been removed.
                if (_iAppInstallUtilities.IsAppInstalled())
                {
                    OMENEventSource.Log.Info("DoDeInit() OGH is still installed, return");
                    return;
                }

                _iAppInstallUtilities.TaskSchedulerStop();
                _iAppInstallUtilities.TaskSchedulerDelete();
                _iAppInstallUtilities.TaskSchedulerDeleteCustomEvent();

                // Fixed ten-second pause after the tasks are removed and before the install folder
                // is deleted.
                Thread.Sleep(10000);

                DirectoryInfo installDir = new DirectoryInfo(_iAppInstallUtilities.InstallDir);
                if (installDir.Exists == true)
                {
                    installDir.Delete(true);
                }

                // Removes the folder this copy runs from; when launched through the temporary
                // task, that folder is the temp copy made by PrepareDeInit.
                SelfDelete();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("DoDeInit() exception: " + ex.Message);
            }
        }

        [ExcludeFromCodeCoverage]
        private static void PrepareDeInit()
        {
            OMENEventSource.Log.Info("PrepareDeInit()");
            OverlayHelper.Program.TerminateOMENOverlay();

            Task.Run(() =>
            {
                foreach (var process in Process.GetProcessesByName(OVERLAY_APP_NAME))
                {
                    process.Kill();
                    process.WaitForExit();
                    process.Dispose();
                }
            });

            // Copies the running folder to the temporary location and schedules a temporary task
            // with -deinit, so removal runs from that copy while DoDeInit deletes the install
            // folder.
            string currentDir = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            _iAppInstallUtilities.DirectoryCopy(currentDir, _iAppInstallUtilities.InstallDirTemp);

            _iAppInstallUtilities.TaskSchedulerCreateTemp("-deinit");
            _iAppInstallUtilities.TaskSchedulerRunTemp();
        }

        [ExcludeFromCodeCoverage]
        private static void SelfDelete()
        {
            OMENEventSource.Log.Info("SelfDelete()");

            _iAppInstallUtilities.TaskSchedulerDeleteTemp();

            string currentDir = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            OMENEventSource.Log.Info("currentDir=" + currentDir);
            ProcessStartInfo procInfoCmd = new ProcessStartInfo();
            // choice with /D Y /T 3 waits three seconds and then picks Y with no input, after
            // which rmdir removes the folder tree quietly; the delay gives this process time to
            // exit before its folder is removed.
            procInfoCmd.Arguments = "/C choice /C Y /N /D Y /T 3 & rmdir /S /Q " + "\"" + currentDir + "\"";
            procInfoCmd.WindowStyle = ProcessWindowStyle.Hidden;
            procInfoCmd.CreateNoWindow = true;
            procInfoCmd.FileName = "cmd.exe";
            Process.Start(procInfoCmd);
        }

        [ExcludeFromCodeCoverage]
        private static void TerminateOMENOverlay()
        {
            // Command 999 with the text "Terminate"; if the selector UI server is absent, nothing
            // is sent.
            SendPipeToOverlaySelectorUI(999, "Terminate");
        }

        public static void StartTrace()
        {
            // Takes the first matching process; when none exists, the stored id stays at its
            // earlier value, 0 at startup.
            Process[] prosDWM = Process.GetProcessesByName("dwm");
            if (prosDWM.Length > 0)
            {
                _pid_DWM = prosDWM[0].Id;
            }

            Process[] prosApplicationFrameHost = Process.GetProcessesByName("ApplicationFrameHost");
            if (prosApplicationFrameHost.Length > 0)
            {
                _pid_ApplicationFrameHost = prosApplicationFrameHost[0].Id;
            }

            _pid_Overlay = System.Diagnostics.Process.GetCurrentProcess().Id;

            if (watch == null)
            {
                watch = new Stopwatch();
                watch.Start();
            }

            // A one-shot one-second timer that OnFpsOutputTimedEvent restarts at the end of each
            // tick, so ticks never overlap and the period is one second plus the tick's own work.
            _fpsOutputTimer = new System.Timers.Timer();
            _fpsOutputTimer.Interval = 1000;
            _fpsOutputTimer.Elapsed += new ElapsedEventHandler(OnFpsOutputTimedEvent);
            _fpsOutputTimer.AutoReset = false;

            StartFPSTimer(IsFPSNeeded());
        }

        private static void StartFPSTimer(bool start)
        {
            OMENEventSource.Log.Info(String.Format("Start FPS Timer(): {0}", start));
            // Stopping first means a start restarts the countdown rather than leaving a tick
            // pending.
            _fpsOutputTimer.Stop();

            if (start)
            {
                _fpsOutputTimer.Start();

                if (!bETWRunning)
                {
                    bETWRunning = true;
                    StartEtw();
                }
            }
            else
            {
                StopEtw();
                bETWRunning = false;
            }
        }

        [ExcludeFromCodeCoverage]
        private static unsafe void OnFpsOutputTimedEvent(Object source, ElapsedEventArgs e)
        {
            // When no consumer wants FPS, the tick skips everything, including the restart, so the
            // chain of ticks ends until StartFPSTimer starts it again.
            if (IsFPSNeeded())
            {
                lock (sync)
                {
                    double currFPS = 0;
                    uint pidFG = 0;
                    bool bSearch = false;
                    uint pid = 0;
                    List<FPS_DATA_STRU> listD3D9 = new List<FPS_DATA_STRU>();
                    List<FPS_DATA_STRU> listWin32 = new List<FPS_DATA_STRU>();

                    FPS_DATA_STRU* items;
                    int itemsCount;



                    // The records are copied into managed lists inside the using block, because
                    // items points into native memory that is freed when the handle is disposed.
                    using (GenerateItemsWrapper(out items, out itemsCount))
                    {
                        for (int j = 0; j < itemsCount; j++)
                        {
                            // Records with runtime 2 go to listWin32; every other runtime value,
                            // including 1, goes to listD3D9, which is the only list searched
                            // below.
                            if (items[j]._runtime == 2)
                            {
                                listWin32.Add(items[j]);
                            }
                            else
                            {
                                listD3D9.Add(items[j]);
                            }
                        }
                    }

                    try
                    {
                        IntPtr hWindow = GetForegroundWindow();
                        // pidFG stays 0 when there is no foreground window.
                        GetWindowThreadProcessId(hWindow, out pidFG);
                        if (hWindow != IntPtr.Zero)
                        {
                            CloseHandle(hWindow);
                        }
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error("Exception 1: " + ex.Message + " , " + ex.StackTrace);
                    }

                    // When the foreground belongs to this process or the window manager, no search
                    // runs and the consumers receive 0.
                    if (((uint)pidFG != (uint)_pid_Overlay) &&
                        ((uint)pidFG != (uint)_pid_DWM))
                    {
                        try
                        {
                            // FirstOrDefault returns a zeroed struct when nothing matches, so the
                            // id comparison decides whether there was a hit; with records for 1000
                            // and 4200 and foreground 4200, the rate of 4200 is used.
                            var found = listD3D9.FirstOrDefault(c => c._id == pidFG);
                            if (found._id == pidFG)
                            {
                                bSearch = true;
                                currFPS = found._fps;
                                pid = found._id;
                            }
                        }
                        catch (Exception ex)
                        {
                            OMENEventSource.Log.Error("Exception 2: " + ex.Message + " , " + ex.StackTrace);
                        }

                        // When the foreground is the frame host and nothing matched directly,
                        // every record is checked for an svchost parent; the loop has no break, so
                        // the last such record wins.
                        if (((uint)_pid_ApplicationFrameHost == (uint)pidFG)
                            && (bSearch == false))
                        {
                            foreach (var item in listD3D9)
                            {
                                try
                                {
                                    Process p;
                                    if (!_parentTable.TryGetValue(item._id, out p))
                                    {
                                        p = Program.ParentProcessUtilities.GetParentProcess((int)item._id);
                                        _parentTable.Add(item._id, p);
                                    }

                                    if (p.ProcessName.Equals("svchost"))
                                    {
                                        currFPS = item._fps;
                                        bSearch = true;
                                        pid = item._id;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    OMENEventSource.Log.Error("Exception 3: " + ex.Message + " , " + ex.StackTrace);
                                }
                            }
                        }

                        // When nothing matched and the foreground is not the frame host, the code
                        // checks whether the foreground is the first process with the first
                        // hard-coded name, and if so takes the rate from the record of the first
                        // process with the second name.
                        if ((bSearch == false)
                            && ((uint)_pid_ApplicationFrameHost != (uint)pidFG))
                        {
                            //Check Tencent Yuan Bao 
                            int processYBId = 0;
                            Process[] prosYYB = Process.GetProcessesByName("Androws"); //Tencent Yuan Bao game process name
                            if (prosYYB.Length > 0)
                            {
                                processYBId = prosYYB[0].Id;
                            }

                            if ((uint)processYBId == (uint)pidFG)
                            {
                                Process[] prosYYB_Engine = Process.GetProcessesByName("ABoxHeadless");  //Tencent Yuan Bao game seprate process name
                                if (prosYYB_Engine.Length > 0)
                                {
                                    var found = listD3D9.FirstOrDefault(c => (uint)c._id == prosYYB_Engine[0].Id);
                                    if ((uint)found._id == prosYYB_Engine[0].Id)
                                    {
                                        currFPS = found._fps;
                                        bSearch = true;
                                        pid = found._id;
                                    }
                                }

                            }
                        }
                    }

                    // The sends run on a pool thread so the lock is not held while sending; rates
                    // are rounded up, so 59.2 is sent as "60", and game statistics gets "60,4200",
                    // where the id is 0 when nothing matched.
                    Task.Run(() =>
                    {
                        if (bSystemVitals_FPS == true) //System Vitals will ask
                        {
                            SendPipeToSystemVitalsUI(1, ((int)Math.Ceiling(currFPS)).ToString());
                        }

                        if (bGameStatics_FPS == true) //Game Statics will ask
                        {
                            SendPipeToGameStatic(1, string.Format("{0},{1}", (int)Math.Ceiling(currFPS), pid));
                        }

                        if (bSystemVitalsCompact_FPS == true) //System Vitals will ask
                        {
                            SendPipeToSystemVitalsCompact(1, ((int)Math.Ceiling(currFPS)).ToString());
                        }
                    });

                    // Restarted only after the sample has been taken, which keeps ticks from
                    // overlapping.
                    _fpsOutputTimer.Start();
                }
            }
        }

        private static bool IsFPSNeeded()
        {
            // FPS is needed only while the loop is running and at least one consumer flag is set.
            return (bProcessRunning && (bSystemVitals_FPS || bGameStatics_FPS || bSystemVitalsCompact_FPS));
        }

    }
}
