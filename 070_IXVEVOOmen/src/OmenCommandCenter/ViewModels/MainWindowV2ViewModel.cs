/*
 * Serves as the view model for the main shell window. It holds the bindable layout, menu, banner
 * and shell-mode state that the view reads, and recomputes sizes from width values set on it
 * whenever UpdateLayout runs. The full constructor subscribes to many pub/sub and .NET events,
 * most of them on the UI thread. Sign-in, logout, module changes, privacy consent changes,
 * friends-panel state and updater signals therefore arrive as handler calls that rewrite these
 * properties or publish further events. Account data is shared through the static AccountInfoCache
 * and through store objects, so the final banner and menu state depends on the order in which
 * login and logout events arrive. The store symbol defined here keeps calls to the conditional
 * updater check compiled into this file.
 */
#define store

using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.ConsentManager;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.HpseuSetting;
using IXVEVO.Omen.Core.Common.Mqtt;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Controls;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.AppRating.Module.Models;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Utilities;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Views;
using IXVEVO.Omen.Features.Services.Login.Management.Events;
using IXVEVO.Omen.Features.Services.Login.Management.Utilities;
using IXVEVO.Omen.Application.Foreground.App.Properties;
using IXVEVO.Omen.Features.Services.Notifications.Module.Events;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module;
using IXVEVO.Omen.Onboarding;
using IXVEVO.Omen.Onboarding.Privacy;
using IXVEVO.Omen.Onboarding.Privacy.Data.Models;
using IXVEVO.Omen.Onboarding.Privacy.Events;
using IXVEVO.Omen.PrivacyModule;
using IXVEVO.Omen.RewardsModule.Events;
using IXVEVO.Omen.StoreUpdater;
using NotificationCommonLib.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Utilities;

using ConfigurationChangeReason = IXVEVO.Omen.Onboarding.Privacy.Enums.ConfigurationChangeReason;
using OnboardingButtonType = IXVEVO.Omen.Onboarding.Privacy.Enums.OnboardingButtonType;
using NotificationCommonLib.Repository;
using NotificationCommonLib.Utility;
using IXVEVO.UnifiedLogin.Storage;
using Networking = IXVEVO.Omen.Core.Utilities.Networking;
using ShowGallerySearchBarEvent = IXVEVO.Omen.Features.Services.Gallery.Module.Events.ShowGallerySearchBarEvent;
using UnifiedAppServiceAccountUpdateEvent = IXVEVO.UnifiedLogin.Events.Internal.UnifiedAppServiceAccountUpdateEvent;

namespace IXVEVO.Omen.Application.Foreground.App.ViewModels
{
    /// <summary>
    ///     The viewmodel for the Home/Launch page
    /// </summary>
    public class MainWindowV2ViewModel : BindableBase
    {
        /// <summary>
        /// Width limits in window units. SendLayoutSize multiplies the boundary values by
        /// WindowScale before comparing them with ActualWidth. ScaleFeatureRegion compares
        /// DEFAULT_WINDOW_WIDTH and MED_BOUNDARY with ActualWidth directly.
        /// </summary>
        private const int DEFAULT_WINDOW_WIDTH = 1564;
        private const int MED_BOUNDARY = 1919;
        private const int LARGE_BOUNDARY = 1920;
        private const int XLARGE_BOUNDARY = 2560;
        private const int XXLARGE_BOUNDARY = 3840;
        private const int FRIENDS_UNPINNED = 2;
        /// <summary>
        /// Subtracted from the horizontal menu width only when there is no tab menu and the left
        /// menu is open.
        /// </summary>
        private const double MENU_WIDTH = 256d;
        private const double TAB_MENU_PADDING = 32d;
        private const double AUTO_SIZE_PADDING = 32d;
        private const double HEADER_PADDING = 16d;
        /// <summary>
        /// UpdateLayout compares the unscaled ActualWidth with this value. At 938.4 or more the
        /// size class is large and the left menu shows. Below it the size class is small and the
        /// menu button shows instead.
        /// </summary>
        private const double MENU_VISIBILITY_BREAKPOINT = 938.4;

        private Visibility _showSigninWelcomeBanner;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegionManager _regionManager;
        private readonly IUpdaterService _updaterService;
        private OCCAuthProvider _authProvider;
        /// <summary>
        /// Set by UnifiedLogoutCompletedHandler for menu sign-outs. HandleLogoutUtil reads it and
        /// clears it, so a logout that came from the menu does not publish a second sign-out event.
        /// </summary>
        private bool _isPrimeMenuLogout;
        /// <summary>
        /// Filled in the constructor before the hookupEvents check, so both constructor forms set
        /// it.
        /// </summary>
        private readonly byte[] _decrypt16BitKey;
        private DrawingImage _notificationBadge;
        /// <summary>
        /// Backing field for FriendsPandleHeight. Every assignment to that property also publishes
        /// the height.
        /// </summary>
        private int _friendsPandleHeight;
        /// <summary>
        /// Created on first read of NotificationsSettingsRepository and then reused.
        /// </summary>
        private NotificationSettingsRepository _notificationSettingsRepository;
        /// <summary>
        /// Becomes true whenever SendPrivacyConfigChangedAnalytics runs. This class never resets
        /// it.
        /// </summary>
        internal bool _hasSentPrivacyConfigChangedAnalytics;
        private Visibility _emailChangeBanner;
        private Visibility _showGallerySearchBar;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Last module passed to HandleModuleChange. The logout handler replays it to recompute the
        /// sub-menu and banner state for the page that is showing.
        /// </summary>
        private ModuleInfo _currentModuleInfo;
        private bool _autoSize;
        private bool _hasSubMenu;
        private Visibility _subMenuVisibility;
        private Visibility _thirdMenuVisibility;
        private Visibility _menuButtonVisibility;
        /// <summary>
        /// Menu toggles are bools rather than Visibility. HamburgerCommandClick keeps
        /// CloseMenuVisibility equal to LeftMenuVisibility and OpenMenuVisibility opposite to it.
        /// </summary>
        private bool _closeMenuVisibility;
        private bool _leftMenuVisibility;
        private bool _miniShellVisibility;
        private bool _regularShellVisibility;
        private bool _backToPrimaryAnimationVisibility;
        /// <summary>
        /// Geometry inputs set from outside through the public properties. UpdateMenuLayout,
        /// ScaleFeatureRegion and SendLayoutSize read them, and none of them is written inside this
        /// class.
        /// </summary>
        private double _featureLeft;
        private double _featureWidth;
        private double _horizontalMenuWidth;
        private double _spacerLeft;
        private double _headerLeft;
        private double _headerWidth;
        private double _tabsWidth;
        private double _menuSpace;
        private double _actualWidth;
        /// <summary>
        /// Commands are created on first access to their property and then cached.
        /// </summary>
        private DelegateCommand _hamburgerCommand;
        private DelegateCommand _lostFocusCommand;
        private DelegateCommand _dismissRewardsBanner;
        private bool _hasFocus;
        private DelegateCommand<string> _backToPrimaryScreenCommand;
        private DelegateCommand<string> _clickLoginBanner;
        private DelegateCommand<string> _miniShellCloseButtonCommand;

