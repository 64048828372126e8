/*
 * Backs the home launch view in a WPF Prism app. It reacts to aggregated events to build the
 * categorized home list of gear, promotions and widgets, fits gear recommendations to the
 * available width, and routes game launches through offline, cloud-redirect and boost-notification
 * steps. The constructor registers widgets and subscribes to list, window and notification events,
 * while LoadedExecute and UnloadedExecute attach and detach the background-pipe, launch and
 * network subscriptions. MyGear, its GearListView and the SavedGear stack share the gear state,
 * and each gear update runs through HandleGearChanges. The Visibility properties drive overlays,
 * and DialogBackgroundVisibility is raised and cleared together with each dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Controls.Factories.Widgets;
using IXVEVO.Omen.Core.UI.Controls.Models.Widgets;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Deals.Module.ViewModels.Widget;
using IXVEVO.Omen.Features.Services.Deals.Module.Views;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Widget;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Pipe;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module;
using IXVEVO.Omen.Features.Services.Games.Module.Events;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.Features.Services.Games.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Games.Module.ViewModels.Widgets;
using IXVEVO.Omen.Features.Services.Games.Module.Views.Widgets;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Events;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Utilities;
using IXVEVO.Omen.Features.Services.Homepage.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Homepage.Module.Views;
using IXVEVO.Omen.Features.Services.Launch.Module.Properties;
using IXVEVO.Omen.Features.Services.Launch.Module.Views;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.SystemOptimizerModule.ViewModels;
using IXVEVO.Omen.SystemOptimizerModule.Views;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.Features.Services.Launch.Module.ViewModels
{
    public class LaunchViewModel : BindableBase
    {
        /// <summary>
        /// Combined count of shown and saved gear above which ShowOrHideRecomendations starts
        /// fitting entries to LaunchWidth.
        /// </summary>
        private const int DEFAULT_GEAR_SHOWN = 4;
        /// <summary>
        /// Row size that GetGetGearPanel compares against: below it the get-gear placeholder is
        /// added, and above it the placeholder is removed.
        /// </summary>
        private const int GEAR_COLUMN_MAX = 4;
        /// <summary>
        /// Divisor applied to LaunchWidth in GetMaxGearToFitView; for example, a width of 1300 fits
        /// 1300 / 320 = 4 entries after truncation.
        /// </summary>
        private const int GEAR_WIDTH = 320;
        private const string OMEN_URL = "https://gaming.example/omen.html";

        /// <summary>
        /// Groups shown on the home page; HandleGearChanges writes its filtered gear count into the
        /// element at index 0.
        /// </summary>
        ObservableCollection<ExpandableListGroup> _categorizedHomeList;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegistryService _registryService;
        private readonly IWidgetRegistry _widgetRegistry;
        private readonly IGamesBGAdapter _gamesBGAdapter;
        private readonly IBoostService _boostService;
        private readonly IBoostNotificationDisplayHandler _boostNotificationDisplayHandler;
        private readonly IAnalyticsService _analyticsService;
        private readonly IOCCCommonStore _store;
        private readonly IDialogService _dialogService;
        private readonly IConfigAccess _configAccess;
        private readonly IPolicyAccess _policyAccess;
        private readonly IPrivacyConfiguration _privacyConfiguration;
        private Visibility _carouselVisibility = Visibility.Collapsed;
        private Visibility _confirmVisibility = Visibility.Collapsed;
        private WindowSize _currentSize = WindowSize.xxlarge;
        private Visibility _errorVisibility = Visibility.Collapsed;
        private Visibility _cloudErrorVisibility = Visibility.Collapsed;
        private Visibility _boostDialogVisibility = Visibility.Collapsed;
        private Visibility _dialogBackgroundVisibility = Visibility.Collapsed;
        private Visibility _omenAINotificationVisibility = Visibility.Collapsed;
        private int _gearCount;
        private ListCollectionView _gearListView;
        private Style _gearMesageBodyColor;
        private string _gearMessage;
        private string _segmentImage;
        private double _launchWidth;
        /// <summary>
        /// Replaced by HandleGearChanges with the collection the event delivered, so later adds and
        /// removes here change that same collection.
        /// </summary>
        private ObservableCollection<MultilevelMenuItem> _myGear = new ObservableCollection<MultilevelMenuItem>();
        private ObservableCollection<MultilevelMenuItem> _myPromotions = new ObservableCollection<MultilevelMenuItem>();
        private ListCollectionView _promotionListView;
        /// <summary>
        /// Holds entries trimmed off the end of MyGear by AdjustRecommendations; because it is a
        /// stack, popping restores them in their original order.
        /// </summary>
        private Stack<MultilevelMenuItem> SavedGear { get; } = new Stack<MultilevelMenuItem>();
        private string _storeLink = string.Empty;
        /// <summary>
        /// Taken from the static Mediator aggregator rather than the injected one; it is subscribed
        /// in LoadedExecute and released by token in UnloadedExecute.
        /// </summary>
        private NetworkStatusChangedEvent StatusChangedEvent { get; } = Mediator.EventAggregator.GetEvent<NetworkStatusChangedEvent>();
        private SubscriptionToken _subTokenForNetWorkStatusChange;
        /// <summary>
        /// A new source is created for each boost notification so that OnBoostNotificationClose can
        /// cancel the delay it guards; after disposal the field still refers to the old source.
        /// </summary>
        private CancellationTokenSource _boostNotificationCancellationTokenSource;
        private Visibility _cloudGameOfflineNotificationVisibility = Visibility.Collapsed;

        /// <summary>
        /// Widgets are registered and event subscriptions are made first, then commands and
        /// dependencies are stored. analyticsService must not be null, and a null
        /// privacyConfiguration falls back to the shared singleton.
        /// </summary>
        public LaunchViewModel(IFeatureToggle featureToggle,
            IEventAggregator eventAggregator,
            IWidgetRegistry widgetRegistry,
            IWidgetContainerHost widgetContainerHost,
            IGamesBGAdapter gamesBGAdapter,
            IBoostService boostService,
            IAnalyticsService analyticsService,
            IOCCCommonStore store,
            IDialogService dialogService,
            IRegistryService registryService,
            IConfigAccess configAccess,
            IPolicyAccess policyAccess,
            IPrivacyConfiguration privacyConfiguration)
        {
            RegisterWidgets(featureToggle, widgetRegistry);
            // The gear and service handlers run on the UI thread, where the bound collections and
            // collection views they modify live.
            eventAggregator.Subscribe<GearListChanged, ObservableCollection<MultilevelMenuItem>>(HandleGearChanges, ThreadOption.UIThread);
            eventAggregator.Subscribe<ServiceListChanged, ObservableCollection<MultilevelMenuItem>>(HandleServiceChanges, ThreadOption.UIThread);
            eventAggregator.Subscribe<WindowSizeChangeEvent, WindowInfo>(HandleWindowChange);
            eventAggregator.Subscribe<InstallFailed, string>(HandleInstallFailedRequest);
            eventAggregator.Subscribe<HasHomepageContentLoaded, bool>(HandleNullHomepageContentResponse);
            eventAggregator.Subscribe<EnableOmenAIGlobalToggleRequestEvent>(OnEnableOmenAIGlobalToggleRequestEvent);
            eventAggregator.Subscribe<OmenAiSettingsEvent>(OnOmenAiNotificationTriggered);
            OmenAINotificationViewModel.NotificationClose += OnOmenAINotificationViewModelNotificationClose;
            _analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));

            FeatureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            OmenCommand = new DelegateCommand(OmenExecute);
            CancelCommand = new DelegateCommand(CancelExecute);
            // Completed by the first HandleGearChanges call; RunContinuationsAsynchronously keeps
            // awaiting code from running inline inside TrySetResult.
            GearListPopulated = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            _categorizedHomeList = new ObservableCollection<ExpandableListGroup>();
            _eventAggregator = eventAggregator;
            _gamesBGAdapter = gamesBGAdapter;
            _boostService = boostService;
            _store = store;
            _dialogService = dialogService;
            _registryService = registryService;
            // Created here rather than injected; it decides whether the boost notice is shown
            // before a launch and when a game-time update should close it.
            _boostNotificationDisplayHandler = new BoostNotificationDisplayHandler();
            WidgetRegistrations = new ObservableCollection<WidgetRegistration>();
            _widgetRegistry = widgetRegistry ?? throw new ArgumentNullException(nameof(widgetRegistry));
            WidgetContainerHost = widgetContainerHost;
            _configAccess = configAccess;
            _policyAccess = policyAccess;
            _privacyConfiguration = privacyConfiguration ?? PrivacyConfigurationSingleton.Instance;
            // Built after _privacyConfiguration and _eventAggregator are assigned, because it
            // takes both as arguments.
            OmenAINotificationViewModel = new OmenAINotificationViewModel(FeatureToggle, _dialogService, _privacyConfiguration, _eventAggregator);
        }

        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand LoadedCommand { get; set; }

        public DelegateCommand OmenCommand { get; set; }

        public string StreamText => GetStreamText();

        public DelegateCommand UninstallCommand { get; set; }

        public DelegateCommand UnloadedCommand { get; set; }

        public Visibility CarouselVisibility
        {
            get => _carouselVisibility;

            set => SetProperty(ref _carouselVisibility, value);
        }

        public ObservableCollection<ExpandableListGroup> CategorizedHomeList
        {
            get => _categorizedHomeList;

            // Stores a new collection sorted by Id instead of the instance passed in.
            set => _categorizedHomeList = new ObservableCollection<ExpandableListGroup>(value.OrderBy(list => list.Id));
        }

        public Visibility ConfirmVisibility
        {
            get => _confirmVisibility;

            set => SetProperty(ref _confirmVisibility, value);
        }

        public WindowSize CurrentSize
        {
            get => _currentSize;

            set => SetProperty(ref _currentSize, value);
        }

        public Visibility ErrorVisibility
        {
            get => _errorVisibility;

            set => SetProperty(ref _errorVisibility, value);
        }

        public Visibility CloudErrorVisibility
        {
            get => _cloudErrorVisibility;

            set => SetProperty(ref _cloudErrorVisibility, value);
        }

        public int GearCount
        {
            get => _gearCount;

            set => SetProperty(ref _gearCount, value);
        }

        public ListCollectionView GearListView
        {
            get => _gearListView;

            set => SetProperty(ref _gearListView, value);
        }

        public Style GearMesageBodyColor
        {
            get => _gearMesageBodyColor;

            set => SetProperty(ref _gearMesageBodyColor, value);
        }

        public string GearMessage
        {
            get => _gearMessage;

            set => SetProperty(ref _gearMessage, value);
        }

        public string SegmentImage
        {
            get => _segmentImage;

            set => SetProperty(ref _segmentImage, value);
        }

        public double LaunchWidth
        {
            get => _launchWidth;

            set
            {
                SetProperty(ref _launchWidth, value);
                // Each width change fits the gear recommendations to the new width again and sends
                // any pending loaded analytics.
                ShowOrHideRecomendations();
            }
        }

        public virtual ObservableCollection<MultilevelMenuItem> MyGear
        {
            get => _myGear;

            set
            {
                SetProperty(ref _myGear, value);
                // Rebinds GearListView to the default view of the new collection, so views bound
                // to it follow the replacement.
                GearListView = (ListCollectionView)CollectionViewSource.GetDefaultView(_myGear);
            }
        }

        public ObservableCollection<MultilevelMenuItem> MyPromotions
        {
            get => _myPromotions;

            set
            {
                SetProperty(ref _myPromotions, value);
                // Same pattern as MyGear: PromotionListView always tracks the default view of the
                // current promotions collection.
                PromotionListView = (ListCollectionView)CollectionViewSource.GetDefaultView(_myPromotions);
            }
        }

        public ListCollectionView PromotionListView
        {
            get => _promotionListView;

            set => SetProperty(ref _promotionListView, value);
        }

        public string StoreLink
        {
            get => _storeLink;
            set => SetProperty(ref _storeLink, value);
        }

        public Visibility DialogBackgroundVisibility
        {
            get => _dialogBackgroundVisibility;
            set => SetProperty(ref _dialogBackgroundVisibility, value);
        }

        public Visibility BoostDialogVisibility
        {
            get => _boostDialogVisibility;
            set => SetProperty(ref _boostDialogVisibility, value);
        }

        public Visibility OmenAINotificationVisibility
        {
            get => _omenAINotificationVisibility;
            set => SetProperty(ref _omenAINotificationVisibility, value);
        }

        private IFeatureToggle FeatureToggle { get; }

        private TaskCompletionSource<bool> GearListPopulated { get; }

        public ObservableCollection<WidgetRegistration> WidgetRegistrations { get; }

        public IWidgetContainerHost WidgetContainerHost { get; }

        /// <summary>
        /// Holds a geforcenow game while the redirection alert is open so
        /// HandleGfnRedirectionAlertClosed can resume its launch; it is cleared once a launch
        /// proceeds.
        /// </summary>
        private MyGame GameBeingLaunched { get; set; }

        private OmenAINotificationViewModel OmenAINotificationViewModel
        {
            get;
        }

        public Visibility CloudGameOfflineNotificationVisibility
        {
            get { return _cloudGameOfflineNotificationVisibility; }
            set { SetProperty(ref _cloudGameOfflineNotificationVisibility, value); }
        }

        // Method to be triggered Loaded
        // Registers for specific BG messages.
        public void LoadedExecute()
        {
            _gamesBGAdapter.RegisterForEvents(ReceiveBgMessage);
            BoostNotificationViewModel.BoostNotificationClose += OnBoostNotificationClose;
            _eventAggregator.Subscribe<MyGameLaunchEvent, MyGame>(LaunchGameHandler);
            // Unsubscribing before subscribing keeps a single Steam handler even when the view is
            // loaded more than once.
            _eventAggregator.GetEvent<GetSteamGamesEvent>().Unsubscribe(GetSteamGamesHandler);
            _eventAggregator.GetEvent<GetSteamGamesEvent>().Subscribe(GetSteamGamesHandler);
            _eventAggregator.Subscribe<GFNRedirectionAlertClosedEvent, ButtonResult>(HandleGfnRedirectionAlertClosed);
            _eventAggregator.Subscribe<CloudGameOfflineNotificationOkButtonClickedEvent>(OnCloudGameOfflineNotificationOkButtonClickedEvent);

            // Called once directly so the carousel and error state match the current connection
            // before the first status change arrives.
            HandleNetworkStatusChanged();
            _subTokenForNetWorkStatusChange = StatusChangedEvent.Subscribe(HandleNetworkStatusChanged, ThreadOption.UIThread);
            OmenPubSubEventBase<FeatureSeenEvent, string>.Instance.Publish("LaunchView");
            // Paired with the false value that UnloadedExecute publishes.
            _eventAggregator.GetEvent<KeepUpdatingChangedEvent>().Publish(true);
            _analyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(GaConstants.HomeModuleV2Name, GaConstants.HomeModuleV2NameView).ConfigureAwait(false);
        }

        /// <summary>
        /// Closing the notification also hides the shared dialog backdrop.
        /// </summary>
        private void OnOmenAINotificationViewModelNotificationClose(object sender, EventArgs e)
        {
            Visibility value = Visibility.Collapsed;
            OmenAINotificationVisibility = value;
            DialogBackgroundVisibility = value;
        }

        /// <summary>
        /// When OnGlobalOmenAIToggleClicked(true) returns true, OmenAiSettingsEvent is published;
        /// this view model also handles that event in OnOmenAiNotificationTriggered, which shows
        /// the notification, and a dialog view hit is logged. Otherwise the global toggle event is
        /// published with true.
        /// </summary>
        private void OnEnableOmenAIGlobalToggleRequestEvent()
        {
            if (this.OmenAINotificationViewModel.OnGlobalOmenAIToggleClicked(true))
            {
                _eventAggregator.Publish<OmenAiSettingsEvent>();
                IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics.DialogAnalytics.DialogScreenViewHit("LaunchView", GameLauncherStatics.OmenAINotificationAlert);
            }
            else
            {
                _eventAggregator.Publish<OmenAIGlobalToggleEvent, bool>(true);
            }
        }

        private void OnOmenAiNotificationTriggered()
        {
            var showHide = Visibility.Visible;
            OmenAINotificationVisibility = showHide;
            DialogBackgroundVisibility = showHide;
        }

        // Method to be triggered Unloaded
        // Flushes the registry for specific BG messages.
        private void UnloadedExecute()
        {
            // Mirrors LoadedExecute, releasing the network subscription through the token saved
            // there and publishing false to the keep-updating event.
            _gamesBGAdapter.UnRegisterForEvents(ReceiveBgMessage);
            BoostNotificationViewModel.BoostNotificationClose -= OnBoostNotificationClose;
            StatusChangedEvent.Unsubscribe(_subTokenForNetWorkStatusChange);
            _eventAggregator.Unsubscribe<MyGameLaunchEvent, MyGame>(LaunchGameHandler);
            _eventAggregator.Unsubscribe<CloudGameOfflineNotificationOkButtonClickedEvent>(OnCloudGameOfflineNotificationOkButtonClickedEvent);
            _eventAggregator.Publish<KeepUpdatingChangedEvent, bool>(false);
        }

        // Receives BG messages registered for.
        private void ReceiveBgMessage(string message, object param)
        {
            // Only game-time updates are handled; the string form of their param is deserialized
            // from JSON into an App.
            if (message.Equals(GamesPipeEventStr.GAME_TIME_UPDATED))
            {
                App app = JsonConvert.DeserializeObject<App>(param.ToString());
                AutoCloseBoostNotificationHandler(app);
            }
        }

        /// <summary>
        /// Closes the boost notice and backdrop only while the notice is visible and the display
        /// handler says the updated app warrants closing.
        /// </summary>
        private void AutoCloseBoostNotificationHandler(App app)
        {
            if (BoostDialogVisibility == Visibility.Visible && _boostNotificationDisplayHandler.ShouldCloseBoostNotification(app))
            {
                BoostDialogVisibility = Visibility.Collapsed;
                DialogBackgroundVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Publishes the game node for the notification and shows the notice over the backdrop.
        /// After GameLauncherStatics.GameLaunchDelay, the continuation launches the game through
        /// the application dispatcher.
        /// </summary>
        private void DisplayBoostNotification(MyGame game)
        {
            _eventAggregator.GetEvent<BoostNotificationEvent>().Publish(game.GameNode);
            BoostDialogVisibility = Visibility.Visible;
            DialogBackgroundVisibility = Visibility.Visible;
            _boostNotificationCancellationTokenSource = new CancellationTokenSource();
            Task.Delay(GameLauncherStatics.GameLaunchDelay, _boostNotificationCancellationTokenSource.Token)
                .ContinueWith(t => Application.Current.Dispatcher.Invoke(() => MyGamesUtils.LaunchGameFromWidget(game, _boostService, _gamesBGAdapter)));
        }

        /// <summary>
        /// Hides the notice and backdrop, then cancels and disposes the current source. Because the
        /// field keeps the disposed source, a later close makes Cancel throw
        /// ObjectDisposedException, which the catch absorbs.
        /// </summary>
        private void OnBoostNotificationClose(object sender, EventArgs e)
        {
            BoostDialogVisibility = Visibility.Collapsed;
            DialogBackgroundVisibility = Visibility.Collapsed;
            try
            {
                _boostNotificationCancellationTokenSource?.Cancel();
                _boostNotificationCancellationTokenSource?.Dispose();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// A geforcenow game first needs a connection, otherwise the offline notice is shown and
        /// the method stops. Next, unless the store's ShowGfnRedirectionAlert flag is set, the
        /// redirection dialog opens over the backdrop and the launch waits. Every other case
        /// proceeds at once.
        /// </summary>
        private void LaunchGameHandler(MyGame game)
        {
            GameBeingLaunched = game;

            if (game.GameNode.Launcher == Core.Model.AppIndexer.Models.Platform.geforcenow && !IsInternetAvailable())
            {
                ShowCloudGameOfflineNotification();
                return;
            }

            if (game.GameNode.Launcher == Core.Model.AppIndexer.Models.Platform.geforcenow && !_store.ShowGfnRedirectionAlert)
            {
                DialogBackgroundVisibility = Visibility.Visible;
                // Shown without a close callback, so the launch resumes only from
                // HandleGfnRedirectionAlertClosed.
                _dialogService.ShowDialog("GfnRedirectionAlert", new DialogParameters(), null);
                return;
            }

            LaunchGameHandlerContinued(game);
        }

        private void ShowCloudGameOfflineNotification()
        {
            var showHide = Visibility.Visible;
            CloudGameOfflineNotificationVisibility = showHide;
            DialogBackgroundVisibility = showHide;
        }

        private void OnCloudGameOfflineNotificationOkButtonClickedEvent()
        {
            var showHide = Visibility.Collapsed;
            DialogBackgroundVisibility = showHide;
            CloudGameOfflineNotificationVisibility = showHide;
        }

        /// <summary>
        /// Either shows the boost notice, which launches after a delay, or launches immediately; in
        /// both cases GameBeingLaunched is cleared before any delayed launch runs.
        /// </summary>
        private void LaunchGameHandlerContinued(MyGame game)
        {
            if (_boostNotificationDisplayHandler.ShouldDisplayBoostNotification(game))
            {
                DisplayBoostNotification(game);
            }
            else
            {
                MyGamesUtils.LaunchGameFromWidget(game, _boostService, _gamesBGAdapter);
            }

            GameBeingLaunched = null;
        }

        /// <summary>
        /// The backdrop is cleared for any result, but only OK with a pending game resumes the
        /// launch.
        /// </summary>
        private void HandleGfnRedirectionAlertClosed(ButtonResult result)
        {
            DialogBackgroundVisibility = Visibility.Collapsed;

            if (result == ButtonResult.OK && GameBeingLaunched != null)
            {
                LaunchGameHandlerContinued(GameBeingLaunched);
            }
        }

        /// <summary>
        /// Runs the Steam list fetch on the thread pool without awaiting it, and each request
        /// builds a fresh linking helper.
        /// </summary>
        private void GetSteamGamesHandler(string steamId)
        {
            _ = Task.Run(async () =>
                {
                    GamePlatformLinkingHelper gamePlatformLinkingHelper = new GamePlatformLinkingHelper(_eventAggregator, _registryService, FeatureToggle);
                    await gamePlatformLinkingHelper.SetSteamGameListAsync(steamId);
                }
            );
        }

        // Method to hide confirm dialog
        internal void CancelExecute()
        {
            ConfirmVisibility = Visibility.Collapsed;
        }

        internal string GetStreamText()
        {
            return Resources.HomeStreamText;
        }

        // Method to handle gear changes in main VM.
        internal void HandleGearChanges(ObservableCollection<MultilevelMenuItem> myGear)
        {
            // Stores the delivered collection itself, so the placeholder edits below also change
            // the publisher's collection, and GearListView follows it.
            MyGear = myGear;

            // Hide GetGear for US
            if (!FeatureToggle.GetCountryCodeAsync().Result.Equals("US", StringComparison.OrdinalIgnoreCase))
            {
                // The get-gear placeholder is added, removed or moved to the end only for
                // countries other than the US.
                GetGetGearPanel();
            }

            // The gear group is refreshed or added before the counts and message are set, and the
            // populated signal is raised right after.
            AddOrUpdateCategorizedList(ListType.OmenHomeGear, GearListView, Resources.MyGear);
            GearListPopulated.TrySetResult(true);

            // GearCount includes the get-gear placeholder when it is present, while GroupCount
            // leaves out both it and recommendation entries. For example, 3 devices plus 1
            // recommendation plus the placeholder give GearCount 5 and GroupCount 3.
            GearCount = MyGear.Count;
            SetGetGearMessage(MyGear.Count);

            CategorizedHomeList[0].GroupCount =
                MyGear.Count(gear => ((gear.TopLevelMenuItem as FirstLevelMenuItem).PeripheralRecomendationInfo == null) &&
                                     ((gear.TopLevelMenuItem as FirstLevelMenuItem).MenuAutomationId != "GETGEAR"));

            // Recommendations are fitted after the placeholder is settled, and the segment image
            // is taken from the updated list.
            ShowOrHideRecomendations();
            SetSegmentShape(myGear);
        }

        /// <summary>
        /// Only the first entry that carries recommendation info sets SegmentImage. Segment numbers
        /// "0" to "3" map to four images and anything else to empty; when no entry carries the
        /// info, SegmentImage keeps its previous value.
        /// </summary>
        private void SetSegmentShape(ObservableCollection<MultilevelMenuItem> myGear)
        {
            foreach (MultilevelMenuItem item in myGear)
            {
                PeripheralRecomendation info = (item.TopLevelMenuItem as FirstLevelMenuItem)?.PeripheralRecomendationInfo;

                if (info != null)
                {
                    switch (info.SegmentNumber)
                    {
                        case "0":
                            SegmentImage = "../Images/Square.png";
                            break;

                        case "1":
                            SegmentImage = "../Images/Diamond.png";
                            break;

                        case "2":
                            SegmentImage = "../Images/Triangle.png";
                            break;

                        case "3":
                            SegmentImage = "../Images/Circle.png";
                            break;

                        default:
                            SegmentImage = string.Empty;
                            break;
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Keeps the store link for binding and shows the install-failure window owned by the main
        /// window, passing it the same link.
        /// </summary>
        internal void HandleInstallFailedRequest(string storeLink)
        {
            StoreLink = storeLink;
            InstallFail.Show(Application.Current?.MainWindow, storeLink);
        }

        /// <summary>
        /// Position counts every MyGear entry, not only recommendations, so a recommendation that
        /// is third in the list is sent with value 3. The IsLoadedAnalyticsSent flag makes each
        /// recommendation report once, although this method runs on every width or gear change.
        /// </summary>
        internal void SendRecommendationsLoadedAnalytics()
        {
            int position = 1;

            foreach (var current in MyGear)
            {
                if ((current.TopLevelMenuItem as FirstLevelMenuItem).PeripheralRecomendationInfo != null)
                {
                    var item = (current.TopLevelMenuItem as FirstLevelMenuItem).PeripheralRecomendationInfo;

                    if (!item.IsLoadedAnalyticsSent)
                    {
                        item.IsLoadedAnalyticsSent = true;

                        AnalyticsParameters parameters = new AnalyticsParameters
                        {
                            label = $"{item.Model}_{item.ReasonTitle}",
                            value = position
                        };

                        item.Position = position;
                        Mediator.EventAggregator.GetEvent<RecommendationLoadedAnalyticsEvent>().Publish(parameters);
                    }
                }

                position++;
            }
        }

        /// <summary>
        /// Returns early for an empty list or when the last entry is not the placeholder; otherwise
        /// count becomes the number of entries before it. With none, the placeholder says that no
        /// gear is connected, and with one, its text names that entry. With two or more, US users
        /// lose the placeholder and other users see it hidden with completion text.
        /// </summary>
        internal void SetGetGearMessage(int count)
        {
            if (count <= 0)
            {
                return;
            }

            MultilevelMenuItem lastMenuItem = MyGear[count - 1];

            if (lastMenuItem.TopLevelMenuItem.MenuAutomationId != "GETGEAR")
            {
                return;
            }

            count--;

            switch (count)
            {
                case 0:
                    lastMenuItem.TopLevelMenuItem.MenuName = Resources.NoGearConnected;
                    lastMenuItem.TopLevelMenuItem.MenuData = Resources.NoGearConnectedLine2;
                    lastMenuItem.TopLevelMenuItem.MenuVisibility = true;
                    break;

                case 1:
                    lastMenuItem.TopLevelMenuItem.MenuName = string.Format(Resources.ConnectGear, MyGear[0].TopLevelMenuItem.MenuName);
                    lastMenuItem.TopLevelMenuItem.MenuData = Resources.ConnectGearLine2;
                    lastMenuItem.TopLevelMenuItem.MenuVisibility = true;
                    break;

                default:
                    {
                        bool isUS = Task.Run(async () => await FeatureToggle.GetCountryCodeAsync().ConfigureAwait(false)).ConfigureAwait(true).GetAwaiter().GetResult().Equals("US", StringComparison.OrdinalIgnoreCase);
                        if (isUS)
                        {
                            // count now equals the placeholder's index; for example, 3 entries
                            // with the placeholder last give count 2 and RemoveAt(2).
                            MyGear.RemoveAt(count);
                        }
                        else
                        {
                            lastMenuItem.TopLevelMenuItem.MenuName = Resources.Complete;
                            lastMenuItem.TopLevelMenuItem.MenuData = Resources.Complete;
                            lastMenuItem.TopLevelMenuItem.MenuVisibility = false;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Fitting starts only once shown and saved gear together exceed DEFAULT_GEAR_SHOWN, so
        /// with 4 or fewer nothing is trimmed or restored. Loaded analytics are sent in every case.
        /// </summary>
        internal void ShowOrHideRecomendations()
        {
            if (MyGear.Count + SavedGear.Count > DEFAULT_GEAR_SHOWN)
            {
                int maxGearAllowed = GetMaxGearToFitView(LaunchWidth);
                AdjustRecommendations(maxGearAllowed);
            }

            SendRecommendationsLoadedAnalytics();
        }

        private static bool IsInternetAvailable()
        {
            return Core.Utilities.Networking.IsInternetAvailable;
        }

        // Adds get gear to bottom of observable collection
        private void AddGetGear()
        {
            // The placeholder is recognized by the GETGEAR automation id and has no second-level
            // collection, so IsRealGear treats it as trimmable.
            MyGear.Add(new MultilevelMenuItem
            {
                TopLevelMenuItem = new FirstLevelMenuItem
                {
                    MenuAutomationId = "GETGEAR",
                    MenuStyle = Application.Current.Resources["HiddenTopLevelMenuButtonStyle"] as Style
                }
            });
        }

        // Method to add or replace a categorized list in the collection by its Id enum
        private void AddOrUpdateCategorizedList(ListType id, ListCollectionView source_list, string localized_header)
        {
            ExpandableListGroup new_list = new ExpandableListGroup
            {
                ListHeader = localized_header,
                GroupList = source_list,
                Id = id
            };

            if (id == ListType.OmenHomeServices)
            {
                new_list.HeaderVisibility = Visibility.Collapsed;
            }

            // Whether the group is already present depends on ExpandableListGroup's equality. A
            // new group is added, the list is re-sorted when it holds more than one group, and the
            // group's view is refreshed.
            if (!CategorizedHomeList.Contains(new_list))
            {
                CategorizedHomeList.Add(new_list);
                if (CategorizedHomeList.Count > 1)
                {
                    GroupListUtility.SortGroupList(CategorizedHomeList);
                }

                new_list.GroupList.Refresh();
            }
            else
            {
                // Otherwise the existing group with the same Id keeps its header and takes the new
                // view, which is then refreshed.
                for (int insertIndex = 0; insertIndex < CategorizedHomeList.Count; insertIndex++)
                {
                    if (new_list.Id == CategorizedHomeList[insertIndex].Id)
                    {
                        CategorizedHomeList[insertIndex].GroupList = new_list.GroupList;
                        CategorizedHomeList[insertIndex].GroupList.Refresh();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a header-only group with a fixed count and no view; an existing equal group is left
        /// as it is, so its count is not updated.
        /// </summary>
        private void AddEmptyCategorizedList(ListType id, int count, string localized_header)
        {
            ExpandableListGroup new_list = new ExpandableListGroup
            {
                ListHeader = localized_header,
                Id = id
            };

            new_list.GroupCount = count;
            new_list.HeaderVisibility = Visibility.Visible;

            if (!CategorizedHomeList.Contains(new_list))
            {
                CategorizedHomeList.Add(new_list);
            }
        }

        // Adjust recommendations based on the size of the browser window so the user won't need to scroll down to access them
        private void AdjustRecommendations(int maxNumber)
        {
            // Moves entries from the end into SavedGear until MyGear fits or a real gear entry is
            // reached, so real gear is never trimmed. For example, 5 entries with maxNumber 3 and
            // two trailing recommendations leave 3.
            if (MyGear.Count > maxNumber)
            {
                int index = MyGear.Count - 1;

                do
                {
                    if (IsRealGear(index))
                    {
                        break;
                    }

                    SavedGear.Push(MyGear[index]);
                    MyGear.RemoveAt(index);
                    index--;
                }
                while (MyGear.Count > maxNumber);
            }
            else if (SavedGear.Count != 0)
            {
                // When MyGear is under the limit, saved entries return until maxNumber is reached
                // or SavedGear is empty; for example, 2 shown with a limit of 4 and 3 saved brings
                // back 2.
                for (int i = MyGear.Count; i < maxNumber && SavedGear.Any(); i++)
                {
                    MyGear.Add(SavedGear.Pop());
                }
            }
        }

        // Add or remove getgear button depending on the number of gear
        private void GetGetGearPanel()
        {
            int gear = GotGear();

            // With fewer than GEAR_COLUMN_MAX entries and no placeholder, one is appended; with
            // more than GEAR_COLUMN_MAX entries it is removed. Otherwise a placeholder that is not
            // already last moves to the end, where SetGetGearMessage looks for it.
            if ((MyGear.Count < GEAR_COLUMN_MAX) && (gear < 0))
            {
                AddGetGear();
            }
            else if ((MyGear.Count > GEAR_COLUMN_MAX) && (gear >= 0))
            {
                MyGear.RemoveAt(gear);
            }
            else if ((gear < (MyGear.Count - 1)) && (gear >= 0))
            {
                var temp = MyGear[gear];
                MyGear.RemoveAt(gear);
                MyGear.Add(temp);
            }
        }

        private int GetMaxGearToFitView(double viewWidth)
        {
            return (int)(viewWidth / GEAR_WIDTH);
        }

        /// <summary>
        /// Returns the index of the first get-gear placeholder, or -1 when there is none.
        /// </summary>
        private int GotGear()
        {
            for (int i = 0; i < MyGear.Count; i++)
            {
                if (MyGear[i].TopLevelMenuItem.MenuAutomationId == "GETGEAR")
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Waits until the main window content has rendered. While the cloud error is showing,
        /// network changes leave the carousel and the error alone, so the cloud error takes
        /// precedence.
        /// </summary>
        private async void HandleNetworkStatusChanged()
        {
            await MainWindowContentRenderedEventHandler.AwaitMainWindowContentRendered();

            if (CloudErrorVisibility == Visibility.Collapsed)
            {
                if (IsInternetAvailable())
                {
                    CarouselVisibility = Visibility.Visible;
                    ErrorVisibility = Visibility.Collapsed;
                }
                else
                {
                    ErrorVisibility = Visibility.Visible;
                    CarouselVisibility = Visibility.Collapsed;
                }
            }
        }

        internal void HandleServiceChanges(ObservableCollection<MultilevelMenuItem> myServices)
        {
            // Starts the async work from the synchronous event handler without awaiting it.
            _ = HandleServiceChangesAsync(myServices);
        }

        internal async Task HandleServiceChangesAsync(ObservableCollection<MultilevelMenuItem> myServices)
        {
            // Promotions are built only when the deals country check passes and the deals feature
            // is off; entries without a non-empty PromotionalCollection are filtered out.
            if (await FeatureConfigModel.CheckIsEnabledForDisabledCountries(_configAccess.DealsConfig, _policyAccess) &&
                !FeatureToggle.ShouldEnableDealsFeature())
            {
                MyPromotions = new ObservableCollection<MultilevelMenuItem>(
                    myServices
                            .Where(service => service.PromotionalCollection?.Count > 0)
                            .ToList());
                AddOrUpdateCategorizedList(ListType.HomePromotions, PromotionListView, Resources.MyPromotions);
            }

            // The widgets group is offered on every call with the registry's current count,
            // whatever the promotions outcome.
            AddEmptyCategorizedList(ListType.OmenHomeWidgets, _widgetRegistry.RegistrationCount, Resources.Text_Widgets);
        }

        internal void HandleNullHomepageContentResponse(bool isLoaded)
        {
            // An empty homepage response counts as a cloud error only while online, and that state
            // then stops HandleNetworkStatusChanged from restoring the carousel.
            if (IsInternetAvailable() && !isLoaded)
            {
                CarouselVisibility = Visibility.Collapsed;
                CloudErrorVisibility = Visibility.Visible;
            }
        }

        private void HandleWindowChange(WindowInfo info)
        {
            CurrentSize = info.Size;
        }

        /// <summary>
        /// Entries with a SecondLevelMenuCollection count as real gear, while others, such as the
        /// get-gear placeholder, do not.
        /// </summary>
        private bool IsRealGear(int index)
        {
            return MyGear[index].SecondLevelMenuCollection != null;
        }

        private void OmenExecute()
        {
            // UseShellExecute lets the shell open the address in the default browser; without it,
            // starting a URL as a process fails on .NET Core, where the default is false.
            _ = Process.Start(new ProcessStartInfo(OMEN_URL) { UseShellExecute = true });
        }

        // Registers the widgets used by the Launch Module.
        private void RegisterWidgets(IFeatureToggle featureToggle, IWidgetRegistry widgetRegistry)
        {
            // Four widgets are always registered and three more depend on feature toggles; the
            // deals toggle checked here is also consulted in HandleServiceChangesAsync.
            widgetRegistry.RegisterWidget<SysVitalsWidget, IXVEVO.Omen.Features.Services.Homepage.Module.ViewModels.SysVitalsWidgetViewModel>(new Guid("CD53C484-87A9-40CB-8EFC-0000600DF00D"));

            if (featureToggle.ShouldEnableOmenAIMvp())
            {
                widgetRegistry.RegisterWidget<OmenAiWidget, OmenAiWidgetViewModel>(CommonUIConsts.OMEN_AI_WIDGET_GUID);
            }

            widgetRegistry.RegisterWidget<RecentGamesWidget, RecentGamesWidgetViewModel>(new Guid("F6322D57-651D-4641-8223-AD4CCCE1A4A1"));

            if (featureToggle.ShouldEnableDealsFeature())
            {
                widgetRegistry.RegisterWidget<DealsWidget, DealsWidgetViewModel>(new Guid("5B707B32-04CE-423A-AECA-99AD2C55FD36"));
            }

            if (featureToggle.ShouldEnableGalleryWidget())
            {
                widgetRegistry.RegisterWidget<GalleryWidget, GalleryWidgetViewModel>(new Guid("C8984E0D-C554-4C69-9CA9-806EB64EE174"));
            }

            widgetRegistry.RegisterWidget<BoosterWidget, BoosterWidgetViewModel>(new Guid("391A7C51-9507-4F74-B883-042B8842FB37"));

            widgetRegistry.RegisterWidget<FavoriteGamesWidget, FavoriteGamesWidgetViewModel>(new Guid("70942A1C-1D23-4C11-8910-37AFFB471A8E"));
        }
    }
}
