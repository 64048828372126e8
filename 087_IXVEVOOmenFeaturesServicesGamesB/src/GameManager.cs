/*
 * Reacts to foreground-process changes reported by AppTrackingManager: it boosts or unboosts
 * GFN-capable browsers through BoostHelper, marks the current game, and records play time and
 * usage totals for the app that just left the foreground. SetupAsync, started from the
 * constructor, prunes old game time, starts tracking, subscribes ForegroundChanged, replays cached
 * App items when logged in and starts GamePlayTimer, which shares the same game time service.
 * While a supported browser is in front, one timer debounces tab-change events and a second defers
 * unboosting, so a quick return to a boostable tab keeps the boost. ConfigureAiApps separately
 * applies or reverts AI settings on repository apps from a config list.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using ITimer = IXVEVO.Omen.Features.Services.Games.Background.Utils.ITimer;
using System.Threading.Tasks;
using Castle.Core.Internal;
using static IXVEVO.Omen.Core.Common.Events.Mediator;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.RAM;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.DataRepository.Cache;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Background.Utils;
using IXVEVO.Omen.Features.Services.Games.Common;
using IXVEVO.Omen.Features.Services.Games.Common.Booster;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using IXVEVO.Omen.Features.Services.Games.Common.GameTime;
using IXVEVO.Omen.Features.Services.Games.Common.GameTracking;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.UnifiedLogin.Utilities;
using ImTools;
using Timer = System.Timers.Timer;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    internal sealed class GameManager : IDisposable
    {
        /// <summary>
        /// Holds App items under CACHE_ID; ProcessCachedItems drains them and StopTracking clears
        /// them on logout. Dispose sets it to null.
        /// </summary>
        private IXVEVO.Omen.Core.Model.DataRepository.Cache.DbCache _cache;
        private const string CACHE_ID = "97C02038-278C-419E-BF21-D7E208A1A0AF";
        /// <summary>
        /// Becomes true only when AppTrackingManager.StartTracking reports success; SetupAsync
        /// returns early while it is set, and StopTracking resets it.
        /// </summary>
        private bool _setupDone;
        /// <summary>
        /// Serialises OnTabChanged so the check and reset of _onTabChangedTimerExpired happen as
        /// one step.
        /// </summary>
        private readonly object _lock;

        private readonly BoostHelper _boostHelper;
        private readonly Entry.AppUsageDelegate _appUsageDelegate;
        private readonly IFeatureToggle _featureToggle;
        /// <summary>
        /// Delays unboosting a browser that stopped showing a boostable tab; its handler unboosts
        /// only if GFN browsing is still off when it fires.
        /// </summary>
        private readonly Timer _unboostBrowserTimer = new Timer();
        /// <summary>
        /// Debounce window for tab changes: while it runs, further TabChangedEvent calls are
        /// ignored.
        /// </summary>
        private readonly Timer _tabChangedTimer = new Timer();
        private readonly IGameTimeService _gameTimeLogic;
        private readonly IOCCCommonStore _commonStore;
        private readonly IGameAwarenessStore _gameAwarenessStore;
        private readonly IGamesRepository _gamesRepository;
        private readonly GFNBrowserMonitor _browserMonitor;
        private readonly IAppConfigsOptimizer _appConfigsOptimizer;
        private SupportedBrowsers.Types _browserType;
        /// <summary>
        /// _currentBrowserApp is the supported browser last seen in the foreground;
        /// _unboostBrowserApp is captured separately as the target of the pending unboost, so a
        /// later foreground browser does not change what gets unboosted.
        /// </summary>
        private App _currentBrowserApp;
        private App _unboostBrowserApp;
        private readonly GamePlayTimer _gamePlayTimer;
        private readonly GameDataCollectionEventSubscriber _gameDataCollectionEventSubscriber;

        private static int TAB_CHANGED_INTERVAL => 1000;
        private static int UNBOOST_INTERVAL => 5000;
        /// <summary>
        /// Starts true so the first tab change is handled at once.
        /// </summary>
        private bool _onTabChangedTimerExpired = true;
        private readonly CancellationTokenSource _disposeCts =
            new CancellationTokenSource();

        public GameManager(Entry.AppUsageDelegate appUsage,
            IGamesRepository gamesRepository,
            BoostHelper boostHelper,
            ITimer timer,
            IAnalyticsService analyticsService,
            IFileService fileService,
            IFileSystem fileSystem,
            IArchiveService archiveService,
            IJsonSerializer jsonSerializer,
            IFileUploader fileUploader,
            ISystemInfoProvider systemInfoProvider,
            IFeatureToggle featureToggle,
            IPrivacyConfiguration privacyConfiguration,
            Func<AiConfig> aiConfigFactory,
            IAppConfigsProvider appConfigsProvider,
            IAppConfigsOptimizer appConfigsOptimizer,
            Status ramStatus)
        {
            _featureToggle = featureToggle;
            _cache = new DbCache();
            _appUsageDelegate = appUsage;
            _gamesRepository = gamesRepository;
            // The same _gameTimeLogic instance is handed to GamePlayTimer below, so foreground
            // tracking and daily reporting use one game time service.
            _gameTimeLogic = new GameTimeService(new GameTimeDataRepository(false), new GameAwarenessStore());
            _commonStore = new OCCCommonStore();
            _gameAwarenessStore = new GameAwarenessStore();
            _appConfigsOptimizer = appConfigsOptimizer;
            _boostHelper = boostHelper;
            _browserMonitor = new GFNBrowserMonitor();
            _lock = new object();
            _gamePlayTimer = new GamePlayTimer(_gameTimeLogic, gamesRepository);
            _gameDataCollectionEventSubscriber = new GameDataCollectionEventSubscriber(featureToggle,
                privacyConfiguration, _gamesRepository, timer, analyticsService, fileService, fileSystem,
                archiveService, jsonSerializer, fileUploader, _boostHelper, systemInfoProvider, aiConfigFactory,
                appConfigsProvider, ramStatus);
            // The returned task is not awaited, so setup continues after the constructor returns.
            SetupAsync();
            // Both handlers call Stop on their timer, so each Start leads to a single elapsed
            // callback.
            _tabChangedTimer.Elapsed += TabChangedTimerElapsed;
            _tabChangedTimer.Interval += TAB_CHANGED_INTERVAL;
            _unboostBrowserTimer.Elapsed += UnboostBrowserTimerElapsed;
            _unboostBrowserTimer.Interval += UNBOOST_INTERVAL;
        }

        /// <summary>
        /// Guarded by _setupDone, so it completes once per successful tracking start; StopTracking
        /// clears the flag to allow another run. Old game time is pruned before tracking begins,
        /// and cached usage is replayed only for a logged-in user.
        /// </summary>
        public async Task SetupAsync()
        {
            if(_setupDone)
            {
                return;
            }

            _gameTimeLogic.DeleteOlderGameTime();
            _setupDone = await AppTrackingManager.Instance.StartTracking();
            AppTrackingManager.Instance.Subscribe(this.ForegroundChanged);

            if(_commonStore.IsLoggedIn)
            {
                ProcessCachedItems();
            }

            SetGameTimeStartTime();
            SetupLocalGameTime();
            _gamePlayTimer.Start();
        }

        /// <summary>
        /// Logged-out users always get local game time; logged-in users get it only once the
        /// service reports enough local data. Nothing here switches it back off.
        /// </summary>
        public void SetupLocalGameTime()
        {
            if(_commonStore.IsLoggedIn)
            {
                if(!_gameAwarenessStore.EnableLocalGameTime && _gameTimeLogic.HaveEnoughDataLocally())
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
            // Zero or the store default of -1 means the start time was never recorded. Once set,
            // it is kept across restarts.
            if(_gameAwarenessStore.AwarenessStartTime <= 0)
            {
                _gameAwarenessStore.AwarenessStartTime = DateTimeUtil.GetEpochSeconds(DateTime.UtcNow);
            }
        }

        /// <summary>
        /// Deleting the cache only on logout keeps a logged-in user's pending usage for the next
        /// ProcessCachedItems run.
        /// </summary>
        public async Task StopTracking(bool hasLoggedOut)
        {
            await AppTrackingManager.Instance.StopMonitoring();
            _setupDone = false;
            if(hasLoggedOut)
            {
                _cache.DeleteCacheItems(CACHE_ID);
            }
        }

        /// <summary>
        /// Foreground events are detached and the play-time timer stopped before the cache is
        /// disposed and nulled, then pending work tied to _disposeCts is cancelled.
        /// </summary>
        public void Dispose()
        {
            AppTrackingManager.Instance.Unsubscribe(this.ForegroundChanged);

            _gamePlayTimer.Stop();

            _cache?.Dispose();
            _cache = null;

            _disposeCts.Cancel();
            _disposeCts.Dispose();
        }

        /// <summary>
        /// Replays each cached App through the usage delegate, then clears the whole CACHE_ID
        /// group, so non-App items are dropped along with it. An empty cache leaves nothing to
        /// delete.
        /// </summary>
        public void ProcessCachedItems()
        {
            var items = _cache.GetCacheItems(CACHE_ID);
            if(items.Count > 0)
            {
                foreach(var item in items)
                {
                    if(item is App appItem)
                    {
                        SaveAppUsage(appItem);
                    }
                }

                _cache.DeleteCacheItems(CACHE_ID);
            }
        }

        /// <summary>
        /// Runs only when the AI feature is enabled and the AI_GAMES config yields a non-empty
        /// list; the time taken by the database update is logged.
        /// </summary>
        public async Task ConfigureAiApps()
        {
            if(_featureToggle.ShouldEnableOmenAIMvp() && ConfigAccess.RetrieveConfigValue(OmenAIConstants.AI_GAMES, out List<AIAppData> aiApps)
                                                      && !aiApps.IsNullOrEmpty())
            {
                var stopwatch = new System.Diagnostics.Stopwatch();
                stopwatch.Start();
                await SetAIAppsInDBAsync(aiApps);
                stopwatch.Stop();
                this.LogInfo($"AI Apps Configured in {stopwatch.ElapsedMilliseconds} ms");
            }
        }

        /// <summary>
        /// Folders returned for the metadata IDs are skipped. ENABLE stamps ENABLED_ITERATION only
        /// when no iteration is set, so an existing iteration is kept. REVERT leaves apps with no
        /// iteration alone, clears the marker directly, and for any other iteration first asks the
        /// optimizer to revert configs, clearing the iteration only if that succeeds. Only changed
        /// apps are written back with AddApp.
        /// </summary>
        private async Task SetAIAppsInDBAsync(IEnumerable<AIAppData> aiApps)
        {
            var appsToBeConfigured = _gamesRepository.GetGamesByMetadataID(aiApps.Select(x => x.MetadataID))
                .Where(x => x.NodeType != IXVEVO.Omen.Core.Model.AppIndexer.Models.NodeType.Folder);
            foreach(var app in appsToBeConfigured)
            {
                var isAppModified = false;
                // FindFirst takes the first config entry for the metadata ID, so any later
                // duplicate entries are ignored.
                var aiApp = aiApps.FindFirst(x => x.MetadataID == app.MetadataId);
                if(aiApp != null)
                {
                    if(aiApp.State == OmenAIConstants.ENABLE)
                    {
                        if(string.IsNullOrEmpty(app.OmenAIIteration))
                        {
                            app.OmenAIIteration = OmenAIConstants.ENABLED_ITERATION;
                            isAppModified = true;
                        }
                    }
                    else if(aiApp.State == OmenAIConstants.REVERT)
                    {
                        if(string.IsNullOrEmpty(app.OmenAIIteration))
                        {
                            continue;
                        }

                        if(app.OmenAIIteration == OmenAIConstants.ENABLED_ITERATION)
                        {
                            app.OmenAIIteration = string.Empty;
                            isAppModified = true;
                        }
                        else if(await _appConfigsOptimizer.RevertAppConfigsAsync(app))
                        {
                            app.OmenAIIteration = string.Empty; // Since this func doesn't update the metadata file with the changes done, we'll update it separately
                            isAppModified = true;
                        }
                    }

                    if(isAppModified)
                    {
                        _gamesRepository.AddApp(app);
                    }
                }
            }
        }

        /// <summary>
        /// With no delegate supplied, usage is simply not forwarded.
        /// </summary>
        private void SaveAppUsage(App app)
        {
            _appUsageDelegate?.Invoke(app);
        }

        /// <summary>
        /// Unsubscribing first avoids registering OnTabChanged a second time when a browser comes
        /// to the foreground again.
        /// </summary>
        private void SubscribeToBrowserParentChanged()
        {
            UnsubscribeFromBrowserParentChanged();
            EventAggregator.GetEvent<TabChangedEvent>().Subscribe(OnTabChanged);
        }

        private void UnsubscribeFromBrowserParentChanged()
        {
            EventAggregator.GetEvent<TabChangedEvent>().Unsubscribe(OnTabChanged);
        }

        private void TabChangedTimerElapsed(object sender, EventArgs e)
        {
            _tabChangedTimer.Stop();
            _onTabChangedTimerExpired = true;
        }

        /// <summary>
        /// Handles at most one tab change per debounce window. The browser is rechecked, and
        /// boosting changes only when the result differs from IsGFNBrowsing: boostable while
        /// IsGFNBrowsing is false boosts at once, and not boostable while it is true schedules an
        /// unboost.
        /// </summary>
        private void OnTabChanged(IntPtr windowHandle)
        {
            lock (_lock)
            {
                if(_onTabChangedTimerExpired == false)
                {
                    return;
                }
                _onTabChangedTimerExpired = false;
                var isBoostable = _browserMonitor.IsForegroundBrowserBoostable($"{_browserType}");
                _tabChangedTimer.Start();
                
                if(isBoostable != _browserMonitor.IsGFNBrowsing)
                {
                    _browserMonitor.IsGFNBrowsing = isBoostable;
                    HandleBoostingGFNBrowser();
                }
            }
        }

        /// <summary>
        /// Boosting is immediate; unboosting is deferred through _unboostBrowserTimer, with the
        /// browser captured now.
        /// </summary>
        private void HandleBoostingGFNBrowser()
        {
            if(_browserMonitor.IsGFNBrowsing)
            {
                _boostHelper.BoostGFNGame(_currentBrowserApp);
            }
            else
            {
                _unboostBrowserApp = _currentBrowserApp;
                _unboostBrowserTimer.Start();
            }
        }

        /// <summary>
        /// If the browser became boostable again during the delay, IsGFNBrowsing is true and the
        /// unboost is skipped.
        /// </summary>
        private void UnboostBrowserTimerElapsed(object sender, EventArgs e)
        {
            _unboostBrowserTimer.Stop();
            if(!_browserMonitor.IsGFNBrowsing)
            {
                ("Unboosting Browser: " + _unboostBrowserApp.ExecutablePath).LogInfo("");
                _boostHelper.UnboostGFNGame(_unboostBrowserApp);
            }
        }


        /// <summary>
        /// Two separate try blocks keep a booster failure from stopping game-time recording, and
        /// the reverse.
        /// </summary>
        private void ForegroundChanged(object sender, ForegroundProcessChangedEventArgs fArgs)
        {
            var newApp = fArgs.New.AppBeingTrack;
            try
            {
                // Tab events belong to the browser in front, so they are dropped before deciding
                // about the new app and re-subscribed only if it is a supported browser.
                UnsubscribeFromBrowserParentChanged();
                // Leaving a GFN-boosted browser schedules its unboost rather than unboosting at
                // once.
                if(_browserMonitor.IsGFNBrowsing)
                {
                    if(_currentBrowserApp != null)
                    {
                        _unboostBrowserApp = _currentBrowserApp;
                        _unboostBrowserTimer.Start();
                    }
                    _browserMonitor.IsGFNBrowsing = false;
                }

                if(newApp != null)
                {
                    // Checking Whether Game boosting is Enabled
                    if(_boostHelper.GetIsBoostAllEnabled() && SupportedBrowsers.IsProcessPathBrowser(newApp.ExecutablePath))
                    {
                        _currentBrowserApp = newApp;
                        _browserType = SupportedBrowsers.GetBrowserType(newApp.ExecutablePath);
                        SubscribeToBrowserParentChanged();
                        // GameProcessName is set to the browser type name before BoostGFNGame
                        // receives the app.
                        _currentBrowserApp.GameProcessName = _browserType.ToString();
                        var isBrowsing = _browserMonitor.IsForegroundBrowserBoostable(newApp.ExecutablePath);
                        $"Found GFN Browser: {isBrowsing} for {newApp.ExecutablePath}".LogInfo("");
                        if(isBrowsing)
                        {
                            _browserMonitor.IsGFNBrowsing = true;
                            _boostHelper.BoostGFNGame(_currentBrowserApp);
                        }
                    }

                    // Runs for every non-null foreground app, browser or not.
                    _boostHelper.HandleNotificationAndBoostProcess(newApp, fArgs.New.ProcessName, _gamesRepository);
                }
            }
            catch(Exception ex)
            {
                this.LogException(ex, "Handling Booster");
            }

            try
            {
                // With game awareness off, the current game is cleared and no play time is
                // recorded for the previous app.
                if(!_gameAwarenessStore.IsGameAwarenessEnabled)
                {
                    GameInfoHelper.Instance.SetCurrentGame("");
                    return;
                }

                // Only apps present in the games repository count as the current game.
                if((newApp != null) && (_gamesRepository.GetAppByID(newApp.ID) != null))
                {
                    this.LogInfo($"Set current game: {fArgs.New.AppBeingTrack.FriendlyName}");
                    GameInfoHelper.Instance.SetCurrentGame(fArgs.New.AppBeingTrack.FriendlyName);
                }
                else
                {
                    this.LogInfo("No current game");
                    GameInfoHelper.Instance.SetCurrentGame("");
                }

                // Play time is recorded for the app that just left the foreground, which is absent
                // on the first event.
                if(fArgs.Last == null)
                {
                    return;
                }

                var appInfo = fArgs.Last;
                this.LogInfo($"Got call for foreground {appInfo.ProcessName}");

                var app = appInfo.AppBeingTrack;
                if(app == null)
                {
                    return;
                }

                var games = _gamesRepository.GetAppByID(app.ID);
                if(games == null)
                {
                    return;
                }

                this.LogInfo(
                    $"[GamePlayTime Auto Test] {{ \"FriendlyName\": \"{games.FriendlyName}\", \"Platform\":\"{games.Launcher}\",  \"MetaDataId\": \"{games.GetMetaDataId()}\", \"Duration\": {appInfo.Duration.TotalSeconds}, \"Time\": \"{DateTime.Now}\" }}");

                // Duration is truncated to whole seconds; the daily total, the app's usage
                // counters and the usage delegate are updated in that order.
                _gameTimeLogic.StoreGameTimeForToday(app.ID, (int)appInfo.Duration.TotalSeconds);
                HandleAppUsage(games, DateTimeUtil.GetEpochSeconds(appInfo.StartTime), appInfo.Duration);
                SaveAppUsage(games);
            }
            catch(Exception ex)
            {
                this.LogException(ex, "Setting Current Foreground App");
            }
        }

        /// <summary>
        /// Adds the session to the 24-hour and 7-day totals. A lifetime total that is still zero
        /// takes the 7-day total, which already includes this session: for example, 90.7 s
        /// truncates to 90 and a 7-day total of 300 becomes 390, so an empty lifetime total becomes
        /// 390, while a lifetime total of 1000 becomes 1090.
        /// </summary>
        private void HandleAppUsage(App app, long startTime, TimeSpan duration)
        {
            long durationInSeconds = (long)duration.TotalSeconds;
            app.TotalUsageLast24Hrs += durationInSeconds;
            app.TotalUsageLast7Days += durationInSeconds;
            app.TotalUsageEntirely += app.TotalUsageEntirely == 0 ? app.TotalUsageLast7Days : durationInSeconds;
            app.LastUsedDate = DateTimeUtil.GetCurrentSecondSinceEpochUtc();

            // UsageHistory is replaced, not appended, so the saved app carries only this session;
            // a 90 s session starting at 1000 gives an end of 1090.
            app.UsageHistory = new List<GameUsageHistory>
            {
                new GameUsageHistory
                {
                    StartTimestamp = startTime,
                    EndTimestamp = startTime + durationInSeconds,
                },
            };

            _gamesRepository.AddApp(app);
        }
    }
}