        /// <summary>
        /// Shared toggle instance consulted for the friends widget, gamertag, avatar, user
        /// notification and app rating features.
        /// </summary>
        private readonly FeatureToggle _featureToggle = FeatureToggle.Instance;
        private readonly double _minFeatureScale = 0.815;
        /// <summary>
        /// Starts collapsed. Only FriendsStateChangeHandler changes it, and that handler is
        /// subscribed only when the friends widget toggle is on.
        /// </summary>
        private Visibility _showFriendsWidget = Visibility.Collapsed;
        private readonly CryptUtil _cryptUtil = new CryptUtil();
        /// <summary>
        /// Holds the stored privacy permission option as an int and the PrivacySeen flag read by
        /// the launch-account checks.
        /// </summary>
        private readonly ConsentDataStore _consentStore = new ConsentDataStore();
        /// <summary>
        /// Shared store read for login state, the pending LaunchAccount and LaunchFriends requests,
        /// the rewards flags, DeviceId and CurrentControl. Several handlers also write to it.
        /// </summary>
        private readonly OCCCommonStore _store = new OCCCommonStore();
        /// <summary>
        /// Control names for which the CurrentControl setter turns AutoSize on. The lookup uses
        /// List.Contains with ordinary string equality, so names must match exactly, including
        /// case. The constructor appends "LaunchView" only when events are hooked up.
        /// </summary>
        private readonly List<string> _autoSizeList = new List<string>
        {
            "GameLauncherControl", "NetworkBoosterControl", "ImageGalleryControl", "ImageGalleryControlV2", "ImageUploadControl", "GalleryMyScreenshots",
            "RewardsV3", "InProgressRewards", "CompletedRewards", "TracerLightingControl", "PerformanceControlV2CustomFanCurve", "PerformanceControlDesktop",
            "PerformanceControlDesktopCustomFanCurveNew", "PerformanceControlV2", "PerformanceControl", "FanControl", "HomeControl", "AutoOverclockingControl",
            "AutoOverclockingGettingStartControl", "AutoUnderVoltageControl", "FourZoneControl", "DraxLightingV2UI", "OrisaLightingControl", "LaprasLightingControl",
            "NoctaliLightingControl", "ArticunoLightingControl", "MemoryLightingControl", "AccessoryMouseLightingV2Control", "AccessoryMouseMacroV2Control",
            "AccessoryMouseSettingV2Control", "McCreePowerControl", "InProgressRewards", "CompletedRewards", "OverclockingAMDControl", "AccessoryMouseLightingControl",
            "AccessoryMouseSettingControl", "AccessoryMouseMacroControl", "JolteonLightingControl", "JolteonSettingControl", "JolteonPowerControl", "JolteonMacroControl",
            "Daffy2LightingControl", "Daffy2MacroControl", "Daffy2SettingControl", "Drake2LightingControl", "Drake2MacroControl", "Drake2SettingControl",
            "AccessoryKeyboardLightingControl", "AccessoryKeyboardMacrosControl", "PowerOptionControl", "GraphicsSwitcherControl", "SmartAccessGraphicsControl",
            "Lumiere2LightingControl", "OverclockingControl", "TuringLightingControl", "MacrosControl", "Woody2LightingControl", "Woody2MacroControl",
            "WinstonPowerControl", "WinstonLightingControl", "WinstonMacroControl", "WinstonSettingControl", "GameBoosterControl", "SystemCleanerControl",
            "AccessoryHeadsetFoghornAudioLabControl", "AccessoryHeadsetSombraAudioLabControl", "AccessoryHeadsetAudioLabControl", "AccessoryHeadsetZazuAudioLabControl",
            "AccessorySpeakerViperAudioLabControl", "MewLightingControl", "EwokLightingControl", "JawaLightingControl", "TurbulenceLightingControl", "KimuraLightingControl",
            "MewSettingControl", "MewOverlayControl", "JynxSettingControl", "JynxOverlayControl", "ReddSettingControl", "ReddOverlayControl", "NookSettingControl",
            "NookOverlayControl", "IsabelleSettingControl", "IsabelleOverlayControl", "BlathersSettingControl", "BlathersOverlayControl", "KKSliderSettingControl",
            "KKSliderOverlayControl", "ResettiSettingControl", "ResettiOverlayControl", "GulliverSettingControl", "GulliverOverlayControl", "HypnoSettingControl",
            "HypnoOverlayControl", "RathDisplayControl", "CirrusDisplayControl", "EwokDisplayControl", "JawaDisplayControl", "TurbulencePerformanceControl",
            "AccessoryDisplayPerformanceControl", "KimuraPictureControl", "TurbulencePictureControl", "MewPictureControl", "JynxPictureControl", "ReddPictureControl",
            "NookPictureControl", "IsabellePictureControl", "BlathersPictureControl", "KKSliderPictureControl", "ResettiPictureControl", "GulliverPictureControl",
            "HypnoPictureControl", "RathPictureControl", "CirrusPictureControl", "EwokPictureControl", "JawaPictureControl", "WeGameView", "AMDCurveOptimizerControl",
            "VirtualCameraControl", "VirtualAudioControl"
        };
        private string _title = string.Empty;
        private string _bannerText = string.Empty;
        private string _loginText = string.Empty;
        private string _emailChangeMessage = string.Empty;
        /// <summary>
        /// Initialised directly rather than through the setter, so AutoSize starts false until the
        /// first assignment to CurrentControl.
        /// </summary>
        private string _currentControl = "LaunchView";
        private bool _isHome = true;
        private bool _isTabMenu = true;
        private string _currentMenuTitle = IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Properties.Resources.Text_Home;
        private Visibility _rewardsBannerVisibility = Visibility.Collapsed;
        private bool _openMenuVisibility = true;
        private double _windowScale = 1d;
        /// <summary>
        /// Both sizes start at medium. UpdateLayout only produces small or large for CurrentSize,
        /// so its first call always sees a change and sets the menu flags.
        /// </summary>
        private WindowSize _currentSize = WindowSize.medium;
        private WindowSize _layoutSize = WindowSize.medium;
        /// <summary>
        /// 2 is the pinned state and 1 the hover state set by FriendsStateChangeHandler.
        /// ScaleFeatureRegion shrinks the grid only at 1, and LostFocusExecute closes the friends
        /// widget only at 2.
        /// </summary>
        private double _featureRegionSpan = 2d;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindowV2ViewModel"/> class.
        /// </summary>
        /// <param name="dialogService"> IDialogService object</param>
        /// <param name="regionManager">IRegionManager contract object</param>
        /// <param name="eventAggregator">PubSub Event Mechanism Object </param>
        /// <param name="updaterService">IUpdaterService Contract Object </param>
        public MainWindowV2ViewModel(IDialogService dialogService, IRegionManager regionManager, IEventAggregator eventAggregator, IUpdaterService updaterService) : this(dialogService, regionManager, true, eventAggregator, updaterService)
        {
        }

        /// <summary>
        /// Additional constructor to faciliate unit testing, setting hookupEvents to false
        /// </summary>
        /// <param name="dialogService">service to show dialog views</param>
        /// <param name="regionManager">The RegionManager manages the Regions which are containers for views.</param>
        /// <param name="hookupEvents">whether events should be hooked up, true by default</param>
        public MainWindowV2ViewModel(IDialogService dialogService, IRegionManager regionManager, bool hookupEvents, IEventAggregator eventAggregator, IUpdaterService updaterService)
        {
            // Shell flags are set first so the regular shell shows even when hookupEvents is
            // false.
            this.LogTrace("Start.");

            MiniShellVisibility = false;
            RegularShellVisibility = true;

            _dialogService = dialogService;
            _eventAggregator = eventAggregator;
            _regionManager = regionManager;
            _updaterService = updaterService;

            // Title, key and LoginText are set before the early return, so both constructor forms
            // have them.
            Title = Resources.Text_OmenCommandCenterTitle;
            _decrypt16BitKey = _cryptUtil.GetDecrypt16bitKey();
            LoginText = Resources.LoginText;
            // With hookupEvents false nothing below runs. Subscriptions, banner defaults, the
            // LaunchView auto-size entry, the initial menu layout and the content-rendered hook
            // all stay unset.
            if (!hookupEvents)
            {
                return;
            }

            SubscribeToEvents();

            // These explicit collapses matter because Visibility backing fields default to
            // Visibility.Visible, the enum's zero value.
            ShowEmailChangeBanner = Visibility.Collapsed;
            ShowSigninWelcomeBanner = Visibility.Collapsed;
            ShowGallerySearchBar = Visibility.Collapsed;
            // After this, navigating to LaunchView through CurrentControl also sets AutoSize to
            // true.
            _autoSizeList.Add("LaunchView");
            // Runs before any geometry is known, so every input is 0 and WindowScale is 1. With
            // the left menu off this gives MenuSpace 0 and HorizontalMenuWidth ScaleCustom(0 - 0)
            // = 0. It also turns IsTabMenu from its initial true to false.
            UpdateMenuLayout(false);

            // Static event. Privacy sync, banner text, auth provider creation and the update check
            // wait until the main window content has rendered.
            MainWindowContentRenderedEventHandler.EventHandler += MainWindowContentRenderedEventHandler_EventHandler;

            // Only used in the log line below.
            string environmentBasePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            this.LogInfo($"EnvironmentBasePath: {environmentBasePath} AvatarBasePath: {_store.AvatarBasePath}");

            this.LogTrace("End.");
        }

