/*
 * Makes sure the system optimizer helper is installed and running, and does the work on a
 * background task. Launch first stages the install-monitor helper files if that helper is not in
 * Program Files. It then picks a route. If the optimizer helper is missing, it tries the Fusion
 * install on supported devices and polls for the result, falling back to the UAC install. If the
 * helper is installed but not running, it starts it through a Task Scheduler event. All optimizer
 * checks and actions go through one shared IAppInstallUtilities instance held in a static field.
 */
namespace IXVEVO.Omen.SystemOptimizer
{
    using System;
    using System.Threading.Tasks;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
    using IXVEVO.Omen.Core.Model.Device.Models;
    using IXVEVO.Omen.Features.Services.GameStore.Common;

    /// <summary>
    /// System Optimizer Launch Helper
    /// </summary>
    public static class SystemOptimizerLaunchHelper
    {
        /// <summary>
        /// Number of one-second polls after a Fusion install, so the wait lasts at most about 30
        /// seconds before the UAC fallback.
        /// </summary>
        private const int MAX_RETRY = 30;
        /// <summary>
        /// Shared by the status properties and every private step, so each check and action refers
        /// to the same optimizer helper.
        /// </summary>
        private static IAppInstallUtilities _optimizerAppInstallUtilities = OptimizerAppInstallUtilities.Create();

        /// <summary>
        /// Gets a value indicating whether System Optimizer is installed
        /// </summary>
        public static bool IsSystemOptimizerInstalled { get { return _optimizerAppInstallUtilities.IsHelperInProgramFiles(); } }

        /// <summary>
        /// Gets a value indicating whether it's IXVEVO machine with built-in Fusion install support
        /// </summary>
        public static bool IsFusionInstallAvailable
        {
            // Both conditions must hold, and because && short-circuits, the Fusion check is
            // skipped when the DeviceModel check is false.
            get { return DeviceModel.IsHP && IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc.Utilities.IsFusionInstalled(); }
        }

        /// <summary>
        /// Gets a value indicating whether HPSystemOptimizer is running
        /// </summary>
        public static bool IsSystemOptimizerRunning
        {
            get { return _optimizerAppInstallUtilities.IsHelperRunning(); }
        }

        /// <summary>
        /// Returns at once and the work runs on a thread-pool task, so callers get neither a result
        /// nor an exception from it.
        /// </summary>
        public static void Launch()
        {
            Task.Run(async () =>
            {
                IAppInstallUtilities _omenInstallMonitorAppInstallUtilities = OmenInstallMonitorAppInstallUtilities.Create();
                if (!_omenInstallMonitorAppInstallUtilities.IsHelperInProgramFiles())
                {
                    // Runs before the optimizer check below and regardless of its outcome.
                    _omenInstallMonitorAppInstallUtilities.CopyFilesFromUWPToTempWin32();
                }

                if (!IsSystemOptimizerInstalled)
                {
                    if (IsFusionInstallAvailable)
                    {
                        OMENEventSource.Log.Info($"[{nameof(SystemOptimizerLaunchHelper)}] Install by Fusion");
                        // The loop below polls for the installed state instead of relying on this
                        // call's return.
                        RunFusionInstall();

                        // The installed check runs before each delay, so the loop ends as soon as
                        // the helper appears. For example, if it is found on the fifth check,
                        // about four seconds have passed. If it is never found, there are 30
                        // delays of 1000 ms.
                        for (int retry = 0; !IsSystemOptimizerInstalled && retry < MAX_RETRY; retry++)
                        {
                            await Task.Delay(1000);
                        }

                        // Checked once more because the loop also ends when retries run out, and
                        // only then is the UAC route used.
                        if (!IsSystemOptimizerInstalled)
                        {
                            OMENEventSource.Log.Info($"[{nameof(SystemOptimizerLaunchHelper)}] Fusion install failed. Install with UAC");
                            InstallWithUAC();
                        }
                    }
                    else
                    {
                        OMENEventSource.Log.Info($"[{nameof(SystemOptimizerLaunchHelper)}] Install with UAC");
                        InstallWithUAC();
                    }
                }
                else
                {
                    OMENEventSource.Log.Info($"[{nameof(SystemOptimizerLaunchHelper)}] File found in ProgramFiles");
                    // An installed helper that is already running needs no action, so nothing
                    // further happens in that case.
                    if (!IsSystemOptimizerRunning)
                    {
                        OMENEventSource.Log.Info($"[{nameof(SystemOptimizerLaunchHelper)}] Launch by TaskScheduler");
                        LaunchSystemOptimizerFromTaskScheduler();
                    }
                }
            });
        }

        private static void RunFusionInstall()
        {
            OMENEventSource.Log.Info($"{nameof(SystemOptimizerLaunchHelper)} - {nameof(RunFusionInstall)}");
            // The helper files are copied into the temporary Win32 location before InstallByFusion
            // is called.
            _optimizerAppInstallUtilities.CopyFilesFromUWPToTempWin32();
            _optimizerAppInstallUtilities.InstallByFusion();
        }

        private static void InstallWithUAC()
        {
            OMENEventSource.Log.Info($"{nameof(SystemOptimizerLaunchHelper)} - {nameof(InstallWithUAC)}");
            // A single call covers copying and launching the helper, unlike the two separate calls
            // of the Fusion route.
            _optimizerAppInstallUtilities.CopyFileAndLaunchHelper();
        }

        private static void LaunchSystemOptimizerFromTaskScheduler()
        {
            OMENEventSource.Log.Info($"{nameof(SystemOptimizerLaunchHelper)} - {nameof(LaunchSystemOptimizerFromTaskScheduler)}");
            // Starts the installed helper by firing a custom Task Scheduler event rather than
            // launching it directly.
            _optimizerAppInstallUtilities.TaskSchedulerRunCustomEvent();
        }
    }
}
