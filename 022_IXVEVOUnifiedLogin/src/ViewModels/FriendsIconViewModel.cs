/*
 * Drives the friends icon in the top bar and the open or closed state of the friends widget.
 * Handlers wired in the constructor react to login, logout, profile updates, onboarding saves,
 * close and navigation requests, and the tutorial, while commands handle clicks and hover.
 * OpenCloseWidget is where IsFriendsWidgetOpen is toggled together with the icon image and
 * automation name, and it publishes FriendsStateChange so the widget changes its state. Region
 * flags on the shared static store decide the icon's image, tooltip and visibility, and whether
 * clicks open the widget.
 */
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.UnifiedLogin.Utilities;
using System.Windows;
using System.Windows.Media.Imaging;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Windows.Media;
using System.Threading.Tasks;
using System;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    public class FriendsIconViewModel : BindableBase
    {
        #region Member Variables

        /// <summary>
        /// Static, so every instance reads the same region, tooltip and toggle flags.
        /// </summary>
        private static CommonStore store = new CommonStore();

        /// <summary>
        /// Four icon states loaded from the assembly's resources; DisplayedFriendsIconSource is
        /// only ever set to one of these.
        /// </summary>
        private readonly ImageSource DefaultFriendsIconImageSource = new BitmapImage(new System.Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-icon-default.png"));
        private readonly ImageSource HoverFriendsIconImageSource = new BitmapImage(new System.Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-icon-hover.png"));
        private readonly ImageSource OpenFriendsIconImageSource = new BitmapImage(new System.Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-icon-open.png"));
        private readonly ImageSource DisabledIconImageSource = new BitmapImage(new System.Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-icon-disabled.png"));

        private IEventAggregator _eventAggregator;
        private FriendsWidgetHelper friendsWidgetHelper;
        private PersistedStore persistedStore;
        private AccountInfoHelper _accountInfoHelper;
        private AnalyticsBridge _analyticsBridge;
        /// <summary>
        /// Starts as the closed-state name; OpenCloseWidget switches it between the open and close
        /// names.
        /// </summary>
        private string _friendsIconAutomationName = "Open Friends Widget";
        private ImageSource _displayedFriendsIconSource;
        private bool _isFriendsWidgetOpen;
        private string _toolTipText = Properties.Resources.FriendsTabText;

        private AccountInfo _userAccountInfo;

        private Visibility _iconVisibility;
        private bool _isTutorialOpen;
        /// <summary>
        /// The tutorial popup offsets start at 10 and are set to 5 and -10 when the tutorial is
        /// shown from a click.
        /// </summary>
        private int _tutorialVerticalOffset = 10;
        private int _tutorialHorizontalOffset = 10;

        private AppSettingsHelper _appSettingsHelper = new AppSettingsHelper();

        public DelegateCommand ShowFriendsWidgetCommand { get; set; }
        public DelegateCommand FriendsIconMouseEnter { get; set; }
        public DelegateCommand FriendsIconMouseLeave { get; set; }

        /// <summary>
        /// Reads the account from the publisher storage. FriendsIconExecute uses it to check for a
        /// gamer handle; it is virtual, so a subclass can supply another source.
        /// </summary>
        internal virtual AccountInfo GetPublisherStorageAccountInfo()
        {
            return AccountPublisherStorage.Instance.ReadAccountInfo();
        }
        #endregion

        #region Exposed Properties

        public string ToolTipText
        {
            get { return this._toolTipText; }
            set { SetProperty(ref _toolTipText, value); }
        }

        public Visibility IconVisibility
        {
            get { return _iconVisibility; }
            set { SetProperty(ref _iconVisibility, value); }
        }

        public ImageSource DisplayedFriendsIconSource
        {
            get { return _displayedFriendsIconSource; }
            set { this.SetProperty(ref _displayedFriendsIconSource, value); }
        }

        public string FriendsIconAutomationName
        {
            get { return _friendsIconAutomationName; }
            set { this.SetProperty(ref _friendsIconAutomationName, value); }
        }

        public bool IsFriendsWidgetOpen 
        {
            get { return _isFriendsWidgetOpen; }
            set { this.SetProperty(ref _isFriendsWidgetOpen, value); }
        }

        public AccountInfo UserAccountInfo
        {
            get { return _userAccountInfo; }
            set { this.SetProperty(ref _userAccountInfo, value); }
        }

        public bool IsTutorialOpen
        {
            get { return _isTutorialOpen; }
            set
            {
                SetProperty(ref _isTutorialOpen, value); 
            }
        }

        public int TutorialVerticalOffset {
            get { return _tutorialVerticalOffset; }
            set { SetProperty(ref _tutorialVerticalOffset, value); }
        }
        public int TutorialHorizontalOffset
        {
            get { return _tutorialHorizontalOffset; }
            set { SetProperty(ref _tutorialHorizontalOffset, value); }
        }

        internal AccountInfoHelper AccountInfoHelperWrapper { get => _accountInfoHelper; set => _accountInfoHelper = value; }
        internal AppSettingsHelper AppSettingsHelperWrapper { get => _appSettingsHelper; set => _appSettingsHelper = value; }
        internal AnalyticsBridge AnalyticsBridgeWrapper { get => _analyticsBridge; set => _analyticsBridge = value; }

        #endregion

        #region Constructors

        public FriendsIconViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            _accountInfoHelper = new AccountInfoHelper();
            friendsWidgetHelper = new FriendsWidgetHelper(false);

            // Each subscription is preceded by unsubscribing the same handler, so none is
            // registered twice. Handlers given ThreadOption.UIThread run on the UI thread; the
            // rest run on the publishing thread, which is Prism's default.
            _eventAggregator.GetEvent<UnifiedOnboardingModalClosedWithSave>().Unsubscribe(GamerHandleSavedLaunchWidget);
            _eventAggregator.GetEvent<UnifiedOnboardingModalClosedWithSave>().Subscribe(GamerHandleSavedLaunchWidget);

            _eventAggregator.GetEvent<Events.Internal.LoginCompletedEvent>().Unsubscribe(SetUserInfo);
            _eventAggregator.GetEvent<Events.Internal.LoginCompletedEvent>().Subscribe(SetUserInfo, ThreadOption.UIThread);

            _eventAggregator.GetEvent<UnifiedLoginCompletedEvent>().Unsubscribe(HandleSettingIconForCountry);
            _eventAggregator.GetEvent<UnifiedLoginCompletedEvent>().Subscribe(HandleSettingIconForCountry, ThreadOption.UIThread);

            _eventAggregator.GetEvent<UnifiedLogoutCompletedEvent>().Unsubscribe(CloseWidget);
            _eventAggregator.GetEvent<UnifiedLogoutCompletedEvent>().Subscribe(CloseWidget);

            _eventAggregator.GetEvent<CloseFriendsWidget>().Unsubscribe(HandleCloseWidget);
            _eventAggregator.GetEvent<CloseFriendsWidget>().Subscribe(HandleCloseWidget);

            _eventAggregator.GetEvent<UserProfileUpdatedEvent>().Unsubscribe(HandleUserInfoUpdated);
            _eventAggregator.GetEvent<UserProfileUpdatedEvent>().Subscribe(HandleUserInfoUpdated);

            FriendsIconMouseEnter = new DelegateCommand(FriendsIconMouseEnterExecute);
            FriendsIconMouseLeave = new DelegateCommand(FriendsIconMouseLeaveExecute);

            this.ShowFriendsWidgetCommand = new DelegateCommand(FriendsIconExecute);

            _eventAggregator.GetEvent<NavigateToFriendsWidget>().Unsubscribe(HandleNavigateToFriendsWidgetTabs);
            _eventAggregator.GetEvent<NavigateToFriendsWidget>().Subscribe(HandleNavigateToFriendsWidgetTabs);

            _eventAggregator.GetEvent<FriendWidgetTutorialShown>().Unsubscribe(HandleFriendWidgetTutorialShown);
            _eventAggregator.GetEvent<FriendWidgetTutorialShown>().Subscribe(HandleFriendWidgetTutorialShown);

            // Sets the initial icon from the store's region flags. It uses neither persistedStore
            // nor _analyticsBridge, which are created after it.
            this.SetIconForCountry();
            persistedStore = new PersistedStore();
            _analyticsBridge = new AnalyticsBridge();
        }

        /// <summary>
        /// Opens the widget if needed, then forwards the requested tab. Opening here sets the flag
        /// and publishes only Visible, without the image, name and pinned-state changes that
        /// OpenCloseWidget makes.
        /// </summary>
        private void HandleNavigateToFriendsWidgetTabs(FriendsSelectedTabPayload msg)
        {
            Log.Info("--> HandleNavigateToFriendsWidgetTabs");
            if (IsFriendsWidgetOpen == false)
            {
                IsFriendsWidgetOpen = true;
                Log.Info("HandleNavigateToFriendsWidgetTabs: publish toggle visible");
                _eventAggregator.GetEvent<FriendsStateChange>().Publish(FriendsState.Visible);

                Log.Info("HandleNavigateToFriendsWidgetTabs: publish tab wanted");
                _eventAggregator.GetEvent<OpenFriendsWidgetTab>().Publish(msg);
            }
            else
            {
                Log.Info("HandleNavigateToFriendsWidgetTabs: publish tab wanted");
                _eventAggregator.GetEvent<OpenFriendsWidgetTab>().Publish(msg);
            }
            Log.Info("<-- HandleNavigateToFriendsWidgetTabs");
        }

        /// <summary>
        /// This handler is subscribed on the UI thread, so Invoke runs SetIconForCountry
        /// synchronously before the auto-open check.
        /// </summary>
        private void HandleSettingIconForCountry(UnifiedLoginCompletedEventyPayload payload)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                SetIconForCountry();
            });

            /* Opens the widget picture in the top bar if logged in*/
            if (payload.Success && persistedStore.IsFriendWidgetPinned && !store.IsInChina && !store.IsChinaUser && !IsFriendsWidgetOpen)
            {
                // Auto-opens only after a successful login when the widget is pinned, neither
                // China flag is set, and the widget is not already open.
                this.OpenCloseWidget();
            }
        }

        /// <summary>
        /// Acts only when the widget is open, since OpenCloseWidget would otherwise reopen a closed
        /// widget.
        /// </summary>
        private void HandleCloseWidget()
        {
            if (IsFriendsWidgetOpen)
            {
                this.OpenCloseWidget();
            }
        }

        /// <summary>
        /// The widget is closed only for a menu sign-out, but relationship data is cleared on every
        /// logout.
        /// </summary>
        private void CloseWidget(UnifiedLogoutCompletedEventyPayload payLoad)
        {
            Log.Info("CloseWidget !!");

            if (payLoad.isMenuSignOut)
            {
                //if widget is open, close it
                if (IsFriendsWidgetOpen)
                {
                    this.OpenCloseWidget();
                }
            }

            CleanUserRelationData();
        }

        /*Checks to see if the onboarding modal for adding a gamer name was saved or not. If it's true
         * it means it was saved and a gamer name was added*/
        private void GamerHandleSavedLaunchWidget(bool closeWithSave)
        {
            if (closeWithSave)
            {
                OpenCloseWidget();
            }
        }

        private void SetUserInfo(Events.Internal.LoginCompletedEventParams payload)
        {
            //Only set AccountInfo
            this.UserAccountInfo = payload.Account;
        }

        /// <summary>
        /// Stores the new account on the view model even when it is null, but writes it to local
        /// storage only when it is non-null.
        /// </summary>
        private void HandleUserInfoUpdated(AccountInfo newAccountInfo)
        {
            Log.Info($"Friends Icon: Account profile updated and saved in local storage");
            this.UserAccountInfo = newAccountInfo;
            if (newAccountInfo != null)
            {
                AccountInfoHelperWrapper.SetAccountInfoToLocalStorage(newAccountInfo);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Outside China the hover image is shown. In China, non-China users get the disabled
        /// image, and China users keep the current image; SetIconForCountry collapses their icon.
        /// </summary>
        private void FriendsIconMouseEnterExecute()
        {
            if (!store.IsInChina)
            {
                this.DisplayedFriendsIconSource = this.HoverFriendsIconImageSource;
            }
            else
            {
                if (!store.IsChinaUser)
                {
                    this.DisplayedFriendsIconSource = this.DisabledIconImageSource;
                }
            }
        }

        /// <summary>
        /// Outside China, restores the image that matches the open state; inside China the same
        /// rule as on mouse enter applies.
        /// </summary>
        private void FriendsIconMouseLeaveExecute()
        {
            if (!store.IsInChina)
            {
                //set the widget image based on the state of the widget.
                this.DisplayedFriendsIconSource = this.IsFriendsWidgetOpen ? this.OpenFriendsIconImageSource : this.DefaultFriendsIconImageSource;
            }
            else
            {
                if (!store.IsChinaUser)
                {
                    this.DisplayedFriendsIconSource = this.DisabledIconImageSource;
                }
            }
        }

        /// <summary>
        /// Click handler. The analytics call is started and not awaited. A logged-out user is sent
        /// to the login dialog with module name "NA". A logged-in user whose tooltip flag is empty
        /// first gets the tutorial instead of the widget. After that, outside China, a missing
        /// gamer handle opens the onboarding dialog, whose save later opens the widget through
        /// GamerHandleSavedLaunchWidget. In China, once past the tutorial, nothing further happens.
        /// </summary>
        private void FriendsIconExecute()
        {
            _analyticsBridge.FriendEventWrapper(AnalyticsLibraryEnums.EventActionNames.SocialIconClicked, AnalyticsLibraryEnums.EventLabelNames.NA).ConfigureAwait(false);
            if (!AppSettingsHelperWrapper.GetLoginStatus())
            {
                _eventAggregator.GetEvent<UnifiedLoginStartedEvent>().Publish();
                _eventAggregator.GetEvent<UnifiedLoginStartLoginDialogEventWithModuleName>().Publish("NA");
            }
            else
            {
                if (string.IsNullOrEmpty(store.ShowFriendWidgetToolTip) && !this.IsTutorialOpen)
                {
                    //Show tutorial
                    this.IsTutorialOpen = !this.IsTutorialOpen;
                    TutorialHorizontalOffset = 5;
                    TutorialVerticalOffset = -10;
                    // This instance also handles this event, and HandleFriendWidgetTutorialShown
                    // writes the tooltip flag as "True" to the locally stored account.
                    _eventAggregator.GetEvent<FriendWidgetTutorialShown>().Publish();
                }
                else if (!store.IsInChina)
                {
                    //Show GH modal
                    if (string.IsNullOrEmpty(GetPublisherStorageAccountInfo().GamerHandle))
                    {
                        _eventAggregator.GetEvent<OpenOGHOnboardingDialogUnified>().Publish();
                    }
                    else
                    {
                        this.OpenCloseWidget();
                    }
                }
            }
        }

        /// <summary>
        /// Four cases: a non-China user in China gets a visible disabled icon with the China
        /// tooltip, and a non-China user elsewhere gets the visible default icon. A China user in
        /// China has the icon collapsed, and a China user elsewhere gets the default image and
        /// tooltip, with visibility left as it was.
        /// </summary>
        private void SetIconForCountry()
        {
            if (!store.IsChinaUser)
            {
                this.IconVisibility = Visibility.Visible;
                if (store.IsInChina)
                {
                    this.DisplayedFriendsIconSource = this.DisabledIconImageSource;
                    this.ToolTipText = Resources.Text_DisabledChina;
                }
                else
                {
                    this.DisplayedFriendsIconSource = this.DefaultFriendsIconImageSource;
                    this.ToolTipText = Resources.FriendsTabText;
                }
            }
            else if (store.IsInChina)
            {
                this.IconVisibility = Visibility.Collapsed;
            }
            else
            {
                this.DisplayedFriendsIconSource = this.DefaultFriendsIconImageSource;
                this.ToolTipText = Resources.FriendsTabText;
            }
        }

        /// <summary>
        /// Virtual, so a subclass can replace the internet check.
        /// </summary>
        public virtual bool GetIsInternetAvailable()
        {
            return Networking.IsInternetAvailable;
        }

        /// <summary>
        /// Toggles the widget. On open, social data is reloaded first if the internet is available,
        /// the helper's last call failed and the friends toggle is enabled. Opening publishes Full,
        /// then Pinned or Collapsed according to the persisted pin flag; closing publishes only
        /// Visible.
        /// </summary>
        internal virtual void OpenCloseWidget()
        {
            if (this.IsFriendsWidgetOpen)
            {
                this.IsFriendsWidgetOpen = false;
                this.FriendsIconAutomationName = "Open Friends Widget";
                this.DisplayedFriendsIconSource = this.DefaultFriendsIconImageSource;
            }
            else
            {
                // opening widget, reload the friends data in case of a previous failure.
                if (GetIsInternetAvailable() &&
                    FriendsWidgetHelper.FailedLastCall == true &&
                    store.IsFriendsToggleEnabled)
                {
                    friendsWidgetHelper.ReloadSocialData();
                }

                this.IsFriendsWidgetOpen = true;
                this.FriendsIconAutomationName = "Close Friends Widget";
                this.DisplayedFriendsIconSource = this.OpenFriendsIconImageSource;
            }

            _eventAggregator.GetEvent<FriendsStateChange>().Publish(this.IsFriendsWidgetOpen ? FriendsState.Full : FriendsState.Visible);

            if (IsFriendsWidgetOpen)
            {
                //if widget is selected from button click, then this block is executed.
                _eventAggregator.GetEvent<FriendsStateChange>().Publish(persistedStore.IsFriendWidgetPinned ? FriendsState.Pinned : FriendsState.Collapsed);
            }
        }

        private void HandleFriendWidgetTutorialShown()
        {
            // The tutorial flag is set on the locally stored account and written back, then a copy
            // is sent through SetAccountInfo without awaiting it.
            AccountInfo currentAccountInfo = AccountInfoHelperWrapper.GetAccountInfoFromLocalStorage();
            currentAccountInfo.ShowFriendWidgetToolTip = "True";
            AccountInfoHelperWrapper.SetAccountInfoToLocalStorage(currentAccountInfo);

            AccountInfo accountInfoPayload = new AccountInfo(currentAccountInfo);
            AccountInfoHelperWrapper.SetAccountInfo(accountInfoPayload).ConfigureAwait(false);
        }

        #endregion

        #region Data Clean Up

        /// <summary>
        /// Clears the helper's friend relationship lists; CloseWidget calls this on every logout.
        /// </summary>
        internal virtual void CleanUserRelationData()
        {
            Log.Info("CleanUserRelationData: Cleanup Relationship lists");
            friendsWidgetHelper.CleanFriendRelationshipData();
        }

        #endregion
    }
}