        /// <summary>
        /// subscribes all events for eventAggregator
        /// </summary>
        private void SubscribeToEvents()
        {
            this.LogInfo("Start.");

            // The app-rating subscription is added only when the device model flag
            // IsPavilionGaming is false. Otherwise HandleAppRatingConditionMet is never called.
            if (!IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.IsPavilionGaming)
            {
                // Each wrapped subscription logs its own failure and lets the rest continue.
                // Unwrapped subscriptions in this method propagate any exception to the
                // constructor.
                CatchEventAggregatorException(() =>
                {
                    OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Subscribe(HandleAppRatingConditionMet, ThreadOption.UIThread);
                }, nameof(AppRatingConditionMetEvent));
            }
            CatchEventAggregatorException(() =>
            {
                OmenPubSubEventBase<ShowProfileManagerEvent>.Instance.Subscribe(HandleGameProfilesSelected, ThreadOption.UIThread);
            }, nameof(ShowProfileManagerEvent));
            CatchEventAggregatorException(() =>
            {
                Mediator.EventAggregator.GetEvent<ShowSharedSettingsEvent>().Subscribe(ShowSharedSettings, ThreadOption.UIThread);
            }, nameof(ShowSharedSettingsEvent));
            CatchEventAggregatorException(() =>
            {
                OmenPubSubEventBase<OCCLoginSelectedEvent, string>.Instance.Subscribe(HandleLoginRequest, ThreadOption.UIThread);
            }, nameof(OCCLoginSelectedEvent));
            // Sets the analytics view path as a side effect of subscribing, before the remaining
            // handlers are attached.
            AnalyticsLocator.AnalyticsService.CurrentView = "/HomePage";
            ShellAppearanceChangedEvent.Instance.Subscribe(OnLocationIsDRX2ndDisplay);
            OmenPubSubEventBase<InsertAccessoryFeatureEvent, IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType>.Instance.Subscribe(OnInsertAccessoryFeature);
            ShowPrivacyEvent.Instance.Subscribe(ShowPrivacyExecute);
            CatchEventAggregatorException(() =>
            {
                // Two handlers on the same login-completed event, this one and HandleLogin below,
                // both run on the UI thread. LoginCompletedHandler may show the incomplete-profile
                // banner while HandleLogin always collapses it, so the final state depends on
                // which runs last.
                Mediator.EventAggregator.GetEvent<Core.UI.Common.Events.OCCLoginCompletedEvent>().Subscribe(LoginCompletedHandler, ThreadOption.UIThread);
            }, nameof(Core.UI.Common.Events.OCCLoginCompletedEvent));
            // Subscribed without a thread option, so HandleModuleChange runs on the publishing
            // thread. It marshals only its sub-menu and rewards part through the dispatcher.
            Mediator.EventAggregator.GetEvent<ModuleChangeEvent>().Subscribe(HandleModuleChange);
            CatchEventAggregatorException(() =>
            {
                Mediator.EventAggregator.GetEvent<Core.UI.Common.Events.OCCLoginCompletedEvent>().Subscribe(HandleLogin, ThreadOption.UIThread);
            }, nameof(Core.UI.Common.Events.OCCLoginCompletedEvent));
            CatchEventAggregatorException(() =>
            {
                Mediator.EventAggregator.GetEvent<SubMenuVisibilityChangeEvent>().Subscribe(SubMenuVisibilityChange, ThreadOption.UIThread);
            }, nameof(SubMenuVisibilityChangeEvent));
            CatchEventAggregatorException(() =>
            {
                Mediator.EventAggregator.GetEvent<ThirdMenuChange>().Subscribe(HandleThirdMenuChanged, ThreadOption.UIThread);
            }, nameof(ThirdMenuChange));
            CatchEventAggregatorException(() =>
            {
                Mediator.EventAggregator.GetEvent<AccountProfileEmailUpdatedMessage>().Subscribe(HandleProfileEmailMessage, ThreadOption.UIThread);
            }, nameof(AccountProfileEmailUpdatedMessage));
            CatchEventAggregatorException(() =>
            {
                Mediator.EventAggregator.GetEvent<ProfileInfoForDisplayUpdated>().Subscribe(HandleUpdateBannerDisplay, ThreadOption.UIThread);
            }, nameof(ProfileInfoForDisplayUpdated));
            CatchEventAggregatorException(() =>
            {
                Mediator.EventAggregator.GetEvent<LogoutUtilEvent>().Subscribe(HandleLogoutUtil, ThreadOption.UIThread);
            }, nameof(LogoutUtilEvent));
            CatchEventAggregatorException(() =>
            {
                Mediator.EventAggregator.GetEvent<ShowGallerySearchBarEvent>().Subscribe(HandleShowGallerySearchBarEvent, ThreadOption.UIThread);
            }, nameof(ShowGallerySearchBarEvent));
            // DisplayLoginBanner unsubscribes itself after its first run, so the login banner is
            // shown from this event at most once.
            _eventAggregator.Subscribe<LoginBannerReady>(DisplayLoginBanner, ThreadOption.UIThread);
            CatchEventAggregatorException(() =>
            {
                _eventAggregator.GetEvent<AccountInfoChangedEvent>().Subscribe(AccountInfoChangedEventHandler, ThreadOption.UIThread);
            }, nameof(AccountInfoChangedEvent));
            // Forwards installer requests to the pipe event. See HandleInstallEvent.
            _eventAggregator.GetEvent<DirectCallInstallEvent>().Subscribe(HandleInstallEvent, ThreadOption.UIThread);
            OmenPubSubEventBase<NotificationBadgeUpdateEvent, int>.Instance.Subscribe(HandleNotificationBadgeUpdate);
            // Plain .NET events on static holders. This instance is attached here, and removing
            // them is not shown in this class.
            PrivacyEvents.PrivacyConfigurationChanged += OnPrivacyConfigurationChanged;
            _eventAggregator.GetEvent<NotificationSettingsEvent>().Subscribe(HandleNotificationSettings);
            _eventAggregator.GetEvent<UnifiedNotificationSettingsEventAnalytics>().Subscribe(UnifiedNotificationSettingsEventAnalytics);
            LogoutUtilitiesHolder.Instance.UserLoggedOutEvent += LogoutUtilities_UserLoggedOutEvent;
            CatchEventAggregatorException(() =>
            {
                Mediator.EventAggregator.GetEvent<DismissLoginPopUp>().Subscribe(DismissWindowHandler, ThreadOption.UIThread);
            }, nameof(DismissLoginPopUp));
            CatchEventAggregatorException(() =>
            {
                _eventAggregator.GetEvent<UnifiedLoginCompletedEvent>().Subscribe(UnifiedLoginCompletedHandler, ThreadOption.UIThread);
            }, nameof(UnifiedLoginCompletedEvent));
            CatchEventAggregatorException(() =>
            {
                _eventAggregator.GetEvent<UnifiedLoginDismissLoginEvent>().Subscribe(UnifiedLoginDismissedHandler, ThreadOption.UIThread);
            }, nameof(UnifiedLoginDismissLoginEvent));
            CatchEventAggregatorException(() =>
            {
                _eventAggregator.GetEvent<UnifiedLogoutCompletedEvent>().Subscribe(UnifiedLogoutCompletedHandler, ThreadOption.UIThread);
            }, nameof(UnifiedLogoutCompletedEvent));
            CatchEventAggregatorException(() =>
            {
                _eventAggregator.GetEvent<UnifiedLoginStartedEvent>().Subscribe(UnifiedLoginStartedHandler, ThreadOption.UIThread);
            }, nameof(UnifiedLoginStartedEvent));
            // Both this entry and the avatar entry below pass the same label, which only appears
            // in the error log if subscribing fails.
            CatchEventAggregatorException(() =>
            {
                _eventAggregator.GetEvent<UnifiedAppServiceAccountUpdateEvent>().Subscribe(UnifiedAccountUpdateHandler, ThreadOption.UIThread);
            }, "UnifiedAccountUpdateEvent");
            CatchEventAggregatorException(() =>
            {
                _eventAggregator.GetEvent<AvatarImageChangedUnified>().Subscribe(AvatarImageChangedUnifiedHandler, ThreadOption.UIThread);
            }, "UnifiedAccountUpdateEvent");

            // Called when session storage content changes. See OnSessionTokenChange.
            SessionPublisherStorage.Instance.RegisterContentChangedEvent(OnSessionTokenChange);

            // Without the friends toggle no state changes arrive, so ShowFriendsWidget stays
            // collapsed and FeatureRegionSpan stays at 2.
            if (_featureToggle.ShouldEnableFriendsWidget())
            {
                CatchEventAggregatorException(() =>
                {
                    _eventAggregator.GetEvent<FriendsStateChange>().Subscribe(FriendsStateChangeHandler, ThreadOption.UIThread);
                }, nameof(FriendsStateChange));
            }
            // Lets other code dismiss the rewards banner through the same logic as the bound
            // command.
            _eventAggregator.GetEvent<DismissRewardsBannerEvent>().Subscribe(() =>
            {
                DismissRewardsBannerExecute();
            });

            // Updater events are passed straight to the updater service. The network-lost event
            // also marks the check state as Error so that NetworkChangedEventHandler retries
            // later.
            _eventAggregator.GetEvent<UpdateProgressStartEvent>().Subscribe(OnUpdateProgressStartEvent);
            _eventAggregator.GetEvent<UpdateRetryStartEvent>().Subscribe(OnUpdateRetryStartEvent);
            _eventAggregator.GetEvent<UpdateNetworkLostEvent>().Subscribe(OnUpdateNetworkLostEvent);

            // When connectivity returns, the update check runs again, but only if the updater last
            // ended in the Error state.
            NetworkChange.NetworkAvailabilityChanged += NetworkChangedEventHandler;

            this.LogInfo("End.");
        }

        private void HandleShowGallerySearchBarEvent(bool willShow)
        {
            // true maps to Visible and false to Collapsed, so a hidden search bar takes no layout
            // space.
            ShowGallerySearchBar = willShow ? Visibility.Visible : Visibility.Collapsed;
        }

        private void HandleInstallEvent(string userId)
        {
            // Republishes the user id unchanged on the install pipe event.
            Mediator.EventAggregator.GetEvent<InstallPipeEvent>().Publish(userId);
        }

        #endregion

        #region OnboardingEvents

        /// <summary>
        /// Does its work on a pool thread through Task.Run. The outer task and the inner
        /// HandlePrivacyConfigurationChanged task are not awaited, so the caller returns before
        /// analytics and consent storage are updated.
        /// </summary>
        internal void OnPrivacyConfigurationChanged(object sender, PrivacyConfigurationChangedEventArgs configurationChangedEvent)
        {
            Task.Run(() =>
            {
                var configChangeReason = configurationChangedEvent.ConfigurationChangeReason;
                var newConfig = configurationChangedEvent.NewPrivacyConfiguration;
                var oldConfig = configurationChangedEvent.OldPrivacyConfiguration;
                // An old configuration with no options counts as first-time onboarding. It is
                // passed on as the isOnboarding argument.
                bool isEmptyConfig = oldConfig.ConfigurationOptions.Length < 1;
                this.LogInfo($"OnPrivacyConfigurationChanged Reason is {configChangeReason} old = {oldConfig.ConfigurationOptionSelections} new = {newConfig.ConfigurationOptionSelections} isEmpty = {isEmptyConfig}");
                // Proceeds when the selection value changed, when the change was Manual, or when
                // the old configuration was empty. For example, old 3 and new 3 at startup is
                // skipped unless the old options were empty, while the same values with reason
                // Manual still proceed.
                if ((oldConfig.ConfigurationOptionSelections  != newConfig.ConfigurationOptionSelections ||
                    ConfigurationChangeReason.Manual == configChangeReason) || isEmptyConfig)
                {
                    _ = HandlePrivacyConfigurationChanged(newConfig, configChangeReason, isEmptyConfig, configurationChangedEvent.ButtonType);
                }
            });
        }

        [ExcludeFromCodeCoverage]
        private void SendManageContinueClicked(PrivacyOnboardingModel newConfig, bool isFirstUse)
        {
            // Maps the new configuration to a preference action and sends the onboarding continue
            // analytics without awaiting it.
            var preferenceType = PrivacyUtil.GetPrivacyPreferenceAction(newConfig);
            this.LogInfo($"MainWindow {nameof(SendManageContinueClicked)} option = {preferenceType}");
            _ = PrivacyAnalytics.PrivacyOnboardingContinueClicked(preferenceType, isFirstUse);
        }

        /// <summary>
        /// Sends analytics according to the change reason, then always stores the new selection and
        /// applies the opt-in. MANAGE sends only for the Continue button. OnApplicationStartUp
        /// sends only when analytics consent is granted. Every other reason always sends.
        /// </summary>
        internal async Task HandlePrivacyConfigurationChanged(PrivacyOnboardingModel newConfig, ConfigurationChangeReason changeReason, bool isOnboarding, OnboardingButtonType buttonType)
        {
            var analyticsVersionEnabled = PrivacyUtil.IsGAConsentGranted(newConfig);
            // Cast directly from the selection value, so the preference action enum and the
            // selection values must share numbering.
            var preferenceType = (OmenCommandCenterAnalytics.PrivacyPreferenceAction)newConfig.ConfigurationOptionSelections;

            switch (changeReason)
            {
                case ConfigurationChangeReason.MANAGE:

                    if (buttonType == OnboardingButtonType.Continue)
                    {
                        SendManageContinueClicked(newConfig, isOnboarding);
                    }

                    break;

                case ConfigurationChangeReason.OnApplicationStartUp:

                    if (analyticsVersionEnabled)
                    {
                        await SendPrivacyConfigChangedAnalytics(preferenceType).ConfigureAwait(false);
                    }

                    break;

                case ConfigurationChangeReason.FirstUse:
                case ConfigurationChangeReason.OverAgeSelected:
                default:

                    // For under-age users the analytics report NoToAll and opt-in is forced off,
                    // whatever the selections were.
                    if (newConfig.IsUnderAge)
                    {
                        preferenceType = OmenCommandCenterAnalytics.PrivacyPreferenceAction.NoToAll;
                        analyticsVersionEnabled = false;
                    }
                    await SendPrivacyConfigChangedAnalytics(preferenceType).ConfigureAwait(false);

                    break;
            }

            // Stores the raw selections even in the under-age case, so the stored option can
            // differ from the NoToAll that was reported.
            _consentStore.SetPrivacyPermissionOptions((int)newConfig.ConfigurationOptionSelections);
            SetAnalyticsOptIn(analyticsVersionEnabled);

            // analyticsVersionEnabled here already includes the under-age override. An under-age
            // user therefore never triggers the pending account-management launch from this path.
            if (_store.LaunchAccount && _consentStore.PrivacySeen && analyticsVersionEnabled)
            {
                this.LogInfo("MainWindowV2ViewModel launch account, priv seen, optIn: true");
                ShowAccountManagement();
            }
        }

