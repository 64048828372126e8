/*
 * A Windows launcher for a keyboard remapper runs in one of two modes. With one of the switches
 * -init, -update or -deinit it performs that install step and exits. Otherwise it becomes the
 * single resident instance: it listens on a per-session named pipe, writes the remap data it
 * receives to JSON files, and starts, restarts or stops the separate remapper process. A one-shot
 * ten-second timer, re-armed after each check, looks for a newer launcher in the package folder or
 * for removal of the app. In either case it stages files into a temp folder, schedules a temporary
 * task with -update or -deinit, and ends the message loop. All state is static, and the install
 * helper must be created first in Main, because every other method uses it.
 */
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.Logger;
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using IXVEVO.Omen.Logger;
using System.Timers;

namespace IXVEVO.Omen.KeyboardRemap
{
    public class Program
    {
        /// <summary>
        /// Folder created beside the executable's own folder, not inside it, so it sits outside the
        /// directory that updates rename and replace.
        /// </summary>
        const string DATA_CACHE_FOLDER = "KBREMAP";
        const string CACHE_DATA_NAME = "cachedata.json";
        const string CURRENT_DATA_NAME = "current.json";
        const string REMAPPER_APP_NAME = "OMENKeyboardRemapper";
        const string _launcherName = "OMENKeyboardRemapLauncher";
        /// <summary>
        /// Created in InitUpdateStuff as Main's first step; every command, timer check and cleanup
        /// dereferences it.
        /// </summary>
        static IAppInstallUtilities _iAppInstallUtilities = null;
        static void InitUpdateStuff()
        {
            _iAppInstallUtilities = KeyboardRemapAppInstallUtilities.Create();
        }
        /// <summary>
        /// Returns true only when there is exactly one argument and it is a known switch, which
        /// tells Main to exit. Any other single argument or argument count falls through to normal
        /// launch. An exception from a handler is logged and swallowed, and handled stays true, so
        /// Main still exits.
        /// </summary>
        [ExcludeFromCodeCoverage]
        static bool ProcessCommands(string[] args)
        {
            bool handled = false;
            try
            {
                if (args.Length == 1)
                {
                    handled = true;
                    OMENEventSource.Log.Info(@"args[0] = " + args[0]);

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
                        default:
                            handled = false;
                            break;
                    }
                }
                else
                {
                    OMENEventSource.Log.Info("No args, normal launch");
                }
             }
            catch (System.Exception ex)
            {
                OMENEventSource.Log.Error(String.Format("processCommands exception: {0}", ex));
            }

            return handled;
        }

