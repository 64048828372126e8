/*
 * Starts the foreground command center through its omencommandcenter URI when no process by its
 * name is running, passing the launch mode as the lm query value. It returns true only when a live
 * process comes back.
 */
using IXVEVO.Omen.Core.Common.Enums; // AutoLaunchEnum
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Diagnostics; // Process
using System.Linq;

namespace IXVEVO.Omen.Application.Background.App.Utilities
{
	public class ForegroundProcessLauncher : IForegroundProcessLauncher
	{
		public bool LaunchForegroundProcess(AutoLaunchEnum launchMode = AutoLaunchEnum.Startup)
		{
			// If the app is already running, the method returns false and logs nothing.
			if (!Process.GetProcessesByName("IXVEVO.Omen.OmenCommandCenter").Any())
			{
				this.LogInfo("LaunchForegroundProcess with " + launchMode.ToString());
				try
				{
					var process = Process.Start(new ProcessStartInfo($"omencommandcenter://?lm={launchMode}") { UseShellExecute = true });
					// A null process or one that has already exited counts as a failed launch.
					if (process != null && !process.HasExited)
					{
						this.LogInfo("Foreground process started successfully.");
						return true;
					}

					this.LogError("Failed to launch foreground process");
				}
				catch (System.ComponentModel.Win32Exception ex)
				{
					this.LogError("Failed to launch foreground process: Exception " + ex.Message);
				}
			}
			return false;
		}
	}
}