        /// <summary>
        /// The only place in this class where the analytics service opt-in changes.
        /// </summary>
        internal virtual void SetAnalyticsOptIn(bool optIn)
        {
            this.LogInfo($"{nameof(MainWindowV2ViewModel)} {nameof(SetAnalyticsOptIn)}: Setting OptIn to: {optIn}");
            AnalyticsLocator.AnalyticsService.AnalyticsOptIn(optIn);
        }

        internal virtual Task SendPrivacyConfigChangedAnalytics(OmenCommandCenterAnalytics.PrivacyPreferenceAction privacyPreferenceAction)
        {
            // The flag is set before the send is awaited, so it is true even if the send later
            // fails.
            _hasSentPrivacyConfigChangedAnalytics = true;
            return OmenCommandCenterAnalytics.SendPrivacyConfigChangedAnalytics(privacyPreferenceAction);
        }
        #endregion

        #region EventHandlers
        /// <summary>
        /// Runs once the main window content has rendered. It waits synchronously for the country
        /// code to load the onboarding model, triggers the embargo check and copies the file's
        /// selection into the consent store when they differ. It also creates the auth provider and
        /// sets the banner text. The update check runs only if the network is up now.
        /// </summary>
        private void MainWindowContentRenderedEventHandler_EventHandler(object sender, EventArgs e)
        {
            // GetAwaiter().GetResult() blocks the thread raising the rendered event until the
            // country code is available.
            var onboardingModel = PrivacyOnboardingFileService.GetPrivacyOnboarding(_featureToggle.GetCountryCodeAsync().GetAwaiter().GetResult());

            OmenPubSubEventBase<PerformEmbargoCheckEvent>.Instance.Publish();

            var setPreference = (int)onboardingModel.ConfigurationOptionSelections;
            if (_consentStore.GetPrivacyPermissionOptions() != setPreference)
            {
                _consentStore.SetPrivacyPermissionOptions(setPreference);
            }
            // _authProvider is null until this point. SetBannerText and IsProfileIncomplete read
            // it when the gamertag or avatar toggles are off, so it must exist before
            // SetBannerText runs.
            _authProvider = new OCCAuthProvider();
            SetBannerText();
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                CheckAndLaunchAppUpdater();
            }
        }

