/*
 * Drives the rewards dashboard. Refresh results arrive as RewardsNotifyPipeManager events, mostly
 * on background threads, and are turned into ChallengeItem objects. Those items are merged on the
 * WPF dispatcher into bound collections: a three-slot hero list with an overflow list for
 * available challenges and prize groups, per-game groups for in-progress challenges, and won,
 * viewed, pending-sweepstakes and expired lists for history. OnNavigatedTo sends refresh requests
 * through RewardsCommandPipeUtility. RunProcessLaunchParameter then waits on completion sources,
 * which the callbacks signal, before resolving a deep-link parameter against the filled
 * collections. RefreshDisplayState and UpdateAvailableSubMenuViewDisplay turn the current tab and
 * collection counts into visibility flags. Two one-second timers keep the countdown text current.
 */
#region Using Directives

using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.NavigationParameters;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.Enums;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Event;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Notify;
using IXVEVO.Omen.RewardsModule.Events;
using IXVEVO.Omen.RewardsModule.Models;
using IXVEVO.Omen.RewardsModule.Utilities;
using IXVEVO.Omen.Shared.UI;
using IXVEVO.Omen.Core.UI.Common.Extension;
using DelegateCommand = Prism.Commands.DelegateCommand;
using IXVEVO.Omen.Shared.UI.Enums;
using IXVEVO.Omen.Shared.UI.Tutorials;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Collections;
using System.Reflection;
using IXVEVO.Omen.RewardsModule.Properties;

#endregion

namespace IXVEVO.Omen.RewardsModule.ViewModels
{
    /// <summary>
    /// Prism calls OnNavigatedTo and OnNavigatedFrom through INavigationAware. Dispose detaches the
    /// pipe handlers that the constructor attaches for the life of the instance.
    /// </summary>
    public sealed class RewardsDashboardControlV3ViewModel : BindableBase, INavigationAware, IDisposable
    {
        /// <summary>
        /// Sets the cutoff for hiding lost history items. OnRefreshChallenge computes Now minus
        /// this many days. A lost challenge that expired 10 days ago is older than the cutoff, so
        /// it is skipped or removed; one that expired 3 days ago still shows in the expired list.
        /// </summary>
        private const int DAYS_BEFORE_HIDING_EXPIRED = 7;
        /// <summary>
        /// Fills the placeholder App's GameData.GameId when no mapped game exists for an
        /// in-progress challenge.
        /// </summary>
        private const int DEFAULT_GAME_ID = -1;
        /// <summary>
        /// Becomes the App ID of the placeholder game that AddToInProgressChallengeGroupedItems
        /// creates when the active mapping returns no games.
        /// </summary>
        private const string DUMMY_GAME_ID = "DUMMY_GAME_ID";
        /// <summary>
        /// Sets the size of the hero lists. Combined indexes below this value address the hero
        /// collections, and higher indexes address the overflow lists. InsertIntoChallenges and
        /// RemoveAtFromChallenges also subtract a literal 3, so a change here must be matched
        /// there.
        /// </summary>
        private const int HERO_COUNT_DEFAULT = 3;
        /// <summary>
        /// Passed to RewardsStore.MaxViewed, which holds the viewed-reward ids read by
        /// HasChallengeBeenViewed.
        /// </summary>
        private const int MAX_VIEWED = 500;
        /// <summary>
        /// A challenge with this GameId counts as installed whenever the game list has at least one
        /// entry. In IsGameInstalled the first condition then fails for every game, so the lambda
        /// returns true.
        /// </summary>
        private const int OMEN_GAME_ID = -1337;
        /// <summary>
        /// Pack-relative image shown in the prize error panel. The constructor sets it, and
        /// RunProcessLaunchParameter sets it again when a deep link finds no matching reward.
        /// </summary>
        private const string SOLD_OUT_IMAGE_PATH = @"/IXVEVO.Omen.RewardsModule;component/Assets/treasure-chest.png";

        private readonly IDialogService _dialogService;
        private readonly IGameListService _gamesService;
        private readonly IRegionManager _regionManager;
        private readonly IFeatureToggle _featureToggle;

        /// <summary>
        /// Filled from active refresh results in OnRefreshActiveChallenges.
        /// AddToInProgressChallengeGroupedItems reads it to find the games that an in-progress
        /// challenge belongs to.
        /// </summary>
        private readonly RewardGameMapping _activeRewardGameMapping;
        /// <summary>
        /// Guards AvailableChallengeItems. Wherever it is nested, it is taken inside
        /// _availableHeroChallengeItemsLock, never the other way round.
        /// </summary>
        private readonly object _availableChallengeItemsLock;
        private readonly List<AvailablePrizeChallenges> _availableChallenges;
        /// <summary>
        /// Guards AvailableHeroChallengeItems. Where both challenge-item locks are needed, this one
        /// is taken first.
        /// </summary>
        private readonly object _availableHeroChallengeItemsLock;
        /// <summary>
        /// Guards AvailableHeroPrizeChallenges. Where both prize-group locks are taken, this one is
        /// the outer lock: in AddToPrizeChallenges, ClearChallenges, GetChallengeCount,
        /// RemoveHeroChallengeV2 and OnChallengePromoted.
        /// </summary>
        private readonly object _availableHeroPrizeChallengesLock;
        /// <summary>
        /// Guards AvailablePrizeChallenges, the overflow prize groups beyond the first three.
        /// </summary>
        private readonly object _availablePrizeChallengesLock;
        /// <summary>
        /// Updated from both available refresh paths before their results are processed. It maps
        /// available challenges to games in the cached game list.
        /// </summary>
        private readonly RewardGameMapping _availableRewardGameMapping;
        private readonly IEventAggregator _eventAggregator;
        private readonly object _gameListLock;
        /// <summary>
        /// Keyed by challenge GameName. It mirrors InProgressChallengeGroupedItems so that each
        /// game name has exactly one group. Both are cleared together in ClearChallenges, and
        /// entries are removed together when a group empties.
        /// </summary>
        private readonly IDictionary<string, GameWithChallenges> _gameWithChallengesMap;
        private readonly IOCCCommonStore _occCommonStore;
        /// <summary>
        /// Maps each prize shown in the available prize groups to its challenge items. A prize
        /// already present here is skipped by later prize refreshes. When its set empties in
        /// OnChallengePromoted, the prize group is removed.
        /// </summary>
        private readonly IDictionary<IRewardsPrize, HashSet<ChallengeItem>> _prizeChallenges;
        /// <summary>
        /// Serialises RefreshDisplayState, HideLoader and the _isLoading writes in OnUserLoggedOut.
        /// Monitor locks are re-entrant, so HideLoader can take it again from inside
        /// RefreshDisplayState.
        /// </summary>
        private readonly object _refreshLock;
        private readonly RewardsStore _rewardsStore;
        /// <summary>
        /// Per prize, holds the distinct pending sweepstakes instances, compared by
        /// ChallengeInstanceComparer. ShouldAddHistoryItem uses the set size as the entry count
        /// shown on the single row for that prize.
        /// </summary>
        private readonly IDictionary<IRewardsPrize, ICollection<ChallengeItem>> _sweepstakeChallenges;

        /// <summary>
        /// The three completion sources are signalled after the first successful available refresh
        /// and the first active and history refresh, failed or not. RunProcessLaunchParameter
        /// awaits them in that order. They are recreated on OnNavigatedFrom so each visit waits for
        /// fresh data.
        /// </summary>
        private TaskCompletionSource<object> _activeRefreshedTaskCompletionSource;
        private Visibility _allAvailableRewardsVisibility;
        private Visibility _availableChallengesVisibility;
        private Visibility _availableEmptyVisibility;
        private Visibility _availableRewardsVisibility;
        private Visibility _availableToolbarVisibility;
        private TaskCompletionSource<object> _availableRefreshedTaskCompletionSource;
        private Visibility _availableVisibility;
        /// <summary>
        /// An empty string means no tab is selected. RefreshDisplayState then only decides whether
        /// to hide the loader and leaves all panel visibilities as they are.
        /// </summary>
        private string _currentRewardsTab;
        private WindowSize _currentSize;
        private Visibility _emptyVisibility;
        private Visibility _expiredEmptyVisibility;
        private List<App> _gameList;
        private Visibility _goNewButtonVisibility;
        private TaskCompletionSource<object> _historicalRefreshedTaskCompletionSource;
        private Visibility _historicalVisibility;
        private Brush _inProgressBackgroundBrush;
        private Visibility _inProgressEmptyVisibility;
        private Visibility _inProgressVisibility;
        private bool _isAvailableRewardsContentEnabled;
        private bool _isAvailableToolbarEnabled;
        private bool _isCompletedChallengeItemsExpanded;
        private bool _isCompletedViewedChallengeItemsExpanded;
        private bool _isExpiredItemsExpanded;
        private bool _isJoinOrRegisterTooltipEnabled;
        /// <summary>
        /// Starts true and stays true until HideLoader clears it. OnUserLoggedOut sets it again.
        /// While true, UpdateAvailableSubMenuViewDisplay shows no empty state, and
        /// RefreshDisplayState keeps the loader if a deep link is pending.
        /// </summary>
        private bool _isLoading;
        private bool _isOnAvailableRewards;
        private bool _isPendingSweepstakesItemsExpanded;
        private bool _isTutorialOpen;
        private Visibility _joinOrRegisterTooltipVisibility;
        /// <summary>
        /// Deep-link target for this visit. Whichever path resolves it sets it to null so it is
        /// acted on once: the refresh loop in OnNotifyRefreshChallengesAction or
        /// RunProcessLaunchParameter. OnNavigatedFrom also clears it.
        /// </summary>
        private IRewardNavigationParameter _launchRewardsNavigationParameters;
        private string _prizeErrorActionButtonText;
        private string _prizeErrorImage;
        private Visibility _prizeErrorVisibility;
        private string _prizeErrorText;
        private Rewards360Report _rewardsReport;
        private AvailableChallengeReward _selectedChallengeItem;
        private Visibility _sweepstakesEmptyVisibility;
        /// <summary>
        /// Created in ExecuteLoaded with a one-second period. It is disposed in ExecuteUnloaded and
        /// in Dispose.
        /// </summary>
        private Timer _updateRemainingTimeTimer;
        private Timer _updateTimeUntilDrawingTimer;
        private Visibility _valuePropVisibility;
        private ObservableCollection<TutorialTip> _tutorialTips;
        private Visibility _wonEmptyVisibility;
        private Visibility _wonViewedEmptyVisibility;

        /// <summary>
        /// Uses the process-wide FeatureToggle.Instance when the container supplies only the first
        /// three services.
        /// </summary>
        public RewardsDashboardControlV3ViewModel(
            IGameListService gamesService, 
            IRegionManager regionManager, 
            IDialogService dialogService)
            : this(gamesService, regionManager, dialogService, FeatureToggle.Instance)
        {
        }

