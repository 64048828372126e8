using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Diagnostics;
using System.Linq;

namespace IXVEVO.Omen.OmenCommandCenterBackground.Utilities
{
    public class ForegroundProcessLauncher : IForegroundProcessLauncher
    {
        /// <summary>
        /// Attempts to launch the Foreground process (OmenCommandCenter)
        /// </summary> 
        /// <returns>
        /// true, if launching Foreground process succeeds. 
        /// false, if process we are trying to launch is already running or fails to launch.
        /// </returns>
        public bool LaunchForegroundProcess(AutoLaunchEnum launchMode = AutoLaunchEnum.DIRECT_CALL)
        {
            // Any process with this name counts as the app already running, so the launch is
            // skipped.
            var runningProcesses = Process.GetProcessesByName("Hp.OmenCommandCenterApp");
            var isAnyRunning = runningProcesses.Any();

            if (!isAnyRunning)
            {
                this.LogInfo("LaunchForegroundProcess with " + launchMode, nameof(LaunchForegroundProcess));
                try
                {
                    // The process is started through the omencommandcenter protocol, with the
                    // launch mode passed in the lm query parameter.
                    var omenHotKeyProcess = Process.Start("omencommandcenter://?lm=" + launchMode.ToString());
                    // A null result or a process that has already exited both count as failure.
                    // Only InvalidOperationException is caught; any other exception from
                    // Process.Start reaches the caller.
                    if (omenHotKeyProcess != null && !omenHotKeyProcess.HasExited)
                    {
                        this.LogInfo("Foreground process started successfully.", nameof(LaunchForegroundProcess));
                        return true; // Process started successfully
                    }
                    else
                    {
                        this.LogError("Failed to launch foreground process", nameof(LaunchForegroundProcess));
                    }
                }
                catch (InvalidOperationException e)
                {
                    this.LogError("Failed to launch foreground process: Exception " + e.Message, nameof(LaunchForegroundProcess));
                }
            }

            return false; // Process is already running or failed to start
        }
    }
}