        public double FeatureRegionSpan
        {
            get => _featureRegionSpan;
            set => SetProperty(ref _featureRegionSpan, value);
        }
        /// <summary>
        /// The setter publishes the height on every assignment, even when SetProperty found the
        /// value unchanged.
        /// </summary>
        public int FriendsPandleHeight
        {
            get => _friendsPandleHeight;
            set
            {
                SetProperty(ref _friendsPandleHeight, value);
                SendFriendWidgetSize();
            }
        }
        public NotificationSettingsRepository NotificationsSettingsRepository
        {
            get
            {
                if (_notificationSettingsRepository == null)
                {
                    // The repository is created with false on first read.
                    _notificationSettingsRepository = new NotificationSettingsRepository(false);
                }
                return _notificationSettingsRepository;
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, unlike the SetProperty setters, which skip
        /// equal values.
        /// </summary>
        public DrawingImage NotificationBadge
        {
            get => _notificationBadge;
            set
            {
                _notificationBadge = value;
                RaisePropertyChanged(nameof(NotificationBadge));
            }
        }

        public Visibility ShowFriendsWidget
        {
            get => _showFriendsWidget;
            set => SetProperty(ref _showFriendsWidget, value);
        }

        public Visibility ShowSigninWelcomeBanner
        {
            get => _showSigninWelcomeBanner;
            set => SetProperty(ref _showSigninWelcomeBanner, value);
        }

        public Visibility ShowEmailChangeBanner
        {
            get => _emailChangeBanner;
            set => SetProperty(ref _emailChangeBanner, value);
        }

        public Visibility ShowGallerySearchBar
        {
            get => _showGallerySearchBar;
            set => SetProperty(ref _showGallerySearchBar, value);
        }

        /// <summary>
        /// Read from the store each time. No change notification is raised for it in this class.
        /// </summary>
        public bool IsUserLoggedIn => _store.IsLoggedIn;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string BannerText
        {
            get => _bannerText;
            set => SetProperty(ref _bannerText, value);
        }

        public string LoginText
        {
            get => _loginText;
            set => SetProperty(ref _loginText, value);
        }

        public string EmailChangeMessage
        {
            get => _emailChangeMessage;
            set => SetProperty(ref _emailChangeMessage, value);
        }

        /// <summary>
        /// AutoSize and IsHome are updated before CurrentControl's own notification is raised.
        /// "HomeControl" gives AutoSize true and IsHome false, while "LaunchView" gives both true
        /// once the constructor has added it to the list. A null value would fail at Equals, and
        /// HandleModuleChange only assigns non-empty names.
        /// </summary>
        public string CurrentControl
        {
            get => _currentControl;
            set
            {
                AutoSize = _autoSizeList.Contains(value);
                IsHome = value.Equals("LaunchView");
                SetProperty(ref _currentControl, value);
            }
        }

        public bool AutoSize
        {
            get => _autoSize;
            set => SetProperty(ref _autoSize, value);
        }

        public bool HasSubMenu
        {
            get => _hasSubMenu;
            set => SetProperty(ref _hasSubMenu, value);
        }

        public bool IsHome
        {
            get => _isHome;
            set => SetProperty(ref _isHome, value);
        }

        public bool IsTabMenu
        {
            get => _isTabMenu;
            set => SetProperty(ref _isTabMenu, value);
        }

        public string CurrentMenuTitle
        {
            get => _currentMenuTitle;
            set => SetProperty(ref _currentMenuTitle, value);
        }

        /// <summary>
        /// Only Visible counts as having a sub menu. Hidden and Collapsed both set HasSubMenu to
        /// false.
        /// </summary>
        public Visibility SubMenuVisibility
        {
            get => _subMenuVisibility;
            set
            {
                SetProperty(ref _subMenuVisibility, value);
                HasSubMenu = value == Visibility.Visible;
            }
        }

        public Visibility RewardsBannerVisibility
        {
            get => _rewardsBannerVisibility;
            set => SetProperty(ref _rewardsBannerVisibility, value);
        }

        public Visibility ThirdMenuVisibility
        {
            get => _thirdMenuVisibility;
            set => SetProperty(ref _thirdMenuVisibility, value);
        }

        public Visibility MenuButtonVisibility
        {
            get => _menuButtonVisibility;
            set => SetProperty(ref _menuButtonVisibility, value);
        }

        public bool OpenMenuVisibility
        {
            get => _openMenuVisibility;
            set => SetProperty(ref _openMenuVisibility, value);
        }

        public bool CloseMenuVisibility
        {
            get => _closeMenuVisibility;
            set => SetProperty(ref _closeMenuVisibility, value);
        }

        public bool LeftMenuVisibility
        {
            get => _leftMenuVisibility;
            set => SetProperty(ref _leftMenuVisibility, value);
        }

        public bool MiniShellVisibility
        {
            get => _miniShellVisibility;
            set => SetProperty(ref _miniShellVisibility, value);
        }
        public bool RegularShellVisibility
        {
            get => _regularShellVisibility;
            set => SetProperty(ref _regularShellVisibility, value);
        }
        public bool BackToPrimaryAnimationVisibility
        {
            get => _backToPrimaryAnimationVisibility;
            set => SetProperty(ref _backToPrimaryAnimationVisibility, value);
        }

        public double FeatureLeft
        {
            get => _featureLeft;
            set => SetProperty(ref _featureLeft, value);
        }

        public double FeatureWidth
        {
            get => _featureWidth;
            set => SetProperty(ref _featureWidth, value);
        }

        public double HorizontalMenuWidth
        {
            get => _horizontalMenuWidth;
            set => SetProperty(ref _horizontalMenuWidth, value);
        }

        public double SpacerLeft
        {
            get => _spacerLeft;
            set => SetProperty(ref _spacerLeft, value);
        }

        public double HeaderLeft
        {
            get => _headerLeft;
            set => SetProperty(ref _headerLeft, value);
        }

        public double HeaderWidth
        {
            get => _headerWidth;
            set => SetProperty(ref _headerWidth, value);
        }

        public double TabsWidth
        {
            get => _tabsWidth;
            set => SetProperty(ref _tabsWidth, value);
        }

        public double MenuSpace
        {
            get => _menuSpace;
            set => SetProperty(ref _menuSpace, value);
        }

        public double WindowScale
        {
            get => _windowScale;
            set => SetProperty(ref _windowScale, value);
        }

        public double ActualWidth
        {
            get => _actualWidth;
            set => SetProperty(ref _actualWidth, value);
        }

        public WindowSize CurrentSize
        {
            get => _currentSize;
            set => SetProperty(ref _currentSize, value);
        }

        public WindowSize LayoutSize
        {
            get => _layoutSize;
            set => SetProperty(ref _layoutSize, value);
        }

        /// <summary>
        /// Updates all the layout model properties appropriately based on the current window size
        /// </summary>
        internal void UpdateLayout()
        {
            var sw = new System.Diagnostics.Stopwatch();

            sw.Start();

            // Uses the unscaled width. 1200 gives large and 900 gives small. medium and the other
            // sizes are never chosen here.
            WindowSize currentSize = ActualWidth >= MENU_VISIBILITY_BREAKPOINT ? WindowSize.large : WindowSize.small;
            // The menu flags reset only when the size class changes, so a hamburger toggle
            // survives resizes within the same class.
            if (CurrentSize != currentSize)
            {
                CurrentSize = currentSize;
                LeftMenuVisibility = currentSize == WindowSize.large;
                // Simplifies to currentSize == small, so the open-menu button shows exactly when
                // the size class is small.
                OpenMenuVisibility = currentSize != WindowSize.large && currentSize == WindowSize.small;
                CloseMenuVisibility = false;
                MenuButtonVisibility = LeftMenuVisibility ? Visibility.Collapsed : Visibility.Visible;

                this.LogInfo($"WindowSizeChanged to {CurrentSize} scale = {WindowScale}");
            }

            // Runs on every layout pass because the scale depends on the exact width, not only on
            // the size class.
            ScaleFeatureRegion();

            SendLayoutSize();
            // Reuses the last tab-menu mode, which comes from the constructor or
            // HandleThirdMenuChanged.
            UpdateMenuLayout(IsTabMenu);
            sw.Stop();

            this.LogInfo($"Elapsed time for updating layout: {sw.ElapsedMilliseconds}");
        }

        /// <summary>
        /// Chooses a size class from half-open bands scaled by WindowScale and publishes only when
        /// the class changes. Each branch also requires the class to differ, so a width inside the
        /// current band falls through every test and nothing changes. At scale 1.5 and width 3000
        /// the large band is [2880, 3840), so the result is large.
        /// </summary>
        private void SendLayoutSize()
        {
            WindowSize lastLayo = LayoutSize;
            if (InBoundary(0, MED_BOUNDARY) && LayoutSize != WindowSize.small)
            {
                LayoutSize = WindowSize.small;
            }
            else if (InBoundary(MED_BOUNDARY, LARGE_BOUNDARY) && LayoutSize != WindowSize.medium)
            {
                // With scale 1 this band covers only widths from 1919 up to but not including
                // 1920.
                LayoutSize = WindowSize.medium;
            }
            else if (InBoundary(LARGE_BOUNDARY, XLARGE_BOUNDARY) && LayoutSize != WindowSize.large)
            {
                LayoutSize = WindowSize.large;
            }
            else if (InBoundary(XLARGE_BOUNDARY, XXLARGE_BOUNDARY) && LayoutSize != WindowSize.xlarge)
            {
                LayoutSize = WindowSize.xlarge;
            }
            else if (ActualWidth >= XXLARGE_BOUNDARY * WindowScale && LayoutSize != WindowSize.xxlarge)
            {
                LayoutSize = WindowSize.xxlarge;
            }

            if (lastLayo != LayoutSize)
            {
                // The published width is ActualWidth times WindowScale truncated to an int, so
                // 1500 at scale 1.25 publishes 1875.
                WindowInfo winInfo = new WindowInfo { Size = LayoutSize, Width = (int)(ActualWidth * WindowScale) };
                this.LogInfo($"Publishing WindowSizeChange - Size: {winInfo.Size} Width: {winInfo.Width}");
                Mediator.EventAggregator.GetEvent<WindowSizeChange>().Publish(winInfo);
            }
        }

        /// <summary>
        /// Half-open test: low * WindowScale is inside and high * WindowScale is not.
        /// </summary>
        private bool InBoundary(int low, int high)
        {
            return ActualWidth >= low * WindowScale && ActualWidth < high * WindowScale;
        }

        public DelegateCommand HamburgerCommand => _hamburgerCommand ?? (_hamburgerCommand = new DelegateCommand(HamburgerCommandClick));

        public DelegateCommand LostFocusCommand => _lostFocusCommand ?? (_lostFocusCommand = new DelegateCommand(LostFocusExecute));

        public DelegateCommand DismissRewardsBanner => _dismissRewardsBanner ?? (_dismissRewardsBanner = new DelegateCommand(DismissRewardsBannerExecute));

        /// <summary>
        /// Does nothing unless the banner shows. The acknowledgment is stored, so
        /// HandleModuleChange keeps the banner collapsed on later visits to rewards pages.
        /// </summary>
        private void DismissRewardsBannerExecute()
        {
            if (RewardsBannerVisibility == Visibility.Visible)
            {
                _store.RewardsBannerAcknowledged = true;
                RewardsBannerVisibility = Visibility.Collapsed;
            }
        }


        private void LostFocusExecute()
        {
            // Closes the friends widget only in the pinned state (span 2). In the hover state
            // (span 1) it stays open.
            if (FeatureRegionSpan == 2)
            {
                _eventAggregator.GetEvent<CloseFriendsWidget>().Publish();
            }
        }

        /// <summary>
        /// Toggles the left menu. CloseMenuVisibility follows it and OpenMenuVisibility is the
        /// opposite, after which the click is tracked.
        /// </summary>
        private void HamburgerCommandClick()
        {
            LeftMenuVisibility = !LeftMenuVisibility;
            CloseMenuVisibility = LeftMenuVisibility;
            OpenMenuVisibility = !CloseMenuVisibility;
            SendHamburgerIconClickAnalytics();
        }

        public bool HasFocus
        {
            get => _hasFocus;
            set => SetProperty(ref _hasFocus, value);
        }

        /// <summary>
        /// Visible and Full change widget visibility, while Hover and Pin change only the region
        /// span. HasFocus is true only while the full widget shows, and the grid is rescaled for
        /// every state, including unlisted ones.
        /// </summary>
        private void FriendsStateChangeHandler(FriendsState state)
        {
            switch (state)
            {
                case FriendsState.Visible:
                    ShowFriendsWidget = Visibility.Collapsed;
                    break;
                case FriendsState.Full:
                    ShowFriendsWidget = Visibility.Visible;
                    break;
                case FriendsState.Hover:
                    FeatureRegionSpan = 1;
                    break;
                case FriendsState.Pin:
                    FeatureRegionSpan = 2;
                    break;
            }
            HasFocus = (ShowFriendsWidget == Visibility.Visible);
            ScaleFeatureRegion();
        }
        /// <summary>
        /// Ignored when no account is cached. A null accountInfo clears the avatar name and gamer
        /// handle in the cache. Publishing AvatarImageChangedUnified also reaches
        /// AvatarImageChangedUnifiedHandler in this class, which finds the same name already cached
        /// and changes nothing.
        /// </summary>
        public void AccountInfoChangedEventHandler(AccountInfo accountInfo)
        {
            if (AccountInfoCache.AccountData == null)
            {
                return;
            }
            AccountInfoCache.AccountData.AvatarName = accountInfo?.AvatarName;
            AccountInfoCache.AccountData.GamerHandle = accountInfo?.GamerHandle;
            _eventAggregator?.GetEvent<UserProfileUpdatedEvent>().Publish(AccountInfoCache.AccountData);
            _eventAggregator.GetEvent<AvatarImageChangedUnified>().Publish(accountInfo?.AvatarName);
            _eventAggregator.GetEvent<AvatarImageChanged>().Publish(accountInfo?.AvatarName);
        }

        /// <summary>
        /// Shrinks the feature grid only while the friends panel sits beside it (span 1); at span 2
        /// the scale is reset to 1.0. For example, a width of 1700 gives 1700 / 1919 ≈ 0.886, and
        /// any width of 1564 or less gives the fixed 0.815. Because 1564 / 1919 ≈ 0.8150, the two
        /// branches meet at 1564 without a jump.
        /// </summary>
        private void ScaleFeatureRegion()
        {
            // Starts at 1.0, so span 2 or any width of MED_BOUNDARY or more resets the transform.
            // The grid is looked up by name on the main window each call, and the transform is
            // replaced every time.
            double scale = 1.0;
            // The two conditions do not overlap. This one needs a width strictly above
            // DEFAULT_WINDOW_WIDTH, and the next needs a width at or below it.
            if (FeatureRegionSpan == 1 && ActualWidth < MED_BOUNDARY && ActualWidth > DEFAULT_WINDOW_WIDTH)
            {
                //Give Feature Region more space by scaling. Part of dynamic resizing of whole window
                scale = ActualWidth / MED_BOUNDARY;
            }
            if (FeatureRegionSpan == 1 && ActualWidth <= DEFAULT_WINDOW_WIDTH)
            {
                //Give Feature Region more space by scaling.
                scale = _minFeatureScale;
            }
            ((Visual)System.Windows.Application.Current.MainWindow.FindName("VerticalShiftFeatureGrid")).SetValue(FrameworkElement.LayoutTransformProperty, new ScaleTransform(scale, scale));
        }

        /// <summary>
        /// Task/lifetime creation wrapper for calling EventAggregator.Unsubscribe()/eventAggregator.Subscribe() .
        /// It catches the weird and unknown error of event aggregator
        /// </summary>
        /// <param name="action"></param>
        /// <param name="eventAggregatorName"></param>
        private void CatchEventAggregatorException(Action action, string eventAggregatorName)
        {
            // Logs and swallows any exception thrown by the action. A null action does nothing.
            try
            {
                action?.Invoke();
            }
            catch (Exception ex)
            {
                this.LogError($"{eventAggregatorName} thrown an exception: ${ex?.Message}");
            }
        }

        private void AvatarImageChangedUnifiedHandler(string eventAvatarImageName)
        {
            // Updates only when an account is cached and the name actually differs. The avatar id
            // is then looked up from the metadata list by name.
            if (AccountInfoCache.AccountData != null && !string.Equals(eventAvatarImageName, AccountInfoCache.AccountData.AvatarName))
            {
                AccountInfoCache.AccountData.AvatarName = eventAvatarImageName;
                AccountInfoCache.AccountData.AvatarId = AvatarImageMetadataList.Instance.GetAvatarIdFromAvatarName(eventAvatarImageName);
            }
        }

        /// <summary>
        /// Reloads account details from app settings and copies them field by field into the cache.
        /// It returns early when settings hold no account, and otherwise expects
        /// AccountInfoCache.AccountData to be set already. The banner is refreshed afterwards.
        /// </summary>
        private void UnifiedAccountUpdateHandler()
        {
            AppSettingsHelper appSettingsHelper = new AppSettingsHelper();
            AccountInfo accountInfo = appSettingsHelper.GetAccountInfo();
            if (accountInfo == null)
            {
                return;
            }
            AccountInfoCache.AccountData.FirstName = accountInfo.FirstName;
            AccountInfoCache.AccountData.LastName = accountInfo.LastName;
            AccountInfoCache.AccountData.UserName = accountInfo.UserName;
            AccountInfoCache.AccountData.IdentityProvider = accountInfo.IdentityProvider;
            AccountInfoCache.AccountData.UserId = accountInfo.UserId;
            AccountInfoCache.AccountData.AvatarId = accountInfo.AvatarId;
            AccountInfoCache.AccountData.AvatarName = accountInfo.AvatarName;
            AccountInfoCache.AccountData.GamerHandle = accountInfo.GamerHandle;
            AccountInfoCache.AccountData.GamerHandleCount = accountInfo.GamerHandleCount;
            SetBannerText();
            HandleUpdateBannerDisplay();
        }

        /// <summary>
        /// Sets the text first and then decides visibility. Signed-out users always see the banner.
        /// Signed-in users see it only when the gamertag feature is on and the profile is
        /// incomplete.
        /// </summary>
        private void DisplayLoginBanner()
        {
            this.LogTrace();
            SetBannerText();
            if (!_store.IsUnifiedLoggedIn)
            {
                ShowSigninWelcomeBanner = Visibility.Visible;
            }
            else if (_featureToggle.ShouldEnableGamertag() && IsProfileIncomplete())
            {
                SetBannerForIncompleteProfile();
            }
            // One-shot handler. Removing itself means later LoginBannerReady publications do not
            // reach this instance.
            _eventAggregator.Unsubscribe<LoginBannerReady>(DisplayLoginBanner);
        }

        private void HandleLogoutUtil()
        {
            // Publishes the sign-out request only for logouts that did not come from the menu. The
            // flag is then cleared in either case.
            if (!_isPrimeMenuLogout)
            {
                _eventAggregator.GetEvent<UnifiedLoginSignOutEvent>().Publish();
            }

            _isPrimeMenuLogout = false;
        }

        private void UnifiedNotificationSettingsEventAnalytics(string screenName)
        {
            if (FeatureToggle.Instance.ShouldEnableUserNotification())
            {
                // A new GUID is generated for each call. The screen name goes into custom
                // dimension index 19.
                AnalyticsLocator.AnalyticsService.SetCustomDimension(Guid.NewGuid().ToString(), 19, screenName);
            }
        }

        /// <summary>
        /// Converts the unified settings into notification settings and upserts them into the
        /// repository's table. Skipped entirely when user notifications are off.
        /// </summary>
        public virtual void HandleNotificationSettings(ObservableCollection<NotificationSettings> notificationSettings)
        {
            if (FeatureToggle.Instance.ShouldEnableUserNotification())
            {
                List<NotificationCommonLib.Models.OmenNotificationSettings> notificationsSettings = NotificationSettingsUtility.CreateNotificationSettingsFromUnifiedNotificationSettings(notificationSettings);
                NotificationsSettingsRepository.InsertOrUpdate(NotificationsSettingsRepository.Table, notificationsSettings);
            }
        }

        private void HandleProfileEmailMessage(AccountEmailUpdateInfo accountEmailUpdateInfo)
        {
            EmailChangeMessage = accountEmailUpdateInfo.Message;
            // Visibility comes straight from the payload's DisableMessage value.
            ShowEmailChangeBanner = accountEmailUpdateInfo.DisableMessage;
        }
        internal virtual void DisableEmailBannerAnimation()
        {
            ShowEmailChangeBanner = Visibility.Collapsed;
        }

        private void HandleThirdMenuChanged(ObservableCollection<IMenuItem> obj)
        {
            // Any non-null collection, even an empty one, selects the tab-menu layout. Null
            // selects the layout without tabs.
            UpdateMenuLayout((obj != null));
        }

        private bool IsProfileIncomplete()
        {

            // With avatars enabled, a missing cached account, gamer handle or avatar name all
            // count as incomplete. Otherwise only the auth provider's gamer handle is checked, so
            // _authProvider must already exist.
            if (_featureToggle.ShouldEnableAvatar())
            {
                AccountInfo accountInfo = AccountInfoCache.AccountData;
                return accountInfo == null || string.IsNullOrEmpty(accountInfo.GamerHandle) || string.IsNullOrEmpty(accountInfo.AvatarName);
            }
            return string.IsNullOrEmpty(_authProvider.GamerHandle);
        }

        private void HandleUpdateBannerDisplay()
        {
            // Any other combination hides the banner, including the gamertag feature being off.
            if (_featureToggle.ShouldEnableGamertag() && IsProfileIncomplete())
            {
                SetBannerForIncompleteProfile();
            }
            else
            {
                ShowSigninWelcomeBanner = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sets MenuSpace and HorizontalMenuWidth for the tab or non-tab layout, with the left menu
        /// open or closed. Example with a tab menu and the menu open: FeatureLeft 400, SpacerLeft
        /// 100 and scale 1.5 give ScaleCustom(300) = 200 plus 32 = 232 for MenuSpace, and
        /// FeatureWidth - 64 for the width. Both padding constants are 32, so AutoSize does not
        /// change the result.
        /// </summary>
        internal void UpdateMenuLayout(bool hasTabMenu)
        {
            IsTabMenu = hasTabMenu;
            double effectiveWidth = FeatureWidth - 64;

            if (hasTabMenu)
            {
                if (LeftMenuVisibility && !CloseMenuVisibility)
                {
                    MenuSpace = Math.Max(0, ScaleCustom(FeatureLeft - SpacerLeft)) + (AutoSize ? AUTO_SIZE_PADDING : TAB_MENU_PADDING);
                    HorizontalMenuWidth = effectiveWidth;
                }
                else
                {
                    MenuSpace = 0;
                    // Example at scale 1 with HeaderLeft 150, HeaderWidth 300 and FeatureLeft 600:
                    // lhs is 450 and gap is |600 - 450| - 32 = 118, so a FeatureWidth of 1200
                    // gives 1200 - 64 - 118 = 1018.
                    if (HeaderWidth > 0)
                    {
                        double lhs = ScaleCustom(HeaderLeft) + HeaderWidth;
                        double gap = Math.Abs(ScaleCustom(FeatureLeft) - lhs) - TAB_MENU_PADDING;
                        HorizontalMenuWidth = effectiveWidth - gap;
                    }
                    else
                    {
                        HorizontalMenuWidth = effectiveWidth;
                    }
                }
            }
            else
            {
                if (LeftMenuVisibility && !CloseMenuVisibility)
                {
                    MenuSpace = Math.Max(0, ScaleCustom(FeatureLeft - SpacerLeft)) + (AutoSize ? AUTO_SIZE_PADDING : TAB_MENU_PADDING);
                    // Example at scale 1 with ActualWidth 1600 and MenuSpace 232: 1600 - (232 +
                    // 256) = 1112.
                    HorizontalMenuWidth = ScaleCustom(ActualWidth) - (MenuSpace + MENU_WIDTH);
                }
                else
                {
                    MenuSpace = 0;
                    // The header width is subtracted before dividing. ActualWidth 1600,
                    // HeaderWidth 200 and scale 1.25 give 1400 / 1.25 = 1120.
                    HorizontalMenuWidth = ScaleCustom(ActualWidth - HeaderWidth);
                }
            }
        }

        /// <summary>
        /// Divides by WindowScale, so a scale of 0 gives infinite or NaN results.
        /// </summary>
        private double ScaleCustom(double value)
        {
            return value / WindowScale;
        }

        #endregion EventHandlers

        private void LogoutUtilities_UserLoggedOutEvent(object sender, EventArgs e)
        {
            this.LogTrace();
            // Replays the last module change so the sub-menu state is recomputed for the
            // signed-out user on the same page.
            HandleModuleChange(_currentModuleInfo);
            SetBannerText();
            ShowSigninWelcomeBanner = Visibility.Visible;
            if (_featureToggle.ShouldEnableGamertag())
            {
                this.LogInfo("GamerHandle Enabled.");
                LoginText = Resources.LoginText;
            }
            // Clearing the cache last means later SetBannerText calls fall back to the generic
            // banner text.
            AccountInfoCache.AccountData = null;
        }

        #region Helpers
        private void SetBannerText()
        {
            this.LogTrace("Start.");
            // With no cached first name the generic text is used. Otherwise an incomplete profile
            // of a signed-in user gets the welcome banner, the gamertag feature gets a greeting
            // built from the gamer handle or first name, and without that feature the auth
            // provider's first name is used.
            if (AccountInfoCache.AccountData == null || string.IsNullOrEmpty(AccountInfoCache.AccountData.FirstName))
            {
                BannerText = Resources.BannerText;
            }
            else
            {
                bool isLoggedIn = _store.IsUnifiedLoggedIn;
                if (_featureToggle.ShouldEnableGamertag() && isLoggedIn && IsProfileIncomplete())
                {
                    SetBannerForIncompleteProfile();
                }
                else if (_featureToggle.ShouldEnableGamertag())
                {
                    AccountInfo currentAccount = AccountInfoCache.AccountData;
                    // Fills the {gamertag} placeholder. An empty gamer handle falls back to the
                    // first name, so a user with only a first name is still greeted by that name.
                    BannerText = Resources.Text_Greeting.Replace("{gamertag}", string.IsNullOrEmpty(currentAccount.GamerHandle) ? currentAccount.FirstName : currentAccount.GamerHandle);
                }
                else
                {
                    BannerText = Resources.Text_Greeting.Replace("{gamertag}", _authProvider.FirstName);
                }
            }
            this.LogTrace("Done.");
        }

        private void SetBannerForIncompleteProfile()
        {
            if (AccountInfoCache.AccountData == null)
            {
                return;
            }
            // This template uses the {gamerHandle} placeholder. String.Replace is case-sensitive,
            // so the two templates' placeholders are not interchangeable.
            BannerText = Resources.Text_WelcomeBanner.Replace("{gamerHandle}", string.IsNullOrEmpty(AccountInfoCache.AccountData.GamerHandle) ? AccountInfoCache.AccountData.FirstName : AccountInfoCache.AccountData.GamerHandle);
            // Swaps the link text as well, and the logout handler restores the normal login text
            // when the gamertag feature is on.
            LoginText = Resources.Text_WelcomeBannerLink;
            ShowSigninWelcomeBanner = Visibility.Visible;
        }

        #endregion

        #region Event Handlers

        private void LoginCompletedHandler(Core.UI.Common.Events.OccLoginCompletedEventyPayload obj)
        {
            SetBannerText();
            // With the gamertag feature on, the visibility chosen by SetBannerText is kept.
            if (!_featureToggle.ShouldEnableGamertag())
            {
                ShowSigninWelcomeBanner = Visibility.Collapsed;
            }
        }

        private void DismissWindowHandler()
        {
            if (!_store.IsUnifiedLoggedIn)
            {
                ShowSigninWelcomeBanner = Visibility.Visible;
            }
        }

        private void SubMenuVisibilityChange(Visibility newVisibility)
        {
            // Sub-menu changes are ignored on the home view, so LaunchView keeps whatever sub-menu
            // state it had.
            if (CurrentControl == "LaunchView")
            {
                return;
            }
            SubMenuVisibility = newVisibility;
        }

        private void HandleLogin(Core.UI.Common.Events.OccLoginCompletedEventyPayload obj)
        {
            ShowSigninWelcomeBanner = Visibility.Collapsed;
        }

        private void HandleModuleChange(ModuleInfo info)
        {
            _currentModuleInfo = info;
            ShowEmailChangeBanner = Visibility.Collapsed;
            // An empty control name keeps the previous CurrentControl, so AutoSize and IsHome stay
            // unchanged.
            if (!string.IsNullOrEmpty(info.ControlName))
            {
                CurrentControl = info.ControlName;
            }

            this.LogInfo($"WindowControlChanged to {CurrentControl}");

            // Outside the large size class, any open overlay menu is closed when the page changes.
            if (CurrentSize != WindowSize.large)
            {
                CloseMenuVisibility = LeftMenuVisibility = false;
                OpenMenuVisibility = !CloseMenuVisibility;
            }

            // Only the empty string is skipped. A null title is assigned.
            if (info.LocalizedTitle != string.Empty) 
            { 
                CurrentMenuTitle = info.LocalizedTitle;
            }

            // Dispatcher.Invoke blocks until the UI thread has run this block, because the module
            // event may be published from another thread. The block tests info.ControlName
            // directly, so an empty name goes to the non-rewards branch.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (info.ControlName == "InProgressRewards" || info.ControlName == "CompletedRewards" || info.ControlName == "RewardsV3")
                {
                    // Rewards pages hide the sub menu until rewards have been seen. The banner
                    // shows only after that and only until it is acknowledged.
                    SubMenuVisibility = _store.RewardsSeen ? Visibility.Visible : Visibility.Hidden;
                    if (_store.RewardsSeen)
                    {
                        RewardsBannerVisibility = _store.RewardsBannerAcknowledged ? Visibility.Collapsed : Visibility.Visible;
                    }
                }
                else
                {
                    RewardsBannerVisibility = Visibility.Collapsed;
                    if (info.ShowSubMenu)
                    {
                        // A page that needs login hides its sub menu while the store has no
                        // DeviceId.
                        SubMenuVisibility = string.IsNullOrEmpty(_store.DeviceId) && info.LoginRequired ? Visibility.Hidden : Visibility.Visible;
                    }
                    else
                    {
                        SubMenuVisibility = Visibility.Hidden;
                    }
                }
            });
        }

        private void HandleLoginRequest(string moduleNameForSignInViewAnalytics)
        {
            _store.Reload();
            ShowSigninWelcomeBanner = Visibility.Collapsed;
            // initiatingControl is only logged here. The dialog event carries just the module
            // name.
            string initiatingControl = string.IsNullOrEmpty(_store.CurrentControl)
                ? "LaunchView"
                : _store.CurrentControl;
            try
            {
                this.LogInfo("InitiatingControl: " + initiatingControl);
                // Publish failures are logged rather than thrown back to the login-selected event.
                _eventAggregator.GetEvent<UnifiedLoginStartLoginDialogEventWithModuleName>().Publish(moduleNameForSignInViewAnalytics);
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
        }

        private void UnifiedLoginStartedHandler()
        {
            ShowSigninWelcomeBanner = Visibility.Collapsed;
        }

        private void UnifiedLoginCompletedHandler(UnifiedLoginCompletedEventyPayload payload)
        {
            this.LogInfo($"Reason: {payload.Reason}");
            // Rebuilds the auth provider from the payload's tokens and profile. The account's
            // LastName is stored as AliasName.
            _authProvider = new OCCAuthProvider(payload.Account.Token, payload.Account.RefreshToken)
            {
                UserId = payload.Account.UserId,
                UserName = payload.Account.UserName,
                FirstName = payload.Account.FirstName,
                AliasName = payload.Account.LastName,
                GamerHandle = payload.Account.GamerHandle,
                IdentityProvider = payload.Account.IdentityProvider
            };
            this.LogInfo($"DeviceName: {_store.DeviceName} DeviceId: {_store.DeviceId}");

            // Only a startup auto-login reports the online state.
            if (payload.Reason.Equals(ConstantsUnifiedLogin.LoginReason.STARTUP_AUTO_LOGIN))
            {
                CoreUtilitiesLogger.LogInfo($"UnifiedLoginCompletedHandler MainWindowViewModel: Publishing reportOnlineStateEvent");
                _eventAggregator.GetEvent<reportOnlineStateEvent>().Publish();
            }
            // The rest runs on a pool thread, so the UI-only steps below go through the dispatcher
            // or through events subscribed on the UI thread.
            Task.Run(() =>
            {
                // The cache is filled before the login-completed event is republished, so its
                // banner handlers can read the new account.
                AccountInfoCache.AccountData = payload.Account;
                Mediator.EventAggregator.GetEvent<NavigateToHomeFromLogin>().Publish("signUp");

                if (FeatureToggle.Instance.ShouldEnableUserNotification())
                {
                    Mediator.EventAggregator.GetEvent<NotificationHandlerEvent>().Publish();
                }

                DeviceManager.InitMqtt(_authProvider);

                string initiatingControl = payload.InitiatingControl;
                // Falls back to the store's current control when the payload names none. The
                // navigation event below still uses the payload's own value.
                if (string.IsNullOrEmpty(initiatingControl))
                {
                    initiatingControl = _store.CurrentControl;
                }

                Mediator.EventAggregator
                    .GetEvent<Core.UI.Common.Events.OCCLoginCompletedEvent>()
                    .Publish(new Core.UI.Common.Events.OccLoginCompletedEventyPayload()
                    {
                        Success = payload.Success,
                        InitiatingControl = initiatingControl
                    });
                FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs(payload.InitiatingControl, Resources.NavigateFromAnyPageToAccountPageText));

                // A pending account-management launch takes precedence. A pending friends launch
                // runs only when that one does not.
                if (_store.LaunchAccount && _consentStore.PrivacySeen)
                {
                    this.LogInfo("MainWindowV2ViewModel launch account, priv seen");
                    ShowAccountManagement();
                }
                else if (_store.LaunchFriends)
                {
                    // The friends request is cleared before publishing so it is consumed once.
                    _store.LaunchFriends = false;
                    this.LogInfo("Launch Friends requested");
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        ShowFriendsEvent.Instance.Publish();
                    });
                }

                //Wandering around to send Notification Lastevaluatedkey is null or alwayspoll enable/disable as soon as possible for Backend Code to be executed to update Notification control settings
                new SecurePipeClient("IXVEVO.Omen.Background.UserNotificationSettings", false).SendMsgAsync(new object());
            });
        }