        public RewardsDashboardControlV3ViewModel(
            IGameListService gamesService, 
            IRegionManager regionManager, 
            IDialogService dialogService, 
            IFeatureToggle featureToggle)
        {
            _gamesService = gamesService;
            _regionManager = regionManager;
            _dialogService = dialogService;
            _featureToggle = featureToggle;

            _activeRewardGameMapping = new RewardGameMapping();
            _availableChallengeItemsLock = new object();
            _availableChallenges = new List<AvailablePrizeChallenges>();
            _availableHeroChallengeItemsLock = new object();
            _availableHeroPrizeChallengesLock = new object();
            _availablePrizeChallengesLock = new object();
            _availableRewardGameMapping = new RewardGameMapping();
            // The aggregator comes from the static Mediator, not from the container. Every event
            // accessor below and every subscription in this class goes through it.
            _eventAggregator = Mediator.EventAggregator;
            _gameListLock = new object();
            _gameWithChallengesMap = new Dictionary<string, GameWithChallenges>();
            // Store for login state, read by ExecuteLoaded and OnUserLoggedOut to decide whether
            // the join-or-register tooltip shows.
            _occCommonStore = new OCCCommonStore();
            // The prize comparer lets two prize objects that describe the same prize share one
            // key. Without it, each refresh would create new keys and duplicate the prize groups.
            _prizeChallenges = new Dictionary<IRewardsPrize, HashSet<ChallengeItem>>(
                ComparerUtils.RewardsPrizeComparer);
            _refreshLock = new object();
            _rewardsStore = new RewardsStore();
            _sweepstakeChallenges = new Dictionary<IRewardsPrize, ICollection<ChallengeItem>>(
                ComparerUtils.RewardsPrizeComparer);

            // RunContinuationsAsynchronously keeps TrySetResult from running the awaiting
            // RunProcessLaunchParameter code inline on the pipe callback thread that signals the
            // source.
            _activeRefreshedTaskCompletionSource = new TaskCompletionSource<object>(
                TaskCreationOptions.RunContinuationsAsynchronously);
            _availableRefreshedTaskCompletionSource = new TaskCompletionSource<object>(
                TaskCreationOptions.RunContinuationsAsynchronously);
            _availableChallengesVisibility = Visibility.Collapsed;
            _availableEmptyVisibility = Visibility.Hidden;
            _availableRewardsVisibility = Visibility.Collapsed;
            _availableToolbarVisibility = Visibility.Collapsed;
            _currentRewardsTab = string.Empty;
            _currentSize = WindowSize.small;
            _emptyVisibility = Visibility.Hidden;
            _expiredEmptyVisibility = Visibility.Hidden;
            _gameList = new List<App>();
            _goNewButtonVisibility = Visibility.Hidden;
            _historicalRefreshedTaskCompletionSource = new TaskCompletionSource<object>(
                TaskCreationOptions.RunContinuationsAsynchronously);
            _historicalVisibility = Visibility.Collapsed;
            _inProgressBackgroundBrush = Constants.TransparentBrush;
            _inProgressEmptyVisibility = Visibility.Collapsed;
            _inProgressVisibility = Visibility.Collapsed;
            _isAvailableRewardsContentEnabled = true;
            _isAvailableToolbarEnabled = true;
            _isCompletedChallengeItemsExpanded = true;
            _isCompletedViewedChallengeItemsExpanded = true;
            _isExpiredItemsExpanded = true;
            _isJoinOrRegisterTooltipEnabled = true;
            // Starts in the loading state. The loader stays until RefreshDisplayState or
            // RunProcessLaunchParameter calls HideLoader.
            _isLoading = true;
            // The available tab opens on the rewards view rather than the challenges view.
            _isOnAvailableRewards = true;
            _isPendingSweepstakesItemsExpanded = true;
            _joinOrRegisterTooltipVisibility = Visibility.Collapsed;
            _prizeErrorVisibility = Visibility.Hidden;
            _sweepstakesEmptyVisibility = Visibility.Hidden;
            _wonEmptyVisibility = Visibility.Hidden;
            _wonViewedEmptyVisibility = Visibility.Hidden;

            AvailableChallengeItems = new ObservableCollection<ChallengeItem>();
            AvailableChallengeRewards = new SortableObservableCollection<AvailableChallengeReward>();
            AvailableHeroChallengeItems = new ObservableCollection<ChallengeItem>();
            AvailableHeroPrizeChallenges = new ObservableCollection<AvailablePrizeChallenges>();
            AvailablePrizeChallenges = new ObservableCollection<AvailablePrizeChallenges>();
            CompletedChallengeItems = new ObservableCollection<ChallengeItem>();
            CompletedViewedChallengeItems = new ObservableCollection<ChallengeItem>();
            ExpiredChallengeItems = new ObservableCollection<ChallengeItem>();
            InProgressChallengeGroupedItems = new SortableObservableCollection<GameWithChallenges>();
            PendingSweepstakesChallengeItems = new ObservableCollection<ChallengeItem>();

            AvailableChallengesCommand = new DelegateCommand(ExecuteAvailableChallenges);
            AvailableRewardsCommand = new DelegateCommand(ExecuteAvailableRewards);
            GoNewCommand = new DelegateCommand(ExecuteGoNew);
            GoTrackProgressCommand = new DelegateCommand(ExecuteGoTrackProgress);
            LoadedCommand = new DelegateCommand(ExecuteLoaded);
            UnloadedCommand = new DelegateCommand(ExecuteUnloaded);
            ViewDetailsCommand = new DelegateCommand<AvailablePrizeChallenges>(
                ExecuteViewDetailsCommand);
            PrizeErrorActionButtonCommand = new DelegateCommand(PrizeErrorActionExecute);
            
            // Must be set before any viewed reward is recorded through AddViewedReward in
            // OnRewardViewed.
            _rewardsStore.MaxViewed = MAX_VIEWED;
            // Aggregator subscriptions made here last for the life of the instance. Dispose
            // removes only the pipe handlers, not these.
            RewardSubMenuChanged.Subscribe(OnRewardsSubMenuChanged);
            RewardViewed.Subscribe(OnRewardViewed);
            WindowSizeChanged.Subscribe(OnWindowSizeChange);
            // These five refresh callbacks are attached in the constructor, not on Loaded, so
            // refresh results that arrive while the view is unloaded still update the collections.
            RewardsNotifyPipeManager.OnNotifyRefreshAvailablePrizesWithChallenges += OnNotifyRefreshAvailablePrizesWithChallenges;
            RewardsNotifyPipeManager.OnNotifyRefreshAvailableChallengesWithPrizes += OnNotifyRefreshAvailableChallengesWithPrizes;
            RewardsNotifyPipeManager.OnNotifyRefreshAvailableChallenges += OnRefreshAvailableChallenges;
            RewardsNotifyPipeManager.OnNotifyRefreshActiveChallenges += OnRefreshActiveChallenges;
            RewardsNotifyPipeManager.OnNotifyRefreshHistoryChallenges += OnRefreshHistoryChallenges;
            // Any hero-prize or in-progress group change recomputes the display state. This keeps
            // the in-progress empty flag and the available empty state in step with the data.
            AvailableHeroPrizeChallenges.CollectionChanged += OnCollectionChangedHandler;
            InProgressChallengeGroupedItems.CollectionChanged += OnCollectionChangedHandler;
            SystemEvents.UserPreferenceChanged += OnUserPreferenceChanged;

            // Pre-fills the error panel with the sold-out content so it has text before any
            // failure. OnJoinChallenge can later replace it with a prize-specific image and
            // message.
            PrizeErrorImage = SOLD_OUT_IMAGE_PATH;
            PrizeErrorText = Properties.Resources.ClaimablePrizeSoldOut.ToUpperInvariant();
            PrizeErrorActionButtonText = Properties.Resources.BackToHome.ToUpperInvariant();
        }

        public IXVEVO.Omen.Core.UI.Common.Extension.SortableObservableCollection<AvailableChallengeReward> AvailableChallengeRewards { get; }
        public ObservableCollection<ChallengeItem> AvailableChallengeItems { get; }
        public ObservableCollection<ChallengeItem> AvailableHeroChallengeItems { get; }
        public ObservableCollection<AvailablePrizeChallenges> AvailableHeroPrizeChallenges { get; }
        public ObservableCollection<AvailablePrizeChallenges> AvailablePrizeChallenges { get; }
        public ObservableCollection<ChallengeItem> CompletedChallengeItems { get; }
        public ObservableCollection<ChallengeItem> CompletedViewedChallengeItems { get; }
        public ObservableCollection<ChallengeItem> ExpiredChallengeItems { get; }
        public SortableObservableCollection<GameWithChallenges> InProgressChallengeGroupedItems { get; }
        public ObservableCollection<ChallengeItem> PendingSweepstakesChallengeItems { get; }

        /// <summary>
        /// Each event accessor below resolves its PubSubEvent from the aggregator on every use
        /// instead of caching it.
        /// </summary>
        private HideLoaderEvent HideLoaderEvent => _eventAggregator.GetEvent<HideLoaderEvent>();
        private LearnMoreDialogClosedEvent LearnMoreDialogClosedEvent => 
            _eventAggregator.GetEvent<LearnMoreDialogClosedEvent>();
        private ModuleChangeEvent ModuleChangeEvent => _eventAggregator.GetEvent<ModuleChangeEvent>();
        private RewardSubMenuChanged RewardSubMenuChanged => _eventAggregator.GetEvent<RewardSubMenuChanged>();
        private RewardViewed RewardViewed => _eventAggregator.GetEvent<RewardViewed>();
        private WindowSizeChange WindowSizeChanged => _eventAggregator.GetEvent<WindowSizeChange>();

        #region Presentation Properties

        public Visibility AllAvailableRewardsVisibility
        {
            get => _allAvailableRewardsVisibility;
            internal set => SetProperty(ref _allAvailableRewardsVisibility, value);
        }

        public DelegateCommand AvailableChallengesCommand { get; }
        public Visibility AvailableChallengesVisibility
        {
            get => _availableChallengesVisibility;
            internal set => SetProperty(ref _availableChallengesVisibility, value);
        }

        public Visibility AvailableEmptyVisibility
        {
            get => _availableEmptyVisibility;
            internal set => SetProperty(ref _availableEmptyVisibility, value);
        }

        public DelegateCommand AvailableRewardsCommand { get; }
        public Visibility AvailableRewardsVisibility
        {
            get => _availableRewardsVisibility;
            private set => SetProperty(ref _availableRewardsVisibility, value);
        }

        public Visibility AvailableToolbarVisibility
        {
            get => _availableToolbarVisibility;
            private set => SetProperty(ref _availableToolbarVisibility, value);
        }

        public Visibility AvailableVisibility
        {
            get => _availableVisibility;
            private set => SetProperty(ref _availableVisibility, value);
        }

        public string CurrentRewardsTab
        {
            get => _currentRewardsTab;
            internal set => SetProperty(ref _currentRewardsTab, value);
        }

        public WindowSize CurrentSize
        {
            get => _currentSize;
            private set => SetProperty(ref _currentSize, value);
        }

        public Visibility EmptyVisibility
        {
            get => _emptyVisibility;
            private set => SetProperty(ref _emptyVisibility, value);
        }

        public Visibility ExpiredEmptyVisibility
        {
            get => _expiredEmptyVisibility;
            private set => SetProperty(ref _expiredEmptyVisibility, value);
        }

        public Visibility GoNewButtonVisibility
        {
            get => _goNewButtonVisibility;
            private set => SetProperty(ref _goNewButtonVisibility, value);
        }

        public DelegateCommand GoNewCommand { get; }
        public DelegateCommand GoTrackProgressCommand { get; }

        public Visibility HistoricalVisibility
        {
            get => _historicalVisibility;
            private set => SetProperty(ref _historicalVisibility, value);
        }

        public Brush InProgressBackgroundBrush
        {
            get => _inProgressBackgroundBrush;
            internal set => SetProperty(ref _inProgressBackgroundBrush, value);
        }

        public Visibility InProgressEmptyVisibility
        {
            get => _inProgressEmptyVisibility;
            private set => SetProperty(ref _inProgressEmptyVisibility, value);
        }

        public Visibility InProgressVisibility
        {
            get => _inProgressVisibility;
            private set => SetProperty(ref _inProgressVisibility, value);
        }

        public bool IsAvailableRewardsContentEnabled
        {
            get => _isAvailableRewardsContentEnabled;
            private set => SetProperty(ref _isAvailableRewardsContentEnabled, value);
        }

        public bool IsAvailableToolbarEnabled
        {
            get => _isAvailableToolbarEnabled;
            private set => SetProperty(ref _isAvailableToolbarEnabled, value);
        }

        public bool IsCompletedChallengeItemsExpanded
        {
            get => _isCompletedChallengeItemsExpanded;
            set => SetProperty(ref _isCompletedChallengeItemsExpanded, value);
        }

        public bool IsCompletedViewedChallengeItemsExpanded
        {
            get => _isCompletedViewedChallengeItemsExpanded;
            set => SetProperty(ref _isCompletedViewedChallengeItemsExpanded, value);
        }

        public bool IsExpiredItemsExpanded
        {
            get => _isExpiredItemsExpanded;
            set => SetProperty(ref _isExpiredItemsExpanded, value);
        }

        public bool IsJoinOrRegisterTooltipEnabled
        {
            get => _isJoinOrRegisterTooltipEnabled;
            private set => SetProperty(ref _isJoinOrRegisterTooltipEnabled, value);
        }

        public bool IsOnAvailableRewards
        {
            get => _isOnAvailableRewards;
            internal set => SetProperty(ref _isOnAvailableRewards, value);
        }

        public bool IsPendingSweepstakesItemsExpanded
        {
            get => _isPendingSweepstakesItemsExpanded;
            set => SetProperty(ref _isPendingSweepstakesItemsExpanded, value);
        }

        public Visibility JoinOrRegisterTooltipVisibility
        {
            get => _joinOrRegisterTooltipVisibility;
            private set => SetProperty(ref _joinOrRegisterTooltipVisibility, value);
        }

        public DelegateCommand LoadedCommand { get; }
        public DelegateCommand PrizeErrorActionButtonCommand { get; }
        public Visibility PrizeErrorVisibility
        {
            get => _prizeErrorVisibility;
            private set => SetProperty(ref _prizeErrorVisibility, value);
        }
        public string PrizeErrorActionButtonText
        {
            get => _prizeErrorActionButtonText;
            private set => SetProperty(ref _prizeErrorActionButtonText, value);
        }
        public string PrizeErrorImage
        {
            get => _prizeErrorImage;
            private set => SetProperty(ref _prizeErrorImage, value);
        }
        public string PrizeErrorText
        {
            get => _prizeErrorText;
            private set => SetProperty(ref _prizeErrorText, value);
        }

        /// <summary>
        /// Sends click analytics only when the challenges view is active and something was already
        /// selected. The first selection from the refresh, when nothing was selected yet, is not
        /// tracked. The analytics task is started and not awaited.
        /// </summary>
        public AvailableChallengeReward SelectedChallengeItem
        {
            get => _selectedChallengeItem;
            set
            {
                if (value != null && !IsOnAvailableRewards && _selectedChallengeItem != null)
                {
                    Core.Analytics.AnalyticsLocator.AnalyticsService.AnaLibTrackEvent.TrackRewardsChallengeClick(
                        value.Challenge.Challenge.DisplayName).ConfigureAwait(false);
                }
                SetProperty(ref _selectedChallengeItem, value);
            }
        }

        public Visibility SweepstakesEmptyVisibility
        {
            get => _sweepstakesEmptyVisibility;
            private set => SetProperty(ref _sweepstakesEmptyVisibility, value);
        }

        public DelegateCommand UnloadedCommand { get; }

        public Visibility ValuePropVisibility
        {
            get => _valuePropVisibility;
            internal set => SetProperty(ref _valuePropVisibility, value);
        }
        
        public DelegateCommand<AvailablePrizeChallenges> ViewDetailsCommand { get; }

        public Visibility WonEmptyVisibility
        {
            get => _wonEmptyVisibility;
            internal set => SetProperty(ref _wonEmptyVisibility, value);
        }

        public Visibility WonViewedEmptyVisibility
        {
            get => _wonViewedEmptyVisibility;
            internal set => SetProperty(ref _wonViewedEmptyVisibility, value);
        }

        public bool IsTutorialOpen
        {
            get => _isTutorialOpen;
            set => SetProperty(ref _isTutorialOpen, value);
        }

        #endregion

        #region Tutorials Methods

        public ObservableCollection<TutorialTip> TutorialTips
        {
            get => _tutorialTips;
            set => SetProperty(ref _tutorialTips, value);
        }

        /// <summary>
        /// Subscribed to TutorialStartEvent in ExecuteLoaded and unsubscribed in ExecuteUnloaded,
        /// so an externally requested tutorial opens only while the view is loaded.
        /// </summary>
        private void IsTutorialOpenHandler()
        {
            StartTutorial();
        }

        /// <summary>
        /// Forwards a tutorial event name to subscribers of TutorialMenuNavigationEvent.
        /// </summary>
        internal void ToggleMenuButton(string tutorialEventName)
        {
            _eventAggregator.GetEvent<TutorialMenuNavigationEvent>().Publish(tutorialEventName);
        }

        #endregion Tutorials Methods

        #region Public Methods

        /// <summary>
        /// The ref parameter is only read. The method returns true only for a lost challenge whose
        /// expiration falls before the cutoff. With a cutoff of Now minus 7 days, a lost challenge
        /// that expired 8 days ago returns true; a won one never does.
        /// </summary>
        public static bool IsChallengeExpired(ChallengeItem challengeItem, ref DateTime expirationDateTime)
        {
            return challengeItem.PrizeStatus == RewardsPrizeStatus.Lost &&
                   challengeItem.ExpirationTime < expirationDateTime;
        }

