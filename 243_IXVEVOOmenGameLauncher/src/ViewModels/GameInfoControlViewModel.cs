/*
 * Drives the game detail page: when navigation delivers a MyGame, it fills links, favorite state,
 * reviews, play time, screenshots and background. When the game has no positive GameId but has a
 * MetadataId, it first fetches metadata from a service and saves it. The Loaded command subscribes
 * to background adapter messages and booster change events, and the Unloaded command removes them,
 * so play-time updates reach the page only while it is shown. Playing either launches at once with
 * a timed loading state, or first shows a boost notification and schedules the launch after a
 * cancellable delay. Screenshot download times reported through DownloadTime are totalled under a
 * lock and averaged to analytics once every screenshot has reported. Navigating away clears the
 * game and images.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.ConsentManager;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.GameLauncher.Analytics;
using IXVEVO.Omen.GameLauncher.Events;
using IXVEVO.Omen.GameLauncher.Models;
using IXVEVO.Omen.GamesCommonLib.Api;
using IXVEVO.Omen.GamesCommonLib.Events;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.GameList.Interfaces;
using IXVEVO.Omen.GamesCommonLib.Pipe;
using IXVEVO.Omen.GamesCommonLib.Repository;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.GameLauncher.ViewModels
{
    /// <summary>
    /// GameInfoControl
    /// </summary>
    public class GameInfoControlViewModel : BindableBase, INavigationAware, IRegionMemberLifetime
    {
        #region private variables
        /// <summary>
        /// Format string whose {0} receives the video id extracted by ThumbnailVidUrl.
        /// </summary>
        private readonly string _youTubeThumbnailUrl = "https://img.youtube.com/vi/{0}/sddefault.jpg";
        /// <summary>
        /// A video URL must contain this text for ThumbnailVidUrl to build a thumbnail; any other
        /// URL yields an empty string and is filtered out.
        /// </summary>
        private readonly string _youTube = "youtube.com";
        /// <summary>
        /// Guards _screenshotCount and _downloadTime in the DownloadTime setter, which is called
        /// once per screenshot.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Backing field read directly by PlayCommandExecute, bypassing the property.
        /// </summary>
        private MyGame _game;

        /// <summary>
        /// Stored with any colons; only the LastPlayedTitle getter strips them.
        /// </summary>
        private string _lastPlayedTitle = string.Empty;
        private string _lastPlayed = string.Empty;
        private string _playTime = string.Empty;
        private ObservableCollection<GameHyperLink> _gameHyperLinks;

        /// <summary>
        /// Starts empty rather than null, so DownloadTime's guard sees a count of 0;
        /// OnNavigatedFrom later sets it to null.
        /// </summary>
        private List<string> _screenshots = new List<string>();
        /// <summary>
        /// Incremented on every DownloadTime report, including reports of -1.
        /// </summary>
        private int _screenshotCount;//Keep track of downloaded screenshots
        /// <summary>
        /// Sum of the real times in the current batch; -1 reports add nothing.
        /// </summary>
        private long _downloadTime;//To keep track of screenshot download time

        private string _defaultIcon = string.Empty;
        /// <summary>
        /// Stays hidden until at least one screenshot reports a real download time.
        /// </summary>
        private Visibility _carouselVisibility = Visibility.Hidden;
        private string _backgroundImage = string.Empty;
        private bool _favorite;

        private List<GameReview> _gameReviews;
        private Visibility _gameTimeVisiblity = Visibility.Hidden;

        private bool _isLoading;
        private Visibility _loadingVisibility = Visibility.Collapsed;
        /// <summary>
        /// Switched to the loading text by PlayCommandExecute and back by TimerHandler.
        /// </summary>
        private string _playButtonText = Properties.Resources.Play;
        /// <summary>
        /// Refreshed on each Loaded, and read from settings only when the feature toggle allows
        /// boost all.
        /// </summary>
        private bool _isBoostAllEnabled = false;
        #region Analytics

        /// <summary>
        /// Screen name passed to the loaded analytics call.
        /// </summary>
        private static readonly string _gameDetail = "/MyGamesDetail";
        private static readonly string _gameDeailScreen = "GameDetailScreen";
        /// <summary>
        /// Label sent on play when the game's booster or boost all is on.
        /// </summary>
        private static readonly string _gameBoosted = "GameBoosted";

        // Button activity
        private static readonly string _boosterDisabled = "BoosterDisabled";
        private static readonly string _boosterEnabled = "BoosterEnabled";
        #endregion
        /// <summary>
        /// Visible while a boost notification is showing; collapsed by closing it or by a
        /// background update that ShouldCloseBoostNotification accepts.
        /// </summary>
        private Visibility _boostNotificationDialogVisibility = Visibility.Collapsed;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegionManager _regionManager;
        private readonly IGamesBGAdapter _gamesBGAdapter;
        private readonly IConsentDataStore _consentDataStore;
        private readonly IFeatureToggle _featureToggle;
        private readonly IOmenCommandCenterRegistry _omenCommandCenterRegistry;
        private readonly IBoostNotificationDisplayHandler _boostNotificationDisplayHandler;
        private readonly IGameListService _gameListService;
        /// <summary>
        /// Created anew for each notification in DisplayBoostNotification and cancelled and
        /// disposed by OnBoostNotificationClose. It is null until the first notification, hence the
        /// null-conditional calls.
        /// </summary>
        private CancellationTokenSource _boostNotificationCancellationTokenSource;
        #endregion

        #region commands
        public DelegateCommand BackCommand { get; set; }
        public DelegateCommand PlayCommand { get; set; }
        public DelegateCommand RewardsCommand { get; set; }
        public DelegateCommand FavoriteCommand { get; set; }
        public DelegateCommand ConfigureBoosterCommand { get; set; }
        /// <summary>
        /// Each Loaded registers handlers that the matching Unloaded removes, so the two bracket
        /// the page's event subscriptions.
        /// </summary>
        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }
        #endregion

        #region public bindable properties

        /// <summary>
        /// Null before navigation and after OnNavigatedFrom; most handlers dereference it without a
        /// check, so they rely on OnNavigatedTo having run.
        /// </summary>
        public MyGame Game
        {
            get => _game;
            set => SetProperty(ref _game, value);
        }

        public ObservableCollection<GameHyperLink> GameHyperLinks
        {
            get => _gameHyperLinks;
            set => SetProperty(ref _gameHyperLinks, value);
        }

        /// <summary>
        /// Set this property after downloading every Screenshot to determine average download time
        /// </summary>
        // DownloadTime should not be set back to zero during this flow, otherwise there could be a
        // potential race condition if the screenshots finish downloading before the view is cached.
        // DownloadTime will be reset to zero in ResetCountAndTime. Adding a null check on Screenshots to prevent any potential 
        // race condition where DownloadTime is called after ResetCountAndTime
        public long DownloadTime
        {
            get => _downloadTime;
            set
            {
                lock (_lock)
                {
                    // An empty or cleared list means no batch is in progress, so a late report
                    // only zeroes the counters instead of counting toward a stale batch.
                    if (Screenshots == null || Screenshots.Count == 0)//Ensure that all counts are zeroed and return
                    {
                        ResetCountAndTime();
                        return;
                    }
                    // -1 marks a screenshot with no time: it still counts toward completion but
                    // adds nothing to the total and does not reveal the carousel.
                    if (value != -1)
                    {
                        _downloadTime += value;
                        CarouselVisibility = Visibility.Visible;
                    }

                    _screenshotCount++;
                    // Example: three screenshots reporting 120, -1 and 300 leave _downloadTime at
                    // 420 and the count at 3, so the average sent is 140; the -1 entry still
                    // counts in the divisor.
                    if (_screenshotCount == Screenshots?.Count)
                    {
                        // Integer division truncates; an average of 0 is dropped by
                        // SendScreenshotDownloadTimeAnalytics.
                        var avgDownloadTime = _downloadTime / (_screenshotCount);
                        SendScreenshotDownloadTimeAnalytics(avgDownloadTime);
                        ResetCountAndTime();
                    }
                }
            }
        }

        /// <summary>
        /// Reset both counters
        /// </summary>
        private void ResetCountAndTime()
        {
            // Called only from inside the DownloadTime lock, so both counters change together.
            _screenshotCount = 0;
            _downloadTime = 0;
        }
        /// <summary>
        /// Colons are removed on every read while the stored value keeps them; a label "A: B" reads
        /// as "A B".
        /// </summary>
        public string LastPlayedTitle
        {
            get
            {
                if (string.IsNullOrEmpty(_lastPlayedTitle))
                {
                    return _lastPlayedTitle;
                }
                return _lastPlayedTitle.Replace(":", "");
            }
            set => SetProperty(ref _lastPlayedTitle, value);
        }

        public string LastPlayed
        {
            // On every read while a game is set, it copies Game.LastPlayedDate through the setter,
            // which raises change notification if the date differs; with no game it returns the
            // last stored value.
            get
            {
                if (Game != null)
                {
                    LastPlayed = Game.LastPlayedDate;
                }

                return _lastPlayed;
            }
            set => SetProperty(ref _lastPlayed, value);
        }

        /// <summary>
        /// Formatted from seconds by TimeUtility; written on navigation and by background
        /// GAME_TIME_UPDATED messages.
        /// </summary>
        public string PlayTime
        {
            get => _playTime;
            set => SetProperty(ref _playTime, value);
        }

        /// <summary>
        /// Video thumbnails come first, then asset screenshots; its count is the number of reports
        /// DownloadTime waits for.
        /// </summary>
        public List<string> Screenshots
        {
            get => _screenshots;
            set => SetProperty(ref _screenshots, value);
        }

        /// <summary>
        /// Set to the app icon only when screenshots can't be loaded for lack of data or internet.
        /// </summary>
        public string DefaultIcon
        {
            get => _defaultIcon;
            set => SetProperty(ref _defaultIcon, value);
        }

        public Visibility CarouselVisibility
        {
            get => _carouselVisibility;
            set => SetProperty(ref _carouselVisibility, value);
        }

        public string BackgroundImage
        {
            get => _backgroundImage;
            set => SetProperty(ref _backgroundImage, value);
        }

        public bool Favorite
        {
            get => _favorite;
            set => SetProperty(ref _favorite, value);
        }

        public List<GameReview> GameReviews
        {
            get => _gameReviews;
            set => SetProperty(ref _gameReviews, value);
        }

        /// <summary>
        /// Visible only if LastPlayed was non-empty when SetGameTimeVisibility last ran.
        /// </summary>
        public Visibility GameTimeVisibility
        {
            get => _gameTimeVisiblity;
            set => SetProperty(ref _gameTimeVisiblity, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public Visibility LoadingVisibility
        {
            get => _loadingVisibility;
            set => SetProperty(ref _loadingVisibility, value);
        }

        public string PlayButtonText
        {
            get => _playButtonText;
            set => SetProperty(ref _playButtonText, value);
        }

        /// <summary>
        /// False makes Prism drop this view model from the region on navigating away instead of
        /// keeping it.
        /// </summary>
        public bool KeepAlive => false;

        public Visibility BoostNotificationDialogVisibility
        {
            get => _boostNotificationDialogVisibility;
            set => SetProperty(ref _boostNotificationDialogVisibility, value);
        }
        #endregion

        #region private bindable properties

        /// <summary>
        /// Set by BackExecute and cleared on Loaded.
        /// </summary>
        internal bool HasNavigatedBackToGameLauncherControl { get; private set; }
        /// <summary>
        /// Set when the favorite or booster state changes, and passed along with the back
        /// navigation so the list can decide to reload; cleared on Loaded.
        /// </summary>
        public bool ShouldRefreshMyGames { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether boost all is enabled or disabled.
        /// </summary>
        public bool IsBoostAllEnabled
        {
            get
            {
                return _isBoostAllEnabled;
            }

            set
            {
                SetProperty(ref _isBoostAllEnabled, value);
            }
        }
        #endregion

        #region constructor

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="regionManager"></param>
        /// <param name="gamesBGAdapter"></param>
        /// <param name="consentDataStore"></param>
        public GameInfoControlViewModel(
            IRegionManager regionManager,
            IGamesBGAdapter gamesBGAdapter,
            IConsentDataStore consentDataStore,
            IGamesRepository gamesRepository)
        : this(regionManager, gamesBGAdapter, consentDataStore, FeatureToggle.Instance, new OmenCommandCenterRegistry(), new BoostNotificationDisplayHandler(), gamesRepository)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="regionManager">IRegionManager</param>
        /// <param name="gamesBGAdapter">IGamesBGAdapter</param>
        /// <param name="consentDataStore">IConsentDataStore</param>
        /// <param name="featureToggle">IFeatureToggle</param>
        /// <param name="omenCommandCenterRegistry">IOmenCommandCenterRegistry</param>
        /// <param name="boostNotificationDisplayHandler">IBoostNotificationDisplayHandler</param>
        internal GameInfoControlViewModel(
            IRegionManager regionManager,
            IGamesBGAdapter gamesBGAdapter,
            IConsentDataStore consentDataStore,
            IFeatureToggle featureToggle,
            IOmenCommandCenterRegistry omenCommandCenterRegistry,
            IBoostNotificationDisplayHandler boostNotificationDisplayHandler,
            IGamesRepository gamesRepository)
        {
            _regionManager = regionManager;
            // Takes the shared Mediator aggregator rather than an injected one, so events
            // published through Mediator elsewhere reach this instance.
            _eventAggregator = Mediator.EventAggregator;
            _gamesBGAdapter = gamesBGAdapter;
            _consentDataStore = consentDataStore;
            _featureToggle = featureToggle;
            _omenCommandCenterRegistry = omenCommandCenterRegistry;
            _boostNotificationDisplayHandler = boostNotificationDisplayHandler;
            // Built here from the injected repository; the metadata fallback in OnNavigatedTo goes
            // through it.
            _gameListService = new GameListService(gamesRepository, new GamesApi());

            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);

            BackCommand = new DelegateCommand(BackExecute);
            FavoriteCommand = new DelegateCommand(FavoriteExecute);
            PlayCommand = new DelegateCommand(PlayCommandHandler);
            RewardsCommand = new DelegateCommand(RewardsCommandExecute);
            ConfigureBoosterCommand = new DelegateCommand(ConfigureBoosterCommandExecute);

            // Seeded through the setter so the colon-stripping getter applies to the resource
            // text.
            LastPlayedTitle = Properties.Resources.LastPlayed;

            // A static event: the instance subscribes here and unsubscribes in UnloadedExecute,
            // and until then the event keeps the instance reachable.
            BoostNotificationViewModel.BoostNotificationClose += OnBoostNotificationClose;
        }

        /// <summary>
        /// Collapses the dialog, then cancels and disposes the pending delay's source. Cancel on an
        /// already disposed source throws ObjectDisposedException, which is swallowed, so a second
        /// close is harmless.
        /// </summary>
        private void OnBoostNotificationClose(object sender, System.EventArgs e)
        {
            BoostNotificationDialogVisibility = Visibility.Collapsed;
            try
            {
                _boostNotificationCancellationTokenSource?.Cancel();
                _boostNotificationCancellationTokenSource?.Dispose();
            }
            catch (System.ObjectDisposedException)
            {
                //Ignoring already disposed & canceled operations. No operations left to cancel or dispose.
            }
        }
        #endregion

        #region Command Execution Methods

        private void LoadedExecute()
        {
            // Background messages reach ReceiveBgMessage only between this call and
            // UnloadedExecute.
            _gamesBGAdapter.RegisterForEvents(ReceiveBgMessage);
            _eventAggregator.GetEvent<GameBoosterValueChangedEvent>().Subscribe(GameBoosterValueChangedExecute);

            bool isBoostAllEnabled = false;
            // With the toggle off, the settings value is never read and boost all stays false.
            if (_featureToggle.ShouldEnableBoostAll())
            {
                _omenCommandCenterRegistry.TryGetValueFromSettings(GameLauncherStatics.BoostAll, out isBoostAllEnabled);
            }
            IsBoostAllEnabled = isBoostAllEnabled;

            // Rebuilds the screenshot list, which sets the count DownloadTime completes against.
            SetScreenshots();
            HasNavigatedBackToGameLauncherControl = false;
            ShouldRefreshMyGames = false;

            // Fire-and-forget; the analytics task is not awaited.
            GameLauncherAnalytics.GameInfoControlLoaded(_gameDetail).ConfigureAwait(false);
        }

        /// <summary>
        /// Publishes the game node for the notification view, shows the dialog and starts a
        /// GameLaunchDelay wait on a fresh token. The continuation invokes PlayCommandExecute
        /// through the application dispatcher so the bindable state changes on the UI thread.
        /// </summary>
        private void DisplayBoostNotification()
        {
            _eventAggregator.GetEvent<BoostNotificationEvent>().Publish(Game.GameNode);
            BoostNotificationDialogVisibility = Visibility.Visible;
            // Each call replaces the field, so only the latest source can be cancelled by a close.
            _boostNotificationCancellationTokenSource = new CancellationTokenSource();

            Task.Delay(GameLauncherStatics.GameLaunchDelay, _boostNotificationCancellationTokenSource.Token)
                .ContinueWith((t) =>
                              {
                                  Application.Current.Dispatcher.Invoke(() => { PlayCommandExecute(); });
                              });
        }

        private void UnloadedExecute()
        {
            // Must pass the same delegate used in LoadedExecute for the removal to match.
            _gamesBGAdapter.UnRegisterForEvents(ReceiveBgMessage);
            _eventAggregator.GetEvent<GameBoosterValueChangedEvent>().Unsubscribe(GameBoosterValueChangedExecute);
            BoostNotificationViewModel.BoostNotificationClose -= OnBoostNotificationClose;
        }

        /// <summary>
        /// Copies only the booster flag from the event's game into the displayed Game, pushes the
        /// event game's node to the background adapter, and flags My Games for refresh.
        /// </summary>
        internal void GameBoosterValueChangedExecute(MyGame game)
        {
            Game.IsGameBoosterEnabled = game.IsGameBoosterEnabled;
            _gamesBGAdapter.UpdateApp(game.GameNode);
            ShouldRefreshMyGames = true;
            SendAnalyticsBoosterEvent(game);
        }

        private void SendAnalyticsBoosterEvent(MyGame game)
        {
            // The event name depends on the new booster state; the last argument is always 0 here.
            GameLauncherAnalytics.TrackAnalyticsBoosterEvent(game.IsGameBoosterEnabled ? _boosterEnabled : _boosterDisabled, game.GameTitle, 0);
        }

        /// <summary>
        /// PlayTime comes from a count of seconds; visibility depends on LastPlayed, whose getter
        /// rereads Game.LastPlayedDate.
        /// </summary>
        internal void SetGameTimeVisibility(long time)
        {
            PlayTime = TimeUtility.ConvertSecondsToHrsMinsWithLabel(time);
            GameTimeVisibility = string.IsNullOrEmpty(LastPlayed) ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>
        /// Receives the truncated average computed in the DownloadTime setter.
        /// </summary>
        private void SendScreenshotDownloadTimeAnalytics(long time)
        {
            if (time != 0) //zero downloadtime should not be sent
            {
                GameLauncherAnalytics.GameopediaScreenshotDownloadTime(time).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Toggles the favorite flag and mirrors it into the game and its node before sending the
        /// node to the background adapter, so view, model and stored app agree. Analytics then
        /// reports the new state.
        /// </summary>
        private void FavoriteExecute()
        {
            Favorite = !Favorite;
            Game.Favorite = Favorite;
            Game.GameNode.IsLauncherFavorite = Game.Favorite;
            _gamesBGAdapter.UpdateApp(Game.GameNode);

            if (!Game.Favorite)
            {
                GameLauncherAnalytics.MyGamesRemoveGameFromFavorites().ConfigureAwait(false);
            }
            else
            {
                GameLauncherAnalytics.MyGamesAddGameToFavorites().ConfigureAwait(false);
            }

            ShouldRefreshMyGames = true;
        }

        private void PlayCommandHandler()
        {
            // The display handler decides; when it wants a notification, the launch is deferred to
            // DisplayBoostNotification and never starts here.
            if (_boostNotificationDisplayHandler.ShouldDisplayBoostNotification(Game))
            {
                DisplayBoostNotification();
                return;
            }

            PlayCommandExecute();
        }

        /// <summary>
        /// Puts the button into a loading state, launches, and starts a timer whose handler
        /// restores it; the loading state does not wait for the launch itself.
        /// </summary>
        private void PlayCommandExecute()
        {
            LoadingVisibility = Visibility.Visible;
            PlayButtonText = Properties.Resources.Loading;
            IsLoading = true;
            // Boost all is read from settings again at launch time and passed on to LaunchGame.
            _omenCommandCenterRegistry.TryGetValueFromSettings(GameLauncherStatics.BoostAll, out bool isBoostAllEnabled);
            if (_game.IsGameBoosterEnabled || isBoostAllEnabled)
            {
                GameLauncherAnalytics.TrackPlayCommandExecute(_gameBoosted, _game.GameTitle);
            }

            // Only GeForce Now games get the IsGfnGame flag; every other launcher gets None.
            var isGfnGame = _game.GameNode.Launcher == Platform.GeForceNow;
            _gamesBGAdapter.LaunchGame(_game.GameNode, PlayButtonEntryPointTypes.GameLauncher, isGfnGame ? GFNGameFlags.IsGfnGame : GFNGameFlags.None, isBoostAllEnabled);

            // TimerHandler undoes the loading state once the LoaderTimer fires.
            DispatcherTimer t = new LoaderTimer(new EventHandler(TimerHandler), 3);
            t.Start();
        }

        private void RewardsCommandExecute()
        {
            // Navigation happens by feature name through a shared event rather than through the
            // region manager.
            FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs("RewardsV3", ""));
        }

        private void ConfigureBoosterCommandExecute()
        {
            GameLauncherAnalytics.TrackConfigureBoosterEvent(_gameDeailScreen);
            // Tracks the configure action against this screen's name before navigating to the
            // booster feature.
            FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs("GameBoosterControl", ""));
        }

        /// <summary>
        /// Restores the button state set by PlayCommandExecute.
        /// </summary>
        private void TimerHandler(object sender, EventArgs e)
        {
            IsLoading = false;
            LoadingVisibility = Visibility.Collapsed;
            PlayButtonText = Properties.Resources.Play;
        }

        private void BackExecute()
        {
            // Carries ShouldRefreshMyGames back to the list so it can decide whether to reload.
            var navParam = new NavigationParameters
            {
                {GameLauncherModule.GAME_INFO_CONTROL, string.Empty},
                {nameof(ShouldRefreshMyGames), ShouldRefreshMyGames}
            };
            _regionManager.RequestNavigate(GameLauncherModule.FEATURE_REGION, "GameLauncherControl", navParam);
            // Recorded after the request; Loaded clears it again.
            HasNavigatedBackToGameLauncherControl = true;
        }

        /// <summary>
        /// Needs both screenshot data and connectivity; otherwise it falls back to the app icon and
        /// publishes an empty list. The country code is fetched by blocking on the async call.
        /// </summary>
        internal void SetScreenshots()
        {
            var totalScreenshots = new List<string>();
            if (Game.GameData?.Screenshots != null && Networking.IsInternetAvailable)
            {
                var countryCode = _featureToggle.GetCountryCodeAsync().GetAwaiter().GetResult();

                // Video thumbnails are skipped when the country code is CN; URLs that don't yield
                // a thumbnail map to empty strings and are filtered out.
                if (Game.GameData?.Videos != null && !countryCode.Equals("CN", StringComparison.OrdinalIgnoreCase))
                {
                    var thumbnailVidUrls = Game.GameData.Videos
                                                       .Select(y => ThumbnailVidUrl(y.Url))
                                                       .Where(thumbnailVidUrl => !string.IsNullOrEmpty(thumbnailVidUrl))
                                                       .ToList();

                    totalScreenshots.AddRange(thumbnailVidUrls);
                }

                // Each screenshot entry becomes a full asset URL and follows the video thumbnails.
                var screenshots = Game.GameData.Screenshots.Select(y => (GamesApiConfig.GameAssetUrl(y)));
                totalScreenshots.AddRange(screenshots);
            }
            else
            {
                DefaultIcon = Game.AppIcon;
            }

            // Assigned even when empty, so DownloadTime then sees a count of 0 and resets instead
            // of averaging.
            Screenshots = totalScreenshots;
            // The background uses the first 1080 screenshot whether or not the internet is
            // available; with none, the previous background stays.
            if (Game.GameData?.Screenshots1080 is not null && Game.GameData.Screenshots1080.Count >= 1)
            {
                BackgroundImage = GamesApiConfig.GameAssetUrl(Game.GameData.Screenshots1080[0]);
            }
        }

        /// <summary>
        /// Returns a thumbnail URL for a video link, or an empty string when the link doesn't
        /// contain the expected domain.
        /// </summary>
        internal string ThumbnailVidUrl(string url)
        {
            if (!url.Contains(_youTube))
            {
                return string.Empty;
            }

            string id;
            if (url.Contains("?v=") || url.Contains("&v="))//Ex: https://www.youtube.com/watch?v=2DzBhXl-6FM
            {
                // For ".../watch?v=abc&t=10", the & search starts at the first "v=", so the id is
                // the text between them, "abc"; with no later &, everything after "v=" is the id.
                var indexOfIdEnd = url.IndexOf("&", url.IndexOf("v="));
                var indexOfIdStart = url.IndexOf("v=") + 2;
                if (indexOfIdEnd != -1)
                {
                    var indexOfIdLength = indexOfIdEnd - indexOfIdStart;
                    id = url.Substring(indexOfIdStart, indexOfIdLength);
                }
                else
                {
                    id = url.Substring(indexOfIdStart);
                }
            }
            else//Ex: https://youtu.be/2DzBhXl-6FM
            {
                // Links without a v parameter take the text after the last slash, e.g.
                // ".../embed/abc" gives "abc".
                id = url.Substring(url.LastIndexOf('/') + 1);
            }
            return string.Format(_youTubeThumbnailUrl, id);
        }

        private void ReceiveBgMessage(string message, object param)
        {
            // Only GAME_TIME_UPDATED is handled; the parameter's string form is parsed as JSON
            // into an App, which then drives both the play-time update and the notification check.
            if (message.Equals(GamesPipeEventStr.GAME_TIME_UPDATED))
            {
                var app = JsonConvert.DeserializeObject<App>(param.ToString());
                UpdateAppPlayTime(app);
                AutoCloseBoostNotificationHandler(app);
            }
        }

        /// <summary>
        /// This method will automatically close the boost notification window
        /// and launch the game if the specific conditions are met
        /// </summary>
        /// <param name="app">Game App</param>
        internal void AutoCloseBoostNotificationHandler(App app)
        {
            // Collapsing only hides the dialog; the token is not cancelled here, so the delayed
            // launch from DisplayBoostNotification still runs.
            if (BoostNotificationDialogVisibility == Visibility.Visible &&
                _boostNotificationDisplayHandler.ShouldCloseBoostNotification(app))
            {
                BoostNotificationDialogVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Update Game PlayTime
        /// </summary>
        /// <param name="app">Game App</param>
        /// <returns></returns>
        internal bool UpdateAppPlayTime(App app)
        {
            // Matches on the node ID so updates for other games are ignored; the return value
            // tells whether this page's game was updated.
            if (Game != null && app != null && Game.GameNode.ID.Equals(app.ID))
            {
                // Writes total seconds into the node so later reads of it see the new value.
                Game.GameNode.TotalUsageEntirely = app.TotalUsageEntirely;
                PlayTime = TimeUtility.ConvertSecondsToHrsMinsWithLabel(app.TotalUsageEntirely);
                return true;
            }

            return false;
        }

        /// <summary>
        /// async void, so nothing awaits it; any failure, including a missing Game parameter, is
        /// only logged and leaves the page partly filled.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            try
            {
                // The game arrives under the key "Game".
                Game = navigationContext.Parameters.GetValue<MyGame>(nameof(Game));

                //Adding MetadataId condition because sometimes when games get added to library they have an empty metadataId
                if (Game.GameId <= 0 && !string.IsNullOrEmpty(Game.GameNode.MetadataId))
                {
                    //Fetch from service in case database doesn't have data
                    var gameMetadataList = await _gameListService.CheckForMetadataWithService(new List<string> { Game.GameNode.MetadataId }, true);

                    //Save the data back to database for future use
                    _gameListService.SaveGameDataInDatabase(gameMetadataList);

                    // The first returned entry is used for the node, the game and its id, and
                    // SetScreenshots is rerun with the fetched data.
                    Game.GameNode.GameData = gameMetadataList[0];
                    Game.GameData = gameMetadataList[0];
                    Game.GameId = gameMetadataList[0].GameId;

                    SetScreenshots();
                }

                GameHyperLinks = CreateHyperLinks(Game);
                Favorite = Game.Favorite;

                // Reviews come from the node's data and may be null.
                GameReviews = Game.GameNode.GameData?.Reviews;

                if (Game.GameNode is not null)
                {
                    SetGameTimeVisibility(Game.GameNode.TotalUsageEntirely);
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("GameInfoControlViewModel OnNavigatedTo, threw exception: " + e.Message);
            }
        }

        /// <summary>
        /// Returning true lets Prism reuse an existing instance for repeated navigation to this
        /// view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // A null list makes any late DownloadTime report reset the counters instead of
            // averaging.
            Screenshots = null;
            BackgroundImage = null;
            Game = null;
        }

        /// <summary>
        /// Wraps each link and sorts by GameHyperLink's own ordering; a null Links throws inside
        /// the foreach, which OnNavigatedTo's catch logs.
        /// </summary>
        private ObservableCollection<GameHyperLink> CreateHyperLinks(MyGame game)
        {
            var links = new List<GameHyperLink>();

            foreach (IGameLink link in game.Links)
            {
                links.Add(new GameHyperLink(link));
            }
            links.Sort();

            return new ObservableCollection<GameHyperLink>(links);
        }

        #endregion
    }
}
