using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.AppIndexer.SteamLibrary;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Games.Common;
using IXVEVO.Omen.Features.Services.Games.Module.Events;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using Microsoft.Win32;
using Prism.Events;
using System;
using System.Diagnostics;
using System.Timers;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Games.Module.Services
{
    /// <summary>
    /// Tracks one Steam app, named by PlatformId, through the registry under HKCU, polling every 5
    /// s for at most 2 hours.
    /// </summary>
    public class SteamInstallerService : IPlatformInstallerService
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegistryService _registryService;
        private readonly System.Timers.Timer _installTrackerTimer;
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private static readonly TimeSpan MAXIMUM_POLL_TIME = TimeSpan.FromHours(2);
        private const int INSTALL_TRACKER_TIMER_INTERVAL = 5000; // in ms
        private const string STEAM_APPS_REGISTRY_PATH = @"Software\Valve\Steam\Apps";
        private const string STEAM_INSTALL_URL = @"steam://run/";
        /// <summary>
        /// Read as a boolean, so only installed versus not installed is distinguished here.
        /// </summary>
        private const string INSTALLED_STEAM = "Installed"; //"It is 1, when game is installed and completely updated. Value equals 0 at uninstall state, 2 - when downloading, and 6 - downloaded but not installed, some optional DLC ingame can be downloaded.  "
        private const string UPDATING_STEAM = "Updating"; //"if upgrading/patching then equals "1"
        private static readonly SteamGamesIndexer _steamIndexer = new SteamGamesIndexer();

        public string PlatformId { get; set; } = string.Empty;

        public SteamInstallerService(IEventAggregator eventAggregator, IRegistryService registryService)
        {
            _eventAggregator = eventAggregator;
            _registryService = registryService;

            // The timer starts disabled and runs only between StartTimerAndStopwatch and
            // StopTimerAndStopwatch; Elapsed fires on a thread-pool thread.
            _installTrackerTimer = new System.Timers.Timer(INSTALL_TRACKER_TIMER_INTERVAL) { AutoReset = true, Enabled = false };
            _installTrackerTimer.Elapsed += InstallTrackerTimer_Elapsed;
        }

        /// <summary>
        /// When installedSteam == true AND Updating == false then the game is considered to be installed. 
        /// When installedSteam == true AND Updating == true then this means it's currently being installed or Steam window is closed OR it's paused.
        /// When installedSteam == uninstalled then there's no game in downloading or in queue/paused or installed
        /// </summary>
        /// <returns> GameInstallStatus enum </returns>
        public GameInstallStatus GetGameInstallStatus()
        {
            // A missing registry key means the app is reported as Uninstalled.
            if (_registryService.TryGetRegistryKey($"{STEAM_APPS_REGISTRY_PATH}\\{PlatformId}", RegistryHive.CurrentUser, out IRegistryKey steamRegistryKey, false, RegistryView.Default))
            {
                var installedSteam = steamRegistryKey.GetBooleanValue(INSTALLED_STEAM, false);
                var downloading = steamRegistryKey.GetBooleanValue(UPDATING_STEAM, false);

                if (installedSteam)
                {
                    if (!downloading)
                    {
                        return GameInstallStatus.PausedOrInstalled;
                    }
                    else
                    {
                        return GameInstallStatus.InstallingInProgress;
                    }
                }
            }

            return GameInstallStatus.Uninstalled;
        }

        public void HandleGameMightBeInstalled()
        {
            // When the indexer reports the game still installing, the download is started or
            // resumed and tracking begins; otherwise the game is treated as installed right away.
            if (_steamIndexer.IsGameInstalling(PlatformId))
            {
                StartOrResumeGameDownload();
            }
            else
            {
                HandleGameInstalled();
            }
        }

        public void StartOrResumeGameDownload()
        {
            Process.Start(new ProcessStartInfo(STEAM_INSTALL_URL + PlatformId) { UseShellExecute = true });
            StartTimerAndStopwatch();
        }

        public void StartTimerAndStopwatch()
        {
            // Restart resets the elapsed time, so each new download gets the full two-hour window.
            _stopwatch.Restart();
            _installTrackerTimer.Start();
        }

        public void StopTimerAndStopwatch()
        {
            _stopwatch.Stop();
            _installTrackerTimer.Stop();
        }

        private void HandleGameInstalled()
        {
            StopTimerAndStopwatch();

            // Subscribers are notified with the PlatformId after polling has already stopped.
            _eventAggregator.Publish<MyGameGameInstalledEvent, string>(PlatformId);
        }

        private void InstallTrackerTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stop polling when timer has ended
            if (_stopwatch.Elapsed >= MAXIMUM_POLL_TIME)
            {
                StopTimerAndStopwatch();
                return;
            }

            if (GetGameInstallStatus() == GameInstallStatus.PausedOrInstalled)
            {
                // This condition happens when timer has not ended and install status is no longer updating, it must have finished downloading
                if (!_steamIndexer.IsGameInstalling(PlatformId))
                {
                    HandleGameInstalled();
                }
            }
        }
    }
}