        /// <summary>
        /// Detaches the constructor's pipe handlers plus OnJoinChallenge, which ExecuteLoaded
        /// attaches, and disposes both timers if they were created.
        /// </summary>
        public void Dispose()
        {
            RewardsNotifyPipeManager.OnNotifyRefreshAvailablePrizesWithChallenges -= OnNotifyRefreshAvailablePrizesWithChallenges;
            RewardsNotifyPipeManager.OnNotifyRefreshAvailableChallengesWithPrizes -= OnNotifyRefreshAvailableChallengesWithPrizes;
            RewardsNotifyPipeManager.OnNotifyRefreshAvailableChallenges -= OnRefreshAvailableChallenges;
            RewardsNotifyPipeManager.OnNotifyRefreshActiveChallenges -= OnRefreshActiveChallenges;
            RewardsNotifyPipeManager.OnNotifyRefreshHistoryChallenges -= OnRefreshHistoryChallenges;
            RewardsNotifyPipeManager.OnJoinChallenge -= OnJoinChallenge;
            _updateTimeUntilDrawingTimer?.Dispose();
            _updateRemainingTimeTimer?.Dispose();
        }

        /// <summary>
        /// Returning true makes Prism reuse this one instance for every navigation to the
        /// dashboard. OnNavigatedFrom therefore has to reset per-visit state.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Resets per-visit state. The tab, deep link and error panel are cleared. New completion
        /// sources are created so the next RunProcessLaunchParameter waits for that visit's
        /// refreshes. All collections are emptied, to be rebuilt from fresh pipe results.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            LoggingExtensions.LogTrace(this, string.Empty, nameof(OnNavigatedFrom));
            _currentRewardsTab = string.Empty;
            _launchRewardsNavigationParameters = null;
            HidePrizeError();

            _availableRefreshedTaskCompletionSource = new TaskCompletionSource<object>(
                TaskCreationOptions.RunContinuationsAsynchronously);
            _activeRefreshedTaskCompletionSource = new TaskCompletionSource<object>(
                TaskCreationOptions.RunContinuationsAsynchronously);
            _historicalRefreshedTaskCompletionSource = new TaskCompletionSource<object>(
                TaskCreationOptions.RunContinuationsAsynchronously);
            ClearChallenges();
        }

        /// <summary>
        /// Takes the early path only when a deep-link parameter is present and available or history
        /// items are already loaded. It then resolves the link against the current collections and
        /// returns, skipping the refresh requests, analytics and tutorial check.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            LoggingExtensions.LogTrace(this, string.Empty, nameof(OnNavigatedTo));
            if (navigationContext.Parameters.TryGetValue(
                CommonUIConsts.LaunchControlNavigationParameters, out IRewardNavigationParameter rewardNavigationParameter) && 
                rewardNavigationParameter != null)
            {
                _launchRewardsNavigationParameters = rewardNavigationParameter;
                
                if (GetChallengeCount(ChallengeStatus.Available) != 0 || 
                    GetChallengeCount(ChallengeStatus.History) != 0)
                {
                    RunProcessLaunchParameter();
                    return;
                }
            }

            FeatureSeenEvent.Instance.Publish(FeatureNames.RewardsV3);
            // Selects the default available tab only when neither the in-progress nor the history
            // panel is showing, so a tab already on screen is not overridden.
            if (InProgressVisibility != Visibility.Visible && HistoricalVisibility != Visibility.Visible)
            {
                RewardSubMenuChanged.Publish(FeatureNames.RewardsV3);
            }

            ModuleChangeEvent.Publish(new ModuleInfo(FeatureNames.RewardsV3, string.Empty));
            // The order matters. Refresh requests go out first, and RunProcessLaunchParameter then
            // waits on the completion sources that the callbacks for those requests signal.
            RefreshAllChallenges();
            GetRewards360Report();
            RunProcessLaunchParameter();

            // Runs before HasSeenRewards is set to true, so the automatic tutorial opens only on
            // the first visit the store has recorded.
            AutoLaunchTutorialAsAppropriate();

