/*
 * View model behind the game library screen. It pulls game and favorite lists from the background
 * games adapter and splits them into categorized groups: library, favorites, installed, GFN
 * catalogs, top Google Play games and OmenAI. It exposes sorting, search, filter chips, a paged
 * "see all" view, zoom and a details pop-up to the bound view. LoadedExecute runs each time the
 * view loads: it starts the banner, analytics and top-games tasks, subscribes to aggregator events
 * and background messages, then either rebuilds the lists from the database or asks the background
 * process to rescan, and UnloadedExecute undoes the subscriptions and saves the zoom. Most
 * rebuilds pass through SetDefaultMyGamesView, UpdateCategorizedList, SetSort and
 * SetDisplayingItems, while launches go through LaunchGameHandler, which may show a dialog, notice
 * or boost notification before the adapter launches the game.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Castle.Core.Internal;
using Flurl.Http;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Common.SpecializedCollections;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Model.AppIndexer;
using IXVEVO.Omen.Core.Model.AppIndexer.GooglePlayGamesLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Controls.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.Models;
using IXVEVO.Omen.Core.Utilities.Notification;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Games.Common.Api;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Pipe;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Enums;
using IXVEVO.Omen.Features.Services.Games.Module.Events;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Properties;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.Features.Services.Games.Module.Views;
using IXVEVO.Omen.Features.Services.Games.Views;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Utilities;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using ButtonResult = Prism.Services.Dialogs.ButtonResult;
using SortKey = IXVEVO.Omen.Features.Services.Games.Module.Models.SortKey;
using Platform = IXVEVO.Omen.Core.Model.AppIndexer.Models.Platform;
using Networking = IXVEVO.Omen.Core.Utilities.Networking;
using ServerStack = IXVEVO.Omen.Core.Utilities.ServerStack;
using IDialogService = Prism.Services.Dialogs.IDialogService;

namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels
{
    public class GameLauncherControlViewModel : BindableProperty, INavigationAware
    {
        /// <summary>
        /// Chip types that qualify for display, mapped to their game counts. UpdateGameFilterChips
        /// rebuilds it from scratch on every call and hands it to _gameFilteringChipList to build
        /// GamesFilteringChips. Discover goes in with a count of 0.
        /// </summary>
        private readonly IDictionary<GameFilteringChipType, int> _eligibleChips = new Dictionary<GameFilteringChipType, int>();
        /// <summary>
        /// Builds the chip list from the eligible map and supplies DiscoverCategories. The order of
        /// DiscoverCategories also decides the order of CategorizedGameList in
        /// UpdateCategorizedList.
        /// </summary>
        private readonly IGameFilteringChipList _gameFilteringChipList = new GameFilteringChipList();

        /// <summary>
        /// Title that the details pop-up was showing when CloseGameDetailsPopUpExecute last ran;
        /// SelectedGameTitle is reset to empty at the same moment.
        /// </summary>
        public string PreviousSelectedGameTitle { get; private set; } = string.Empty;

        internal const string GA_COVER_IMAGE_LABEL = "artwork";
        
        /// <summary>
        /// Registry value name under the settings key. It records that the value-prop dialog was
        /// shown while the promo toggle was on, and is read and written through
        /// GeForceNowValuePropSeenWithPromo.
        /// </summary>
        internal const string GEFORCENOW_PROMO_VALUE_PROP_DIALOG_VALUE = "HasSeenGeForceNowValuePromoDialog";

        /// <summary>
        /// Registry value name behind GFNValuePropSeen. While it reads false, InitializeAfterLoad
        /// shows the value-prop dialog on load.
        /// </summary>
        internal const string GFN_VALUE_PROP_DIALOG_VALUE = "HasSeenGFNValuePropDialog";

        /// <summary>
        /// Launcher text that SendAddAnalytics treats like a missing launcher, falling back to the
        /// step label.
        /// </summary>
        private const string APP_PLATFORM_NONE = "none";

        /// <summary>
        /// Host fragment checked in SetGameAndFavoriteListsAsync. An uninstalled game whose current
        /// cover image URL contains it keeps that image instead of the one fetched from the
        /// service.
        /// </summary>
        private const string NVIDIA_IMG_URL = "img.nvidiagrid.net";

        /// <summary>
        /// RecentlyAddedCount text shown when the count is capped. SeeAllCommandExecute then reads
        /// TotalRecentlyAddedCount instead of parsing the text.
        /// </summary>
        private const string MAX_RECENTLY_ADDED = "99+";

        /// <summary>
        /// Zoom that LoadZoomLevel uses when the stored level is zero or negative; it lies inside
        /// the 30 to 90 slider range.
        /// </summary>
        internal const int DEFAULT_SLIDER_VALUE = 50;

        /// <summary>
        /// Step used by the zoom buttons. From the default 50, four decrements reach 30 and eight
        /// increments reach 90, where the guards in the zoom commands stop further steps.
        /// </summary>
        internal const int INCREMENT_DECREMENT_VALUE = 5;

        /// <summary>
        /// Lower bound on how many cards each category row shows with GFN on. SetDisplayingItems
        /// takes the larger of this and NumCardsPerRow, then caps that by the group size.
        /// </summary>
        private const int NUMBER_OF_GAMES_PER_CATEGORY = 8;

        /// <summary>
        /// Number of screenfuls that CalculateRequiredPartitionSize asks the see-all collection to
        /// hold per load.
        /// </summary>
        private const int NUM_PAGES_PER_INCREMENT = 3;

        /// <summary>
        /// Horizontal spacing added to CardWidth when CalculateAmountOfCardsPerRow divides the
        /// available width.
        /// </summary>
        private const int CARD_WIDTH_MARGIN = 16;

        /// <summary>
        /// Vertical spacing added to CardHeight when CalculateRequiredPartitionSize works out how
        /// many rows fit.
        /// </summary>
        private const int CARD_HEIGHT_MARGIN = 20;

        /// <summary>
        /// Subtracted from 365 * 5 in GetXboxPromoBannerEligibilty, which gives a cutoff of 1025
        /// days for the stored day count.
        /// </summary>
        private const int XBOX_PROMOTION_ELIGIBILITY_DAYS = 800;

        /// <summary>
        /// Static, so every instance shares it; FavoriteExecute holds it while it changes the
        /// favorite and filtered lists.
        /// </summary>
        protected static readonly object _lock = new object();

        /// <summary>
        /// Static, so the See All button state outlives a single instance. NavigateToSeeAll
        /// collapses it and BackCommandExecute restores it. When GFN is on, InitializeAfterLoad
        /// copies it into SeeAllButtonVisibility.
        /// </summary>
        private static Visibility _staticSeeAllButtonVisibility = Visibility.Visible;

        /// <summary>
        /// Column span strings for the details pop-up: "0" while it is closed and "*" while it is
        /// open. The open and close methods swap between them.
        /// </summary>
        private static readonly string _gameDetailsPopUpDefaultColSpan = "0";

        private static readonly string _gameDetailsPopUpOpenColSpan = "*";

        private Visibility _boostAllVisiblility;

        private bool _isOmenAIGlobalToggleEnabled;

        private Visibility _linkButtonVisibility;

        /// <summary>
        /// Cancels the delayed launch queued by DisplayBoostNotification. OnBoostNotificationClose
        /// cancels and disposes it, and each new notification replaces it with a fresh source.
        /// </summary>
        private CancellationTokenSource _boostNotificationCancellationTokenSource;

        /// <summary>
        /// Pipe server that receives boost-all toggles sent from toast notifications. It is created
        /// and started during the first LoadedExecute and kept for this object's lifetime.
        /// </summary>
        private SecurePipeServer _notificationServer;

        /// <summary>
        /// Filter state read by search, empty-state and filtered-list logic.
        /// OnFilterSelectionChanged replaces it with the sender of each filter event.
        /// </summary>
        private GamesFilteringViewModel _gamesFilteringViewModel;

        /// <summary>
        /// Game waiting for delete confirmation. DeleteExecute sets it; CancelExecute or the end of
        /// ConfirmedDeleteExecute clears it.
        /// </summary>
        private MyGame _gameToDelete;

        /// <summary>
        /// Game matched by GameInstalledHandler. RefreshGameListsFromDB uses it to copy the
        /// launcher favorite flag onto same-named steam entries, and
        /// HandleNewlyInstalledGameFavoriteSync clears it afterwards.
        /// </summary>
        private MyGame _lastGameInstalled;

        private MyGamesTutorialViewModel _helpControlViewModel;

        private bool _isBoostAllEnabled;

        private bool _isInSeeAllView;

        /// <summary>
        /// Slider value captured on entering see-all. BackCommandExecute refreshes every tile only
        /// when the zoom changed in the meantime.
        /// </summary>
        private int _lastSliderValue;

        private GameSearchMode _selectedSearchMode;

        private SortKey _selectedSort;

        private bool _shouldScrollToTop;

        /// <summary>
        /// Counts OnNavigatedTo calls. Only the first one may keep the details pop-up open across
        /// the jump into see-all.
        /// </summary>
        private int _navigatedToThisViewCount;

        /// <summary>
        /// Set in OnNavigatedTo and consumed once by NavigateToSeeAll, which otherwise closes the
        /// details pop-up.
        /// </summary>
        private bool _keepGameInfoPopupOpenOnNavigateToSeeAll;

        /// <summary>
        /// Sort engine. LoadedExecute recreates it from the store, and SetSort passes it every
        /// group of CategorizedGameList.
        /// </summary>
        private SortAlgo _sortAlgorithm;

        /// <summary>
        /// Cached result of CalculateAmountOfCardsPerRow. The NumCardsPerRow setter redraws the
        /// rows only when this value changes.
        /// </summary>
        private int _numCardsPerRow;

        private Banner _selectedBanner;

        private Thickness _myGamesMargin;

        private double _gameDashboardWidth;

        /// <summary>
        /// Negative top margin applied while the left menu is visible, which shifts the library up
        /// by 49 pixels.
        /// </summary>
        private static readonly Thickness _myGamesFullMargin = new Thickness(0, -49, 0, 0);

        private bool _shouldShowBanner;

        /// <summary>
        /// Last chip type reported to analytics, so FilteringChipContentsLoaded fires only when the
        /// selected chip changes.
        /// </summary>
        private GameFilteringChipType _selectedFilteringChipType = GameFilteringChipType.None;

        /// <summary>
        /// Group shown in see-all mode; null means the categorized overview is showing. Many
        /// methods branch on whether this is null.
        /// </summary>
        private ExpandableListGroup _selectedGameList;

        /// <summary>
        /// Paged list of games for the see-all view. It is null outside that view and is built by
        /// NavigateToSeeAll, using a page size from CalculateRequiredPartitionSize.
        /// </summary>
        private PartitionedCollection<MyGame> _seeAllCollection;

        /// <summary>
        /// Set by the SelectedSort setter when an existing sort is replaced by a different one. It
        /// forces SetDisplayingItems to reload the see-all collection once and is then cleared.
        /// </summary>
        private bool _sortChanged;

        private Visibility _omenAIVisibility = Visibility.Collapsed;

        private Visibility _boostNotificationDialogVisibility = Visibility.Collapsed;

        private Visibility _dialogBackgroundVisibility = Visibility.Collapsed;

        private Visibility _cloudGameOfflineNotificationVisibility = Visibility.Collapsed;

        private Visibility _omenAINotificationVisibility = Visibility.Collapsed;

        private Visibility _gfnRedirectionAlertVisibility = Visibility.Collapsed;

        /// <summary>
        /// Starts in local search. NavigateToSeeAll moves to cloud search for GFN groups and back
        /// again through UpdateSearchSettings.
        /// </summary>
        private bool _isInLocalSearchMode = true;

        /// <summary>
        /// False on the secondary display. SetScreen picks the tile or dashboard layout from it,
        /// and the shell appearance event keeps it current.
        /// </summary>
        private bool _isRegularScreen = true;

        /// <summary>
        /// Matches DEFAULT_SLIDER_VALUE; LoadZoomLevel overwrites it from the store during
        /// construction.
        /// </summary>
        private int _sliderValue = 50;

        private string _searchText = string.Empty;

        private Visibility _seeAllButtonVisibility = Visibility.Collapsed;

        /// <summary>
        /// Sort remembered for non-GFN groups. It is restored on leaving see-all or on returning to
        /// local search, while GFN groups force A to Z without changing it.
        /// </summary>
        private SortKey _selectedSortForLocalGames = SortAlgo.RecentlyPlayed;

        /// <summary>
        /// When false, assigning SelectedSort only re-sorts and skips SetDisplayingItems.
        /// SetSelectedSort clears it for the length of a single assignment.
        /// </summary>
        private bool _shouldSetDisplayingItems = true;

        private Visibility _gameDetailsPopUpVisibility = Visibility.Hidden;

        private string _gameDetailsPopUpColSpan = _gameDetailsPopUpDefaultColSpan;

        private string _selectedGameTitle = string.Empty;

        private bool _isInternetConnected = true;

        private bool _recentlyAddedTileVisibility = true;

        private IBoostNotificationDisplayHandler BoostNotificationDisplayHandler { get; }

        private IDialogService DialogService { get; }

        private IEventAggregator EventAggregator { get; }

        private IFeatureToggle FeatureToggle { get; }

        private IGameFilteredList GameFilteredList { get; }

        private IGamesBGAdapter GamesBGInterface { get; }

        private IGameLauncherStore LauncherStore { get; }

        private IRegistryService RegistryService { get; }

        private INotificationsSettingsProvider NotificationsSettingsProvider { get; }

        private IRegionManager RegionManager { get; }

        private IOCCCommonStore Store { get; }

        private IConfigAccess ConfigAccess { get; }

        private IBoostService BoostService { get; }

        private IGameListService GameListService { get; }

        private IGameDetailsPopUpService GameDetailsPopUpService { get; }

        private IGamesIndexer<AppInfo> GooglePlayGamesIndexer { get; }

        private IDispatcherService DispatcherService { get; }

        private IOmenAIToggleHelper OmenAIToggleHelper { get; }

        private IAnnouncementDialogService AnnouncementDialogService { get; }

        private IPrivacyConfiguration PrivacyConfiguration { get; }

        /// <summary>
        /// Element that last hosted the OmenAI toggle. It is kept so that an aggregator toggle
        /// event can rerun OmenAIGlobalToggleExecute and anchor its tooltip.
        /// </summary>
        private FrameworkElement OmenAIGlobalToggleFrameworkElement { get; set; }

        /// <summary>
        /// Stores the services and builds the commands and helper objects, then reads the zoom
        /// level and cards per row before any view is attached. Most services are checked for null,
        /// but the dialog, pop-up, announcement, privacy, event aggregator and dispatcher services
        /// are not.
        /// </summary>
        public GameLauncherControlViewModel(
            IRegionManager regionManager,
            IGamesBGAdapter gamesBGInterface,
            IGameLauncherStore launcherStore,
            IOCCCommonStore store,
            IGameCategorizedListHelper gameCategorizedList,
            IGameFilteredList gameFilteredList,
            IFeatureToggle featureToggle,
            IRegistryService registryService,
            INotificationsSettingsProvider notificationSettingsProvider,
            IBoostNotificationDisplayHandler boostNotificationDisplayHandler,
            IDialogService dialogService,
            IEventAggregator eventAggregator,
            IConfigAccess configAccess,
            IUninstalledGameHandler uninstalledGameHandler,
            IBoostService boostService,
            IGamesRepository gamesRepository,
            IGameDetailsPopUpService gameDetailsPopUpService,
            IOmenAIToggleHelper omenAIToggleHelper,
            IAnnouncementDialogService announcementDialogService,
            IPrivacyConfiguration privacyConfiguration,
            IDispatcherService dispatcherService)
        {
            RegionManager = regionManager ?? throw new ArgumentNullException(nameof(regionManager));
            Store = store ?? throw new ArgumentNullException(nameof(store));
            GamesBGInterface = gamesBGInterface ?? throw new ArgumentNullException(nameof(gamesBGInterface));
            LauncherStore = launcherStore ?? throw new ArgumentNullException(nameof(launcherStore));
            GameCategorizedListHelper = gameCategorizedList ?? throw new ArgumentNullException(nameof(gameCategorizedList));
            GameFilteredList = gameFilteredList ?? throw new ArgumentNullException(nameof(gameFilteredList));
            FeatureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));
            RegistryService = registryService ?? throw new ArgumentNullException(nameof(registryService));
            NotificationsSettingsProvider = notificationSettingsProvider ?? throw new ArgumentNullException(nameof(notificationSettingsProvider));
            BoostNotificationDisplayHandler = boostNotificationDisplayHandler ?? throw new ArgumentNullException(nameof(boostNotificationDisplayHandler));
            DialogService = dialogService;
            ConfigAccess = configAccess ?? throw new ArgumentNullException(nameof(configAccess));
            UninstalledGameHandler = uninstalledGameHandler ?? throw new ArgumentNullException(nameof(uninstalledGameHandler));
            BoostService = boostService ?? throw new ArgumentNullException(nameof(boostService));
            // The list service is built here from the repository and a new GamesApi instance
            // rather than taken from the container.
            GameListService = new GameListService(gamesRepository, new GamesApi());
            GameDetailsPopUpService = gameDetailsPopUpService;
            // Lets the pop-up service close the pop-up through this view model, so that
            // visibility, column span and the title fields change together.
            GameDetailsPopUpService.ClosePopUpAction = CloseGameDetailsPopUpExecute;
            OmenAIToggleHelper = omenAIToggleHelper ?? throw new ArgumentNullException(nameof(omenAIToggleHelper));
            AnnouncementDialogService = announcementDialogService;
            PrivacyConfiguration = privacyConfiguration;
            // The indexer is created directly; RefreshGooglePlayGamesInstallStatus asks it whether
            // the Google Play Games client is installed.
            GooglePlayGamesIndexer = new GooglePlayGamesIndexer();
            EventAggregator = eventAggregator;
            DispatcherService = dispatcherService;

            // Subscribed for the object's lifetime rather than per load, so screen changes are
            // tracked even while the view is unloaded.
            ShellAppearanceChangedEvent.Instance.Subscribe(OnLocationIsDRX2ndDisplay);
            // On application exit, Current_Exit writes both the zoom level and the selected
            // filters.
            Application.Current.Exit += Current_Exit;

            GamePlatformLinkingHelper = new GamePlatformLinkingHelper(EventAggregator, RegistryService, FeatureToggle);

            CategorizedGameList = new ObservableCollection<ExpandableListGroup>();
            MyGameList = new ObservableCollection<MyGame>();
            OwnedAndOnGeForceNow = new ObservableCollection<MyGame>();
            ConfigureBoosterCommand = new DelegateCommand(ConfigureBoosterExecute);
            OmenAIGlobalToggleCommand = new DelegateCommand<FrameworkElement>(OmenAIGlobalToggleExecute);
            BoostAllCommand = new DelegateCommand(BoostAllExecute);
            AddCommand = new DelegateCommand(AddExecute);
            // The command starts the async refresh and does not wait for it to finish.
            RefreshCommand = new DelegateCommand(async () => await RefreshLocalGameListExecuteAsync());
            CancelCommand = new DelegateCommand(CancelExecute);
            DeleteCommand = new DelegateCommand(ConfirmedDeleteExecute);
            LoadedCommand = new DelegateCommand(async () => await LoadedExecute());
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            MoreInfoNavCommand = new DelegateCommand<MyGame>(GameDetailsPopUpCommandExecute);
            SeeAllCommand = new DelegateCommand<ExpandableListGroup>(SeeAllCommandExecute);
            SearchCommand = new DelegateCommand(SearchCommandExecute);
            OpenFilterMenuCommand = new DelegateCommand(OpenFilterMenuExecute);
            OpenSortAndGroupByMenuCommand = new DelegateCommand(OpenSortAndGroupByMenuExecute);
            GFNRecallCommand = new DelegateCommand<bool?>(GFNRecallCommandExecute);
            OpenSettingsCommand = new DelegateCommand(OpenSettingsCommandExecute);
            // Created here so that SelectedSort can be assigned before the first load;
            // LoadedExecute replaces it with a fresh instance.
            _sortAlgorithm = new SortAlgo(store);
            ClearFiltersCommand = new DelegateCommand(ClearFiltersExecute);
            BackCommand = new DelegateCommand<ExpandableListGroup>(BackCommandExecute);
            LoadMoreItemsCommand = new DelegateCommand<ScrollChangedEventArgs>(LoadMoreItemsExecute);
            GameFilteringChipClickedCommand = new DelegateCommand<GameFilteringChip>(GameFilteringChipClickedExecute);
            IncrementZoomCommand = new DelegateCommand(IncrementZoomExecute);
            DecrementZoomCommand = new DelegateCommand(DecrementZoomExecute);
            BannerClickedCommand = new DelegateCommand(BannerClickedExecute);
            BannerClosedCommand = new DelegateCommand(BannerClosedExecute);
            // Gives search and empty-state checks a filter object before the first filter event
            // replaces it.
            _gamesFilteringViewModel = new GamesFilteringViewModel(GameFilteredList);
            OmenAINotificationViewModel = new OmenAINotificationViewModel(FeatureToggle, DialogService, PrivacyConfiguration, EventAggregator);
            // The screen check runs once here; later changes arrive through
            // OnLocationIsDRX2ndDisplay.
            _isRegularScreen = !Utility.IsOnDraxScreen();
            GameDashboardMargin = new Thickness(24, 10, 24, 68);
            // GameDashboardWidth is still 0 at this point, so the width left after margins is
            // negative and the result stays at 0 or below until the view reports its width.
            _numCardsPerRow = CalculateAmountOfCardsPerRow();
            // Reads the stored zoom; assigning SliderValue also runs HandleResize and recomputes
            // the cards per row.
            LoadZoomLevel();
            // Subscribed in the constructor and not among the events that
            // UnregisterAndUnsubscribeFromEvents removes, so booster changes reach the lists even
            // while the view is unloaded.
            EventAggregator.Subscribe<GameBoosterValueChangedEvent, MyGame>(GameBoosterValueChangedExecute);
        }

        /// <summary>
        /// Loads a banner only when none is selected yet, so later loads do not fetch the
        /// configuration again once a banner is chosen.
        /// </summary>
        internal async Task InitializeBannerIfNeededAsync()
        {
            if (SelectedBanner == null)
            {
                await InitializeSelectedBannerAsync();
            }
        }

        /// <summary>
        /// Reports the close, then hides the banner and records it as dismissed. SelectedBanner
        /// must be set at this point.
        /// </summary>
        private void BannerClosedExecute()
        {
            GameLauncherAnalytics.BannerClosed(SelectedBanner.Id);
            CloseAndDismissBanner();
        }

        /// <summary>
        /// A click dismisses the banner permanently, just as closing it does; only the analytics
        /// event differs.
        /// </summary>
        private void BannerClickedExecute()
        {
            GameLauncherAnalytics.BannerClicked(SelectedBanner.Id);
            CloseAndDismissBanner();
        }

        /// <summary>
        /// Hides the banner and stores a flag named from the banner Id plus BannerDismissedKey
        /// under the current user settings key. BannerIsEligibleAsync reads the same flag, so a
        /// dismissed banner is skipped on every later load.
        /// </summary>
        private void CloseAndDismissBanner()
        {
            ShouldShowBanner = false;

            // The key is opened writable; the null-conditional call skips the write when no key is
            // returned.
            using (var key = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser, true))
            {
                key?.SetBooleanValue(SelectedBanner.Id + GameLauncherStatics.BannerDismissedKey, true);
            }
        }

        private void ShowBanner()
        {
            ShouldShowBanner = true;
            GameLauncherAnalytics.BannerLoaded(SelectedBanner.Id);
        }

        /// <summary>
        /// Runs after the tutorial completes. It shows the banner and unsubscribes itself, so later
        /// TutorialCompletedEvents do nothing here.
        /// </summary>
        private void ShowBannerAfterTutorial()
        {
            ShowBanner();
            EventAggregator.Unsubscribe<TutorialCompletedEvent>(ShowBannerAfterTutorial);
        }

        /// <summary>
        /// Combines a rule per id with the dismissed flag: "GeForceNow" follows the promo toggle,
        /// "Xbox" runs the date check, and any other id is eligible. Example: a banner with an
        /// unlisted id that was never dismissed gives true; once dismissed, it gives false.
        /// </summary>
        private async Task<bool> BannerIsEligibleAsync(string bannerId)
        {
            bool eligible;

            switch (bannerId)
            {
                case "GeForceNow":
                    eligible = FeatureToggle.ShouldEnableGFNPromo();
                    break;
                case "Xbox":
                    eligible = await GetXboxPromoBannerEligibilty();
                    break;
                default:
                    eligible = true;
                    break;
            }

            // Opened without the writable argument that CloseAndDismissBanner passes, since only a
            // read follows.
            using var dismissedBannerKey =
                RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser);

            var hasDimissedBanner =
                dismissedBannerKey.GetBooleanValue(bannerId + GameLauncherStatics.BannerDismissedKey, false);

            return eligible && !hasDimissedBanner;
        }

        /// <summary>
        /// Downloads the banner list as JSON with Flurl and deserializes it; on the staging server
        /// stack the URL gets a "-stg" suffix. An HTTP failure yields an empty list, so no banner
        /// shows, while other exceptions are not caught here.
        /// </summary>
        private async Task<List<Banner>> GetBannersConfigAsync()
        {
            try
            {
                var bannerConfigFileUrl = GameLauncherStatics.BannerConfigFileUrl;

                if (Store.CurrentStack == ServerStack.Staging)
                {
                    bannerConfigFileUrl += "-stg";
                }

                var bannerConfigJson = await bannerConfigFileUrl.GetStringAsync();

                return JsonConvert.DeserializeObject<List<Banner>>(bannerConfigJson);
            }
            catch (Flurl.Http.FlurlHttpException ex)
            {
                Console.WriteLine("An error occurred while fetching banners: " + ex.Message);
                return new List<Banner>();
            }
        }

        /// <summary>
        /// Only the "GeForceNow" banner needs extra setup: its Link is replaced by a promo URL
        /// obtained through a device token built from ConfigAccess.
        /// </summary>
        private async Task PerformAdditionalBannerSetupAsync(Banner banner)
        {
            if (banner.Id == "GeForceNow")
            {
                var promoUrl = await new GeForceNowDeviceToken(ConfigAccess).GetPromoUrl();

                banner.Link = promoUrl;
            }
        }

        /// <summary>
        /// Walks the banners in configuration order and selects the first eligible one, so list
        /// order sets priority. If the tutorial is open, showing waits for TutorialCompletedEvent;
        /// otherwise the banner shows at once. A null or fully ineligible list leaves
        /// SelectedBanner null, so the next load tries again.
        /// </summary>
        private async Task InitializeSelectedBannerAsync()
        {
            var banners = await GetBannersConfigAsync();

            if (banners != null)
            {
                foreach (var banner in banners)
                {
                    // Eligibility is awaited one banner at a time, so a later banner is checked
                    // only when every earlier one failed.
                    var eligible = await BannerIsEligibleAsync(banner.Id);

                    if (eligible)
                    {
                        await PerformAdditionalBannerSetupAsync(banner);

                        SelectedBanner = banner;

                        if (TutorialViewModel != null && TutorialViewModel.IsTutorialOpen)
                        {
                            EventAggregator.Subscribe<TutorialCompletedEvent>(ShowBannerAfterTutorial);
                        }
                        else
                        {
                            ShowBanner();
                        }

                        // Stops at the first match, so at most one banner is selected.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Lowers the zoom by one step, and the setter clamps the result. Example: from 32 the
        /// result is 30, not 27.
        /// </summary>
        private void DecrementZoomExecute()
        {
            if (SliderValue > MinSliderValue)
            {
                SliderValue -= INCREMENT_DECREMENT_VALUE;
            }
        }

        /// <summary>
        /// Raises the zoom by one step, and the setter clamps the result. Example: from 88 the
        /// setter turns 93 into 90.
        /// </summary>
        private void IncrementZoomExecute()
        {
            if (SliderValue < MaxSliderValue)
            {
                SliderValue += INCREMENT_DECREMENT_VALUE;
            }
        }

        /// <summary>
        /// Writes the tile's recently added change back through the background adapter.
        /// </summary>
        private void OnGameTileRecentlyAddedChanged(MyGame game)
        {
            GamesBGInterface.UpdateApp(game.GameNode);
        }

        private bool ShouldEnablePlatformLinking() => FeatureToggle.ShouldEnableGamePlatformLinking();

        /// <summary>
        /// Opens the shared settings dialog on the platform linking section; the result callback is
        /// null, so nothing runs when the dialog closes.
        /// </summary>
        private void OpenSettingsCommandExecute()
        {
            GameLauncherAnalytics.PlatformLinkButtonClicked();
            var sharedSettingsDialogParametersProvider = new SharedSettingsDialogParametersProvider(FeatureToggle);

            DialogService.ShowDialog("SettingsDialog", sharedSettingsDialogParametersProvider.GetSharedSettingsDialogParameters(SharedSettingsConstants.PlatformLinkingLabel), null);
        }

        /// <summary>
        /// Passes the scroll geometry to LoadMoreItems, which decides whether to page more games
        /// into see-all.
        /// </summary>
        private void LoadMoreItemsExecute(ScrollChangedEventArgs e)
        {
            if (e.ExtentHeightChange > 0) return; //changing of rows...ignore
            LoadMoreItems(e.ExtentHeight, e.ViewportHeight, e.VerticalOffset);
        }

        /// <summary>
        /// Acts only on chips that became selected. A chip covering a collection of categories
        /// returns to the overview through BackCommandExecute, and does nothing if see-all is not
        /// open. A single-category chip opens see-all for the matching group unless that group is
        /// already shown. Analytics fire only when one of these navigations happened.
        /// </summary>
        private void GameFilteringChipClickedExecute(GameFilteringChip chip)
        {
            if (!chip.IsSelected)
            {
                return;
            }

            var shouldSendAnalytics = false;

            if (chip.IsCollectionOfCategories)
            {
                if (SelectedGameList == null)
                {
                    return;
                }

                BackCommandExecute(SelectedGameList);

                shouldSendAnalytics = true;
            }
            else
            {
                // A single-category chip is matched to its group by the first category it filters.
                var filterCategory = chip.CategoriesFiltered.FirstOrDefault();

                var categoryGroup = CategorizedGameList
                    .Where(x => x.Id == filterCategory)
                    .FirstOrDefault();

                if (categoryGroup != null && categoryGroup.Id != SelectedGameList?.Id)
                {
                    NavigateToSeeAll(categoryGroup);

                    shouldSendAnalytics = true;
                }
            }

            if (shouldSendAnalytics)
            {
                GameLauncherAnalytics.FilteringChipClicked(chip.Type);
            }
        }

        /// <summary>
        /// Pages more games into the see-all collection once the offset is within two viewport
        /// heights of the bottom. Example: extent 3000 and viewport 600 give a limit of 1800, so an
        /// offset of 1900 triggers a load and 1700 does not. Returns true only when the offset
        /// passed the limit and the collection reported that it loaded more.
        /// </summary>
        internal bool LoadMoreItems(double extentHeight, double viewportHeight, double verticalOffset)
        {
            var limitPixelsFromBottom = extentHeight - (viewportHeight * 2);

            return (verticalOffset > limitPixelsFromBottom && SeeAllCollection.LoadMoreItems());
        }

        public DelegateCommand AddCommand { get; set; }

        public DelegateCommand<ExpandableListGroup> BackCommand { get; }

        public DelegateCommand BoostAllCommand { get; set; }

        public Banner SelectedBanner
        {
            get => _selectedBanner;
            set => SetProperty(ref _selectedBanner, value);
        }

        public Thickness MyGamesMargin
        {
            get => _myGamesMargin;
            set => SetProperty(ref _myGamesMargin, value);
        }

        public Visibility BoostAllVisibility
        {
            get => _boostAllVisiblility;
            set => SetProperty(ref _boostAllVisiblility, value);
        }

        public Visibility OmenAIVisibility
        {
            get => _omenAIVisibility;
            private set => SetProperty(ref _omenAIVisibility, value);
        }

        public bool IsOmenAIGlobalToggleEnabled
        {
            get => _isOmenAIGlobalToggleEnabled;
            set => SetProperty(ref _isOmenAIGlobalToggleEnabled, value);
        }

        /// <summary>
        /// True from the moment this view model publishes the OmenAI toggle event until
        /// OmenAIGlobalToggleExecute finishes, so OnOmenAIGlobalToggleChanged ignores its own echo.
        /// </summary>
        private bool IsHandlingOmenAIGlobalToggleEvent { get; set; }

        /// <summary>
        /// Its OnGlobalOmenAIToggleClicked answer decides whether the toggle shows the OmenAI
        /// notification instead of changing the setting.
        /// </summary>
        private OmenAINotificationViewModel OmenAINotificationViewModel { get; }

        public Visibility LinkButtonVisibility
        {
            get => _linkButtonVisibility;
            set => SetProperty(ref _linkButtonVisibility, value);
        }

        public Visibility BoostNotificationDialogVisibility
        {
            get => _boostNotificationDialogVisibility;
            set => SetProperty(ref _boostNotificationDialogVisibility, value);
        }

        public DelegateCommand CancelCommand { get; set; }

        public ObservableCollection<ExpandableListGroup> CategorizedGameList { get; set; }

        public DelegateCommand ClearFiltersCommand { get; set; }
        
        private IUninstalledGameHandler UninstalledGameHandler { get; }

        private GamePlatformLinkingHelper GamePlatformLinkingHelper { get; }

        public DelegateCommand SearchCommand { get; }

        public DelegateCommand ConfigureBoosterCommand { get; set; }

        public ICommand OmenAIGlobalToggleCommand { get; }

        public DelegateCommand DeleteCommand { get; set; }

        public Visibility DialogBackgroundVisibility
        {
            get => _dialogBackgroundVisibility;
            set => SetProperty(ref _dialogBackgroundVisibility, value);
        }

        public Visibility CloudGameOfflineNotificationVisibility
        {
            get => _cloudGameOfflineNotificationVisibility;
            set => SetProperty(ref _cloudGameOfflineNotificationVisibility, value);
        }

        public Visibility OmenAINotificationVisibility
        {
            get => _omenAINotificationVisibility;
            set => SetProperty(ref _omenAINotificationVisibility, value);
        }

        /// <summary>
        /// Game waiting on a dialog before launch. LaunchGameHandler sets it and
        /// LaunchGameHandlerContinued clears it; the value-prop dialog close and redirection alert
        /// handlers resume it.
        /// </summary>
        public MyGame GameBeingLaunched { get; private set; }

        /// <summary>
        /// Set by the view; CalculateRequiredPartitionSize uses it to count the rows that fit.
        /// </summary>
        public double GameDashboardHeight { get; set; }

        public Thickness GameDashboardMargin { get; }

        /// <summary>
        /// Setting the width recomputes the cards per row, which redraws rows only if the count
        /// changes. No change notification is raised for the width itself.
        /// </summary>
        public double GameDashboardWidth
        {
            get => _gameDashboardWidth;
            set
            {
                _gameDashboardWidth = value;
                NumCardsPerRow = CalculateAmountOfCardsPerRow();
            }
        }

        /// <summary>
        /// The zoom slider range is fixed at 30 to 90.
        /// </summary>
        public int MinSliderValue { get => 30; }

        public int MaxSliderValue { get => 90; }

        /// <summary>
        /// Clamps out-of-range values to 30 or 90 and ignores an in-range value equal to the
        /// current one. A clamped value skips that equality check, so it still runs the resize.
        /// Example: setting 95 while at 90 calls HandleResize(90) again.
        /// </summary>
        public int SliderValue
        {
            get => _sliderValue;
            set
            {
                if (value < MinSliderValue)
                {
                    value = MinSliderValue;
                }
                else if (value > MaxSliderValue)
                {
                    value = MaxSliderValue;
                }
                else if (value == SliderValue)
                {
                    return;
                }

                SetProperty(ref _sliderValue, value);
                HandleResize(value);
                NumCardsPerRow = CalculateAmountOfCardsPerRow();
            }
        }

        /// <summary>
        /// Reads or writes a boolean under the current user settings key on every access. A missing
        /// key reads as false, and a write is dropped when no writable key is returned.
        /// </summary>
        public bool GeForceNowValuePropSeenWithPromo
        {
            get
            {
                using (var gameLauncherKey = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser))
                {
                    return gameLauncherKey != null && gameLauncherKey.GetBooleanValue(GEFORCENOW_PROMO_VALUE_PROP_DIALOG_VALUE, false);
                }
            }
            set
            {
                using (var key =
                       RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser,
                           true))
                {
                    key?.SetBooleanValue(GEFORCENOW_PROMO_VALUE_PROP_DIALOG_VALUE, value);
                }
            }
        }

        public DelegateCommand<bool?> GFNRecallCommand { get; }

        public Visibility GfnRedirectionAlertVisibility
        {
            get => _gfnRedirectionAlertVisibility;
            set => SetProperty(ref _gfnRedirectionAlertVisibility, value);
        }

        /// <summary>
        /// Same registry pattern as GeForceNowValuePropSeenWithPromo, for the plain value-prop
        /// flag.
        /// </summary>
        public bool GFNValuePropSeen
        {
            get
            {
                using (var gameLauncherKey =
                       RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser))
                {
                    return gameLauncherKey != null && gameLauncherKey.GetBooleanValue(GFN_VALUE_PROP_DIALOG_VALUE, false);
                }
            }
            set
            {
                using (var key =
                       RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser,
                           true))
                {
                    key?.SetBooleanValue(GFN_VALUE_PROP_DIALOG_VALUE, value);
                }
            }
        }

        public bool IsBoostAllEnabled
        {
            get => _isBoostAllEnabled;
            set => SetProperty(ref _isBoostAllEnabled, value);
        }

        public bool IsInLocalSearchMode
        {
            get => _isInLocalSearchMode;
            set => SetProperty(ref _isInLocalSearchMode, value);
        }

        public bool IsInSeeAllView
        {
            get => _isInSeeAllView;
            set => SetProperty(ref _isInSeeAllView, value);
        }

        public bool IsInternetConnected
        {
            get => _isInternetConnected;
            set => SetProperty(ref _isInternetConnected, value);
        }

        public bool ShouldShowBanner
        {
            get => _shouldShowBanner;
            set => SetProperty(ref _shouldShowBanner, value);
        }

        public ICommand BannerClickedCommand { get; }

        public ICommand BannerClosedCommand { get; }

        public DelegateCommand LoadedCommand { get; set; }

        public DelegateCommand<MyGame> MoreInfoNavCommand { get; set; }

        public DelegateCommand OpenSortAndGroupByMenuCommand { get; }

        public DelegateCommand OpenFilterMenuCommand { get; }

        public DelegateCommand RefreshCommand { get; set; }

        public ICommand OpenSettingsCommand { get; }

        /// <summary>
        /// The getter lowercases on each read, so NameFilter compares lowercase text while the raw
        /// value stays stored. Setting the text sends start-of-search analytics, stores the new
        /// text, then reapplies the search filter to every group.
        /// </summary>
        public string SearchText
        {
            get => _searchText.ToLower();
            set
            {
                // Must run before SetProperty, because SendSearchAnalytics detects the start of a
                // search by finding the old text still empty.
                SendSearchAnalytics(value);
                SetProperty(ref _searchText, value);

                ApplyFilterGamesBySearchTerm();
            }
        }

        public Visibility SeeAllButtonVisibility
        {
            get => _seeAllButtonVisibility;
            set => SetProperty(ref _seeAllButtonVisibility, value);
        }

        public bool IsRecentlyAddedNotificationsEnabled
        {
            get => _recentlyAddedTileVisibility;
            private set => SetProperty(ref _recentlyAddedTileVisibility, value);
        }

        /// <summary>
        /// True when either OmenAI feature toggle is on. It drives the OmenAI chip, the OmenAI
        /// group and the toolbar toggle.
        /// </summary>
        public bool IsOmenAIFeatureEnabled => FeatureToggle.ShouldEnableOmenAIMvp() || FeatureToggle.ShouldEnableOmenAIPostCes();
        
        public DelegateCommand<ExpandableListGroup> SeeAllCommand { get; }

        public ExpandableListGroup SelectedGameList
        {
            get => _selectedGameList;
            set => SetProperty(ref _selectedGameList, value);
        }

        public PartitionedCollection<MyGame> SeeAllCollection
        {
            get => _seeAllCollection;
            set => SetProperty(ref _seeAllCollection, value);
        }

        /// <summary>
        /// Marks a real change for the see-all reload, stores the key in the store, updates the
        /// sort engine and announces the change. While _shouldSetDisplayingItems is set, the groups
        /// are re-sorted and the rows redrawn; SetSelectedSort clears that flag so only the sort
        /// runs. The value must not be null, since its Key is read right away.
        /// </summary>
        public SortKey SelectedSort
        {
            get => _selectedSort;
            set
            {
                if (_selectedSort is not null && _selectedSort != value)
                {
                    _sortChanged = true;
                }

                SetProperty(ref _selectedSort, value);
                Store.MyGamesSort = _selectedSort.Key;
                _sortAlgorithm.SetSelectedSortKey(_selectedSort);
                EventAggregator.Publish<SortKeyChangedEvent>();

                if (_shouldSetDisplayingItems)
                {
                    ApplySort();
                }
                else
                {
                    SetSort();
                }
            }
        }

        public bool ShouldScrollToTop
        {
            get => _shouldScrollToTop;
            set => SetProperty(ref _shouldScrollToTop, value);
        }

        public ObservableCollection<SortKey> SortKeys => SortAlgo.SortKeys;

        public DelegateCommand<ScrollChangedEventArgs> LoadMoreItemsCommand { get; }

        public ICommand GameFilteringChipClickedCommand { get; }

        public ICommand DecrementZoomCommand { get; }

        public ICommand IncrementZoomCommand { get; }

        /// <summary>
        /// Chip requested by navigation before any chips existed. LoadedExecute applies it and
        /// resets it once the lists have loaded.
        /// </summary>
        private GameFilteringChipType CachedChipToNavigateTo { get; set; } = GameFilteringChipType.None;

        /// <summary>
        /// False when navigation came from the game info control, which suppresses the loaded
        /// analytics on the next load.
        /// </summary>
        private bool ShouldSendAnalytics { get; set; } = true;

        public MyGamesTutorialViewModel TutorialViewModel
        {
            get => _helpControlViewModel;
            set => SetProperty(ref _helpControlViewModel, value);
        }

        public DelegateCommand UnloadedCommand { get; set; }

        /// <summary>
        /// Set when the background refresh request fails and cleared when the list update message
        /// arrives; SetPrimaryViewToDisplay uses it to choose the error view.
        /// </summary>
        internal bool HasError { get; set; }

        internal GameSearchMode SelectedSearchMode
        {
            get => _selectedSearchMode;
            set => SetProperty(ref _selectedSearchMode, value);
        }

        private IGameCategorizedListHelper GameCategorizedListHelper { get; }

        public Visibility GameDetailsPopUpVisibility
        {
            get => _gameDetailsPopUpVisibility;
            private set => SetProperty(ref _gameDetailsPopUpVisibility, value);
        }

        public string GameDetailsPopUpColSpan
        {
            get => _gameDetailsPopUpColSpan;
            private set => SetProperty(ref _gameDetailsPopUpColSpan, value);
        }

        public string SelectedGameTitle
        {
            get => _selectedGameTitle;
            private set => SetProperty(ref _selectedGameTitle, value);
        }

        /// <summary>
        /// Changing the count redraws the rows through SetDisplayingItems; assigning the same count
        /// does nothing.
        /// </summary>
        private int NumCardsPerRow
        {
            get => _numCardsPerRow;
            set
            {
                if (_numCardsPerRow != value)
                {
                    _numCardsPerRow = value;
                    SetDisplayingItems();
                }
            }
        }

        /// <summary>
        /// Collapses games that share a metadata id into one entry. Ids seen more than once, apart
        /// from null or empty ones, are collected first. Each game with such an id is removed from
        /// MyGameList and added to that id's list, and the DefaultGame of a MultiPlatformGame built
        /// from the list is added back if not already present. RefreshGameListsFromDB calls this
        /// when the EnableDuplicateGames registry value is true.
        /// </summary>
        public void DuplicateGameHandler()
        {
            // Get a count of all the metadata ids and create a list of duplicate metadata ids
            var metaDataIdsToDuplicate = MyGameList
                .Select(x => x.GameNode?.MetadataId)
                .GroupBy(x => x)
                .Where(g => g.Count() > 1)
                .Select(y => y.Key)
                .ToList();

            // Remove null or empty metadata ids before we make multi plat apps
            metaDataIdsToDuplicate.RemoveAll(item => item.IsNullOrEmpty());

            // Collects the copies found so far for each metadata id; each list grows as the loop
            // finds more copies.
            var multiPlatformGameDict = new Dictionary<string, List<MyGame>>();

            // Find all apps with the same metadata ids
            foreach (var myGame in MyGameList.ToList())
            {
                // Wrap in MultiPlatformGame and create a dictionary
                if (metaDataIdsToDuplicate.Contains(myGame.GameNode?.MetadataId))
                {
                    // Looks up the running list for this id, which is absent on the first copy.
                    multiPlatformGameDict.TryGetValue(myGame.GameNode?.MetadataId, out var multiPlatformGames);

                    if (multiPlatformGames == null)
                    {
                        multiPlatformGames = new List<MyGame>();
                    }

                    multiPlatformGames.Add(myGame);
                    multiPlatformGameDict[myGame.GameNode?.MetadataId] = multiPlatformGames;

                    // Rebuilt on every copy from the list gathered so far; its DefaultGame is the
                    // entry that goes back into MyGameList.
                    var multiPlatFormGame = new MultiPlatformGame(multiPlatformGames);

                    // Remove the apps with the same metadata id
                    MyGameList.Remove(myGame);

                    // Replace it with a multi plat game
                    if (!MyGameList.Contains(multiPlatFormGame.DefaultGame))
                    {
                        // The Contains check keeps one DefaultGame from being added twice when
                        // several copies yield the same one.
                        MyGameList.Add(multiPlatFormGame.DefaultGame);
                    }
                }
            }
        }

        /// <summary>
        /// Always reuses this instance for navigation requests.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        { }

        /// <summary>
        /// Reads the navigation parameters. A game parameter opens its details pop-up. A chip type
        /// either selects that chip now or, when no chips exist yet, is cached for LoadedExecute.
        /// Navigation from the game info control turns off the loaded analytics for this visit.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The post-increment makes this true only for the very first navigation to this
            // instance.
            var firstNavigation = _navigatedToThisViewCount++ == 0;

            ShouldSendAnalytics = !navigationContext.Parameters.ContainsKey("GameInfoControl");

            var selectedGame = navigationContext.Parameters.GetValue<MyGame>(CommonUIConsts.Game);

            if (selectedGame != null)
            {
                // The pop-up stays open through the next see-all navigation only on the first
                // navigation and only with neither GFN nor Google Play Games enabled.
                _keepGameInfoPopupOpenOnNavigateToSeeAll = firstNavigation && !IsDiscoverEnabled;

                GameDetailsPopUpCommandExecute(selectedGame);
            }

            if (navigationContext.Parameters.TryGetValue(CommonUIConsts.SelectChipAction, out GameFilteringChipType chipToNavigateTo))
            {
                if (GamesFilteringChips.Count == 0)
                {
                    CachedChipToNavigateTo = chipToNavigateTo;
                }
                else
                {
                    SelectAndNavigateToChipIfItExists(chipToNavigateTo);
                }
            }
        }

        /// <summary>
        /// Closes the boost notification early when it is showing and the display handler says the
        /// given app should close it.
        /// </summary>
        internal void AutoCloseBoostNotificationHandler(App app)
        {
            if (BoostNotificationDialogVisibility == Visibility.Visible && BoostNotificationDisplayHandler.ShouldCloseBoostNotification(app))
            {
                CollapseBoostNotificatonVisibilities();
            }
        }

        private void CollapseBoostNotificatonVisibilities()
        {
            DialogBackgroundVisibility = Visibility.Collapsed;
            BoostNotificationDialogVisibility = Visibility.Collapsed;
        }

        private void CollapseVisibilitiesOnUnloaded()
        {
            CollapseBoostNotificatonVisibilities();
            CloudGameOfflineNotificationVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Sets an application-wide flag asking the optimizer screen to open directly on its
        /// booster page, then publishes the navigation request.
        /// </summary>
        internal void ConfigureBoosterExecute() 
        {
            GameLauncherAnalytics.TrackConfigureBoosterEvent(GameLauncherStatics.LIBRARY_SCREEN);
            Application.Current.Properties["directlyGotoBoosterPage"] = true;
            FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs("OptimizerLauncherControl", "GameBoosterControl"));
        }

        /// <summary>
        /// Shows the OmenAI notification over the dimmed background and records a dialog screen
        /// view.
        /// </summary>
        private void DisplayOmenAINotification()
        {
            DialogBackgroundVisibility = Visibility.Visible;
            OmenAINotificationVisibility = Visibility.Visible;
            Core.UI.Common.CommonUiAnalytics.DialogAnalytics.DialogScreenViewHit(GamesCommonLibStatics.MyGamesModule, GameLauncherStatics.OmenAINotificationAlert);
        }
        
        /// <summary>
        /// When the notification view model asks for its notification, the notification is shown,
        /// the toggle goes back off and the element is kept for a later rerun. Otherwise the value
        /// is written to the registry and the toggle event is published. On an enable before the
        /// tooltip has been shown, a tooltip anchored to the element appears. The finally block
        /// clears the handling flag that publishing set.
        /// </summary>
        private void OmenAIGlobalToggleExecute(FrameworkElement frameworkElement)
        {
            if (OmenAINotificationViewModel.OnGlobalOmenAIToggleClicked(IsOmenAIGlobalToggleEnabled))
            {
                DisplayOmenAINotification();
                // The toggle stays off until the notification flow completes and a new toggle
                // event arrives.
                IsOmenAIGlobalToggleEnabled = false;
                OmenAIGlobalToggleFrameworkElement = frameworkElement;
                return;
            }

            try
            {
                OmenAIToggleHelper.SetOmenAIGlobalToggleRegistryKeyValue(IsOmenAIGlobalToggleEnabled);
                PublishOmenAIGlobalToggleEventAndSendAnalytics();

                // The tooltip appears only when enabling and only while the helper reports that
                // the tooltip has not been shown.
                if (IsOmenAIGlobalToggleEnabled && OmenAIToggleHelper.GetOrCreateOmenAIToggleInfoTooltipShownRegistryKeyValue() == false)
                {
                    var window = Window.GetWindow(frameworkElement);
                    AnnouncementDialogService.ShowMessage(
                        EventAggregator, 
                        window,
                        GameLauncherStatics.OmenAIToggle,
                        frameworkElement,
                        Resources.OmenAIToggleMessageWhenGamesAvailable,
                        AnnouncementDialogPosition.LeftMiddle,
                        new Point(0 , 10));
                }
            }
            finally
            {
                // Cleared in finally, so even after an exception later aggregator toggle events
                // still get through.
                IsHandlingOmenAIGlobalToggleEvent = false;
            }
        }

        /// <summary>
        /// Copies the booster flag onto the matching entry in MyGameList and MyFavoriteList,
        /// matching on both ID and friendly name. Only the first match in each list changes, and
        /// null or empty lists are skipped.
        /// </summary>
        internal void GameBoosterValueChangedExecute(MyGame game)
        {
            var myGameLists = new List<ObservableCollection<MyGame>>
            {
                MyGameList,
                MyFavoriteList
            };

            foreach (var myGameList in myGameLists)
            {
                if (myGameList != null && myGameList.Count > 0)
                {
                    var incomingApp = myGameList.FirstOrDefault(x => x.GameNode.ID == game.GameNode.ID &&
                                                                 x.GameNode.FriendlyName == game.GameNode.FriendlyName);
                    if (incomingApp != null)
                    {
                        incomingApp.IsGameBoosterEnabled = game.IsGameBoosterEnabled;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread, asks whether the Google Play Games client is installed, and marks
        /// every top Google Play game uninstalled when it is not, so their tiles follow the client
        /// state.
        /// </summary>
        public void RefreshGooglePlayGamesInstallStatus()
        {
            DispatcherService.Invoke(() =>
            {
                var isGooglePlayGamesInstalled = GooglePlayGamesIndexer.IsPlatformInstalled();

                this.LogInfo($"Google Play Games client is installed: {isGooglePlayGamesInstalled}.");

                if (TopGooglePlayGames != null)
                {
                    foreach (var game in TopGooglePlayGames)
                    {
                        game.GameNode.IsUninstalled = !isGooglePlayGamesInstalled;
                    }
                }
            });
        }

        /// <summary>
        /// Runs the load sequence on the dispatcher. The banner, analytics and top-games tasks
        /// start first and are awaited only after event wiring, so they overlap with it. Next it
        /// sets connectivity, layout, boost-all and OmenAI state and rebuilds the sort. Lists are
        /// then reloaded when forced, empty or marked dirty: from the database if metadata exists,
        /// otherwise by asking the background process to rescan. A chip cached from navigation is
        /// applied after that.
        /// </summary>
        internal async Task LoadedExecute()
        {
            await DispatcherService.InvokeAsync(async () =>
            {
                this.LogTrace("");

                var bannerTask = InitializeBannerIfNeededAsync();
                var analyticsTask = ShouldSendAnalytics ? GameLauncherAnalytics.MyGamesLoaded() : Task.CompletedTask;
                // Top Google Play games are requested only with the feature on and none loaded
                // yet; the result arrives later as a background message.
                var googlePlayTopGamesTask = FeatureToggle.ShouldEnableGooglePlayGames() && TopGooglePlayGames.IsNullOrEmpty()
                   ? GamesBGInterface.RefreshGooglePlayTopGamesList()
                   : Task.CompletedTask;

                // Read before the loop below, which needs it for every group.
                IsRecentlyAddedNotificationsEnabled = NotificationsSettingsProvider.IsNotificationTypeEnabled("ALERTS_AND_EVENTS");

                // A group's recently added badge shows only if its stored visibility setting is
                // true, notifications are on, and the count text is neither empty nor "0".
                // NavigateToSeeAll writes that setting as false, so opening a group hides its
                // badge on later loads.
                foreach (var categorizedGameList in CategorizedGameList)
                {
                    OmenCommandCenterSettingsProvider.TryGetValueFromSettings($"GameLauncher_{categorizedGameList.Id}_Visibility", out bool isListGroupVisible, false);
                    categorizedGameList.RecentlyAddedVisibility = isListGroupVisible && IsRecentlyAddedNotificationsEnabled && categorizedGameList.RecentlyAddedCount != "0" && !string.IsNullOrEmpty(categorizedGameList.RecentlyAddedCount)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                }

                EventAggregator.Publish<MenuNavigateToMyGames>();

                // Listen for redundant toggle updates from notification. The server is built and
                // started on the first load only.
                if (_notificationServer == null)
                {
                    _notificationServer = new SecurePipeServer("IXVEVO.Omen.Background.NotificationBoostAllUpdate", ToastNotificationBoostAll);

                    // NOTE: Wait until this app is fully loaded before we try to talk to the BG app.
                    // If the server starts too early, the other app may not be started fully yet, and the connection will fail.
                    _notificationServer.StartServer();
                }

                // Paired with UnregisterAndUnsubscribeFromEvents, which UnloadedExecute calls.
                RegisterAndSubscribeToEvents();

                // Waits for the banner, analytics and top-games tasks; if any of them throws, the
                // rest of the load does not run.
                await Task.WhenAll(bannerTask, analyticsTask, googlePlayTopGamesTask);

                IsInternetConnected = IsInternetAvailable();
                SetScreen();
                SetIsBoostAllEnabled();
                SetIsOmenAIEnabled();

                // A new sort engine picks up the current store values, and SetSelectedSort then
                // applies the sort without redrawing the rows.
                _sortAlgorithm = new SortAlgo(Store);

                // Set up sorts properly the first time. Home page may already be displaying default games
                SetInitialMarginState();
                SetSelectedSort(_sortAlgorithm.SetSelectedSortKey(SelectedSort));

                this.LogInfo($"Is platform data dirty: {UninstalledGameHandler.IsPlatformDataDirty}. Should refresh on load:{GameLauncherStatics.ShouldRefreshOnLoad}.");

                // Reload when a refresh was requested globally, no games are loaded yet, or
                // platform data was marked dirty.
                if (GameLauncherStatics.ShouldRefreshOnLoad || MyGameList.Count == 0 || UninstalledGameHandler.IsPlatformDataDirty)
                {
                    // Show the list right away if we already have old data saved
                    if (GamesBGInterface.HasGameMetadata())
                    {
                        this.RefreshGameListsFromDB();
                        SetDefaultMyGamesView();
                        SetFilterCount(FilterCount);
                    }
                    else
                    {
                        await RefreshLocalGameListExecuteAsync();
                    }

                    //Set this registry value back to false. 
                    UninstalledGameHandler.IsPlatformDataDirty = false;

                    // Applied only after the lists and chips exist, since the chip lookup needs
                    // them.
                    if (CachedChipToNavigateTo != GameFilteringChipType.None)
                    {
                        SelectAndNavigateToChipIfItExists(CachedChipToNavigateTo);
                        CachedChipToNavigateTo = GameFilteringChipType.None;
                    }
                }
                // Cleared after every load, so later loads keep the existing lists unless
                // something marks them stale.
                GameLauncherStatics.ShouldRefreshOnLoad = false;
                
                InitializeAfterLoad();
            });
        }

        /// <summary>
        /// Completes the load. The link button follows the platform linking toggle and the boost
        /// notification is hidden. With GFN on, the See All button state is restored and the
        /// value-prop dialog is shown if it was never seen or if the promo version is due.
        /// </summary>
        private void InitializeAfterLoad()
        {
            LinkButtonVisibility = ShouldEnablePlatformLinking() ? Visibility.Visible : Visibility.Collapsed;
            BoostNotificationDialogVisibility = Visibility.Collapsed;
            if (FeatureToggle.ShouldEnableGFN())
            {
                SeeAllButtonVisibility = _staticSeeAllButtonVisibility;

                if (GFNValuePropSeen==false || ShouldDisplayGeForceNowValuePropSeenWithPromo())
                {
                    ShowGFNValuePropDialog(isPopup: true, GFNValuePropUserActions.firstlaunch);
                }
            }
            // When navigating back we want to ensure the number of cards per row is updated.
            // RefreshGameList will do this only if items need to be refetched.
            NumCardsPerRow = CalculateAmountOfCardsPerRow();
        }

        /// <summary>
        /// Applies the current left menu visibility to the margin, so the margin is right even if
        /// no MenuButtonDefaultVisibilityChange event arrives later.
        /// </summary>
        private void SetInitialMarginState()
        {
            OnMenuButtonVisibilityChanged(MainWindowStatics.IsLeftMenuVisible);
        }

        /// <summary>
        /// Wires background messages, aggregator events and static event handlers. The tutorial
        /// view model is created and registered only once. Both boost notification handlers are
        /// removed before being added, so repeated loads leave one subscription each even though
        /// unload does not remove them.
        /// </summary>
        private void RegisterAndSubscribeToEvents()
        {
            GamesBGInterface.RegisterForEvents(ReceiveBgMessage);
            EventAggregator.Subscribe<MyGameFavoriteEvent, MyGame>(FavoriteExecute);
            EventAggregator.Subscribe<MyGameDeleteEvent, MyGame>(DeleteExecute);
            EventAggregator.Subscribe<MyGameLaunchEvent, MyGame>(LaunchGameHandler);
            EventAggregator.Subscribe<MyGameGameInstalledEvent, string>(GameInstalledHandler);
            EventAggregator.Subscribe<MyGameBoostEvent, MyGame>(MyGameBoostEventExecute);
            EventAggregator.Subscribe<NotificationSettingsEvent, ObservableCollection<NotificationSettings>>(OnNotificationSettingsChanged);
            EventAggregator.Subscribe<GameTileRecentlyAddedEvent, MyGame>(OnGameTileRecentlyAddedChanged);
            EventAggregator.GetEvent<ShowAddGamesButtonEvent>().Subscribe(OnShowAddGamesButton);
            EventAggregator.GetEvent<NetworkStatusChangedEvent>().Subscribe(OnNetworkStatusChanged);
            EventAggregator.GetEvent<GFNRedirectionAlertClosedEvent>().Subscribe(GfnRedirectionAlertClosed);
            EventAggregator.GetEvent<CloseDialogBackgroundEvent>().Subscribe(HandleCloseDialogBackgroundEvent);
            EventAggregator.GetEvent<CloudGameOfflineNotificationOkButtonClickedEvent>().Subscribe(OnCloudGameOfflineNotificationOkButtonClickedEvent);
            EventAggregator.GetEvent<ExpandableListGroupExpandedEvent>().Subscribe(OnExpandableListGroupExpandedEvent);
            EventAggregator.GetEvent<LinkedGamePlatformEvent>().Subscribe(OnGamePlatformEvent);
            EventAggregator.GetEvent<UnlinkedGamePlatformEvent>().Subscribe(OnGamePlatformEvent);
            EventAggregator.GetEvent<ResyncedGamePlatformEvent>().Subscribe(OnGamePlatformEvent);
            EventAggregator.Subscribe<GooglePlayGamesLaunchEvent>(OnGooglePlayGamesLaunchEvent);
            EventAggregator.Subscribe<MenuButtonDefaultVisibilityChange, bool>(OnMenuButtonVisibilityChanged);
            EventAggregator.Subscribe<AutoLinkedGamePlatformAfterLoginEvent, string>(OnGamePlatformEvent);
            EventAggregator.Subscribe<ResyncGamePlatformStartedEvent, string>(OnResyncGamePlatformStartedEvent);
            EventAggregator.Subscribe<ResyncGamePlatformCompletedEvent, string>(OnResyncGamePlatformCompletedEvent);
            EventAggregator.Subscribe<OmenAIGlobalToggleEvent, bool>(OnOmenAIGlobalToggleChanged);
            EventAggregator.Subscribe<DisplayOmenAINotificationEvent>(OnDisplayOmenAINotificationEvent);

            if (TutorialViewModel == null)
            {
                TutorialViewModel = new MyGamesTutorialViewModel(EventAggregator);

                EventAggregator.GetEvent<TutorialRegistrationEvent>().Publish(
                    new TutorialRegistrationEventArgs(CommonTutorialEnum.MyGames, new TutorialRegistrationEventArgs.StartTutorial(TutorialViewModel.StartExecute)));
            }

            // These are static events, so they hold a reference to this instance until the
            // matching removals in UnregisterAndUnsubscribeFromEvents.
            AddAppsViewModel.AddAppsCompleted += AddAppsCompleted;
            AddAppsViewModel.AddExeCompleted += AddExeCompleted;
            GamesFilteringViewModel.FilteringCompleted += FilteringCompleted;
            GamesFilteringViewModel.UpdateFilteredList += OnFilterSelectionChanged;
            SortAndGroupByControl.PopupClosed += OnSortAndGroupByPopupClosed;
            BoostNotificationViewModel.BoostNotificationClose -= OnBoostNotificationClose;
            BoostNotificationViewModel.BoostAllSelection -= BoostNotificationBoostAllSelection;
            BoostNotificationViewModel.BoostAllSelection += BoostNotificationBoostAllSelection;
            BoostNotificationViewModel.BoostNotificationClose += OnBoostNotificationClose;
            OmenAINotificationViewModel.NotificationClose += OnOmenAINotificationClose;
            GFNValuePropViewModel.DialogClosed += OnGFNValuePropDialogClosed;

            FeatureSeenEvent.Instance.Publish("GameLauncherControl");
            // Chips are rebuilt whenever groups are added to or removed from the categorized list.
            CategorizedGameList.CollectionChanged += OnCategorizedGameListChanged;
        }

        /// <summary>
        /// Shows the loader while a platform resync runs; the dispatcher sets the visibility on the
        /// UI thread.
        /// </summary>
        private void OnResyncGamePlatformStartedEvent(string platform)
        {
            DispatcherService.Invoke(() =>
            {
                LoaderVisibility = Visibility.Visible;
            });
        }

        private void OnResyncGamePlatformCompletedEvent(string platform)
        {
            DispatcherService.Invoke(() =>
            {
                LoaderVisibility = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Mirrors toggle changes published elsewhere. Its own publication is ignored while the
        /// handling flag is set; otherwise the value is copied and the toggle logic reruns with the
        /// last known element.
        /// </summary>
        private void OnOmenAIGlobalToggleChanged(bool isEnabled)
        {
            if (IsHandlingOmenAIGlobalToggleEvent)
            {
                return;
            }

            IsOmenAIGlobalToggleEnabled = isEnabled;
            OmenAIGlobalToggleExecute(OmenAIGlobalToggleFrameworkElement);
        }

        private void OnDisplayOmenAINotificationEvent()
        {
            DisplayOmenAINotification();
        }

        /// <summary>
        /// Dims the background and shows the redirection alert dialog for Google Play Games; no
        /// callback runs when it closes.
        /// </summary>
        private void OnGooglePlayGamesLaunchEvent()
        {
            DialogBackgroundVisibility = Visibility.Visible;
            DialogService.ShowDialog("GPGRedirectionAlert", new DialogParameters(), null);
        }

        /// <summary>
        /// Looks only at the ALERTS_AND_EVENTS setting. If its value differs from the current
        /// state, the flag flips and the game list is rescanned on the dispatcher; if it matches,
        /// nothing happens.
        /// </summary>
        private void OnNotificationSettingsChanged(ObservableCollection<NotificationSettings> settings)
        {
            foreach (var setting in settings)
            {
                if (setting.Category != NotificationCategory.ALERTS_AND_EVENTS.ToString()) continue;
                if (setting.EnableNotification == IsRecentlyAddedNotificationsEnabled) break;
                IsRecentlyAddedNotificationsEnabled = !IsRecentlyAddedNotificationsEnabled;

                // Reload My Games to update tiles
                DispatcherService.InvokeAsync(() => RefreshLocalGameListExecuteAsync());
                break;
            }
        }

        /// <summary>
        /// After any link, unlink, resync or auto-link, closes the details pop-up if its game is
        /// now uninstalled. It then starts a rescan without awaiting it.
        /// </summary>
        private void OnGamePlatformEvent(string platformName)
        {
            DispatcherService.Invoke(() =>
            {
                if (GameDetailsPopUpVisibility == Visibility.Visible &&
                    MyGameList.FirstOrDefault(x => x.GameNode.FriendlyName == SelectedGameTitle)?.GameNode.IsUninstalled == true)
                {
                    CloseGameDetailsPopUpExecute();
                }

                RefreshLocalGameListExecuteAsync();
            });
        }

        private void OnMenuButtonVisibilityChanged(bool menuVisible)
        {
            if (menuVisible)
            {
                // We know the position of the left menu is fixed. If it is shown or hidden we'll scroll down 49px
                MyGamesMargin = _myGamesFullMargin;
            }
            else
            {
                MyGamesMargin = new Thickness(0);
            }
        }

        /// <summary>
        /// A stored zoom above 0 goes through the clamping setter; otherwise the default 50 is
        /// written to both the local and the slider. Example: a stored 60 becomes the slider value
        /// and the resize level.
        /// </summary>
        internal void LoadZoomLevel()
        {
            var zoomLevel = LauncherStore.ZoomLevel;
            if (zoomLevel > 0)
            {
                SliderValue = zoomLevel;
            }
            else
            {
                zoomLevel = SliderValue = DEFAULT_SLIDER_VALUE;
            }
            HandleResize(zoomLevel);
        }

        private void OnSortAndGroupByPopupClosed(object sender, string args)
        {
            IsSortAndGroupByMenuOpen = false;
        }

        /// <summary>
        /// Adopts the sender as the filter view model and updates the badge count. With no filters
        /// selected, the views return to defaults and the filtered lists are cleared. Otherwise the
        /// filtered lists are rebuilt from all selected filters and the favorites, and the views
        /// point at them. The categorized list is rebuilt in every case.
        /// </summary>
        internal void OnFilterSelectionChanged(object sender, string args)
        {
            _gamesFilteringViewModel = (GamesFilteringViewModel)sender;
            SetFilterCount(_gamesFilteringViewModel.SelectedItems.Count);

            if (_gamesFilteringViewModel.SelectedItems.Count == 0)
            {
                UpdatePrimaryListCollectionViewsToDefaults();
                GameFilteredList.ClearFilteredLists();
            }
            else if (_gamesFilteringViewModel.CurrentSortKey.Key.Equals(_gamesFilteringViewModel.All))
            {
                GameFilteredList.SetFilteredListsUsingAllFilters(_gamesFilteringViewModel.SelectedItems, MyFavoriteList);
                FilterPrimaryListCollectionViews(GameFilteredList.FilteredGameList, GameFilteredList.FilteredFavoriteList);
            }
            else
            {
                GameFilteredList.SetFilteredListsUsingAllFilters(_gamesFilteringViewModel.SelectedItems, MyFavoriteList);
                FilterPrimaryListCollectionViews(GameFilteredList.FilteredGameList, GameFilteredList.FilteredFavoriteList);
            }

            UpdateCategorizedList();
        }

        /// <summary>
        /// Resumes a launch that was paused to show the GFN value-prop dialog; it does nothing when
        /// no launch is pending.
        /// </summary>
        internal void OnGFNValuePropDialogClosed(object sender, EventArgs e)
        {
            if (GameBeingLaunched != null)
            {
                LaunchGameHandlerContinued(GameBeingLaunched);
            }
        }

        /// <summary>
        /// In see-all mode, reloads the paged collection when the group size changed, the sort
        /// changed or a refresh is forced, then scrolls up and updates the primary view. It returns
        /// to the overview when IsListTypeEmpty gives false for the group id. In the overview with
        /// GFN on, each row shows max(NumCardsPerRow, 8) games capped by the group size. Example: 5
        /// per row and 20 games show 8; 11 per row and 6 games show 6. With GFN off, whole groups
        /// show.
        /// </summary>
        internal void SetDisplayingItems(bool forceSelectedGameListRefresh = false)
        {
            // We are in see all mode
            if (SelectedGameList is not null)
            {
                if (SeeAllCollection.FullCollectionCount != SelectedGameList.GroupList.Count || _sortChanged || forceSelectedGameListRefresh)
                {
                    _sortChanged = false;
                    SeeAllCollection.ReassignCollection(GetGamesListFromGroupList(SelectedGameList.GroupList));
                }

                ScrollToTop();
                SetPrimaryViewToDisplay();

                if (!IsListTypeEmpty(SelectedGameList.Id))
                {
                    BackCommandExecute(SelectedGameList);
                }

                return;
            }

            foreach (var categorizedGameList in CategorizedGameList)
            {
                if (FeatureToggle.ShouldEnableGFN())
                {
                    // get the maximum between 2 numbers
                    var numCardsInRow = Math.Max(NumCardsPerRow, NUMBER_OF_GAMES_PER_CATEGORY);
                    // get the minimum between 2 numbers
                    numCardsInRow = Math.Min(categorizedGameList.GroupList.Count, numCardsInRow);

                    var tmpGroupList = new ObservableCollection<object>();

                    for (var i = 0; i < numCardsInRow; i++)
                    {
                        tmpGroupList.Add(categorizedGameList.GroupList.GetItemAt(i));
                    }
                    
                    // When the wanted cards all appear in a larger displayed row, only the extra
                    // displayed items are removed and shared items stay in place. Otherwise the
                    // row is rebuilt only if its contents or order differ.
                    if (ListIsSubset(tmpGroupList, categorizedGameList.GroupListToDisplay))
                    {
                        for (var i = 0; i < categorizedGameList.GroupListToDisplay.Count; ++i)
                        {
                            var currentGameObject = categorizedGameList.GroupListToDisplay[i];

                            if (!tmpGroupList.Contains(currentGameObject))
                            {
                                // The i-- keeps the index on the element that shifted into the
                                // removed slot.
                                categorizedGameList.GroupListToDisplay.RemoveAt(i--);
                                tmpGroupList.Remove(currentGameObject);
                            }
                        }
                    }
                    else if (!GameListsAreEqual(tmpGroupList, categorizedGameList.GroupListToDisplay))
                    {
                        // Rebuilds the row from the first numCardsInRow items of the group.
                        SetGroupListToDisplay(categorizedGameList, 0, numCardsInRow);
                    }
                }
                else
                {
                    SetGroupListToDisplay(categorizedGameList, 0, categorizedGameList.GroupList.Count);
                }
            }
        }

        /// <summary>
        /// Stores the count and flips the two badge visibilities: any count above 0 shows the
        /// selected badge and hides the empty one.
        /// </summary>
        internal void SetFilterCount(int filterCount)
        {
            FilterCount = filterCount;
            FilterItemsSelectedVisibility = FilterCount > 0 ? Visibility.Visible : Visibility.Hidden;
            FilterNoItemsSelectedVisibility = FilterCount > 0 ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>
        /// Collapses every primary view, then shows exactly one in priority order: see-all with
        /// games, the overview when any group has games, error, no search results, no filter
        /// matches (which also closes the pop-up), and finally empty.
        /// </summary>
        internal void SetPrimaryViewToDisplay()
        {
            SeeAllVisibility = AllGamesVisibility = NoFilterVisibility =
                NoResultsVisibility = EmptyVisibility = ErrorVisibility = Visibility.Collapsed;

            if (SelectedGameList?.GroupList.Count > 0)
            {
                SeeAllVisibility = Visibility.Visible;
            }
            else if (SelectedGameList == null && CategorizedGameList.Any(cgl => cgl.GroupList.Count > 0))
            {
                AllGamesVisibility = Visibility.Visible;
            }
            else if (HasError)
            {
                ErrorVisibility = Visibility.Visible;
            }
            else if (!string.IsNullOrEmpty(SearchText))
            {
                NoResultsVisibility = Visibility.Visible;
            }
            else if (_gamesFilteringViewModel.SelectedItems.Count > 0)
            {
                NoFilterVisibility = Visibility.Visible;
                CloseGameDetailsPopUpExecute();
            }
            else
            {
                EmptyVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Called by the pipe server with the value toggled from a notification; messages that are
        /// not bool are ignored. It stores and publishes the boost-all value and closes the boost
        /// notification if it is showing.
        /// </summary>
        internal void ToastNotificationBoostAll(object msg)
        {
            if (msg is bool)
            {
                var boostAll = (bool)msg;
                this.LogInfo("Started");
                IsBoostAllEnabled = boostAll;

                BoostService.SetBoostAllRegistryKeyValue(boostAll);
                PublishBoostAllEventAndSendAnalytics();

                if (BoostNotificationDialogVisibility == Visibility.Visible)
                {
                    OnBoostNotificationClose(this, EventArgs.Empty);
                }
                this.LogInfo("Completed");
            }
        }

        /// <summary>
        /// Unsubscribes, saves the zoom level and hides transient dialogs; LoadedExecute subscribes
        /// again when the view returns.
        /// </summary>
        internal void UnloadedExecute()
        {
            UnregisterAndUnsubscribeFromEvents();
            LauncherStore.ZoomLevel = SliderValue;
            CollapseVisibilitiesOnUnloaded();
        }

        
        private void UnregisterAndUnsubscribeFromEvents()
        {
            GamesBGInterface.UnRegisterForEvents(ReceiveBgMessage);
            EventAggregator.Unsubscribe<NotificationSettingsEvent, ObservableCollection<NotificationSettings>>(OnNotificationSettingsChanged);
            EventAggregator.Unsubscribe<GameTileRecentlyAddedEvent, MyGame>(OnGameTileRecentlyAddedChanged);
            EventAggregator.GetEvent<MyGameFavoriteEvent>().Unsubscribe(FavoriteExecute);
            EventAggregator.GetEvent<MyGameDeleteEvent>().Unsubscribe(DeleteExecute);
            EventAggregator.GetEvent<MyGameLaunchEvent>().Unsubscribe(LaunchGameHandler);
            EventAggregator.Unsubscribe<MyGameGameInstalledEvent, string>(GameInstalledHandler);
            EventAggregator.GetEvent<MyGameBoostEvent>().Unsubscribe(MyGameBoostEventExecute);
            EventAggregator.GetEvent<ShowAddGamesButtonEvent>().Unsubscribe(OnShowAddGamesButton);
            EventAggregator.GetEvent<NetworkStatusChangedEvent>().Unsubscribe(OnNetworkStatusChanged);
            EventAggregator.GetEvent<GFNRedirectionAlertClosedEvent>().Unsubscribe(GfnRedirectionAlertClosed);
            EventAggregator.GetEvent<CloseDialogBackgroundEvent>().Unsubscribe(HandleCloseDialogBackgroundEvent);
            EventAggregator.GetEvent<CloudGameOfflineNotificationOkButtonClickedEvent>().Unsubscribe(OnCloudGameOfflineNotificationOkButtonClickedEvent);
            EventAggregator.GetEvent<LinkedGamePlatformEvent>().Unsubscribe(OnGamePlatformEvent);
            EventAggregator.GetEvent<UnlinkedGamePlatformEvent>().Unsubscribe(OnGamePlatformEvent);
            EventAggregator.GetEvent<ResyncedGamePlatformEvent>().Unsubscribe(OnGamePlatformEvent);
            EventAggregator.Unsubscribe<GooglePlayGamesLaunchEvent>(OnGooglePlayGamesLaunchEvent);
            EventAggregator.Unsubscribe<MenuButtonDefaultVisibilityChange, bool>(OnMenuButtonVisibilityChanged);
            EventAggregator.Unsubscribe<AutoLinkedGamePlatformAfterLoginEvent, string>(OnGamePlatformEvent);
            EventAggregator.Unsubscribe<ResyncGamePlatformStartedEvent, string>(OnResyncGamePlatformStartedEvent);
            EventAggregator.Unsubscribe<ResyncGamePlatformCompletedEvent, string>(OnResyncGamePlatformCompletedEvent);
            EventAggregator.Unsubscribe<ExpandableListGroupExpandedEvent, ExpandableListGroup>(OnExpandableListGroupExpandedEvent);
            EventAggregator.Unsubscribe<OmenAIGlobalToggleEvent, bool>(OnOmenAIGlobalToggleChanged);
            EventAggregator.Unsubscribe<DisplayOmenAINotificationEvent>(OnDisplayOmenAINotificationEvent);

            AddAppsViewModel.AddAppsCompleted -= AddAppsCompleted;
            AddAppsViewModel.AddExeCompleted -= AddExeCompleted;
            GamesFilteringViewModel.FilteringCompleted -= FilteringCompleted;
            GamesFilteringViewModel.UpdateFilteredList -= OnFilterSelectionChanged;
            SortAndGroupByControl.PopupClosed -= OnSortAndGroupByPopupClosed;
            GFNValuePropViewModel.DialogClosed -= OnGFNValuePropDialogClosed;
            CategorizedGameList.CollectionChanged -= OnCategorizedGameListChanged;
        }

        private void OnExpandableListGroupExpandedEvent(ExpandableListGroup list)
        {
            // Call Refresh() to ensure that the RecentlyAddedVisibility is applied
            RefreshTilesForGroupList(list);
        }

        /// <summary>
        /// Refreshes the default collection view over one group's displayed items; a null group is
        /// ignored.
        /// </summary>
        private void RefreshTilesForGroupList(ExpandableListGroup list)
        {
            if (list != null)
            {
                CollectionViewSource.GetDefaultView(list.GroupListToDisplay).Refresh();
            }
        }

        /// <summary>
        /// BackCommandExecute uses this when the zoom changed while see-all was open.
        /// </summary>
        private void RefreshAllTiles()
        {
            foreach (var categorizedGameList in CategorizedGameList)
            {
                RefreshTilesForGroupList(categorizedGameList);
            }
        }

        /// <summary>
        /// Copies total usage from a background update onto the first game with the same ID.
        /// Returns whether a game matched; a null app gives false.
        /// </summary>
        internal bool UpdateAppPlayTime(App app)
        {
            if (app != null)
            {
                foreach (var myGame in MyGameList)
                {
                    if (myGame.GameNode.ID.Equals(app.ID))
                    {
                        myGame.GameNode.TotalUsageEntirely = app.TotalUsageEntirely;
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool IsInternetAvailable() => Networking.IsInternetAvailable;

        /// <summary>
        /// Handles games picked in the add dialog. Any search is cleared first and restored at the
        /// end, so the new games go through unfiltered lists before the filter is reapplied. Each
        /// game is typed as a game and added to MyGameList, then pushed to the background adapter
        /// and the lite cache. Views, filtered lists and categories are rebuilt afterwards. Null or
        /// empty input only resets the add panel.
        /// </summary>
        private void AddAppsCompleted(object sender, List<MyGame> apps)
        {
            var currentSearch = SearchText;

            if (currentSearch.IsNotNullOrEmpty())
            {
                SearchText = string.Empty;
            }
            AddAppsVisiblity = Visibility.Collapsed;
            DrxAddVisibility = Visibility.Visible;

            if (apps == null || apps.Count == 0)
            {
                return;
            }

            _ = GameLauncherAnalytics.MyGamesAddGamesConfirm(apps.Count != 0).ConfigureAwait(false);

            EmptyVisibility = Visibility.Hidden;

            if (MyGameList == null)
            {
                OMENEventSource.Log.Info("Add Apps: MyGameList is null.  Refreshing...");
                RefreshGameListsFromDB();
            }

            foreach (var app in apps.ToArray())
            {
                // Sets the app type to "game" and hides the add button on each tile before adding
                // it.
                app.GameNode.AppType = "game";
                app.AddVisiblity = Visibility.Hidden;
                MyGameList.Add(app);
                SendAddAnalytics(app);
            }

            SetOwnedAndOnGeForceNow();

            var appList = apps.Select(x => x.GameNode).ToList();
            GamesBGInterface.UpdateApps(appList);

            GamesLiteRepository.AddAppsToCache(appList);
            if (MyGameList.Count < 1) EmptyVisibility = Visibility.Visible;
            UpdatePrimaryListCollectionViewsToDefaults();
            HandleAddFilteredGame();
            UpdateCategorizedList();

            if (currentSearch.IsNotNullOrEmpty())
            {
                SearchText = currentSearch;
            }
        }

        /// <summary>
        /// Hands a browsed executable to the background adapter and resets the add panel; the
        /// visible lists are not changed here.
        /// </summary>
        private void AddExeCompleted(object sender, string fileLocation)
        {
            AddAppsVisiblity = Visibility.Collapsed;
            DrxAddVisibility = Visibility.Visible;
            GamesBGInterface.AddNewApp(fileLocation);
            SendAddBrowseAnalytics(fileLocation);
        }

        /// <summary>
        /// Closes the filter menu, asks the add-apps view to open, and swaps the add panel in.
        /// </summary>
        private void AddExecute()
        {
            IsFilterMenuOpen = false;
            EventAggregator.GetEvent<AddAppsEvent>().Publish();
            _ = GameLauncherAnalytics.MyGamesAddGames().ConfigureAwait(false);
            AddAppsVisiblity = Visibility.Visible;
            DrxAddVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Applies the search to every group. In see-all, it points the selected group at the
        /// current group's list when they are different objects. Then it redraws, closes the pop-up
        /// while a search is active, and rebuilds the chips since group counts may have changed.
        /// </summary>
        private void ApplyFilterGamesBySearchTerm()
        {
            SetFilterGamesBySearchTerm();

            if (SelectedGameList != null)
            {
                var selectedCategorizedGameList =
                    CategorizedGameList.FirstOrDefault(x => x.Id == SelectedGameList.Id);

                if (selectedCategorizedGameList != null && SelectedGameList != selectedCategorizedGameList)
                {
                    SelectedGameList.GroupList = selectedCategorizedGameList.GroupList;
                }
            }

            SetDisplayingItems();

            if (!string.IsNullOrEmpty(SearchText))
            {
                CloseGameDetailsPopUpExecute();
            }

            UpdateGameFilterChips();
        }

        /// <summary>
        /// Re-sorts the groups, then redraws the rows.
        /// </summary>
        private void ApplySort()
        {
            SetSort();
            SetDisplayingItems();
        }

        /// <summary>
        /// Leaves see-all. It clears the selected group and paged collection, restores the local
        /// sort without a redraw, and returns to local search with adding and grouping enabled. It
        /// then rebuilds the default view and, if the zoom changed during see-all, refreshes every
        /// tile.
        /// </summary>
        private void BackCommandExecute(ExpandableListGroup expandableListGroup)
        {
            IsInSeeAllView = false;
            FilteringCompleted();
            ScrollToTop();
            SelectedGameList = null;
            SeeAllCollection = null;
            // Restores the remembered local sort without redrawing; SetDefaultMyGamesView below
            // rebuilds the rows.
            SetSelectedSort(_selectedSortForLocalGames);
            _staticSeeAllButtonVisibility = Visibility.Visible;
            SeeAllButtonVisibility = Visibility.Visible;
            SelectedSearchMode = GameSearchMode.Local;
            IsInLocalSearchMode = true;
            ToggleAddGamesButton(true);
            IsGroupEnabled = true;
            SetDefaultMyGamesView();
            SetPrimaryViewToDisplay();

            if (_lastSliderValue != SliderValue)
            {
                RefreshAllTiles();
                _lastSliderValue = SliderValue;
            }
        }

        private void ToggleAddGamesButton(bool isEnabled)
        {
            IsAddGamesButtonEnabled = isEnabled;
        }

        /// <summary>
        /// Persists the bound toggle value, then publishes it with analytics.
        /// </summary>
        private void BoostAllExecute()
        {
            BoostService.SetBoostAllRegistryKeyValue(IsBoostAllEnabled);
            PublishBoostAllEventAndSendAnalytics();
        }

        private void BoostNotificationBoostAllSelection(object sender, System.EventArgs e)
        {
            IsBoostAllEnabled = true;
            PublishBoostAllEventAndSendAnalytics();
        }

        private void CancelExecute()
        {
            _gameToDelete = null;
            ConfirmVisibility = Visibility.Collapsed;
        }

        private void ClearFiltersExecute()
        {
            _gamesFilteringViewModel.ClearFiltersExecute();
        }

        /// <summary>
        /// Outside local mode, an explicit search command also sends cloud search analytics; the
        /// filter is then reapplied.
        /// </summary>
        private void SearchCommandExecute()
        {
            if (!IsInLocalSearchMode)
            {
                _ = GameLauncherAnalytics.SendCloudSearchAnalytics().ConfigureAwait(false);
            }

            ApplyFilterGamesBySearchTerm();
        }

        /// <summary>
        /// Deletes the game recorded by DeleteExecute. For a multi-platform entry, every underlying
        /// game except geforcenow ones is removed; otherwise just the single game. Then the
        /// background is notified, the confirmation hidden, views and filtered lists reset, the
        /// pop-up closed if it shows this game, the pending game cleared and the categories
        /// rebuilt.
        /// </summary>
        private void ConfirmedDeleteExecute()
        {
            if (_gameToDelete.MultiPlatform != null)
            {
                foreach (var game in _gameToDelete.MultiPlatform.Games)
                {
                    // Dont remove GFN games during delete because we don't have any type of real
                    // library management there
                    if (game.GameNode.Launcher != Platform.geforcenow)
                    {
                        RemoveGame(game);
                    }
                }
            }
            else
            {
                RemoveGame(_gameToDelete);
            }

            GamesBGInterface.NotifyGameListChanged();
            ConfirmVisibility = Visibility.Collapsed;
            UpdatePrimaryListCollectionViewsToDefaults();
            SyncGameFilteredList();
            HandleDeleteFilteredGame(_gameToDelete);

            if (SelectedGameTitle == _gameToDelete.GameTitle)
            {
                CloseGameDetailsPopUpExecute();
            }

            _gameToDelete = null;
            UpdateCategorizedList();
        }

        /// <summary>
        /// Groups whose order the sort engine leaves alone: top Google Play games always, and both
        /// GFN catalogs while the overview shows, so they keep their popularity order there.
        /// </summary>
        private HashSet<ListType> CreateSortingExceptionList()
        {
            var categoryExceptionList = new HashSet<ListType>();

            if (SelectedGameList == null)
            {
                categoryExceptionList.Add(ListType.GFNFreeToPlay);
                categoryExceptionList.Add(ListType.GFNFullCatalog);
            }

            categoryExceptionList.Add(ListType.TopGooglePlayGames);
            return categoryExceptionList;
        }

        /// <summary>
        /// On exit, both the zoom level and the selected filters are persisted.
        /// </summary>
        private void Current_Exit(object sender, ExitEventArgs e)
        {
            LauncherStore.ZoomLevel = SliderValue;
            GameFilteredList.SetFilterInfoInRegistry(_gamesFilteringViewModel.SelectedItems);
        }

        /// <summary>
        /// Only records the game and shows the confirmation; deletion waits for DeleteCommand.
        /// </summary>
        private void DeleteExecute(MyGame game)
        {
            IsFilterMenuOpen = false;

            _gameToDelete = game;

            ConfirmVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows the boost notification and schedules the launch after GameLaunchDelay on the UI
        /// thread. ContinueWith is given no condition, so the launch runs whether the delay
        /// completes or is cancelled. When OnBoostNotificationClose cancels the token, the game
        /// launches right away instead of after the delay.
        /// </summary>
        private void DisplayBoostNotification(MyGame game)
        {
            DialogBackgroundVisibility = Visibility.Visible;
            BoostNotificationDialogVisibility = Visibility.Visible;

            EventAggregator.GetEvent<BoostNotificationEvent>().Publish(game.GameNode);
            _boostNotificationCancellationTokenSource = new CancellationTokenSource();

            Task.Delay(GameLauncherStatics.GameLaunchDelay, _boostNotificationCancellationTokenSource.Token).ContinueWith(t =>
            {
                 DispatcherService.Invoke(() =>
                 {
                     LaunchGameExecute(game);
                 });
            });
        }

        /// <summary>
        /// Works on a shallow copy of the game while holding the shared lock. A favorited game not
        /// yet among the favorites is appended. Otherwise the copy is removed from the favorites,
        /// the flag is cleared on the MyGameList entry, and the game leaves the filtered lists,
        /// with see-all redrawn when it shows favorites. Afterwards the background gets the node,
        /// the favorites header and chips update, and active filters are recomputed.
        /// </summary>
        private void FavoriteExecute(MyGame game)
        {
            MyGame favoritedGame = game.CreateShallowCopy();

            lock (_lock)
            {
                GameLauncherAnalytics.TrackFavoriteChangeEvent(favoritedGame.Favorite);

                var index = 0;

                if (favoritedGame.Favorite && !InFavoriteList(favoritedGame))
                {
                    this.LogInfo($"Favorite and not in list: {favoritedGame.GameNode.FriendlyName}");

                    foreach (var currentFavoritedGame in MyFavoriteList)
                    {
                        if (currentFavoritedGame.Favorite is false)
                        {
                            break;
                        }

                        index += 1;
                    }

                    this.LogInfo($"Insert at index: {index}");

                    MyFavoriteList.Add(favoritedGame);

                    HandleAddFilteredGame();
                }
                else
                {
                    this.LogInfo($"Not Favorite and in list: {favoritedGame.GameNode.FriendlyName}. Removing...");
                    MyFavoriteList.Remove(favoritedGame);

                    UnfavoriteMyGame(favoritedGame);

                    HandleDeleteFilteredGame(favoritedGame);

                    if (SelectedGameList != null && SelectedGameList.Id == ListType.Favorites)
                    {
                        SetDisplayingItems();
                    }
                }

                GamesBGInterface.UpdateApp(favoritedGame.GameNode);
                UpdateFavoriteListVisibility();
                UpdateGameFilterChips();

                if (_gamesFilteringViewModel.SelectedItems.Count > 0)
                {
                    GameFilteredList.SetFilteredListsUsingAllFilters(_gamesFilteringViewModel.SelectedItems, MyFavoriteList);
                    UpdateGameFilterChips();
                }
            }
        }

        /// <summary>
        /// Builds a new default collection view for each category from the given lists. GFN,
        /// installed and OmenAI views are recomputed from the filtered games, while the top Google
        /// Play list is used as it is.
        /// </summary>
        private void FilterPrimaryListCollectionViews(ObservableCollection<MyGame> filteredGames, ObservableCollection<MyGame> filteredFavorites)
        {
            var nonGfnGames = new ObservableCollection<MyGame>(GetNonGfnGames(filteredGames));
            FilteredNonGfnGamesCollection = CollectionViewSource.GetDefaultView(nonGfnGames) as ListCollectionView;
            FilteredFavorites = CollectionViewSource.GetDefaultView(filteredFavorites) as ListCollectionView;
            TopGooglePlayGamesCollection = CollectionViewSource.GetDefaultView(TopGooglePlayGames) as ListCollectionView;
            InstalledGamesCollection = CollectionViewSource.GetDefaultView(GetInstalledGamesFromList(filteredGames)) as ListCollectionView;
            OwnedAndOnGeforceNowCollection = CollectionViewSource.GetDefaultView(new ObservableCollection<MyGame>(GetOwnedGamesAvailableOnGeForceNow(filteredGames))) as ListCollectionView;
            GFNFreeGamesCollection = CollectionViewSource.GetDefaultView(GetGEForceNowGameCategory(ListType.GFNFreeToPlay, filteredGames)) as ListCollectionView;
            GFNFullGameCollection = CollectionViewSource.GetDefaultView(GetGEForceNowGameCategory(ListType.GFNFullCatalog, filteredGames)) as ListCollectionView;
            OmenAIGamesCollection = CollectionViewSource.GetDefaultView(GetOmenAIGames(filteredGames)) as ListCollectionView;
        }

        private IEnumerable<MyGame> GetOmenAIGames(ObservableCollection<MyGame> gameList)
        {
            return new ObservableCollection<MyGame>(gameList.Where(x => IsGameOmenAIEnabled(x)));
        }

        /// <summary>
        /// The signature matches the FilteringCompleted event, so it serves as both a handler and a
        /// plain call.
        /// </summary>
        private void FilteringCompleted(object sender = null, string filter = null)
        {
            IsFilterMenuOpen = false;
        }

        /// <summary>
        /// Compares by reference, item by item. The result is true only for the same length with
        /// the same objects in the same order; a null list gives false.
        /// </summary>
        private bool GameListsAreEqual(ObservableCollection<object> firstList, ObservableCollection<object> secondList)
        {
            if (firstList is null || secondList is null)
            {
                return false;
            }

            if (firstList.Count != secondList.Count)
            {
                return false;
            }

            for (var i = 0; i < firstList.Count; i++)
            {
                if (firstList[i] != secondList[i])
                {
                    return false;
                }
            }

            return true;
        }

        private IEnumerable<MyGame> GetNonGfnGames(IEnumerable<MyGame> games)
        {
            return games.Where(x => !IsGfnGame(x));
        }

        private void GFNRecallCommandExecute(bool? isPopup) => ShowGFNValuePropDialog(isPopup, GFNValuePropUserActions.recall);

        /// <summary>
        /// OK on the redirection alert continues the pending launch; any other result leaves the
        /// game unlaunched.
        /// </summary>
        private void GfnRedirectionAlertClosed(ButtonResult buttonResult)
        {
            DialogBackgroundVisibility = Visibility.Collapsed;

            if (buttonResult == ButtonResult.OK)
            {
                LaunchGameHandlerContinued(GameBeingLaunched);
            }
        }

        private void HandleCloseDialogBackgroundEvent()
        {
            DialogBackgroundVisibility = Visibility.Collapsed;
        }

        private void OnCloudGameOfflineNotificationOkButtonClickedEvent()
        {
            DialogBackgroundVisibility = CloudGameOfflineNotificationVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// With filters active, recomputes the filtered lists for each distinct filter key, using
        /// the filtered favorites or all favorites when that list is empty, then rebinds the views.
        /// With no filters selected, it returns at once.
        /// </summary>
        private void HandleAddFilteredGame()
        {
            if (!_gamesFilteringViewModel.SelectedItems.Any())
            {
                return;
            }

            var sortKeys = GameFilteredList.MyGameSortKeyDictionary.Values.Distinct().ToList();
            var collectionToUpdate = !GameFilteredList.FilteredFavoriteList.Any() ? MyFavoriteList : GameFilteredList.FilteredFavoriteList;

            foreach (var sortKey in sortKeys)
            {
                GameFilteredList.SetFilteredLists(sortKey, collectionToUpdate);
            }

            FilterPrimaryListCollectionViews(GameFilteredList.FilteredGameList, GameFilteredList.FilteredFavoriteList);
        }

        /// <summary>
        /// Removes a game from both filtered lists. When it was the last game carrying its filter
        /// key, that filter is deselected and removed from the selection. The game then leaves the
        /// key map and the badge count updates. Nothing happens when both filtered lists are
        /// already empty.
        /// </summary>
        private void HandleDeleteFilteredGame(MyGame game)
        {
            if (!GameFilteredList.FilteredGameList.Any() && !GameFilteredList.FilteredFavoriteList.Any())
            {
                return;
            }

            GameFilteredList.FilteredGameList.Remove(game);
            GameFilteredList.FilteredFavoriteList.Remove(game);
            GameFilteredList.MyGameSortKeyDictionary.TryGetValue(game, out SortKey sortKey);

            if (sortKey != null)
            {
                var gamesMatchingKeyToBeRemoved = new List<MyGame>();
                foreach (var filteredGame in GameFilteredList.MyGameSortKeyDictionary)
                {
                    if (filteredGame.Value.Key.Equals(sortKey.Key))
                    {
                        gamesMatchingKeyToBeRemoved.Add(filteredGame.Key);
                    }
                }

                if (gamesMatchingKeyToBeRemoved.Count == 1)
                {
                    foreach (var key in _gamesFilteringViewModel.SelectedItems.ToList())
                    {
                        if (key.Key.Equals(sortKey.Key))
                        {
                            key.IsSelected = false;
                            _gamesFilteringViewModel.SelectedItems.Remove(key);
                        }
                    }
                }

                GameFilteredList.MyGameSortKeyDictionary.Remove(game);
            }

            SetFilterCount(_gamesFilteringViewModel.SelectedItems.Count);
        }

        /// <summary>
        /// Matches on ID only, while the booster sync also checks names.
        /// </summary>
        private bool InFavoriteList(MyGame game) => MyFavoriteList.Any(favoriteGame => favoriteGame.GameNode.ID == game.GameNode.ID);

        private bool IsGfnGame(MyGame game) => game.GameNode.Launcher == Platform.geforcenow;
        
        /// <summary>
        /// True for the three GFN group ids; a null group gives false.
        /// </summary>
        private bool IsListGroupOfTypeGFN(ExpandableListGroup expandableListGroup) =>
            !(expandableListGroup is null) &&
            (expandableListGroup.Id.Equals(ListType.GFNFullCatalog) ||
             expandableListGroup.Id.Equals(ListType.GFNFreeToPlay) ||
             expandableListGroup.Id.Equals(ListType.OwnedAndOnGFN));

        /// <summary>
        /// Second half of a launch, run after any dialogs: it shows the boost notification when
        /// needed, or else launches now, and clears the pending game either way. With the
        /// notification shown, the actual launch runs later from its delay task.
        /// </summary>
        private void LaunchGameHandlerContinued(MyGame game)
        {
            if (BoostNotificationDisplayHandler.ShouldDisplayBoostNotification(game))
            {
                DisplayBoostNotification(game);
            }
            else
            {
                LaunchGameExecute(game);
            }

            GameBeingLaunched = null;
        }

        /// <summary>
        /// Reads boost-all once and tracks a boost when either the game or boost-all asks for one,
        /// then launches through the adapter. When the adapter reports success and the sort is
        /// Recently Played, the groups are re-sorted so the order reflects the launch.
        /// </summary>
        private void LaunchGameExecute(MyGame game)
        {
            var boostAllRegValue = BoostService.GetOrCreateBoostAllRegistryKeyValue();

            // NOTE: The game launcher app will only tell the OMEN App to boost the game and won't pass in the meta data id retrieved from OCC Common Store.
            if (game.IsGameBoosterEnabled || boostAllRegValue)
            {
                GameLauncherAnalytics.TrackGameBoostedEvent(game.GameNode.GetMetaDataId());
            }

            if (GamesBGInterface.LaunchGame(game, boostAllRegValue) && SelectedSort.Key == SortAlgo.RecentlyPlayed.Key)
            {
                ApplySort();
            }
        }

        /// <summary>
        /// Entry point for launch requests; the checks run in order. A geforcenow game while
        /// offline shows the offline notice. Before the first recorded geforcenow launch, a
        /// geforcenow game shows the value-prop dialog when that toggle is on and records the
        /// launch, while other games go to the boost notification or launch. After that, a
        /// geforcenow game shows the redirection alert when the store's ShowGfnRedirectionAlert is
        /// false, and anything else continues to boost or launch.
        /// </summary>
        private void LaunchGameHandler(MyGame game)
        {
            GameBeingLaunched = game;

            using (var gameLauncherKey =
                   RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser, true))
            {
                bool hasLaunchedGeForceNowGame = gameLauncherKey.GetBooleanValue(GameLauncherStatics.HasLaunchedGeForceNowGame, false);

                if (game.GameNode.Launcher == Platform.geforcenow && !IsInternetAvailable())
                {
                    ShowCloudGameOfflineNotification();
                }
                else if (!hasLaunchedGeForceNowGame)
                {
                    if (FeatureToggle.ShouldDisplayGeForceNowValuePropOnGameLaunch() && game.GameNode.Launcher == Platform.geforcenow)
                    {
                        gameLauncherKey.SetBooleanValue(GameLauncherStatics.HasLaunchedGeForceNowGame, true);
                        // The launch pauses here; OnGFNValuePropDialogClosed resumes it through
                        // GameBeingLaunched.
                        ShowGFNValuePropDialog(isPopup: true, GFNValuePropUserActions.onplay);
                    }
                    else if (BoostNotificationDisplayHandler.ShouldDisplayBoostNotification(game))
                    {
                        DisplayBoostNotification(game);
                    }
                    else
                    {
                        LaunchGameExecute(game);
                    }
                }
                else
                {
                    // A new store instance is created just to read the alert setting.
                    var occCommonStore = new OCCCommonStore();

                    if (game.GameNode.Launcher == Platform.geforcenow && !occCommonStore.ShowGfnRedirectionAlert)
                    {
                        ShowGFNRedirectionAlertDialog();
                    }
                    else
                    {
                        LaunchGameHandlerContinued(game);
                    }
                }
            }
        }

        /// <summary>
        /// Looks for the installed game among all games, including uninstalled ones, by launcher
        /// game id or by a launch string ending in "/" plus the id. It then starts a rescan and
        /// reports the install with a library type of Steam, GooglePlayGames or None.
        /// </summary>
        private void GameInstalledHandler(string platformId)
        {
            var metaDataItems = GamesBGInterface.GetGamesList(true).ToList();
            _lastGameInstalled = metaDataItems.Where(x => x.GameNode.LauncherGameId == platformId
            || (x.GameNode.LaunchString != null && x.GameNode.LaunchString.EndsWith("/" + platformId))).FirstOrDefault();

            RefreshLocalGameListExecuteAsync();

            if (_lastGameInstalled != null)
            {
                var game = Enums.UninstalledGameLibrary.None;

                if (_lastGameInstalled.GameNode.Launcher == Platform.steam)
                {
                    game = Enums.UninstalledGameLibrary.Steam;
                }
                else if (_lastGameInstalled.GameNode.Launcher == Platform.googleplaygames)
                {
                    game = Enums.UninstalledGameLibrary.GooglePlayGames;
                }

                GameLauncherAnalytics.InstallButtonClicked(_lastGameInstalled.GameNode.GetMetaDataId(), game);
            }
        }

        private void ShowCloudGameOfflineNotification()
        {
            CloudGameOfflineNotificationVisibility = Visibility.Visible;
            DialogBackgroundVisibility = Visibility.Visible;
        }

        /// <summary>
        /// True when both lists are non-empty, their sizes differ, and every item of the first
        /// appears in the second.
        /// </summary>
        private bool ListIsSubset(ObservableCollection<object> firstList, ObservableCollection<object> secondList)
        {
            return !(firstList is null || secondList is null) &&
                   firstList.Count > 0 && secondList.Count > 0 &&
                   firstList.Count != secondList.Count &&
                   firstList.All(g => secondList.Contains(g));
        }

        /// <summary>
        /// Opens the pop-up for a game unless it already shows that title. The service call is not
        /// awaited, so the visibility changes right away.
        /// </summary>
        private void GameDetailsPopUpCommandExecute(MyGame game)
        {
            if (SelectedGameTitle == game.GameTitle) return;

            GameDetailsPopUpService.OpenPopUpAsync(game);
            GameDetailsPopUpVisibility = Visibility.Visible;
            GameDetailsPopUpColSpan = _gameDetailsPopUpOpenColSpan;
            SelectedGameTitle = game.GameTitle;
        }

        /// <summary>
        /// Hides the pop-up, collapses its column and moves the title into
        /// PreviousSelectedGameTitle.
        /// </summary>
        internal void CloseGameDetailsPopUpExecute()
        {
            GameDetailsPopUpVisibility = Visibility.Hidden;
            GameDetailsPopUpColSpan = _gameDetailsPopUpDefaultColSpan;
            PreviousSelectedGameTitle = SelectedGameTitle;
            SelectedGameTitle = string.Empty;
        }

        /// <summary>
        /// Copies a booster change into the favorites and the game list, matching on GameId and
        /// name and touching only entries whose flag differs.
        /// </summary>
        private void MyGameBoostEventExecute(MyGame myGame)
        {
            SyncGameCollection(myGame, MyFavoriteList);
            SyncGameCollection(myGame, MyGameList);
        }

        /// <summary>
        /// Lowercases the name to match the already lowercase SearchText; an empty search matches
        /// every game.
        /// </summary>
        private bool NameFilter(object item) => (item as MyGame).GameNode.FriendlyName.ToLower().Contains(SearchText, StringComparison.InvariantCulture);

        /// <summary>
        /// Hides the notification and cancels the pending delayed launch. The catch covers a source
        /// that an earlier close already disposed.
        /// </summary>
        private void OnBoostNotificationClose(object sender, EventArgs e)
        {
            CollapseBoostNotificatonVisibilities();

            try
            {
                _boostNotificationCancellationTokenSource?.Cancel();
                _boostNotificationCancellationTokenSource?.Dispose();
            }
            catch (ObjectDisposedException)
            {
                // ignore
            }
        }

        private void OnOmenAINotificationClose(object sender, EventArgs e)
        {
            DialogBackgroundVisibility = Visibility.Collapsed;
            OmenAINotificationVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Records whether the shell is on the regular screen; SetScreen reads it on the next load.
        /// </summary>
        private void OnLocationIsDRX2ndDisplay(ShellAppearanceEnum shellAppearance)
        {
            this.LogTrace("");
            _isRegularScreen = shellAppearance == ShellAppearanceEnum.Regular;
        }

        /// <summary>
        /// On a network change, the recall buttons of GFN groups follow connectivity, and the link
        /// button and the connection flag are refreshed.
        /// </summary>
        private void OnNetworkStatusChanged()
        {
            foreach (var gfnListGroup in CategorizedGameList.Where(listGroup => IsListGroupOfTypeGFN(listGroup)))
            {
                gfnListGroup.GFNRecallVisibility = IsInternetAvailable() ? Visibility.Visible : Visibility.Collapsed;
            }

            LinkButtonVisibility = ShouldEnablePlatformLinking() ? Visibility.Visible : Visibility.Collapsed;
            IsInternetConnected = IsInternetAvailable();
        }

        /// <summary>
        /// Outside local search the add button follows the request; in local search it is left
        /// unchanged.
        /// </summary>
        private void OnShowAddGamesButton(bool isVisible)
        {
            if (!IsInLocalSearchMode)
            {
                ToggleAddGamesButton(isVisible);
            }
        }

        /// <summary>
        /// Raises the static FilteringCompleted event, which this view model also handles by
        /// closing the filter menu, then opens the menu.
        /// </summary>
        private void OpenFilterMenuExecute()
        {
            GamesFilteringViewModel.FilteringCompleted?.Invoke(this, string.Empty);
            IsFilterMenuOpen = true;
            GameLauncherAnalytics.FilterButtonClicked();
        }

        /// <summary>
        /// Raises PopupClosed, which is handled here by clearing IsSortAndGroupByMenuOpen, before
        /// opening the sort menu.
        /// </summary>
        private void OpenSortAndGroupByMenuExecute()
        {
            SortAndGroupByControl.PopupClosed?.Invoke(this, string.Empty);
            IsSortAndGroupByMenuOpen = true;
            GameLauncherAnalytics.SortingAndGroupButtonClicked();
        }

        private void PublishBoostAllEventAndSendAnalytics()
        {
            EventAggregator.GetEvent<BoostAllEvent>().Publish(IsBoostAllEnabled);
            GameLauncherAnalytics.BoostAllToggle(IsBoostAllEnabled);
        }

        /// <summary>
        /// Sets the handling flag before publishing, so OnOmenAIGlobalToggleChanged ignores the
        /// echo; the caller's finally block clears it.
        /// </summary>
        private void PublishOmenAIGlobalToggleEventAndSendAnalytics()
        {
            IsHandlingOmenAIGlobalToggleEvent = true;
            EventAggregator.GetEvent<OmenAIGlobalToggleEvent>().Publish(IsOmenAIGlobalToggleEnabled);
            GameLauncherAnalytics.TrackOmenAiMyGamesToolbarToggleClicked(IsOmenAIGlobalToggleEnabled);
        }

        /// <summary>
        /// Dispatches background pipe messages. A list update reloads the lists from the database
        /// and redraws see-all. A play-time update copies play time and may close the boost
        /// notification. A top Google Play games update, with the feature on, replaces that list
        /// with cover art shown and the client entry kept last. Other messages are ignored.
        /// </summary>
        private void ReceiveBgMessage(string message, object param)
        {
            if (message.Equals(GamesPipeEventStr.APPLIST_UPDATED))
            {
                HasError = false;
                RefreshGameListsFromDB();
                SetDefaultMyGamesView();
                if (SelectedGameList != null)
                {
                    SetDisplayingItems(true);
                }
            }
            else if (message.Equals(GamesPipeEventStr.GAME_TIME_UPDATED))
            {
                // param holds the JSON text for a single app.
                var app = JsonConvert.DeserializeObject<App>(param.ToString());
                UpdateAppPlayTime(app);
                AutoCloseBoostNotificationHandler(app);
            }
            else if (message.Equals(GamesPipeEventStr.GOOGLE_PLAY_TOP_GAMES_UPDATED) && FeatureToggle.ShouldEnableGooglePlayGames())
            {
                var customApps = JsonConvert.DeserializeObject<List<App>>(param.ToString());
                var topGooglePlayGames = GamesBGInterface.GetGamesFromCustomAppsList(customApps);

                // Show the artwork in the cards and not any app icons
                foreach (var game in topGooglePlayGames)
                {
                    game.CoverArt = game.GameData.CoverImage;
                }

                TopGooglePlayGames = topGooglePlayGames;

                MoveGooglePlayGamesClientToEndOfList();

                SetDefaultMyGamesView();

                if (SelectedGameList != null)
                {
                    SetDisplayingItems(true);
                }
                this.LogInfo("Google Play top games updated");
            }
        }

        /// <summary>
        /// Moves the client entry, found by its title, to the end of the list.
        /// </summary>
        private void MoveGooglePlayGamesClientToEndOfList()
        {
            if (TopGooglePlayGames.Count > 0)
            {
                var googlePlayClient = TopGooglePlayGames.FirstOrDefault(x =>
                    x.GameData.GameTitle == Core.Utilities.Constants.GooglePlayGamesClient);

                if (googlePlayClient != null)
                {
                    TopGooglePlayGames.Remove(googlePlayClient);
                    TopGooglePlayGames.Add(googlePlayClient);
                }
            }
        }

        /// <summary> Sync these settings by refreshing game options on load if we just had a game installed
        /// </summary>
        internal IEnumerable<App> HandleNewlyInstalledGameFavoriteSync()
        {
            // Finds steam entries whose metadata id is not the empty string and whose name matches
            // the installed game, copies its launcher favorite flag onto them, saves them and
            // clears _lastGameInstalled. Returns the saved apps; with no matches it returns empty
            // and leaves _lastGameInstalled set.
            var games = GamesBGInterface.GetAllGamesInDatabase().AddRange(GamesBGInterface.GetAllOtherApps())
                .Where(x => x.GameNode.MetadataId != string.Empty && x.GameNode.Launcher == Platform.steam &&
                x.GameNode.FriendlyName == _lastGameInstalled.GameNode.FriendlyName);
            if (!games.Any())
            {
                return Enumerable.Empty<App>();
            }
            // Find any duplicate games and sync them
            var savedAppList = new List<App>();
            foreach (var game in games)
            {
                game.GameNode.IsLauncherFavorite = _lastGameInstalled.GameNode.IsLauncherFavorite;
                savedAppList.Add(game.GameNode);
            }
            GamesBGInterface.UpdateApps(savedAppList);
            _lastGameInstalled = null;
            return savedAppList;
        }

        /// <summary>
        /// Deletes uninstalled steam entries that duplicate another entry, either by equal name and
        /// metadata id, or by name when the copy lacks a metadata id and another entry has one. A
        /// failed delete is logged.
        /// </summary>
        private void DeleteUninstalledGamesIfDuplicate()
        {
            var duplicates = GetDuplicateSteamGamesByFriendlyAndMetadataId()
                .Concat(GetDuplicateSteamGamesWithEmptyMetadataId())
                .Distinct();

            foreach (var game in duplicates)
            {
                // Remove the non installed duplicate games. We have the install so there is no need to show this
                if (game.GameNode.IsUninstalled && !GamesBGInterface.DeleteApp(game.GameNode))
                {
                    this.LogError("Error deleting app " + game.GameNode.FriendlyName + ".");
                }
            }
        }

        /// <summary>
        /// Steam entries with both name and metadata id set, grouped on the pair; every member of a
        /// group of two or more is returned, installed or not.
        /// </summary>
        private IEnumerable<MyGame> GetDuplicateSteamGamesByFriendlyAndMetadataId() =>
            GamesBGInterface.GetAllGamesInDatabase().AddRange(GamesBGInterface.GetAllOtherApps())
                .Where(x => x.GameNode.Launcher == Platform.steam)
                .Where(x => !string.IsNullOrEmpty(x.GameNode.MetadataId)
                             && !string.IsNullOrEmpty(x.GameNode.FriendlyName))
                .GroupBy(x => new {
                    x.GameNode.FriendlyName,
                    x.GameNode.MetadataId
                })
                .Where(g => g.Count() > 1)
                .SelectMany(g => g);

        /// <summary>
        /// Within each steam name group that holds entries both with and without a metadata id,
        /// returns only the ones without. Example: A with id 5 and A with no id yields the second.
        /// </summary>
        private IEnumerable<MyGame> GetDuplicateSteamGamesWithEmptyMetadataId() =>
            GamesBGInterface.GetAllGamesInDatabase().AddRange(GamesBGInterface.GetAllOtherApps())
                .Where(x => x.GameNode.Launcher == Platform.steam)
                .Where(x => !string.IsNullOrEmpty(x.GameNode.FriendlyName))
                .GroupBy(x => x.GameNode.FriendlyName)
                .Where(group => group.Any(g => string.IsNullOrEmpty(g.GameNode.MetadataId)) &&
                       group.Any(g => !string.IsNullOrEmpty(g.GameNode.MetadataId)))
                .SelectMany(group => group.Where(g => string.IsNullOrEmpty(g.GameNode.MetadataId)));

        /// <summary>
        /// Loads both lists, then for each uninstalled game asks the service for metadata by its
        /// id. A current cover image whose URL contains NVIDIA_IMG_URL is kept over the fetched
        /// one. The data is then saved and attached to the game. The service calls are awaited one
        /// at a time.
        /// </summary>
        private async Task SetGameAndFavoriteListsAsync(bool includeUninstalledGames = false)
        {
            MyGameList = GamesBGInterface.GetGamesList(includeUninstalledGames);
            MyFavoriteList = GamesBGInterface.GetFavoriteList(includeUninstalledGames);

            // Update any uninstalled game data
            var uninstalledGames = MyGameList.Where(x => x.GameNode.IsUninstalled).ToList();
            uninstalledGames.AddRange(MyFavoriteList.Where(x => x.GameNode.IsUninstalled));
            foreach (var game in uninstalledGames)
            {
                var gameData = await GameListService.CheckForMetadataWithService(new List<string>() { game.GameNode.MetadataId });
                if (gameData.Count > 0)
                {
                    // If we already have what is a correct artwork from the api, save it
                    if (game.GameData != null && game.GameData.CoverImage.Contains(NVIDIA_IMG_URL))
                    {
                        gameData[0].CoverImage = game.GameData.CoverImage;
                    }
                    
                    GameListService.SaveGameDataInDatabase(gameData);
                    game.GameNode.GameData = gameData[0];
                    game.GameData = gameData[0];
                    game.GameId = gameData[0].GameId;
                }
            }
        }

        /// <summary>
        /// Reloads the lists from the background database under a wait cursor and the loader.
        /// Uninstalled games are included only when platform linking is on and steam is linked, in
        /// which case favorite sync and duplicate cleanup run first. Then come the owned-on-GFN
        /// list, an optional duplicate merge and a filter reset. With an active search, the filter
        /// is reapplied and the method returns early, skipping the tutorial check; otherwise the
        /// tutorial is triggered when the setting says it has not been shown.
        /// </summary>
        private void RefreshGameListsFromDB()
        {
            // First set the view
            LoaderVisibility = Visibility.Visible;
            var currentCursor = Mouse.OverrideCursor;
            try
            {
                EmptyVisibility = Visibility.Collapsed;
                GamesLiteRepository.ClearAllApps();

                // Show hour glass while loading games data
                Mouse.SetCursor(Cursors.Wait);
                if (FeatureToggle.ShouldEnableGooglePlayGames())
                {
                    RefreshGooglePlayGamesInstallStatus();
                }

                if (ShouldEnablePlatformLinking())
                {
                    if (GamePlatformLinkingHelper.GetPlatformLinkedRegistryKeyValue(GamePlatformLinkingHelper.Steam))
                    {
                        if (_lastGameInstalled != null)
                        {
                            HandleNewlyInstalledGameFavoriteSync();
                        }

                        DeleteUninstalledGamesIfDuplicate();

                        MyGameList = GamesBGInterface.GetGamesList(true);
                        MyFavoriteList = GamesBGInterface.GetFavoriteList(true);
                    }
                    else
                    {
                        MyGameList = GamesBGInterface.GetGamesList(false);
                        MyFavoriteList = GamesBGInterface.GetFavoriteList(false);
                    }
                }
                else
                {
                    MyGameList = GamesBGInterface.GetGamesList(false);
                    MyFavoriteList = GamesBGInterface.GetFavoriteList(false);
                }

                SetOwnedAndOnGeForceNow();
                using (var gameLauncherKey = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser))
                {
                    var shouldDuplicateGame = gameLauncherKey.GetBooleanValue("EnableDuplicateGames", false);
                    if (shouldDuplicateGame)
                    {
                        DuplicateGameHandler();
                    }

                    SyncGameFilteredList();
                    if (MyGameList.Count > 0 && !string.IsNullOrEmpty(SearchText))
                    {
                        ApplyFilterGamesBySearchTerm();
                        LoaderVisibility = Visibility.Collapsed;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = currentCursor;
                LoaderVisibility = Visibility.Collapsed;
            }

            if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(Core.Utilities.Constants.MYGAMES_TUTORIAL_SHOWED, out bool iSMyGamesTutorialShowed, false) &&
                !iSMyGamesTutorialShowed && FeatureToggle.ShouldEnableMyGamesTutorialsFeature())
            {
                EventAggregator.GetEvent<TutorialShowEvent>().Publish(CommonTutorialEnum.MyGames);
            }
        }

        /// <summary>
        /// Rebuilt in place, so bindings to the same collection instance see the change.
        /// </summary>
        private void SetOwnedAndOnGeForceNow()
        {
            OwnedAndOnGeForceNow.Clear();
            OwnedAndOnGeForceNow.AddRange(GetOwnedGamesAvailableOnGeForceNow(MyGameList));
        }

        /// <summary>
        /// GFN games that match a non-GFN game by case-insensitive name or by equal non-null
        /// metadata id; Distinct drops repeated references. Example: a geforcenow "Game X" and a
        /// steam "game x" give the GFN entry.
        /// </summary>
        public IEnumerable<MyGame> GetOwnedGamesAvailableOnGeForceNow(IReadOnlyCollection<MyGame> gameList)
        {
            var ownedGamesExcludingGFN = gameList.Where(x => !IsGfnGame(x)); // all the owned games except the GFN games
            return gameList.Where(x => IsGfnGame(x))       // all the owned games supported in GFN
                .Where(game1 => ownedGamesExcludingGFN.Any(game2 => CompareGames(game1, game2))).Distinct();
        }

        private bool CompareGames(MyGame game1, MyGame game2)
        {
            return game1.GameNode.FriendlyName.Equals(game2.GameNode.FriendlyName, StringComparison.OrdinalIgnoreCase) ||
                    (game1.GameNode.MetadataId != null && game2.GameNode.MetadataId != null
                    && game1.GameNode.MetadataId.Equals(game2.GameNode.MetadataId));
        }

        private bool ShouldDisplayUninstalledGames()
        {
            return FeatureToggle.ShouldEnableGamePlatformLinking();
        }

        /// <summary>
        /// Asks the background process to rescan; the lists update when its APPLIST_UPDATED message
        /// arrives. A failed request shows the error view. Success closes the pop-up and leaves the
        /// loader showing until RefreshGameListsFromDB hides it.
        /// </summary>
        private async Task RefreshLocalGameListExecuteAsync()
        {
            OMENEventSource.Log.Info("RefreshLocalGameListExecuteAsync Enter");
            LoaderVisibility = Visibility.Visible;
            // Refresh the list on the BG process. Then, when Notified of change to the list, refresh the model
            var shouldRefresh = await GamesBGInterface.RefreshLocalGamesList();
            if (!shouldRefresh)
            {
                this.LogError("Failed to send message to OMEN BG process to refresh the local games list.");
                HasError = true;
                LoaderVisibility = Visibility.Collapsed;
                SetPrimaryViewToDisplay();
            }
            else
            {
                CloseGameDetailsPopUpExecute();
            }
        }

        /// <summary>
        /// Takes a game out of the visible lists without deleting it from the database: its app
        /// type becomes APPTYPE_OTHER and its node is saved. Favorites are cleared, the
        /// owned-on-GFN and OmenAI lists are recomputed, the filtered lists updated and the delete
        /// tracked.
        /// </summary>
        private void RemoveGame(MyGame game)
        {
            this.LogInfo("Removing " + game.GameNode.FriendlyName + ".");

            MyGameList.Remove(game);
            // The back end doesn't know right now that this was deleted. What we are thinking is to set the app type to none in the database
            // and have no delete call.
            game.GameNode.AppType = App.APPTYPE_OTHER;

            if (game.Favorite)
            {
                MyFavoriteList.Remove(game);
                game.GameNode.IsLauncherFavorite = false;
            }

            SetOwnedAndOnGeForceNow();

            if(IsGameOmenAIEnabled(game))
            {
                OmenAIGames = GetOmenAIGames(MyGameList);
            }

            GameLauncherAnalytics.TrackConfirmedDeleteEvent(game.GameNode.GetMetaDataId().ToLower());

            HandleDeleteFilteredGame(game);
            GamesBGInterface.UpdateApp(game.GameNode);
        }

        private static bool IsGameOmenAIEnabled(MyGame game) => !string.IsNullOrEmpty(game.GameNode.OmenAIIteration);
        /// <summary>
        /// Records in the store whether the tile layout is showing.
        /// </summary>
        private void SaveView()
        {
            Store.IsDisplayAsTile = TileVisibility == Visibility.Visible;
        }

        /// <summary>
        /// Pulses the flag true then false, so every call notifies the view again.
        /// </summary>
        private void ScrollToTop()
        {
            ShouldScrollToTop = true;
            ShouldScrollToTop = false;
        }

        /// <summary>
        /// Works out the recently added total for analytics: capped text uses
        /// TotalRecentlyAddedCount, other non-zero text is parsed, and "0" gives 0. It then clears
        /// the badge and opens see-all.
        /// </summary>
        private void SeeAllCommandExecute(ExpandableListGroup expandableListGroup)
        {
            int totalRecentlyAdded = 0;
            if (expandableListGroup.RecentlyAddedCount == MAX_RECENTLY_ADDED)
            {
                totalRecentlyAdded = expandableListGroup.TotalRecentlyAddedCount;
            }
            else if (expandableListGroup.RecentlyAddedCount != "0")
            {
                totalRecentlyAdded = int.Parse(expandableListGroup.RecentlyAddedCount);
            }
            expandableListGroup.RecentlyAddedCount = "0";
            GameLauncherAnalytics.TrackSeeAllEvent(expandableListGroup?.ListHeader, totalRecentlyAdded);

            NavigateToSeeAll(expandableListGroup);
        }

        /// <summary>
        /// Enters see-all for a group. It records the zoom, disables grouping, selects the group
        /// and hides See All, switching search mode when needed. It builds the paged collection,
        /// expands the group and stores a false visibility setting that hides its badge on later
        /// loads. Then it redraws, closes or keeps the pop-up, and syncs the chip.
        /// </summary>
        private void NavigateToSeeAll(ExpandableListGroup expandableListGroup) 
        {
            _lastSliderValue = SliderValue;
            IsInSeeAllView = true;
            IsGroupEnabled = false;
            FilteringCompleted();
            ScrollToTop();
            SelectedGameList = expandableListGroup;
            _staticSeeAllButtonVisibility = Visibility.Collapsed;
            SeeAllButtonVisibility = Visibility.Collapsed;

            var isListGroupOfTypeGFN = IsListGroupOfTypeGFN(expandableListGroup);

            // Switches only on a mismatch: a GFN group while searching locally, or a non-GFN group
            // while in cloud search.
            if ((isListGroupOfTypeGFN && IsInLocalSearchMode) || (!isListGroupOfTypeGFN && !IsInLocalSearchMode))
            {
                UpdateSearchSettings(isListGroupOfTypeGFN);
            }
            
            // Recently added games come first, paged by the computed size.
            SeeAllCollection = new PartitionedCollection<MyGame>(GetGamesListFromGroupList(SelectedGameList.GroupList), CalculateRequiredPartitionSize());
            expandableListGroup.IsExpanded = true;
            expandableListGroup.HeaderVisibility = Visibility.Visible;
            expandableListGroup.RecentlyAddedVisibility = Visibility.Collapsed;
            expandableListGroup.RecentlyAddedCount = "0";
            OmenCommandCenterSettingsProvider.TrySetValueToSettings($"GameLauncher_{expandableListGroup.Id}_Visibility", "false");

            SetDisplayingItems();

            if (_keepGameInfoPopupOpenOnNavigateToSeeAll)
            {
                _keepGameInfoPopupOpenOnNavigateToSeeAll = false;
            }
            else
            {
                CloseGameDetailsPopUpExecute();
            }

            UpdateSelectedGameFilteringChip();
        }

        /// <summary>
        /// Local mode restores the remembered sort and enables adding games. Cloud mode forces A to
        /// Z, disables adding and reapplies the search filter.
        /// </summary>
        private void UpdateSearchSettings(bool isListGroupOfTypeGFN)
        {
            IsInLocalSearchMode = !isListGroupOfTypeGFN;
            
            if (IsInLocalSearchMode)
            {
                SetSelectedSort(_selectedSortForLocalGames);
                SelectedSearchMode = GameSearchMode.Local;
                ToggleAddGamesButton(true);
            }
            else
            {
                SetSelectedSort(SortAlgo.AlphabeticalAtoZ);
                SelectedSearchMode = GameSearchMode.Cloud;
                ToggleAddGamesButton(false);
                SetFilterGamesBySearchTerm();
            }
        }

        /// <summary>
        /// Puts recently added games first and the rest after, each part kept in view order.
        /// Example: a view [A, B, C] where only B is recently added gives [B, A, C].
        /// </summary>
        private List<MyGame> GetGamesListFromGroupList(ListCollectionView groupList)
        {
            var uninstalledGames = new List<MyGame>();
            var recentlyAddedGames = new List<MyGame>();
            foreach (MyGame game in groupList)
            {
                if (game.GameNode.IsRecentlyAdded)
                {
                    recentlyAddedGames.Add(game);
                }
                else
                {
                    uninstalledGames.Add(game);
                }
            }
            recentlyAddedGames.AddRange(uninstalledGames);
            return recentlyAddedGames;
        }

        /// <summary>
        /// Page size is cards per row times rows that fit times 3. Example: height 800 minus
        /// margins 10 and 68 leaves 722; a card height of 200 plus 20 plus 28 with titles gives
        /// 248, so 2 rows fit, and 5 cards per row gives 30 games.
        /// </summary>
        private int CalculateRequiredPartitionSize()
        {
            var currentCardHeight = CardHeight + CARD_HEIGHT_MARGIN;
            if (TitleVisibility == Visibility.Visible)
            {
                currentCardHeight += 28; // This is tha apx height of the game title
            }

            var numCardsPerColumn = (int)((GameDashboardHeight - GameDashboardMargin.Top - GameDashboardMargin.Bottom) / currentCardHeight);
            // We want to cache 3 pages ahead at a time
            return CalculateAmountOfCardsPerRow() * numCardsPerColumn * NUM_PAGES_PER_INCREMENT;
        }

        /// <summary>
        /// Width left after the scroll viewer, margins and 1.5 of slack is divided by the card
        /// width plus 16 and truncated. Example: width 1200 and card 200 give (1200 - 8 - 24 - 24 -
        /// 1.5) / 216 = 5.29, so 5 cards.
        /// </summary>
        private int CalculateAmountOfCardsPerRow()
        {
            var currentCardWidth = CardWidth + CARD_WIDTH_MARGIN;
            // 8 is the scroll viewer width. Add 1.5 for margin error
            return (int)((GameDashboardWidth - 8 - GameDashboardMargin.Left - GameDashboardMargin.Right - 1.5) / currentCardWidth);
        }

        /// <summary>
        /// The analytics label is metadata id, caret, then platform; the platform falls back to the
        /// step label when the launcher text is empty or "none".
        /// </summary>
        private void SendAddAnalytics(MyGame app)
        {
            string platform = SharedAnalyticsConstants.StepLabel;

            // there will be no launcher on browse, so default to step_label and use app path for this
            var platformAsString = app.GameNode.Launcher.ToString();
            if (!string.IsNullOrEmpty(platformAsString) && !platformAsString.Equals(APP_PLATFORM_NONE))
            {
                platform = app.GameNode.Launcher.ToString();
            }

            _ = GameLauncherAnalytics.MyGamesAddGameToLauncher(app.GameNode.GetMetaDataId() + SharedAnalyticsConstants.Caret + platform).ConfigureAwait(false);
        }

        /// <summary>
        /// The label is the parent folder name and the file name without extension, both lowercase
        /// and joined by a slash; the step label replaces the folder when there is no parent.
        /// Example: C:\Games\Foo\foo.exe gives foo/foo.
        /// </summary>
        private void SendAddBrowseAnalytics(string appPath)
        {
            // either be game or software. We should make sure it's lowercase
            string category = SharedAnalyticsConstants.StepLabel;
            if (Directory.GetParent(appPath) != null)
            {
                category = Directory.GetParent(appPath).Name.ToLower();
            }

            string title = Path.GetFileNameWithoutExtension(appPath).ToLower();


            _ = GameLauncherAnalytics.BrowseOkButtonClicked(category + SharedAnalyticsConstants.ForwardSlash + title).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends one analytics hit per search start, only when the old text is empty and the new
        /// text has content, with the hit chosen by search mode.
        /// </summary>
        private void SendSearchAnalytics(string newSearchText)
        {
            if (SearchText.Length == 0 && !string.IsNullOrWhiteSpace(newSearchText)) //  beginning of search
            {
                switch (SelectedSearchMode)
                {
                    case GameSearchMode.Local:
                        GameLauncherAnalytics.SendLocalSearchAnalytics();
                        break;
                    case GameSearchMode.Cloud:
                        _ = GameLauncherAnalytics.SendCloudSearchAnalytics().ConfigureAwait(false);
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Recomputes the free and full GFN catalogs, the installed list and the OmenAI list from
        /// MyGameList. Filtered lists replace the full ones when a filtered list is non-empty or
        /// any filter is selected. The views are then bound and the categories rebuilt.
        /// </summary>
        private void SetDefaultMyGamesView()
        {
            var displayGameList =
                MyGameList;
            var displayFavoriteList =
                MyFavoriteList;

            GfnFreeToPlay = GetGEForceNowGameCategory(ListType.GFNFreeToPlay, MyGameList);
            GfnFull = GetGEForceNowGameCategory(ListType.GFNFullCatalog, MyGameList);
            // The full catalog gets the free games appended after its own sorted items, so the
            // full group counts both.
            GfnFull.AddRange(GfnFreeToPlay);

            if (GameFilteredList.FilteredGameList?.Count != 0 || _gamesFilteringViewModel.SelectedItems.Count > 0)
            {
                displayGameList = GameFilteredList.FilteredGameList;
            }

            if (GameFilteredList.FilteredFavoriteList?.Count != 0 || _gamesFilteringViewModel.SelectedItems.Count > 0)
            {
                displayFavoriteList = GameFilteredList.FilteredFavoriteList;
            }

            InstalledGames = GetInstalledGamesFromList(MyGameList);
            OmenAIGames = GetOmenAIGames(MyGameList);

            FilterPrimaryListCollectionViews(displayGameList, displayFavoriteList);
            UpdateCategorizedList();
        }

        /// <summary>
        /// GFN games whose IsFreeToPlay equals whether the free list was requested, ordered by
        /// popularity index and then by title.
        /// </summary>
        private ObservableCollection<MyGame> GetGEForceNowGameCategory(ListType listType, IEnumerable<MyGame> gameList)
        {
            var unsortedValues =
                gameList.Where(x => IsGfnGame(x) && x.GameNode.IsFreeToPlay == (listType == ListType.GFNFreeToPlay));
            return new ObservableCollection<MyGame>(unsortedValues
                .OrderBy(x => x.GameNode.PopularGameIndex)
                .ThenBy(x => x.GameTitle));
        }

        /// <summary>
        /// True when GFN or Google Play Games is on; it gates the Discover chip and the pop-up
        /// carry-over in OnNavigatedTo.
        /// </summary>
        private bool IsDiscoverEnabled
        {
            get
            {
                return FeatureToggle.ShouldEnableGFN() || FeatureToggle.ShouldEnableGooglePlayGames();
            }
        }

        private void OnCategorizedGameListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateGameFilterChips();
        }

        /// <summary>
        /// Rebuilds the chip set. Discover comes first when enabled and the library has games, then
        /// each category chip whose list has items, with its group count; OmenAI and GFN chips also
        /// need their toggles. The chip list is then replaced and the selection resynced.
        /// </summary>
        private void UpdateGameFilterChips()
        {
            GamesFilteringChips.Clear();
            _eligibleChips.Clear();

            if (IsDiscoverEnabled && MyGameList.Count > 0)
            {
                _eligibleChips.Add(GameFilteringChipType.Discover, 0);
            }

            AddChipIfEligible(GameFilteringChipType.MyLibrary, ListType.AllGames);
            AddChipIfEligible(GameFilteringChipType.Installed, ListType.Installed);
            AddChipIfEligible(GameFilteringChipType.Favorites, ListType.Favorites);

            if (IsOmenAIFeatureEnabled)
            {
                AddChipIfEligible(GameFilteringChipType.OMENAI, ListType.OmenAI);
            }

            if (FeatureToggle.ShouldEnableGFN())
            {
                AddChipIfEligible(GameFilteringChipType.OwnedAndOnGeForceNow, ListType.OwnedAndOnGFN);
                AddChipIfEligible(GameFilteringChipType.GeForceNowFreeToPlay, ListType.GFNFreeToPlay);
                AddChipIfEligible(GameFilteringChipType.GeForceNowAll, ListType.GFNFullCatalog);
            }

            GamesFilteringChips = _gameFilteringChipList.GetGameFilteringChips(_eligibleChips);

            UpdateSelectedGameFilteringChip();
        }

        /// <summary>
        /// Clears every selection. In the overview it selects Discover, or the first chip when
        /// there is no Discover. In see-all it selects the chip whose first category matches the
        /// selected group. Analytics fire only when the selected type changed.
        /// </summary>
        private void UpdateSelectedGameFilteringChip()
        {
            if (GamesFilteringChips.Count == 0)
            {
                return;
            }

            foreach (var chip in GamesFilteringChips)
            {
                var gameFilteringChip = GamesFilteringChips.First(x => x.Type == chip.Type);
                gameFilteringChip.IsSelected = false;
            }

            if (SelectedGameList == null)
            {
                if (GamesFilteringChips.Any(x => x.Type == GameFilteringChipType.Discover))
                {
                    GamesFilteringChips.First(x => x.Type == GameFilteringChipType.Discover).IsSelected = true;
                }
                else
                {
                    GamesFilteringChips[0].IsSelected = true;
                }
            }
            else
            {
                var filterCategoryGroup =
                    CategorizedGameList.FirstOrDefault(x => x.Id == SelectedGameList.Id);

                if (filterCategoryGroup != null)
                {
                    var chip =
                        GamesFilteringChips.FirstOrDefault(x => x.CategoriesFiltered.FirstOrDefault() ==
                            filterCategoryGroup.Id);
                    if (chip != null)
                    {
                        GamesFilteringChips.First(x => x.Type == chip.Type).IsSelected = true;
                    }
                }
            }

            var selectedChip = GamesFilteringChips.FirstOrDefault(x => x.IsSelected);

            if (selectedChip != null && _selectedFilteringChipType != selectedChip.Type)
            {
                _selectedFilteringChipType = selectedChip.Type;
                GameLauncherAnalytics.FilteringChipContentsLoaded(_selectedFilteringChipType);
            }
        }

        /// <summary>
        /// Selects the chip and runs the click handler as a user click would; types with no chip
        /// are ignored.
        /// </summary>
        private void SelectAndNavigateToChipIfItExists(GameFilteringChipType chipType)
        {
            var chipToStart = GamesFilteringChips.FirstOrDefault(x => x.Type == chipType);

            if (chipToStart != null)
            {
                chipToStart.IsSelected = true;
                GameFilteringChipClickedExecute(chipToStart);
            }
        }

        /// <summary>
        /// Returns true when the list for the given type has items; unknown types and null lists
        /// give false. OmenAI is checked on its collection view, the others on their source lists.
        /// </summary>
        private bool IsListTypeEmpty(ListType listType)
        {
            switch (listType)
            {
                case ListType.AllGames:
                    return MyGameList?.Count > 0;
                case ListType.Installed:
                    return InstalledGames?.Count() > 0;
                case ListType.Favorites:
                    return MyFavoriteList?.Count > 0;
                case ListType.GFNFreeToPlay:
                    return GfnFreeToPlay?.Count > 0;
                case ListType.GFNFullCatalog:
                    return GfnFull?.Count > 0; // GFN Full Catalogue contains GFN Free Games too
                case ListType.OwnedAndOnGFN:
                    return OwnedAndOnGeForceNow?.Count > 0;
                case ListType.OmenAI:
                    return OmenAIGamesCollection?.Count > 0;
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// Size of the group in the categorized list, or 0 when that group is absent.
        /// </summary>
        private int GetGameCountForFilteringChip(ListType listType)
        {
            var categorizedGameList = CategorizedGameList
                .FirstOrDefault(x => x.Id == listType);

            return categorizedGameList?.GroupList.Count ?? 0;
        }

        /// <summary>
        /// Adds the chip with its group count only when IsListTypeEmpty returns true for the type.
        /// </summary>
        private void AddChipIfEligible(GameFilteringChipType chipType, ListType listType)
        {
            var count = GetGameCountForFilteringChip(listType);
            if (IsListTypeEmpty(listType))
            {
                _eligibleChips.Add(chipType, count);
            }
        }

        /// <summary>
        /// Installs the name filter once per group view; later calls refresh the group, so the
        /// current SearchText is applied again.
        /// </summary>
        private void SetFilterGamesBySearchTerm()
        {
            foreach (var categorizedGameList in CategorizedGameList)
            {
                if (categorizedGameList.GroupList.Filter == null)
                {
                    categorizedGameList.GroupList.Filter = p => NameFilter((MyGame)p);
                }
                else
                {
                    categorizedGameList.Refresh();
                }
            }
        }

        /// <summary>
        /// Points the three GFN views back at the unfiltered collections.
        /// </summary>
        private void SetGfnListCollectionViewsToDefaults()
        {
            OwnedAndOnGeforceNowCollection = CollectionViewSource.GetDefaultView(OwnedAndOnGeForceNow) as ListCollectionView;
            GFNFreeGamesCollection = CollectionViewSource.GetDefaultView(GfnFreeToPlay) as ListCollectionView;
            GFNFullGameCollection = CollectionViewSource.GetDefaultView(GfnFull) as ListCollectionView;
        }

        /// <summary>
        /// Replaces the displayed row with group items from the start index up to one before the
        /// end index, creating the row if needed, then updates the primary view. An index error is
        /// logged, and the row keeps whatever was added before it.
        /// </summary>
        private void SetGroupListToDisplay(ExpandableListGroup listGroup, int startingIndex, int endingIndex)
        {
            try
            {
                listGroup.GroupListToDisplay ??= new ObservableCollection<object>();
                listGroup.GroupListToDisplay.Clear();

                for (var i = startingIndex; i < endingIndex; ++i)
                {
                    listGroup.GroupListToDisplay.Add(listGroup.GroupList.GetItemAt(i));
                }
            }
            catch (Exception exception)
            {
                this.LogException(exception);
            }

            SetPrimaryViewToDisplay();
        }

        /// <summary>
        /// Boost-all is shown and its registry value read only with the feature on; otherwise it is
        /// hidden and off.
        /// </summary>
        private void SetIsBoostAllEnabled()
        {
            bool isBoostAllRegKeyValueEnabled = false;
            if (FeatureToggle.ShouldEnableBoostAll())
            {
                isBoostAllRegKeyValueEnabled = BoostService.GetOrCreateBoostAllRegistryKeyValue();
                BoostAllVisibility = Visibility.Visible;
            }
            else
            {
                BoostAllVisibility = Visibility.Collapsed;
            }

            IsBoostAllEnabled = isBoostAllRegKeyValueEnabled;
        }
        
        /// <summary>
        /// The OmenAI toggle is shown and read from the registry only with the feature on;
        /// otherwise it is hidden and off.
        /// </summary>
        private void SetIsOmenAIEnabled()
        {
            if (IsOmenAIFeatureEnabled)
            {
                IsOmenAIGlobalToggleEnabled = OmenAIToggleHelper.GetOrCreateOmenAIGlobalToggleRegistryKeyValue();
                OmenAIVisibility = Visibility.Visible;
            }
            else
            {
                IsOmenAIGlobalToggleEnabled = false;
                OmenAIVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The regular screen uses the dashboard and the secondary display uses tiles; the choice
        /// is saved to the store.
        /// </summary>
        private void SetScreen()
        {
            if (_isRegularScreen)
            {
                TileVisibility = Visibility.Collapsed;
                DashboardVisibility = Visibility.Visible;
            }
            else // DRX 2nd display
            {
                DashboardVisibility = Visibility.Collapsed;
                TileVisibility = Visibility.Visible;
            }

            SaveView();
        }

        /// <summary>
        /// Assigns SelectedSort with the redraw turned off, so only the sort runs, then turns the
        /// redraw back on.
        /// </summary>
        private void SetSelectedSort(SortKey sort)
        {
            _shouldSetDisplayingItems = false;
            SelectedSort = sort;
            _shouldSetDisplayingItems = true;
        }

        /// <summary>
        /// Passes every group and the exception set to the sort engine, and remembers the sort as
        /// the local choice unless a GFN group is selected.
        /// </summary>
        private void SetSort()
        {
            _sortAlgorithm.AddOrUpdateSortInfo(CategorizedGameList, CreateSortingExceptionList());

            if (!IsListGroupOfTypeGFN(SelectedGameList) && _selectedSortForLocalGames != SelectedSort)
            {
                _selectedSortForLocalGames = SelectedSort;
            }
        }

        /// <summary>
        /// Due only while the promo is on and the promo version of the dialog has not been seen.
        /// </summary>
        private bool ShouldDisplayGeForceNowValuePropSeenWithPromo()
        {
            return FeatureToggle.ShouldEnableGFNPromo() && GeForceNowValuePropSeenWithPromo==false;
        }

        /// <summary>
        /// Shows the redirection alert only when online; offline nothing shows and the launch stays
        /// pending.
        /// </summary>
        private void ShowGFNRedirectionAlertDialog()
        {
            if (Networking.IsInternetAvailable)
            {
                this.LogTrace("");
                BoostNotificationDialogVisibility = Visibility.Collapsed;
                DialogBackgroundVisibility = Visibility.Visible;
                DialogService.ShowDialog("GfnRedirectionAlert", new DialogParameters(), null);
            }
        }

        /// <summary>
        /// Offline, nothing happens. Otherwise it marks the dialog seen, and the promo version too
        /// when due, then sends a screen view. An info icon event is logged when isPopup is false
        /// (null does not count). Finally the dialog opens with the promo flag and the user action.
        /// </summary>
        private void ShowGFNValuePropDialog(bool? isPopup, GFNValuePropUserActions valuePropUserAction)
        {
            if (!IsInternetAvailable())
            {
                return;
            }

            this.LogTrace("");

            GFNValuePropSeen = true;

            if (ShouldDisplayGeForceNowValuePropSeenWithPromo())
            {
                GeForceNowValuePropSeenWithPromo = true;
            }

            var geForceNowPromoIsEligible = FeatureToggle.ShouldEnableGFNPromo();

            _ = GameLauncherAnalytics.GFNValuePropScreenViewHit(geForceNowPromoIsEligible).ConfigureAwait(false);

            if (isPopup == false)
            {
                GameLauncherAnalytics.TrackGFNInformationIconEvent();
            }

            var parameters = new DialogParameters
            {
                { GameLauncherStatics.GFNValuePropWebViewPromoParameter, geForceNowPromoIsEligible },
                { GameLauncherStatics.GFNValuePropWebViewUserActionParameter, valuePropUserAction }
            };

            DialogService.ShowDialog("GFNValueProp", parameters, null);
        }

        private void SyncGameCollection(MyGame myGame, ObservableCollection<MyGame> gameCollection)
        {
            foreach (var ogGame in gameCollection.Where(x => x.GameId == myGame.GameId && x.GameNode.FriendlyName == myGame.GameNode.FriendlyName && x.IsGameBoosterEnabled != myGame.IsGameBoosterEnabled))
            {
                ogGame.IsGameBoosterEnabled = myGame.IsGameBoosterEnabled;
            }
        }

        /// <summary>
        /// Clears the selection, the filtered lists and the badge together.
        /// </summary>
        private void ClearFilters()
        {
            _gamesFilteringViewModel.ClearFilters();
            GameFilteredList.ClearFilteredLists();
            SetFilterCount(0);
        }

        /// <summary>
        /// Resets the filters and gives the filtered-list helper the current lists; it runs after
        /// each reload, so filters do not carry over.
        /// </summary>
        private void SyncGameFilteredList()
        {
            ClearFilters();
            GameFilteredList.SetGameAndFavoriteLists(MyGameList, MyFavoriteList);
        }

        /// <summary>
        /// Clears Favorite on the MyGameList entry with the same ID, if that entry is still marked
        /// as a favorite.
        /// </summary>
        private void UnfavoriteMyGame(MyGame game)
        {
            var myGame = MyGameList.FirstOrDefault(myGame =>
                myGame.Favorite &&
                myGame.GameNode.ID == game.GameNode.ID);

            if (myGame != null)
            {
                myGame.Favorite = false;
            }
        }

        /// <summary>
        /// Removes non-default headers, then adds or updates a group for each available collection
        /// and flags those listed in DiscoverCategories. GFN groups need their toggle, and OmenAI
        /// needs its feature. Groups are ordered by their index in DiscoverCategories, where ids
        /// not in it get -1, then the sort and the search filter are applied again.
        /// </summary>
        private void UpdateCategorizedList()
        {
            GameCategorizedListHelper.RemoveNonDefaultListHeaders(CategorizedGameList);

            if (FeatureToggle.ShouldEnableGooglePlayGames() && this.TopGooglePlayGames != null)
            {
                GameCategorizedListHelper.AddOrUpdateCustomList(ListType.TopGooglePlayGames,
                    TopGooglePlayGamesCollection, Resources.TopGooglePlayGamesCatalogHeader, CategorizedGameList,
                    GameGroup.NoGroup, _gameFilteringChipList.DiscoverCategories.Contains(ListType.TopGooglePlayGames));
            }

            if (FilteredNonGfnGamesCollection != null)
            {
                GameCategorizedListHelper.AddOrUpdateCustomList(ListType.AllGames, FilteredNonGfnGamesCollection,
                    Resources.MyLibrary, CategorizedGameList,
                    GameGroup.NoGroup, _gameFilteringChipList.DiscoverCategories.Contains(ListType.AllGames));
            }

            if (FilteredFavorites != null)
            {
                GameCategorizedListHelper.AddOrUpdateCustomList(ListType.Favorites, FilteredFavorites,
                    Resources.FavoritesLC, CategorizedGameList,
                    GameGroup.NoGroup, _gameFilteringChipList.DiscoverCategories.Contains(ListType.Favorites));
            }

            if (FeatureToggle.ShouldEnableGFN())
            {
                if (OwnedAndOnGeForceNow != null)
                {
                    GameCategorizedListHelper.AddOrUpdateCustomList(ListType.OwnedAndOnGFN,
                        OwnedAndOnGeforceNowCollection, Resources.OwnedGamesAvailableOnGeForceNOW,
                        CategorizedGameList,
                        GameGroup.NoGroup, _gameFilteringChipList.DiscoverCategories.Contains(ListType.OwnedAndOnGFN));
                }

                if (GFNFreeGamesCollection != null)
                {
                    GameCategorizedListHelper.AddOrUpdateCustomList(ListType.GFNFreeToPlay, GFNFreeGamesCollection,
                        Resources.GFNFreeToPlayHeader, CategorizedGameList, GameGroup.NoGroup,
                        _gameFilteringChipList.DiscoverCategories.Contains(ListType.GFNFreeToPlay));
                }

                if (GFNFullGameCollection != null)
                {
                    GameCategorizedListHelper.AddOrUpdateCustomList(ListType.GFNFullCatalog, GFNFullGameCollection,
                        Resources.GFNFullCatalogHeader, CategorizedGameList, GameGroup.NoGroup,
                        _gameFilteringChipList.DiscoverCategories.Contains(ListType.GFNFullCatalog));
                }
            }

            if (InstalledGames != null)
            {
                GameCategorizedListHelper.AddOrUpdateCustomList(ListType.Installed, InstalledGamesCollection,
                    Resources.InstalledFilterChip, CategorizedGameList, GameGroup.NoGroup,
                    _gameFilteringChipList.DiscoverCategories.Contains(ListType.Installed));
            }

            if (IsOmenAIFeatureEnabled)
            {
                GameCategorizedListHelper.AddOrUpdateCustomList(ListType.OmenAI, OmenAIGamesCollection,
                    Resources.OmenAIToggleText, CategorizedGameList, GameGroup.NoGroup,
                    _gameFilteringChipList.DiscoverCategories.Contains(ListType.OmenAI));
            }
            
            CustomExtensions.Sort(CategorizedGameList, x => _gameFilteringChipList.DiscoverCategories.ToList().IndexOf(x.Id), false);
            SetSort();
            ApplyFilterGamesBySearchTerm();
        }

        /// <summary>
        /// Hides the favorites header while that group is empty.
        /// </summary>
        private void UpdateFavoriteListVisibility()
        {
            var favoriteCategory =
                CategorizedGameList.FirstOrDefault(x => x.Id == ListType.Favorites);

            if (favoriteCategory != null)
            {
                favoriteCategory.HeaderVisibility = favoriteCategory.GroupList.Count > 0
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Binds every primary view to the unfiltered lists; installed games are recomputed, while
        /// OmenAI uses the last computed list.
        /// </summary>
        private void UpdatePrimaryListCollectionViewsToDefaults()
        {
            var nonGfnGames = new ObservableCollection<MyGame>(GetNonGfnGames(MyGameList));
            FilteredNonGfnGamesCollection = CollectionViewSource.GetDefaultView(nonGfnGames) as ListCollectionView;
            FilteredFavorites = CollectionViewSource.GetDefaultView(MyFavoriteList) as ListCollectionView;
            InstalledGames = GetInstalledGamesFromList(MyGameList);
            InstalledGamesCollection =
                CollectionViewSource.GetDefaultView(InstalledGames) as ListCollectionView;
            OmenAIGamesCollection = CollectionViewSource.GetDefaultView(OmenAIGames) as ListCollectionView;
            SetGfnListCollectionViewsToDefaults();
        }

        /// <summary>
        /// Returns the installed non-GFN games, but only when at least one non-GFN game is
        /// uninstalled. With everything installed the result is empty, so the Installed group and
        /// chip do not appear.
        /// </summary>
        private IEnumerable<MyGame> GetInstalledGamesFromList(ObservableCollection<MyGame> gameList)
        {
            if (!gameList.Any(x => x.GameNode.IsUninstalled && !IsGfnGame(x)))
            {
                return new ObservableCollection<MyGame>();
            }

            return new ObservableCollection<MyGame>(gameList.Where(x => !x.GameNode.IsUninstalled && !IsGfnGame(x)));
        }

        /// <summary>
        /// Requires the promotion toggle and at least one configured date range. A stored
        /// BornOnDate day count is used first: above 1025 it fails, otherwise the date is today
        /// minus that many days. Without the stored value, the date comes from DeviceModel as
        /// yyyyMMdd, and an unparsable answer fails. IsBornOnDateEligible then checks the date.
        /// </summary>
        private async Task<bool> GetXboxPromoBannerEligibilty()
        {
            if (!FeatureToggle.ShouldEnableXBoxPromotionFeature())
            {
                return false;
            }

            var bannerDates = ConfigAccess.PromoBannerEligibilityInfos;

            if (bannerDates.Length == 0)
            {
                return false;
            }

            using var xboxPromoRegKey = RegistryService.GetOrCreateRegistryKey(
                OmenRegistryPaths.SettingsSubKey,
                RegistryHive.CurrentUser,
                false);

            var eligibilityCheckResult = xboxPromoRegKey.TryGetValue<int>("BornOnDate", out var daysSinceBornOnDate);

            if (eligibilityCheckResult)
            {
                // 365 * 5 - 800 = 1025 days.
                var daysInFourAndAHalfYears = 365 * 5 - XBOX_PROMOTION_ELIGIBILITY_DAYS;

                if (daysSinceBornOnDate > daysInFourAndAHalfYears)
                {
                    return false;
                }

                // Example: a stored count of 30 gives the date 30 days before today.
                var bornOnDateFromRegistry = DateTime.Today - new TimeSpan(daysSinceBornOnDate, 0, 0, 0);
                return IsBornOnDateEligible(bornOnDateFromRegistry, bannerDates);
            }

            var bornOnDateFromApi = await DeviceModel.GetBornOnDateAsync();

            if (DateTime.TryParseExact(
                bornOnDateFromApi,
                "yyyyMMdd",
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out var bornOnDate
            ))
            {
                this.LogInfo($"Born on date: {bornOnDate}");

                return IsBornOnDateEligible(bornOnDate, bannerDates);
            }

            this.LogWarn("The born on date could not be retrieved.");

            return false;
        }

        /// <summary>
        /// Finds the first configured range that contains today; with none, the date is not
        /// eligible. A DaysSinceBod of 0 or less lets any date pass; otherwise the date must be
        /// fewer than DaysSinceBod days ago. Example: DaysSinceBod 90 and a date 30 days ago gives
        /// 30 &lt; 90, so it is eligible.
        /// </summary>
        private bool IsBornOnDateEligible(DateTime bornOnDate, PromoBannerEligibilityInfo[] dates)
        {
            var today = DateTime.Today;

            var dateRange = Array.Find(dates, e =>
                today >= e.StartDate && today <= e.EndDate);

            if (dateRange == null)
            {
                return false;
            }

            if (dateRange.DaysSinceBod <= 0)
            {
                // Always treat as eligible if the eligibility days in
                // the config are less than or equal to 0.
                return true;
            }

            return (today - bornOnDate).Days < dateRange.DaysSinceBod;
        }
    }
}