        /// <summary>
        /// Runs via the temporary task that PrepareUpdate creates. It re-registers the main task,
        /// kills other launcher instances and the remapper, and renames the old install folder with
        /// a timestamp suffix. It then copies the staged InstallDirTemp into a fresh InstallDir and
        /// starts the main task.
        /// </summary>
        [ExcludeFromCodeCoverage]
        static void DoUpdate()
        {
            OMENEventSource.Log.Info("DoUpdate()" + _iAppInstallUtilities.InstallDir);

            _iAppInstallUtilities.TaskSchedulerStop();
            _iAppInstallUtilities.TaskSchedulerCreate();

             _iAppInstallUtilities.DoUpdateItemsCheck();

            // Short pause between the scheduler calls and killing the running processes.
            Thread.Sleep(300);

            try
            {
                int iCurrentThreadId = Process.GetCurrentProcess().Id;
                foreach (Process procs in Process.GetProcessesByName(_iAppInstallUtilities.ProcessName))
                {
                    // Skips its own process, since this updater can carry the same process name as
                    // the instances it kills.
                    if (procs.Id != iCurrentThreadId)
                    {
                        procs.Kill();
                        procs.WaitForExit();
                        procs.Dispose();
                    }
                }

                foreach (Process procs in Process.GetProcessesByName(REMAPPER_APP_NAME))
                {
                    procs.Kill();
                    procs.WaitForExit();
                    procs.Dispose();
                }

                // backup the current and the new version folder
                var di = new DirectoryInfo(_iAppInstallUtilities.InstallDir);
                // Moving the old folder aside lets the copy below fill an empty InstallDir. The
                // renamed folder keeps the old name as a prefix, for example name +
                // "yyyy-MM-dd-hh-mm-ss".
                if (di.Exists)
                    di.MoveTo(Path.Combine(di.Parent.FullName, di.Name + DateTime.Now.ToString(DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss"))));
            }
            catch (System.Exception ex)
            {
                OMENEventSource.Log.Error("DoUpdate() " + ex.ToString());
            }
            // Outside the try, so it runs even if killing or renaming failed. An exception here
            // reaches ProcessCommands' catch and skips TaskSchedulerRun.
            _iAppInstallUtilities.DirectoryCopy(_iAppInstallUtilities.InstallDirTemp, _iAppInstallUtilities.InstallDir);

            _iAppInstallUtilities.TaskSchedulerRun();
        }

        /// <summary>
        /// Called on the timer thread when CheckForUpdate finds a newer package. It copies the
        /// files named in the package's MigrateList into InstallDirTemp, then registers and runs
        /// the temporary task with -update, so a separate process does the replacement after this
        /// one exits. If the package folder is missing it returns early, but the caller still
        /// reports an update.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static void PrepareUpdate()
        {
            OMENEventSource.Log.Info("PrepareUpdate()");
            string sourcePath = _iAppInstallUtilities.GetUwpInstalledFolder();
            if(!Directory.Exists(sourcePath))
            {
                OMENEventSource.Log.Error("PrepareUpdate folder not exist, method 1 FAIL : " + sourcePath);
                return;
            }

            string fileList = Path.Combine(sourcePath, _iAppInstallUtilities.BinaryFolder, _iAppInstallUtilities.MigrateList);
            _iAppInstallUtilities.FileListCopyFromUWPPackage(fileList, _iAppInstallUtilities.InstallDirTemp, sourcePath);

            _iAppInstallUtilities.TaskSchedulerCreateTemp("-update");
            _iAppInstallUtilities.TaskSchedulerRunTemp();
        }

        /// <summary>
        /// Stops the main task before copying InstallDirTempWin32 over InstallDir, then recreates
        /// and starts the task, and finally ensures the install monitor helper.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static void DoInit()
        {
            OMENEventSource.Log.Info("DoInit()");
            _iAppInstallUtilities.TaskSchedulerStop();
            _iAppInstallUtilities.DirectoryCopy(_iAppInstallUtilities.InstallDirTempWin32, _iAppInstallUtilities.InstallDir);
            _iAppInstallUtilities.TaskSchedulerCreate();

            _iAppInstallUtilities.TaskSchedulerRun();
            InstallOmenInstallMonitor();
        }

        [ExcludeFromCodeCoverage]
        static void InstallOmenInstallMonitor()
        {
            Log($"InstallOmenInstallMonitor (KBRemap)");
            IAppInstallUtilities omenInstallMonitorHelper = OmenInstallMonitorAppInstallUtilities.Create();
            // The helper is launched, without its installer form, only when it is not already in
            // Program Files.
            if (!omenInstallMonitorHelper.IsHelperInProgramFiles())
            {
                omenInstallMonitorHelper.LaunchHelper(runInstallerForm: false);
            }
        }

        /// <summary>
        /// Order matters: the remapper is killed and the main task stopped and deleted, then a
        /// ten-second wait precedes deleting InstallDir, the KBREMAP cache folder beside it, and
        /// this process's own folder. Any exception aborts the remaining steps.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static void DoDeInit()
        {
            OMENEventSource.Log.Info("DoDeInit()");

            try
            {
                StopProgram();
                _iAppInstallUtilities.TaskSchedulerStop();
                _iAppInstallUtilities.TaskSchedulerDelete();
                Thread.Sleep(10000);

                var di = new DirectoryInfo(_iAppInstallUtilities.InstallDir);
                if (di.Exists)
                    di.Delete(true);

                // Derived from InstallDir's parent even when InstallDir itself did not exist.
                var diData = new DirectoryInfo(Path.Combine(di.Parent.FullName, DATA_CACHE_FOLDER));
                if (diData.Exists)
                    diData.Delete(true);

                SelfDelete();
            }
            catch (System.Exception ex)
            {
                OMENEventSource.Log.Error("DoDeInit() exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Copies the running executable's folder into InstallDirTemp, then registers and runs the
        /// temporary task with -deinit. The caller then exits the message loop.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static void PrepareDeInit()
        {
            OMENEventSource.Log.Info("PrepareDeInit()");
            string currentDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);

            _iAppInstallUtilities.DirectoryCopy(currentDir, _iAppInstallUtilities.InstallDirTemp);

            _iAppInstallUtilities.TaskSchedulerCreateTemp("-deinit");
            _iAppInstallUtilities.TaskSchedulerRunTemp();
        }

        /// <summary>
        /// Removes the temporary task, then starts a hidden cmd. It uses choice with default Y and
        /// a 3-second timeout as a delay, then recursively removes the running executable's folder.
        /// The delay lets this process exit first, so its files are no longer in use when rmdir
        /// runs.
        /// </summary>
        [ExcludeFromCodeCoverage]
        static void SelfDelete()
        {
            OMENEventSource.Log.Info("SelfDelete()");
            _iAppInstallUtilities.TaskSchedulerDeleteTemp();

            string currentDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            OMENEventSource.Log.Info("currentDir=" + currentDir);
            Process.Start(new ProcessStartInfo()
            {
                Arguments = "/C choice /C Y /N /D Y /T 3 & rmdir /S /Q \"" + currentDir + "\"",
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true,
                FileName = "cmd.exe"
            });
        }

        /// <summary>
        /// Runs on a background task so Main goes on to start the timer and pipe without waiting.
        /// It removes the temporary task and both temp folders left by earlier updates or inits,
        /// then deletes leftover version folders.
        /// </summary>
        [ExcludeFromCodeCoverage]
        static void Cleanup()
        {
            OMENEventSource.Log.Info("Cleanup()");

            Task.Run(() =>
            {
                _iAppInstallUtilities.TaskSchedulerStopTemp();
                _iAppInstallUtilities.TaskSchedulerDeleteTemp();
                Thread.Sleep(500);
                _iAppInstallUtilities.DeleteFolder(_iAppInstallUtilities.InstallDirTemp);
                _iAppInstallUtilities.DeleteFolder(_iAppInstallUtilities.InstallDirTempWin32);

                // delete old version folders if any
                var diProgramFile = new DirectoryInfo(Path.Combine(_iAppInstallUtilities.PathProgramFiles, "IXVEVO"));
                if (diProgramFile.Exists)
                {
                    var dirLevels = diProgramFile.GetDirectories();
                    foreach (var level in dirLevels)
                    {
                        // Keeps the folder named exactly ProcessName and deletes any other folder
                        // whose name contains it anywhere. With ProcessName "P", "P" is kept while
                        // "Pyyyy-MM-dd-hh-mm-ss" and "XPY" are deleted.
                        if (level.Name.Contains(_iAppInstallUtilities.ProcessName))
                        {
                            if (!level.Name.Equals(_iAppInstallUtilities.ProcessName))
                            {
                                OMENEventSource.Log.Info("Cleanup() Find old version " + level.Name);
                                _iAppInstallUtilities.DeleteFolder(level.FullName);
                            }
                        }
                    }
                }
                OMENEventSource.Log.Info("Cleanup() done");
            });
        }

        /// <summary>
        /// Commands are handled before the mutex check, so install steps run even while a resident
        /// instance holds the mutex. The mutex check comes before Cleanup and the pipe, so a second
        /// instance neither deletes temp folders nor opens a duplicate pipe. _returnCode is never
        /// assigned elsewhere in this class, so every exit returns 0.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            InitUpdateStuff();
            InitLogStuff(args);

            if (ProcessCommands(args))
            {
                Log(string.Format("----- program exits, returnCode = {0}", _returnCode));
                return _returnCode;
            }

            if (IsAnotherInstanceRunning(_launcherName))
            {
                Log("----- program exits");
                return _returnCode;
            }

            Cleanup();

            CreateTimer();

            InitialPipe();

            // Restores data cached in an earlier session into current.json and starts the remapper
            // with it.
            if (DetectCacheDataExist())
            {
                Log("APP launch, DetectCacheDataExist = true, do launch program");
                RunProgram();
            }

            // Message loop with no form. It returns when OnTimedEvent calls Application.Exit.
            Application.Run();

            Log("----- program exits");
            return _returnCode;
        }

        /// <summary>
        /// Requests initial ownership of a named mutex and returns true when another process had
        /// already created it. The mutex is kept in a static field for the process lifetime.
        /// </summary>
        [ExcludeFromCodeCoverage]
        static bool IsAnotherInstanceRunning(string appName)
        {
            bool createdNew;
            _mutex = new Mutex(true, appName, out createdNew);
            return !createdNew;
        }

        [ExcludeFromCodeCoverage]
        static void CreateTimer()
        {
            OMENEventSource.Log.Info("CreateTimer()");

            // Create a timer with a ten-second interval.
            System.Timers.Timer timer = new System.Timers.Timer()
            {
                Interval = 10000
            };
            // Hook up the Elapsed event for the timer. 
            timer.Elapsed += OnTimedEvent;
            // Fires once; OnTimedEvent re-arms it only when neither check triggered, so checks
            // never overlap and stop after the first update or uninstall.
            timer.AutoReset = false;
            timer.Enabled = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread. Because of the &amp;&amp; short-circuit, the uninstall
        /// check runs only when no update was found. Exit ends Application.Run in Main.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            System.Timers.Timer timer = source as System.Timers.Timer;

            if(!CheckForUpdate() 
                && !CheckForUnInstall())
            {
                timer.Start();
            }
            else
            {
                System.Windows.Forms.Application.Exit();
            }
        }

        [ExcludeFromCodeCoverage]
        private static bool CheckForUnInstall()
        {
            // Starts as true, so an exception counts as still installed and the timer keeps
            // polling.
            bool installed = true;
            try
            {
                installed = _iAppInstallUtilities.IsAppInstalled();
                if (!installed)
                {
                    PrepareDeInit();
                }
            }
            catch (System.Exception ex)
            {
                OMENEventSource.Log.Error("CheckForUnInstall(), ex: " + ex.Message);
            }

            return !installed;
        }

        /// <summary>
        /// Compares the ProductVersion of the package's
        /// OmenCommandCenterApp\OMENKeyboardRemapLauncher.exe with this process's. For example,
        /// running 1.2.0 against a package 1.3.0 gives CompareTo &lt; 0, so an update is staged;
        /// equal or older package versions give false. A missing file or an unparsable version
        /// string throws, is logged, and returns false.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static bool CheckForUpdate()
        {
            bool update = false;
            string uwpDir = string.Empty;
            try
            {
                uwpDir = _iAppInstallUtilities.GetUwpInstalledFolder(false);
                string uwpFileName = Path.Combine(uwpDir, "OmenCommandCenterApp") + @"\OMENKeyboardRemapLauncher.exe";
                Version liveAppVersion = new Version(FileVersionInfo.GetVersionInfo(uwpFileName).ProductVersion);
                Version appVersion = new Version(Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion);
                update = appVersion.CompareTo(liveAppVersion) < 0;
                if (update)
                {
                    PrepareUpdate();
                }
            }
            catch (System.Exception ex)
            {
                OMENEventSource.Log.Error("CheckForUpdate(), uwpDir = " + uwpDir + ":::::ex: " + ex.Message);
            }

            return update;
        }

        /// <summary>
        /// Names the log file after the switch: "KeyboardRemap-update_.log" for -update, otherwise
        /// "KeyboardRemap_.log", under LocalApplicationData. The finally block also runs after the
        /// catch's return, so the start line is written even if tracing failed.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static void InitLogStuff(string[] args)
        {
            string version = "default version";
            try
            {
                version = Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion;
                string logFileName = "KeyboardRemap";
                if (args.Length == 1)
                {
                    if (args[0].Equals("-update") || args[0].Equals("-deinit") || args[0].Equals("-init"))
                    {
                        logFileName += args[0];
                    }
                }
                logFileName += "_.log";

                string systemLogDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                OMENLogConfig.Instance.StartTracing(OMENTrace.Log, systemLogDirectory, "OGH", logFileName, 30, false, false);
                OMENEventSource.Log.Info("keyboardRemap log start, app version: " + version);
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                OMENEventSource.Log.Info("----- log start, version: " + version);
            }
        }

        static void Log(string log)
        {
            OMENEventSource.Log.Info(log);
        }

        /// <summary>
        /// Holds the single-instance mutex for the process lifetime.
        /// </summary>
        private static Mutex _mutex = null;
        private static int _returnCode = 0;

        #region PIPE

        private static PipeServer _pipeServer = null;
        /// <summary>
        /// Stays -1 until RunProgram finds a running remapper; it is only logged.
        /// </summary>
        private static int _remappeID = -1;
        public static void InitialPipe()
        {
            Program.Log("InitialPipe");

            // The session id in the name gives each Windows session its own listener; ReceiveMsg
            // handles each message.
            _pipeServer = new PipeServerV3("IXVEVO.Omen.Background.KeyboardRemapHelper" + Process.GetCurrentProcess().SessionId.ToString(), ReceiveMsg, false, null, 3);

            _pipeServer.StartServer();

            Program.Log("InitialPipe start with string IXVEVO.Omen.Background.KeyboardRemapHelper" + Process.GetCurrentProcess().SessionId.ToString());
        }

        /// <summary>
        /// Every non-empty payload is also saved to the shared cache file, so a later launch can
        /// restore it. FuncType 0 and 3 write current.json and restart the remapper only if it was
        /// running; 1 writes current.json and starts it; 2 stops it; other values only cache.
        /// </summary>
        static void ReceiveMsg(object obj)
        {
            Program.Log("ReceiveMsg");
            try
            {
                // A payload of another type throws here and is logged by the catch below.
                var revMsg = (PerseusRevMsg)obj;
                if (revMsg == null)
                {
                    return;
                }
                string cachedata = revMsg.SendParameter?.ToString();
                if (!string.IsNullOrEmpty(cachedata))
                    CacheTheData(cachedata, GetCacheFolder());
                else
                    Program.Log("CacheTheData data is null or empty");

                if (revMsg.FuncType == 0)
                {
                    CacheTheData(cachedata, GetCurrentDataPath());
                    RestartProgramIfIsRunning();
                }
                else if (revMsg.FuncType == 1)
                {
                    CacheTheData(cachedata, GetCurrentDataPath());
                    RunProgram();
                }
                else if (revMsg.FuncType == 2)
                {
                    StopProgram();
                }
                else if (revMsg.FuncType == 3)
                {
                    Program.Log("Receive [FuncType == 4] profile change");
                    CacheTheData(cachedata, GetCurrentDataPath());
                    RestartProgramIfIsRunning();
                }
            }
            catch (System.Exception ex)
            {
                Program.Log("receive msg " + ex.ToString());
            }
        }

        private static string GetCurrentDataPath()
        {
            var currentDir = new DirectoryInfo(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));

            return Path.Combine(currentDir.FullName, CURRENT_DATA_NAME);
        }

        /// <summary>
        /// Returns a file path, not a folder: for an executable in ...\A\B it yields
        /// ...\A\KBREMAP\cachedata.json.
        /// </summary>
        private static string GetCacheFolder()
        {
            var currentDir = new DirectoryInfo(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));

            return Path.Combine(Path.Combine(currentDir.Parent.FullName, DATA_CACHE_FOLDER), CACHE_DATA_NAME);
        }

        /// <summary>
        /// The DirectoryInfo is built from a file path only to get its parent, which is created
        /// before writing. Returns false on any failure, and callers ignore the result.
        /// </summary>
        private static bool CacheTheData(string data, string path)
        {
            Program.Log("CacheTheData " + path);
            bool ret = true;
            try
            {
                var diData = new DirectoryInfo(path);
                Directory.CreateDirectory(diData.Parent.FullName);
                File.WriteAllText(path, data);
            }
            catch (System.Exception ex)
            {
                Program.Log(ex.ToString());
                ret = false;
            }

            return ret;
        }

        private static bool DetectCacheDataExist()
        {
            bool ret = false;
            var currentDir = new DirectoryInfo(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));

            var cacheFile = GetCacheFolder();

            // The cache is copied over current.json, overwriting it, and kept in place for later
            // launches.
            if (File.Exists(cacheFile))
            {
                ret = true;

                var targetFile = Path.Combine(currentDir.FullName, CURRENT_DATA_NAME);
                File.Copy(cacheFile, targetFile, true);
                Log("Cache file exist " + cacheFile);
                Log("Move file to " + targetFile);
            }
            else
            {
                Log("Cache file NOT exist " + cacheFile);
            }

            return ret;
        }

        /// <summary>
        /// Requires current.json beside the executable and kills any running remapper first. The
        /// launch itself happens on a background task, so the pipe callback returns at once.
        /// </summary>
        private static void RunProgram()
        {
            var currentDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            var currentDirInfo = new DirectoryInfo(currentDir);

            var dataFile = Path.Combine(currentDir, CURRENT_DATA_NAME);
            var remapperFullName = Path.Combine(currentDir, REMAPPER_APP_NAME);

            try
            {
                if (!File.Exists(dataFile))
                {
                    Log("start process fail because json data not exist  " + dataFile);
                    return;
                }

                StopProgram();

                FileInfo fileInfo = new FileInfo(dataFile);

                int delay = 0;
                string delayFilePath = Path.Combine(currentDir, "delay.txt");
                if (File.Exists(delayFilePath))
                {
                    // A missing or non-numeric delay.txt leaves the delay at 0 milliseconds.
                    int.TryParse(File.ReadAllText(delayFilePath), out delay);
                }

                var dt = DateTime.Now;
                var compareResult = dt.CompareTo(fileInfo.LastWriteTime.AddMilliseconds((double)delay));
                Task.Run(async () =>
                {
                    int retryCount = 0;
                    bool isReady = true;
                    // Waits until the data file's last write time plus the delay has passed,
                    // polling every 50 ms. After the sixth poll it gives up, about 300 ms in. For
                    // example, with delay 1000 and a file written just now, all six polls fail and
                    // the launch is abandoned.
                    while (DateTime.Now.CompareTo(fileInfo.LastWriteTime.AddMilliseconds((double)delay)) <= 0)
                    {
                        retryCount++;
                        Log(string.Format("file not ready {0} retry {1}", fileInfo.LastWriteTime.ToString("hh:mm:ss.ffff"), retryCount));

                        await Task.Delay(50);
                        if (retryCount > 5)
                        {
                            isReady = false;
                            break;
                        }
                    }

                    if(!isReady)
                    {
                        Log("file not ready, launch app FAIL");
                        return;
                    }

                    Process.Start(new ProcessStartInfo(remapperFullName)
                    {
                        WorkingDirectory = currentDir
                    });

                    // Records the first process found with the remapper's name.
                    var processes = Process.GetProcessesByName(REMAPPER_APP_NAME);
                    if (processes.Length > 0)
                        _remappeID = processes[0].Id;

                    Log(string.Format("process start done {0}", _remappeID));
                });
            }
            catch (System.Exception ex)
            {
                Log("process start " + ex.ToString());
            }
        }

        /// <summary>
        /// Starts the remapper again only if one was running. Otherwise the new data just waits in
        /// current.json for the next start.
        /// </summary>
        private static void RestartProgramIfIsRunning()
        {
            if (StopProgram())
            {
                RunProgram();
            }
        }

        /// <summary>
        /// Kills every process with the remapper's name without waiting for it to exit. Returns
        /// true if at least one was found, even if a Kill threw.
        /// </summary>
        private static bool StopProgram()
        {
            bool hasKilled = false;
            try
            {
                var procs = Process.GetProcessesByName(REMAPPER_APP_NAME);

                foreach (var remapper in procs)
                {
                    hasKilled = true;
                    Log(string.Format("process stop {0}", remapper.Id));
                    remapper.Kill();
                }
            }
            catch (System.Exception ex)
            {
                Log("process stop " + ex.ToString());
            }

            return hasKilled;
        }

        #endregion
    }
}