            _rewardsStore.HasSeenRewards = true;
        }

        public void AutoLaunchTutorialAsAppropriate()
        {
            var hasSeenBeforeTheRewards = _rewardsStore.HasSeenRewards;
            if (!hasSeenBeforeTheRewards)
            {
                StartTutorial();
            }
        }

        /// <summary>
        /// Setting false before true ensures SetProperty raises a change when the tutorial is
        /// already open. It also reloads TutorialTips before the view reopens it.
        /// </summary>
        public void StartTutorial()
        {
            IsTutorialOpen = false;
            PopulateTutorial();
            IsTutorialOpen = true;
        }

        /// <summary>
        /// The optional callback runs after the tutorial closes and before TutorialExitedEvent is
        /// published.
        /// </summary>
        public void TutorialExit(Action unsubTutorialScaling = null)
        {
            IsTutorialOpen = false;
            unsubTutorialScaling?.Invoke();
            _eventAggregator.GetEvent<TutorialExitedEvent>().Publish();
        }

        /// <summary>
        /// Blocks the calling thread on the toggle's IsEnabledTask. When the toggle is off,
        /// TutorialTips becomes an empty collection, not null.
        /// </summary>
        private void PopulateTutorial()
        {
            var tutorials = new ObservableCollection<TutorialTip>();

            if (new Core.Utilities.Features.RewardsFeatureToggle().IsEnabledTask.GetAwaiter().GetResult())
            {
                // The scale value is read once and shared by all four tips, so they render at the
                // same scale.
                var tutorialScaleValue = TutorialScaleEvent.TutorialScaleValue;
                tutorials.Add(new TutorialTip(tutorialScaleValue)
                {
                    Name = "TutorialRewardsAvailableRewards",
                    Description = Properties.Resources.RewardsTutorial_ChooseYourPath_Description,
                    Heading = Properties.Resources.RewardsTutorial_ChooseYourPath_Heading,
                    Image = new BitmapImage(
                        new Uri(
                            "pack://application:,,,/IXVEVO.Omen.RewardsModule;component/Assets/Tutorials/Tip_ChooseYourPath.png",
                            UriKind.Absolute)),
                    PreferredPlacement = TutorialTipPlacementMode.Bottom
                });

                tutorials.Add(new TutorialTip(tutorialScaleValue)
                {
                    Name = "TutorialsRewardsChallenges",
                    Description = Properties.Resources.RewardsTutorial_DiscoverNewGames_Description,
                    Heading = Properties.Resources.RewardsTutorial_DiscoverNewGames_Heading,
                    Image = new BitmapImage(
                        new Uri(
                            "pack://application:,,,/IXVEVO.Omen.RewardsModule;component/Assets/Tutorials/Tip_DiscoverNewGames.png",
                            UriKind.Absolute)),
                    PreferredPlacement = TutorialTipPlacementMode.Left
                });

                tutorials.Add(new TutorialTip(tutorialScaleValue)
                {
                    Name = "TutorialsRewardsTrackProgress",
                    Description = Properties.Resources.RewardsTutorial_KeepTrackOfYourProgress_Description,
                    Heading = Properties.Resources.RewardsTutorial_KeepTrackOfYourProgress_Heading,
                    Image = new BitmapImage(
                        new Uri(
                            "pack://application:,,,/IXVEVO.Omen.RewardsModule;component/Assets/Tutorials/Tip_KeepTrackOfYourProgress.png",
                            UriKind.Absolute)),
                    PreferredPlacement = TutorialTipPlacementMode.Bottom
                });

                tutorials.Add(new TutorialTip(tutorialScaleValue)
                {
                    Name = "TutorialsRewardsMyRewards",
                    Description = Properties.Resources.RewardsTutorial_ReapTheRewards_Description,
                    Heading = Properties.Resources.RewardsTutorial_ReapTheRewards_Heading,
                    Image = new BitmapImage(
                        new Uri(
                            "pack://application:,,,/IXVEVO.Omen.RewardsModule;component/Assets/Tutorials/Tip_ReapTheRewards.png",
                            UriKind.Absolute)),
                    PreferredPlacement = TutorialTipPlacementMode.Bottom
                });
            }

            TutorialTips = tutorials;
        }

        #endregion Public Methods

        #region Private Events

        /// <summary>
        /// Maps a sub-menu id to a tab. The general rewards id picks the rewards or challenges
        /// sub-view from IsOnAvailableRewards, and any unknown id leaves the tab unchanged. The
        /// display is refreshed every time. Analytics are sent only when the tab actually changed:
        /// going from in-progress to completed sends RewardsDashboardCompleteView with
        /// ClickCompleteTab.
        /// </summary>
        internal void OnRewardsSubMenuChanged(string subMenu)
        {
            LoggingExtensions.LogTrace(this, $"subMenu: {subMenu}", nameof(OnRewardsSubMenuChanged));
            string prevView = _currentRewardsTab;
            string analyticsScreenPath = string.Empty;
            RewardsAnalytics.EventActionNames prevViewEvent = RewardsAnalytics.EventActionNames.ClickNewTab;
            switch (subMenu)
            {
                case FeatureNames.RewardsV3:
                    if (IsOnAvailableRewards)
                    {
                        analyticsScreenPath = RewardsAnalytics.RewardsDashboardNewView;
                        _currentRewardsTab = FeatureView.AvailableRewards;
                        prevViewEvent = RewardsAnalytics.EventActionNames.ClickNewTab;
                    }
                    else
                    {
                        analyticsScreenPath = RewardsAnalytics.RewardsDashboardChallenges;
                        _currentRewardsTab = FeatureView.AvailableChallenges;
                        prevViewEvent = RewardsAnalytics.EventActionNames.ClickChallengesTab;
                    }
                    break;
                case FeatureView.InProgressRewards:
                    analyticsScreenPath = RewardsAnalytics.RewardsDashboardInProgressView;
                    prevViewEvent = RewardsAnalytics.EventActionNames.ClickInProgressTab;
                    _currentRewardsTab = FeatureView.InProgressRewards;
                    break;
                case FeatureView.CompletedRewards:
                    analyticsScreenPath = RewardsAnalytics.RewardsDashboardCompleteView;
                    prevViewEvent = RewardsAnalytics.EventActionNames.ClickCompleteTab;
                    _currentRewardsTab = FeatureView.CompletedRewards;
                    break;
            }
            RefreshDisplayState();

            if (!string.IsNullOrEmpty(analyticsScreenPath) && _currentRewardsTab != prevView)
            {
                RewardsAnalytics.TrackRewardsDashboardViewChange(analyticsScreenPath, prevViewEvent).ConfigureAwait(false);
            }
        }

        #endregion Private Events

        #region Private Methods

        /// <summary>
        /// Returns false for a null or empty list. A game matches when the challenge has the Omen
        /// id, shares the game's GameData id, or has the game's FriendlyName ignoring case. For
        /// example, challenge GameId 42 matches an app whose GameData.GameId is 42. Otherwise only
        /// apps whose AppType is not "game" can match, through an executable name equal to a
        /// challenge process or package name.
        /// </summary>
        private static bool IsGameInstalled(List<App> games, ChallengeItem challengeItem)
        {
            return games?.Exists(
                game =>
                {
                    if (challengeItem.Challenge.GameId != OMEN_GAME_ID &&
                                    challengeItem.Challenge.GameId != game.GameData?.GameId &&
                        !challengeItem.Challenge.GameName.Equals(game.FriendlyName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return game.AppType != "game" && game.GetExecutableNames().Any(
                            appExecutableName =>
                            {
                                if (!string.IsNullOrEmpty(appExecutableName))
                                {
                                    return challengeItem.Challenge.ProcessNames?.Any(
                                        challengeProcessName =>
                                            String.Equals(
                                                   appExecutableName, 
                                                   challengeProcessName, 
                                                   StringComparison.InvariantCultureIgnoreCase)) == true ||
                                           challengeItem.Challenge.PackageNames?.Any(
                                               challengePackage =>
                                                   String.Equals(
                                                       appExecutableName, 
                                                       challengePackage, 
                                                       StringComparison.InvariantCultureIgnoreCase)) == true;
                                }
                                return false;
                            });
                    }
                    return true;
                }) ?? false;
        }

        /// <summary>
        /// A result counts as successful only when it reports no error and carries a non-null
        /// Result. Every refresh handler checks this before touching the collections.
        /// </summary>
        private static bool IsSuccessfulRewardsCallbackResult<TResult>(
            ref RewardsCallbackResult<TResult> rewardsCallbackResult)
        {
            return !rewardsCallbackResult.HasError && rewardsCallbackResult.Result != null;
        }

        /// <summary>
        /// Prize is compared with == on the interface type, not with RewardsPrizeComparer. A lookup
        /// therefore finds only a group that holds the same prize object.
        /// </summary>
        private static bool PrizeAndChallengeTypeAreEqual(AvailablePrizeChallenges x, AvailablePrizeChallenges y)
        {
            return x.Prize == y.Prize && x.ChallengeType == y.ChallengeType;
        }

        /// <summary>
        /// Only sends requests; the five results arrive later through the RewardsNotifyPipeManager
        /// events handled in this class. Being static, it can be called from the background task in
        /// OnLocationUpdated.
        /// </summary>
        private static void RefreshAllChallenges()
        {
            LoggingExtensions.LogTrace(nameof(RewardsDashboardControlV3ViewModel), string.Empty, nameof(RefreshAllChallenges));
            RewardsCommandPipeUtility.RefreshAvailablePrizesWithChallenges();
            RewardsCommandPipeUtility.RefreshAvailableChallengesWithPrizes();
            RewardsCommandPipeUtility.RefreshAvailableChallenges();
            RewardsCommandPipeUtility.RefreshActiveChallenges();
            RewardsCommandPipeUtility.RefreshHistoryChallenges();
        }

        /// <summary>
        /// Appends without a position. Available items fill the hero list up to three and then go
        /// to the overflow list. Active items hide the value proposition and join a game group.
        /// History items go to the list chosen by prize status, and only if ShouldAddHistoryItem
        /// allows it.
        /// </summary>
        private void AddIntoChallenges(ChallengeStatus challengeStatus, ChallengeItem challengeItem)
        {
            switch (challengeStatus)
            {
                case ChallengeStatus.Available:
                {
                    lock (_availableHeroChallengeItemsLock)
                    {
                        if (AvailableHeroChallengeItems.Count < HERO_COUNT_DEFAULT)
                        {
                            AvailableHeroChallengeItems.Add(challengeItem);
                        }
                        else
                        {
                            lock (_availableChallengeItemsLock)
                            {
                                AvailableChallengeItems.Add(challengeItem);
                            }
                        }
                    }
                    break;
                }
                case ChallengeStatus.Active:
                    ValuePropVisibility = Visibility.Hidden;
                    AddToInProgressChallengeGroupedItems(challengeItem);
                    break;
                case ChallengeStatus.History:
                {
                    var collection = GetCompletedChallengeItemCollection(challengeItem);
                    if (ShouldAddHistoryItem(collection, challengeItem))
                    {
                        collection.Add(challengeItem);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Challenges without a GameName are skipped because groups are keyed by that name. Every
        /// game the mapping returns is tried, but the lookup uses the challenge's GameName. If two
        /// mapped games serve challenge "X", the first creates the "X" group and the second only
        /// makes sure the challenge is in it.
        /// </summary>
        private void AddToInProgressChallengeGroupedItems(ChallengeItem challengeItem)
        {
            if(string.IsNullOrEmpty(challengeItem.Challenge.GameName))
            {
                return;
            }
            var gameList = _activeRewardGameMapping.GetGamesByChallenge(challengeItem.Challenge);
            // With no mapped game, a placeholder App carrying the dummy and default ids stands in,
            // so the challenge still gets a group.
            if (gameList.Count == 0)
            {
                gameList.Add(new App
                {
                    ID = DUMMY_GAME_ID,
                    GameData = new GameData
                    {
                        GameId = DEFAULT_GAME_ID
                    }
                });
            }
            foreach (var game in gameList)
            {
                if (!_gameWithChallengesMap.TryGetValue(challengeItem.Challenge.GameName, out var gameWithChallenges))
                {
                    // Fills a missing FriendlyName from the challenge's game name so the new group
                    // has a name.
                    if (string.IsNullOrEmpty(game.FriendlyName))
                    {
                        game.FriendlyName = challengeItem.Challenge.GameName;
                    }
                    gameWithChallenges = new GameWithChallenges(
                        game,
                        challengeItem.CoverImageUrl);
                    _gameWithChallengesMap.Add(
                        challengeItem.Challenge.GameName,
                        gameWithChallenges);
                    InProgressChallengeGroupedItems.Add(gameWithChallenges);
                }
                if (!gameWithChallenges.Challenges.Contains(challengeItem))
                {
                    gameWithChallenges.Challenges.Add(challengeItem);
                }
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs synchronously, so the caller on the pipe thread continues only
        /// after the group has been placed. _prizeChallenges is updated right after this call.
        /// </summary>
        private void AddToPrizeChallenges(AvailablePrizeChallenges availablePrizeChallenge)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                () =>
                {
                    lock (_availableHeroPrizeChallengesLock)
                    {
                        // If Hero count did not fill then append new one to hero list.
                        if (AvailableHeroPrizeChallenges.Count < HERO_COUNT_DEFAULT)
                        {
                            AvailableHeroPrizeChallenges.Add(availablePrizeChallenge);
                        }
                        // Otherwise Append the item into available list.
                        else
                        {
                            lock (_availablePrizeChallengesLock)
                            {
                                AvailablePrizeChallenges.Add(availablePrizeChallenge);
                            }
                        }
                    }
                }));
        }

        /// <summary>
        /// For each game name in the report, flags the first app whose friendly name equals it or
        /// whose tracked process name contains it, ignoring case. A report entry "fortnite" matches
        /// a process name "FortniteClient.exe". The inner break flags one app per report entry.
        /// Flags are only ever set here, never cleared.
        /// </summary>
        private void CheckRewards(List<App> apps)
        {
            if (_rewardsReport.GamesThatHaveChallenges?.Count > 0)
            {
                foreach (var game in _rewardsReport.GamesThatHaveChallenges)
                {
                    var gameThatHasChallenge = game.ToLowerInvariant();
                    foreach (var app in apps)
                    {
                        if (app.FriendlyName.ToLowerInvariant().Equals(gameThatHasChallenge) ||
                            (!app.ProcessNameToTrack.IsNullOrEmpty() && 
                             app.ProcessNameToTrack.ToLowerInvariant().Contains(gameThatHasChallenge)))
                        {
                            app.HasReward = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called on navigation away and on logout. The hero prize list is emptied one item at a
        /// time with RemoveAt, so each removal raises its own Remove change and
        /// OnCollectionChangedHandler runs for each.
        /// </summary>
        private void ClearChallenges()
        {
            LoggingExtensions.LogTrace(this, string.Empty, nameof(ClearChallenges));

            lock (_availableHeroChallengeItemsLock)
            {
                AvailableHeroChallengeItems.Clear();
                lock (_availableChallengeItemsLock)
                {
                    AvailableChallengeItems.Clear();
                }
            }

            lock (_availableHeroPrizeChallengesLock)
            {
                lock (_availablePrizeChallengesLock)
                {
                    AvailablePrizeChallenges.Clear();
                    while (AvailableHeroPrizeChallenges.Count > 0)
                    {
                        AvailableHeroPrizeChallenges.RemoveAt(0);
                    }
                    _prizeChallenges.Clear();
                    _availableChallenges.Clear();
                }
            }
            AvailableChallengeRewards.Clear();
            InProgressChallengeGroupedItems.Clear();
            _gameWithChallengesMap.Clear();
            CompletedChallengeItems.Clear();
            CompletedViewedChallengeItems.Clear();
            PendingSweepstakesChallengeItems.Clear();
            ExpiredChallengeItems.Clear();
        }

        /// <summary>
        /// Shows the error panel and disables the toolbar, tooltip and available content.
        /// HidePrizeError reverses exactly these four settings.
        /// </summary>
        private void DisplayAvailableControlError()
        {
            PrizeErrorVisibility = Visibility.Visible;
            IsAvailableToolbarEnabled = false;
            IsJoinOrRegisterTooltipEnabled = false;
            IsAvailableRewardsContentEnabled = false;
        }

        /// <summary>
        /// Switches to the challenges sub-view. The analytics call is started without being
        /// awaited.
        /// </summary>
        private void ExecuteAvailableChallenges()
        {
            RewardsAnalytics.TrackRewardsDashboardViewChange(RewardsAnalytics.RewardsDashboardChallenges, RewardsAnalytics.EventActionNames.ClickChallengesTab).ConfigureAwait(false);
            IsOnAvailableRewards = false;
            UpdateAvailableSubMenuViewDisplay();
        }

        private void ExecuteAvailableRewards()
        {
            RewardsAnalytics.TrackRewardsDashboardViewChange(RewardsAnalytics.RewardsDashboardNewView, RewardsAnalytics.EventActionNames.ClickNewTab).ConfigureAwait(false);
            IsOnAvailableRewards = true;
            UpdateAvailableSubMenuViewDisplay();
        }

        /// <summary>
        /// An empty view name sends the feature to its default view; ExecuteGoToCompleted and
        /// ExecuteGoTrackProgress name a specific tab.
        /// </summary>
        private void ExecuteGoNew()
        {
            FeatureInitiatedNavigationEvent.Instance.Publish(
                new FeatureInitiatedNavigationEventArgs(FeatureNames.RewardsV3, string.Empty));
        }

        private void ExecuteGoToCompleted()
        {
            FeatureInitiatedNavigationEvent.Instance.Publish(
                new FeatureInitiatedNavigationEventArgs(
                    FeatureNames.RewardsV3, 
                    FeatureView.CompletedRewards));
        }

        private void ExecuteGoTrackProgress()
        {
            FeatureInitiatedNavigationEvent.Instance.Publish(
                new FeatureInitiatedNavigationEventArgs(
                    FeatureNames.RewardsV3,
                    FeatureView.InProgressRewards));
        }

        /// <summary>
        /// Handlers attached here are tied to the view's Loaded and Unloaded pair, while the
        /// refresh callbacks stay attached from the constructor. Both timers first fire after one
        /// second and then every second.
        /// </summary>
        private void ExecuteLoaded()
        {
            JoinOrRegisterTooltipVisibility = _occCommonStore.IsLoggedIn ? Visibility.Collapsed : Visibility.Visible;
            LogoutUtilitiesHolder.Instance.UserLoggedOutEvent += OnUserLoggedOut;
            RewardsNotifyPipeManager.OnLocationUpdated += OnLocationUpdated;
            RewardsNotifyPipeManager.OnJoinChallenge += OnJoinChallenge;
            RewardsNotifyPipeManager.OnResendPrizeEmail += OnResendPrizeEmail;
            RewardsNotifyPipeManager.OnChallengesUpdated += OnChallengesUpdated;
            RewardsNotifyPipeManager.OnNotifyRewards360Report += OnNotify360Rewards;
            _updateRemainingTimeTimer = new Timer(OnUpdateRemainingTimeTimerTick, null, 1000, 1000);
            _updateTimeUntilDrawingTimer = new Timer(OnUpdateTimeUntilDrawingTimer, null, 1000, 1000);
            TutorialStartEvent.Instance.Subscribe(IsTutorialOpenHandler);
        }

        private void ExecuteUnloaded()
        {
            LogoutUtilitiesHolder.Instance.UserLoggedOutEvent -= OnUserLoggedOut;
            RewardsNotifyPipeManager.OnLocationUpdated -= OnLocationUpdated;
            RewardsNotifyPipeManager.OnResendPrizeEmail -= OnResendPrizeEmail;
            RewardsNotifyPipeManager.OnChallengesUpdated -= OnChallengesUpdated;
            RewardsNotifyPipeManager.OnJoinChallenge -= OnJoinChallenge;
            RewardsNotifyPipeManager.OnNotifyRewards360Report -= OnNotify360Rewards;
            _updateRemainingTimeTimer?.Dispose();
            _updateTimeUntilDrawingTimer?.Dispose();
            TutorialStartEvent.Instance.Unsubscribe(IsTutorialOpenHandler);
        }

        /// <summary>
        /// Looks up the live group by prize object and challenge type, first among the heroes and
        /// then among the overflow groups. If the group is gone, for example because its last
        /// challenge moved to in progress, nothing happens and no analytics are sent.
        /// </summary>
        private void ExecuteViewDetailsCommand(AvailablePrizeChallenges availablePrizeChallenges)
        {
            var prizeChallengesItem = SearchChallengesForPrizeHelper(
                                        this.AvailableHeroPrizeChallenges,
                                        availablePrizeChallenges,
                                        this._availableHeroPrizeChallengesLock) ??
                                    SearchChallengesForPrizeHelper(
                                        this.AvailablePrizeChallenges,
                                        availablePrizeChallenges,
                                        this._availablePrizeChallengesLock);
            if (prizeChallengesItem == null)
            {
                return;
            }
            Core.Analytics.AnalyticsLocator.AnalyticsService.AnaLibTrackEvent.TrackRewardsDetailsClick(availablePrizeChallenges.Prize.DisplayName).ConfigureAwait(false);
            NavigateToRewardDetails(prizeChallengesItem);
        }

        /// <summary>
        /// Counts differ by status. Available counts prize groups, not challenge items, so 3 hero
        /// groups and 5 overflow groups give 8. Active counts game groups, not challenges. History
        /// adds up all four history lists. Any other status gives 0.
        /// </summary>
        private int GetChallengeCount(ChallengeStatus challengeStatus)
        {
            int challengeCount;
            switch (challengeStatus)
            {
                case ChallengeStatus.Available:
                    lock (_availableHeroPrizeChallengesLock)
                    {
                        lock (_availablePrizeChallengesLock)
                        {
                            challengeCount = AvailableHeroPrizeChallenges.Count + AvailablePrizeChallenges.Count;
                        }
                    }
                    break;
                case ChallengeStatus.Active:
                    return InProgressChallengeGroupedItems.Count;
                case ChallengeStatus.History:
                    return CompletedChallengeItems.Count +
                           ExpiredChallengeItems.Count +
                           PendingSweepstakesChallengeItems.Count +
                           CompletedViewedChallengeItems.Count;
                default:
                    return 0;
            }
            return challengeCount;
        }

        /// <summary>
        /// Returns a combined position for available items: hero positions 0 to 2, and overflow
        /// positions offset by the hero count. With three heroes, an overflow item at index 2
        /// reports 5. History returns the position inside the list chosen by prize status. Active
        /// and other statuses return -1.
        /// </summary>
        private int GetChallengeIndexOf(ChallengeStatus challengeStatus, ChallengeItem challengeItem)
        {
            int index = -1;
            switch (challengeStatus)
            {
                case ChallengeStatus.Available:
                    lock (_availableHeroChallengeItemsLock)
                    {
                        index = AvailableHeroChallengeItems.IndexOf(challengeItem);
                        if (index == -1)
                        {
                            lock (_availableChallengeItemsLock)
                            {
                                index = AvailableChallengeItems.IndexOf(challengeItem);
                            }

                            if (index != -1)
                            {
                                index += AvailableHeroChallengeItems.Count;
                            }
                        }
                    }
                    break;
                case ChallengeStatus.History:
                    index = GetCompletedChallengeItemCollection(challengeItem).IndexOf(challengeItem);
                    break;
            }

            return index;
        }

        /// <summary>
        /// Pending goes to the sweepstakes list. Won goes to the unviewed or viewed list, depending
        /// on whether the store has recorded the instance id. Every other status, such as Lost,
        /// goes to the expired list.
        /// </summary>
        private ObservableCollection<ChallengeItem> GetCompletedChallengeItemCollection(ChallengeItem challengeItem)
        {
            var rewardsPrizeStatus = RewardsUtility.GetChallengeStatus(challengeItem.Challenge);
            if (rewardsPrizeStatus == RewardsPrizeStatus.Pending)
            {
                return PendingSweepstakesChallengeItems;
            }
            if (rewardsPrizeStatus == RewardsPrizeStatus.Won)
            {
                if (!HasChallengeBeenViewed(challengeItem.Challenge.ChallengeInstanceId))
                {
                    return CompletedChallengeItems;
                }
                return CompletedViewedChallengeItems;
            }
            return ExpiredChallengeItems;
        }

        /// <summary>
        /// Double-checked locking loads the game list from the database at most once while it has
        /// entries. An empty result is retried on the next call because the emptiness check runs
        /// again.
        /// </summary>
        private List<App> GetGameList()
        {
            if (IsGamesEmptyOrNull())
            {
                lock (_gameListLock)
                {
                    if (IsGamesEmptyOrNull())
                    {
                        _gameList = _gamesService.GetAppsFromDatabase();
                    }
                }
            }
            return _gameList;
        }

        private void GetRewards360Report()
        {
            RewardsCommandPipeUtility.GetRewards360Report();
        }

        private bool HasChallengeBeenViewed(string challengeInstanceId)
        {
            return _rewardsStore.ViewedRewards.Contains(challengeInstanceId);
        }

        /// <summary>
        /// Clears the loading flag and tells the shell to hide its loader, under the same lock that
        /// RefreshDisplayState holds.
        /// </summary>
        private void HideLoader()
        {
            lock (_refreshLock)
            {
                _isLoading = false;
                HideLoaderEvent.Publish();
            }
        }

        private void HidePrizeError()
        {
            PrizeErrorVisibility = Visibility.Hidden;
            IsAvailableToolbarEnabled = true;
            IsJoinOrRegisterTooltipEnabled = true;
            IsAvailableRewardsContentEnabled = true;
        }

        /// <summary>
        /// For available items, a combined index below three replaces a hero slot. Otherwise the
        /// overflow position is index minus three: with 4 overflow items, index 5 inserts at 2.
        /// Active items are grouped by game, ignoring the index. History inserts at the given
        /// index, so the index must not exceed that list's count.
        /// </summary>
        private void InsertIntoChallenges(ChallengeStatus challengeStatus, int index, ChallengeItem challengeItem)
        {
            switch (challengeStatus)
            {
                case ChallengeStatus.Available:
                {
                    if (index < HERO_COUNT_DEFAULT)
                    {
                        ReplaceHeroChallenge(index, challengeStatus, challengeItem);
                    }
                    else
                    {
                        // Targets at or beyond the last overflow position append to the end
                        // instead of inserting.
                        if(index - 3 < AvailableChallengeItems.Count - 1)
                        {
                            AvailableChallengeItems.Insert(index - 3, challengeItem);
                        }
                        else
                        {
                            AvailableChallengeItems.Add(challengeItem);
                        }
                    }
                    break;
                }
                case ChallengeStatus.Active:
                    AddToInProgressChallengeGroupedItems(challengeItem);
                    break;
                case ChallengeStatus.History:
                {
                    var collection = GetCompletedChallengeItemCollection(challengeItem);
                    if (ShouldAddHistoryItem(collection, challengeItem))
                    {
                        collection.Insert(index, challengeItem);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Treats null and empty the same, so GetGameList reloads in either case.
        /// </summary>
        private bool IsGamesEmptyOrNull()
        {
            return this._gameList == null || this._gameList.Count == 0;
        }

        /// <summary>
        /// Moves an available item by combined index. If either end is in the hero range, the move
        /// becomes an insert plus a removal. Insert goes first when moving down the list, so the
        /// higher target does not shift fromIndex; removal goes first when moving up. A move from 5
        /// to 4 stays in the overflow list as Move(2, 1). Out-of-range overflow indexes are
        /// ignored.
        /// </summary>
        private void MoveWithinChallenges(
            ChallengeStatus challengeStatus, int fromIndex, int toIndex, ChallengeItem challengeItem)
        {
            if(fromIndex == toIndex)
            {
                return;
            }
            switch (challengeStatus)
            {
                case ChallengeStatus.Available:
                {
                    if (fromIndex < HERO_COUNT_DEFAULT || toIndex < HERO_COUNT_DEFAULT)
                    {
                        if (fromIndex < toIndex)
                        {
                            InsertIntoChallenges(challengeStatus, toIndex, challengeItem);
                            RemoveAtFromChallenges(challengeStatus, fromIndex);
                        }
                        else
                        {
                            RemoveAtFromChallenges(challengeStatus, fromIndex);
                            InsertIntoChallenges(challengeStatus, toIndex, challengeItem);
                        }
                    }
                    else
                    {
                        var x = fromIndex - HERO_COUNT_DEFAULT;
                        var y = toIndex - HERO_COUNT_DEFAULT;
                        int zeroBase = AvailableChallengeItems.Count - 1;
                        if (x >= 0 && x <= zeroBase && y >= 0 && y <= zeroBase) 
                        {
                            AvailableChallengeItems.Move(x, y);
                        }
                    }
                    break;
                }
                case ChallengeStatus.History:
                {
                    var collection = GetCompletedChallengeItemCollection(challengeItem);
                    collection.Move(fromIndex, toIndex);
                    break;
                }
            }
        }

        /// <summary>
        /// Passes the group to the detail view under "AVAILABLE_PRIZE_CHALLENGES_KEY" in the
        /// feature region.
        /// </summary>
        private void NavigateToRewardDetails(AvailablePrizeChallenges availablePrizeChallenges)
        {
            NavigationParameters navParameters = new NavigationParameters();
            navParameters.Add("AVAILABLE_PRIZE_CHALLENGES_KEY", availablePrizeChallenges);
            _regionManager.RequestNavigate(CommonRegionConsts.FeatureRegion, FeatureView.RewardDetailControl, navParameters);
        }

        /// <summary>
        /// Called first for every refreshed item, with the status of the refresh it came from. The
        /// caller runs on the UI dispatcher, so the CurrentDispatcher.Invoke below runs inline. An
        /// active refresh takes the challenge out of all available structures. A history refresh
        /// takes it out of the in-progress groups.
        /// </summary>
        private void OnChallengePromoted(ChallengeStatus prevStatus, ChallengeItem challengeItem)
        {
            ChallengeStatus? nextStatus = null;
            //If the challenge is In Progress, remove it from Available.
            if (prevStatus == ChallengeStatus.Active)
            {
                // Published for every item of an active refresh, before any check on whether the
                // challenge was available.
                LearnMoreDialogClosedEvent.Publish(true);
                Dispatcher.CurrentDispatcher.Invoke(
                    () =>
                    {
                        if (_prizeChallenges.TryGetValue(challengeItem.Challenge.Prize, out HashSet<ChallengeItem> existingItems))
                        {
                            if (existingItems.Contains(challengeItem))
                            {
                                existingItems.Remove(challengeItem);
                                foreach (var availablePrizeChallenge in _availableChallenges)
                                {
                                    if (ComparerUtils.RewardsPrizeComparer.Equals(
                                            availablePrizeChallenge.Prize,
                                            challengeItem.Challenge.Prize))
                                    {
                                        availablePrizeChallenge.Challenges.Remove(challengeItem);
                                        break;
                                    }
                                }
                            }
                            // Breaking right after Remove ends the enumeration before the changed
                            // collection is read again. Only the first matching reward is removed.
                            foreach (var availableChallengeReward in AvailableChallengeRewards)
                            {
                                if (availableChallengeReward.Challenge.Equals(challengeItem))
                                {
                                    AvailableChallengeRewards.Remove(availableChallengeReward);
                                    break;
                                }
                            }

                            RemoveChallengeFromReward(AvailablePrizeChallenges, challengeItem, ChallengeLocation.Regular);
                            RemoveChallengeFromReward(AvailableHeroPrizeChallenges, challengeItem, ChallengeLocation.Hero);

                            // Once no challenge is left for the prize, the prize key and its group
                            // are dropped from every list, and the dashboard is requested again in
                            // the feature region.
                            if (existingItems.Count == 0)
                            {
                                _prizeChallenges.Remove(challengeItem.Challenge.Prize);
                                for (var index = 0; index < _availableChallenges.Count; index++)
                                {
                                    var availablePrizeChallenge = _availableChallenges[index];
                                    if (ComparerUtils.RewardsPrizeComparer.Equals(
                                            availablePrizeChallenge.Prize, 
                                            challengeItem.Challenge.Prize))
                                    {
                                        _availableChallenges.Remove(availablePrizeChallenge);

                                        lock (_availableHeroPrizeChallengesLock)
                                        {
                                            AvailableHeroPrizeChallenges.Remove(availablePrizeChallenge);
                                            lock (_availablePrizeChallengesLock)
                                            {
                                                AvailablePrizeChallenges.Remove(availablePrizeChallenge);
                                            }
                                        }
                                    }
                                }
                                _regionManager.RequestNavigate(CommonRegionConsts.FeatureRegion, FeatureView.RewardsV3);
                            }
                        }
                    }, DispatcherPriority.Normal);
            }
            else if(prevStatus == ChallengeStatus.History)
            {
                nextStatus = ChallengeStatus.Active;
                // Scans every game group and removes the first instance-equal challenge in each. A
                // group left empty is removed with its map entry, and the scan stops there.
                if (!string.IsNullOrEmpty(challengeItem.Challenge.GameName))
                {
                    for (int i = 0, iz = InProgressChallengeGroupedItems.Count; i < iz; i++)
                    {
                        var gameWithChallenges = InProgressChallengeGroupedItems[i];
                        for(int j = 0, jz = gameWithChallenges.Challenges.Count; j < jz; j++)
                        {
                            var eachChallengeItem = gameWithChallenges.Challenges[j];
                            if(ComparerUtils.ChallengeInstanceComparer.Equals(eachChallengeItem, challengeItem))
                            {
                                gameWithChallenges.Challenges.RemoveAt(j);
                                break;
                            }
                        }
                        if(gameWithChallenges.Challenges.Count == 0)
                        {
                            InProgressChallengeGroupedItems.RemoveAt(i);
                            _gameWithChallengesMap.Remove(challengeItem.Challenge.GameName);
                            break;
                        }
                    }
                }
            }
            if (nextStatus != null)
            {
                int index = GetChallengeIndexOf((ChallengeStatus)nextStatus, challengeItem);
                if (index != -1)
                {
                    RemoveAtFromChallenges((ChallengeStatus)nextStatus, index);
                }
            }
        }

        /// <summary>
        /// Moves update processing off the pipe callback thread; OnNotifyUpdateChallenges then
        /// marshals its work to the dispatcher.
        /// </summary>
        private void OnChallengesUpdated(
            object sender, 
            RewardsCallbackResult<List<IRewardsChallenge>> rewardsCallbackResult)
        {
            Task.Run(() => OnNotifyUpdateChallenges(rewardsCallbackResult)).ConfigureAwait(false);
        }

        private void OnCollectionChangedHandler(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            RefreshDisplayState();
        }

        /// <summary>
        /// Handles a join result on the dispatcher. On success it merges the challenge into the
        /// active list, closes the learn-more dialog and sends the claim event for claimable
        /// prizes. On failure for a claimable prize it shows the error panel with that prize's
        /// image. After the dispatcher work, Pavilion Gaming devices also join every available
        /// challenge whose event names include the Pavilion joined event.
        /// </summary>
        private async void OnJoinChallenge(
            object sender, 
            RewardsCallbackResult<IRewardsChallenge> rewardsCallbackResult)
        {
            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(
                () =>
                {
                    RewardsUtility.OnChallengeJoinResponse(
                        _eventAggregator,
                        _dialogService, 
                        rewardsCallbackResult);
                    if (!rewardsCallbackResult.HasError)
                    {
                        OnRefreshActiveChallenge(rewardsCallbackResult.Result);
                        LearnMoreDialogClosedEvent.Publish(true);

                        var joinedChallenge = new ChallengeItem(
                            rewardsCallbackResult.Result,
                            _dialogService, 
                            _regionManager);
                        if (joinedChallenge.IsClaimablePrize)
                        {
                            RewardsEventPipeUtility.SendEvent(
                                RewardsSupportedEvents.ClaimPrizeEvent, 1).ConfigureAwait(false);
                        }
                        else
                        {
                            foreach (ChallengeItem challengeItem in AvailableChallengeItems)
                            {
                                if (challengeItem.Equals(rewardsCallbackResult.Result.EventNames))
                                {
                                    RewardsEventPipeUtility.SendEvent(
                                        RewardsSupportedEvents.PavilionGamingChallengeJoinedEvent, 1).ConfigureAwait(false);
                                }
                            }
                        }

                    }
                    else
                    {
                        var notJoinedChallenge = new ChallengeItem(
                            rewardsCallbackResult.Result,
                            _dialogService,
                            _regionManager);
                        if (notJoinedChallenge.IsClaimablePrize)
                        {
                            RewardsAnalytics.ClaimablePrizeNoLongerAvailable();
                            PrizeErrorImage = notJoinedChallenge.PrizeImage.AbsolutePath;
                            PrizeErrorText = Properties.Resources.ClaimablePrizeNoLongerAvailable.ToUpperInvariant();
                            PrizeErrorActionButtonText = Properties.Resources.BackToHome.ToUpperInvariant();
                            PrizeErrorVisibility = Visibility.Visible;
                        }
                    }

                }));

            if (Core.Model.Device.Models.DeviceModel.IsPavilionGaming)
            {
                foreach (var chItem in AvailableChallengeItems)
                {
                    foreach (var evN in chItem.Challenge.EventNames)
                    {
                        if (evN.Equals(RewardsSupportedEvents.PavilionGamingChallengeJoinedEvent))
                        {
                            RewardsCommandPipeUtility.JoinChallenge(chItem.Challenge);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-requests every list only when the status reports a geolocation. A null status counts
        /// as no geolocation.
        /// </summary>
        private void OnLocationUpdated(object sender, RewardsSdkStatus rewardsSdkStatus)
        {
            Task.Run(() =>
            {
                if (rewardsSdkStatus?.GeolocationStatus.HasGeolocation ?? false)
                {
                    RefreshAllChallenges();
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Replaces the report and rechecks the installed games only when the game-name list
        /// changed. SequenceEqual is order-sensitive, so ["a","b"] against ["b","a"] also triggers
        /// a recheck. This path reads games through GetGamesFromDatabase, not the cached list.
        /// </summary>
        private void OnNotify360Rewards(object sender, Rewards360Report rewards360Report)
        {
            if (_rewardsReport.GamesThatHaveChallenges == null || 
                !_rewardsReport.GamesThatHaveChallenges.SequenceEqual(rewards360Report.GamesThatHaveChallenges))
            {
                _rewardsReport = rewards360Report;
                CheckRewards(_gamesService.GetGamesFromDatabase());
            }
        }

        /// <summary>
        /// Each item is marshalled separately and awaited. Inside, return skips only that item, one
        /// already listed under ChallengeComparer, and the loop moves on. Items are only ever added
        /// here, so the list grows until ClearChallenges. After all items, the list is sorted with
        /// the game-aware comparer and the first entry is selected.
        /// </summary>
        private async void OnNotifyRefreshAvailableChallengesWithPrizes(
            object sender, 
            RewardsCallbackResult<List<IRewardsChallengesWithPrizes>> rewardsCallbackResult)
        {
            if (IsSuccessfulRewardsCallbackResult(ref rewardsCallbackResult))
            {
                var results = rewardsCallbackResult.Result;
                var gameList = GetGameList();
                foreach (var item in results)
                {
                    var challenge = new ChallengeItem(item.Challenge, _dialogService, _regionManager);
                    
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            foreach (var rewards in AvailableChallengeRewards)
                            {
                                if (ComparerUtils.ChallengeComparer.Equals(challenge, rewards.Challenge))
                                {
                                    return;
                                }
                            }

                            challenge.IsGameInstalled = IsGameInstalled(gameList, challenge);
                            var prizeChallenges = new ChallengeItem[item.PrizeChallenges.Length];
                            for (int j = 0; j < item.PrizeChallenges.Length; j++)
                            {
                                var prizeChallenge = new ChallengeItem(
                                    item.PrizeChallenges[j].Challenge,
                                    _dialogService,
                                    _regionManager);
                                prizeChallenge.IsGameInstalled = IsGameInstalled(gameList, prizeChallenge);
                                prizeChallenges[j] = prizeChallenge;
                            }
                            AvailableChallengeRewards.Add(
                                new AvailableChallengeReward(
                                    challenge,
                                    item.Prizes,
                                    prizeChallenges,
                                    challenge.IsGameInstalled));
                        }));
                }

                await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, 
                    new Action(() =>
                    {
                        AvailableChallengeRewards.Sort(
                            i => i, 
                            new ComparerUtils.AvailableChallengeRewardComparer(gameList));
                        if (AvailableChallengeRewards.Count > 0)
                        {
                            SelectedChallengeItem = AvailableChallengeRewards[0];
                        }
                    }));
            }
        }

        /// <summary>
        /// Runs on the pipe callback thread. Every challenge is first fed to the available mapping.
        /// A group is then built only for a prize not yet in _prizeChallenges that has at least one
        /// challenge. The group takes its type and commands from its first challenge and counts as
        /// installed if any of its challenges is installed. Changes to an already listed prize are
        /// not merged here.
        /// </summary>
        private void OnNotifyRefreshAvailablePrizesWithChallenges(
            object sender, 
            RewardsCallbackResult<List<IRewardsPrizesWithChallenges>> rewardsCallbackResult)
        {
            this.LogInfo("Processing Refresh Available Prizes with Challenges callback.", nameof(OnNotifyRefreshAvailablePrizesWithChallenges));
            if (IsSuccessfulRewardsCallbackResult(ref rewardsCallbackResult))
            {
                var gameList = GetGameList();
                var challenges = new List<IRewardsChallenge>();
                
                foreach (var rewardsPrizesWithChallenges in rewardsCallbackResult.Result)
                {
                    foreach (var rewardsChallenge in rewardsPrizesWithChallenges.Challenges)
                    {
                        challenges.Add(rewardsChallenge);
                    }
                }
                // Calls GetGameList again, which returns the same cached list as gameList unless
                // it was empty.
                _availableRewardGameMapping.Update(GetGameList(), challenges, true);
                foreach (var rewardsPrizesWithChallenges in rewardsCallbackResult.Result)
                {
                    if(!_prizeChallenges.ContainsKey(rewardsPrizesWithChallenges.Prize) &&
                        rewardsPrizesWithChallenges.Challenges.Length > 0)
                    {
                        var challengeItems = new HashSet<ChallengeItem>();
                        AvailablePrizeChallenges availablePrizeChallenges = null;
                        foreach(var item in rewardsPrizesWithChallenges.Challenges)
                        {
                            var challenge = new ChallengeItem(item, _dialogService, _regionManager);
                            if(availablePrizeChallenges == null)
                            {
                                availablePrizeChallenges = new AvailablePrizeChallenges(
                                    rewardsPrizesWithChallenges.Prize,
                                    challenge.TypeOfChallenge,
                                    ViewDetailsCommand,
                                    challenge.LearnMoreCommand,
                                    challenge.StartChallengeCommand);
                            }
                            challenge.IsGameInstalled = IsGameInstalled(gameList, challenge);
                            if (!availablePrizeChallenges.IsGameInstalled)
                            {
                                availablePrizeChallenges.IsGameInstalled =
                                    IsGameInstalled(gameList, challenge);
                            }
                            availablePrizeChallenges.Challenges.Add(challenge);
                            challengeItems.Add(challenge);
                        }
                        AddToPrizeChallenges(availablePrizeChallenges);
                        _prizeChallenges.Add(rewardsPrizesWithChallenges.Prize, challengeItems);
                    }
                }

                 // The source is completed at most once per visit. TrySetResult can fail only if
                 // another thread completed it between this check and the call.
                 this.LogInfo("Try notifying available refresh complete.", nameof(OnNotifyRefreshAvailablePrizesWithChallenges));
                if (_availableRefreshedTaskCompletionSource.Task.IsCompleted)
                {
                    this.LogInfo("Available refresh notification already done.", nameof(OnNotifyRefreshAvailablePrizesWithChallenges));
                    return;
                }

                // Before the Hero challenge is selected.
                if (!_availableRefreshedTaskCompletionSource.TrySetResult(null))
                {
                    this.LogError("Failed to notify available refresh done.", nameof(OnNotifyRefreshAvailablePrizesWithChallenges));
                }
            }
        }

        /// <summary>
        /// A failed result completes at once without touching the collections. Callers that chain a
        /// continuation still run it.
        /// </summary>
        private Task OnNotifyRefreshChallengesAction(
            ChallengeStatus challengeStatus,
            RewardsCallbackResult<List<IRewardsChallenge>> rewardsCallbackResult)
        {
            if (!IsSuccessfulRewardsCallbackResult(ref rewardsCallbackResult))
            {
                return Task.CompletedTask;
            }

            return OnNotifyRefreshChallengesAction(challengeStatus, rewardsCallbackResult.Result);

        }

        /// <summary>
        /// Rebuilds one status from a complete list. Each result is merged at its position on the
        /// dispatcher. A deep-link match is recorded: a challenge parameter by ChallengeStructureId
        /// when learn-more can run, a reward parameter by CampaignId on a won history item. For
        /// available and active, positions past the result count are trimmed. Active groups are
        /// then sorted, and any recorded link is acted on.
        /// </summary>
        private async Task OnNotifyRefreshChallengesAction(
            ChallengeStatus challengeStatus,
            List<IRewardsChallenge> result)
        {
            if (challengeStatus == ChallengeStatus.Available)
            {
                result = RewardsUtility.RemoveUnsupportedInAppChallenges(result);
            }

            if (challengeStatus == ChallengeStatus.Active)
            {
                // Sorts the caller's list in place by expiry, so OnRefreshChallenge receives
                // active items in that order.
                result.Sort(RewardsUtility.SortByExpiresTime);
            }

            // Listview and Image binding control should be modified in UI thread.
            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(
                () =>
                {
                    // Both flags are computed once, before the loop. After a match clears the
                    // parameter, launchChallengeItem is no longer null, so the casts below no
                    // longer run on the null parameter.
                    bool hasValidId = _launchRewardsNavigationParameters is ILaunchRewardNavigationParameter rewardParameter && rewardParameter.Id.IsNotNullOrEmpty();
                    bool hasValidChallengeStructureId = _launchRewardsNavigationParameters is ILaunchChallengeNavigationParameter challengeParameter && challengeParameter.Id.IsNotNullOrEmpty();

                    ChallengeItem launchChallengeItem = null;

                    for (int i = 0; i < result.Count; i++)
                    {
                        var challenge = result[i];
                        var challengeItem = new ChallengeItem(challenge, _dialogService, _regionManager);
                        OnRefreshChallenge(challengeStatus, challengeItem, i);

                        if (launchChallengeItem == null)
                        {
                            if (hasValidChallengeStructureId &&
                                challenge.ChallengeStructureId.Equals(((ILaunchChallengeNavigationParameter)_launchRewardsNavigationParameters).Id) && 
                                challengeItem.LearnMoreCommand.CanExecute())
                            {
                                _launchRewardsNavigationParameters = null;
                                launchChallengeItem = challengeItem;
                            }

                            if (hasValidId && 
                                challengeStatus == ChallengeStatus.History && 
                                challengeItem.PrizeStatus == RewardsPrizeStatus.Won && 
                                challenge.Prize.CampaignId.Equals(((ILaunchRewardNavigationParameter)_launchRewardsNavigationParameters).Id))
                            {
                                _launchRewardsNavigationParameters = null;
                                launchChallengeItem = challengeItem;
                            }
                        }
                    }

                    if (challengeStatus != ChallengeStatus.History)
                    {
                        // Removes from the end down to the result count so the remaining indexes
                        // stay valid. With 7 items and 5 results, index 6 goes first, then 5.
                        for (int i = GetChallengeCount(challengeStatus) - 1; i >= result.Count; i--)
                        {
                            RemoveAtFromChallenges(challengeStatus, i);
                        }
                    }

                    if (challengeStatus == ChallengeStatus.Active)
                    {
                        InProgressChallengeGroupedItems.Sort(
                            i => i,
                            ListSortDirection.Ascending);
                    }

                    SetHistoricalEmptyVisibilityStates();
                    if (launchChallengeItem != null)
                    {
                        // A reward link closes dialogs, switches to the completed tab and opens
                        // redemption for the won item. A challenge link closes dialogs and runs
                        // the item's learn-more command.
                        if (hasValidId)
                        {
                            RewardsUtility.HideAllDialogs(_eventAggregator);
                            // Don't need to do inapp for Sweepstake because the challenge will be removed from here after join.
                            ExecuteGoToCompleted();

                            var p = new NavigationParameters
                            {
                                { "ChallengeItemKey", launchChallengeItem }
                            };

                            _regionManager.RequestNavigate(CommonRegionConsts.FeatureRegion, FeatureView.RedemptionControl, p);
                        }
                        else if (hasValidChallengeStructureId)
                        {
                            RewardsUtility.HideAllDialogs(_eventAggregator);
                            launchChallengeItem.LearnMoreCommand.Execute();
                        }
                    }

                }));
        }

        /// <summary>
        /// Applies per-challenge change notices. An in-progress challenge goes through the active
        /// merge. A new one goes to available and any other status to history, at its current
        /// index, or at 0 when it is no longer listed.
        /// </summary>
        private async Task OnNotifyUpdateChallenges(
            RewardsCallbackResult<List<IRewardsChallenge>> rewardsCallbackResult)
        {
            if (!IsSuccessfulRewardsCallbackResult(ref rewardsCallbackResult))
            {
                return;
            }

            // Listview and Image binding control should be modified in UI thread.
            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(
                () =>
                {
                    foreach (var result in rewardsCallbackResult.Result)
                    {
                        RewardsPrizeStatus rewardsPrizeStatus = RewardsUtility.GetChallengeStatus(result);
                        if (rewardsPrizeStatus == RewardsPrizeStatus.InProgress)
                        {
                            OnRefreshActiveChallenge(result);
                        }
                        else
                        {
                            var challengeItem =
                                new ChallengeItem(result, _dialogService, _regionManager);
                            var challengeStatus = rewardsPrizeStatus == RewardsPrizeStatus.New
                                ? ChallengeStatus.Available
                                : ChallengeStatus.History;
                            int index = GetChallengeIndexOf(challengeStatus, challengeItem);
                            if(index == -1)
                            {
                                // If the item already been removed from the available rewards and we still receive the update notification
                                // Then we just put it into the first location.
                                index = 0;
                            }
                            OnRefreshChallenge(challengeStatus, challengeItem, index);
                        }
                    }

                }));
        }

        /// <summary>
        /// Rebuilds the full active list from the current groups. A challenge with matching
        /// structure and instance ids gets its progress updated in place and the new data used. A
        /// challenge that is not found is appended. The full active refresh then merges, trims and
        /// sorts. A challenge that sits in more than one group is listed once per group.
        /// </summary>
        private void OnRefreshActiveChallenge(IRewardsChallenge rewardsChallenge)
        {
            bool replaced = false;
            var challenges = new List<IRewardsChallenge>();
            foreach (var groupedItem in InProgressChallengeGroupedItems)
            {
                foreach(var challengeItem in groupedItem.Challenges)
                {
                    if (string.Equals(
                            challengeItem.Challenge.ChallengeStructureId,
                            rewardsChallenge.ChallengeStructureId) && 
                        string.Equals(
                            challengeItem.Challenge.ChallengeInstanceId,
                            rewardsChallenge.ChallengeInstanceId))
                    {
                        challengeItem.ChallengeProgress = 
                            ChallengeItem.GetChallengeProgressFromChallenge(rewardsChallenge);
                        challenges.Add(rewardsChallenge);
                        replaced = true;
                    }
                    else
                    {
                        challenges.Add(challengeItem.Challenge);
                    }
                }
            }

            if(!replaced)
            {
                challenges.Add(rewardsChallenge);
            }

            OnNotifyRefreshChallengesAction(ChallengeStatus.Active, challenges).ConfigureAwait(false);
        }

        /// <summary>
        /// A failed result still completes the active source so a waiting deep-link search can go
        /// on to history. The mapping is updated before processing so new groups find their games.
        /// The continuation runs after the dispatcher work ends, faulted or not.
        /// </summary>
        private void OnRefreshActiveChallenges(object sender, RewardsCallbackResult<List<IRewardsChallenge>> rewardsCallbackResult)
        {
            Task.Run(() =>
            {
                if (!IsSuccessfulRewardsCallbackResult(ref rewardsCallbackResult))
                {
                    _activeRefreshedTaskCompletionSource.TrySetResult(null);
                    return Task.CompletedTask;
                }

                _activeRewardGameMapping.Update(GetGameList(), rewardsCallbackResult.Result, false);
                return OnNotifyRefreshChallengesAction(ChallengeStatus.Active, rewardsCallbackResult)
                    .ContinueWith(_ =>
                    {
                        this.LogInfo(
                            "Try notifying active refresh complete.", 
                            nameof(OnRefreshActiveChallenges));
                        if (_activeRefreshedTaskCompletionSource.Task.IsCompleted)
                        {
                            this.LogInfo(
                                "Active refresh notification already done.", 
                                nameof(OnRefreshActiveChallenges));
                            return;
                        }
                        // Before the in progress challenge is selected.
                        if (!_activeRefreshedTaskCompletionSource.TrySetResult(null))
                        {
                            this.LogError(
                                "Failed to notify active refresh done.",
                                nameof(OnRefreshActiveChallenges));
                        }
                    });
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Unlike the prize callback, this path does not signal any completion source.
        /// </summary>
        private void OnRefreshAvailableChallenges(object sender, RewardsCallbackResult<List<IRewardsChallenge>> rewardsCallbackResult)
        {
            Task.Run(() =>
            {
                if (!IsSuccessfulRewardsCallbackResult(ref rewardsCallbackResult))
                {
                    return Task.CompletedTask;
                }
                _availableRewardGameMapping.Update(GetGameList(), rewardsCallbackResult.Result, true);
                return OnNotifyRefreshChallengesAction(ChallengeStatus.Available, rewardsCallbackResult);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Merges one item. A missing available item is inserted at its index. A missing active or
        /// unexpired history item is inserted at 0 when index is 0 and appended otherwise. A listed
        /// history item is moved out of pending once its drawing has passed, or removed once
        /// expired. A listed active item is replaced, and a listed available item is moved to the
        /// new index.
        /// </summary>
        private void OnRefreshChallenge(ChallengeStatus challengeStatus, ChallengeItem challengeItem, int index)
        {
            OnChallengePromoted(challengeStatus, challengeItem);
            DateTime expirationDateTime = DateTime.Now - TimeSpan.FromDays(DAYS_BEFORE_HIDING_EXPIRED);
            var challengeIndex = GetChallengeIndexOf(challengeStatus, challengeItem);
            //If not found in current challenges.
            if (challengeIndex == -1)
            {
                // Put it into first place in available challenges.
                if (challengeStatus == ChallengeStatus.Available)
                {
                    InsertIntoChallenges(challengeStatus, index, challengeItem);
                }
                else if (challengeStatus != ChallengeStatus.History ||
                        !IsChallengeExpired(challengeItem, ref expirationDateTime))
                {
                    if(index == 0)
                    {
                        InsertIntoChallenges(challengeStatus, 0, challengeItem);
                    }
                    else
                    {
                        AddIntoChallenges(challengeStatus, challengeItem);
                    }
                }
            }
            else if (challengeStatus == ChallengeStatus.History)
            {
                // Applies to a sweepstakes item whose draw date is now or already past. It leaves
                // the pending list by instance and goes to the list chosen by its current prize
                // status, unless it has expired beyond the cutoff.
                if (challengeItem.IsSweepstakes && TimeUtility.GetRemainingTimeAsTimeSpan(challengeItem.Challenge?.Prize?.Drawing?.DrawDate ?? string.Empty).TotalMilliseconds <= 0)
                {
                    for (int i = 0; i < PendingSweepstakesChallengeItems.Count; i++)
                    {
                        var item = PendingSweepstakesChallengeItems[i];
                        // Need distinguish between the same prize with different instances because engagement challenges might share the same prize on sweepstakes.
                        if (ComparerUtils.ChallengeInstanceComparer.Equals(challengeItem, item))
                        {
                            PendingSweepstakesChallengeItems.RemoveAt(i);
                            // Now the sweepstakes challenge is over, we should take it from the pending list to the complete list
                            // only when it's expired.
                            if (!IsChallengeExpired(challengeItem, ref expirationDateTime))
                            {
                                GetCompletedChallengeItemCollection(challengeItem).Add(challengeItem);
                            }
                        }
                    }
                }
                else if (IsChallengeExpired(challengeItem, ref expirationDateTime))
                {
                    GetCompletedChallengeItemCollection(challengeItem).RemoveAt(challengeIndex);
                }
            }
            else
            {
                if (challengeStatus == ChallengeStatus.Active)
                {
                    ReplaceActiveChallenge(challengeItem);
                }
                else
                {
                    MoveWithinChallenges(challengeStatus, challengeIndex, index, challengeItem);
                }
            }
        }

        /// <summary>
        /// Runs the history merge even for a failed result, because the inner call then returns a
        /// completed task. The history source is therefore completed either way.
        /// </summary>
        private void OnRefreshHistoryChallenges(
            object sender, 
            RewardsCallbackResult<List<IRewardsChallenge>> rewardsCallbackResult)
        {
            Task.Run(() => OnNotifyRefreshChallengesAction(ChallengeStatus.History, rewardsCallbackResult)
                .ContinueWith(_ =>
                {
                    this.LogInfo(
                        "Try notifying historical refresh complete.",
                        nameof(OnRefreshHistoryChallenges));
                    if (_historicalRefreshedTaskCompletionSource.Task.IsCompleted)
                    {
                        this.LogInfo(
                            "Historical refresh notification already done.",
                            nameof(OnRefreshHistoryChallenges));
                        return;
                    }
                    if (!_historicalRefreshedTaskCompletionSource.TrySetResult(null))
                    {
                        this.LogError(
                            "Failed to notify historical refresh done.",
                            nameof(OnRefreshHistoryChallenges));
                    }
                })).ConfigureAwait(false);
        }

        /// <summary>
        /// Only a failure shows an error dialog. It is created synchronously on the UI thread, and
        /// a successful resend produces no UI.
        /// </summary>
        private void OnResendPrizeEmail(
            object sender, 
            RewardsCallbackResult rewardsCallbackResult)
        {
            if (rewardsCallbackResult.HasError)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                    () =>
                    {
                        var errorNotification 
                            = new ErrorNotification {Title = Properties.Resources.ResendEmailError};
                        var param = new DialogParameters
                        {
                            { RewardsUtility._errorNotificationString, errorNotification },
                        };
                        _dialogService.ShowDialog(FeatureView.RewardsErrorControl, param, null);
                    }));
            }
        }

        /// <summary>
        /// Moves a won item from the unviewed to the viewed list. The id is stored only when the
        /// item was not already there, so the store gets one entry per viewed reward.
        /// </summary>
        private void OnRewardViewed(ChallengeItem challengeItem)
        {
            CompletedChallengeItems.Remove(challengeItem);
            if (!CompletedViewedChallengeItems.Contains(challengeItem))
            {
                CompletedViewedChallengeItems.Add(challengeItem);
                _rewardsStore.AddViewedReward(challengeItem.Challenge.ChallengeInstanceId);
            }
        }

        /// <summary>
        /// Each second, recomputes the time-remaining text of every in-progress challenge. The
        /// setter runs only when the string actually changes.
        /// </summary>
        private async void OnUpdateRemainingTimeTimerTick(object e)
        {
            await Application.Current.Dispatcher.InvokeAsync(new Action(
                () =>
                {
                    for (int i = 0; i < InProgressChallengeGroupedItems.Count; i++)
                    {
                        ObservableCollection<ChallengeItem> challengeItemsInGame = InProgressChallengeGroupedItems[i].Challenges;
                        for (int j = 0; j < challengeItemsInGame.Count; j++)
                        {
                            ChallengeItem challengeItem = challengeItemsInGame[j];
                            var prevTimeRemaining = challengeItem.TimeRemaining;
                            var currTimeRemaining = ChallengeItem.GetTimeRemainingString(
                                ChallengeItem.GetTimeRemainingFromChallenge(challengeItem.Challenge));
                            if (!string.Equals(prevTimeRemaining, currTimeRemaining))
                            {
                                challengeItem.TimeRemaining = currTimeRemaining;
                            }
                        }
                    }
                }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// The count is read once at the start of each tick, and only changed drawing-countdown
        /// strings are written back.
        /// </summary>
        private async void OnUpdateTimeUntilDrawingTimer(object e)
        {
            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(
                () =>
                {
                    for (int i = PendingSweepstakesChallengeItems.Count, j = 0; j < i; j++)
                    {
                        ChallengeItem pendingChallengeItem = PendingSweepstakesChallengeItems[j];
                        var prevTimeUntilDrawing = pendingChallengeItem.TimeUntilDrawing;
                        var currTimeUntilDrawing
                            = ChallengeItem.GetTimeUntilDrawing(pendingChallengeItem.SweepstakesDrawingDateAndTime);
                        if (!string.Equals(prevTimeUntilDrawing, currTimeUntilDrawing))
                        {
                            pendingChallengeItem.TimeUntilDrawing = currTimeUntilDrawing;
                        }
                    }
                }));
        }

        /// <summary>
        /// Puts the view back into the loading state, updates the tooltip, empties all lists and
        /// requests the dashboard view again.
        /// </summary>
        private void OnUserLoggedOut(object sender, EventArgs eventArgs)
        {
            lock (_refreshLock)
            {
                _isLoading = true;
            }

            JoinOrRegisterTooltipVisibility = _occCommonStore.IsLoggedIn ? Visibility.Collapsed : Visibility.Visible;
            ClearChallenges();
            _regionManager.RequestNavigate(CommonRegionConsts.FeatureRegion, FeatureView.RewardsV3);
        }

        /// <summary>
        /// Only accessibility changes matter here. RefreshDisplayState fetches the in-progress
        /// background brush from resources again.
        /// </summary>
        private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs userPreferenceChangedEventArgs)
        {
            if (userPreferenceChangedEventArgs.Category == UserPreferenceCategory.Accessibility)
            {
                RefreshDisplayState();
            }
        }

        private void OnWindowSizeChange(WindowInfo windowInfo)
        {
            CurrentSize = windowInfo.Size;
        }

        private void PrizeErrorActionExecute()
        {
            FeatureInitiatedNavigationEvent.Instance.Publish(
                new FeatureInitiatedNavigationEventArgs(FeatureNames.LaunchView, string.Empty));
        }

        /// <summary>
        /// Computes the in-progress empty flag, then shows exactly one panel for the current tab
        /// after collapsing all of them. The loader is hidden unless loading is still under way and
        /// a deep link is pending; in that case RunProcessLaunchParameter hides it at the end.
        /// </summary>
        private void RefreshDisplayState()
        {
            lock (_refreshLock)
            {
                // In Progress Rewards empty state visibility.
                InProgressEmptyVisibility = 
                    GetChallengeCount(ChallengeStatus.Active) == 0 ? 
                        Visibility.Visible : 
                        Visibility.Collapsed;

                // Display/hide controls based on selected tab view.
                if (string.IsNullOrEmpty(_currentRewardsTab))
                {
                    this.LogInfo(
                        "Current Rewards Tab could not be determined.",
                        nameof(RefreshDisplayState));
                    if(!_isLoading || _launchRewardsNavigationParameters == null)
                    {
                        HideLoader();
                    }
                    return;
                }

                AvailableVisibility = Visibility.Collapsed;
                InProgressVisibility = Visibility.Collapsed;
                HistoricalVisibility = Visibility.Collapsed;
                EmptyVisibility = Visibility.Collapsed;
                GoNewButtonVisibility = Visibility.Hidden;
                AvailableToolbarVisibility = Visibility.Collapsed;
                switch (_currentRewardsTab)
                {
                    case FeatureView.AvailableRewards:
                    case FeatureView.AvailableChallenges:
                        AvailableVisibility = Visibility.Visible;
                        UpdateAvailableSubMenuViewDisplay();
                        break;
                    case FeatureView.InProgressRewards:
                        InProgressVisibility = Visibility.Visible;
                        // The solid background applies only when the empty state is showing; a
                        // populated list keeps a transparent background.
                        InProgressBackgroundBrush = InProgressEmptyVisibility != Visibility.Visible
                            ? Constants.TransparentBrush
                            : RewardsResourceUtility.GetSolidColorBrush(
                                "V3InProgressRewardsControl_ScrollViewer_BG");
                        break;
                    case FeatureView.CompletedRewards:
                        HistoricalVisibility = Visibility.Visible;
                        SetHistoricalEmptyVisibilityStates();
                        break;
                }
                if (!_isLoading || _launchRewardsNavigationParameters == null)
                {
                    HideLoader();
                }
            }
        }

        /// <summary>
        /// A hero group is removed by index through RemoveHeroChallengeV2, which refills the slot
        /// from the overflow list. An overflow group is simply removed.
        /// </summary>
        private void RemoveAndOrReplacePrizeChallengesItem(
            ObservableCollection<AvailablePrizeChallenges> availablePrizeChallenges,
            AvailablePrizeChallenges prizeChallengeItem,
            int index,
            ChallengeLocation challengeLocation)
        {
            if (challengeLocation == ChallengeLocation.Hero)
            {
                RemoveHeroChallengeV2(ChallengeStatus.Available, index);
            }
            else
            {
                availablePrizeChallenges.Remove(prizeChallengeItem);
            }
        }

        /// <summary>
        /// For available items, uses the same combined indexing as GetChallengeIndexOf. For
        /// history, removes only from CompletedChallengeItems. Active and other statuses are
        /// ignored.
        /// </summary>
        private void RemoveAtFromChallenges(ChallengeStatus challengeStatus, int index)
        {
            switch (challengeStatus)
            {
                case ChallengeStatus.Available:
                {
                    if (index < HERO_COUNT_DEFAULT)
                    {
                        RemoveHeroChallenge(challengeStatus, index);
                    }
                    else
                    {
                        AvailableChallengeItems.RemoveAt(index - 3);
                    }
                    break;
                }
                case ChallengeStatus.History:
                    CompletedChallengeItems.RemoveAt(index);
                    break;
            }
        }

        /// <summary>
        /// Walks a reversed copy, so removing groups from the live collection does not break the
        /// enumeration. Each group containing the challenge loses it, and a group left empty is
        /// removed.
        /// </summary>
        private void RemoveChallengeFromReward(
            ObservableCollection<AvailablePrizeChallenges> availablePrizeChallenges, 
            ChallengeItem challengeItem, 
            ChallengeLocation challengeLocation)
        {
            var eventLocker = challengeLocation == ChallengeLocation.Hero ?
                    _availableHeroPrizeChallengesLock : _availablePrizeChallengesLock;
            lock (eventLocker)
            {
                foreach (var availablePrizeChallenge in availablePrizeChallenges.Reverse().ToList())
                {
                    if (availablePrizeChallenge.Challenges.Contains(challengeItem))
                    {
                        availablePrizeChallenge.Challenges.Remove(challengeItem);
                        if (availablePrizeChallenge.Challenges.Count == 0)
                        {
                            var index = availablePrizeChallenges.IndexOf(availablePrizeChallenge);
                            RemoveAndOrReplacePrizeChallengesItem(availablePrizeChallenges, availablePrizeChallenge, index, challengeLocation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes a hero slot if it exists and then promotes the first overflow item to the end of
        /// the hero list. Heroes [A,B,C] with overflow [D,E], removing index 1, give [A,C,D] and
        /// [E].
        /// </summary>
        private void RemoveHeroChallenge(ChallengeStatus challengeStatus, int index)
        {
            if (challengeStatus == ChallengeStatus.Available)
            {
                lock (_availableHeroChallengeItemsLock)
                {
                    if(index < AvailableHeroChallengeItems.Count)
                    {
                        AvailableHeroChallengeItems.RemoveAt(index);
                    }
                    lock (_availableChallengeItemsLock)
                    {
                        if (AvailableChallengeItems.Count > 0)
                        {
                            var challengeItem = AvailableChallengeItems[0];
                            AvailableChallengeItems.RemoveAt(0);
                            AvailableHeroChallengeItems.Add(challengeItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prize-group counterpart of RemoveHeroChallenge. Heroes [P1,P2,P3] with overflow [P4],
        /// removing index 0, give [P2,P3,P4] and an empty overflow list.
        /// </summary>
        private void RemoveHeroChallengeV2(ChallengeStatus challengeStatus, int index)
        {
            if (challengeStatus == ChallengeStatus.Available)
            {
                lock (_availableHeroPrizeChallengesLock)
                {
                    AvailableHeroPrizeChallenges.RemoveAt(index);
                    if (AvailablePrizeChallenges.Count > 0)
                    {
                        var prizeChallengeItem = AvailablePrizeChallenges[0];
                        lock (_availablePrizeChallengesLock)
                        {
                            AvailablePrizeChallenges.RemoveAt(0);
                        }
                        AvailableHeroPrizeChallenges.Add(prizeChallengeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Finds groups by comparing their cover image URL with the challenge's. Within a group,
        /// the instance-equal item is swapped for the new object: the new one is inserted in front,
        /// then the old one, now at j+1, is removed. The count stays the same, so the fixed loop
        /// bound holds.
        /// </summary>
        private void ReplaceActiveChallenge(ChallengeItem challengeItem)
        {
            foreach (var gameWithChallenges in InProgressChallengeGroupedItems)
            {
                if (gameWithChallenges.GameCoverImageUrl.Equals(challengeItem.Challenge.CoverImageUrl))
                {
                    for(int j = 0, jz = gameWithChallenges.Challenges.Count; j < jz; j++)
                    {
                        var eachChallengeItem = gameWithChallenges.Challenges[j];
                        if(ComparerUtils.ChallengeInstanceComparer.Equals(challengeItem, eachChallengeItem))
                        {
                            gameWithChallenges.Challenges.Insert(j, challengeItem);
                            gameWithChallenges.Challenges.RemoveAt(j + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the hero list is full, the hero at the index is pushed to the front of the overflow
        /// list before the new item takes its place. The insert happens only when the index is at
        /// most the hero count afterwards (an index equal to the count appends), so an index past
        /// the end of a short hero list drops the item.
        /// </summary>
        private void ReplaceHeroChallenge(int index, ChallengeStatus challengeStatus, ChallengeItem challengeItem)
        {
            if (challengeStatus == ChallengeStatus.Available)
            {
                lock (_availableHeroChallengeItemsLock)
                {
                    if(AvailableHeroChallengeItems.Count >= HERO_COUNT_DEFAULT)
                    {
                        // When the list is full, index is below three, so the displaced hero
                        // always exists.
                        var previousFirstHeroChallengeItem = AvailableHeroChallengeItems[index];
                        lock (_availableChallengeItemsLock)
                        {
                            // Make sure this is not the only challenge item available.
                            if(AvailableChallengeItems.Count == 0)
                            {
                                AvailableChallengeItems.Add(previousFirstHeroChallengeItem);
                            }
                            else
                            {
                                AvailableChallengeItems.Insert(0, previousFirstHeroChallengeItem);
                            }
                        }
                        AvailableHeroChallengeItems.RemoveAt(index);
                    }
                    if(index <= AvailableHeroChallengeItems.Count)
                    {
                        AvailableHeroChallengeItems.Insert(index, challengeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the thread pool. It waits for the available refresh and then tries, in order,
        /// available prize groups, in-progress groups after the active source, and won history
        /// after the history source. The first match is acted on through the dispatcher. With no
        /// parameter, or once the search ends, the loader is hidden.
        /// </summary>
        private void RunProcessLaunchParameter()
        {
            Task.Run(async () =>
            {
                await _availableRefreshedTaskCompletionSource.Task;
                if (_launchRewardsNavigationParameters != null)
                {
                    this.LogInfo("Searching for matching _launchRewardsNavigationParameters item.", nameof(RunProcessLaunchParameter));
                    bool hasMatchingItem = false;

                    if (_launchRewardsNavigationParameters is ILaunchRewardNavigationParameter launchRewardNavigationParameter)
                    {
                        Func<AvailablePrizeChallenges, bool> kernel = availablePrizeChallenges =>
                        {
                            return availablePrizeChallenges.Prize.CampaignId == launchRewardNavigationParameter.Id;
                        };

                        var availableMatchResult = AvailableHeroPrizeChallenges.FirstOrDefault(kernel) ?? AvailablePrizeChallenges.FirstOrDefault(kernel);
                        if (availableMatchResult != null)
                        {
                            this.LogInfo("Found matching available item.", nameof(RunProcessLaunchParameter));
                            // A claimable prize starts its challenge and returns at once. This is
                            // before the HideLoader call at the end and without clearing the
                            // parameter.
                            ChallengeItem challengeItem = availableMatchResult.Challenges.FirstOrDefault(challenge => challenge.IsClaimablePrize);
                            if (challengeItem != null)
                            {
                                challengeItem.StartChallengeCommand.Execute();
                                return;
                            }

                            _launchRewardsNavigationParameters = null;
                            hasMatchingItem = true;

                            await Application.Current.Dispatcher.BeginInvoke(new Action(() => { ExecuteViewDetailsCommand(availableMatchResult); })).Task.ConfigureAwait(false);
                        }
                        else
                        {
                            this.LogInfo("Unable to find matching Available Reward.", nameof(RunProcessLaunchParameter));
                        }
                        if (!hasMatchingItem)
                        {
                            await _activeRefreshedTaskCompletionSource.Task;
                            Func<ChallengeItem, bool> challengeItemMatchCheck = e => e.Challenge.Prize.CampaignId == launchRewardNavigationParameter.Id;

                            Func<GameWithChallenges, bool> gameWithChallengesKernel = activeChallengeGroup =>
                            {
                                foreach (var challengeItem in activeChallengeGroup.Challenges)
                                {
                                    if (challengeItemMatchCheck(challengeItem))
                                    {
                                        return true;
                                    }
                                }
                                return false;
                            };

                            if (InProgressChallengeGroupedItems.FirstOrDefault(gameWithChallengesKernel) != null)
                            {
                                this.LogInfo("Found matching active item.", nameof(RunProcessLaunchParameter));
                                _launchRewardsNavigationParameters = null;
                                hasMatchingItem = true;

                                await Application.Current.Dispatcher.BeginInvoke(new Action(() => { ExecuteGoTrackProgress(); })).Task.ConfigureAwait(true);
                            }
                            else
                            {
                                this.LogInfo("Unable to find matching Active Reward.", nameof(RunProcessLaunchParameter));
                            }

                            if (!hasMatchingItem)
                            {
                                await _historicalRefreshedTaskCompletionSource.Task;
                                var challengeItem = CompletedChallengeItems.FirstOrDefault(challengeItemMatchCheck) ??
                                                    CompletedViewedChallengeItems.FirstOrDefault(challengeItemMatchCheck);

                                if (challengeItem != null)
                                {
                                    this.LogInfo("Found matching historical item.", nameof(RunProcessLaunchParameter));
                                    _launchRewardsNavigationParameters = null;
                                    hasMatchingItem = true;

                                    await Application.Current.Dispatcher.BeginInvoke(new Action(() => 
                                    {
                                        challengeItem.ClaimPrizeCommand.Execute(); 
                                    })).Task.ConfigureAwait(false);
                                }
                                else
                                {
                                    this.LogWarn("Unable to find matching Historical Reward.", nameof(RunProcessLaunchParameter));
                                }
                            }
                        }

                        if (hasMatchingItem)
                        {
                            this.LogInfo("Found matching item.", nameof(RunProcessLaunchParameter));
                        }
                        else
                        {
                            // When no list matches, the parameter is cleared and the sold-out
                            // error disables the available tab's content.
                            this.LogInfo("Unable to find matching Reward.", nameof(RunProcessLaunchParameter));
                            RewardsAnalytics.DeepLinkPrizeNotAvailable().ConfigureAwait(false);
                            _launchRewardsNavigationParameters = null;
                            PrizeErrorImage = SOLD_OUT_IMAGE_PATH;
                            PrizeErrorText = Properties.Resources.ClaimablePrizeSoldOut.ToUpperInvariant();
                            PrizeErrorActionButtonText = Properties.Resources.BackToHome.ToUpperInvariant();
                            DisplayAvailableControlError();
                        }
                    }
                    else if(_launchRewardsNavigationParameters is ILaunchChallengeNavigationParameter launchChallengeNavigationParameter)
                    {
                        // A challenge parameter is matched here against the prize CampaignId of
                        // any challenge in a group. Only available groups are searched, and no
                        // error is shown when nothing matches.
                        Func<ChallengeItem, bool> challengeItemMatchCheck = e => e.Challenge.Prize.CampaignId == launchChallengeNavigationParameter.Id;

                        Func<AvailablePrizeChallenges, bool> availablePrizeChallengeKernel = availablePrizeChallenges =>
                        {
                            foreach (var challengeItem in availablePrizeChallenges.Challenges)
                            {
                                if (challengeItemMatchCheck(challengeItem))
                                {
                                    return true;
                                }
                            }
                            return false;
                        };

                        var availableMatchItem = AvailableHeroPrizeChallenges.FirstOrDefault(availablePrizeChallengeKernel) ??
                                                 AvailablePrizeChallenges.FirstOrDefault(availablePrizeChallengeKernel);
                        if (availableMatchItem != null)
                        {
                            _launchRewardsNavigationParameters = null;
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() => { ExecuteViewDetailsCommand(availableMatchItem); })).Task.ConfigureAwait(false);
                        }
                    }
                }
                HideLoader();
            });
        }

        /// <summary>
        /// Returns the first group in the given collection whose prize object and challenge type
        /// match, or null.
        /// </summary>
        private AvailablePrizeChallenges SearchChallengesForPrizeHelper(
            ObservableCollection<AvailablePrizeChallenges> challenges, 
            AvailablePrizeChallenges availablePrizeChallenges, 
            object availablePrizeChallengesLock)
        {
            lock (availablePrizeChallengesLock)
            {
                foreach (AvailablePrizeChallenges challenge in challenges)
                {
                    if (PrizeAndChallengeTypeAreEqual(challenge, availablePrizeChallenges))
                    {
                        return challenge;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Shows the empty message and collapses the toolbar and both sub-views.
        /// </summary>
        private void SetAvailableEmptyState()
        {
            this.LogInfo("No Challenges available", nameof(SetAvailableEmptyState));
            AvailableEmptyVisibility = Visibility.Visible;
            AvailableToolbarVisibility = Visibility.Collapsed;
            AvailableRewardsVisibility = Visibility.Collapsed;
            AvailableChallengesVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Won and viewed empty messages use Hidden and keep their layout space; the sweepstakes
        /// and expired messages use Collapsed.
        /// </summary>
        private void SetHistoricalEmptyVisibilityStates()
        {
            WonEmptyVisibility = CompletedChallengeItems.Count == 0 ? Visibility.Visible : Visibility.Hidden;
            SweepstakesEmptyVisibility = PendingSweepstakesChallengeItems.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            WonViewedEmptyVisibility = CompletedViewedChallengeItems.Count == 0 ? Visibility.Visible : Visibility.Hidden;
            ExpiredEmptyVisibility = ExpiredChallengeItems.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Non-sweepstakes items are always added. A pending sweepstakes item whose draw has passed
        /// is rejected. Otherwise its instance is recorded under its prize, and the list keeps one
        /// row per prize carrying the count of instances. Three pending instances of one prize give
        /// one row whose Entries goes 1, 2, 3. A sweepstakes item that is no longer pending leaves
        /// the pending list, its prize set is dropped, and it is added.
        /// </summary>
        private bool ShouldAddHistoryItem(
            ObservableCollection<ChallengeItem> completedItemCollection, 
            ChallengeItem challengeItem)
        {
            if (challengeItem.IsSweepstakes)
            {
                if (RewardsUtility.GetChallengeStatus(challengeItem.Challenge) == RewardsPrizeStatus.Pending)
                {
                    // Upon reenter after sweepstake item expire, we will see some item showing up
                    // in the pending sweepstake list even if the item is already been drawed, so check again here.
                    if (TimeUtility.GetRemainingTimeAsTimeSpan(challengeItem.Challenge?.Prize?.Drawing?.DrawDate ?? string.Empty).TotalMilliseconds <= 0)
                    {
                        return false;
                    }

                    ICollection<ChallengeItem> sweepstakeChallenges;
                    if (!_sweepstakeChallenges.TryGetValue(
                            challengeItem.Challenge.Prize,
                            out sweepstakeChallenges))
                    {
                        sweepstakeChallenges = new HashSet<ChallengeItem>(ComparerUtils.ChallengeInstanceComparer); 
                        _sweepstakeChallenges.Add(
                            challengeItem.Challenge.Prize,
                            sweepstakeChallenges);
                    }

                    if (!sweepstakeChallenges.Contains(challengeItem))
                    {
                        sweepstakeChallenges.Add(challengeItem);
                    }

                    foreach (var item in completedItemCollection)
                    {
                        if (ComparerUtils.RewardsPrizeComparer.Equals(
                            item.Challenge.Prize,
                            challengeItem.Challenge.Prize))
                        {
                            item.Entries = sweepstakeChallenges.Count;
                            return false;
                        }
                    }
                    challengeItem.Entries = sweepstakeChallenges.Count;
                    return true;
                }
                else
                {
                    PendingSweepstakesChallengeItems.Remove(challengeItem);
                    _sweepstakeChallenges.Remove(challengeItem.Challenge.Prize);
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Calls to this method compile only when the SORT_NEW_REWARDS symbol is defined. It
        /// regroups the list as regular, then in-game, then sweepstakes, keeping each group's
        /// order: [S1,R1,G1,R2] becomes [R1,R2,G1,S1].
        /// </summary>
        [Conditional("SORT_NEW_REWARDS")]
        private void SortNewRewards(List<IRewardsChallenge> result)
        {
            var regular = new List<IRewardsChallenge>();
            var inGameChallenge = new List<IRewardsChallenge>();
            var sweepstake = new List<IRewardsChallenge>();
            foreach (var cur in result)
            {
                if (cur.IsSweepstakesChallenge)
                {
                    sweepstake.Add(cur);
                }
                else if(RewardsUtility.IsInGameChallenge(cur))
                {
                    inGameChallenge.Add(cur);
                }
                else
                {
                    regular.Add(cur);
                }
            }

            result.Clear();
            result.AddRange(regular);
            result.AddRange(inGameChallenge);
            result.AddRange(sweepstake);
        }

        /// <summary>
        /// Shows the empty state only when loading has ended and there are no prize groups.
        /// Otherwise it shows the toolbar and either the rewards or the challenges sub-view,
        /// according to IsOnAvailableRewards.
        /// </summary>
        private void UpdateAvailableSubMenuViewDisplay()
        {
            if (GetChallengeCount(ChallengeStatus.Available) == 0 && !_isLoading)
            {
                SetAvailableEmptyState();
                return;
            }
            this.LogInfo("Challenges available", nameof(UpdateAvailableSubMenuViewDisplay));
            AvailableEmptyVisibility = Visibility.Collapsed;
            AvailableToolbarVisibility = Visibility.Visible;
            if (IsOnAvailableRewards)
            {
                AvailableChallengesVisibility = Visibility.Collapsed;
                AvailableRewardsVisibility = Visibility.Visible;
            }
            else
            {
                AvailableChallengesVisibility = Visibility.Visible;
                AvailableRewardsVisibility = Visibility.Collapsed;
            }
        }

        #endregion Private Methods
    }
}
