namespace IXVEVO.UnifiedLogin.ViewModels
{
    using System;
    using IXVEVO.UnifiedLogin.Events;
    using IXVEVO.UnifiedLogin.Utilities;
    using Prism.Commands;
    using Prism.Events;
    using IXVEVO.UnifiedLogin.Properties;
    using Prism.Mvvm;
    using Prism.Regions;
    using Prism.Services.Dialogs;
    using System.Windows;

    /// <summary>
    /// FriendsWidgetBaseViewModel.
    /// </summary>
    internal class FriendsWidgetBaseViewModel : BindableBase
    {
        /// <summary>
        /// The friends tab command param.
        /// </summary>
        public string FriendsTabCommandParam = FriendsTabEnums.Friends.ToString();

        /// <summary>
        /// The request tab command param.
        /// </summary>
        public string RequestTabCommandParam = FriendsTabEnums.Request.ToString();

        /// <summary>
        /// Is Friend widget notification initiated.
        /// </summary>
        internal bool isFriendsWidgetNotificationInitiated = false;

        /// <summary>
        /// The request tab count visibility private.
        /// </summary>
        private Visibility _requestTabCountVisibility = Visibility.Collapsed;

        /// <summary>
        /// The request tab padding private.
        /// </summary>
        private Thickness _requestTabPadding = new Thickness(8, 8, 8, 8);

        /// <summary>
        /// Event aggregator instance.
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Region manager instance.
        /// </summary>
        private IRegionManager _regionManager;

        /// <summary>
        /// The dialog service.
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// store instance.
        /// </summary>
        private CommonStore _store = new CommonStore();

        /// <summary>
        /// The friends widget helper.
        /// </summary>
        private FriendsWidgetHelper friendsWidgetHelper;

        /// <summary>
        /// The friend tab text.
        /// </summary>
        private string _friendTabText;

        /// <summary>
        /// The request tab text.
        /// </summary>
        private string _requestTabText;

        /// <summary>
        /// The friends tabh high light.
        /// </summary>
        private Visibility _friendsTabHightlight;

        /// <summary>
        /// The request tab high light.
        /// </summary>
        private Visibility _requestTabHightlight;

        /// <summary>
        /// The current tab.
        /// </summary>
        private FriendsTabEnums _currentTab;

        /// <summary>
        /// The FriendsWidgetHeight private.
        /// </summary>
        private int _friendsWidgetHeight = 850;

        /// <summary>
        /// The request tab count private.
        /// </summary>
        private int _requestTabCount;

        /// <summary>
        /// The persisted store instance.
        /// </summary>
        private readonly PersistedStore _persistedStore;

        /// <summary>
        /// The show settings hover text.
        /// </summary>
        private string _showSettinsHoverText;

        /// <summary>
        /// The show share hover text private.
        /// </summary>
        private string _showShareHoverText;

        /// <summary>
        /// The is pinned.
        /// </summary>
        private bool _isPinned;

        /// <summary>
        /// The AppSettingsHelper private.
        /// </summary>
        private AppSettingsHelper _appSettingsHelper = new AppSettingsHelper();

        /// <summary>
        /// The friends widget social share visibility private.
        /// </summary>
        private Visibility _socialShareVisibility = Visibility.Collapsed;

