/*
 * Drives the game details pop-up. When the pop-up service calls OpenPopUpAction, LoadGameAsync
 * resets every panel, then fills in the selected game's name, metadata, system requirements,
 * screenshots, play time, duplicate-platform list and AI toggle state, and shows the booster and
 * favorite buttons last. Collections bound to the view are rebuilt through the application
 * dispatcher, and the duplicate lookup runs on a pool thread. The AI toggle and undo commands
 * write through the background games adapter. Undo results come back as pipe messages, which reach
 * ReceiveBgMessage only between LoadedCommand and UnloadedCommand. Closing the pop-up loads a
 * placeholder game, so the bound properties take an empty App's values.
 */
using Castle.Core;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Games.Common.Api;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using IXVEVO.Omen.Features.Services.Games.Common.GameTime;
using IXVEVO.Omen.Features.Services.Games.Common.Pipe;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Events;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Properties;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.IO;

namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels
{
    /// <summary>
    /// View model behind the game details pop-up. SelectedGameTile is the shared state that almost
    /// every method reads, so most members expect LoadGameAsync to have run at least once and set
    /// it to a non-null game.
    /// </summary>
    public class GameInfoPopUpControlViewModel : BindableProperty
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IFeatureToggle _featureToggle;
        private readonly IGameListService _gameListService;
        private readonly IOmenCommandCenterSettingsProvider _omenCommandCenterRegistry;
        private readonly IGameDetailsPopUpService _gameDetailsPopUpService;
        private readonly IMyGameFactory _myGameFactory;
        private readonly IDialogService _dialogService;
        private readonly IPrivacyConfiguration _privacyConfiguration;
        private string _defaultIcon;
        /// <summary>
        /// Placeholder game with an empty App node. CloseGameDetailsPopUpExecute loads it so the
        /// pop-up's bindings stop showing the game that was just closed.
        /// </summary>
        private readonly MyGame _defaultMyGame;
        private bool _favorite;
        private ObservableCollection<GameHyperLink> _gameHyperLinks;
        private ObservableCollection<KeyValuePair<string, string>> _gameMetaData;
        private ObservableCollection<KeyValuePair<string, string>> _minimumRequirements;
        private ObservableCollection<KeyValuePair<string, string>> _recommendedRequirements;
        private Visibility _minimumRequirementsVisibility = Visibility.Collapsed;
        private Visibility _recommendedRequirementsVisibility = Visibility.Collapsed;
        private string _gameName;
        private bool _isBoostAllEnabled;
        private Visibility _gameTimeVisiblity = Visibility.Hidden;
        private string _lastPlayed = string.Empty;
        private string _lastPlayedTitle = string.Empty;
        private Visibility _loadingVisibility;
        private string _playButtonText;
        private string _playTime;
        private List<string> _screenshots;
        private MyGame _selectedGameTile;
        private readonly string _youTube = "youtube.com";
        private readonly string _youTubeThumbnailUrl = "https://img.youtube.com/vi/{0}/sddefault.jpg";
        private const string GAME_DETAIL = "/MyGamesDetail";
        private const string GAME_DETAIL_SCREEN = "GameDetailScreen";
        private const string GAME_DETAIL_SCREENVIEW_SEPARATOR = "_";
        private const string THREE_D_VIDEO_CARD = "3D Video Card";
        private const string RECOMMENDED = "Recommended";
        private const string REQUIRED = "Required";
        private const string INTERNET_BROADBAND_CONNECTION = "Internet Broadband Connection";
        private const string NVIDIA_IMG_URL = "img.nvidiagrid.net";
        private const string OMEN_AI_LABEL_NAME = "OmenAIGameToggleText";
        private const string OMEN_AI_UNDO_BUTTON_NAME = "UndoOmenAISettingsButton";
        private Visibility _gameDescriptionVisibility = Visibility.Collapsed;
        private bool _showPlatformList;
        private Visibility _platformListSelectorVisibility = Visibility.Collapsed;
        /// <summary>
        /// Launchers whose play time is never shown. IsNotHiddenGameTimePlatform checks
        /// SelectedGameTile's launcher against this list.
        /// </summary>
        private readonly IEnumerable<Platform> _hiddenGameTimePlatforms = new List<Platform>
                                                                {
                                                                    Platform.geforcenow,
                                                                    Platform.XboxPass,
                                                                    Platform.XboxCloudGaming
                                                                };
        private Visibility _boosterToggleButtonVisibility = Visibility.Hidden;
        private Visibility _omenAIVisibility = Visibility.Collapsed;
        private Visibility _favoriteButtonVisibility = Visibility.Hidden;
        private readonly IGamesBGAdapter _gamesBGInterface;
        private Visibility _carouselVisibility;
        /// <summary>
        /// Most recent AI configuration time of the selected game. It is null when the game is not
        /// an AI game or has no iteration times, and it picks the anchor for the undo announcement.
        /// </summary>
        private DateTime? _lastAIConfigUpdateDate = null;
        private IEnumerable<MyGame> _duplicateGames;
        private bool _isOmenAIActive;
        /// <summary>
        /// Element passed to the undo command. DisplayUndoStatusMessage searches its visual
        /// children for the control that anchors the announcement, so it must be set before a
        /// revert result arrives.
        /// </summary>
        private FrameworkElement _undoAnnouncementAnchorParent;
        /// <summary>
        /// Shared instance that reports window activation changes. HandleWindowStateChange uses it
        /// to close the platform list when the window loses focus.
        /// </summary>
        internal WindowActiveStateChange _windowActiveStateChange = WindowActiveStateChange.Instance;

        /// <summary>
        /// Stores the dependencies in an order that later steps rely on. _myGameFactory is assigned
        /// before GetDefaultMyGame uses it. RegistryService is assigned before
        /// GamePlatformLinkingHelper receives it. A null boostService or registryService throws
        /// ArgumentNullException; the other dependencies are not checked here.
        /// </summary>
        public GameInfoPopUpControlViewModel(IEventAggregator eventAggregator,
                                             IFeatureToggle featureToggle,
                                             IGamesRepository gamesRepository,
                                             IOmenCommandCenterSettingsProvider omenCommandCenterRegistry,
                                             IGamesBGAdapter gamesBGInterface,
                                             IBoostService boostService,
                                             IGameAwarenessStore gameAwarenessStore,
                                             IRegistryService registryService,
                                             IGameDetailsPopUpService gameDetailsPopUpService,
                                             IMyGameFactory myGameFactory,
                                             IOmenAIToggleHelper omenAIToggleHelper,
                                             IAnnouncementDialogService announcementDialogService,
                                             IDialogService dialogService,
                                             IPrivacyConfiguration privacyConfiguration)
        {
            _featureToggle = featureToggle;
            _eventAggregator = eventAggregator;
            _omenCommandCenterRegistry = omenCommandCenterRegistry;
            _gamesBGInterface = gamesBGInterface;
            BoostService = boostService ?? throw new ArgumentNullException(nameof(boostService));
            GameAwarenessStore = gameAwarenessStore;
            RegistryService = registryService ?? throw new ArgumentNullException(nameof(registryService));
            _myGameFactory = myGameFactory;
            OmenAIToggleHelper = omenAIToggleHelper;
            AnnouncementDialogService = announcementDialogService;
            _dialogService = dialogService;
            _privacyConfiguration = privacyConfiguration;

            _defaultMyGame = GetDefaultMyGame();

            _gameDetailsPopUpService = gameDetailsPopUpService;
            // Connects the pop-up service to this view model. Opening the pop-up for a game runs
            // LoadGameAsync on that game.
            _gameDetailsPopUpService.OpenPopUpAction = async game => await LoadGameAsync(game);

            GamePlatformLinkingHelper = new GamePlatformLinkingHelper(_eventAggregator, RegistryService, _featureToggle);
            OmenAINotificationViewModel = new OmenAINotificationViewModel(_featureToggle, _dialogService, _privacyConfiguration, _eventAggregator);

            // Favorite and individual AI toggle changes made elsewhere arrive as aggregator
            // events. The handlers keep this pop-up's state in step with them.
            _eventAggregator.Subscribe<MyGameFavoriteEvent, MyGame>(OnMyGameFavoriteEvent);
            _eventAggregator.Subscribe<OmenAIIndividualToggleEvent, bool>(OnOmenAIIndividualToggleEvent);
            _windowActiveStateChange.Subscribe(HandleWindowStateChange);

            CloseGameDetailsPopUp = new DelegateCommand(CloseGameDetailsPopUpExecute);
            ConfigureBoosterCommand = new DelegateCommand(ConfigureBoosterCommandExecute);
            ShowPlatformListCommand = new DelegateCommand(ShowPlatformListCommandExecute);
            PlatformSelectionChangedCommand = new DelegateCommand<MyGame>(PlatformSelectionChangedCommandExecute);
            OmenAIGameToggleCommand = new DelegateCommand<FrameworkElement>(OmenAIGameToggleCommandExecute);
            UndoOmenAISettingsCommand = new DelegateCommand<FrameworkElement>(UndoOmenAISettingsCommandExecute);
            LoadedCommand = new DelegateCommand(LoadedCommandExecute);
            UnloadedCommand = new DelegateCommand(UnloadedCommandExecute);

            // The game list service is built here, not injected, from the injected repository and
            // a new GamesApi. Both the metadata lookup and the undo refresh use it.
            _gameListService = new GameListService(gamesRepository, new GamesApi());

            LastPlayedTitle = Resources.LastPlayed;

            // The three collections are created once and then only cleared and refilled. The view
            // keeps the same instances bound for the whole lifetime of this object.
            GameMetaData = new ObservableCollection<KeyValuePair<string, string>>();
            MinimumRequirements = new ObservableCollection<KeyValuePair<string, string>>();
            RecommendedRequirements = new ObservableCollection<KeyValuePair<string, string>>();
            _gameDetailsPopUpService = gameDetailsPopUpService;
        }

        /// <summary>
        /// Builds the placeholder game from the factory and gives it an empty App. LoadGameAsync
        /// can then dereference GameNode on it like on any real game.
        /// </summary>
        private MyGame GetDefaultMyGame()
        {
            var defaultGame = _myGameFactory.CreateMyGame();
            defaultGame.GameNode = new App();

            return defaultGame;
        }

        /// <summary>
        /// Ignores the event's game argument and re-reads the favorite flag from the selected
        /// tile's node. It does nothing while no game has been loaded.
        /// </summary>
        private void OnMyGameFavoriteEvent(MyGame game)
        {
            if (SelectedGameTile == null)
            {
                return;
            }

            Favorite = SelectedGameTile.GameNode.IsLauncherFavorite;
        }

        /// <summary>
        /// Second half of the AI toggle flow. After OmenAIGameToggleCommandExecute defers to the
        /// notification dialog, the choice arrives here. It is applied only while the AI section is
        /// visible, which means the loaded game is an AI game.
        /// </summary>
        private void OnOmenAIIndividualToggleEvent(bool isToggleEnabled)
        {
            if (OmenAIVisibility.Equals(Visibility.Visible))
            {
                OmenAIGameToggleCommandExecuteContinued(isToggleEnabled);
            }
        }

        /// <summary>
        /// The &amp;= operator can only turn the list off. When the window deactivates, an open
        /// platform list closes; activation never opens it.
        /// </summary>
        private void HandleWindowStateChange(bool isActive)
        {
            ShowPlatformList &= isActive;
        }

        public ICommand CloseGameDetailsPopUp { get; }

        public ICommand ConfigureBoosterCommand { get; }

        public ICommand ShowPlatformListCommand { get; }

        public ICommand PlatformSelectionChangedCommand { get; }

        public ICommand OmenAIGameToggleCommand { get; }

        public string DefaultIcon
        {
            get => _defaultIcon;
            private set => SetProperty(ref _defaultIcon, value);
        }

        public bool Favorite
        {
            get => _favorite;
            set => SetProperty(ref _favorite, value);
        }

        public ObservableCollection<GameHyperLink> GameHyperLinks
        {
            get => _gameHyperLinks;
            set => SetProperty(ref _gameHyperLinks, value);
        }

        public ObservableCollection<KeyValuePair<string, string>> GameMetaData
        {
            get => _gameMetaData;
            private set => SetProperty(ref _gameMetaData, value);
        }

        public ObservableCollection<KeyValuePair<string, string>> MinimumRequirements
        {
            get => _minimumRequirements;
            private set => SetProperty(ref _minimumRequirements, value);
        }

        public ObservableCollection<KeyValuePair<string, string>> RecommendedRequirements
        {
            get => _recommendedRequirements;
            private set => SetProperty(ref _recommendedRequirements, value);
        }

        public Visibility MinimumRequirementsVisibility
        {
            get => _minimumRequirementsVisibility;
            private set => SetProperty(ref _minimumRequirementsVisibility, value);
        }

        public Visibility RecommendedRequirementsVisibility
        {
            get => _recommendedRequirementsVisibility;
            private set => SetProperty(ref _recommendedRequirementsVisibility, value);
        }

        public string GameName
        {
            get => _gameName;
            private set => SetProperty(ref _gameName, value);
        }

        public Visibility GameTimeVisibility
        {
            get => _gameTimeVisiblity;
            set => SetProperty(ref _gameTimeVisiblity, value);
        }

        public bool IsBoostAllEnabled
        {
            get => _isBoostAllEnabled;
            set => SetProperty(ref _isBoostAllEnabled, value);
        }

        /// <summary>
        /// The getter refreshes the backing field from the selected tile's LastPlayedDate before
        /// returning it. The value therefore follows the current game even if nothing set it
        /// directly.
        /// </summary>
        public string LastPlayed
        {
            get
            {
                if (SelectedGameTile != null)
                {
                    LastPlayed = SelectedGameTile.LastPlayedDate;
                }

                return _lastPlayed;
            }
            set => SetProperty(ref _lastPlayed, value);
        }

        public string LastPlayedTitle
        {
            // Removes every colon from a non-empty title when it is read. For example, a stored
            // "Last played:" reads back as "Last played". Null and empty values are returned
            // unchanged.
            get => string.IsNullOrEmpty(_lastPlayedTitle) ? _lastPlayedTitle : _lastPlayedTitle.Replace(":", string.Empty);
            set => SetProperty(ref _lastPlayedTitle, value);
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

        public string PlayTime
        {
            get => _playTime;
            set => SetProperty(ref _playTime, value);
        }

        public List<string> Screenshots
        {
            get => _screenshots;
            set => SetProperty(ref _screenshots, value);
        }

        public MyGame SelectedGameTile
        {
            get => _selectedGameTile;
            set => SetProperty(ref _selectedGameTile, value);
        }
        public Visibility GameDescriptionVisibility
        {
            get => _gameDescriptionVisibility;
            private set => SetProperty(ref _gameDescriptionVisibility, value);
        }
        public bool ShowPlatformList
        {
            get => _showPlatformList;
            set => SetProperty(ref _showPlatformList, value);
        }
        public Visibility PlatformListSelectorVisibility
        {
            get => _platformListSelectorVisibility;
            private set => SetProperty(ref _platformListSelectorVisibility, value);
        }

        public Visibility BoosterToggleButtonVisibility
        {
            get => _boosterToggleButtonVisibility;
            private set => SetProperty(ref _boosterToggleButtonVisibility, value);
        }

        public Visibility OmenAIVisibility
        {
            get => _omenAIVisibility;
            private set => SetProperty(ref _omenAIVisibility, value);
        }

        public Visibility FavoriteButtonVisibility
        {
            get => _favoriteButtonVisibility;
            private set => SetProperty(ref _favoriteButtonVisibility, value);
        }

        public Visibility CarouselVisibility
        {
            get => _carouselVisibility;
            private set => SetProperty(ref _carouselVisibility, value);
        }

        public DateTime? LastAIConfigUpdateDate
        {
            get => _lastAIConfigUpdateDate;
            private set => SetProperty(ref _lastAIConfigUpdateDate, value);
        }

        public IEnumerable<MyGame> DuplicateGames
        {
            get => _duplicateGames;
            private set => SetProperty(ref _duplicateGames, value);
        }

        public bool IsOmenAIActive
        {
            get => _isOmenAIActive;
            set => SetProperty(ref _isOmenAIActive, value);
        }

        public ICommand UndoOmenAISettingsCommand { get; }

        public ICommand LoadedCommand { get; }

        public ICommand UnloadedCommand { get; }

        private IBoostService BoostService { get; }

        private IGameAwarenessStore GameAwarenessStore { get; }

        private IRegistryService RegistryService { get; }

        private IOmenAIToggleHelper OmenAIToggleHelper { get; }

        private IAnnouncementDialogService AnnouncementDialogService { get; }

        private GamePlatformLinkingHelper GamePlatformLinkingHelper { get; }

        private OmenAINotificationViewModel OmenAINotificationViewModel { get; }

        private FrameworkElement OmenAIIndividualToggleFrameworkElement { get; set; }

        /// <summary>
        /// Formats the total seconds into PlayTime. Play time is shown only when three conditions
        /// all hold: the launcher is not in _hiddenGameTimePlatforms, LastPlayed is non-empty, and
        /// game awareness is enabled. Otherwise the section is collapsed rather than hidden.
        /// SelectedGameTile must be non-null.
        /// </summary>
        internal void SetGameTimeVisibility(long time)
        {   
            PlayTime = TimeUtility.ConvertSecondsToHrsMinsWithLabel(time);
            var isPlayed = !string.IsNullOrEmpty(LastPlayed);
            GameTimeVisibility = (IsNotHiddenGameTimePlatform() && isPlayed && GameAwarenessStore.IsGameAwarenessEnabled) ? Visibility.Visible : Visibility.Collapsed;
        }

        private bool IsNotHiddenGameTimePlatform()
        {
            return !_hiddenGameTimePlatforms.Contains(SelectedGameTile.GameNode.Launcher);
        }

        /// <summary>
        /// Builds the carousel list for the selected game. With no screenshots and no videos, the
        /// list stays empty while the carousel stays visible. Online, video thumbnails come first
        /// and screenshot asset URLs follow. Offline, only a default icon is chosen, and
        /// Screenshots is set to an empty list in both of these cases.
        /// </summary>
        internal void SetScreenshots()
        {
            CarouselVisibility = Visibility.Visible;
            List<string> screenshots = new List<string>();

           
            if ((SelectedGameTile.GameData?.Screenshots?.Count > 0) || (SelectedGameTile.GameData?.Videos?.Count > 0))
            {
                if (Networking.IsInternetAvailable)
                {
                    // Video thumbnails are skipped when the country code is "CN". The code waits
                    // synchronously for the async country lookup before going on.
                    var countryCode = _featureToggle.GetCountryCodeAsync().GetAwaiter().GetResult();

                    if (SelectedGameTile.GameData?.Videos != null && !(countryCode.Equals("CN", StringComparison.OrdinalIgnoreCase)))
                    {
                        // Each video URL becomes a thumbnail URL. Videos that are not on
                        // youtube.com give an empty string and are dropped by the Where filter.
                        var videoUrl = SelectedGameTile.GameData.Videos.Select(y => ThumbnailVideoUrl(y.Url)).Where(thumbnailVideoUrl => !string.IsNullOrEmpty(thumbnailVideoUrl)).ToList();
                        screenshots.AddRange(videoUrl);
                    }

                    // Reached only when screenshots or videos exist; if only videos exist,
                    // Screenshots may be null here, so it is checked before use.
                    if (SelectedGameTile.GameData.Screenshots != null)
                    {
                        var gameScreenshotUrl = SelectedGameTile.GameData.Screenshots.Select(y => GamesApiConfig.GameAssetUrl(y));
                        screenshots.AddRange(gameScreenshotUrl);
                    }
                }
                else // Offline
                {
                    // Offline fallback image: the XboxPass launcher uses the cover art and every
                    // other launcher uses the app icon. If no file exists at that path, the
                    // carousel is collapsed.
                    DefaultIcon = SelectedGameTile.GameNode.Launcher == Platform.XboxPass ? SelectedGameTile.CoverArt : SelectedGameTile.AppIcon;
                    if (!File.Exists(DefaultIcon))
                    {
                        CarouselVisibility = Visibility.Collapsed;
                    }
                }
            }

            Screenshots = screenshots;
        }

        internal string ThumbnailVideoUrl(string url)
        {
            if (!url.Contains(_youTube))
            {
                return string.Empty;
            }

            string key;

            if (url.Contains("?v=") || url.Contains("&v="))
            {
                // The search for "&" starts at the "v=" position, so an "&" that comes before the
                // key cannot cut it short. When no "&" follows, the key runs to the end of the
                // URL.
                var endingIndex = url.IndexOf("&", url.IndexOf("v="));
                var startingIndex = url.IndexOf("v=") + 2;
                key = endingIndex != -1
                    ? url.Substring(startingIndex, endingIndex - startingIndex)
                    : url.Substring(startingIndex);
            }
            else
            {
                key = url.Substring(url.LastIndexOf('/') + 1);
            }

            return string.Format(_youTubeThumbnailUrl, key);
        }

        /// <summary>
        /// Adds one label/value row to GameMetaData, skipping values that are exactly string.Empty.
        /// A null value is not equal to string.Empty, so it is still added.
        /// </summary>
        private void AddMetaData(string key, string value)
        {
            if (value == string.Empty)
            {
                return;
            }

            var data = new KeyValuePair<string, string>(key, value);
            GameMetaData.Add(data);
        }

        /// <summary>
        /// Asks the service to close the pop-up, then loads the placeholder game on a pool thread
        /// without awaiting it. The bound properties end up holding the empty App's values instead
        /// of the closed game's.
        /// </summary>
        private void CloseGameDetailsPopUpExecute()
        {
            _gameDetailsPopUpService.ClosePopUpAsync();
            Task.Run(() => LoadGameAsync(_defaultMyGame));
        }

        /// <summary>
        /// Records the analytics event under the detail-screen name. It then publishes a navigation
        /// request to the booster control inside the optimizer launcher control.
        /// </summary>
        private void ConfigureBoosterCommandExecute()
        {
            GameLauncherAnalytics.TrackConfigureBoosterEvent(GAME_DETAIL_SCREEN);
            FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs("OptimizerLauncherControl",
                                                                                                      "GameBoosterControl"));
        }

        /// <summary>
        /// Wraps each of the selected tile's links in a GameHyperLink and sorts them with that
        /// type's own ordering. The result is copied into a new ObservableCollection, which
        /// replaces the bound one as a whole.
        /// </summary>
        private ObservableCollection<GameHyperLink> CreateHyperLinks()
        {
            var gameHyperLinks = new List<GameHyperLink>();
            foreach (var hyperLink in SelectedGameTile.Links)
            {
                gameHyperLinks.Add(new GameHyperLink(hyperLink));
            }

            gameHyperLinks.Sort();
            return new ObservableCollection<GameHyperLink>(gameHyperLinks);
        }

        private bool ShouldDisplayFavoriteButton()
        {
            return SelectedGameTile.GameNode.Launcher != Platform.XboxPass;
        }

        /// <summary>
        /// Main loading path. It first collapses or clears every panel so nothing from the previous
        /// game shows while this one loads. It then copies the favorite and booster flags from the
        /// node onto the tile, fetches missing metadata, and fills each section. The duplicate list
        /// is awaited before the booster and favorite buttons are shown, so those buttons appear
        /// only once loading is done.
        /// </summary>
        internal async Task LoadGameAsync(MyGame game)
        {
            BoosterToggleButtonVisibility = FavoriteButtonVisibility = Visibility.Collapsed;
            Screenshots = null;
            DefaultIcon = string.Empty;
            DuplicateGames = null;
            ShowPlatformList = false;
            LoadingVisibility = Visibility.Collapsed;
            GameTimeVisibility = Visibility.Collapsed;
            PlatformListSelectorVisibility = Visibility.Collapsed;
            LastAIConfigUpdateDate = null;
            OmenAIVisibility = Visibility.Collapsed;

            SelectedGameTile = game;
            SelectedGameTile.GameNode = game.GameNode;
            SelectedGameTile.Favorite = game.GameNode.IsLauncherFavorite;
            SelectedGameTile.IsGameBoosterEnabled = game.GameNode.IsGameBoosted;

            Favorite = SelectedGameTile.Favorite;
            GameName = SelectedGameTile.GameTitle;
            // The Xbox launcher gets a plain Play label. Every other launcher gets the
            // play-or-install text formatted with the tile's library name.
            PlayButtonText = SelectedGameTile.GameNode.Launcher == Platform.Xbox ? Resources.Play : string.Format(Resources.PlayOrInstallOn, SelectedGameTile.Library);

            // Fetches metadata only for a game with no positive GameId whose node has a MetadataId
            // that differs from its own ID. The first returned entry is saved to the database and
            // becomes the game data of both the node and the tile, and it also supplies the
            // GameId.
            if (SelectedGameTile.GameId <= 0 && !string.IsNullOrEmpty(SelectedGameTile.GameNode.MetadataId) && SelectedGameTile.GameNode.ID != SelectedGameTile.GameNode.MetadataId)
            {
                var metaDataTitls = await _gameListService.CheckForMetadataWithService(new List<string> { SelectedGameTile.GameNode.MetadataId });
                if (metaDataTitls.Count > 0)
                {
                    // A cover image already hosted under NVIDIA_IMG_URL is kept. It overwrites the
                    // cover image from the fetched metadata before saving.
                    if (game.GameData?.CoverImage?.Contains(NVIDIA_IMG_URL) == true)
                    {
                        metaDataTitls[0].CoverImage = game.GameData.CoverImage;
                    }

                    _gameListService.SaveGameDataInDatabase(metaDataTitls);
                    SelectedGameTile.GameNode.GameData = metaDataTitls[0];
                    SelectedGameTile.GameData = metaDataTitls[0];
                    SelectedGameTile.GameId = metaDataTitls[0].GameId;
                }
            }

            // The AI section appears only when one of the two AI feature toggles is on and the
            // node has a non-empty OmenAIIteration. The last configuration date is computed only
            // for such games.
            var isOmenAIGame = IsOmenAIGame();
            OmenAIVisibility = isOmenAIGame ? Visibility.Visible : Visibility.Collapsed;
            LastAIConfigUpdateDate = !isOmenAIGame ? null : GetLastAIConfigUpdateDate();
            IsOmenAIActive = SelectedGameTile.GameNode.IsOmenAIActive;

            SetScreenshots();
            SetGameTimeVisibility(SelectedGameTile.GameNode.TotalUsageEntirely);
            GameHyperLinks = CreateHyperLinks();
            var isBoostAllEnabled = false;
            // The boost-all registry value is read, or created, only when the feature toggle
            // allows it; otherwise IsBoostAllEnabled is reset to false. This keeps a value from an
            // earlier game from carrying over.
            if (_featureToggle.ShouldEnableBoostAll())
            {
                isBoostAllEnabled = BoostService.GetOrCreateBoostAllRegistryKeyValue();
            }
            IsBoostAllEnabled = isBoostAllEnabled;

            PopulateGameMetaData();
            PopulateTechnicalSpecifications();
            // The description is shown only when the game data, its description and the
            // description text all exist and the text is not empty.
            GameDescriptionVisibility = SelectedGameTile.GameData != null && SelectedGameTile.GameData.GameDescription != null && SelectedGameTile.GameData.GameDescription.Text != null && SelectedGameTile.GameData.GameDescription.Text != string.Empty ? Visibility.Visible : Visibility.Collapsed;

            // Because of ConfigureAwait(false), the steps after this await can continue on a pool
            // thread. The view-bound collections earlier in this method are changed through the
            // dispatcher for that reason.
            await PopulateDuplicateGameListAsync().ConfigureAwait(false);
            // The screen name is the detail path, the separator and the node's metadata id. An id
            // of "123" gives "/MyGamesDetail_123".
            GameLauncherAnalytics.GameInfoControlLoaded($"{GAME_DETAIL}{GAME_DETAIL_SCREENVIEW_SEPARATOR}{SelectedGameTile.GameNode.GetMetaDataId()}").ConfigureAwait(false);
            BoosterToggleButtonVisibility = Visibility.Visible;
            FavoriteButtonVisibility = ShouldDisplayFavoriteButton() ? Visibility.Visible : Visibility.Hidden;
        }

        private bool IsOmenAIGame()
        {
            return (_featureToggle.ShouldEnableOmenAIMvp() || _featureToggle.ShouldEnableOmenAIPostCes()) && !string.IsNullOrEmpty(SelectedGameTile.GameNode.OmenAIIteration);
        }

        /// <summary>
        /// Returns the latest value among the node's iteration times, or null when the tile, the
        /// node or the collection is missing or the collection is empty. With two entries at 09:00
        /// and 14:00 on the same day, the result is the 14:00 time.
        /// </summary>
        private DateTime? GetLastAIConfigUpdateDate()
        {
            if (SelectedGameTile?.GameNode?.OmenIterationTimes != null && SelectedGameTile.GameNode.OmenIterationTimes.Any())
            {
                return SelectedGameTile.GameNode.OmenIterationTimes.Max(x => x.Value);
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the metadata rows on the UI dispatcher without waiting for it, because
        /// GameMetaData is bound to the view. The labels come from localized resources, and each
        /// value goes through AddMetaData, which drops empty strings.
        /// </summary>
        private void PopulateGameMetaData()
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                GameMetaData.Clear();
                var metaDataEntries = new Dictionary<string, string>
                {
                    {Resources.ReleaseDate, SelectedGameTile.ReleaseDate},
                    {Resources.Publisher, SelectedGameTile.Publisher},
                    {Resources.Developer, SelectedGameTile.Developer},
                    {Resources.Genre, SelectedGameTile.Genres},
                    {Resources.SubGenre, SelectedGameTile.SubGenres},
                    {Resources.Theme, SelectedGameTile.Themes}
                };

                foreach (var key in metaDataEntries.Keys)
                {
                    AddMetaData(key, metaDataEntries[key]);
                }
            });
        }

        /// <summary>
        /// Rebuilds both requirement lists on the UI dispatcher. When there is no game data, or no
        /// technical specifications, both sections collapse. Otherwise each detail is sorted into
        /// the minimum or recommended list by its group name; details in any other group are
        /// ignored. A section is visible only if at least one row was added to it.
        /// </summary>
        private void PopulateTechnicalSpecifications()
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                MinimumRequirements.Clear();
                RecommendedRequirements.Clear();

                if (SelectedGameTile.GameData == null || SelectedGameTile.GameData.TechnicalSpecifications == null || SelectedGameTile.GameData.TechnicalSpecifications.Count == 0)
                {
                    MinimumRequirementsVisibility = Visibility.Collapsed;
                    RecommendedRequirementsVisibility = Visibility.Collapsed;
                    return;
                }

                var techSpecsLocalizedNameMapping = new Dictionary<string, string>
                {
                    { "OS", Resources.OS },
                    { "DiskSpace", Resources.DiskSpace },
                    { "SoundCard", Resources.SoundCard },
                    { "DirectXversion", Resources.DirectXversion },
                    { "CPU", Resources.CPU },
                    { "GPU", Resources.GPU },
                    { "RAM", Resources.RAM },
                    { "HardDiskSpace", Resources.HardDiskSpace },
                    { "VideoRAM", Resources.VideoRAM },
                    { "ShaderModel", Resources.ShaderModel },
                    { "DualCoreProcessor", Resources.DualCoreProcessor },
                    { "ThreeDVideoCard", Resources.ThreeDVideoCard },
                    { "SoundCardDirectXCompatibilityVersion", Resources.SoundCardDirectXCompatibilityVersion },
                    { "Mouse", Resources.Mouse },
                    { "Keyboard", Resources.Keyboard },
                    { "VideoCardDirectXCompatibilityVersion", Resources.VideoCardDirectXCompatibilityVersion },
                    { "PixelShader", Resources.PixelShader },
                    { "VertexShader", Resources.VertexShader },
                    { "IntergratedChipsetsnotSupported", Resources.IntergratedChipsetsnotSupported },
                    { "VideoCardOpenGLCompatibilityVersion", Resources.VideoCardOpenGLCompatibilityVersion },
                    { "SoundCardOpenALCompatibilityVersion", Resources.SoundCardOpenALCompatibilityVersion },
                    { "BroadbandInternetConnection", Resources.BroadbandInternetConnection },
                    { "QuadCoreProcessor", Resources.QuadCoreProcessor },
                    { "Microphone", Resources.Microphone },
                    { "VideoResolution", Resources.VideoResolution },
                    { "Incompatiblewithmostintegratedvideocards", Resources.Incompatiblewithmostintegratedvideocards },
                    { "SameAsBaseGame", Resources.SameAsBaseGame },
                    { "HexaCoreProcessor", Resources.HexaCoreProcessor },
                    { "OctaCoreProcessor", Resources.OctaCoreProcessor },
                    { "CPUClockSpeed", Resources.CPUClockSpeed }
                };
                
                // Each detail's name is normalized and written back into the game data itself. The
                // normalized name is the key into the localized label map, and the raw normalized
                // name is the label when no entry matches.
                foreach (var technicalSpecification in SelectedGameTile.GameData.TechnicalSpecifications)
                {
                    foreach (var specificationDetail in technicalSpecification.TechnicalSpecificationDetail)
                    {
                        specificationDetail.Name = UpdateTechnicalSpecificationNameForResourceLookUp(specificationDetail.Name);
                        techSpecsLocalizedNameMapping.TryGetValue(specificationDetail.Name, out var localizedTechSpecLabel);
                        localizedTechSpecLabel = localizedTechSpecLabel ?? specificationDetail.Name;
                        var techSpecLabelValuePair = new KeyValuePair<string, string>(localizedTechSpecLabel, specificationDetail.Value);

                        if (technicalSpecification.Name == CommonUIConsts.MinimumSystemRequirements)
                        {
                            MinimumRequirements.Add(techSpecLabelValuePair);
                        }
                        else if (technicalSpecification.Name == CommonUIConsts.RecommendedSystemRequirements)
                        {
                            RecommendedRequirements.Add(techSpecLabelValuePair);
                        }
                    }
                }

                MinimumRequirementsVisibility = MinimumRequirements.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
                RecommendedRequirementsVisibility = RecommendedRequirements.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Reduces a specification name to a resource key. "3D Video Card Recommended" becomes
        /// "ThreeDVideoCard Recommended", then "ThreeDVideoCard " after the word is removed, then
        /// "ThreeDVideoCard" once spaces are stripped. "Disk Space Required" gives "DiskSpace". The
        /// two phrase swaps run before the space removal because they match names that still
        /// contain spaces.
        /// </summary>
        private string UpdateTechnicalSpecificationNameForResourceLookUp(string name)
        {
            name = name.Replace(THREE_D_VIDEO_CARD, "ThreeDVideoCard");
            name = name.Replace(INTERNET_BROADBAND_CONNECTION, "BroadbandInternetConnection");
            name = name.Replace(RECOMMENDED, string.Empty);
            name = name.Replace(REQUIRED, string.Empty);
            name = name.Replace(" ", string.Empty);
            return name;
        }

        /// <summary>
        /// Keeps every same-title entry that is not geforcenow and adds back only the first
        /// geforcenow entry, placed at the end. For example, entries for Steam, geforcenow and
        /// geforcenow give Steam plus one geforcenow, two in all. The platform selector is shown
        /// only when more than one entry remains.
        /// </summary>
        private async Task PopulateDuplicateGameListAsync()
        {
            var duplicateGameList = await GetDuplicateGamesListAsync();
            var duplicateGamesListFiltered = duplicateGameList.Where(gameEntry => gameEntry.GameNode.Launcher != Platform.geforcenow).ToList();
            var geforceEntry = duplicateGameList.FirstOrDefault(gameEntry => gameEntry.GameNode.Launcher == Platform.geforcenow);
            if (geforceEntry != null)
            {
                duplicateGamesListFiltered.Add(geforceEntry);
            }

            DuplicateGames = duplicateGamesListFiltered;

            PlatformListSelectorVisibility = DuplicateGames.Count() > 1 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Reads the games list from the background adapter on a pool thread. When platform linking
        /// is enabled and the Steam-linked registry value is set, the list with linked games is
        /// used instead. Games match on exact title equality, and the returned query is lazy, so
        /// the caller's LINQ calls enumerate it.
        /// </summary>
        private async Task<IEnumerable<MyGame>> GetDuplicateGamesListAsync()
        {
            return await Task.Run(() =>
            {
                var allGames = _gamesBGInterface.GetGamesList();

                if (_featureToggle.ShouldEnableGamePlatformLinking() &&
                    GamePlatformLinkingHelper.GetPlatformLinkedRegistryKeyValue(GamePlatformLinkingHelper.Steam))
                {
                    allGames = _gamesBGInterface.GetGamesList(true);
                }

                return allGames.Where(currentGame => SelectedGameTile.GameTitle == currentGame.GameTitle);
            });
        }

        private void ShowPlatformListCommandExecute()
        {
            ShowPlatformList = !ShowPlatformList;
        }

        /// <summary>
        /// A null selection is ignored. Otherwise the chosen platform's entry is loaded in place of
        /// the current game, and the returned task is discarded without being awaited.
        /// </summary>
        private void PlatformSelectionChangedCommandExecute(MyGame selectedGame)
        {
            if (selectedGame != null)
            {
                _ = LoadGameAsync(selectedGame);
            }
        }

        /// <summary>
        /// Stores the toggle element so a later announcement can anchor to it, and computes the
        /// flipped state. If the notification view model asks for the dialog first, AI is forced
        /// off and the dialog event is published. The user's answer then comes back through
        /// OnOmenAIIndividualToggleEvent. Otherwise the new state is applied at once.
        /// </summary>
        private void OmenAIGameToggleCommandExecute(FrameworkElement frameworkElement)
        {
            OmenAIIndividualToggleFrameworkElement = frameworkElement;

            var isToggleOn = !SelectedGameTile.GameNode.IsOmenAIActive;
            if (OmenAINotificationViewModel.OnIndividualOmenAIToggleClicked(isToggleOn))
            {
                IsOmenAIActive = SelectedGameTile.GameNode.IsOmenAIActive = false;
                _eventAggregator.Publish<DisplayOmenAINotificationEvent>();
            }
            else
            {
                OmenAIGameToggleCommandExecuteContinued(isToggleOn);
            }
        }

        /// <summary>
        /// Writes the state to the tile's node and both properties, sends the node to the
        /// background adapter, and records analytics. The info announcement appears only when the
        /// toggle is turned on and the registry value reports that the tooltip has not been shown
        /// yet. It is anchored to the element stored by the toggle command.
        /// </summary>
        private void OmenAIGameToggleCommandExecuteContinued(bool isToggleOn)
        {
            IsOmenAIActive = SelectedGameTile.GameNode.IsOmenAIActive = isToggleOn;
            _gamesBGInterface.UpdateApp(SelectedGameTile.GameNode);
            GameLauncherAnalytics.TrackOmenAiMyGamesIndividualToggleClick(SelectedGameTile.GameNode.IsOmenAIActive, SelectedGameTile.GameNode.GetMetaDataId());

            if (isToggleOn &&
                !OmenAIToggleHelper.GetOrCreateOmenAIToggleInfoTooltipShownRegistryKeyValue())
            {
                var currentWindow = Window.GetWindow(OmenAIIndividualToggleFrameworkElement);
                AnnouncementDialogService!.ShowMessage(_eventAggregator!,
                                                       currentWindow,
                                                       GameLauncherStatics.OmenAIToggle,
                                                       OmenAIIndividualToggleFrameworkElement,
                                                       Resources.OmenAIToggleMessageWhenGamesAvailable,
                                                       AnnouncementDialogPosition.BottomCenter,
                                                       new Point(-10, 120));
            }
        }

        /// <summary>
        /// The analytics event carries the last configuration time as Unix milliseconds, or 0 when
        /// there is none. The element is stored before the revert request because the result
        /// arrives later through ReceiveBgMessage, which needs it as the announcement anchor.
        /// </summary>
        private void UndoOmenAISettingsCommandExecute(FrameworkElement frameworkElement)
        {
            GameLauncherAnalytics.TrackAiUndoButtonClicked(SelectedGameTile.GameNode.GetMetaDataId(), LastAIConfigUpdateDate.HasValue ? new DateTimeOffset(LastAIConfigUpdateDate.Value).ToUnixTimeMilliseconds() : 0);
            _undoAnnouncementAnchorParent = frameworkElement;
            _gamesBGInterface.RequestAppConfigRevert(SelectedGameTile.GameNode);
        }

        /// <summary>
        /// Background messages are received only while the view is loaded. Unloading removes the
        /// same handler, so undo results that arrive after that are not shown.
        /// </summary>
        private void LoadedCommandExecute()
        {
            _gamesBGInterface.RegisterForEvents(ReceiveBgMessage);
        }

        private void UnloadedCommandExecute()
        {
            _gamesBGInterface.UnRegisterForEvents(ReceiveBgMessage);
        }

        /// <summary>
        /// Handles pipe messages from the background adapter. A successful or saved revert sets the
        /// matching announcement text and records analytics. An applied optimization only refreshes
        /// the last configuration date. Any other message does nothing, since the announcement text
        /// stays empty.
        /// </summary>
        private void ReceiveBgMessage(string message, object param)
        {
            var shownAnnouncementMessage = string.Empty;
            if (message.Equals(GamesPipeEventStr.CONFIG_REVERT_SUCCESSFUL))
            {
                shownAnnouncementMessage = Resources.OmenAIUndoSuccessful;
                GameLauncherAnalytics.TrackAiUndoPerformedAnnouncementShown();
            }
            else if (message.Equals(GamesPipeEventStr.CONFIG_REVERT_SAVED))
            {
                shownAnnouncementMessage = Resources.OmenAIUndoScheduled;
                GameLauncherAnalytics.TrackAiUndoScheduledAnnouncementShown();
            }
            else if (message.Equals(GamesPipeEventStr.CONFIG_OPTIMIZATION_APPLIED))
            {
                LastAIConfigUpdateDate = GetLastAIConfigUpdateDate();
            }

            if (shownAnnouncementMessage.IsNotNullOrEmpty())
            {
                DisplayUndoStatusMessage(shownAnnouncementMessage);
            }
        }

        /// <summary>
        /// Reloads the node from the game list service by ID to pick up the reverted iteration
        /// times, then recomputes the date. The announcement anchors to the AI label when no date
        /// remains, or to the undo button when one does. The anchor is found among the visual
        /// children of the element stored by the undo command.
        /// </summary>
        private void DisplayUndoStatusMessage(string announcementMessage)
        {
            SelectedGameTile.GameNode = _gameListService.GetAppByID(SelectedGameTile.GameNode.ID);
            LastAIConfigUpdateDate = GetLastAIConfigUpdateDate();
            var currentWindow = Window.GetWindow(_undoAnnouncementAnchorParent);
            var childUiElements = _undoAnnouncementAnchorParent.FindVisualChildren<FrameworkElement>();
            var uiElementNameToAnchorAnnouncement = !LastAIConfigUpdateDate.HasValue ? OMEN_AI_LABEL_NAME : OMEN_AI_UNDO_BUTTON_NAME;
            var uiElementToAnchorAnnouncement = childUiElements.FirstOrDefault(x => x.Name == uiElementNameToAnchorAnnouncement);
            AnnouncementDialogService!.ShowMessage(_eventAggregator!,
                                                    currentWindow,
                                                    GameLauncherStatics.OmenAIUndo,
                                                    uiElementToAnchorAnnouncement!,
                                                    announcementMessage,
                                                    AnnouncementDialogPosition.RightMiddle,
                                                    new Point(0, 145));
        }
    }
}
