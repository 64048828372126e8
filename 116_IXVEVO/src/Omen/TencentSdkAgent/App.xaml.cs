/*
 * Starts the agent process. It reads settings from launchArgs.json in the exe directory, or uses
 * defaults and debug mode when that file is missing, then sets up logging and publishes the
 * settings on the shared Utilities class. A named mutex keeps a second copy from running. Two
 * endless background loops follow: one ends this process once the background host is gone, and the
 * other creates the IPC server and suspends or recovers downloads according to whether the
 * command-center process is running. Every unhandled, dispatcher or unobserved task exception is
 * logged and ends the process.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.GameStore.Common;
using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Serializer = IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc.Serializer;
using Utilities = IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc.Utilities;
using IXVEVO.Omen.Features.Services.GameStore.TencentSdkAgent;

namespace IXVEVO.Omen.TencentSdkAgent
{
    public partial class App
    {
        /// <summary>
        /// Static so the mutex stays referenced, and therefore owned, for the whole life of the
        /// process.
        /// </summary>
        private static Mutex    _instanceMutex;

        /// <summary>
        /// Assigned inside the background task in StartIPCServer, so it stays null until that task
        /// has run.
        /// </summary>
        private IPCServer       _ipcServer;

        private const string    APP_FILE_FOLDER     = "HPOMEN";

        private const string    APP_LOG_FILE_NAME   = "TencentSdkAgent_.log";

        /// <summary>
        /// Set true only when launchArgs.json is missing; in that case the self-termination monitor
        /// never fires.
        /// </summary>
        private bool            _debugMode;     // Switch for Debug

        public App()
        {
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // init env vars
            string sdkagentLogFolderPath            = $"{Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)}\\Local";
            string launcherFolderPath               = Utilities.GetWin32PublisherCachePath();
            bool bGameStoreUpgradeEngineFeatureEnabled = false;
            string StoreAppPath                        = Utilities.GetExePath();
            // Despite its name, this holds the full path of the launchArgs.json file next to the
            // executable.
            string OmenFolderPath                   = Utilities.GetExePath() + @"\launchArgs.json";

            if (File.Exists(OmenFolderPath))
            {
                _debugMode                          = false;

                var args                            = Serializer.DeserializeFromFile<SdkAgentLaunchArgs>(OmenFolderPath);

                sdkagentLogFolderPath               = args.LogPath;
                launcherFolderPath                  = args.PublisherCacheFolder;
                // bool.Parse accepts only "True" or "False" (any case, surrounding whitespace
                // allowed); any other text throws before the exception handlers are hooked at the
                // end of OnStartup.
                bGameStoreUpgradeEngineFeatureEnabled = bool.Parse(args.GameStoreUpgradeEngineFeatureEnabled);
                StoreAppPath                        = args.TencentStoreExePath;

                // Logging starts only after the log path is known, so the launch-args branch reads
                // the file before anything can be logged.
                RunInitializeLogging(sdkagentLogFolderPath);
                this.LogInfo($"Read arguments from File {OmenFolderPath} is {sdkagentLogFolderPath}, {launcherFolderPath}, {bGameStoreUpgradeEngineFeatureEnabled}");
            }
            else
            {
                _debugMode                          = true;

                RunInitializeLogging(sdkagentLogFolderPath);
                this.LogInfo("e.Args is 0");
                this.LogInfo("Debug Mode is On.");
            }

            // These static settings are set before the mutex check and before either background
            // loop starts.
            Utilities.PublisherCacheFolder          = launcherFolderPath;
            Utilities.EnableGameStoreUpgradeEngineFeature = bGameStoreUpgradeEngineFeatureEnabled;

            this.LogInfo($"PublisherCacheFolder is {Utilities.PublisherCacheFolder}, EnableGameStoreUpgradeEngineFeature is {Utilities.EnableGameStoreUpgradeEngineFeature}");

            // The mutex is named after the entry assembly. With initiallyOwned true, only the
            // first process creates and owns it, and any later process gets CreatedNew false.
            _instanceMutex  = new Mutex(initiallyOwned: true, Assembly.GetEntryAssembly().GetName().Name, out bool CreatedNew);
            this.LogInfo($"GameStore TencentSdkAgent Process.OnStartup, createdNew={CreatedNew}");

            if (CreatedNew == false)
            {
                this.LogInfo("Only One Instance");
                // Exit ends the process immediately, so the return below is never reached in
                // practice.
                Environment.Exit(1);
                return;
            }

            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            this.LogInfo("Current Directory is " + Environment.CurrentDirectory);

            if (Utilities.IsAdministrator())
            {
                this.LogInfo("Current OmenTencentSdkAgent is running on the Admin mode");
            }

            // The self-termination monitor starts before the IPC server so the agent cannot
            // outlive its host even while the server is being created.
            MonitorTencentSdkAgentApp();

            StartIPCServer(StoreAppPath);

            // Hook the trapper expceptions to handle
            AppDomain.CurrentDomain.UnhandledException          += UnhandledExceptionTrapper;  // .Net exception
            Current.DispatcherUnhandledException                += Current_DispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException               += UnobservedTaskExceptionTrapper;
        }

        private void RunInitializeLogging(string logDirectoryPath)
        {
            // Logs go into an HPOMEN subfolder of the given directory.
            InitializeLoggingAsync(Path.Combine(logDirectoryPath, APP_FILE_FOLDER));

            // These handlers are added once per startup because OnStartup calls
            // RunInitializeLogging in exactly one branch.
            CoreUtilitiesLogger.LogInfoHandler          += (_, message) => this.LogInfo(message);
            CoreUtilitiesLogger.LogErrorHandler         += (_, message) => this.LogError(message);
        }

        private void InitializeLoggingAsync(string logDirectoryPath)
        {
            // CreateDirectory does nothing if the folder already exists, so restarts do not fail
            // here.
            Directory.CreateDirectory(logDirectoryPath);
            OMENLogConfig.Instance.StartTracing(OMENTrace.Log, logDirectoryPath, string.Empty, APP_LOG_FILE_NAME, 30d, false, false);

            string appVersion           = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            this.LogInfo("TencentSdkAgent Log Started - App Version: " + appVersion);
        }

        private void StartIPCServer(string tencentStoreExePath)
        {
            // The task is fire-and-forget and its loop never exits, so the IPC server lives until
            // the process is terminated.
            Task.Run(async () =>
            {
                _ipcServer              = new IPCServer(tencentStoreExePath);

                while (true)
                {
                    // One of the two calls runs on every 100 ms tick, not only when the state
                    // changes, so each callee must tolerate being called repeatedly.
                    if (!ProcessHelper.IsProcessRunning("IXVEVO.Omen.OmenCommandCenter"))
                    {
                        _ipcServer.StopAllDownloadInstall();
                    }
                    else
                    {
                        _ipcServer.RecoverAllDownloadInstall();
                    }
                    await Task.Delay(100);
                }
            });
        }

        private void MonitorTencentSdkAgentApp()
        {
            this.LogInfo($"{nameof(MonitorTencentSdkAgentApp)} Enter");

            // Discarding the task means that any exception inside the loop surfaces only through
            // UnobservedTaskException.
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    // The agent ends itself when the background process is not found, unless debug
                    // mode is on.
                    if (!ProcessHelper.IsProcessRunning("OmenCommandCenterBackground") && !_debugMode)
                    {
                        // Terminates by process name, which here is this agent's own process.
                        ProcessHelper.TerminateProcess("OmenTencentSdkAgent");
                    }
                    await Task.Delay(100);
                }
            });

            this.LogInfo($"{nameof(MonitorTencentSdkAgentApp)} Exit");
        }

        private void UnhandledExceptionTrapper(object sender, UnhandledExceptionEventArgs e)
        {
            Exception err               = e.ExceptionObject as Exception;

            this.LogError("UnhandledException: " + err.Message + "[" + err.StackTrace + "]");

            // Each of the three handlers logs the error and then ends the agent by process name,
            // never trying to recover.
            ProcessHelper.TerminateProcess("OmenTencentSdkAgent");
        }

        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            this.LogError("DispatcherUnhandledException: " + e.Exception.Message + "[" + e.Exception.StackTrace + "]");

            ProcessHelper.TerminateProcess("OmenTencentSdkAgent");
        }

        private void UnobservedTaskExceptionTrapper(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Marking the exception observed stops the runtime from escalating it, so the
            // termination below is the only outcome.
            e.SetObserved();

            this.LogError("UnobservedTaskException: " + e.Exception.Message + "[" + e.Exception.StackTrace + "]");

            ProcessHelper.TerminateProcess("OmenTencentSdkAgent");
        }
    }
}
