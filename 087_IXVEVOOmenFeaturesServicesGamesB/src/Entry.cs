/*
 * Builds and maintains the games list in a background entry, exchanges messages with a foreground
 * process over named pipes, and pauses or resumes app tracking on power and lock events. The
 * constructor wires the repository, optimizers and managers together by hand and subscribes to
 * three config events. Initial starts the pipe server and, unless exactly one foreground process
 * is running, starts SetupGamesList, optionally followed by background config optimization.
 * SetupGamesList merges locally indexed games with a second source, verifies them against the
 * cloud when online, marks new games and expires old ones, then notifies the foreground. Incoming
 * pipe messages are dispatched in ProcessPipeMessage, and outgoing ones go through
 * SendToForeground, which gates _pipeClient with a semaphore.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.AppIndexer;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Notification;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Features.Services.Games.Background.Events;
using IXVEVO.Omen.Features.Services.Games.Background.Providers;
using IXVEVO.Omen.Features.Services.Games.Background.Providers.Collections;
using IXVEVO.Omen.Features.Services.Games.Background.Utils;
using IXVEVO.Omen.Features.Services.Games.Common.Api;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Pipe;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Features.Services.Games.Background.Properties;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Common.GameTracking;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    /// <summary>
    /// Overrides Initial, Dispose, PowerEvent, UserLock and UserUnlock from BaseEntry. Most other
    /// members are private and are reached from those overrides, the constructor's subscriptions or
    /// the pipe callback.
    /// </summary>
    public sealed class Entry : BaseEntry
    {
        #region Constants
        /// <summary>
        /// Settings key for the new-games count sent to the menu. HandleNewGamesAdded raises it.
        /// The expiry step in SetupGamesList lowers it only when the all-new total drops below it.
        /// </summary>
        private static string NEW_GAMES_MENU_VALUE => "NewGamesMenuValue";
        /// <summary>
        /// Settings key for the running total of recently added games. Whenever games expire and
        /// the stored value is positive, it is reduced by the number of expired games.
        /// </summary>
        private static string ALL_NEW_GAMES_MENU_VALUE => "AllNewGamesMenuValue";
        /// <summary>
        /// Used as the PromotedPage of the new-games notification.
        /// </summary>
        private static string MY_GAMES => "MY_GAMES";
        /// <summary>
        /// Timeout passed to SendMsgAsync for the menu-count message. SendToForeground passes -1
        /// instead.
        /// </summary>
        private static int PIPE_TIMEOUT => 300000;
        /// <summary>
        /// Settings key polled by SendNewGamesAnalytics. Analytics for new games are sent only
        /// after it reads 1.
        /// </summary>
        private static string ANALYTICS_INITIALIZED => "AnalyticsInitialized";
        #endregion
        #region Services, Providers and Collectors
        /// <summary>
        /// Hands every received object to OnReceiveMsg. It is created in the constructor but
        /// started only in Initial.
        /// </summary>
        private readonly PipeServer _pipeServer;
        /// <summary>
        /// Outgoing pipe to the foreground. All sends on it go through SendToForeground under
        /// _pipeClientLock.
        /// </summary>
        private readonly PipeClient _pipeClient = new SecurePipeClient("IXVEVO.Omen.Background.GameAwarenessFg", false);
        /// <summary>
        /// Initial count of 1. SendToForeground uses it through TryRunFuncWithLockAsync to gate
        /// access to _pipeClient.
        /// </summary>
        private readonly SemaphoreSlim _pipeClientLock = new(1);
        /// <summary>
        /// Its token goes to the FileUploader and to both optimize-mediator calls. Dispose cancels
        /// it and then disposes it.
        /// </summary>
        private readonly CancellationTokenSource _disposeCts = new();
        /// <summary>
        /// One file system instance shared by AppConfigsProvider, GameManager and
        /// PopulateGamesDatabase.
        /// </summary>
        private readonly IFileSystem _fileSystem = new FileSystem();
        /// <summary>
        /// Decides whether the top-games list is sent during setup and whether background
        /// optimization starts in Initial.
        /// </summary>
        private readonly IFeatureToggle _featureToggle = FeatureToggle.Instance;
        #endregion
        #region Managers
        private readonly GameManager _gameManager;
        private readonly GameListManager _gameListManager;
        /// <summary>
        /// A single repository instance shared by the optimizer, GameManager, the optimize mediator
        /// and GameListService, so all of them work on the same store.
        /// </summary>
        private readonly IGamesRepository _gamesLiteRepository;
        private readonly AppConfigsOptimizeMediator _appConfigsOptimizeMediator;
        private readonly IAppConfigsOptimizer _appConfigsOptimizer;
        /// <summary>
        /// Singleton tracker. It is paused and resumed by power and lock events, and refreshed
        /// after setup and on GAME_LIST_CHANGED.
        /// </summary>
        private readonly AppTrackingManager _appTrackingManager = AppTrackingManager.Instance;
        private readonly IEventAggregator _eventAggregator;
        #endregion
        #region Private Fields
        /// <summary>
        /// Guards only the check-and-set of _isFetchingList at the start of SetupGamesList.
        /// </summary>
        private readonly object _setupGameListLock = new object();
        /// <summary>
        /// Holds the last fetched top-games list so SendUpdatedGooglePlayTopGamesToForeground can
        /// send it. It starts empty.
        /// </summary>
        private IList<App> _topGooglePlayGamesCache = new List<App>();

        /// <summary>
        /// True while a SetupGamesList run is in progress. Any later call returns at once, so a
        /// REFRESH that arrives mid-run is dropped, not queued.
        /// </summary>
        private bool _isFetchingList;
        #endregion

        /// <summary>
        /// Shares the file service, registry, JSON serializer, system info provider and boost
        /// helper across consumers. _eventAggregator must be assigned before the optimizer is built
        /// and before the subscriptions below use it.
        /// </summary>
        public Entry()
        {
            FileService fileService = new FileService();
            IRegistryService registry = new WindowsRegistryService();
            var iGameIndexerCollection = new GameIndexerCollection();
            var platformUserProviderCollection = new PlatformUserProviderCollection(registry);
            _gamesLiteRepository = new GamesLiteRepository(GamesLiteRepository.DefaultDatabaseName);
            var appConfigsProvider = new AppConfigsProvider(_fileSystem, iGameIndexerCollection, platformUserProviderCollection);
            _eventAggregator = Mediator.EventAggregator;
            _appConfigsOptimizer = new AppConfigsOptimizer( registry, _gamesLiteRepository,  _eventAggregator );

            // Each config event is forwarded to the foreground as a pipe message carrying the
            // metadata id. None of the three sends is awaited.
            _eventAggregator.Subscribe<OmenAIConfigRevertSuccessful, string>(OnRevertRequestAppliedSuccessfully);
            _eventAggregator.Subscribe<OmenAIConfigRevertSaved, string>(OnRevertRequestSavedForLater);
            _eventAggregator.Subscribe<OmenAIConfigOptimizationApplied, string>(OnOptimizationApplied);

            SystemInfoProvider systemInfoProvider = new SystemInfoProvider();
            JsonSerializer jsonSerializer = new JsonSerializer();
            OmenAnalyticsWebService omenAnalyticsWebService = new OmenAnalyticsWebService(new System.Net.Http.HttpClient(), fileService, jsonSerializer, systemInfoProvider, AnalyticsLocator.AnalyticsService);
                BoostHelper boostHelper = new BoostHelper(new BoostService(registry), Mediator.EventAggregator, _featureToggle, PrivacyConfigurationSingleton.Instance);
            // UploadAppUsage and GetAiConfig are passed in as callbacks, along with the shared
            // repository, optimizer and the uploader tied to _disposeCts.
            _gameManager = new GameManager(UploadAppUsage,
                                           _gamesLiteRepository,
                                           boostHelper,
                                           new TimerWrapper(),
                                           AnalyticsLocator.AnalyticsService,
                                           fileService,
                                           _fileSystem,
                                           new ArchiveService(),
                                           jsonSerializer,
                                           new FileUploader(fileService,
                                                            AnalyticsLocator.AnalyticsService,
                                                            omenAnalyticsWebService,
                                                            _disposeCts.Token),
                                                            systemInfoProvider,
                                                            _featureToggle,
                                                            PrivacyConfigurationSingleton.Instance, 
                                                            GetAiConfig, 
                                                            appConfigsProvider,
                                                            _appConfigsOptimizer,
                                                            new Core.Common.Utilities.SystemAdvPerformanceHelper.RAM.Status());

            // Shares the boost helper, repository, provider, web service and optimizer with
            // GameManager, but gets its own RAM status instance.
            _appConfigsOptimizeMediator = new AppConfigsOptimizeMediator(
                                                                        boostHelper, 
                                                                        _gamesLiteRepository,
                                                                        systemInfoProvider,
                                                                        GetAiConfig, 
                                                                        appConfigsProvider,
                                                                        omenAnalyticsWebService,
                                                                        _appConfigsOptimizer,
                                                                        registry,
                                                                        new Core.Common.Utilities.SystemAdvPerformanceHelper.RAM.Status(),
                                                                        new OmenAIToggleHelper(registry, _eventAggregator));
            // Builds its settings provider on a new WindowsRegistryService, not on the shared
            // registry instance.
            LocalGameCollector _localGameCollector = new LocalGameCollector(new OmenCommandCenterSettingsProvider(new WindowsRegistryService()), new OCCCommonStore());

            GameListService _gameListService = new GameListService(_gamesLiteRepository, new GamesApi());
            var appIndexer = new AppsIndexer(iGameIndexerCollection);
            _gameListManager = new GameListManager(_localGameCollector,  _gameListService, _featureToggle, appIndexer);

            _pipeServer = new SecurePipeServer("IXVEVO.Omen.Background.GameAwarenessBg", OnReceiveMsg, true);
        }

        /// <summary>
        /// Always returns true. The pipe server starts before the foreground check, so it is
        /// listening even when setup is skipped.
        /// </summary>
        public override bool Initial()
        {
            this.LogTrace();
            Networking.NetworkStateChanged += OnNetworkStateChanged;
            _pipeServer.StartServer();
            this.LogInfo("My Games pipe server started.");
            // When exactly one foreground process exists, no list setup runs here. A later REFRESH
            // message can still start it.
            if (IsForegroundProcessRunning())
            {
                return true;
            }

            // offload to background thread, to avoid blocking the host startup process
            var setupGameListTask = SetupGamesList();

            // Only start optimization if the feature flag is enabled
            if (_featureToggle.ShouldEnableOmenAIMvp())
            {
                // Start the app config optimization in the background after SetupGamesList completes
                _ = setupGameListTask.ContinueWith(_ =>
                _appConfigsOptimizeMediator.StartOptimizingAppConfigsInBackgroundAsync(_disposeCts.Token),
                TaskContinuationOptions.LongRunning).Unwrap();
            }

            return true;
        }

        private static bool IsForegroundProcessRunning()
        {
            // Matches processes by name. Zero matches and two or more matches both return false.
            return 1 == System.Diagnostics.Process.GetProcessesByName(Constants.FOREGROUND_APP_EXE_NAME).Length;
        }

        private async Task SetupGamesList()
        {
            // Check-and-set under the lock so two concurrent callers cannot both proceed. A caller
            // that finds a run in progress returns without touching the flag.
            lock (_setupGameListLock)
            {
                if (_isFetchingList)
                {
                    return;
                }
                _isFetchingList = true;
            }
            try
            {

            // The top-games send is started first and not awaited, independently of the rest of
            // setup.
            if (_featureToggle.ShouldEnableGooglePlayGames())
            {
                SendGooglePlayTopGamesToForeground();
            }

            var localAppsTask = _gameListManager.GetLocalAppsAsync();
            var gfnAppsTask = _gameListManager.GetGeForceNowGamesAsync();
            // Both sources load concurrently. The .Result reads below do not block, because
            // WhenAll has already completed.
            await Task.WhenAll(localAppsTask, gfnAppsTask).ConfigureAwait(false);

            var localApps = localAppsTask.Result;
            var gfnApps = gfnAppsTask.Result;
            // Offline, or when verification returns null, only local game-type apps are stored.
            // The new-game marking, expiry and counters below are skipped on that path.
            if (Networking.IsInternetAvailable)
            {
                var updatedApps = await _gameListManager.VerifyGamesFromAppsAsync(localApps).ConfigureAwait(false);
                if (updatedApps == null)
                {
                    this.LogInfo("Could not get updated list from the cloud. Adding locally indexed games to database.");
                    UpdateGamesLocally(localApps);
                }
                else
                {
                    // Games from the second source are appended to the cloud-verified list without
                    // verification.
                    var newGames = updatedApps.Concat(gfnApps).ToList();
                    var gamesDb = _gamesLiteRepository.GetAllApps();

                    // Names are cleaned in place before comparison and storage, so the database
                    // receives the cleaned names.
                    newGames.ForEach(app => app.FriendlyName = app.FriendlyName.RemoveSpecialSymbols().Trim());

                    // A game is new when no stored app matches it under AppIdComparer. Example:
                    // stored ids A and B with incoming games A and C leaves only C. Except also
                    // drops duplicates within the incoming list.
                    var addedGames = newGames.Where(a => a.AppType == App.APPTYPE_GAME)
                                             .Except(gamesDb, new AppIdComparer())
                                             .ToList(); // get freshly added games

                    // Expired means flagged as recently added and added more than 14 days ago. A
                    // game added 20 days ago has AddedDate+14 six days in the past, so its flag is
                    // cleared. One added 10 days ago keeps it.
                    var expiredGames = gamesDb.Where(a => a.IsRecentlyAdded && DateTime.Compare(a.AddedDate.AddDays(14), DateTime.Now) < 0 &&
                                                          (a.AppType == App.APPTYPE_GAME)).ToList();
                    if (expiredGames.Count > 0)
                    {
                        expiredGames.ForEach(app => app.IsRecentlyAdded = false);
                        _gameListManager.UpdateApps(expiredGames);
                    }

                    // Marks new games inside newGames, because that list is what gets written to
                    // the database. Except yields objects from newGames, so Contains finds them.
                    // The countdown stops the loop once every added game has been marked.
                    int added = addedGames.Count;
                    foreach (var app in newGames)
                    {
                        if (added == 0)
                        {
                            break;
                        }

                        if (app.AppType == App.APPTYPE_GAME && addedGames.Contains(app))
                        {
                            added--;
                            app.IsRecentlyAdded = true;
                            app.AddedDate = DateTime.Now;
                        }
                    }

                    if (addedGames.Count > 0)
                    {
                        HandleNewGamesAdded(addedGames);
                    }

                    // Keeps the menu count from exceeding the total. With all=5, new=3 and 3
                    // expired, all becomes 2, which is below 3, so new is set to 2 and the
                    // foreground is told. With new=1, only the total is written.
                    if (expiredGames.Count > 0)
                    {
                        OmenCommandCenterSettingsProvider.TryGetValueFromSettings(ALL_NEW_GAMES_MENU_VALUE, out int allNewGamesCount);
                        OmenCommandCenterSettingsProvider.TryGetValueFromSettings(NEW_GAMES_MENU_VALUE, out int newGamesCount);

                        // When the stored total is not positive, neither counter changes.
                        if (allNewGamesCount > 0)
                        {
                            allNewGamesCount -= expiredGames.Count;
                            if (allNewGamesCount < newGamesCount)
                            {
                                OmenCommandCenterSettingsProvider.TrySetValueToSettings(NEW_GAMES_MENU_VALUE, string.Format($"{allNewGamesCount}"));
                                SendNewGamesCountChangedMessageToForeground(allNewGamesCount);
                            }

                            OmenCommandCenterSettingsProvider.TrySetValueToSettings(ALL_NEW_GAMES_MENU_VALUE, string.Format($"{allNewGamesCount}"));
                        }
                    }

                    // The list is written to the database before its cloud metadata is synced.
                    _gameListManager.PopulateGamesDatabase(_fileSystem, newGames);
                    await _gameListManager.SyncCloudMetadata(newGames).ConfigureAwait(false);
                }
            }
            else
            {
                this.LogInfo("No internet available. Adding locally indexed games to database.");
                UpdateGamesLocally(localApps);
            }
            // Everything from here runs on both the cloud path and the local path.
            await _gameManager.ConfigureAiApps();
            
            // Optimize app configuration files once during startup to retrieve latest target FPS
            this.LogInfo("Optimizing app configuration files once to retrieve latest target FPS values...");
            var sw = System.Diagnostics.Stopwatch.StartNew();
            // Optimization is awaited as part of setup, so the foreground receives APPLIST_UPDATED
            // only after it finishes.
            await _appConfigsOptimizeMediator.OptimizeAppConfigsAsync(_disposeCts.Token);
            this.LogInfo($"App config optimization completed in {sw.ElapsedMilliseconds}ms");
            
            // The foreground list update and the tracker refresh run concurrently. Setup ends only
            // when both complete.
            var sendTask = SendUpdatedGameListToForeground();
            var refreshTask = _appTrackingManager.RefreshGameInTracker();
            await Task.WhenAll(sendTask, refreshTask).ConfigureAwait(false);
            // The fetching flag is cleared after the front end has been sent the list and the
            // tracker has been refreshed, or when setup fails. Until then, further setup requests are ignored.
            }
            finally
            {
                // Only the run that set the flag reaches this line, because the early return sits
                // before the try.
                _isFetchingList = false;
            }
        }

        private static int IncrementNewGamesSettingsValue(int count, string settingsKey)
        {
            // Reads the stored count, adds count and writes the sum back as text, then returns it.
            // Example: stored 2 plus 3 writes and returns 5.
            OmenCommandCenterSettingsProvider.TryGetValueFromSettings(settingsKey, out int newGamesCount);
            newGamesCount += count;
            OmenCommandCenterSettingsProvider.TrySetValueToSettings(settingsKey, string.Format($"{newGamesCount}"));
            return newGamesCount;
        }

        private void SendNewGamesCountChangedMessageToForeground(int value)
        {
            // Creates a separate client on the menu-module pipe for each call, rather than using
            // _pipeClient and its lock.
            var storageClient = new SecurePipeClient(@"IXVEVO.Omen.Background.MenuModuleServer", false);
            var newGameAddedMessage = new BasicBgRevMsg()
            {
                FuncType = GamesPipeEventStr.NEW_GAMES_COUNT_CHANGED, // same mesg as would be received from foreground
                SendParameter = value
            };
            // The send task is discarded, so its outcome is not observed here.
            _ = storageClient.SendMsgAsync(newGameAddedMessage, PIPE_TIMEOUT);
        }

        private void SendNewGamesAnalytics(IEnumerable<App> newGames)
        {
            // wait for analytics to get initialized
            while (true)
            {
                OmenCommandCenterSettingsProvider.TryGetValueFromSettings(ANALYTICS_INITIALIZED, out int initialized);
                if (initialized == 1)
                {
                    break;
                }

                Thread.Sleep(1000);
            }

            _gameListManager.SendAnalyticsForNewGames(newGames);
        }

        private void HandleNewGamesAdded(IEnumerable<App> newGames)
        {
            // Runs on the thread pool so the polling wait in SendNewGamesAnalytics does not hold
            // up setup.
            Task.Run(() =>
            SendNewGamesAnalytics(newGames)); // Normally this should not delay other processes. But in case of slowing down -> find another solution
            // Both counters rise by the same amount. The value returned for the menu key is the
            // one later sent to the foreground.
            IncrementNewGamesSettingsValue(newGames.Count(), ALL_NEW_GAMES_MENU_VALUE);
            int newGamesCount = IncrementNewGamesSettingsValue(newGames.Count(), NEW_GAMES_MENU_VALUE);

            // crosscheck visibility setting
            foreach (var type in Enum.GetNames(typeof(ListType)))
            {
                // Sets every ListType's launcher visibility to true once new games arrive.
                OmenCommandCenterSettingsProvider.TrySetValueToSettings($"GameLauncher_{type}_Visibility", "true");
            }

            var notificationsSettigns = new NotificationsSettingsRegistry();
            if (notificationsSettigns.IsNotificationTypeEnabled("ALERTS_AND_EVENTS")) // check notification alerts and events settings
            {
                // One game uses the singular resource. More than one formats the plural string
                // with the count.
                string title = newGames.Count() > 1 ? string.Format(Resources.NewGamesUpdatePlural, newGames.Count()) : Resources.NewGameUpdate;
                string guid = Guid.NewGuid().ToString() ?? "";
                var notification = new Notification()
                {
                    ActiveFromTimestamp = DateTimeOffset.Now.ToUnixTimeSeconds(),
                    Level = "INFO",
                    Category = "ALERTS_AND_EVENTS",
                    ClientVisibility = true,
                    Content = "",
                    CreatedAt = DateTimeOffset.Now.ToUnixTimeSeconds(),
                    ExpiryTimeStamp = DateTimeOffset.Now.AddDays(14).ToUnixTimeMilliseconds(),
                    ID = guid,
                    NotificationType = NotificationConstants.TOAST_AND_IN_APP,
                    Message = "",
                    Title = title,
                    FriendlyId = "RecentlyAddedGames",
                    Url = "https://content.assets.example/homepageContent/notification/App_Logo.png",
                    UrlDisplay = "Logo",
                    IsUrlCommand = false,
                    PromotedPage = MY_GAMES,
                };

                var notificationHelper = new NotificationMessageHelper();
                notificationHelper.ParseNotificationAndOptionallySendToast(notification, true);
                // The count message is sent only when the alerts-and-events category is enabled,
                // together with the notification.
                SendNewGamesCountChangedMessageToForeground(newGamesCount);
            }
        }

        private void UpdateGamesLocally(List<App> localApps)
        {
            // Keeps only game-type apps before storing them.
            var apps = localApps.Where(x => x.AppType == App.APPTYPE_GAME).ToList(); 
            _gamesLiteRepository.AddApps(apps, true);
        }

        public override bool Dispose()
        {
            // Unsubscribes before disposing GameManager so a later network event does not reach
            // it. The token is then cancelled before it is disposed.
            Networking.NetworkStateChanged -= OnNetworkStateChanged;
            _gameManager.Dispose();
            _disposeCts.Cancel();
            _disposeCts.Dispose();
            return true;
        }

        private void OnNetworkStateChanged(object? sender, EventArgs e)
        {
            // Retries GameManager's cached items when connectivity returns. Exceptions are logged
            // here rather than propagating into whatever raised the event.
            try
            {
                if (Networking.IsInternetAvailable)
                {
                    _gameManager.ProcessCachedItems();
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        private void SendGooglePlayTopGamesToForeground()
        {
            // Fetches synchronously on the caller's thread, replaces the cache, and starts the
            // send without awaiting it.
            _topGooglePlayGamesCache = _gameListManager.GetGooglePlayTop8Games();
            SendUpdatedGooglePlayTopGamesToForeground();
        }

        private Task SendUpdatedGooglePlayTopGamesToForeground()
        {
            this.LogTrace($"{_topGooglePlayGamesCache.Count}");
            return SendToForeground(GamesPipeEventStr.GOOGLE_PLAY_TOP_GAMES_UPDATED, _topGooglePlayGamesCache);
        }

        private Task SendUpdatedGameListToForeground()
        {
            this.LogTrace();
            return SendToForeground(GamesPipeEventStr.APPLIST_UPDATED);
        }

        private void OnRevertRequestAppliedSuccessfully(string metadataId)
        {
            // Handlers for the constructor's subscriptions. Each forwards the metadata id to the
            // foreground without awaiting.
            SendToForeground(GamesPipeEventStr.CONFIG_REVERT_SUCCESSFUL, metadataId);
        }

        private void OnRevertRequestSavedForLater(string metadataId)
        {
            SendToForeground(GamesPipeEventStr.CONFIG_REVERT_SAVED, metadataId);
        }

        private void OnOptimizationApplied(string metadataId)
        {
            SendToForeground(GamesPipeEventStr.CONFIG_OPTIMIZATION_APPLIED, metadataId);
        }

        private Task SendToForeground(string message, object? parameter = null)
        {
            this.LogInfo("Message: " + message);
            BasicBgRevMsg gameAwarenessMessage = new BasicBgRevMsg
            {
                FuncType = message,
                SendParameter = parameter
            };
            // Passes -1 as the send timeout. The send runs through TryRunFuncWithLockAsync on
            // _pipeClientLock.
            return _pipeClientLock.TryRunFuncWithLockAsync(() => _pipeClient.SendMsgAsync(gameAwarenessMessage, -1));
        }

        private void OnReceiveMsg(object message)
        {
            // Only MqttBgRevMsg objects are handled. Anything else returns without logging.
            MqttBgRevMsg? mqttBackgroundMessage = message as MqttBgRevMsg;
            if (mqttBackgroundMessage is null)
            {
                return;
            }
            this.LogInfo("FuncType: " + mqttBackgroundMessage.FuncType);
            try
            {
                // The catch sees only exceptions thrown before ProcessPipeMessage's first await.
                // Later failures end up in the discarded task.
                _ = ProcessPipeMessage(mqttBackgroundMessage);
            }
            catch (Exception ex)
            {
                this.LogException(ex, "FuncType: " + mqttBackgroundMessage.FuncType);
            }
        }

        private async Task ProcessPipeMessage(MqttBgRevMsg mqttBackgroundMessage)
        {
            this.LogInfo("Received Message from pipe: " + mqttBackgroundMessage.FuncType);

            // Translates FuncType through KeyToMessageMap. Unknown keys are logged and dropped,
            // and mapped values without a case fall to default.
            if (!GamesBgConstants.KeyToMessageMap.TryGetValue(mqttBackgroundMessage.FuncType, out var funcType))
            {
                this.LogError("No matching handler for FuncType: " + mqttBackgroundMessage.FuncType);
                return;
            }

            switch (funcType)
            {
                case "CONFIG_REVERT_REQUEST":
                    var appToRevert = CommonStr.ConvertToObject<App>(mqttBackgroundMessage.SendParameter);
                    // The revert is started without awaiting.
                    _appConfigsOptimizer.RevertAppConfigsAsync(appToRevert);
                    break;
                case "ADD_NEW_APP":
                    var appName = CommonStr.ConvertToObject<string>(mqttBackgroundMessage.SendParameter);
                    // The foreground is told to reload only after the app has been added.
                    await _gameListManager.AddNewApp(appName).ConfigureAwait(false);
                    await SendUpdatedGameListToForeground().ConfigureAwait(false);
                    break;
                case "GooglePlayTopGamesInitialRequest":
                    SendGooglePlayTopGamesToForeground();
                    break;
                case "REFRESH":
                    // Runs on the thread pool. If a setup run is already in progress, the call
                    // returns immediately.
                    _ = Task.Run(() => SetupGamesList());
                    break;
                case "GAME_LIST_CHANGED":
                    await _appTrackingManager.RefreshGameInTracker().ConfigureAwait(false);
                    break;
                case "UPDATE_APP":
                    var appItem = CommonStr.ConvertToObject<App>(mqttBackgroundMessage.SendParameter);
                    // Updates both the stored entry and the tracker's copy of the app.
                    _gameListManager.UpdateApp(appItem);
                    _appTrackingManager.UpdateAppForTracking(appItem);
                    break;
                case "UPDATE_APPS":
                    var appItems = CommonStr.ConvertToObject<List<App>>(mqttBackgroundMessage.SendParameter);
                    // Stores all the apps, then adds each one to tracking.
                    _gameListManager.UpdateApps(appItems);
                    foreach (var app in appItems)
                    {
                        _appTrackingManager.AddAppForTracking(app);
                    }
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Callback handed to GameManager. It saves the app, then sends GAME_TIME_UPDATED with the
        /// app to the foreground.
        /// </summary>
        private async Task UploadAppUsage(App app)
        {
            _gameListManager.UpdateApp(app);
            await SendToForeground(GamesPipeEventStr.GAME_TIME_UPDATED, app).ConfigureAwait(false);
        }

        public override void PowerEvent(object arg)
        {
            // Reads the payload flags, casting through nint to uint. A value of 4 pauses tracking,
            // 18 resumes it, and every other value is ignored.
            uint payload = (uint)(nint)((PowerEventObject)arg).Payload.Flags;
            switch (payload)
            {
                case 4:
                    _appTrackingManager.Pause();
                    break;
                case 18:
                    _appTrackingManager.Resume();
                    break;
                default:
                    break;
            }
        }

        // Lock screen
        public override void UserLock()
        {
            this.LogInfo("Screen locked - Pausing GameTime tracking");
            _appTrackingManager.Pause();
        }

        // Unlock screen
        public override void UserUnlock()
        {
            this.LogInfo("Screen unlocked - Resuming GameTime tracking.");
            _appTrackingManager.Resume();
        }

        /// <summary>
        /// Delegate with the same signature as UploadAppUsage.
        /// </summary>
        internal delegate Task AppUsageDelegate(App app);

        /// <summary>
        /// Returns null when AI_DATA_COLLECTION cannot be retrieved. Otherwise it deserializes the
        /// token into AiConfig. It is passed as a method group to GameManager and the optimize
        /// mediator.
        /// </summary>
        internal static AiConfig? GetAiConfig()
        {
            if (!ConfigAccess.RetrieveConfigValue("AI_DATA_COLLECTION", out Newtonsoft.Json.Linq.JToken? token))
            {
                return null;
            }
            return token.ToObject<AiConfig>();
        }
    }
}
