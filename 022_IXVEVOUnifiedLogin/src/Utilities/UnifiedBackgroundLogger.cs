/*
 * Starts file logging on a background thread so that application start-up does not wait for it.
 * SetupLog queues the work and returns at once. The work resolves a log folder under the user's
 * local application data, starts tracing into it, and then writes a banner with the assembly
 * version and the application descriptor.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using System.Reflection;
using System.Windows;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class UnifiedBackgroundLogger
    {
        /// <summary>
        /// This Method will setup logging to happen in parallel
        /// BackGround process will be spun in parallel
        /// Optimization to reduce time to be submitted to ASD
        /// </summary>
        protected UnifiedBackgroundLogger()
        {
        }

        public static void SetupLog()
        {
            // Fire and forget: the task is neither returned nor awaited, so a failure during setup
            // is not reported to the caller.
            Task.Run(async () =>
            {
                await RunInitializeLogging();

            }).ConfigureAwait(false);
        }

        private static Task RunInitializeLogging()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HPOMEN");
            return UnifiedBackgroundLogger.InitializeLoggingAsync(folder);
        }

        private static Task InitializeLoggingAsync(string logDirectoryPath)
        {
            // WhenAll wraps a single task here, so the returned task completes when that one task
            // does.
            return Task.WhenAll(
                Task.Run(() =>
                {
                    // Tracing is started before the banner lines, which are written through Log
                    // afterwards.
                    IXVEVO.UnifiedLogin.Utilities.Logger.UnifiedLogConfig.Instance.StartTracing(
                        IXVEVO.UnifiedLogin.Utilities.Logger.UnifiedLogger.Log, logDirectoryPath, String.Empty,
                        "HP_UNIFIEDBG_.log", 30d, false, false);
                    // The version comes from the assembly holding this code, while the application
                    // is identified by the descriptor from CommonStore.
                    var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    var commonStore = new CommonStore();
                    Log.Info("****************************************************************************");
                    Log.Info($"*** Unified Login Assembly version: {version}");
                    Log.Info($"*** Application: {commonStore.Descriptor}");
                    Log.Info("Unified Log in Background Started");
                }));
        }
    }
}