        private void UnifiedLogoutCompletedHandler(UnifiedLogoutCompletedEventyPayload payload)
        {
            CoreUtilitiesLogger.LogInfo($"isMenuSignOut:{payload.isMenuSignOut}, reason:{payload.Reason}");
            // Only menu sign-outs set the flag and clear user-specific notifications, stored
            // settings and the notification key. Other logouts are just logged.
            if(payload.isMenuSignOut)
            {
                // Lets the next HandleLogoutUtil call skip its sign-out publish.
                _isPrimeMenuLogout = payload.isMenuSignOut;
                Mediator.EventAggregator.GetEvent<DeleteUserSpecificNotificationEvent>().Publish();
                LogoutUtilitiesHolder.Instance.LogoutActions(_store);
                new NotificationSettingsUtility().DeleteNotificationsSettingsFromDB();
                NotificationUtilities.DeleteUserNotificationLastEvaluatedKey();
            }
        }

        private void UnifiedLoginDismissedHandler()
        {
            // Turns the unified dismiss into the app's own dismiss event, which
            // DismissWindowHandler uses to show the banner again for signed-out users.
            Mediator.EventAggregator.GetEvent<DismissLoginPopUp>().Publish();
        }

        private void ShowPrivacyExecute()
        {
            _dialogService.ShowPrivacyDialog();
        }