        /// <summary>
        /// Initializes a new instance of the <see cref="FriendsWidgetBaseViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        public FriendsWidgetBaseViewModel(IEventAggregator eventAggregator, IRegionManager regionManager, IDialogService dialogService)
        {
            _eventAggregator = eventAggregator;

            _regionManager = regionManager;

            _dialogService = dialogService;

            // The helper is created with false and is not referenced anywhere else in this class.
            this.friendsWidgetHelper = new FriendsWidgetHelper(false);

            this.HandleTabSelect = new DelegateCommand<object>(this.handleTabClick);

            this.LoadedCommand = new DelegateCommand(this.LoadedExecute);

            this.HandlePinPressed = new DelegateCommand(this.handlePinPressed);

            this.OpenSocialShareDialog = new DelegateCommand(this.ShowandOpenSocialShareIcon);

            this.FriendsTabText = Resources.FriendsTabText;
            this.RequestTabText = Resources.FriendsRequestTabText;
            this.RequestTabCountVisibility = Visibility.Collapsed;
            // The padding starts as 8,8,4,8 even though the badge starts collapsed; the first
            // count update with zero sets it back to 8,8,8,8.
            this.RequestTabPadding = new Thickness(8, 8, 4, 8);
            this.ShowSettingsHoverText = Resources.FriendsTabSettingsTooltipText;
            this.ShowSocialShareHoverText = Resources.Text_Social_Share;

            // Unsubscribing before each Subscribe keeps a handler from being registered twice on
            // the same aggregator, so each published event runs the handler at most once for this
            // instance.
            _eventAggregator.GetEvent<FriendsListRequestCountChange>().Unsubscribe(this.handleRequestCountUpdate);
            _eventAggregator.GetEvent<FriendsListRequestCountChange>().Subscribe(this.handleRequestCountUpdate);
            _eventAggregator.GetEvent<FriendsGamerHandleFeedbackSentEvent>().Unsubscribe(this.FriendsGamerHandleFeedbackSentEventHandler);
            _eventAggregator.GetEvent<FriendsGamerHandleFeedbackSentEvent>().Subscribe(this.FriendsGamerHandleFeedbackSentEventHandler);
            _eventAggregator.GetEvent<UnifiedLogoutCompletedEvent>().Unsubscribe(this.handleLogout);
            _eventAggregator.GetEvent<UnifiedLogoutCompletedEvent>().Subscribe(this.handleLogout);
            _eventAggregator.GetEvent<OpenFriendsWidgetTab>().Unsubscribe(this.HandleOpenFriendsWidgetTab);
            _eventAggregator.GetEvent<OpenFriendsWidgetTab>().Subscribe(this.HandleOpenFriendsWidgetTab);
            _eventAggregator.GetEvent<FriendsWidgetViewBoxHeightChanged>().Unsubscribe(this.HandleFriendsViewboxHeightChange);
            _eventAggregator.GetEvent<FriendsWidgetViewBoxHeightChanged>().Subscribe(this.HandleFriendsViewboxHeightChange);
            _eventAggregator.GetEvent<UnifiedLoginAppFilesCreated>().Unsubscribe(this.RefreshSocialShareVisibility);
            _eventAggregator.GetEvent<UnifiedLoginAppFilesCreated>().Subscribe(this.RefreshSocialShareVisibility);
            _eventAggregator.GetEvent<DeleteCachedAccountDataEvent>().Unsubscribe(this.HandleDeleteCachedAccountDataEvent);
            _eventAggregator.GetEvent<DeleteCachedAccountDataEvent>().Subscribe(this.HandleDeleteCachedAccountDataEvent);

            // This replaces the store created at the field initializer, so the one built there is
            // never used.
            _store = new CommonStore();

            _persistedStore = new PersistedStore();

            this.FriendsWidgetPrivacySettingsCommand = new DelegateCommand(this.FriendsWidgetPrivacySettingsCommandExecute);
        }

