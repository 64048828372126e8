/*
 * Starts games and reports whether they are already running. Each launch returns an empty string
 * on success or an error message. LaunchGame picks a path by node type. Win32 and cloud games are
 * checked with IsAppRunning and then started from a ProcessStartInfo through the process wrapper.
 * Every other type is checked with IsProcessRunning and then started with a PowerShell
 * 'shell:AppsFolder' command. Both paths run synchronously on the WPF dispatcher, so an exception
 * thrown inside reaches the surrounding catch.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PowerShellWrapper;
using IXVEVO.Omen.Core.Common.ProcessWrapper;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces;
using NodeType = IXVEVO.Omen.Core.Model.AppIndexer.Models.NodeType;
using Platform = IXVEVO.Omen.Core.Model.AppIndexer.Models.Platform;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList
{
    public class GameLauncher : IGameLauncher
    {
        private readonly IProcessWrapper _processWrapper;
        private readonly IPowerShellWrapper _powerShellWrapper;

        public GameLauncher(IProcessWrapper processWrapper, IPowerShellWrapper powerShellWrapper)
        {
            _processWrapper = processWrapper;
            _powerShellWrapper = powerShellWrapper;
        }

        /// <summary>
        /// True when the Steam registry marks the game as running, or, for apps with a friendly
        /// name, when OmenSessionHelper reports it; the Steam check runs first and short-circuits.
        /// </summary>
        public bool IsAppRunning(App app)
        {
            return IsSteamLinkRunning(app.LaunchString) || (!string.IsNullOrEmpty(app.FriendlyName) && OmenSessionHelper.IsAppRunning(app.FriendlyName, false));
        }

        /// <summary>
        /// Looks for GetProcessName's result as a case-insensitive substring of running processes'
        /// module paths; an empty name, as for .lnk shortcuts, yields false without scanning.
        /// </summary>
        public bool IsProcessRunning(App app)
        {
            string processName = GetProcessName(app);

            return !string.IsNullOrEmpty(processName) && ProcessIsRunning(processName);
        }

        /// <summary>
        /// A null app is logged and its message returned instead of throwing; an empty return means
        /// the launch was started or skipped because the game was already running.
        /// </summary>
        public string LaunchGame(App app)
        {
            if (app is null)
            {
                string errorMessage = "App is null.";

                this.LogError(errorMessage);

                return errorMessage;
            }

            this.LogInfo($"Attempting to launch game: {app.FriendlyName}...");

            if (!IsWin32OrCloudApp(app))
            {
                return LaunchUWPGame(app);
            }

            return LaunchWin32OrCloudGame(app); 
        }

        /// <summary>
        /// Win32 apps are searched by FullIconPath; other apps fall back to AppInstallPath unless
        /// their icon is a .lnk shortcut, which yields an empty name and turns the process check
        /// off.
        /// </summary>
        private string GetProcessName(App app)
        {
            if (app.NodeType == NodeType.win32)
            {
                return app.FullIconPath;
            }

            if (!string.IsNullOrEmpty(app.FullIconPath) && app.FullIconPath.EndsWith(".lnk", StringComparison.Ordinal))
            {
                return string.Empty;
            }

            return app.AppInstallPath;
        }

        private bool IsSteamLinkRunning(string launchString)
        {
            // We want to check if the game is already running in Steam
            if (launchString.StartsWith("steam://", StringComparison.OrdinalIgnoreCase))
            {
                launchString = launchString.TrimEnd('/');

                // Steam store number 
                var steamNum = launchString.Substring(
                    launchString.LastIndexOf("/", StringComparison.Ordinal) + 1);

                var key = string.Format(
                    "HKEY_CURRENT_USER\\Software\\Valve\\Steam\\Apps\\{0}",
                    steamNum);

                var values = ((IRegistryHelper)new RegistryHelper()).GetKeyValues(key);

                // Only a Running value equal to the integer 1 counts; a null result from the
                // registry helper makes the comparison with true fail, so the method returns
                // false.
                if (values?.Any(pair => pair.Key == "Running" && pair.Value.Equals(1)) == true)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsWin32OrCloudApp(App app)
        {
            return app.NodeType.Equals(NodeType.win32) || app.NodeType.Equals(NodeType.cloudGame);
        }
        
        private string LaunchUWPGame(App app)
        {
            try
            {
                // Dispatcher.Invoke blocks until the delegate finishes on the UI thread, so
                // exceptions from the running check or the PowerShell call reach the catch below,
                // and the early return only leaves the delegate.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (IsProcessRunning(app))
                    {
                        this.LogInfo($"App {app.FriendlyName} is already running. Returning.");
                        return;
                    }
                    // Single quotes in the launch string are doubled so it stays inside the
                    // PowerShell single-quoted literal.
                    _powerShellWrapper.Invoke($"start 'shell:AppsFolder\\{app.LaunchString?.Replace("'", "''")}'");
                }, System.Windows.Threading.DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                return "Exception " + ex.Message + " launching " + app.FriendlyName;
            }

            return string.Empty;
        }

        private string LaunchWin32OrCloudGame(App app)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (IsAppRunning(app))
                    {
                        this.LogInfo("App was already running. Returning.");
                        return;
                    }

                    ProcessStartInfo startInfo = null;

                    // Epic and Amazon launch strings are passed whole to the shell with no working
                    // directory and are not split on '|'.
                    if (app.Launcher == Platform.epic || app.Launcher == Platform.amazongames)
                    {
                        startInfo = new ProcessStartInfo(app.LaunchString) { UseShellExecute = true };
                    }
                    else
                    {
                        // Other launch strings may carry arguments after a '|':
                        // "game.exe|-windowed" starts game.exe with -windowed, and any text after
                        // a second '|' is dropped.
                        string[] launch = app.LaunchString.Split('|');
                        startInfo = launch.Length > 1 ? new ProcessStartInfo(launch[0], launch[1]) { UseShellExecute = true } : new ProcessStartInfo(launch[0]) { UseShellExecute = true };
                        startInfo.WorkingDirectory = app.WorkingDir;
                        this.LogInfo("App launch string: " + app.LaunchString);
                    }

                    _processWrapper.StartProcess(startInfo);
                }, System.Windows.Threading.DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                string errorMessage = "Exception " + ex.Message + " launching " + app.FriendlyName;

                this.LogError(errorMessage);

                return errorMessage;
            }

            return string.Empty;
        }

        /// <summary>
        /// Stops at the first process whose path contains the name, so a short name can match an
        /// unrelated process path.
        /// </summary>
        private bool ProcessIsRunning(string processNameToSearch)
        {
            var processes = Process.GetProcesses();
            foreach (var proc in processes)
            {
                try
                {
                    // Reading MainModule can throw for processes this code cannot inspect; the
                    // empty catch skips them instead of ending the scan.
                    string procName = proc?.MainModule?.FileName;
                    if (!string.IsNullOrEmpty(procName) && procName.Contains(processNameToSearch, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                catch
                {
                    // ignored
                }
            }
            return false;
        }
    }
}
