/*
 * Watches foreground-application changes to drive game boosting, boosting of cloud games played in
 * a browser, and per-game play-time records. The constructor wires up the services and starts
 * Setup in the background. Setup begins app tracking and subscribes ForegroundChanged before
 * flushing cached usage. On each change the new app is boosted; if it is a supported browser
 * showing a boostable page, the game named by the page's game-id query parameter is boosted
 * instead. Tab changes are re-checked through a throttle timer, and unboosting is delayed by a
 * second timer. The app that just left the foreground has its duration stored for today, and its
 * usage is either uploaded or cached for a later ProcessCachedItems.
 */
using IXVEVO.Omen.Features.Services.Games.Common;
using IXVEVO.Omen.Features.Services.Games.Common.Booster;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces;
using IXVEVO.Omen.Features.Services.Games.Common.GameTime;
using IXVEVO.Omen.Features.Services.Games.Common.GameTracking;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using static IXVEVO.Omen.Core.Common.Events.Mediator;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataRepository.Cache;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.UnifiedLogin.Utilities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    internal sealed class GameTimeManager : IDisposable
    {
        /// <summary>
        /// Key under which usage records that could not be uploaded while offline are cached;
        /// ProcessCachedItems, and StopTracking on logout, clear everything under it.
        /// </summary>
        private const string CACHE_ID = "97C02038-278C-419E-BF21-D7E208A1A0AF";
        private const string GFN_URL_PARAMS_GAME_ID = "game-id";

        /// <summary>
        /// Milliseconds during which OnTabChanged ignores further tab events after handling one.
        /// </summary>
        private static int TAB_CHANGED_INTERVAL => 1000;
        /// <summary>
        /// Milliseconds between leaving a cloud-game page and unboosting the browser; returning to
        /// such a page within this window cancels the unboost.
        /// </summary>
        private static int UNBOOST_INTERVAL => 5000;

        private DbCache _cache;
        /// <summary>
        /// Set only when StartTracking reports success, so a failed start lets a later Setup call
        /// repeat every step; StopTracking clears it.
        /// </summary>
        private bool _setupdone;

        private readonly object _lock;

        private readonly BoostHelper _boostHelper;
        private readonly Entry.AppUsageDelegate _appUsageDelegate;

        private readonly IGameTimeService _gameTimeLogic;
        private readonly IOCCCommonStore _commonStore;
        private readonly IGameAwarenessStore _gameAwarenessStore;
        private readonly IGamesRepository _gamesRepository;
        private readonly IGameLauncher _gameLauncher;

        private readonly GFNBrowserMonitor _browserMonitor;
        private SupportedBrowsers.Types _browserType;
        /// <summary>
        /// The browser app last found in the foreground with boost-all enabled; it is the boost
        /// target and URL source when its tabs change.
        /// </summary>
        private App _currentBrowserApp;
        private readonly Timer _unboostBrowserTimer = new();
        private readonly Timer _tabChangedTimer = new();
        /// <summary>
        /// True while tab events may be handled; handling an event clears it and _tabChangedTimer
        /// restores it.
        /// </summary>
        private bool _onTabChangedTimerExpired = true;
        private readonly GamePlayTimer _gamePlayTimer;
        private readonly GamePerformanceStatics _gamePerformanceStatics;
        /// <summary>
        /// The browser captured when an unboost was scheduled, so the timer acts on that app even
        /// if _currentBrowserApp changes in the meantime.
        /// </summary>
        private App _unboostBrowserApp;

        #region constructor

        public GameTimeManager(Entry.AppUsageDelegate appUsage, IGamesRepository gamesRepository, IGameLauncher gameLauncher)
        {
            _cache = new DbCache();

            _appUsageDelegate = appUsage;
            _gameTimeLogic = new GameTimeService(new GameTimeDataRepository(false), new GameAwarenessStore());
            _commonStore = new OCCCommonStore();
            _gameAwarenessStore = new GameAwarenessStore();
            _gamesRepository = gamesRepository;
            _gameLauncher = gameLauncher;

            var boostService = new BoostService(new WindowsRegistryService());
            _boostHelper = new BoostHelper(boostService, EventAggregator, FeatureToggle.Instance, PrivacyConfigurationSingleton.Instance);

            _browserMonitor = new GFNBrowserMonitor();
            _lock = new object();

            _gamePlayTimer = new GamePlayTimer(_gameTimeLogic, _gamesRepository);
            _gamePerformanceStatics = new GamePerformanceStatics();

            // Setup runs on the thread pool without being awaited, so the constructor returns
            // before tracking starts and exceptions from Setup are not observed here.
            _ = Task.Run(async () =>
            {
                await Setup();
            });

            _tabChangedTimer.Elapsed += TabChangedTimerElapsed;
            _tabChangedTimer.Interval = TAB_CHANGED_INTERVAL;

            _unboostBrowserTimer.Elapsed += UnboostBrowserTimerElapsed;
            _unboostBrowserTimer.Interval = UNBOOST_INTERVAL;
        }

        public async Task Setup()
        {
            if (!_setupdone)
            {
                // Old game-time records are pruned before tracking starts.
                _gameTimeLogic.DeleteOlderGameTime();
                _setupdone = await AppTrackingManager.Instance.StartTracking();

                //execute before call "ProcessCachedItems" and "SetupLocalGameTime" to prevent data lost
                AppTrackingManager.Instance.Subscribe(ForegroundChanged);

                // Cached usage is uploaded only for a logged-in user; otherwise it stays in the
                // cache.
                if (_commonStore.IsLoggedIn)
                {
                    ProcessCachedItems();
                }

                SetGameTimeStartTime();

                SetupLocalGameTime();

                _gamePlayTimer.Start();
            }
        }

        /// <summary>
        /// Only ever enables local game time: always when logged out, and when logged in only once
        /// enough data exists locally. It never turns the setting off.
        /// </summary>
        public void SetupLocalGameTime()
        {
            if (_commonStore.IsLoggedIn)
            {
                if (!_gameAwarenessStore.EnableLocalGameTime && 
                    _gameTimeLogic.HaveEnoughDataLocally())
                {
                    _gameAwarenessStore.EnableLocalGameTime = true;
                }
            }
            else
            {
                _gameAwarenessStore.EnableLocalGameTime = true;
            }

        }

        private void SetGameTimeStartTime()
        {
            // Set only once; zero or the store default of -1 means no start time recorded yet.
            if (_gameAwarenessStore.AwarenessStartTime <= 0)
            {
                _gameAwarenessStore.AwarenessStartTime = DateTimeUtil.GetEpochSeconds(DateTime.Now);
            }
        }

        /// <summary>
        /// Afterwards Setup can run again; a logout also drops cached usage that was never
        /// uploaded.
        /// </summary>
        public async Task StopTracking(bool hasLoggedOut)
        {
            await AppTrackingManager.Instance.StopMonitoring();
            _setupdone = false;

            if (hasLoggedOut)
            {
                _cache.DeleteCacheItems(CACHE_ID);
            }
        }
        #endregion constructor

        #region IDisposable
        /// <summary>
        /// Unsubscribes from foreground changes before disposing the cache; _cache is null
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            AppTrackingManager.Instance.Unsubscribe(ForegroundChanged);
            _gamePlayTimer.Stop();
            _cache?.Dispose();
            _cache = null;
        }
        #endregion IDisposable

        /// <summary>
        /// Uploads every cached App through the usage delegate, then deletes all items under the
        /// key, including non-App entries and items processed while the delegate is null.
        /// </summary>
        public void ProcessCachedItems()
        {
            List<object> cachedMonitoredProcesses = _cache.GetCacheItems(CACHE_ID);

            if (cachedMonitoredProcesses.Count > 0)
            {
                foreach (object process in cachedMonitoredProcesses)
                {
                    if (process is App app)
                    {
                        UploadAppUsage(app);
                    }
                }

                _cache.DeleteCacheItems(CACHE_ID);
            }
        }

        private void UploadAppUsage(App app)
        {
            // Does nothing when no delegate was supplied.
            _appUsageDelegate?.Invoke(app);
        }

        #region Tab
        private void SubscribeToBrowserParentChanged()
        {
            // Unsubscribing first keeps OnTabChanged from being registered twice.
            UnsubscribeFromBrowserParentChanged();
            EventAggregator.GetEvent<TabChangedEvent>().Subscribe(OnTabChanged);
        }

        private void UnsubscribeFromBrowserParentChanged()
        {
            EventAggregator.GetEvent<TabChangedEvent>().Unsubscribe(OnTabChanged);
        }

        private void TabChangedTimerElapsed(object sender, EventArgs e)
        {
            // Stopping the auto-reset timer makes it fire once per handled tab event.
            _tabChangedTimer.Stop();
            _onTabChangedTimerExpired = true;
        }

        /// <summary>
        /// Throttled: the first tab event after the window reopens is handled, and later ones are
        /// dropped for TAB_CHANGED_INTERVAL. Boosting changes only when the boostable state differs
        /// from the stored one. For example, switching from a cloud-game tab to another tab flips
        /// the state to false and schedules the unboost.
        /// </summary>
        private void OnTabChanged(System.IntPtr windowHandle)
        {
            lock (_lock)
            {
                if (_onTabChangedTimerExpired)
                {
                    _onTabChangedTimerExpired = false;

                    bool isBrowsing = _browserMonitor.IsForegroundBrowserBoostable($"{_browserType}");
                    _tabChangedTimer.Start();

                    if (isBrowsing != _browserMonitor.IsGFNBrowsing)
                    {
                        _browserMonitor.IsGFNBrowsing = isBrowsing;
                        HandleBoostingGFNBrowser();
                    }
                }
            }
        }

        /// <summary>
        /// When the browser now shows a boostable page, the game-id query parameter of its URL
        /// selects the game to boost, falling back to the browser app itself when no id is found.
        /// Otherwise unboosting is deferred to UnboostBrowserTimerElapsed.
        /// </summary>
        private void HandleBoostingGFNBrowser()
        {
            if (_browserMonitor.IsGFNBrowsing)
            {
                string gameId = string.Empty;
                string _url = _browserMonitor.GetUrl(
                    _browserMonitor.GetForegroundBoostableBrowser(_currentBrowserApp.ExecutablePath),
                    _browserType);

                if (!string.IsNullOrEmpty(_url))
                {
                    gameId = _browserMonitor.GetQueryString(_url, GFN_URL_PARAMS_GAME_ID);
                }

                App appLaunching = !string.IsNullOrEmpty(gameId)
                    ? _gamesRepository.GetAppByID(gameId)
                    : _currentBrowserApp;

                _boostHelper.BoostGFNGame(_currentBrowserApp, appLaunching);
            }
            else
            {
                _unboostBrowserApp = _currentBrowserApp;
                _unboostBrowserTimer.Start();
            }
        }

        private void UnboostBrowserTimerElapsed(object sender, EventArgs e)
        {
            // Fires once per start; the unboost is skipped if browsing of a boostable page resumed
            // in the meantime.
            _unboostBrowserTimer.Stop();
            if (!_browserMonitor.IsGFNBrowsing)
            {
                $"Unboosting Browser: {_unboostBrowserApp.ExecutablePath}".LogInfo();

                _boostHelper.UnboostGFNGame(_unboostBrowserApp);
            }
        }
        #endregion Tab

        /// <summary>
        /// Uses two independent try blocks, so a failure while boosting does not prevent recording
        /// play time for the app that left the foreground.
        /// </summary>
        private void ForegroundChanged(object sender, ForegroundProcessChangedEventArgs fArgs)
        {
            App app_TO_BOOST_NORMAL = fArgs.New.AppBeingTrack;
            try
            {
                // Tab events belong to the previous browser; they are subscribed again below only
                // if the new app is a supported browser.
                UnsubscribeFromBrowserParentChanged();
                // Leaving a cloud-game page schedules the old browser's unboost and resets the
                // flag before the new app is examined.
                if (_browserMonitor.IsGFNBrowsing)
                {
                    if (_currentBrowserApp != null)
                    {
                        _unboostBrowserApp = _currentBrowserApp;
                        _unboostBrowserTimer.Start();
                    }
                    _browserMonitor.IsGFNBrowsing = false;
                }

                if (app_TO_BOOST_NORMAL != null)
                {
                    // Browser handling applies only when boost-all is enabled and the executable
                    // is a recognized browser.
                    if (_boostHelper.GetIsBoostAllEnabled() &&
                        SupportedBrowsers.IsProcessPathBrowser((app_TO_BOOST_NORMAL.ExecutablePath)))
                    {
                        _currentBrowserApp = app_TO_BOOST_NORMAL;
                        _browserType = SupportedBrowsers.GetBrowserType(app_TO_BOOST_NORMAL.ExecutablePath);

                        SubscribeToBrowserParentChanged();

                        // The browser app's process name is replaced by the browser type name.
                        _currentBrowserApp.GameProcessName = _browserType.ToString();

                        bool isBrowsing = _browserMonitor.IsForegroundBrowserBoostable(app_TO_BOOST_NORMAL.ExecutablePath);

                        $"Found GFN Browser: {isBrowsing} for {app_TO_BOOST_NORMAL.ExecutablePath}".LogInfo();

                        if (isBrowsing)
                        {
                            string gameId = string.Empty;
                            // Here the URL is read using the new foreground process id, whereas
                            // tab changes use the browser's executable path.
                            string _url = _browserMonitor.GetUrl(fArgs.New.ProcessId, _browserType);

                            if (!string.IsNullOrEmpty(_url))
                            {
                                gameId = _browserMonitor.GetQueryString(_url, GFN_URL_PARAMS_GAME_ID);
                            }

                            _browserMonitor.IsGFNBrowsing = true;

                            App appLaunching = !string.IsNullOrEmpty(gameId)
                                ? _gamesRepository.GetAppByID(gameId)
                                : _currentBrowserApp;

                            _boostHelper.BoostGFNGame(_currentBrowserApp, appLaunching);
                        }
                    }

                    // Runs for every new foreground app, whether it is a browser or not.
                    _boostHelper.HandleNotificationAndBoostProcess(app_TO_BOOST_NORMAL, fArgs.New.ProcessName, _gamesRepository);
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex, "Handling Booster");
            }

            try
            {
                // With game awareness off, the current game is cleared and no play time is
                // recorded.
                if (!_gameAwarenessStore.IsGameAwarenessEnabled)
                {
                    GameInfoHelper.Instance.SetCurrentGame(string.Empty);
                    return;
                }
                else if (app_TO_BOOST_NORMAL != null && _gamesRepository.GetAppByID(app_TO_BOOST_NORMAL.ID) != null)
                {
                    this.LogInfo($"GameTimeManager: set current game: {fArgs.New.AppBeingTrack.FriendlyName}");
                    GameInfoHelper.Instance.SetCurrentGame(fArgs.New.AppBeingTrack.FriendlyName);
                }
                else
                {
                    this.LogInfo("GameTimeManager: no current game");
                    GameInfoHelper.Instance.SetCurrentGame(string.Empty);
                }

                if (fArgs.Last == null)
                {
                    return;
                }

                ProcessMonitorEventArgs lastApp = fArgs.Last;
                this.LogInfo($"Got call for foreground {lastApp.ProcessName}");
                App lastAppBeingTracked = lastApp.AppBeingTrack;

                if (lastAppBeingTracked == null)
                {
                    return;
                }

                // Time is recorded only for apps the repository knows; the repository's instance,
                // not the event's, receives the usage totals.
                App mustBeTrackedApp = _gamesRepository.GetAppByID(lastAppBeingTracked.ID);

                if (mustBeTrackedApp == null)
                {
                    return;
                }

                // Seconds are truncated, so 125.9 seconds stores 125.
                _gameTimeLogic.StoreGameTimeForToday(lastAppBeingTracked.ID, (int)lastApp.Duration.TotalSeconds);

                HandleAppUsage(
                    mustBeTrackedApp,
                    DateTimeUtil.GetEpochSeconds(lastApp.StartTime),
                    lastApp.Duration);

                // Without internet, the updated app is cached under CACHE_ID for
                // ProcessCachedItems to upload later.
                if (IXVEVO.Omen.Core.Utilities.Networking.IsInternetAvailable)
                {
                    UploadAppUsage(mustBeTrackedApp);
                }
                else
                {
                    _cache.AddItemToCache(CACHE_ID, mustBeTrackedApp);
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex, "Setting Current Foreground App");
            }
        }

        /// <summary>
        /// Updates the app's usage totals and history in place, then saves the app back to the
        /// repository.
        /// </summary>
        private void HandleAppUsage(App app, long startTime, TimeSpan duration)
        {
            long durationSeconds = (long)duration.TotalSeconds;
            app.TotalUsageLast24Hrs += durationSeconds;
            app.TotalUsageLast7Days += durationSeconds;
            // A zero all-time total is seeded with the 7-day total, which already includes this
            // session. For example, a 7-day total of 1000 plus 300 seconds gives 1300 for both,
            // while an existing all-time total of 5000 becomes 5300.
            app.TotalUsageEntirely += app.TotalUsageEntirely == 0 ? app.TotalUsageLast7Days : durationSeconds;
            app.LastUsedDate = DateTimeUtil.GetCurrentSecondSinceEpochUtc();
            // History is replaced, not appended: it holds only this session, running from
            // startTime to startTime plus the truncated duration.
            app.UsageHistory = new List<GameUsageHistory>
            {
                new()
                {
                    StartTimestamp = startTime,
                    EndTimestamp = startTime + durationSeconds
                }
            };

            _gamesRepository.AddApp(app);
        }

    }
}
