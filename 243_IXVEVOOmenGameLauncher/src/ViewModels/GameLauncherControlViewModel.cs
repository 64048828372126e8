/*
 * Drives the game library screen. It loads the local and cloud game lists through the background
 * adapter, splits them into categorized expandable groups, and applies search, filter, grouping,
 * sort and paging before the view binds to each group's displayed items. LoadedExecute subscribes
 * to aggregator events, background messages and static view-model events, and UnloadedExecute
 * removes most of them again, so the two must stay paired. Most list changes go through
 * SetFilteredLists, then UpdateCatorigizedList, then ApplySort and SetDisplayingItems, and finally
 * ApplyFilter. A see-all mode focuses one group and pages it, and game launches may first show a
 * boost notification that launches the game after a delay.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.GameLauncher.Enums;
using IXVEVO.Omen.GameLauncher.Events;
using IXVEVO.Omen.GameLauncher.Models;
using IXVEVO.Omen.GameLauncher.Properties;
using IXVEVO.Omen.GamesCommonLib.Events;
using IXVEVO.Omen.GamesCommonLib.GameLauncher.Interfaces;
using IXVEVO.Omen.RewardsCommonLib.BgAdapter;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.IO;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.GamesCommonLib.Pipe;
using App = IXVEVO.Omen.GamesCommonLib.GameList.App;

namespace IXVEVO.Omen.GameLauncher.ViewModels
{
    /// <summary>
    /// The View Model for the game launcher control.
    /// </summary>
    public class GameLauncherControlViewModel : BindableProperty, INavigationAware
    {
        /// <summary>
        /// Caps how many items each group shows on the main screen when the GFN feature is on.
        /// SetDisplayingItems takes the smaller of this and the group's count, so a group of 3
        /// shows 3 and a group of 20 shows 8.
        /// </summary>
        private const int NUMBER_OF_GAMES_PER_CATEGORY = 8;
        /// <summary>
        /// Caps the cloud search dropdown. ApplyFilter takes the GFN titles in title order, keeps
        /// those whose lower-case name contains the search text, and then keeps at most this many.
        /// </summary>
        private const int NUMBER_OF_CLOUD_SEARCH_DROPDOWN_RESULTS = 8;
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IOCCCommonStore _store;
        private readonly IGamesBGAdapter _gamesBGInterface;
        private readonly IGameLauncherStore _launcherStore;
        /// <summary>
        /// A freshly built group that is assigned to _currentSeeAllExpandableListGroup when see-all
        /// mode is left, so code reading that field's Id never meets null.
        /// </summary>
        private readonly ExpandableListGroup _emptyListGroup = new ExpandableListGroup();
        /// <summary>
        /// Holds the group shown in see-all mode, or the empty group otherwise. UpdateFilteredList,
        /// SetFilteredLists and SetGameAndFavoriteLists read its Id to choose between the full and
        /// the free-to-play GFN lists.
        /// </summary>
        private ExpandableListGroup _currentSeeAllExpandableListGroup = new ExpandableListGroup();
        /// <summary>
        /// Holds the headers of the groups hidden while a see-all view is open. SetDisplayingItems
        /// keeps any group listed here collapsed, and OnToggleSearchMode skips these groups when it
        /// looks for the visible one.
        /// </summary>
        private readonly SynchronizedCollection<string> _collapsedHeaderList = new SynchronizedCollection<string>();
        private readonly IGameCategorizedList _gameCategorizedList;
        private readonly IGameFilteredList _gameFilteredList;
        private readonly IFeatureToggle _featureToggle;
        private readonly IOmenCommandCenterRegistry _omenCommandCenterRegistry;
        private readonly IBoostNotificationDisplayHandler _boostNotificationDisplayHandler;
        /// <summary>
        /// Holds the game waiting for delete confirmation. DeleteExecute sets it, and
        /// ConfirmedDeleteExecute or CancelExecute clears it.
        /// </summary>
        private MyGame _gameToDelete;
        /// <summary>
        /// Holds the selected sort key and sorts the categorized groups. The constructor creates
        /// it, and LoadedExecute builds it again from the store and the feature toggle.
        /// </summary>
        private SortAlgo _sortAlgorithm;
        private GamesFilteringViewModel _gamesFilteringViewModel;
        private GamesGroupingViewModel _gamesGroupingViewModel;
        private bool _isBoostAllEnabled;
        /// <summary>
        /// Set after the missing-data report has been sent, so SendMissingDataAnalytics reports
        /// only once for each instance.
        /// </summary>
        private bool _hasSentMissingDataAnalytics;
        /// <summary>
        /// Becomes true on the first rewards report. Until then, choosing the rewards sort only
        /// records the key and skips ApplySort.
        /// </summary>
        private bool _rewardsListSet;
        /// <summary>
        /// True only while SearchText is applied in local search mode. While it is set,
        /// SetDisplayingItems leaves the displayed items of GFN groups as they are.
        /// </summary>
        private bool _shouldBlockCloudGameDisplay = false;
        /// <summary>
        /// Stores the local sort when a GFN see-all view switches the sort to A-to-Z, so
        /// BackCommandExecute can restore it.
        /// </summary>
        private SortKey _selectedSortForLocalGames = SortAlgo.RECENT;
        /// <summary>
        /// Counts ImageDownloadedEvent notifications until the last expected image arrives. At that
        /// point SendArtworkDownloadTimeAnalytics sends the average download time.
        /// </summary>
        private int _downloadedImageCount;
        /// <summary>
        /// Holds the last grouping applied. It is used to rebuild the categories after an add or a
        /// delete, and it is written to the registry on application exit.
        /// </summary>
        private GameGroup _lastGameGroup;
        /// <summary>
        /// HandleNavigationParameters clears this after a return from the game info page, so the
        /// load analytics are sent on other loads only.
        /// </summary>
        private bool _sendGA = true;
        /// <summary>
        /// Starts from a check of the current screen and is updated by shell appearance changes.
        /// SetScreen chooses the tile or the dashboard layout from it.
        /// </summary>
        private bool _isRegularScreen = true;

        private const string TOS_URL = "https://www.versussystems.com/terms-of-service";
        private const string TOS_URL_CHINA = "https://www.versussystems.com/terms-of-service-zh";
        private const string GFN_VALUE_PROP_DIALOG_VALUE = "HasSeenGFNValuePropDialog";
        private const string IS_SEE_ALL_BUTTON_VISIBLE = "IsSeeAllButtonVisible";
        private const string APP_PLATFORM_NONE = "none";
        /// <summary>
        /// The zoom slider step and bounds. IncreaseZoomExecute and DecreaseZoomExecute keep
        /// SliderValue within 40 to 106.
        /// </summary>
        private const int SLIDER_JUMP_VALUE = 10;
        private const int MIN_ZOOM_LEVEL = 40;
        private const int MAX_ZOOM_LEVEL = 106;
        /// <summary>
        /// Page size in see-all mode. A group of 50 games is paged through BottomPagination as 24,
        /// 24 and 2.
        /// </summary>
        private const int PAGINATION_ITEM_PER_PAGE = 24;
        /// <summary>
        /// SendMissingDataAnalytics stops collecting once this many games with missing data have
        /// been gathered.
        /// </summary>
        private const int MAX_MISSING_DATA_FOR_GA = 50;
        /// <summary>
        /// Label that CheckForEmptyData reports for a game that has no cover image.
        /// </summary>
        internal const string GA_COVER_IMAGE_LABEL = "artwork";

        public IPaginationControl BottomPagination { get; set; }
        /// <summary>
        /// LoadedExecute resets this flag and HasNavigatedToGameInfoControl on every load.
        /// NavigationContainsGameInfoControl and ShouldRefreshMyGames come from the navigation
        /// parameters and decide whether the lists are reloaded.
        /// </summary>
        internal bool HasNavigatedToOptimizerModule { get; private set; }
        internal bool HasNavigatedToGameInfoControl { get; private set; }
        internal bool NavigationContainsGameInfoControl { get; set; }
        internal bool ShouldRefreshMyGames { get; set; }
        /// <summary>
        /// Records whether the last load rebuilt the game lists.
        /// </summary>
        internal bool RefreshedMyGamesOnLoaded { get; private set; }

        public bool IsBoostAllEnabled
        {
            get { return _isBoostAllEnabled; }
            set { SetProperty(ref _isBoostAllEnabled, value); }
        }
        
        public ObservableCollection<SortKey> SortKeys => SortAlgo.SortKeys;
        
        private SortKey _selectedSort;
        public SortKey SelectedSort
        {
            get => _selectedSort;
            // Writes the key to the store and to the sort algorithm before sorting. The rewards
            // sort waits until a rewards report has arrived, and ReceiveBgMessage applies it at
            // that point.
            set
            {
                SetProperty(ref _selectedSort, value);
                _store.MyGamesSort = value.Key;
                _sortAlgorithm.SetSelectedSortKey(_selectedSort, SortKeyTypes.Default);
                if (_selectedSort.Key.Equals("SORTREWARDS") && !_rewardsListSet)
                {
                    return;
                }
                ApplySort();
            }
        }
        
        public ObservableCollection<ExpandableListGroup> CategorizedGameList { get; set; }

        public ExpandableListGroup SelectedGameList { get; set; }

        private bool _isSortOrderReversed;
        /// <summary>
        /// Only stores the flag and saves it. SortOrderExecute is the path that also sorts again.
        /// </summary>
        public bool IsSortOrderReversed
        {
            get => _isSortOrderReversed;
            set
            {
                SetProperty(ref _isSortOrderReversed, value);
                _store.IsGamesSortOrderReversed = value;
            }
        }

        /// <summary>
        /// Returns the China terms page when the feature toggle reports the country code CN, and
        /// the default terms page otherwise.
        /// </summary>
        public string DisclaimerLink
        {
            get
            {
                var tosUrl = TOS_URL;
                if (_featureToggle.GetCountryCodeAsync().Result.Equals("CN"))
                {
                    tosUrl = TOS_URL_CHINA;
                }
                return tosUrl;
            }
        }

        private string _searchText = string.Empty;
        public string SearchText
        {
            // Lower-cased so it matches each game's LowerCaseName in NameFilter and in the cloud
            // dropdown.
            get => _searchText.ToLower();
            // Each change sends first-keystroke analytics and then filters as the user types. The
            // block flag is raised only for the ApplyFilter call, so GFN groups keep their current
            // items during a local search.
            set
            {
                SetProperty(ref _searchText, value);
                SendSearchAnalytics();
                _shouldBlockCloudGameDisplay = IsInLocalSearchMode;
                ApplyFilter(true);
                _shouldBlockCloudGameDisplay = false;
            }
        }

        private string _searchPrompt = Resources.LocalSearchPrompt;
        
        public string SearchPrompt
        {
            get => _searchPrompt;
            private set => SetProperty(ref _searchPrompt, value);
        }

        /// <summary>
        /// Set by GameBoosterValueChangedExecute after a booster change has been sent to the
        /// background adapter.
        /// </summary>
        internal bool GamesBGInterfaceUpdated { get; private set; }

        private Visibility _boostAllVisiblility;
        public Visibility BoostAllVisibility
        {
            get { return _boostAllVisiblility; }
            set { SetProperty(ref _boostAllVisiblility, value); }
        }

        private Visibility _boostNotificationDialogVisibility = Visibility.Collapsed;
        public Visibility BoostNotificationDialogVisibility
        {
            get => _boostNotificationDialogVisibility;
            set => SetProperty(ref _boostNotificationDialogVisibility, value);
        }

        private Visibility _searchToggleButtonVisibility = Visibility.Collapsed;
        public Visibility SearchToggleButtonVisibility
        {
            get => _searchToggleButtonVisibility;
            private set => SetProperty(ref _searchToggleButtonVisibility, value);
        }

        private GameSearchMode _selectedSearchMode;
        /// <summary>
        /// Local mode filters the non-GFN groups. Cloud mode is chosen when a GFN see-all view
        /// opens, and in it typing fills the dropdown first.
        /// </summary>
        internal GameSearchMode SelectedSearchMode
        {
            get => _selectedSearchMode;
            set => SetProperty(ref _selectedSearchMode, value);
        }

        private Visibility _seeAllButtonVisibility = Visibility.Collapsed;
        public Visibility SeeAllButtonVisibility
        {
            get => _seeAllButtonVisibility;
            set
            {
                SetProperty(ref _seeAllButtonVisibility, value);
            }
        }
        /// <summary>
        /// Static, so all instances share it. LoadedExecute copies it into SeeAllButtonVisibility
        /// when GFN is enabled, and this keeps the see-all state across instances.
        /// </summary>
        private static Visibility _staticSeeAllButtonVisibility = Visibility.Visible;

        private Visibility _backButtonVisibility = Visibility.Collapsed;
        public Visibility BackButtonVisibility
        {
            get => _backButtonVisibility;
            private set => SetProperty(ref _backButtonVisibility, value);
        }

        private Visibility _cloudSearchDropdownVisibility = Visibility.Collapsed;
        public Visibility CloudSearchDropdownVisibility
        {
            get => _cloudSearchDropdownVisibility;
            private set => SetProperty(ref _cloudSearchDropdownVisibility, value);
        }

        private bool _shouldScrollToTop;
        public bool ShouldScrollToTop
        {
            get => _shouldScrollToTop;
            set => SetProperty(ref _shouldScrollToTop, value);
        }

        private bool _gFNValuePropSeen;
        internal bool GFNValuePropSeen
        {
            // Reads the settings value again on every get, with false as the default. The setter
            // writes it back, so ShowGFNValuePropDialog shows the dialog automatically only until
            // it has been seen once.
            get
            {
                _omenCommandCenterRegistry.TryGetValueFromSettings(GFN_VALUE_PROP_DIALOG_VALUE, out _gFNValuePropSeen, false);
                return _gFNValuePropSeen;
            }
            set
            {
                _gFNValuePropSeen = value;
                _omenCommandCenterRegistry.TrySetValueToSettings(GFN_VALUE_PROP_DIALOG_VALUE, _gFNValuePropSeen);
            }
        }
        /// <summary>
        /// Static, so once the disclaimer is closed it stays hidden for the rest of the process,
        /// even when a new view model is created.
        /// </summary>
        private static bool _hasClosedDisclaimer = false;
        /// <summary>
        /// Shared lock that FavoriteExecute holds while it changes the favorite list and updates
        /// the display.
        /// </summary>
        protected static object _lock = new object();

        private readonly IDialogService _dialogService;

        /// <summary>
        /// When true, the main list leaves out GFN games and the name filter is not applied to GFN
        /// groups. SeeAllCommandExecute clears it for GFN groups.
        /// </summary>
        private bool _isInLocalSearchMode = true;
        public bool IsInLocalSearchMode
        {
            get => _isInLocalSearchMode;
            set => SetProperty(ref _isInLocalSearchMode, value);
        }

        #region Commands

        public DelegateCommand<bool?> SortOrderCommand { get; set; }
        public DelegateCommand DecreaseZoomCommand { get; set; }
        public DelegateCommand IncreaseZoomCommand { get; set; }
        public DelegateCommand ConfigureBoosterCommand { get; set; }
        public DelegateCommand BoostAllCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand RefreshCommand { get; set; }
        public DelegateCommand OpenGroupMenuCommand { get; set; }
        public DelegateCommand OpenFilterMenuCommand { get; set; }
        public DelegateCommand AddCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand DeleteCommand { get; set; }
        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }
        public DelegateCommand<MyGame> MoreInfoNavCommand { get; set; }
        public DelegateCommand<ExpandableListGroup> SeeAllCommand { get; }
        public DelegateCommand<ExpandableListGroup> BackCommand { get; }
        public DelegateCommand ToggleSearchModeCommand { get; }
        public DelegateCommand CloudSearchCommand { get; }
        public DelegateCommand<bool?> GFNRecallCommand { get; }

        #endregion

        /// <summary>
        /// Created for each boost notification in DisplayBoostNotification.
        /// OnBoostNotificationClose cancels and disposes it.
        /// </summary>
        private CancellationTokenSource _boostNotificationCancellationTokenSource;

        /// <summary>
        /// Pipe server that receives boost-all toggles, passed to ToastNotificationBoostAll. It is
        /// created and started on the first load only.
        /// </summary>
        private SecurePipeServer _pipeServer;

        /// <summary>
        /// Constructor for new GameLauncherControlViewModel.
        /// </summary>
        /// <param name="regionManager">IRegionManager.</param>
        /// <param name="gamesBGInterface">GamesBGInterface.</param>
        /// <param name="launcherStore">IGameLauncherStore.</param>
        /// <param name="store">IOCCCommonStore.</param>
        /// <param name="gameCategorizedList">GameCategorizedList.</param>
        /// <param name="gameFilteredList">GameFilteredList.</param>
        /// <param name="dialogService">DialogService.</param>
        /// <param name="pagingControl">The Paging Control view model.</param>
        /// <param name="setupEvents">OPTIONAL, TEST USE ONLY. If set to false, won't init events.</param>
        public GameLauncherControlViewModel(IRegionManager regionManager, IGamesBGAdapter gamesBGInterface,
            IGameLauncherStore launcherStore, IOCCCommonStore store, IGameCategorizedList gameCategorizedList, IGameFilteredList gameFilteredList, IDialogService dialogService, IPaginationControl pagingControl, bool setupEvents = true)
            : this(regionManager, gamesBGInterface, launcherStore, store, gameCategorizedList, gameFilteredList, FeatureToggle.Instance, new OmenCommandCenterRegistry(), new BoostNotificationDisplayHandler(), dialogService, pagingControl, setupEvents)
        {
        }
        
        /// <summary>
        /// Takes every dependency. The public constructor uses it with default implementations.
        /// Every service except the dialog service and the paging control is checked for null. With
        /// setupEvents false, _eventAggregator stays null, so methods that publish or subscribe
        /// through it need setupEvents true.
        /// </summary>
        internal GameLauncherControlViewModel(IRegionManager regionManager, IGamesBGAdapter gamesBGInterface,
            IGameLauncherStore launcherStore, IOCCCommonStore store, IGameCategorizedList gameCategorizedList, IGameFilteredList gameFilteredList,
            IFeatureToggle featureToggle, IOmenCommandCenterRegistry omenCommandCenterRegistry, 
            IBoostNotificationDisplayHandler boostNotificationDisplayHandler, IDialogService dialogService, IPaginationControl pagingControl, bool setupEvents = true)
        {

            _regionManager = regionManager ?? throw new ArgumentNullException(nameof(regionManager));
            _store = store ?? throw new ArgumentNullException(nameof(store));
            _gamesBGInterface = gamesBGInterface ?? throw new ArgumentNullException(nameof(gamesBGInterface));
            _launcherStore = launcherStore ?? throw new ArgumentNullException(nameof(launcherStore));
            _gameCategorizedList = gameCategorizedList ?? throw new ArgumentNullException(nameof(gameCategorizedList));
            _gameFilteredList = gameFilteredList ?? throw new ArgumentNullException(nameof(gameFilteredList));
            _featureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));
            _omenCommandCenterRegistry =
                omenCommandCenterRegistry ?? throw new ArgumentNullException(nameof(omenCommandCenterRegistry));
            _boostNotificationDisplayHandler = boostNotificationDisplayHandler ?? throw new ArgumentNullException(nameof(boostNotificationDisplayHandler));

            if (setupEvents)
            {
                // The aggregator comes from the shared mediator. The exit hook saves the zoom, the
                // grouping and the filters.
                _eventAggregator = Core.Common.Events.Mediator.EventAggregator;
                ShellAppearanceChangedEvent.Instance.Subscribe(OnLocationIsDRX2ndDisplay);
                Application.Current.Exit += Current_Exit;
            }

            CategorizedGameList = new ObservableCollection<ExpandableListGroup>();
            MyGameList = new ObservableCollection<MyGame>();
            SortOrderCommand = new DelegateCommand<bool?>(SortOrderExecute);
            DecreaseZoomCommand = new DelegateCommand(DecreaseZoomExecute);
            IncreaseZoomCommand = new DelegateCommand(IncreaseZoomExecute);
            ConfigureBoosterCommand = new DelegateCommand(ConfigureBoosterExecute);
            BoostAllCommand = new DelegateCommand(BoostAllExecute);
            
            CloseCommand = new DelegateCommand(CloseExecute);
            AddCommand = new DelegateCommand(AddExecute);
            RefreshCommand = new DelegateCommand(RefreshLocalGameListExecute);
            CancelCommand = new DelegateCommand(CancelExecute);
            DeleteCommand = new DelegateCommand(ConfirmedDeleteExecute);
            LoadedCommand = new DelegateCommand(OnLoadedCommand);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            MoreInfoNavCommand = new DelegateCommand<MyGame>(MoreInfoNavCommandExecute);
            SeeAllCommand = new DelegateCommand<ExpandableListGroup>(SeeAllCommandExecute);
            ToggleSearchModeCommand = new DelegateCommand(OnToggleSearchMode);
            CloudSearchCommand = new DelegateCommand(CloudSearchCommandExecute);
            OpenGroupMenuCommand = new DelegateCommand(OpenGroupMenuExecute);
            OpenFilterMenuCommand = new DelegateCommand(OpenFilterMenuExecute);
            GFNRecallCommand = new DelegateCommand<bool?>(ShowGFNValuePropDialog);
            // A first sort algorithm, so SelectedSort can be set before the first load.
            // LoadedExecute replaces it.
            _sortAlgorithm = new SortAlgo(store, _featureToggle);
            ClearFiltersCommand = new DelegateCommand(ClearFiltersExecute);
            ClearGroupsCommand = new DelegateCommand(ClearGroupsExecute);
            BackCommand = new DelegateCommand<ExpandableListGroup>(BackCommandExecute);
            _gamesGroupingViewModel = new GamesGroupingViewModel(_gameCategorizedList);
            _gamesFilteringViewModel = new GamesFilteringViewModel(_gameFilteredList);
            // True unless the app is showing on the secondary screen. The shell appearance event
            // updates it later.
            _isRegularScreen = !Core.Common.Utilities.Utility.IsOnDraxScreen();
            _dialogService = dialogService;
            BottomPagination = pagingControl;
        }

        private void ScrollToTop()
        {
            // Setting true and then false raises two change notifications, so a bound view scrolls
            // on every call even though the value is false both before and after.
            ShouldScrollToTop = true;
            ShouldScrollToTop = false;
        }

        /// <summary>
        /// Leaves see-all mode. It closes the filter menu, resets the current group to the empty
        /// sentinel, and restores local search and, for GFN groups, the saved local sort. Other
        /// groups show their headers again and leave the collapsed list, and the focused group is
        /// unlocked.
        /// </summary>
        private void BackCommandExecute(ExpandableListGroup expandableListGroup)
        {
            // Called directly only to close the filter menu.
            FilteringCompleted(null, null);
            _currentSeeAllExpandableListGroup = _emptyListGroup;
            ScrollToTop();
            SelectedGameList = null;

            if (IsListGroupOfTypeGFN(expandableListGroup))
            {
                // Restores the sort saved on entry. The SelectedSort setter sorts at once.
                SelectedSort = _selectedSortForLocalGames;
            }

            BackButtonVisibility = Visibility.Collapsed;
            SeeAllButtonVisibility = _staticSeeAllButtonVisibility = Visibility.Visible;
            SelectedSearchMode = GameSearchMode.Local;
            IsInLocalSearchMode = true;
            SearchPrompt = Resources.LocalSearchPrompt;
            foreach (var expandableListGroupInCategory in CategorizedGameList)
            {
                if (expandableListGroupInCategory != expandableListGroup)
                {
                    if (expandableListGroupInCategory.Id == ListType.MyFavoriteGame)
                    {
                        // The favorites header appears only when that group has items, while every
                        // other header is shown.
                        UpdateFavoriteListVisibility();
                    }
                    else
                    {
                        expandableListGroupInCategory.HeaderVisibility = Visibility.Visible;
                    }

                    _collapsedHeaderList.Remove(expandableListGroupInCategory.ListHeader);
                }
                else
                {
                    expandableListGroupInCategory.LockToggle = false;
                }

                expandableListGroupInCategory.ArrowVisibility = Visibility.Visible;
            }

            // By now IsInLocalSearchMode is true again, so SetGameAndFavoriteLists gives the
            // filter the local non-GFN games before DisplayFilteredGames rebuilds everything.
            if (IsListGroupOfTypeGFN(expandableListGroup))
            {
                SetGameAndFavoriteLists();
            }

            DisplayFilteredGames();
        }

        /// <summary>
        /// Enters see-all mode for one group. GFN groups also switch to cloud search, sort A-to-Z
        /// and reload their list in title order. Every other group is hidden, and the chosen group
        /// is paged.
        /// </summary>
        private void SeeAllCommandExecute(ExpandableListGroup expandableListGroup)
        {
            FilteringCompleted(null, null);
            _currentSeeAllExpandableListGroup = expandableListGroup;
            ScrollToTop();
            // The static copy is written as well, so a later load restores the hidden see-all
            // button.
            SeeAllButtonVisibility = _staticSeeAllButtonVisibility = Visibility.Collapsed;
            BackButtonVisibility = Visibility.Visible;
            if (IsListGroupOfTypeGFN(expandableListGroup))
            {
                // The current sort is saved before A-to-Z replaces it, so Back can restore it.
                _selectedSortForLocalGames = SelectedSort;
                SelectedSort = SortAlgo.A2Z;
                SelectedSearchMode = GameSearchMode.Cloud;
                IsInLocalSearchMode = false;
                SearchPrompt = Resources.CloudSearchPrompt;
                // The search mode is now cloud, so this clears the filters and loads the GFN list
                // of the current see-all group into the filter store.
                SetGameAndFavoriteLists();
                if (expandableListGroup.Id.Equals(ListType.MyGFNFull))
                {
                    // Rebuilds the full catalog in title order and registers its view again under
                    // the same list type, so the group shows the new collection.
                    GfnFull = new ObservableCollection<MyGame>(GfnFull.OrderBy(x => x.GameTitle));
                    GFNFullGameCollection = CollectionViewSource.GetDefaultView(GfnFull) as ListCollectionView;
                    _gameCategorizedList.AddOrUpdateCustomList(ListType.MyGFNFull, GFNFullGameCollection,
                        Resources.GFNFullCatalogHeader, CategorizedGameList, GameGroup.None);
                }
                else
                {
                    GfnFreeToPlay = new ObservableCollection<MyGame>(GfnFreeToPlay.OrderBy(x => x.GameTitle));
                    GFNFreeGamesCollection = CollectionViewSource.GetDefaultView(GfnFreeToPlay) as ListCollectionView;
                    _gameCategorizedList.AddOrUpdateCustomList(ListType.MyGFNGame, GFNFreeGamesCollection,
                        Resources.GFNFreeToPlayHeader, CategorizedGameList, GameGroup.None);
                }
                
                // Sorts with SelectedGameList still null, so the GFN lists are still skipped here.
                // The paging below shows the focused group.
                ApplySort();
            }
            
            // Hides every other group and records its header, so later SetDisplayingItems calls
            // keep it collapsed. The chosen group is locked open, loses its arrow and becomes
            // SelectedGameList.
            _collapsedHeaderList.Clear();
            foreach (var expandableListGroupInCategory in CategorizedGameList)
            {
                if (expandableListGroupInCategory != expandableListGroup)
                {
                    expandableListGroupInCategory.HeaderVisibility = Visibility.Collapsed;
                    _collapsedHeaderList.Add(expandableListGroupInCategory.ListHeader);
                }
                else
                {
                    expandableListGroupInCategory.LockToggle = true;
                    expandableListGroupInCategory.IsExpanded = true;
                    expandableListGroupInCategory.ArrowVisibility = Visibility.Collapsed;
                    expandableListGroupInCategory.HeaderVisibility = Visibility.Visible;
                    SelectedGameList = expandableListGroupInCategory;
                    // Passing false starts paging at page 1.
                    RefreshPagination(false);
                }
            }
            GameLauncherAnalytics.TrackSeeAllEvent(expandableListGroup?.ListHeader);
        }

        private bool IsListGroupOfTypeGFN(ExpandableListGroup expandableListGroup)
        {
            // True for either GFN list type. The argument must not be null.
            return expandableListGroup.Id.Equals(ListType.MyGFNFull) || expandableListGroup.Id.Equals(ListType.MyGFNGame);
        }

        private void CloudSearchCommandExecute()
        {
            // Confirming a cloud search applies the name filter to the groups and closes the
            // dropdown.
            FilterGames();
            CloudSearchDropdownVisibility = Visibility.Collapsed;
        }

        private void SetIsBoostAllEnabled()
        {
            // The boost-all switch is shown, and its saved state read, only when the feature is
            // enabled. Otherwise the switch is hidden and set off.
            var isBoostAllOn = false;
            if (_featureToggle.ShouldEnableBoostAll())
            {
                _omenCommandCenterRegistry.TryGetValueFromSettings(GameLauncherStatics.BoostAll, out isBoostAllOn, false);
                BoostAllVisibility = Visibility.Visible;
            }
            else
            {
                BoostAllVisibility = Visibility.Collapsed;
            }

            IsBoostAllEnabled = isBoostAllOn;
        }
        #region BoostAll
        private void BoostAllExecute()
        {
            //Setting a value in settings file/registry key
            _omenCommandCenterRegistry.TrySetValueToSettings(GameLauncherStatics.BoostAll, IsBoostAllEnabled);
            PublishBoostAllEventAndSendAnalytics();
        }

        private void PublishBoostAllEventAndSendAnalytics()
        {
            // Tells other listeners about the new boost-all state and records the toggle in
            // analytics.
            _eventAggregator.GetEvent<BoostAllEvent>().Publish(IsBoostAllEnabled);
            //GA 
            GameLauncherAnalytics.BoostAllToggle(IsBoostAllEnabled);
        }

        #endregion

        #region Configure_Boost

        internal void ConfigureBoosterExecute()
        {

            //GA 
            GameLauncherAnalytics.TrackConfigureBoosterEvent(GameLauncherStatics.LIBRARY_SCREEN);

            // This application-wide property asks the booster page to open directly before the
            // navigation request is published.
            Application.Current.Properties["directlyGotoBoosterPage"] = true;
            FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs("GameBoosterControl", string.Empty)); 
            HasNavigatedToOptimizerModule = true;
        }

        #endregion
        
        #region Loaded_Unloaded

        private async void OnLoadedCommand()
        {
            // Command entry point. LoadedExecute holds the work that can be awaited.
            await LoadedExecute();
        }

        /// <summary>
        /// Runs on every load of the view. It subscribes to events, rebuilds the sort, zoom and
        /// visibility state from the stores, and reloads the game lists unless navigation returned
        /// from game info without asking for a refresh.
        /// </summary>
        internal async Task LoadedExecute()
        {
            OMENEventSource.Log.Info("GameLauncher Loaded");

            //Sending only when reloaded 
            if (_sendGA)
            {
                GameLauncherAnalytics.MyGamesLoaded().ConfigureAwait(false);

                GameLauncherAnalytics.MyGamesClickLauncherTab().ConfigureAwait(false);
            }

            // Background messages such as list updates, rewards reports and play-time updates
            // arrive in ReceiveBgMessage while the view is loaded.
            _gamesBGInterface.RegisterForEvents(ReceiveBgMessage);
            _gamesBGInterface.RefreshRewardsData();

            _eventAggregator.GetEvent<MyGameFavoriteEvent>().Subscribe(FavoriteExecute);
            _eventAggregator.GetEvent<MyGameDeleteEvent>().Subscribe(DeleteExecute);
            _eventAggregator.GetEvent<MyGameLaunchEvent>().Subscribe(LaunchGameHandler);
            _eventAggregator.GetEvent<ImageDownloadedEvent>().Subscribe(SendArtworkDownloadTimeAnalytics);
            _eventAggregator.GetEvent<GameBoosterValueChangedEvent>().Subscribe(GameBoosterValueChangedExecute);

            // UnloadedExecute removes this subscription and the five above it.
            _eventAggregator.GetEvent<MyGameBoostEvent>().Subscribe(MyGameBoostEventExecute);
            // The pipe server is built and started on the first load only, and nothing shown here
            // stops it.
            if (_pipeServer == null)
            {
                _pipeServer = new SecurePipeServer("IXVEVO.Omen.Background.NotificationBoostAllUpdate", ToastNotificationBoostAll, false);
                _pipeServer.StartServer();
            }

            await _featureToggle.IsRewardsInValidCountry();

            AddAppsViewModel.AddAppsCompleted += AddAppsCompleted;
            AddAppsViewModel.AddExeCompleted += AddExeCompleted;
            GamesGroupingViewModel.GroupingCompleted += GroupingCompleted;
            GamesGroupingViewModel.UpdateCatorigizedList += UpdateCatorigizedList;
            GamesFilteringViewModel.FilteringCompleted += FilteringCompleted;
            GamesFilteringViewModel.UpdateFilteredList += UpdateFilteredList;
            // Each handler is removed before it is added, so it stays attached only once, because
            // UnloadedExecute does not remove these handlers.
            BoostNotificationViewModel.BoostNotificationClose -= OnBoostNotificationClose;
            BoostNotificationViewModel.BoostAllSelection -= BoostNotificationBoostAllSelection;
            BoostNotificationViewModel.BoostAllSelection += BoostNotificationBoostAllSelection;
            BoostNotificationViewModel.BoostNotificationClose += OnBoostNotificationClose;

            FeatureSeenEvent.Instance.Publish("GameLauncherControl");

            SetScreen();
#pragma warning disable IDE0045 // Convert to conditional expression
            if (_featureToggle.ShouldEnableRewards360())
            {
                // The disclaimer appears only when onboarding is not complete and the user has not
                // closed it during this process.
                DisclaimerVisibility = _store.RewardsOnboardingCompleted || _hasClosedDisclaimer ? Visibility.Collapsed : Visibility.Visible;
                Rewards360Visibility = Visibility.Visible;
            }
            else
            {
                Rewards360Visibility = Visibility.Collapsed;
            }
#pragma warning restore IDE0045 // Convert to conditional expression
            
            SetIsBoostAllEnabled();
            IsSortOrderReversed = _store.IsGamesSortOrderReversed;
            // Rebuilt so it reads the current store values. SelectedSort then takes the key it
            // settles on, and the setter sorts.
            _sortAlgorithm = new SortAlgo(_store, _featureToggle);
            LoadZoomLevel();
            SelectedSort = _sortAlgorithm.SetSelectedSortKey(SelectedSort, SortKeyTypes.Default);

            // The lists are reloaded unless navigation came back from game info without a refresh
            // request. If game metadata exists, the lists are read from the database. Otherwise a
            // local refresh is requested.
            if (!NavigationContainsGameInfoControl || ShouldRefreshMyGames)
            {
                if (_gamesBGInterface.HasGameMetadata())
                {
                    RefreshGameListsFromDB();
                    DisplayFilteredGames();
                    // Restores the filter and grouping badges after the lists are rebuilt.
                    SetFilterAndGroupImage(FilterCount, _lastGameGroup);
                }
                else
                {
                    RefreshLocalGameListExecute();
                }

                RefreshedMyGamesOnLoaded = true;
            }
            else
            {
                RefreshedMyGamesOnLoaded = false;
            }

            HasNavigatedToGameInfoControl = false;
            HasNavigatedToOptimizerModule = false;
            BoostNotificationDialogVisibility = Visibility.Collapsed;
            
            if (_featureToggle.ShouldEnableGFN())
            {
                // The search toggle and the see-all state apply only when GFN is enabled.
                SearchToggleButtonVisibility = Visibility.Visible;
                SeeAllButtonVisibility = _staticSeeAllButtonVisibility;
                if (!GFNValuePropSeen)
                {
                    // Opens the value-proposition dialog as a popup until it has been seen once.
                    ShowGFNValuePropDialog(true);
                }
                if (SelectedGameList != null)
                {
                    // If a see-all view was open, its current page is drawn again.
                    SeeAllPageChangedEventHandler(this, EventArgs.Empty);
                }
            }
            SetAllGamesVisibility();
        }
        #endregion
        
        #region Pagination

        private void RefreshPagination(bool stayOnExistingPage)
        {
            // false starts at page 1, and true keeps the current page, for example after a sort.
            var pageIndex = stayOnExistingPage ? BottomPagination.CurrentPage : 1;
            BottomPagination.PageChangedEventHandler -= SeeAllPageChangedEventHandler; // Ensure the library only gets the event once
            BottomPagination.PageChangedEventHandler += SeeAllPageChangedEventHandler;
            // Pages the focused group's full view at 24 items per page. The page change handler
            // then copies the current range into GroupListToDisplay.
            BottomPagination.SetPagination(SelectedGameList.GroupList.Count, PAGINATION_ITEM_PER_PAGE, pageIndex);
        }

        private void SeeAllPageChangedEventHandler(object sender, EventArgs e)
        {
            this.LogInfo(nameof(SeeAllPageChangedEventHandler), "SeeAllPageChangedEventHandler");
            // Shows the current page's range of the focused group. LoadedExecute also calls this
            // directly to redraw.
            SetGroupListToDisplay(SelectedGameList, BottomPagination.StartingCount, BottomPagination.EndingCount);
        }

        #endregion

        #region Boost Notification

        private void BoostNotificationBoostAllSelection(object sender, EventArgs e)
        {
            // The notification's boost-all choice only turns boost-all on and then publishes it.
            IsBoostAllEnabled = true;
            // To set the switch on the UI
            PublishBoostAllEventAndSendAnalytics();
        }

        /// <summary>
        /// Pipe callback. Non-bool messages are ignored. It applies the state that was sent,
        /// publishes it, and closes a boost notification if one is open.
        /// </summary>
        internal void ToastNotificationBoostAll(object msg)
        {
            if (msg is bool)
            {
                bool sb = (bool)msg;
                OMENEventSource.Log.Info("ToastNotificationBoostAll : started");
                var switchBoostAll = sb;
                IsBoostAllEnabled = switchBoostAll;
                // To set the switch on the UI
                PublishBoostAllEventAndSendAnalytics();
                if (BoostNotificationDialogVisibility == Visibility.Visible)
                {
                    OnBoostNotificationClose(this, EventArgs.Empty);
                }
                OMENEventSource.Log.Info("ToastNotificationBoostAll : completed");
            }
        }
        #endregion

        private void MyGameBoostEventExecute(MyGame myGame)
        {
            // Brings both collections up to date with the boost flag that was published.
            SyncGameCollection(myGame, MyFavoriteList);
            SyncGameCollection(myGame, MyGameList);
        }

        private void SyncGameCollection(MyGame myGame, ObservableCollection<MyGame> gameCollection)
        {
            // Matches on game id and friendly name, and updates only the entries whose flag
            // differs.
            foreach (var myGameFromFavList in gameCollection.Where(x =>
                x.GameId == myGame.GameId && x.GameNode.FriendlyName == myGame.GameNode.FriendlyName && x.IsGameBoosterEnabled != myGame.IsGameBoosterEnabled))
            {
                myGameFromFavList.IsGameBoosterEnabled = myGame.IsGameBoosterEnabled;
            }
        }
        /// <summary>
        /// Returns the first group that has items, or a new empty group when no group has any.
        /// </summary>
        internal ExpandableListGroup GetFirstExpandableListGroup()
        {
            if (CategorizedGameList.Count > 0)
            {
                foreach (var category in CategorizedGameList)
                {
                    if (category.GroupCount > 0)
                    {
                        return category;
                    }
                }
            }
            return new ExpandableListGroup();
        }

        /// <summary>
        /// Returns the first item of the group's view, or a new blank game when the group is empty.
        /// </summary>
        internal MyGame GetFirstGameInExpandableListGroup(ExpandableListGroup expandableListGroup)
        {
            if (expandableListGroup.GroupList.Count > 0)
            {
                return expandableListGroup.GroupList.GetItemAt(0) as MyGame;
            }
            return new MyGame();
        }

        #region Launch_Delete_Favorite
        /// <summary>
        /// Undoes LoadedExecute's subscriptions and saves the zoom level. The pipe server and the
        /// boost notification handlers stay attached.
        /// </summary>
        internal void UnloadedExecute()
        {
            _gamesBGInterface.UnRegisterForEvents(ReceiveBgMessage);

            _eventAggregator.GetEvent<MyGameFavoriteEvent>().Unsubscribe(FavoriteExecute);
            _eventAggregator.GetEvent<MyGameDeleteEvent>().Unsubscribe(DeleteExecute);
            _eventAggregator.GetEvent<MyGameLaunchEvent>().Unsubscribe(LaunchGameHandler);
            _eventAggregator.GetEvent<ImageDownloadedEvent>().Unsubscribe(SendArtworkDownloadTimeAnalytics);
            _eventAggregator.GetEvent<GameBoosterValueChangedEvent>().Unsubscribe(GameBoosterValueChangedExecute);
            _eventAggregator.GetEvent<MyGameBoostEvent>().Unsubscribe(MyGameBoostEventExecute);

            AddAppsViewModel.AddAppsCompleted -= AddAppsCompleted;
            AddAppsViewModel.AddExeCompleted -= AddExeCompleted;
            GamesGroupingViewModel.GroupingCompleted -= GroupingCompleted;
            GamesGroupingViewModel.UpdateCatorigizedList -= UpdateCatorigizedList;
            GamesFilteringViewModel.FilteringCompleted -= FilteringCompleted;
            GamesFilteringViewModel.UpdateFilteredList -= UpdateFilteredList;
            _launcherStore.ZoomLevel = SliderValue;
        }
        #endregion
        
        #region Getters_Setters
        //Called after loading two game lists 
#pragma warning disable IDE0051 // Remove unused private members
        private void DisplayFilteredGames()
#pragma warning restore IDE0051 // Remove unused private members
        {
            // Rebuilds the GFN lists from MyGameList, in popularity order and split by
            // free-to-play. It then switches to the filtered lists when the filter store holds
            // any, rebuilds the categories with the current grouping, and applies the search
            // again.
            var myGameList = MyGameList;
            var myFavList = MyFavoriteList;

            GfnFreeToPlay = new ObservableCollection<MyGame>(MyGameList
                .Where(x => x.GameNode.Launcher == Platform.GFN && x.GameNode.IsFreeToPlay).OrderBy(x => x.GameNode.PopularGameIndex));
            GfnFull = new ObservableCollection<MyGame>(MyGameList
                .Where(x => x.GameNode.Launcher == Platform.GFN && !x.GameNode.IsFreeToPlay).OrderBy(x => x.GameNode.PopularGameIndex));

            // GfnFull ends up with the games that are not free-to-play, followed by the
            // free-to-play ones, so it holds every GFN game.
            GfnFull.AddRange(GfnFreeToPlay);

            // An empty filtered list means no filter is active, so the full lists stay in use.
            if (_gameFilteredList.FilteredGameList?.Count != 0)
            {
                myGameList = _gameFilteredList.FilteredGameList;
            }

            if (_gameFilteredList.FilteredFavoriteList?.Count != 0)
            {
                myFavList = _gameFilteredList.FilteredFavoriteList;
            }

            SetFilteredLists(myGameList, myFavList, GfnFreeToPlay, GfnFull);
            UpdateCatorigizedList(_gameCategorizedList.GetGroupInfo());
            ApplyFilter();
        }

        private void SendSearchAnalytics()
        {
            // Sends the local search event each time the text reaches a single character, which
            // marks the start of a search.
            if(SelectedSearchMode == GameSearchMode.Local && SearchText.Length == 1)
            {
                GameLauncherAnalytics.SendLocalSearchAnalytics();
            }
        }

        private void UpdateSearchView()
        {
            // Adds up the visible items of all groups. Empty search text shows all games when
            // there is at least one item, and search text with zero matches shows the no-results
            // state instead.
            var allCount = 0;
            foreach (var expandableListGroup in CategorizedGameList)
            {
                allCount += expandableListGroup.GroupList.Count;
            }

            if (string.IsNullOrEmpty(SearchText))
            {
                AllGamesVisibility = allCount < 1 ? Visibility.Collapsed : Visibility.Visible;
                NoResultsVisibility = Visibility.Collapsed;
            }
            else if (allCount < 1)
            {
                AllGamesVisibility = Visibility.Collapsed;
                NoResultsVisibility = Visibility.Visible;
            }
            else
            {
                AllGamesVisibility = Visibility.Visible;
                NoResultsVisibility = Visibility.Collapsed;
            }
        }

        private void MoreInfoNavCommandExecute(MyGame game)
        {
            // Marks the navigation, closes the tile menu, and passes the game to the info page as
            // the parameter "Game".
            HasNavigatedToGameInfoControl = true;
            game.TileMenuIsOpen = false;
            var navParams = new NavigationParameters { { "Game", game } };
            _regionManager.RequestNavigate(GameLauncherModule.FEATURE_REGION, GameLauncherModule.GAME_INFO_CONTROL, navParams);
        }

        private void Current_Exit(object sender, ExitEventArgs e)
        {
            // On exit, saves the zoom, the last grouping and the selected filters, so they come
            // back on the next start.
            _launcherStore.ZoomLevel = SliderValue;
            _gameCategorizedList.CreateOrUpdateGroupInfoToRegistry(_lastGameGroup.ToString());
            _gameFilteredList.SetFilterInfoInRegistry(_gamesFilteringViewModel.SelectedItems);
        }

        private void SortOrderExecute(bool? isChecked)
        {
            // The bound toggle state becomes the reverse flag, and the groups are sorted again.
            IsSortOrderReversed = isChecked.Value;
            ApplySort();
        }
        
        private void IncreaseZoomExecute()
        {
            if (SliderValue >= MAX_ZOOM_LEVEL)
            {
                return;
            }

            // Above 96, a full step would pass 106, so the value jumps to the maximum. For
            // example, 100 becomes 106 and 90 becomes 100.
            if (SliderValue > 96)
            {
                SliderValue = MAX_ZOOM_LEVEL;
                return;
            }

            SliderValue += SLIDER_JUMP_VALUE;
        }

        private void DecreaseZoomExecute()
        {
            if (SliderValue <= MIN_ZOOM_LEVEL)
            {
                return;
            }

            // A step that would go below 40 stops at 40. For example, 45 becomes 40 and 60 becomes
            // 50.
            if (SliderValue - SLIDER_JUMP_VALUE < MIN_ZOOM_LEVEL)
            {
                SliderValue = MIN_ZOOM_LEVEL;
                return;
            }

            SliderValue -= SLIDER_JUMP_VALUE;
        }

        private void CloseExecute()
        {
            // Hides the disclaimer and remembers it in the static flag.
            DisclaimerVisibility = Visibility.Collapsed;
            _hasClosedDisclaimer = true;
        }

        private bool NameFilter(object item)
        {
            MyGame game = item as MyGame;
            // A substring match of the lower-cased search text in the game's lower-case name.
            // Empty search text matches every game.
            return game.LowerCaseName.Contains(SearchText);
        }

        #endregion
        
        #region Filter_Group

        public Prism.Commands.DelegateCommand ClearGroupsCommand { get; set; }
        public Prism.Commands.DelegateCommand ClearFiltersCommand { get; set; }
        
        private void ClearFiltersExecute()
        {
            _gamesFilteringViewModel.ClearFiltersExecute();
        }

        private void ClearGroupsExecute()
        {
            // Resets the stored grouping to none before the grouping view model clears its own
            // selection.
            _lastGameGroup = _gameCategorizedList.SetGroupInfo(GameGroup.None);
            _gamesGroupingViewModel.ClearGroupsExecute();
        }

        internal void SetFilterAndGroupImage(int filterCount, GameGroup group)
        {
            // The badge counts drive the visibilities. For example, two filters and no grouping
            // show the filter badge and the empty group icon.
            FilterCount = filterCount;
            FilterItemsSelectedVisibility = FilterCount > 0 ? Visibility.Visible : Visibility.Hidden;
            FilterNoItemsSelectedVisibility = FilterCount > 0 ? Visibility.Hidden : Visibility.Visible;

            GroupCount = group.Equals(GameGroup.None) ? 0 : 1;
            GroupItemsSelectedVisibility = GroupCount > 0 ? Visibility.Visible : Visibility.Hidden;
            GroupNoItemsSelectedVisibility = GroupCount > 0 ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>
        /// Handles the filter view model's update. The source is a GFN list in a GFN see-all view
        /// and MyGameList otherwise. The filtered lists are rebuilt in one of four ways, and then
        /// the categories, the no-filter state and the search are refreshed.
        /// </summary>
        internal void UpdateFilteredList(object sender, string args)
        {
            var myGameList = MyGameList;

            if (IsListGroupOfTypeGFN(_currentSeeAllExpandableListGroup))
            {
                myGameList = _currentSeeAllExpandableListGroup.Id.Equals(ListType.MyGFNFull) ? GfnFull : GfnFreeToPlay;
            }

            // The sender replaces the stored filtering view model, so later reads use the instance
            // that raised the event.
            _gamesFilteringViewModel = (GamesFilteringViewModel)sender;

            SetFilterAndGroupImage(_gamesFilteringViewModel.SelectedItems.Count, _lastGameGroup);
            // With no filters selected, the unfiltered source comes back and the filter store is
            // emptied.
            if (_gamesFilteringViewModel.SelectedItems.Count == 0)
            {
                SetFilteredLists(myGameList, MyFavoriteList, GfnFreeToPlay, GfnFull);
                _gameFilteredList.ClearFilteredLists();
            }
            else if(args.Equals(_gamesFilteringViewModel.FirstLoad))
            {
                // On the first load every selected filter is applied at once.
                _gameFilteredList.SetFilteredListsUsingAllFilters(_gamesFilteringViewModel.SelectedItems, MyFavoriteList);
                SetFilteredLists(_gameFilteredList.FilteredGameList, _gameFilteredList.FilteredFavoriteList);
            }
            else if (_gamesFilteringViewModel.CurrentSortKey.Key.Equals(_gamesFilteringViewModel.All))
            {
                // When "All" is chosen under a parent, every item of that parent and then every
                // selected item is applied, one at a time.
                _gamesFilteringViewModel.MenuItemDictionary.TryGetValue(_gamesFilteringViewModel.CurrentSortKey.Parent, out var menuItemList);
                foreach (var menuItem in menuItemList)
                {
                    _gameFilteredList.SetFilteredLists(menuItem, MyFavoriteList);
                }

                foreach (var menuItem in _gamesFilteringViewModel.SelectedItems)
                {
                    _gameFilteredList.SetFilteredLists(menuItem, MyFavoriteList);
                }
                SetFilteredLists(_gameFilteredList.FilteredGameList, _gameFilteredList.FilteredFavoriteList);
            }
            else
            {
                // Any other change applies all selected filters together.
                _gameFilteredList.SetFilteredListsUsingAllFilters(_gamesFilteringViewModel.SelectedItems, MyFavoriteList);
                SetFilteredLists(_gameFilteredList.FilteredGameList, _gameFilteredList.FilteredFavoriteList);
            }

            UpdateCatorigizedList(_gameCategorizedList.GetGroupInfo());
            SetNoFilterVisibility();
            ApplyFilter();
        }

        private void SetNoFilterVisibility()
        {
            // When the filtered main list is empty, the GFN headers are hidden too.
            NoFilterVisibility = FilteredGames.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
            if (NoFilterVisibility == Visibility.Visible)
            {
                foreach (var listGroup in CategorizedGameList)
                {
                    if (IsListGroupOfTypeGFN(listGroup))
                    {
                        listGroup.HeaderVisibility = Visibility.Collapsed;
                    }
                }
            }

        }

        /// <summary>
        /// In local mode the main view leaves out GFN games. The GFN views fall back to myGames
        /// when the matching GFN see-all group is open and no GFN list was passed, which lets a
        /// filtered list take the place of that GFN list.
        /// </summary>
        private void SetFilteredLists(ObservableCollection<MyGame> myGames, ObservableCollection<MyGame> myFavorites, ObservableCollection<MyGame> gfnFree = null, ObservableCollection<MyGame> gfnFull = null)
        {
            var filteredMyGames = new ObservableCollection<MyGame>(myGames.Where(x => x.GameNode.Launcher != Platform.GFN));
            // GetDefaultView returns the shared default view of a collection, so the same
            // collection always gives the same view.
            FilteredGames = CollectionViewSource.GetDefaultView(IsInLocalSearchMode ? filteredMyGames : myGames) as ListCollectionView;
            FilteredFavorites = CollectionViewSource.GetDefaultView(myFavorites) as ListCollectionView;

            GFNFreeGamesCollection = (_currentSeeAllExpandableListGroup.Id.Equals(ListType.MyGFNGame) && gfnFree == null) ?
                CollectionViewSource.GetDefaultView(myGames) as ListCollectionView : CollectionViewSource.GetDefaultView(gfnFree) as ListCollectionView; ;

            GFNFullGameCollection = (_currentSeeAllExpandableListGroup.Id.Equals(ListType.MyGFNFull) && gfnFull == null) ? 
                CollectionViewSource.GetDefaultView(myGames) as ListCollectionView : CollectionViewSource.GetDefaultView(gfnFull) as ListCollectionView;
        }

        private void SetGameAndFavoriteLists()
        {
            // Clears the selected filters before the filter store gets new source lists.
            ClearFiltersExecute();
            if (IsInLocalSearchMode)
            {
                var filteredMyGames = new ObservableCollection<MyGame>(MyGameList.Where(x => x.GameNode.Launcher != Platform.GFN));
                _gameFilteredList.SetGameAndFavoriteLists(filteredMyGames, MyFavoriteList);
            }
            else
            {
                // In cloud mode the source is the GFN list of the current see-all group: the full
                // catalog or the free-to-play list.
                var myGameList = GfnFreeToPlay;
                if (_currentSeeAllExpandableListGroup.Id.Equals(ListType.MyGFNFull))
                {
                    myGameList = GfnFull;
                }
                _gameFilteredList.SetGameAndFavoriteLists(myGameList, MyFavoriteList);
            }
        }

        private void UpdateCatorigizedList(object sender, string test)
        {
            _gamesGroupingViewModel = (GamesGroupingViewModel)sender;
            // The text must be a GameGroup name, because Enum.Parse throws otherwise.
            var parseTest = (GameGroup)Enum.Parse(typeof(GameGroup), test);

            // Stores the grouping and updates the badges before the categories are rebuilt with
            // it.
            _lastGameGroup = _gameCategorizedList.SetGroupInfo(parseTest);

            SetFilterAndGroupImage(FilterCount, _lastGameGroup);

            UpdateCatorigizedList(parseTest);
            ApplyFilter();
        }

        /// <summary>
        /// Registers the main list under the given grouping. Favorites and the two GFN lists are
        /// added only when there is no grouping, and the GFN lists only when the feature is on and
        /// their views exist.
        /// </summary>
        private void UpdateCatorigizedList(GameGroup gameGroup)
        {
            if (FilteredGames != null)
            {
                _gameCategorizedList.AddOrUpdateCustomList(ListType.MyGames, FilteredGames, Resources.MyGamesMix, CategorizedGameList, gameGroup);
            }
  
            if (gameGroup.Equals(GameGroup.None) && FilteredFavorites != null)
            {
                _gameCategorizedList.AddOrUpdateCustomList(ListType.MyFavoriteGame, FilteredFavorites, Resources.FavoritesLC, CategorizedGameList, GameGroup.None);
            }

            if (_featureToggle.ShouldEnableGFN() && gameGroup.Equals(GameGroup.None) && GFNFreeGamesCollection != null)
            {
                _gameCategorizedList.AddOrUpdateCustomList(ListType.MyGFNGame, GFNFreeGamesCollection, Resources.GFNFreeToPlayHeader, CategorizedGameList, GameGroup.None);
            }

            if (_featureToggle.ShouldEnableGFN() && gameGroup.Equals(GameGroup.None) && GFNFullGameCollection != null)
            {
                _gameCategorizedList.AddOrUpdateCustomList(ListType.MyGFNFull, GFNFullGameCollection, Resources.GFNFullCatalogHeader, CategorizedGameList, GameGroup.None);
            }

            ApplySort();
        }

        /// <summary>
        /// With GFN off, each group shows its full view. With it on, each group shows at most 8
        /// items, except that an open see-all view is paged again on its current page, and GFN
        /// groups are left alone during a local search.
        /// </summary>
        internal void SetDisplayingItems()
        {
            foreach (var list in CategorizedGameList)
            {
                // Groups hidden by see-all mode stay collapsed and are skipped.
                if (_collapsedHeaderList.Contains(list.ListHeader))
                {
                    list.HeaderVisibility = Visibility.Collapsed;
                    continue;
                }

                if (_featureToggle.ShouldEnableGFN())
                {
                    var endingIndex = Math.Min(NUMBER_OF_GAMES_PER_CATEGORY, list.GroupList.Count);
                    if (SelectedGameList != null)
                    {
                        // While a see-all view is open, every group that is not hidden triggers
                        // another paging of SelectedGameList on its current page.
                        RefreshPagination(true);
                    }
                    else if (IsListGroupOfTypeGFN(list) && _shouldBlockCloudGameDisplay)
                    { // Do Nothing.                        
                    }
                    else
                    {
                        SetGroupListToDisplay(list, 0, endingIndex);
                    }
                }
                else
                {
                    list.GroupListToDisplay = list.GroupList;
                }
            }
        }

        /// <summary>
        /// Copies the items of the group's view from startingIndex up to endingIndex into a new
        /// view for the UI. For example, 0 and 8 give the first eight items. A group that is not in
        /// CategorizedGameList is skipped, and errors are logged instead of thrown.
        /// </summary>
        private void SetGroupListToDisplay(ExpandableListGroup listGroup, int startingIndex, int endingIndex)
        {
            try
            {
                int index = CategorizedGameList.IndexOf(listGroup);
                if (index != -1)
                {
                    var listsToDisplay = new List<object>();
                    for (int i = startingIndex; i < endingIndex; i++)
                    {
                        listsToDisplay.Add(listGroup.GroupList.GetItemAt(i));
                    }

                    CategorizedGameList[index].GroupListToDisplay = new ListCollectionView(listsToDisplay);
                    if (SelectedGameList != null && BottomPagination != null)
                    {
                        // Page-view analytics are sent only in see-all mode.
                        GameLauncherAnalytics.TrackMyGamesPaginationScreenViewHit(SelectedGameList.ListHeader, BottomPagination.CurrentPage.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                this.LogError($"SetGroupListToDisplay Exception: {e.Message}", nameof(SetGroupListToDisplay));
            }
        }

        private void ApplySort()
        {
            // Sorts every group except those in the exception list and then refreshes the
            // displayed items.
            _sortAlgorithm.AddOrUpdateSortInfo(CategorizedGameList, CreateSortingExceptionList());
            SetDisplayingItems();
        }

        private HashSet<ListType> CreateSortingExceptionList()
        {
            var sortingExceptionList = new HashSet<ListType>();
            // On the main screen the GFN lists keep their popularity order. They are sorted only
            // inside a see-all view.
            if(SelectedGameList == null)
            {
                sortingExceptionList.Add(ListType.MyGFNGame);
                sortingExceptionList.Add(ListType.MyGFNFull);
            }
            return sortingExceptionList;
        }


        private void FilterGames()
        {
            foreach (var groupList in CategorizedGameList)
            {
                // In local mode the name filter is applied to every group except the two GFN ones.
                // In cloud mode it is applied to all groups.
                if (IsInLocalSearchMode)
                {
                    if (!groupList.Id.Equals(ListType.MyGFNGame) && !groupList.Id.Equals(ListType.MyGFNFull))
                    {
                        groupList.GroupList.Filter = p => NameFilter(p);
                    }
                }
                else
                {
                    groupList.GroupList.Filter = p => NameFilter(p);
                }
            }

            // Refreshes the no-results state, the displayed slices and the empty state after
            // filtering.
            UpdateSearchView();
            SetDisplayingItems();
            SetAllGamesVisibility();

            if (SelectedSearchMode == GameSearchMode.Cloud)
            {
                GameLauncherAnalytics.SendCloudSearchAnalytics().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// In cloud mode, typing with non-blank text only fills the dropdown. Blank text or a
        /// confirmed search filters the groups. Local mode always filters the groups directly.
        /// </summary>
        private void ApplyFilter(bool isUserTyping = false)
        {
            if (SelectedSearchMode == GameSearchMode.Cloud)
            {
                if (!string.IsNullOrWhiteSpace(SearchText) && isUserTyping)
                {
                    CloudSearchDropdownVisibility = Visibility.Visible;
                    // The dropdown shows GFN titles in title order whose name contains the text,
                    // at most 8 of them.
                    CloudSearchDropdownResults = MyGameList.Where(x => x.GameNode.Launcher == Platform.GFN).ToList();
                    CloudSearchDropdownResults.Sort((a, b) => a.GameTitle.CompareTo(b.GameTitle));
                    CloudSearchDropdownResults = CloudSearchDropdownResults.Where(x => x.LowerCaseName.Contains(SearchText)).Take(NUMBER_OF_CLOUD_SEARCH_DROPDOWN_RESULTS).ToList();
                }
                else
                {
                    CloudSearchDropdownVisibility = Visibility.Collapsed;
                    FilterGames();
                }
            }
            else
            {
                CloudSearchDropdownVisibility = Visibility.Collapsed;
                FilterGames();
            }
        }

        /// <summary>
        /// When IsInLocalSearchMode is true, this leaves see-all mode through the first group that
        /// is not hidden. Otherwise it opens the full catalog's see-all view and filters again.
        /// </summary>
        private void OnToggleSearchMode()
        {
            if (IsInLocalSearchMode)
            {
                var firstExpandableListGroup = CategorizedGameList.FirstOrDefault(x => !_collapsedHeaderList.Contains(x.ListHeader));
                if (firstExpandableListGroup != null)
                {
                    BackCommandExecute(firstExpandableListGroup);
                }
            }
            else
            {
                var firstExpandableListGroup = CategorizedGameList.FirstOrDefault(x => x.Id == ListType.MyGFNFull);
                if (firstExpandableListGroup != null)
                {
                    SeeAllCommandExecute(firstExpandableListGroup);
                    FilterGames();
                }
            }
        }
        #endregion

        #region OnLocation

        private void OnLocationIsDRX2ndDisplay(ShellAppearanceEnum shellAppearance)
        {
            // Only the default shell appearance counts as the regular screen. SetScreen uses this
            // on the next load.
            _isRegularScreen = shellAppearance == ShellAppearanceEnum.Default;
            OMENEventSource.Log.Info("OnLocationIsDRX2ndDisplay");
        }

        private void SetScreen()
        {
            // The regular screen shows the dashboard, and the other screen shows tiles. The choice
            // is saved to the store.
            if (_isRegularScreen)
            {
                TileVisibility = Visibility.Collapsed;
                DashboardVisibility = Visibility.Visible;
            }
            else
            {
                DashboardVisibility = Visibility.Collapsed;
                TileVisibility = Visibility.Visible;
            }

            SaveView();
        }

        internal void LoadZoomLevel()
        {
            // A stored zoom of zero or less means no zoom was saved, so 50 is used and set.
            int zoomLevel = _launcherStore.ZoomLevel;
            if (zoomLevel > 0)
            {
                SliderValue = zoomLevel;
            }
            else
            {
                zoomLevel = SliderValue = 50;
            }

            // Resize the images
            HandleResize(zoomLevel);
        }

        #endregion

        #region Message_Handlers
        //Called when we receive updates from background
        private void ReceiveBgMessage(string message, object param)
        {
            // When the app list is updated, the lists are read again and every view is rebuilt.
            if (message.Equals(GamesPipeEventStr.APPLIST_UPDATED))
            {
                RefreshGameListsFromDB();
                DisplayFilteredGames();
            }
            else if (message.Equals(GamesPipeEventStr.REWARDS_REPORT))
            {
                // CheckRewards updates the backing list field by reference. After the first report
                // the rewards sort is allowed to run.
                _gamesBGInterface.CheckRewards(ref _myGameList);
                _rewardsListSet = true;
                if (SelectedSort.Key.Equals("SORTREWARDS"))
                {
                    ApplySort();
                }
            }
            else if (message.Equals(GamesPipeEventStr.GAME_TIME_UPDATED))
            {
                // param holds the app as JSON and is deserialized before play time is updated.
                var app = JsonConvert.DeserializeObject<App>(param.ToString());

                // Update playtime based on the app received.
                UpdateAppPlayTime(app);
                // An open boost notification may close, depending on the handler's decision for
                // this app.
                AutoCloseBoostNotificationHandler(app);
            }

        }

        /// <summary>
        /// Updates only the first game whose node id matches, and returns whether one was found. A
        /// null app returns false.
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
        internal void AutoCloseBoostNotificationHandler(App app)
        {
            // Closes the notification only when it is open and the handler agrees for this app.
            if (BoostNotificationDialogVisibility == Visibility.Visible && _boostNotificationDisplayHandler.ShouldCloseBoostNotification(app))
            {
                BoostNotificationDialogVisibility = Visibility.Collapsed;
            }
        }
        #endregion
        
        #region Delete_Game_List
        private void ConfirmedDeleteExecute()
        {
            // Removes the confirmed game from both lists, clears its favorite flag, and sends the
            // updated node and a list-changed notice to the background before the views are
            // rebuilt.
            MyGameList.Remove(_gameToDelete);
            if (_gameToDelete.Favorite)
            {
                OMENEventSource.Log.Info($"ConfirmedDeleteExecuteAsync {_gameToDelete}");
                MyFavoriteList.Remove(_gameToDelete);
                _gameToDelete.GameNode.IsLauncherFavorite = false;
            }
            GameLauncherAnalytics.TrackConfirmedDeleteEvent(_gameToDelete.LowerCaseName);
            _gamesBGInterface.UpdateApp(_gameToDelete.GameNode);
            _gamesBGInterface.NotifyGameListChanged();
            ConfirmVisibility = Visibility.Collapsed;
            // Rebuilds the views from the full lists first. HandleDeleteFilteredGame then removes
            // the game from the filter store and restores the filtered views.
            SetFilteredLists(MyGameList, MyFavoriteList);
            HandleDeleteFilteredGame(_gameToDelete);
            _gameToDelete = null;
            UpdateCatorigizedList(_lastGameGroup);
            SetAllGamesVisibility();
        }

        private void HandleDeleteFilteredGame(MyGame game)
        {
            // Nothing to do when no filter is active, which means both filtered lists are empty.
            if (_gameFilteredList.FilteredGameList.Count() == 0 && _gameFilteredList.FilteredFavoriteList.Count() == 0)
            {
                return;
            }

            if (_gameFilteredList.FilteredGameList.Contains(game))
            {
                _gameFilteredList.FilteredGameList.Remove(game);
            }

            if (_gameFilteredList.FilteredFavoriteList.Contains(game))
            {
                _gameFilteredList.FilteredFavoriteList.Remove(game);
            }

            // Finds the filter key that brought this game in and the other games that share it.
            _gameFilteredList.MyGameSortKeyDictionary.TryGetValue(game, out var sortKey);
            if (sortKey != null)
            {
                var gamesWithSortKey = new List<MyGame>();
                foreach (var myGameSortKey in _gameFilteredList.MyGameSortKeyDictionary)
                {
                    if (myGameSortKey.Value.Key.Equals(sortKey.Key))
                    {
                        gamesWithSortKey.Add(myGameSortKey.Key);
                    }
                }

                // When the deleted game was the only one with its filter key, that filter is
                // unselected so it no longer shows.
                if (gamesWithSortKey.Count() == 1)
                {
                    foreach (var selectedItem in _gamesFilteringViewModel.SelectedItems.ToList())
                    {
                        if (selectedItem.Key.Equals(sortKey.Key))
                        {
                            selectedItem.IsSelected = false;
                            _gamesFilteringViewModel.SelectedItems.Remove(selectedItem);
                        }
                    }
                }

                _gameFilteredList.MyGameSortKeyDictionary.Remove(game);
            }

            SetFilterAndGroupImage(_gamesFilteringViewModel.SelectedItems.Count, _lastGameGroup);
            DisplayFilteredGames();
        }

        private void HandleAddFilteredGame()
        {
            // Nothing to do when no filter is selected.
            if (_gamesFilteringViewModel.SelectedItems.Count == 0)
            {
                return;
            }

            // Each filter key still in use is applied again, so newly added games that match are
            // included.
            var sortKeys = _gameFilteredList.MyGameSortKeyDictionary.Values.ToList().Distinct().ToList();
            // Uses the full favorites when the filtered favorites are empty.
            var favoriteGame = _gameFilteredList.FilteredFavoriteList.Count() == 0 ? MyFavoriteList : _gameFilteredList.FilteredFavoriteList;
            foreach (var sortKey in sortKeys)
            {
                _gameFilteredList.SetFilteredLists(sortKey, favoriteGame);
            }

            SetFilteredLists(_gameFilteredList.FilteredGameList, _gameFilteredList.FilteredFavoriteList);
        }

        private void CancelExecute()
        {
            _gameToDelete = null;
            ConfirmVisibility = Visibility.Collapsed;
        }
        #endregion
        
        #region Apps
        private void AddExeCompleted(object sender, string fileLocation)
        {
            // Closes the add panel, asks the background to add the chosen executable, and records
            // the parent folder and file name.
            AddAppsVisiblity = Visibility.Collapsed;
            DrxAddVisibility = Visibility.Visible;
            _gamesBGInterface.AddNewApp(fileLocation);

            SendAddBrowseAnalytics(fileLocation);
        }

        private void AddAppsCompleted(object sender, List<MyGame> apps)
        {
            AddAppsVisiblity = Visibility.Collapsed;
            DrxAddVisibility = Visibility.Visible;
            // Cancelling or choosing nothing only closes the add panel.
            if (apps == null || apps.Count == 0)
            {
                return;
            }
            GameLauncherAnalytics.MyGamesAddGamesConfirm(apps.Count != 0).ConfigureAwait(false);
            EmptyVisibility = Visibility.Hidden;
            if (MyGameList == null)
            {
                OMENEventSource.Log.Info("Add Apps: MyGameList is null.  Refreshing...");
                // Reloads from the database first, so the new apps are added to a real list.
                RefreshGameListsFromDB();
            }

            foreach (var app in apps.ToArray())
            {
                // Each added app is marked as a game and its add control is hidden before it joins
                // MyGameList.
                app.GameNode.AppType = "game";
                app.AddVisiblity = Visibility.Hidden;
                MyGameList.Add(app);
                SendAddAnalytics(app);
            }

            // All new nodes go to the background in one call, and then the views, the filters and
            // the categories are rebuilt.
            _gamesBGInterface.UpdateApps(apps.Select(x => x.GameNode).ToList());
            if (MyGameList.Count < 1)
            {
                EmptyVisibility = Visibility.Visible;
            }
            SetFilteredLists(MyGameList, MyFavoriteList);
            HandleAddFilteredGame();
            UpdateCatorigizedList(_lastGameGroup);
            SetAllGamesVisibility();
        }
        #endregion

        private void OnBoostNotificationClose(object sender, EventArgs e)
        {
            // Hides the notification and cancels the delay token, if there is one. A token that is
            // already disposed is ignored.
            BoostNotificationDialogVisibility = Visibility.Collapsed;
            try
            {
                _boostNotificationCancellationTokenSource?.Cancel();
                _boostNotificationCancellationTokenSource?.Dispose();
            }
            catch (ObjectDisposedException)
            {
                //  Caller may have cancelled the request.  It's fine.
            }
        }

        private void DisplayBoostNotification(MyGame game)
        {
            // Publishes the game node for the notification view and shows it. The continuation
            // below calls LaunchGameExecute on the UI dispatcher after GameLaunchDelay.
            _eventAggregator.GetEvent<BoostNotificationEvent>().Publish(game.GameNode);
            BoostNotificationDialogVisibility = Visibility.Visible;
            _boostNotificationCancellationTokenSource = new CancellationTokenSource();

            Task.Delay(GameLauncherStatics.GameLaunchDelay, _boostNotificationCancellationTokenSource.Token).ContinueWith(t => 
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    LaunchGameExecute(game);
                });
            });
        }

        private void LaunchGameHandler(MyGame game)
        {
            // The handler decides whether a launch first shows the boost notification or starts at
            // once.
            if (_boostNotificationDisplayHandler.ShouldDisplayBoostNotification(game))
            {
                DisplayBoostNotification(game);
            }
            else
            {
                LaunchGameExecute(game);
            }
        }

        private void LaunchGameExecute(MyGame game)
        {
            // Reads the saved boost-all setting again at launch time. It is passed to LaunchGame
            // and counts as boosted in analytics.
            _omenCommandCenterRegistry.TryGetValueFromSettings(GameLauncherStatics.BoostAll, out bool boostAll, false);

            //GA 
            if (game.IsGameBoosterEnabled || boostAll)
            {
                GameLauncherAnalytics.TrackGameBoostedEvent(game.GameTitle);
            }

            bool isGFN = game.GameNode.Launcher == Platform.GFN;
            // GFN games launch with the implicit-account flag, and all other games launch with
            // none.
            _gamesBGInterface.LaunchGame(game.GameNode, game.PlayClickedBy, isGFN ? GFNGameFlags.UseImplicitAccount : GFNGameFlags.None, boostAll);
        }

        private void DeleteExecute(MyGame game)
        {
            // Closes both menus and shows the confirmation. ConfirmedDeleteExecute or
            // CancelExecute finishes the delete.
            IsFilterMenuOpen = GroupMenuVisiblity = false;
            _gameToDelete = game;
            ConfirmVisibility = System.Windows.Visibility.Visible;
        }

        private void FavoriteExecute(MyGame game)
        {
            // Works on a copy of the published game. A favorite that is not yet listed by id is
            // added. Anything else is removed, and the matching MyGameList entry loses its
            // favorite flag. The lock serializes these changes.
            var myGame = new MyGame(game);
            lock (_lock)
            {
                GameLauncherAnalytics.TrackFavoriteChangeEvent(myGame.Favorite);
                int index = 0;
                if (myGame.Favorite && !InFavoriteList(myGame))
                {
                    OMENEventSource.Log.Info("Is Favorite and not in list: " + myGame.GameNode.FriendlyName);
                    foreach (var item in MyFavoriteList)
                    {
                        if (!item.Favorite)
                        {
                            break;
                        }
                        index++;
                    }
                    OMENEventSource.Log.Info($"Is Favorite and not in list INDEX: {index}");
                    MyFavoriteList.Add(myGame);
                }
                else
                {
                    OMENEventSource.Log.Info("Not Favorite remove:  " + myGame.GameNode.FriendlyName);
                    MyFavoriteList.Remove(myGame);
                    UnfavoriteMyGame(myGame);
                }
                // The changed node is sent to the background, and then the favorites header and
                // the displayed items are refreshed.
                _gamesBGInterface.UpdateApp(myGame.GameNode);
                UpdateFavoriteListVisibility();
                SetDisplayingItems();
            }
        }

        private void UpdateFavoriteListVisibility()
        {
            var favList = CategorizedGameList.FirstOrDefault(x => x.Id == ListType.MyFavoriteGame);
            if (favList != null)
            {
                // The favorites header is shown only while the group has items.
                favList.HeaderVisibility = favList.GroupList.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void UnfavoriteMyGame(MyGame game)
        {
            // Clears the favorite flag on the first MyGameList entry with the same node id that is
            // still marked favorite.
            var myGame = MyGameList.FirstOrDefault(myGame => myGame.Favorite && myGame.GameNode.ID == game.GameNode.ID);
            if (myGame != null)
            {
                myGame.Favorite = false;
            }
        }

        private bool InFavoriteList(MyGame game)
        {
            // Compares by node id, so the copy made in FavoriteExecute still counts as present.
            return MyFavoriteList.Any(favoriteGame => favoriteGame.GameNode.ID == game.GameNode.ID);
        }

        private void RefreshLocalGameListExecute()
        {
            OMENEventSource.Log.Info($"{nameof(RefreshLocalGameListExecute)} Enter");
            // Shows the loader and asks the background to refresh the local game list.
            LoaderVisibility = Visibility.Visible;
            _gamesBGInterface.RefreshLocalGamesList();
        }

        /// <summary>
        /// Gets latest games list from DB
        /// </summary>
        private void RefreshGameListsFromDB()
        {
            // Loads both lists from the background, resets the filters, and reports missing data.
            // When a search is active, it filters again and returns early. SetAllGamesVisibility
            // in the finally block runs on every path.
            LoaderVisibility = Visibility.Visible;
            // Save the old cursor
            var oldCursor = Mouse.OverrideCursor;
            try
            {
                EmptyVisibility = Visibility.Collapsed;
                Mouse.SetCursor(Cursors.Wait);
                MyGameList = _gamesBGInterface.GetGamesList();
                MyFavoriteList = _gamesBGInterface.GetFavoriteList();
                SetGameAndFavoriteLists();
                SendMissingDataAnalytics();
                if (MyGameList.Count > 0 && !string.IsNullOrEmpty(SearchText))
                {
                    ApplyFilter();
                    LoaderVisibility = Visibility.Collapsed;
                    return;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"RefreshGameListsFromDB Exception: {ex.Message}");
            }
            finally
            {
                SetAllGamesVisibility();
            }

            Mouse.SetCursor(oldCursor);
            LoaderVisibility = Visibility.Collapsed;
        }


        private void SetAllGamesVisibility()
        {
            // The empty state appears when every group has zero items, which includes having no
            // groups at all, because 0 equals 0.
            var headerVisibilities = CategorizedGameList.Where(x => x.GroupCount == 0).ToList();
            if (headerVisibilities.Count() == CategorizedGameList.Count())
            {
                EmptyVisibility = Visibility.Visible;
                AllGamesVisibility = Visibility.Collapsed;
            }
            else
            {
                EmptyVisibility = Visibility.Collapsed;
                AllGamesVisibility = Visibility.Visible;
            }
        }
        private void AddExecute()
        {
            // Closes both menus, publishes the add request, and shows the add panel while hiding
            // the second-screen add control.
            IsFilterMenuOpen = GroupMenuVisiblity = false;
            _eventAggregator.GetEvent<AddAppsEvent>().Publish();
            GameLauncherAnalytics.MyGamesAddGames().ConfigureAwait(false);
            AddAppsVisiblity = Visibility.Visible;
            DrxAddVisibility = Visibility.Hidden;
        }

        private void OpenGroupMenuExecute()
        {
            // Raises the static completion event first, so listeners such as GroupingCompleted
            // reset before the menu opens.
            GamesGroupingViewModel.GroupingCompleted?.Invoke(this, null);
            GroupMenuVisiblity = true;
        }

        private void GroupingCompleted(object sender, string test)
        {
            GroupMenuVisiblity = false;
        }

        private void OpenFilterMenuExecute()
        {
            // Raises the static completion event first, so listeners such as FilteringCompleted
            // reset before the menu opens.
            GamesFilteringViewModel.FilteringCompleted?.Invoke(this, null);
            IsFilterMenuOpen = true;
        }
        private void FilteringCompleted(object sender, string test)
        {
            IsFilterMenuOpen = false;
        }

        private void SaveView()
        {
            // Stores whether the tile layout is showing.
            _store.IsDisplayAsTile = TileVisibility == Visibility.Visible;
        }

        private void SendArtworkDownloadTimeAnalytics()
        {
            var gamesWithArtwork = MyGameList.Where(x => !string.IsNullOrEmpty(x.GameData?.CoverImage));
            // Each image event before the last one expected only counts. For example, with 10
            // games that have artwork, events 1 to 9 count and event 10 computes the average.
            if (_downloadedImageCount != gamesWithArtwork.Count() - 1)
            {
                _downloadedImageCount++;
                return;
            }

            long totalImageDownloadTime = 0;
            var missingImageCount = 0;
            foreach (var game in gamesWithArtwork)
            {
                // Games without a positive download time are left out of the average. For example,
                // times of 200, 400 and 0 give 600 / 2 = 300.
                if (game.DownloadTime <= 0)
                {
                    missingImageCount++;
                    continue;
                }
                totalImageDownloadTime += game.DownloadTime;
            }

            if (totalImageDownloadTime <= 0)
            {
                return;
            }
            GameLauncherAnalytics.GameopediaArtworkDownloadTime(totalImageDownloadTime / (gamesWithArtwork.Count() - missingImageCount)).ConfigureAwait(false);
        }

        internal void GameBoosterValueChangedExecute(MyGame game)
        {
            // Sends the changed node to the background, then copies the booster flag to the
            // matching entries, found by id and friendly name, in both lists.
            _gamesBGInterface.UpdateApp(game.GameNode);
            GamesBGInterfaceUpdated = true;
            // Sync Favorite Game Collection & MyGameList Collection data
            var gameLists = new List<ObservableCollection<MyGame>>();
            gameLists.Add(MyGameList);
            gameLists.Add(MyFavoriteList);
            foreach (var list in gameLists)
            {
                if (list != null && list.Count > 0)
                {
                    var gameFromList = list.FirstOrDefault(x => x.GameNode.ID == game.GameNode.ID
                        && x.GameNode.FriendlyName == game.GameNode.FriendlyName);
                    if (gameFromList != null)
                    {
                        gameFromList.IsGameBoosterEnabled = game.IsGameBoosterEnabled;
                    }
                }
            }
        }

        private void SendMissingDataAnalytics()
        {
            // Runs once for each instance and only when there are games.
            if (_hasSentMissingDataAnalytics || MyGameList.Count == 0)
            {
                return;
            }

            foreach (var game in MyGameList)
            {
                if (game == null)
                {
                    continue;
                }

                // A game with a friendly name but no game data is reported as not found and is
                // left out of the missing-data list.
                if (game?.GameData == null && !string.IsNullOrEmpty(game.GameNode.FriendlyName))
                {
                    // Record found but there's no data
                    GameLauncherAnalytics.GameopediaGameNotFound(game.GameNode.FriendlyName).ConfigureAwait(false);
                    continue;
                }

                var missingData = CheckForEmptyData(game);

                // CheckForEmptyData always puts the friendly name first, so a count of 1 means
                // nothing is missing.
                if (missingData.Count <= 1)
                {
                    continue;
                }

                // Each entry is the name and its missing fields joined by commas. Collecting stops
                // at 50 entries.
                AllMissingData.Add(string.Join(SharedAnalyticsConstants.Comma, missingData));
                if (AllMissingData.Count == MAX_MISSING_DATA_FOR_GA)
                {
                    break;
                }
            }

            if (AllMissingData.Count != 0)
            {
                // The entries are sorted before they are joined with slashes and sent. The flag
                // then stops further reports.
                AllMissingData.Sort();  // Sorts the entire group with all the games, just to be consistent
                GameLauncherAnalytics.GameopediaDataMissing(string.Join(SharedAnalyticsConstants.ForwardSlash, AllMissingData));
                _hasSentMissingDataAnalytics = true;
            }
        }

        /// <summary>
        /// Returns the friendly name followed by the label of each field that is empty or null. For
        /// example, a game with no themes and no cover gives name, Themes, artwork. A game without
        /// data gives an empty list.
        /// </summary>
        internal List<string> CheckForEmptyData(MyGame game)
        {
            if (game?.GameData == null)
            {
                return new List<string>();
            }

            var gameData = game.GameData;
            var dataPointMap = new Dictionary<string, List<string>>
            {
                { "Genres", gameData.Genres },
                { "SubGenres", gameData.SubGenres },
                { "Themes", gameData.Themes },
                { "Screenshots", gameData.Screenshots },
                { GA_COVER_IMAGE_LABEL, string.IsNullOrEmpty(gameData.CoverImage) ? null : new List<string> { gameData.CoverImage } }
            };

            var missingData = new List<string> { game.GameNode.FriendlyName };
            foreach (var dataPoint in dataPointMap)
            {
                if (dataPoint.Value == null || dataPoint.Value.Count == 0)
                {
                    missingData.Add(dataPoint.Key);
                }
            }
            return missingData;
        }

        private void ShowGFNValuePropDialog(bool? isPopup)
        {
            // Without an internet connection the dialog is skipped, and it is not marked as seen.
            if (!IsInternetAvailable())
            {
                return;
            }

            OMENEventSource.Log.Info("ShowGFNValuePropDialog");
            GFNValuePropSeen = true;
            GameLauncherAnalytics.GFNValuePropScreenViewHit(_featureToggle.ShouldEnableGFNPromo()).ConfigureAwait(false);
            // A false argument means the info icon was clicked rather than the automatic popup, so
            // the icon analytics are also sent.
            if (isPopup == false)
            {
                GameLauncherAnalytics.TrackGFNInformationIconEvent();
            }

            _dialogService.ShowDialog("GFNValuePropControlDialog", null, null);
        }
        
        private static bool IsInternetAvailable()
        {
            return Networking.IsInternetAvailable;
        }

        private void SendAddBrowseAnalytics(string appPath)
        {
            // Uses the parent folder name, when there is one, and the file name without its
            // extension, both lower-cased and joined by a slash. A path ending in Games\Racer.exe
            // gives games and racer.
            var stepNumber = SharedAnalyticsConstants.StepLabel;
            if (Directory.GetParent(appPath) != null)
            {
                stepNumber = Directory.GetParent(appPath).Name.ToLower();
            }

            var steps = Path.GetFileNameWithoutExtension(appPath).ToLower();
            GameLauncherAnalytics.BrowseOkButtonClicked(stepNumber + SharedAnalyticsConstants.ForwardSlash + steps).ConfigureAwait(false);
        }

        private void SendAddAnalytics(MyGame app)
        {
            // Uses the launcher name unless it is empty or equals "none", and falls back to the
            // step label in that case.
            string stepValue = SharedAnalyticsConstants.StepLabel;
            string platform = app.GameNode.Launcher.ToString();
            if (!string.IsNullOrEmpty(platform) && !platform.Equals(APP_PLATFORM_NONE))
            {
                stepValue = app.GameNode.Launcher.ToString();
            }
            GameLauncherAnalytics.MyGamesAddGameToLauncher(app.GameNode.FriendlyName + SharedAnalyticsConstants.Caret + stepValue).ConfigureAwait(false);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
            => HandleNavigationParameters(navigationContext.Parameters);

        internal void HandleNavigationParameters(NavigationParameters parameters)
        {
            // The game info key marks a return from that page. ShouldRefreshMyGames defaults to
            // false, and analytics are sent only when the navigation did not come from game info.
            NavigationContainsGameInfoControl = parameters.ContainsKey(GameLauncherModule.GAME_INFO_CONTROL);
            parameters.TryGetValue("ShouldRefreshMyGames", out bool shouldRefreshGameList);
            ShouldRefreshMyGames = shouldRefreshGameList;
            _sendGA = !NavigationContainsGameInfoControl;
        }

        /// <summary>
        /// Reuse existing instance if one already exists, otherwise create one.
        /// </summary>
        /// <param name="navigationContext">NavigationContext</param>
        public bool IsNavigationTarget(NavigationContext navigationContext)
            => true;

        /// <summary>
        /// Does not do anything on leaving.
        /// </summary>
        /// <param name="navigationContext">NavigationContext</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
