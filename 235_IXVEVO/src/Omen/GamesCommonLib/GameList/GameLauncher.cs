/*
 * Launches a game on the UI dispatcher and reports each attempt to analytics. Win32 and cloud
 * games are started as a shell-executed process. Every other node type is opened through a
 * PowerShell `start` of the shell apps folder. The two paths check whether the game is already
 * running at different points. The Win32 path checks before starting, using the Steam registry or
 * the session helper. The UWP path checks only after PowerShell reports errors, by scanning
 * process module paths. Each path returns true unless an error was recorded, and only after
 * analytics has been sent.
 */
using System;
using System.CodeDom;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Threading;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.GamesCommonLib.GameList.Interfaces;
using IXVEVO.Omen.GamesCommonLib.Utils;

namespace IXVEVO.Omen.GamesCommonLib.GameList
{
    public class GameLauncher:IGameLauncher
    {
        /// <summary>
        /// A null app is logged and reported to analytics with an empty name and the error text,
        /// then false is returned. Any node type other than win32 or cloudGame falls through to the
        /// UWP path.
        /// </summary>
        public bool LaunchGame(App app, PlayButtonEntryPointTypes playEntryPoint, GFNGameFlags isGFNGame)
        {
            this.LogInfo($"Attempting to launch game: {app?.FriendlyName}");
            if (app != null)
            {
                if (app.NodeType.Equals(NodeType.win32) || app.NodeType.Equals(NodeType.cloudGame))
                {
                    return TryLaunchWin32OrCloudGame(app, playEntryPoint, isGFNGame);
                }

                return TryLaunchUWPGame(app, playEntryPoint, isGFNGame);              
            }
            else
            {
                var launchError = "App is null.";
                this.LogError(launchError);
                SendLaunchGameAnalytics(playEntryPoint, true, isGFNGame, "", launchError);
                return false;
            }
        }

        private bool TryLaunchUWPGame(App app, PlayButtonEntryPointTypes playEntryPoint, GFNGameFlags isGFNGame)
        {
            var didLaunchErrorHappen = false;
            string launchError = "";
            try
            {
                // Invoke is synchronous, so the flag and error text set inside the delegate are
                // already assigned when the analytics call below reads them.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    using (var ps = System.Management.Automation.PowerShell.Create())
                    {
                        // The launch string is bound to $target as a parameter rather than spliced
                        // into the script text. The shell therefore receives the whole apps-folder
                        // path as one argument.
                        ps.AddScript("param($target) start $target").AddParameter("target", "shell:AppsFolder\\" + app.LaunchString);
                        ps.Invoke();
                        if (ps.HadErrors)
                        {
                            // Ignore if the app is already running
                            if (IsProcessRunningHandler(app))
                            {
                                this.LogInfo("App was already running; updating launch time");
                                return;
                            }
                                
                            didLaunchErrorHappen = true;
                            launchError = $"Error {ps.Streams.Error} launching {app.FriendlyName}";
                            this.LogError(launchError);
                        }
                    }
                }, DispatcherPriority.Normal);
            }
            catch (Exception exception)
            {
                didLaunchErrorHappen = true;
                launchError = "Exception " + exception.Message + " launching " + app.FriendlyName;
                this.LogError(launchError);
            }

