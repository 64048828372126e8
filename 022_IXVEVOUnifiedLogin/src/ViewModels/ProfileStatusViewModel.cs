/*
 * Drives the profile icon of the unified login UI: it tracks whether a user is signed in, the name
 * shown in the icon tooltip and which avatar image is displayed. The constructor subscribes
 * handlers for account updates, sign-in, sign-out, avatar changes and profile updates, all
 * delivered on the UI thread. It also turns storage change callbacks into an account update event.
 * Every path ends in ToggleView, which sets the icon state and then runs CheckIfAvatarExistsAsync
 * on a background task that marshals each image change back through the dispatcher. LoadedExecute
 * runs on each load to keep a single network handler registered.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    public class ProfileStatusViewModel : BindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Uses the static _store even though it is declared further down; static initializers run
        /// before any instance is created, so the store already exists here. Sign-in replaces this
        /// value through GetWELVAVELClientConfig.
        /// </summary>
        private WELVAVELClientConfig _clientConfig = new WELVAVELClientConfig(_store.CurrentServerStack, "us", "en", false);
        private bool _isLoggedIn;
        private AccountInfoHelper _accountInfoHelper;
        /// <summary>
        /// Source of login status and stored account info for AppServiceAccountUpdateHandler and
        /// AvatarImageChangedHandler.
        /// </summary>
        public virtual AppSettingsHelper AppSettingsHelper { get; set; } = new AppSettingsHelper();
        private bool _isUserMenuOpen;
        private bool _userToolTipVisibility;
        /// <summary>
        /// Name of the avatar currently shown. AvatarImageChangedHandler compares incoming names
        /// against it, and CheckIfAvatarExistsAsync sets it to the avatar file name or
        /// "DefaultImage".
        /// </summary>
        private string _avatarAutoIDName = "defaultImage";
        private string _userName = string.Empty;
        public bool _profileImage;
        /// <summary>
        /// Starts on the packaged default avatar, the same image CheckIfAvatarExistsAsync restores
        /// when no account or avatar name is available.
        /// </summary>
        private ImageSource _avatarImageSource = new BitmapImage(new System.Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/img-avatar-default-medium.png"));

        public DelegateCommand UserMenuCommand { get; set; }
        public DelegateCommand UserMenuLeaveCommand { get; set; }

        /// <summary>
        /// Static, so every instance shares one store for the current server stack and the friends
        /// toggle flag.
        /// </summary>
        private static readonly CommonStore _store = new CommonStore();
        public DelegateCommand LoadedCommand
        {
            // Builds a new command on every read, so each binding evaluation gets its own instance
            // that calls LoadedExecute.
            get { return new DelegateCommand(() => LoadedExecute()); }
        }


        public virtual bool IsLoggedIn
        {
            get { return _isLoggedIn; }
            set { SetProperty(ref _isLoggedIn, value); }
        }

        public virtual WELVAVELClientConfig ClientConfig
        {
            get
            {
                return _clientConfig;
            }
            set
            {
                _clientConfig = value;
            }
        }

        public virtual AccountInfoHelper AccountInfoHelper
        {
            get
            {
                return _accountInfoHelper;
            }
            set
            {
                _accountInfoHelper = value;
            }
        }
        
        /// <summary>
        /// Flipped by UserMenuExecute and cleared by UserMenuLeaveExecute; the leave command reads
        /// it to decide whether a menu display event needs publishing.
        /// </summary>
        public bool IsUserMenuOpen
        {
            get { return _isUserMenuOpen; }
            set
            {
                _isUserMenuOpen = value;
            }
        }

        public bool UserToolTipVisibility
        {
            get { return _userToolTipVisibility; }
            set { SetProperty(ref _userToolTipVisibility, value); }
        }

        public string AvatarAutoIDName
        {
            get
            {
                return _avatarAutoIDName;
            }
            set
            {
                SetProperty(ref _avatarAutoIDName, value);
            }
        }

        /// <summary>
        /// True while signed in; ToggleView keeps it in step with IsLoggedIn to switch the player
        /// menu icon.
        /// </summary>
        public bool ProfileImage
        {
            get { return _profileImage; }
            set { SetProperty(ref _profileImage, value); }
        }

        public virtual string UserName
        {
            get { return _userName; }
            // Null or empty hides the tooltip and any other value shows it, so sign-out, which
            // sets null, also removes the tooltip. Visibility is updated before the name itself
            // changes.
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    UserToolTipVisibility = false;
                }
                else
                {
                    UserToolTipVisibility = true;
                }
                SetProperty(ref _userName, value);
            }
        }

        //binding for Avatar Image Source
        public ImageSource AvatarImageSource
        {
            get
            {
                return _avatarImageSource;
            }
            set
            {
                SetProperty(ref _avatarImageSource, value);
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="eventAggregator"></param>
        /// <param name="dialogService"></param>
        public ProfileStatusViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
            _accountInfoHelper = new AccountInfoHelper();

            UserMenuCommand = new DelegateCommand(UserMenuExecute);
            UserMenuLeaveCommand = new DelegateCommand(UserMenuLeaveExecute);

            // Each pair removes the handler before adding it, so a handler is registered at most
            // once. ThreadOption.UIThread makes the handlers run on the UI thread whichever thread
            // publishes.
            _eventAggregator.GetEvent<UnifiedAppServiceAccountUpdateEvent>().Unsubscribe(AppServiceAccountUpdateHandler);
            _eventAggregator.GetEvent<UnifiedAppServiceAccountUpdateEvent>().Subscribe(AppServiceAccountUpdateHandler, ThreadOption.UIThread);

            _eventAggregator.GetEvent<Events.Internal.LoginCompletedEvent>().Unsubscribe(LoginCompletedHandler);
            _eventAggregator.GetEvent<Events.Internal.LoginCompletedEvent>().Subscribe(LoginCompletedHandler, ThreadOption.UIThread);

            _eventAggregator.GetEvent<Events.Internal.SignedOutEvent>().Unsubscribe(LogoutCompletedHandler);
            _eventAggregator.GetEvent<Events.Internal.SignedOutEvent>().Subscribe(LogoutCompletedHandler, ThreadOption.UIThread);

            _eventAggregator.GetEvent<AvatarImageChangedUnified>().Unsubscribe(AvatarImageChangedHandler);
            _eventAggregator.GetEvent<AvatarImageChangedUnified>().Subscribe(AvatarImageChangedHandler, ThreadOption.UIThread);

            _eventAggregator.GetEvent<UserProfileUpdatedEvent>().Unsubscribe(UserProfileUpdatedEventHandler);
            _eventAggregator.GetEvent<UserProfileUpdatedEvent>().Subscribe(UserProfileUpdatedEventHandler, ThreadOption.UIThread);

            // Storage change callbacks are turned into an aggregator event, so the resulting
            // AppServiceAccountUpdateHandler runs on the UI thread through its subscription.
            AccountPublisherStorage.Instance.RegisterContentChangedEvent(AccountPublisherUpdate);
        }

        private void AccountPublisherUpdate()
        {
            Log.Info("AccountPublisherUpdate: update occurred, publish update event");
            _eventAggregator.GetEvent<UnifiedAppServiceAccountUpdateEvent>().Publish();
        }

        /// <summary>
        /// Built with the same server stack, region and language arguments as the field
        /// initializer; called on each sign-in to pick up the current server stack.
        /// </summary>
        internal virtual WELVAVELClientConfig GetWELVAVELClientConfig()
        {
            return new WELVAVELClientConfig(_store.CurrentServerStack, "us", "en", false);
        }

        /// <summary>
        /// Re-reads login state from app settings. When signed out, the account stays null and the
        /// name is left as it was, so ToggleView then falls back to the default avatar.
        /// </summary>
        private void AppServiceAccountUpdateHandler()
        {
            IsLoggedIn = AppSettingsHelper.GetLoginStatus();
            
            AccountInfo accInfo = null;

            if (IsLoggedIn)
            {
                accInfo = AppSettingsHelper.GetAccountInfo();
                UserName = SetProfileIconTooltipDisplay(accInfo);
            }
            Log.Info($"AppService update. Account profile updated. loggedin: {IsLoggedIn}");
            ToggleView(accInfo);
        }

        /// <summary>
        /// Runs off the UI thread. When the incoming name differs from the avatar now shown, the
        /// stored account's AvatarName is used instead, so only a name matching the current one
        /// passes through unchanged. For example, with "a.png" shown and "b.png" received, the
        /// image loaded is whatever the stored account names.
        /// </summary>
        private void AvatarImageChangedHandler(string avatarNameFromEvent)
        {
             Task.Run(async () =>
             {
                 if (!string.Equals(avatarNameFromEvent, AvatarAutoIDName))
                 {
                    AccountInfo accountInfo = AppSettingsHelper.GetAccountInfo();
                    avatarNameFromEvent = accountInfo.AvatarName;
                 }
                await CheckIfAvatarExistsAsync(true, avatarNameFromEvent);
             });
        }

        /// <summary>
        /// if the user opens a different modal, 'LoadedCommand' is called again since this is the root viewmodel in the modal.
        /// 'LoadedCommand' is binded to the xaml so everytime a different modal is opened, we need to subscribe and unsubscribe to events again
        /// if the the prism event PublishOnUIThread is not subscribed on first load, then subsequent events are ran on background thread.
        /// All events are subscribed on UI thread  through the subscribe/unsubscribe early on
        /// </summary>
        private void LoadedExecute()
        {
            //This is called everytime unified is called open so we have to unsubscribe it before subscribing again to avoid subscribing it more than once
            Networking.NetworkStateChanged -= new EventHandler(NetworkStateChange);
            Networking.NetworkStateChanged += new EventHandler(NetworkStateChange);

            // Only the synchronous part of ToggleView is covered here; failures inside its
            // background avatar task are not caught by this block.
            try
            {
                ToggleView();

            }
            catch (Exception ex)
            {
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"Exception while loading ProfileStatusViewModel: {ex}");
            }
        }


        // runs when the user signs in
        private void LoginCompletedHandler(LoginCompletedEventParams payload)
        {
            // Marks the user signed in straight from the event rather than re-reading settings,
            // and refreshes ClientConfig so later avatar metadata requests use the current server
            // stack.
            IsLoggedIn = true;
            ClientConfig = GetWELVAVELClientConfig();

            UserName = SetProfileIconTooltipDisplay(payload.Account);

            // With the friends toggle on, a sign-in also asks the friends widget to open on its
            // Friends tab.
            if (_store.IsFriendsToggleEnabled)
            {
                FriendsSelectedTabPayload friendRedirect = new FriendsSelectedTabPayload();
                friendRedirect.CurrentTab = FriendsTabEnums.Friends;
                _eventAggregator.GetEvent<OpenFriendsWidgetTab>().Publish(friendRedirect);
            }

            // Passing the payload account lets the avatar check use it directly instead of reading
            // local storage.
            ToggleView(payload.Account);
        }

        private void LogoutCompletedHandler(LogoutCompletedEventParams payload)
        {
            // Clearing the name hides the tooltip through the UserName setter; ToggleView with no
            // account then resets the avatar to the default.
            IsLoggedIn = false;
            UserName = null;
            Log.Info($"ProfileStatusVM:LogoutCompletedHandler: loggedin: {IsLoggedIn}");

            ToggleView();
        }

        internal virtual void UserMenuExecute()
        {
            // Toggles the flag and always publishes the display event, which carries no payload.
            IsUserMenuOpen = !IsUserMenuOpen;

            _eventAggregator.GetEvent<LoginMenuDisplayEvent>().Publish();
        }

        internal virtual void UserMenuLeaveExecute()
        {
            // Publishes only when the menu was open, so leaving an already closed menu sends no
            // event.
            if (IsUserMenuOpen)
            {
                IsUserMenuOpen = false;
                _eventAggregator.GetEvent<LoginMenuDisplayEvent>().Publish();
            }
        }

        private void UserProfileUpdatedEventHandler(AccountInfo account)
        {
            Log.Info($"ProfileStatus: Account profile updated. loggedin: {IsLoggedIn}");

            // Refreshes the avatar first, on a background task, and then the tooltip name from the
            // same account.
            AvatarImageChangedHandler(account.AvatarName);

            UserName = SetProfileIconTooltipDisplay(account);
        }

        /// <summary>
        /// Prefers the gamer handle and falls back to the first name when the handle is null or
        /// empty. With no account given, the one in local storage is used; no account or any
        /// exception yields an empty string, which hides the tooltip. Example: an empty handle with
        /// a first name set returns the first name.
        /// </summary>
        private string SetProfileIconTooltipDisplay(AccountInfo account = null)
        {
            try
            {
                AccountInfo accountParam = account;
                if(accountParam == null)
                {
                    accountParam = AccountInfoHelper.GetAccountInfoFromLocalStorage();
                }
                
                return accountParam != null ? string.IsNullOrEmpty(accountParam.GamerHandle) ?
                    accountParam.FirstName : accountParam.GamerHandle : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the supplied account when there is one, otherwise the one read from local
        /// storage, which may be null.
        /// </summary>
        private AccountInfo GetAccountInfoHelper(AccountInfo inAccountInfo, bool isLoggedIn)
        {
            AccountInfo accountInfo;
            if (inAccountInfo != null)
            {
                accountInfo = inAccountInfo;
                Log.Info("checkIfAvatarExistsAsync: Check if avatar Exists. inAccountInfo avatar name - " + inAccountInfo?.AvatarName);
            }
            else
            {
                accountInfo = AccountInfoHelper.GetAccountInfoFromLocalStorage();
            }

            return accountInfo;
        }

        internal virtual async Task CheckIfAvatarExistsAsync(bool isLoggedIn, string avatarNameFromEvent, AccountInfo inAccountInfo = null)
        {
            // Offline calls leave the current avatar untouched; NetworkStateChange calls
            // ToggleView again once the connection returns.
            if (!Networking.IsInternetAvailable)
            {
                return;
            }

            AccountInfo accountInfo = GetAccountInfoHelper(inAccountInfo, isLoggedIn);
            // A name from the event wins; an empty one, as ToggleView passes, falls back to the
            // account's AvatarName.
            string avatarName = !string.IsNullOrEmpty(avatarNameFromEvent) ? avatarNameFromEvent : accountInfo?.AvatarName;
            // Needs an account, a signed-in user and an avatar name; if any is missing, the else
            // branch resets to the default avatar.
            if (accountInfo != null && isLoggedIn && !string.IsNullOrEmpty(avatarName))
            {
                string avatarImagePath = "pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/Avatar/" + avatarName;
                FileUtils fileUtils = new FileUtils();
                // The packaged resource is checked before the image is built, so a name without a
                // bundled image takes the error branch.
                if (fileUtils.ResourceExists("images/avatar/" + avatarName, "IXVEVO.UnifiedLogin"))
                {
                    // This method runs from Task.Run, so image creation, bound property changes
                    // and event publishing are marshalled onto the UI thread.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        AvatarImageSource = new BitmapImage(new Uri(avatarImagePath));
                        AvatarAutoIDName = avatarName;
                        _eventAggregator.GetEvent<BroadcastSavedAvatarImageName>().Publish(avatarName);
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // Here the default avatar URI comes from an application resource; the user
                        // also sees an error modal, and listeners are told the default image is in
                        // use.
                        AvatarImageSource = new BitmapImage(new Uri(Application.Current.FindResource("Unified_AvatarDefaultImageMediumUri").ToString()));
                        AvatarAutoIDName = "DefaultImage";

                        DialogParameters parameters = new DialogParameters();
                        parameters.Add("ErrorMessage", Resources.Avatar_User_Load_Fail );
                        parameters.Add("ViewEnum", CommonModalViewEnum.ErrorModal);

                        _dialogService.ShowDialog("BaseModal", parameters, null);

                        _eventAggregator.GetEvent<BroadcastSavedAvatarImageName>().Publish("AvatarDefaultImage");

                    }));

                }
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    AvatarAutoIDName = "DefaultImage";
                    AvatarImageSource = new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/img-avatar-default-medium.png"));
                }));
            }

            // Reached on every signed-in call whichever branch ran above, but requests avatar
            // metadata only while the shared list is still null.
            if(isLoggedIn && AvatarImageMetadataListUnifiedLogin.Instance.AvatarImageMetadatas == null)
            {
               await ClientConfig.GetAvatarImageMetadata();
            }
        }

        /// <summary>
        /// Checks if the user is logged in, toggles the player menu icon and refreshes the avatar
        /// </summary>
        internal virtual void ToggleView(AccountInfo accountInfo = null)
        {
            if (IsLoggedIn)
            {
                ProfileImage = true;

                Log.Info("ToggleView: Player menu icon logged in");
            }
            else
            {
                ProfileImage = false;
                Log.Info("ToggleView: Player menu icon not logged in");
            }

            // The avatar refresh runs in the background with an empty avatar name, so the
            // account's own AvatarName decides the image; exceptions from this task are not
            // observed by the caller.
            Task.Run(async () =>
            {
                await CheckIfAvatarExistsAsync(IsLoggedIn, "", accountInfo);
            });
        }

        private void NetworkStateChange(object sender, EventArgs eventArgs)
        {
            // Only a return of connectivity triggers a refresh; losing it just logs.
            if (Networking.IsInternetAvailable)
            {
                Log.Info("NetworkStateChange: internet available");
                ToggleView();
            }
            else
            {
                Log.Info("NetworkStateChange: no internet available");
            }
        }
    }
}
