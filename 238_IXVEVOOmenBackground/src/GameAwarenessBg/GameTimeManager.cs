/*
 * Watches which app is in the foreground, records play time for known games and hands usage
 * records to a delegate supplied by the caller. The constructor starts Setup in the background.
 * Setup removes old game time, starts foreground tracking, subscribes ForegroundChanged, uploads
 * cached usage when logged in, stamps the awareness start time and decides whether local game time
 * is enabled. On each foreground change, the handler sets the current game name and runs boost
 * handling. For the app that just left the foreground, it stores today's seconds and updates the
 * usage totals in the repository, then uploads the record or caches it when offline. StopTracking
 * and Dispose undo the tracking; logging out also clears the cache.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.ConsentManager;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataRepository.Cache;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.GameTracking;
using IXVEVO.Omen.GamesCommonLib.GameTime;
using IXVEVO.Omen.GamesCommonLib.Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static IXVEVO.Omen.Background.GameAwarenessBg.Entry;

namespace IXVEVO.Omen.Background.GameAwarenessBg
{
    /// <summary>
    /// This classes is created in PC/HW Background GameAwarness project for the Omen GameTime Background process. It is used in Entry.cs file using GameTimeManager accepting delegation method
    /// from GamesAwarnessBg application project.
    /// This class will handling the tracking games action, cach handling the game time and calling the analytics functions to handling the analytics events.
    /// </summary>
    internal class GameTimeManager
    {
        /// <summary>
        /// Single key under which offline usage records are stored, read back and deleted.
        /// </summary>
        const string CacheID = "97C02038-278C-419E-BF21-D7E208A1A0AF";
        private DbCache _cache;
        /// <summary>
        /// Takes StartTracking's result, so if tracking fails to start, a later Setup call runs
        /// every step again; StopTracking resets it for the same reason.
        /// </summary>
        private bool _setupdone;
        private readonly BoostHelper _boostHelper;
        private readonly AppUsageDelegate _appUsageDelegate;
        private readonly IGameTimeService _gameTimeLogic;
        private readonly IOCCCommonStore _commonStore;
        private readonly IGameAwarenessStore _gameAwarenessStore;
        private readonly IGamesRepository _gamesRepository;

        /// <summary>
        /// Setup runs on a pool thread and is not awaited, so the constructor returns before
        /// tracking has started, and any exception from Setup is not seen here.
        /// </summary>
        public GameTimeManager(AppUsageDelegate appUsage, IGamesRepository gamesRepository)
        {
            _cache = new DbCache();
            _appUsageDelegate = appUsage;
            _gameTimeLogic = new GameTimeService(new GameTimeDataRepository(false), new GameAwarenessStore());
            _commonStore = new OCCCommonStore();
            _gameAwarenessStore = new GameAwarenessStore();
            _gamesRepository = gamesRepository;
            _boostHelper = new BoostHelper();
            Task.Run(async () =>
            {
                await Setup();
            });
        }

        public async Task Setup()
        {
            if (_setupdone == false)
            {
                _gameTimeLogic.DeleteOlderGameTime();

                // The handler is subscribed whatever StartTracking returned.
                _setupdone = await AppTrackingManager.Instance.StartTracking();
                AppTrackingManager.Instance.Subscribe(ForegroundChanged);
                if (_commonStore.IsLoggedIn)
                {
                    // Cached usage is sent only while logged in; otherwise it stays cached for a
                    // later Setup.
                    ProcessCachedItems();
                }

                SetGameTimeStartTime();

                // Multiple accounts and Local Game Time
                SetupLocalGameTime();
            }
        }

        /// <summary>
        /// When logged in, local game time is switched on only once enough local data exists, and
        /// this method never switches it off. When logged out, it is switched on unconditionally.
        /// </summary>
        public void SetupLocalGameTime()
        {
            if (_commonStore.IsLoggedIn)
            {
                if (!_gameAwarenessStore.EnableLocalGameTime && _gameTimeLogic.HaveEnoughDataLocally())
                {
                    _gameAwarenessStore.EnableLocalGameTime = true;
                }
            }
            else
            {
                // Enable Game Time local by default
                // Our server calculation will ignore the value starting from the second account of the same machine.
                _gameAwarenessStore.EnableLocalGameTime = true;
            }
        }

        private void SetGameTimeStartTime()
        {
            // Zero or the store default of -1 means unset, so the start time is written once. It is
            // stored as epoch seconds of the local time.
            if (_gameAwarenessStore.AwarenessStartTime <= 0)
            {
                _gameAwarenessStore.AwarenessStartTime = DateTimeUtil.GetEpochSeconds(DateTime.Now);
            }
        }

        public async Task StopTracking(bool hasLoggedOut)
        {
            // Clearing the flag after stopping lets the next Setup call run the full sequence
            // again.
            await AppTrackingManager.Instance.StopMonitioring();
            _setupdone = false;

            // Once logged out, clear cache
            if (hasLoggedOut)
            {
                // A plain stop keeps the cache so offline records can still be uploaded on a later
                // logged-in Setup.
                _cache.DeleteCacheItems(CacheID);
            }
        }

        public void Dispose()
        {
            ConsentChangesListener.Instance.Stop();
            AppTrackingManager.Instance.Unsubscribe(ForegroundChanged);
            _cache?.Dispose();
            _cache = null;
        }

        public void ProcessCachedItems()
        {
            // Items that are not App are skipped but still deleted with the rest after the loop.
            List<object> items = _cache.GetCacheItems(CacheID);
            if (items.Count > 0)
            {
                foreach (var item in items)
                {
                    var app = item as App;
                    if (app != null)
                    {
                        UploadAppUsage(app);
                    }
                }
                _cache.DeleteCacheItems(CacheID);
            }
        }
        private void UploadAppUsage(App app)
        {
            _appUsageDelegate?.Invoke(app);
        }

        /// <summary>
        /// Boost handling runs for any tracked foreground app before the game awareness check, so
        /// it happens even when awareness is disabled.
        /// </summary>
        private void ForegroundChanged(object sender, ForegroundProcessChangedEventArgs fArgs)
        {
            if (fArgs.New.AppBeingTrack != null)
            {
                _boostHelper.HandleNotificationAndBoostProcess(fArgs.New.AppBeingTrack, fArgs.New.ProcessName, _gamesRepository);
            }
            // Skip the logic if the Game Awareness is disabled
            if (!_gameAwarenessStore.IsGameAwarenessEnabled)
            {
                UnifiedLogin.Utilities.GameInfoHelper.Instance.SetCurrentGame(string.Empty);
                return;
            }
            var newApp = fArgs.New;
            // The current game is set only when the tracked app is also known to the repository;
            // otherwise it is cleared to an empty name.
            var newApps = newApp.AppBeingTrack != null ? _gamesRepository.GetAppByID(newApp.AppBeingTrack.ID) : null;

            if (newApps != null)
            {
                this.LogInfo("GameTimeManager: set current game: " + newApp.AppBeingTrack.FriendlyName);
                UnifiedLogin.Utilities.GameInfoHelper.Instance.SetCurrentGame(fArgs.New.AppBeingTrack.FriendlyName);
            }
            else
            {
                this.LogInfo("GameTimeManager: no current game");
                UnifiedLogin.Utilities.GameInfoHelper.Instance.SetCurrentGame(string.Empty);
            }

            // Last is the process that has just left the foreground, so its Duration is the time
            // just spent in it.
            if (fArgs.Last != null)
            {
                var oldProcess = fArgs.Last;
                this.LogInfo("Got call for foreground " + oldProcess.ProcessName);

                var oldApp = oldProcess.AppBeingTrack;
                if (oldApp != null)
                {
                    var fullApp = _gamesRepository.GetAppByID(oldApp.ID);
                    if (fullApp != null)
                    {
                        // The cast truncates to whole seconds, so 90.7 seconds is stored as 90.
                        _gameTimeLogic.StoreGameTimeForToday(oldApp.ID, (int)oldProcess.Duration.TotalSeconds);
                        HandleAppUsage(fullApp, DateTimeUtil.GetEpochSeconds(oldProcess.StartTime), oldProcess.Duration);
                        // Offline records go to the cache and are sent by ProcessCachedItems at a
                        // later logged-in Setup.
                        if (Networking.IsInternetAvailable)
                        {
                            UploadAppUsage(fullApp);
                        }
                        else
                        {
                            _cache.AddItemToCache(CacheID, fullApp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Example: a duration of 600 s with a 24-hour total of 100 and a 7-day total of 1000 gives
        /// 700 and 1600. A lifetime total of 0 is seeded from the new 7-day total (1600); otherwise
        /// it grows by 600. The usage history is replaced by one entry from start to start + 600
        /// before the app is written back.
        /// </summary>
        private void HandleAppUsage(App app, long startTime, TimeSpan duration)
        {
            long seconds = (long)duration.TotalSeconds;
            app.TotalUsageLast24Hrs += seconds;
            app.TotalUsageLast7Days += seconds;
            if (app.TotalUsageEntirely == 0)
            {
                app.TotalUsageEntirely = app.TotalUsageLast7Days;
            }
            else
            {
                app.TotalUsageEntirely += seconds;
            }
            app.LastUsedDate = DateTimeUtil.GetCurrentSecondSinceEpochUtc();
            app.UsageHistory = new List<GameUsageHistory>() { new GameUsageHistory { StartTimestamp = startTime, EndTimestamp = startTime + seconds } };
            _gamesRepository.AddApp(app);
        }
    }
}