        private void HandleGameProfilesSelected()
        {
            _dialogService.ShowDialog("ProfilesView", null, null);
        }

        private void ShowSharedSettings(string tabName)
        {
            // The settings dialog parameters are built for the requested tab using the feature
            // toggle.
            _dialogService.ShowDialog("SettingsDialog", new SharedSettingsDialogParametersProvider(_featureToggle).GetSharedSettingsDialogParameters(tabName), null);
        }

        /// <summary>
        /// Handler for AppRatingConditionMetEvent that shows the app rating dialog when it is due
        /// </summary>
        private void HandleAppRatingConditionMet(AppRatingConditionType conditionType)
        {
            // The dialog shows only when the toggle is on, rating is available and the reminder
            // has expired. The condition type is passed under the event's key.
            if (!FeatureToggle.Instance.ShouldEnableAppRating()) return;

            AppRatingModel appRatingModel = new AppRatingModel();
            if (!appRatingModel.IsAppRatingAvaiable()) return;


            if (appRatingModel.HasReminderExpire())
            {
                IDialogParameters parameters = new DialogParameters
                {
                    { AppRatingConditionMetEvent.CONDITION_TYPE_STRING, conditionType }
                };
                _dialogService.ShowDialog("AppRatingControl", parameters, null);
            }
        }