            SendLaunchGameAnalytics(playEntryPoint, didLaunchErrorHappen, isGFNGame, app.FriendlyName, launchError);
            return !didLaunchErrorHappen;
        }

        private bool TryLaunchWin32OrCloudGame(App app, PlayButtonEntryPointTypes playEntryPoint, GFNGameFlags isGFNGame)
        {
            var didLaunchErrorHappen = false;
            string launchError = "";
            try
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Ignore if the app is already running
                    if (IsAppAlreadyRunning(app))
                    {
                        this.LogInfo("App was already running; updating launch time");
                        return;
                    }
                    
                    var process = new Process();
                    // The text before the first '|' is the file and the text after it is the
                    // argument string. Any further '|' segment is dropped. For example,
                    // "C:\Games\g.exe|-full|x" starts "C:\Games\g.exe" with "-full".
                    string[] launchArguments = app.LaunchString.Split('|');
                    var processStartInfo = launchArguments.Length>1 ? new ProcessStartInfo(launchArguments[0], launchArguments[1]) { UseShellExecute = true } : new ProcessStartInfo(launchArguments[0]) { UseShellExecute = true };
                    processStartInfo.WorkingDirectory = app.WorkingDir;
                    process.StartInfo = processStartInfo;
                    process.Start();
                }, DispatcherPriority.Normal);
            }
            catch (Exception exception)
            {
                didLaunchErrorHappen = true;
                launchError = "Exception " + exception.Message + " launching " + app.FriendlyName;
                this.LogError(launchError);
            }

            SendLaunchGameAnalytics(playEntryPoint, didLaunchErrorHappen, isGFNGame, app.FriendlyName, launchError);
            return !didLaunchErrorHappen;
        }

        /// <summary>
        /// On failure the analytics result is the error text, with null turned into an empty
        /// string. On success it is the app name, followed by the GFN tag only when the flag is
        /// True.
        /// </summary>
        private void SendLaunchGameAnalytics(PlayButtonEntryPointTypes playEntryPoint, bool launchErrorHappened,
            GFNGameFlags isGFNGame, string appName, string launchErrorString = "")
        {
            var isGFNGameString = isGFNGame == GFNGameFlags.True ? GamesCommonLibStatics.GFNGameTag : "";
            var entryPoint = playEntryPoint.ToString();
            string launchResult;
            if (launchErrorHappened)
            {
                launchResult = launchErrorString ?? "";
            }
            else
            {
                launchResult = appName + isGFNGameString;
            }
            GamesCommonLibAnalytics.TrackLaunchGameEvent(entryPoint, launchResult);
        }

        [ExcludeFromCodeCoverage]
        private string GetProcessName(App app)
        {
            // Shortcut paths, matched case-insensitively through ToLower, yield an empty name.
            // IsProcessRunningHandler then reports false without scanning processes.
            if (app.FullIconPath.ToLower().EndsWith(".lnk", StringComparison.Ordinal))
            {
                return string.Empty;
            }

            // Win32 apps are matched by their icon path. Every other type is matched by its
            // install path.
            if (app.NodeType == NodeType.win32)
            {
                return app.FullIconPath;
            }

            return app.AppInstallPath;
        }

        [ExcludeFromCodeCoverage]
        private bool ProcessIsRunning(string processNameToSearch)
        {
            // Every process's main module path is tested with a substring match. For example,
            // searching "C:\Games\Foo" also matches "C:\Games\FooBar\run.exe".
            foreach (var process in Process.GetProcesses())
            {
                try
                {
                    var processFilePath = string.Empty;
                    processFilePath = process?.MainModule?.FileName;

                    if (!string.IsNullOrEmpty(processFilePath) && processFilePath.Contains(processNameToSearch))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        [ExcludeFromCodeCoverage]
        private bool SteamLinkIsRunning(string launchString)
        {
            if (launchString.EndsWith("//", StringComparison.Ordinal))
            {
                launchString = launchString.Substring(0, launchString.Length - 1);
            }
            var steamAppId = launchString.Substring(launchString.LastIndexOf("/", StringComparison.Ordinal) + 1);
            var registryPath = @"HKEY_CURRENT_USER\Software\Valve\Steam\Apps\" + steamAppId;
            IRegistryHelper registryHelper = new RegistryHelper();
            var keyValues = registryHelper.GetKeyValues(registryPath);

            if (keyValues != null)
            {
                foreach (var pair in keyValues)
                {
                    // The game counts as running only when a value named "Running" equals 1. A
                    // missing registry key leaves keyValues null and gives false.
                    if (pair.Key == "Running" && pair.Value.Equals(1))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        [ExcludeFromCodeCoverage]
        public bool IsAppAlreadyRunning(App app)
        {
            var didAppAlreadyRun = false;
            if (app.LaunchString.ToLower().StartsWith("steam://", StringComparison.Ordinal))
            {
                if (SteamLinkIsRunning(app.LaunchString))
                {
                    didAppAlreadyRun = true;
                }
            }
            else if (!string.IsNullOrEmpty(app.FriendlyName) && OmenSessionHelper.IsAppRunning(app.FriendlyName))
            {
                didAppAlreadyRun = true;
            }
            return didAppAlreadyRun;
        }

        [ExcludeFromCodeCoverage]
        public bool IsProcessRunningHandler(App app)
        {
            string processName = GetProcessName(app);
            // An empty process name short-circuits to false, so the process scan runs only when
            // there is a path to look for.
            return !string.IsNullOrEmpty(processName) && ProcessIsRunning(processName);
        }
    }
}