        /// <summary>
        /// Refreshes the social share button visibility from the feature toggle.
        /// </summary>
        private void RefreshSocialShareVisibility()
        {
            SocialShareVisibility = _store.IsSocialShareFeatureToggleEnabled ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the and open social share icon.
        /// </summary>
        private void ShowandOpenSocialShareIcon()
        {
            // Visibility is refreshed from the feature toggle each time, but the invite dialog is
            // opened whether or not the toggle is on.
            SocialShareVisibility = _store.IsSocialShareFeatureToggleEnabled ? Visibility.Visible : Visibility.Collapsed;

            // Open Social share dialog
            this._dialogService.ShowDialog("FriendSocialInviteModal", new DialogParameters(), null);
        }

        private void HandleDeleteCachedAccountDataEvent()
        {
            // Cached account info is replaced with an empty AccountInfo only when the game
            // information privacy toggle reads true; otherwise it is left untouched.
            if (AppSettingsHelperWrapper.ReadGameInformationPrivacyToggleWrapper())
            {
                AppSettingsHelperWrapper.SetAccountInfoWrapper(new AccountInfo());
            }
        }

        /// <summary>
        /// Gets or sets the AppSettingsHelper instance.
        /// </summary>
        /// <value>
        /// The app settings helper.
        /// </value>
        public AppSettingsHelper AppSettingsHelperWrapper
        {
            get
            {
                return _appSettingsHelper;
            }

            set
            {
                _appSettingsHelper = value;
            }
        }

        /// <summary>
        /// Gets or sets the FriendsWidgetHeight.
        /// </summary>
        /// <value>
        /// The height of the friends widget.
        /// </value>
        public int FriendsWidgetHeight
        {
            get
            {
                return _friendsWidgetHeight;
            }

            set
            {
                SetProperty(ref _friendsWidgetHeight, value);
            }
        }

        /// <summary>
        /// Handles the friends viewbox height change.
        /// </summary>
        /// <param name="height">The height.</param>
        private void HandleFriendsViewboxHeightChange(int height)
        {
            /*the height passed from the event is the height of the complete widget.*/
            /*from that we will be subtracting the height of the header part inside the widget, i.e, tabs and pin button*/
            /*this height will be used to determine the total space of the displayed friends card inside widget*/
            FriendsWidgetHeight = height - 36;
        }

        /// <summary>
        /// Gets or Sets RequestTabPadding.
        /// </summary>
        public Thickness RequestTabPadding
        {
            get
            {
                return _requestTabPadding;
            }

            set { SetProperty(ref _requestTabPadding, value); }
        }

        /// <summary>
        /// Gets or Sets RequestTabCount.
        /// </summary>
        public int RequestTabCount
        {
            get
            {
                return _requestTabCount;
            }

            set { SetProperty(ref _requestTabCount, value); }
        }

        /// <summary>
        /// Gets or Sets RequestTabCountVisibility.
        /// </summary>
        public Visibility RequestTabCountVisibility
        {
            get
            {
                return _requestTabCountVisibility;
            }

            set { SetProperty(ref _requestTabCountVisibility, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is pinned.
        /// </summary>
        public bool IsPinned
        {
            get { return _isPinned; }
            set { SetProperty(ref _isPinned, value); }
        }

        /// <summary>
        /// Gets or sets the current tab.
        /// </summary>
        public FriendsTabEnums CurrentTab
        {
            get
            {
                return _currentTab;
            }

            set
            {
                setCurrentTab(value);
                // setCurrentTab runs before SetProperty and is not guarded by a change check, so
                // navigation and the store update happen even when the same tab is assigned again;
                // handleTabClick filters out repeats itself.
                SetProperty(ref _currentTab, value);
            }
        }

        /// <summary>
        /// Gets or sets the friends tab text.
        /// </summary>
        public string FriendsTabText
        {
            get
            {
                return _friendTabText;
            }

            set
            {
                SetProperty(ref _friendTabText, value);
            }
        }

        /// <summary>
        /// Gets or sets the request tab text.
        /// </summary>
        public string RequestTabText
        {
            get
            {
                return _requestTabText;
            }

            set
            {
                SetProperty(ref _requestTabText, value);
            }
        }

        /// <summary>
        /// Gets or sets the Friends tab high light visible.
        /// </summary>
        public Visibility FriendsTabHightLightVisible
        {
            get
            {
                return _friendsTabHightlight;
            }

            set { SetProperty(ref _friendsTabHightlight, value); }
        }

        /// <summary>
        /// Gets or sets the request tab high light visible.
        /// </summary>
        public Visibility RequestTabHightLightVisible
        {
            get
            {
                return _requestTabHightlight;
            }

            set { SetProperty(ref _requestTabHightlight, value); }
        }

        /// <summary>
        /// Gets or sets the show settings hover text.
        /// </summary>
        /// <value>
        /// The show settings hover text.
        /// </value>
        public string ShowSettingsHoverText
        {
            get
            {
                return _showSettinsHoverText;
            }

            set { SetProperty(ref _showSettinsHoverText, value); }
        }

        /// <summary>
        /// Gets or sets the show social share hover text.
        /// </summary>
        /// <value>
        /// The show social share hover text.
        /// </value>
        public string ShowSocialShareHoverText
        {
            get
            {
                return _showShareHoverText;
            }

            set { SetProperty(ref _showShareHoverText, value); }
        }

        /// <summary>
        /// Gets or sets the visibility of the social share button.
        /// </summary>
        public Visibility SocialShareVisibility
        {
            get { return _socialShareVisibility; }
            set { SetProperty(ref _socialShareVisibility, value); }
        }

        /// <summary>
        /// Gets or sets the handle tab select.
        /// </summary>
        /// <value>
        /// The handle tab select.
        /// </value>
        public DelegateCommand<object> HandleTabSelect { get; set; }

        /// <summary>
        /// Gets or sets the loaded command.
        /// </summary>
        /// <value>
        /// The loaded command.
        /// </value>
        public DelegateCommand LoadedCommand { get; set; }

        /// <summary>
        /// Gets or sets the handle pin pressed.
        /// </summary>
        public DelegateCommand HandlePinPressed { get; set; }

        /// <summary>
        /// The open privacy settings command.
        /// </summary>
        public DelegateCommand FriendsWidgetPrivacySettingsCommand { get; set; }

        /// <summary>
        /// Gets or sets the FriendsWidget social share dialog.
        /// </summary>
        public DelegateCommand OpenSocialShareDialog { get; set; }

        /// <summary>
        /// Handles the open friends widget tab.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void HandleOpenFriendsWidgetTab(FriendsSelectedTabPayload obj)
        {
            this.CurrentTab = obj.CurrentTab;
            // This flag is never cleared here, so once a tab was opened by event, later loads of
            // this instance no longer force the Friends tab.
            isFriendsWidgetNotificationInitiated = true;
        }

        /// <summary>
        /// Friends Gamer Handle Feedback Sent Event Handler.
        /// </summary>
        private void FriendsGamerHandleFeedbackSentEventHandler()
        {
            // This sets a static flag, so it affects every list item, not just one belonging to
            // this widget.
            FriendsWidgetListItemViewModel.IsFeedbackModalOpen = false;
        }

        /// <summary>
        /// Loadeds the execute.
        /// </summary>
        private void LoadedExecute()
        {
            // When the widget was opened through OpenFriendsWidgetTab, that requested tab is kept;
            // otherwise loading always resets to the Friends tab.
            if (!isFriendsWidgetNotificationInitiated)
            {
                CurrentTab = FriendsTabEnums.Friends;
            }

            this.LoadPersistedData();
        }

        /// <summary>
        /// Loads the persisted data.
        /// </summary>
        internal virtual void LoadPersistedData()
        {
            // Pinned state comes from the persisted store on every load, overriding whatever
            // IsPinned held before.
            IsPinned = _persistedStore.IsFriendWidgetPinned;
        }

        /// <summary>
        /// Handles the request count update.
        /// </summary>
        /// <param name="requestCount">The request count.</param>
        private void handleRequestCountUpdate(int requestCount)
        {
            RequestTabCount = requestCount;
            // Zero requests hide the badge and restore equal padding of 8 on all sides; any other
            // count, including a negative one, shows the badge and narrows the right padding to 4.
            RequestTabCountVisibility = requestCount == 0 ? Visibility.Collapsed : Visibility.Visible;
            RequestTabPadding = requestCount == 0 ? new Thickness(8, 8, 8, 8) : new Thickness(8, 8, 4, 8);
        }

        /// <summary>
        /// Sets the current tab.
        /// </summary>
        /// <param name="newTab">The new tab.</param>
        private void setCurrentTab(FriendsTabEnums newTab)
        {
            // Any tab other than Friends, including Request, navigates to the request tab control.
            _regionManager.RequestNavigate("FriendsWidgetMainContent", (newTab == FriendsTabEnums.Friends) ? "FriendsListTabControl" : "FriendsRequestTabControl");
            // The chosen tab is also written to the shared store so other views can read which tab
            // is showing.
            _store.FriendsWidgetCurrentTab = newTab;
        }

        /// <summary>
        /// Handles the tab click.
        /// </summary>
        /// <param name="selectedTab">The selected tab.</param>
        private void handleTabClick(object selectedTab)
        {
            // A parameter that is not a FriendsTabEnums name leaves friendsTab at its default
            // value, which is then compared and possibly navigated to; a non-string parameter
            // makes the cast throw.
            Enum.TryParse<FriendsTabEnums>((string)selectedTab, out FriendsTabEnums friendsTab);
            // Clicking the tab that is already current does nothing, so the region is not
            // navigated again.
            if (friendsTab != CurrentTab)
            {
                CurrentTab = friendsTab;
            }
        }

        /// <summary>
        /// Handles the pin pressed.
        /// </summary>
        private void handlePinPressed()
        {
            // The new state is written to the persisted store and published in the same step, so
            // the saved value and the listeners both follow the toggled IsPinned.
            IsPinned = !IsPinned;

            _persistedStore.IsFriendWidgetPinned = IsPinned;

            // Unpinned is reported as the Hover state, not as a separate unpinned state.
            _eventAggregator.GetEvent<FriendsStateChange>().Publish(IsPinned ? FriendsState.Pin : FriendsState.Hover);
        }

        /// <summary>
        /// Handles the logout.
        /// </summary>
        /// <param name="payLoad">The pay load.</param>
        private void handleLogout(UnifiedLogoutCompletedEventyPayload payLoad)
        {
            // Only a sign out from the menu sends the widget back to the friends list; other
            // logouts leave the current region content as it is.
            if (payLoad.isMenuSignOut)
            {
                _regionManager.RequestNavigate("FriendsWidgetMainContent", "FriendsListTabControl");
            }
        }

        /// <summary>
        /// Kept virtual and internal so the network check can be replaced, for example in tests,
        /// without touching the static Networking class.
        /// </summary>
        internal virtual bool IsInternetAvailableWrapper()
        {
            return Networking.IsInternetAvailable;
        }

        /// <summary>
        /// Friendses the widget privacy settings command execute.
        /// </summary>
        private void FriendsWidgetPrivacySettingsCommandExecute()
        {
            // Check for Network
            if (this.IsInternetAvailableWrapper())
            {
                // Only the OMEN descriptor records the analytics event and opens the privacy modal
                // in this app; any other descriptor hands off to the account page by URI.
                if (_store.Descriptor == Utilities.ConstantsUnifiedLogin.AppDescriptor.OMEN)
                {
                    // The analytics task is discarded, so the modal opens without waiting for the
                    // event to be sent and any failure there is not observed here.
                    _ = AnalyticsBridge.SetEventAnalytics(AnalyticsLibraryEnums.EventCategoryNames.Account, AnalyticsLibraryEnums.EventActionNames.PrivacySettingsClicked, "NA");

                    // Open privacy settings modal
                    this._dialogService.ShowDialog("PrivacySettingsModal", new DialogParameters(), null);
                }
                else
                {
                    // The launch result is discarded, so a failed or refused launch is not
                    // reported to the user.
                    _ = Windows.System.Launcher.LaunchUriAsync(new Uri("omencommandcenter://account"));
                }
            }
            else
            {
                // With no network, neither the privacy modal nor the URI launch is tried; the
                // shared base modal is shown with the unavailable network view.
                DialogParameters parameters = new DialogParameters
                {
                    { "ErrorMessage", Resources.Network_Unavailable },
                    { "ViewEnum", CommonModalViewEnum.UnavailableNetworkModal },
                };

                // Show Network Error Modal
                _dialogService.ShowDialog("BaseModal", parameters, null);
            }
        }
    }
}