        private void ShowAccountManagement()
        {
            // Clears the request before publishing so it is consumed once. Dispatcher.Invoke is
            // needed because the callers run on pool threads.
            _store.LaunchAccount = false;
            this.LogInfo("Launch Account Management requested");
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                _eventAggregator.GetEvent<UnifiedLaunchAccountManagementEvent>().Publish();
            });
        }
        public DelegateCommand<string> BackToPrimaryScreenCommand => _backToPrimaryScreenCommand ?? (_backToPrimaryScreenCommand = new DelegateCommand<string>(BackToPrimaryButtonClick));

        public DelegateCommand<string> ClickLoginBanner => _clickLoginBanner ?? (_clickLoginBanner = new DelegateCommand<string>(LoginBannerClick));

        public DelegateCommand<string> MiniShellCloseButtonCommand => _miniShellCloseButtonCommand ?? (_miniShellCloseButtonCommand = new DelegateCommand<string>(MiniShellCloseButtonClick));

        private void BackToPrimaryButtonClick(string obj)
        {
            // Sends a switch request string to the settings helper. Any response is handled
            // outside this method.
            HpseuSettingHelper.SendToHpseu("RequestDraxAppSwitch");
        }

        private void LoginBannerClick(string obj)
        {
            this.LogInfo("LoginBannerClick !!");
            // Login status comes from the app settings helper here, not from the store. A
            // signed-in user goes to the account page, and a signed-out user starts the sign-in
            // flow through the login-selected event, which HandleLoginRequest in this class
            // receives with module name "NA".
            if (Networking.IsInternetAvailable)
            {
                this.LogInfo("LoginBannerClick !! between");
                bool loggedin = new AppSettingsHelper().GetLoginStatus();
                this.LogInfo($"MainWindowV2ViewModel: LoginBannerClick --  PubCache loginStatus: {loggedin}");
                if (loggedin)
                {
                    FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs("LoginManagementControl", Resources.NavigateFromAnyPageToAccountPageText));
                }
                else
                {
                    OmenCommandCenterAnalytics.TrackSiginModalInitiated(OmenCommandCenterAnalytics.EventActionNames.BannerClicked).ConfigureAwait(false);
                    OmenPubSubEventBase<OCCLoginSelectedEvent, string>.Instance.Publish("NA");
                }
            }
            else
            {
                // Offline clicks show the network-unavailable modal instead of any navigation.
                DialogParameters parameters = new DialogParameters
                {
                    { "ErrorMessage", Resources.Network_Unavailable },
                    { "ViewEnum", CommonModalViewEnum.UnavailableNetworkModal }
                };
                _dialogService.ShowDialog("BaseModal", parameters, null);
            }
        }

        private void MiniShellCloseButtonClick(string obj)
        {
            OmenCommandCenterAnalytics.TrackHomeClicked(OmenCommandCenterAnalytics.EventActionNames.CloseClicked, "/Shell").ConfigureAwait(false);
            // Publishes a close request with this view model as the sender. The close itself
            // happens in whatever handles that event.
            OmenPubSubEventBase<OmenWindowCloseEvent, OmenWindowCloseArgs>.Instance.Publish(new OmenWindowCloseArgs { Sender = this });

        }

        private void OnLocationIsDRX2ndDisplay(ShellAppearanceEnum args)
        {
            this.LogTrace($"ShellAppearance: {args}");
            // Values other than Regular and Drx are only logged.
            switch (args)
            {
                case ShellAppearanceEnum.Regular:
                    MiniShellVisibility = false;
                    RegularShellVisibility = true;
                    // Returning to the regular shell moves the menu back only on Drax devices.
                    // Entering Drx always moves it into the mini region and hides the back
                    // animation.
                    if (DeviceModel.IsDrax) CommonUIHelpers.Instance.DeactiveViewForRegionsAndNavigateTheViewInTargetRegion("MiniMenuRegion", "MenuRegion", "MenuControlV2");
                    break;
                case ShellAppearanceEnum.Drx:
                    RegularShellVisibility = false;
                    MiniShellVisibility = true;
                    BackToPrimaryAnimationVisibility = false;
                    CommonUIHelpers.Instance.DeactiveViewForRegionsAndNavigateTheViewInTargetRegion("MenuRegion", "MiniMenuRegion", "MenuControlV2");
                    break;
            }

            this.LogTrace("End");
        }

        private void OnInsertAccessoryFeature(IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType accessory)
        {
            // Has an effect only in the mini shell. It asks for the new-device OSD and shows the
            // back-to-primary animation.
            if (MiniShellVisibility)
            {
                HpseuSettingHelper.SendToHpseu("RequestShowOsdNewOmenDevice");
                BackToPrimaryAnimationVisibility = true;
            }
        }

        internal virtual void SendHamburgerIconClickAnalytics()
        {
            MainWindowAnalytics.MainWindowAnalyticsCalls.TrackHamburgerIconClicked().ConfigureAwait(false);
        }

        private void HandleNotificationBadgeUpdate(int notificationCount)
        {
            // Rebuilds the badge image on every count update, with fixed brushes.
            NotificationBadge = NotificationBadgeHelper.GetNotificationBadge(notificationCount, 9, Brushes.White, Brushes.Red, Brushes.Red);
        }

        private void SendFriendWidgetSize()
        {
            _eventAggregator.GetEvent<FriendsWidgetViewBoxHeightChanged>().Publish(FriendsPandleHeight);
        }

        #region Update Events Handler
        private void OnUpdateProgressStartEvent()
        {
            _updaterService.ExecuteTask();
        }
        private void OnUpdateRetryStartEvent()
        {
            _updaterService.ExecuteRetryTask();
        }
        private void OnUpdateNetworkLostEvent()
        {
            IXVEVO.Omen.Core.Common.Utilities.OMENEventSource.Log.Info("The Network is currently not available.");
            // Publishes true to the prime bar toggle, and marking the state as Error lets
            // NetworkChangedEventHandler rerun the check when the network returns.
            OmenPubSubEventBase<TogglePrimeBarEvent, List<bool>>.Instance.Publish(new List<bool> { true });
            _updaterService.UpdateCheckState = StoreCheckState.Error;
        }
        #endregion
        /// <summary>
        /// Queues the work on the UI thread without waiting. A missing region does nothing.
        /// Otherwise any existing view keyed by the type name is removed and replaced by a new
        /// instance built with args, so a matching constructor must exist, and the new view is then
        /// activated.
        /// </summary>
        private void NavigateTo(string regionName, Type type, params object[] args)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.LogInfo($"NavigateTo in Dispatcher view: {type.Name}");
                if (_regionManager.Regions.ContainsRegionWithName(regionName))
                {
                    var region = _regionManager.Regions[regionName];
                    var prime = region.GetView(type.Name);
                    if (prime == null)
                    {
                        region.Add(Activator.CreateInstance(type, args), type.Name);
                    }
                    else
                    {
                        region.Remove(prime);
                        region.Add(Activator.CreateInstance(type, args), type.Name);
                    }

                    prime = region.GetView(type.Name);
                    region.Activate(prime);
                }
            }));
        }

        private void NetworkChangedEventHandler(object sender, NetworkAvailabilityEventArgs e)
        {
            if (e.IsAvailable)
            {
                IXVEVO.Omen.Core.Common.Utilities.OMENEventSource.Log.Info($"{nameof(NetworkChangedEventHandler)}: Network is now available");
                string logMsg = $"{nameof(NetworkChangedEventHandler)}: UpdateCheckState:  {_updaterService.UpdateCheckState}";
                IXVEVO.Omen.Core.Common.Utilities.OMENEventSource.Log.Info(logMsg);
                // A network-up event reruns the check only after an Error state. Other states
                // leave the updater alone.
                if (_updaterService.UpdateCheckState == StoreCheckState.Error)
                {
                    IXVEVO.Omen.Core.Common.Utilities.OMENEventSource.Log.Info($"{nameof(NetworkChangedEventHandler)}: UpdateCheckState == StoreCheckState.Error");
                    CheckAndLaunchAppUpdater();
                }
            }
        }
        /// <summary>
        /// Because of Conditional("store"), calls to this method are compiled only where the store
        /// symbol is defined, and the top of this file defines it.
        /// </summary>
        [Conditional("store")]
        private void CheckAndLaunchAppUpdater()
        {
            try
            {
                var retVal = _updaterService.CheckForUpdatesAsync();
                // Reading Result blocks the calling thread until the check completes. An exception
                // from the check reaches the catch below wrapped in an AggregateException.
                this.LogInfo($"{nameof(CheckAndLaunchAppUpdater)}: Getting result {retVal.Result}");
                switch (retVal.Result)
                {
                    case StoreCheckState.Error:
                    case StoreCheckState.Downloading:
                    case StoreCheckState.Installing:
                        break;
                    // Only UpdateNeeded acts: it hides the prime bar and puts the update-required
                    // view in its region. Error, Downloading and Installing return quietly.
                    case StoreCheckState.UpdateNeeded:
                        OmenPubSubEventBase<TogglePrimeBarEvent, List<bool>>.Instance.Publish(new List<bool> { false });
                        NavigateTo("StoreUpdateRegion", typeof(UpdateRequiredView));
                        break;
                    default:
                        this.LogInfo("StoreCheckState return value ignored.");
                        break;
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        private void OnSessionTokenChange()
        {
            // Acts only when both tokens can be read, building an auth provider from them.
            if (SessionPublisherStorage.Instance.ReadTokens(out string rssoToken,out string refreshToken))
            {
                this.LogInfo("Session tokens updated: update tokens in auth provider");
                var tmp = new OCCAuthProvider(rssoToken, refreshToken);
            }
        }
    }
    #endregion
}
