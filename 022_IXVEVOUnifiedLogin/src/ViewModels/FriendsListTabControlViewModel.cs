/*
 * Drives the friends list tab: a search box whose clear and reload buttons swap static images on
 * hover and press, plus the logic that picks which view fills the "FriendsTabListContent" region.
 * Searching navigates to the results view and sets isSearchResultsOpen. Clearing, friend-list
 * updates, list-load results, logout and navigation into this tab each re-choose between the
 * default list, an empty list with or without social invite, and the failed-load or offline views.
 * Events arrive through the event aggregator, and SocialConnectVisibility is recomputed from the
 * store whenever it is raised. The contact-list command fetches contacts off the UI thread and
 * publishes an invite-modal event back on it.
 */
using IXVEVO.Omen.Logger;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    internal class FriendsListTabControlViewModel : BindableBase, INavigationAware
    {
        #region Constants

        /// <summary>
        /// Flags such as the friends and social-share toggles and the login state are read from
        /// this store at each decision, not cached, so each navigation uses their current values.
        /// </summary>
        private readonly CommonStore _store = new CommonStore();

        #endregion

        #region SemiConstants

        // Init can be called but these are not intended to change so we use a singleton pattern
        private static readonly ImageSource ClearButtonDefaultImage = new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/icon-close-circle-default.png"));

        private static readonly ImageSource ClearButtonPressedImage = new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/icon-close-circle-pressed.png"));

        private static readonly ImageSource ClearButtonHoverImage = new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/icon-close-circle-hover.png"));

        private static readonly ImageSource ClearButtonDisabledImage = new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/icon-close-circle-disabled.png"));

        /// <summary>
        /// Reload images have hover, pressed and default states and are assigned to
        /// SeachReloadButtonImageSource by the three reload commands.
        /// </summary>
        private static readonly ImageSource ReloadButtonDefaultImage = new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/Reload.png"));

        private static readonly ImageSource ReloadButtonPressedImage = new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/Reload_pressed.png"));

        private static readonly ImageSource ReloadButtonHoverImage = new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/Reload_hover.png"));

        #endregion

        #region Private Members

        private readonly IRegionManager _regionManager;
        private IEventAggregator _eventAggregator;
        private string _searchPlaceHolderText = IXVEVO.UnifiedLogin.Properties.Resources.FriendsSerachPlaceholder;
        private string _searchBoxText;
        private ImageSource _seachCancelButtonImageSource = ClearButtonDefaultImage;
        private ImageSource _seachReloadButtonImageSource = ReloadButtonDefaultImage;
        /// <summary>
        /// Backing field of FriendsWidgetHelperWrapper; ContactListPressed reads this field
        /// directly, so replacing the wrapper also changes the helper used for contacts.
        /// </summary>
        private FriendsWidgetHelper _friendsWidgetHelper;

        /// <summary>
        /// Set by SendSearchRequest and cleared by ClearSearchText and OnNavigatedFrom; while true,
        /// HandleListUpdated returns early so an incoming list update cannot navigate away from the
        /// search results.
        /// </summary>
        internal bool isSearchResultsOpen = false;

        #endregion

        #region Ctor

        public FriendsListTabControlViewModel(IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            this._regionManager = regionManager;
            this._eventAggregator = eventAggregator;
            this.FriendsWidgetHelperWrapper = new FriendsWidgetHelper(false);

            SendSearch = new DelegateCommand(SendSearchRequest);
            ClearSearch = new DelegateCommand(ClearSearchText);
            HandleClearEnterHover = new DelegateCommand(HandleClearEnterHoverExecute);
            HandleClearLeaveHover = new DelegateCommand(HandleClearLeaveHoverExecute);
            HandleClearPressed = new DelegateCommand(HandleClearPressedExecute);
            HandleReloadEnterHover = new DelegateCommand(ReloadButtonEnterHover);
            HandleReloadLeaveHover = new DelegateCommand(ReloadButtonLeaveHover);
            HandleReloadPressed = new DelegateCommand(ReloadButtonPressed);
            ContactListCommand = new DelegateCommand(ContactListPressed);
            ShareOnSocialCommand = new DelegateCommand(ShareOnSocialPressed);

            // The list-update handler runs on the UI thread because it navigates regions; the
            // other three subscriptions use Prism's default publisher thread.
            _eventAggregator.GetEvent<UpdateFriendsList>().Unsubscribe(HandleListUpdated);
            _eventAggregator.GetEvent<UpdateFriendsList>().Subscribe(HandleListUpdated, ThreadOption.UIThread);
            _eventAggregator.GetEvent<UnifiedLogoutCompletedEvent>().Unsubscribe(handleLogout);
            _eventAggregator.GetEvent<UnifiedLogoutCompletedEvent>().Subscribe(handleLogout);
            _eventAggregator.GetEvent<FriendsListLoaded>().Unsubscribe(handleFriendListLoaded);
            _eventAggregator.GetEvent<FriendsListLoaded>().Subscribe(handleFriendListLoaded);
            _eventAggregator.GetEvent<UnifiedLoginAppFilesCreated>().Unsubscribe(commonStoreInitializedInOGH);
            _eventAggregator.GetEvent<UnifiedLoginAppFilesCreated>().Subscribe(commonStoreInitializedInOGH);
        }

        #endregion

        #region Properties

        public ImageSource SeachReloadButtonImageSource
        {
            get => _seachReloadButtonImageSource;
            set => SetProperty(ref _seachReloadButtonImageSource, value);
        }

        public ImageSource SeachCancelButtonImageSource
        {
            get => _seachCancelButtonImageSource;
            set => SetProperty(ref _seachCancelButtonImageSource, value);
        }

        public string SearchPlaceHolderText
        {
            get => _searchPlaceHolderText;
            set => SetProperty(ref _searchPlaceHolderText, value);
        }

        public string SearchBoxText
        {
            get => _searchBoxText;
            set => SetProperty(ref _searchBoxText, value);
        }

        /// <summary>
        /// Computed on each read with no backing field, so the view only picks up a change when
        /// SocialConnectVisibility is raised, which handleFriendListLoaded,
        /// commonStoreInitializedInOGH and OnNavigatedTo do. It is Collapsed when no social account
        /// is signed in or the social platform is disabled.
        /// </summary>
        public Visibility SocialConnectVisibility
        {
            get
            {
                if(_store.GetSignedInSocialMedia() == null || !_store.IsSocialPlatformEnabled ) return Visibility.Collapsed;
                return Visibility.Visible; 
            }
        }

        /// <summary>
        /// Settable within the assembly without change notification; every friend-count check in
        /// this class reads the helper through this property.
        /// </summary>
        internal FriendsWidgetHelper FriendsWidgetHelperWrapper
        {
            get => _friendsWidgetHelper;
            set => _friendsWidgetHelper = value;
        }

        #endregion

        #region Commands

        public DelegateCommand SendSearch { get; set; }

        public DelegateCommand ClearSearch { get; set; }

        public DelegateCommand HandleClearLeaveHover { get; set; }

        public DelegateCommand HandleClearEnterHover { get; set; }

        public DelegateCommand HandleClearPressed { get; set; }

        public DelegateCommand HandleReloadLeaveHover { get; set; }

        public DelegateCommand HandleReloadEnterHover { get; set; }

        public DelegateCommand HandleReloadPressed { get; set; }

        public DelegateCommand ContactListCommand { get; set; }

        public DelegateCommand ShareOnSocialCommand { get; set; }

        #endregion

        #region Command Executions

        /// <summary>
        /// Null or empty text does nothing. Otherwise the static page counter on the results view
        /// model is reset to 1 so a new search starts at the first page, and the text reaches the
        /// results view as the "searchText" navigation parameter.
        /// </summary>
        private void SendSearchRequest()
        {
            if (!string.IsNullOrEmpty(SearchBoxText))
            {
                isSearchResultsOpen = true;
                FriendsListSearchResultsViewModel.CurrentSearchPage = 1;
                NavigationParameters param = new NavigationParameters
                {
                    { "searchText", SearchBoxText }
                };
                _regionManager.RequestNavigate("FriendsTabListContent", "FriendsListSearchResults", param);
            }
        }

        /// <summary>
        /// Resets search state, then chooses the list view from the two friend counts: with 0
        /// offline and 0 online friends and the social-share toggle on it shows
        /// FriendsEmptyListSocialInvite, with the toggle off FriendsEmptyList, and with at least
        /// one friend FriendsListDefault. HandleListUpdated and handleFriendListLoaded repeat this
        /// same choice, so a change to it belongs in all three.
        /// </summary>
        internal virtual void ClearSearchText()
        {
            isSearchResultsOpen = false;
            SearchBoxText = "";
            if ((FriendsWidgetHelperWrapper.getListOfOfflineFriends().Count == 0) && (FriendsWidgetHelperWrapper.getListOfOnlineFriends().Count == 0))
            {
                if(_store.IsSocialShareFeatureToggleEnabled)
                {
                    _regionManager.RequestNavigate("FriendsTabListContent", "FriendsEmptyListSocialInvite");
                    return;
                }
                _regionManager.RequestNavigate("FriendsTabListContent", "FriendsEmptyList");
                return;
            }
            _regionManager.RequestNavigate("FriendsTabListContent", "FriendsListDefault");
        }

        /// <summary>
        /// Reload button: entering hover shows the hover image, leaving restores the default, and
        /// pressing shows the pressed image, which stays until the next hover change.
        /// </summary>
        private void ReloadButtonEnterHover()
        {
            SeachReloadButtonImageSource = ReloadButtonHoverImage;
        }

        private void ReloadButtonLeaveHover()
        {
            SeachReloadButtonImageSource = ReloadButtonDefaultImage;
        }

        private void ReloadButtonPressed()
        {
            SeachReloadButtonImageSource = ReloadButtonPressedImage;
        }

        /// <summary>
        /// Clear button: the same hover, leave and press pattern as the reload button, applied to
        /// SeachCancelButtonImageSource.
        /// </summary>
        private void HandleClearEnterHoverExecute()
        {
            SeachCancelButtonImageSource = ClearButtonHoverImage;
        }

        private void HandleClearLeaveHoverExecute()
        {
            SeachCancelButtonImageSource = ClearButtonDefaultImage;
        }

        private void HandleClearPressedExecute()
        {
            SeachCancelButtonImageSource = ClearButtonPressedImage;
        }

        /// <summary>
        /// Runs on a thread-pool task so the awaited contact lookup does not block the UI thread;
        /// the helper is given a fixed list of three contacts.
        /// </summary>
        private void ContactListPressed()
        {
            Task.Run(async () => {
                ObservableCollection<FriendsWidgetHelper.FriendsListObject> emailResults = new ObservableCollection<FriendsWidgetHelper.FriendsListObject>();
                emailResults = await _friendsWidgetHelper.GetSocialContactListAsync(new System.Collections.Generic.List<FriendsWidgetHelper.SocialContactObject>()
                {
                    new FriendsWidgetHelper.SocialContactObject("email1","Fname1","Lname1"),
                    new FriendsWidgetHelper.SocialContactObject("email2","Fname2","Lname2"),
                    new FriendsWidgetHelper.SocialContactObject("email3","Fname3","Lname3"),
                });


                // Publishing is marshalled back to the UI thread because subscribers open modals.
                // Any results open the bulk invite modal with them; an empty result, for example 0
                // matches, publishes OpenFriendSocialInviteModal with no payload.
                Application.Current.Dispatcher.Invoke(() => {
                    if (emailResults.Count > 0)
                    {
                        _eventAggregator.GetEvent<OpenBulkFriendSocialInviteModal>().Publish(emailResults);
                    }
                    else
                    {
                        //No contacts
                        _eventAggregator.GetEvent<OpenFriendSocialInviteModal>().Publish();
                    }
                });
            });

        }

        private void ShareOnSocialPressed()
        {
        }

        #endregion

        #region Handlers

        /// <summary>
        /// The payload is ignored; the view is re-chosen from the helper's current counts unless
        /// search results are showing.
        /// </summary>
        private void HandleListUpdated(FriendsWidgetHelper.UpdateFriendsListObject obj)
        {
            if (this.isSearchResultsOpen) return;
            if ((FriendsWidgetHelperWrapper.getListOfOfflineFriends().Count == 0) && (FriendsWidgetHelperWrapper.getListOfOnlineFriends().Count == 0))
            {
                if (_store.IsSocialShareFeatureToggleEnabled)
                {
                    _regionManager.RequestNavigate("FriendsTabListContent", "FriendsEmptyListSocialInvite");
                    return;
                }
                _regionManager.RequestNavigate("FriendsTabListContent", "FriendsEmptyList");
                return;
            }
            _regionManager.RequestNavigate("FriendsTabListContent", "FriendsListDefault");
        }

        /// <summary>
        /// Only a sign-out from the menu resets search and re-navigates; other logout completions
        /// leave the region as it is.
        /// </summary>
        private void handleLogout(UnifiedLogoutCompletedEventyPayload payLoad)
        {
            if (payLoad.isMenuSignOut == true)
            {
                ClearSearchText();
            }
        }

        /// <summary>
        /// Virtual wrapper around the static connectivity flag so a subclass can supply its own
        /// value.
        /// </summary>
        public virtual bool GetIsInternetAvailable()
        {
            return Networking.IsInternetAvailable;
        }

        /// <summary>
        /// Refreshes social visibility first. On success it applies the same empty/default list
        /// choice as ClearSearchText, regardless of isSearchResultsOpen and without clearing the
        /// search text. On failure it publishes 0 to FriendsListRequestCountChange and shows
        /// FriendsListFailedLoad when online or FriendsListOffline when not; for example, success
        /// false with internet available gives the count 0 and the failed-load view.
        /// </summary>
        private void handleFriendListLoaded(bool success)
        {
            RaisePropertyChanged("SocialConnectVisibility");
            bool isInternetAvailable = GetIsInternetAvailable();
            if (success == true)
            {
                if ((FriendsWidgetHelperWrapper.getListOfOfflineFriends().Count == 0) && (FriendsWidgetHelperWrapper.getListOfOnlineFriends().Count == 0))
                {
                    if (_store.IsSocialShareFeatureToggleEnabled)
                    {
                        _regionManager.RequestNavigate("FriendsTabListContent", "FriendsEmptyListSocialInvite");
                        return;
                    }
                    _regionManager.RequestNavigate("FriendsTabListContent", "FriendsEmptyList");
                    return;
                }
                _regionManager.RequestNavigate("FriendsTabListContent", "FriendsListDefault");
            } else
            {
                if (isInternetAvailable == true)
                {
                    _eventAggregator.GetEvent<FriendsListRequestCountChange>().Publish(0);
                    _regionManager.RequestNavigate("FriendsTabListContent", "FriendsListFailedLoad");
                } else
                {
                    _eventAggregator.GetEvent<FriendsListRequestCountChange>().Publish(0);
                    _regionManager.RequestNavigate("FriendsTabListContent", "FriendsListOffline");
                }
            }
        }
        /// <summary>
        /// Unsubscribes itself on the first event, so only the first UnifiedLoginAppFilesCreated
        /// notification refreshes SocialConnectVisibility.
        /// </summary>
        private void commonStoreInitializedInOGH()
        {
            _eventAggregator.GetEvent<UnifiedLoginAppFilesCreated>().Unsubscribe(commonStoreInitializedInOGH);
            RaisePropertyChanged("SocialConnectVisibility");
        }
        #endregion

        #region Interface Implementation

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Leaving the tab clears the search flag so list updates can navigate again.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
             this.isSearchResultsOpen = false;
        }

        /// <summary>
        /// Virtual wrappers over the helper's static load state, read by OnNavigatedTo.
        /// </summary>
        internal virtual bool GetIsInitialLoaded()
        {
            return FriendsWidgetHelper.IsInitialLoaded;
        }

        internal virtual bool GetFailedLastCall()
        {
            return FriendsWidgetHelper.FailedLastCall;
        }
        /// <summary>
        /// Order matters: social visibility is refreshed, connectivity is sampled, and social data
        /// loading starts only when the friends toggle is on, the user is logged in and the initial
        /// load has not happened. The offline view then takes priority over the failed-load view,
        /// which takes priority over the list choice in ClearSearchText; for example, online with
        /// FailedLastCall true shows FriendsListFailedLoad and leaves the search text as it is.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            RaisePropertyChanged("SocialConnectVisibility");
            bool isInternetAvailable = GetIsInternetAvailable();
            if ((_store.IsFriendsToggleEnabled && _store.IsLoggedIn) && !GetIsInitialLoaded())
            {
                FriendsWidgetHelperWrapper.InitializeSocialData();
            }
            if (!isInternetAvailable) {
                _regionManager.RequestNavigate("FriendsTabListContent", "FriendsListOffline");
                return;
            }

            if (GetFailedLastCall())
            {
                _regionManager.RequestNavigate("FriendsTabListContent", "FriendsListFailedLoad");
                return;
            }
            ClearSearchText();
        }

        #endregion

    }
}
