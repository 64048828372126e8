using System;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    /// <summary>
    /// One process monitor shared by the game trackers of the background (game time, game
    /// manager). It watches the games stored in the games database; subscribers get its
    /// foreground changes. Tracking can be paused (sleep, lock screen) and resumed.
    /// </summary>
    public sealed class AppTrackingManager
    {
        private static readonly Lazy<AppTrackingManager> _instance = new Lazy<AppTrackingManager>(() => new AppTrackingManager());

        private readonly object _lock = new object();

        private readonly ProcessMonitor _processMonitor = new ProcessMonitor();

        private readonly Lazy<IGamesRepository> _gamesRepository = new Lazy<IGamesRepository>(() => new GamesLiteRepository(GamesLiteRepository.DefaultDatabaseName));

        private bool _isTracking;

        private bool _isPaused;

        private AppTrackingManager()
        {
        }

        public static AppTrackingManager Instance => _instance.Value;

        public void Subscribe(EventHandler<ForegroundProcessChangedEventArgs> handler)
        {
            _processMonitor.ProcessForegroundStateChanged += handler;
        }

        public void Unsubscribe(EventHandler<ForegroundProcessChangedEventArgs> handler)
        {
            _processMonitor.ProcessForegroundStateChanged -= handler;
        }

        /// <summary>
        /// Loads the stored games into the monitor and starts it. Returns true when tracking runs
        /// (also when it was already running), false when it could not be started.
        /// </summary>
        public async Task<bool> StartTracking()
        {
            lock (_lock)
            {
                if (_isTracking)
                {
                    return true;
                }
                _isTracking = true;
            }

            try
            {
                await RefreshGameInTracker().ConfigureAwait(false);
                if (!_isPaused)
                {
                    await _processMonitor.StartMonitoring().ConfigureAwait(false);
                }
                return true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("AppTrackingManager.StartTracking: " + ex.Message);
                lock (_lock)
                {
                    _isTracking = false;
                }
                return false;
            }
        }

        public Task StopMonitoring()
        {
            lock (_lock)
            {
                _isTracking = false;
                _processMonitor.StopMonitoring();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Replaces the monitored apps with the games now stored in the database.
        /// </summary>
        public Task RefreshGameInTracker()
        {
            return Task.Run(() =>
            {
                var games = _gamesRepository.Value.GetAllGames(false)?.ToList();
                lock (_lock)
                {
                    _processMonitor.ClearAppsToMonitor();
                    games?.ForEach(game => _processMonitor.AddAppToMonitor(game));
                }
            });
        }

        public void AddAppForTracking(App app)
        {
            _processMonitor.AddAppToMonitor(app);
        }

        public void UpdateAppForTracking(App app)
        {
            _processMonitor.UpdateAppToMonitor(app);
        }

        /// <summary>
        /// Stops the monitor while tracking runs; the running timers are closed.
        /// </summary>
        public void Pause()
        {
            lock (_lock)
            {
                if (_isPaused)
                {
                    return;
                }
                _isPaused = true;
                if (_isTracking)
                {
                    _processMonitor.StopMonitoring();
                }
            }
        }

        /// <summary>
        /// Starts the monitor again after Pause, with the stored games reloaded.
        /// </summary>
        public void Resume()
        {
            lock (_lock)
            {
                if (!_isPaused)
                {
                    return;
                }
                _isPaused = false;
                if (!_isTracking)
                {
                    return;
                }
            }

            Task.Run(async () =>
            {
                try
                {
                    await RefreshGameInTracker().ConfigureAwait(false);
                    await _processMonitor.StartMonitoring().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("AppTrackingManager.Resume: " + ex.Message);
                }
            });
        }
    }
}
