/*
 * Backs the sign-in and user menu of the unified login control. It decides whether the user counts
 * as logged in, drives the visibility properties the view binds to, and turns menu commands into
 * dialogs, analytics calls and aggregator events. Login state arrives by several routes: the
 * startup check in InitLoginMenu, shared-storage publisher callbacks, and the LoginCompletedEvent
 * and SignedOutEvent handlers. Each route updates _isLoggedIn and the shared CommonStore before
 * calling ToggleView. Sign-out goes through Logout, which subscribes LogoutCompletedHandler for
 * the coming SignedOutEvent and asks the HTTP listener to sign out. Static flags let startup
 * initialization and the offensive-gamer-handle check run per process rather than per instance.
 */
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.Onboarding;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Extensions;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Services;
using IXVEVO.UnifiedLogin.Services.Registry;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.UnifiedLogin.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Windows.Foundation;
using Windows.System;
using static IXVEVO.UnifiedLogin.Utilities.AnalyticsLibraryEnums;
using static IXVEVO.UnifiedLogin.Utilities.ConstantsUnifiedLogin;
using static IXVEVO.UnifiedLogin.Utilities.FriendsWidgetHelper;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    /// <summary>
    /// Prism BindableBase makes each SetProperty-backed setter raise PropertyChanged only when the
    /// value differs. Plain auto-properties such as the text strings raise nothing, and in this
    /// class they are assigned only in the constructor.
    /// </summary>
    public class LoginMenuViewModel : Prism.Mvvm.BindableBase
    {
        #region Region attributes and properties
        /// <summary>
        /// Opens every modal in this class; the optional fourth ShowDialog argument is fed from
        /// IsForceToForeground in most calls.
        /// </summary>
        private readonly Prism.Services.Dialogs.IDialogService _dialogService;
        /// <summary>
        /// Shared aggregator. Nearly every subscription on it is preceded by an Unsubscribe of the
        /// same handler, so setting up again does not deliver one event twice to a handler.
        /// </summary>
        private Prism.Events.IEventAggregator _eventAggregator;
        /// <summary>
        /// Set by Logout and by the other-app logout path, then copied into
        /// UnifiedLogoutCompletedEvent by LogoutCompletedHandler, so listeners can tell menu-style
        /// sign-outs apart.
        /// </summary>
        internal bool _isMenuSignOut = false;
        /// <summary>
        /// In-memory login state that ToggleView reads to pick the menu variant. It can differ from
        /// the persisted status, so TriggerLogoutHandler and LoginStatusPublisherUpdateAsync reread
        /// AppSettingsHelper.GetLoginStatus before acting.
        /// </summary>
        internal bool _isLoggedIn = false;
        /// <summary>
        /// Last state seen by CheckChangeInLoggedInState. Starting at false means the first
        /// logged-in startup check counts as a change and triggers the auto-login publish.
        /// </summary>
        internal bool _previousLoggedInState = false;
        /// <summary>
        /// Set at the end of InitStoreValues. StartLoginDialogHandlerWithModuleName waits one
        /// second when it is still false.
        /// </summary>
        internal bool _initStoreValues = false;
        /// <summary>
        /// Client for the account and social service. SendRevokeToken and
        /// ReportOnlineStateEventHandler replace it on each call, while
        /// GetAvatarImageMetadataWrapper and UserStatePublisherUpdate only create it when it is
        /// null. It therefore keeps the server stack that was current when it was built.
        /// </summary>
        private BaseOAuthClient _clientConfig = null;
        private readonly bool _initNotificationSettingsStoreValue;
        internal bool appSvcFilesUploaded = false;
        internal bool pendingLoginDialogRequest = false;
        /// <summary>
        /// Commands bound by the view; each is created once in the constructor and mapped to one
        /// private Execute method.
        /// </summary>
        public Prism.Commands.DelegateCommand MyAccountCommand { get; set; }
        public Prism.Commands.DelegateCommand PrivacySettingsCommand { get; set; }
        public Prism.Commands.DelegateCommand SignOutCommand { get; set; }
        public Prism.Commands.DelegateCommand DismissMenuCommand { get; set; }
        public Prism.Commands.DelegateCommand EnteredMenuCommand { get; set; }
        public Prism.Commands.DelegateCommand SignCommand { get; set; }
        public Prism.Commands.DelegateCommand UserMenuCommand { get; set; }
        /// <summary>
        /// Builds a new command on every read. That does no harm, because LoadedExecute guards
        /// itself with the static _initLoginMenuDone flag.
        /// </summary>
        public Prism.Commands.DelegateCommand LoadedCommand
        {
            get
            {
                return new Prism.Commands.DelegateCommand(() =>
                    LoadedExecute());
            }
        }

        public Prism.Commands.DelegateCommand UnloadedCommand { get; set; }

        public string MyAccountText { get; set; }
        public string LoginText { get; set; }
        public string LogoutText { get; set; }
        public string PrivacySettingsText { get; set; }

        /// <summary>
        /// This and the visibility properties below form the menu states written by ToggleView: the
        /// sign-in entry, the classic logged-in and logged-out menus, and the new-user variants
        /// used when the friends toggle is on.
        /// </summary>
        public System.Windows.Visibility SignInVisibility
        {
            get
            {
                return _signInVisibility;
            }
            set
            {
                SetProperty(ref _signInVisibility, value);
            }
        }

        public System.Windows.Visibility UserLoggedInMenuVisibility
        {
            get
            {
                return _userLoggedInMenuVisibility;
            }
            set
            {
                SetProperty(ref _userLoggedInMenuVisibility, value);
            }
        }

        public System.Windows.Visibility UserLogoutMenuVisibility
        {
            get
            {
                return _userLogoutMenuVisibility;
            }
            set
            {
                SetProperty(ref _userLogoutMenuVisibility, value);
            }
        }

        public System.Windows.Visibility NewUserLoggedInMenuVisibility
        {
            get
            {
                return _newUserLoggedInMenuVisibility;
            }
            set
            {
                SetProperty(ref _newUserLoggedInMenuVisibility, value);
            }
        }

        public System.Windows.Visibility NewUserLogoutMenuVisibility
        {
            get
            {
                return _newUserLogoutMenuVisibility;
            }
            set
            {
                SetProperty(ref _newUserLogoutMenuVisibility, value);
            }
        }

        public System.Windows.Visibility PrivacySettingsVisibility
        {
            get
            {
                return _privacySettingsVisibility;
            }
            set
            {
                SetProperty(ref _privacySettingsVisibility, value);
            }
        }
        /// <summary>
        /// 0 for the OASIS descriptor and 1 for any other; set only when WelcomeMessageHandler
        /// shows a message.
        /// </summary>
        public short MarginProperty
        {
            get
            {
                return _marginProperty;
            }
            set
            {
                SetProperty(ref _marginProperty, value);
            }
        }

        /// <summary>
        /// Built by WelcomeMessageHandler from a resource template, with the {gamertag} token
        /// replaced by the chosen display name.
        /// </summary>
        public string WelcomeMessage
        {
            get
            {
                return _welcomeMessage;
            }
            set
            {
                SetProperty(ref _welcomeMessage, value);
            }
        }

        public System.Windows.Visibility ShowWelcomMessage
        {
            get
            {
                return _showWelcomeMessage;
            }
            set
            {
                SetProperty(ref _showWelcomeMessage, value);
            }
        }

        /// <summary>
        /// Whether the drop-down user menu is open; written by LoginMenuDisplayHandler,
        /// UserMenuExecute, EnteredMenuExecute and DismissMenuExecute.
        /// </summary>
        public System.Windows.Visibility UserMenuVisibility
        {
            get
            {
                return _UserMenuVisibility;
            }
            set
            {
                SetProperty(ref _UserMenuVisibility, value);
            }
        }

        public System.Windows.IInputElement CommandTarget { get; set; }
        public System.Windows.Input.ICommand Command { get; set; }
        /// <summary>
        /// Shared store of flags and settings that most methods read and write; it can be swapped
        /// through StoreWrapper.
        /// </summary>
        private CommonStore _store = new CommonStore();
        /// <summary>
        /// Each wrapper reads and writes its backing field. Assigning a wrapper therefore changes
        /// the helper for every method, whether that method uses the wrapper or the field.
        /// </summary>
        internal Utilities.AppSettingsHelper AppSettingsHelperWrapper
        {
            get { return _appSettingsHelper; }
            set { _appSettingsHelper = value; }
        }

        internal Utilities.AccountInfoHelper AccountInfoHelperWrapper
        {
            get { return _accountInfoHelper; }
            set { _accountInfoHelper = value; }
        }

        internal Utilities.CommonStore StoreWrapper
        {
            get { return _store; }
            set { _store = value; }
        }
        internal Utilities.HttpRequestHelper HttpRequestHelperWrapper
        {
            get { return _httpRequestHelper; }
            set { _httpRequestHelper = value; }
        }
        internal UserStateStorage UserStateStorageWrapper
        {
            get { return _userStateStorage; }
            set { _userStateStorage = value; }
        }
        internal AnalyticsBridge AnalyticsBridgeWrapper
        {
            get { return _analyticsBridge; }
            set { _analyticsBridge = value; }
        }

        /// <summary>
        /// Passed as the last argument of most ShowDialog calls here; it defaults to true.
        /// </summary>
        internal bool IsForceToForeground
        {
            get
            {
                return _isForceToForeground;
            }
            set
            {
                _isForceToForeground = value;
            }
        }

        /// <summary>
        /// Used to reload social data after login and when connectivity returns, in both cases only
        /// while the friends toggle is enabled.
        /// </summary>
        private FriendsWidgetHelper _friendsWidgetHelper = new FriendsWidgetHelper(false);
        internal FriendsWidgetHelper FriendsWidgetHelperWrapper
        {
            get { return _friendsWidgetHelper; }
            set { _friendsWidgetHelper = value; }
        }
        /// <summary>
        /// Started only from InitLoginMenu and only for the OASIS descriptor.
        /// </summary>
        private readonly OmenInstallStateMonitor _omenInstallStateMonitor = new OmenInstallStateMonitor();
        /// <summary>
        /// Static, so all instances share it. EnteredMenuExecute sets it, DismissMenuExecute clears
        /// it, and LoginMenuDisplayHandler keeps the menu open while it is true.
        /// </summary>
        public static bool IsMouseOverMenu = false;
        internal bool firstTimeLogin = true;
        /// <summary>
        /// Static guard. The first LoadedExecute in the process sets it, so later Loaded events
        /// from any instance skip InitLoginMenu.
        /// </summary>
        internal static bool _initLoginMenuDone = false;

        private Utilities.AppSettingsHelper _appSettingsHelper = new Utilities.AppSettingsHelper();
        private Utilities.AccountInfoHelper _accountInfoHelper;
        private Utilities.AnalyticsBridge _analyticsBridge = new Utilities.AnalyticsBridge();
        private Utilities.HttpRequestHelper _httpRequestHelper = new Utilities.HttpRequestHelper();
        private UserStateStorage _userStateStorage = new UserStateStorage();
        private bool _isForceToForeground = true;
        /// <summary>
        /// Starts as Visible, the enum's zero value, until ToggleView first runs; the other menu
        /// visibilities start collapsed.
        /// </summary>
        private System.Windows.Visibility _signInVisibility;
        private System.Windows.Visibility _userLoggedInMenuVisibility = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility _userLogoutMenuVisibility = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility _newUserLoggedInMenuVisibility = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility _newUserLogoutMenuVisibility = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility _privacySettingsVisibility = System.Windows.Visibility.Collapsed;
        private short _marginProperty;

        private string _welcomeMessage = string.Empty;
        private System.Windows.Visibility _showWelcomeMessage = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility _UserMenuVisibility = Visibility.Collapsed;
        /// <summary>
        /// Static. It stays true until an InitLoginMenu run finds a logged-in user, so the OCC
        /// offensive-gamer-handle check is skipped on that run and can only run on later ones.
        /// </summary>
        private static bool skipBecauseFirstRun = true;



        #endregion


        #region Constructor
        /// <summary>
        /// InitStoreValues runs before SetupEventHandlers, so the store already holds server stack,
        /// user agent and feature flags when the first aggregator event reaches a handler.
        /// </summary>
        public LoginMenuViewModel(Prism.Events.IEventAggregator eventAggregator, Prism.Services.Dialogs.IDialogService dialogService)
        {
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
            MyAccountText = Properties.Resources.MyAccount;
            LoginText = Properties.Resources.Login;
            LogoutText = Properties.Resources.Text_Sign_Out;
            PrivacySettingsText = Properties.Resources.PrivacySettings;

            _accountInfoHelper = new AccountInfoHelper();
            PrivacySettingsCommand = new Prism.Commands.DelegateCommand(PrivacySettingsExecute);
            MyAccountCommand = new Prism.Commands.DelegateCommand(MenuMyAccountExecute);
            SignOutCommand = new Prism.Commands.DelegateCommand(MenuSignOutExecute);
            DismissMenuCommand = new Prism.Commands.DelegateCommand(DismissMenuExecute);
            EnteredMenuCommand = new Prism.Commands.DelegateCommand(EnteredMenuExecute);
            UserMenuCommand = new Prism.Commands.DelegateCommand(UserMenuExecute);
            SignCommand = new Prism.Commands.DelegateCommand(MenuSignInExecute);
            UnloadedCommand = new Prism.Commands.DelegateCommand(UnloadedExecute);

            // The logger is later reached through VSAppCenterLogger.Instance with a
            // null-conditional call, to send exception events from InitLoginMenu and SignOut.
            VSAppCenterLogger.Initialize();
            Utilities.Log.Info("LoginMenuViewModel: listen for login status and settings updates");
            // LoginStatusPublisherUpdate fires when the shared login status changes,
            // SettingsPublisherUpdate when common settings change, and OnSessionTokenChange when
            // session tokens are rewritten.
            LoginStatusPublisherStorage.Instance.RegisterContentChangedEvent(LoginStatusPublisherUpdate);
            CommonSettingsPublisherStorage.Instance.RegisterContentChangedEvent(SettingsPublisherUpdate);
            SessionPublisherStorage.Instance.RegisterContentChangedEvent(OnSessionTokenChange);
            InitStoreValues();
            SetupEventHandlers();
        }
        #endregion

        /// <summary>
        /// Handles UnifiedSendRevokeTokenEvent on the UI thread. It builds a fresh client for the
        /// current server stack and asks it to revoke the logout token, then empties the cached
        /// revoke token whether revocation succeeded or failed.
        /// </summary>
        private void SendRevokeToken()
        {
            _clientConfig = GetWELVAVELClientConfig();

            if (_clientConfig.SendLogoutRevokeToken())
            {
                Utilities.Log.Info("SendRevokeToken: successfully revoked token.");
            }
            else
            {
                Utilities.Log.Error("SendRevokeToken: failed to revoke token.");
            }
            Utilities.Log.Info("SendRevokeToken: Empty CacheTokenForRevoke.");
            _store.CacheTokenForRevoke = string.Empty;
        }

        /// <summary>
        /// Reloads every store value from common settings on each settings publisher update, so
        /// flags and country code follow changes written to shared storage.
        /// </summary>
        private void SettingsPublisherUpdate()
        {
            Utilities.Log.Info("LoginMenuViewModel: publisher cache settings updated, update store");
            InitStoreValues();
        }

        /// <summary>
        /// Returns true once per change of _isLoggedIn and records the new value. For example,
        /// previous false and current true gives true, and a second call with no change in between
        /// gives false.
        /// </summary>
        internal virtual bool CheckChangeInLoggedInState()
        {
            bool isChangeInStatus = false;

            // check if the state of isLoggedIn has been changed
            if (_previousLoggedInState != _isLoggedIn)
            {
                _previousLoggedInState = _isLoggedIn;
                isChangeInStatus = true;
                Utilities.Log.Info($"CheckChangeInLoggedInState: previousState:{_previousLoggedInState}, currentState:{_isLoggedIn}");
            }
            return isChangeInStatus;
        }

        /// <summary>
        /// Starts InitLoginMenu on a thread-pool task without awaiting it, so the view's Loaded
        /// handling returns at once. The catch sees only failures while starting the task;
        /// InitLoginMenu logs its own exceptions.
        /// </summary>
        internal void LoadedExecute()
        {
            Utilities.Log.Info("*** LoginMenu: LoadedExecute: start. ***");
            try
            {
                if (_initLoginMenuDone)
                {
                    Utilities.Log.Info("*** LoginMenu: LoadedExecute: LoginMenu already initialized. ***");
                    return;
                }
                Utilities.Log.Info("LoginMenu: LoadedExecute: LoginMenu initializing...");
                // Set before the task starts, so a second Loaded event that arrives while
                // initialization is still running is ignored too.
                _initLoginMenuDone = true;
                Task.Run(async () =>
                {
                    await InitLoginMenu();
                }).ConfigureAwait(false);

            }
            catch (System.Exception ex)
            {
                Utilities.Log.Info("*** LoginMenu: LoadedExecute: exception: " + ex.Message + " ***");
            }
        }

        /// <summary>
        /// Handles UnifiedLoginAppFilesCreated and is also called directly by InitLoginMenu. It
        /// removes itself first; while the social platform flag is off it subscribes again so it
        /// retries on the next event. Once the flag is on, it shows the modal only if a signed-in
        /// social media name exists.
        /// </summary>
        internal virtual void ShowConnectSocialMediaModal()
        {
            _eventAggregator.GetEvent<UnifiedLoginAppFilesCreated>().Unsubscribe(ShowConnectSocialMediaModal);
            if (_store.IsSocialPlatformEnabled)
            {
                var socialMedia = _store.GetSignedInSocialMedia();
                if (socialMedia != null)
                {
                    // ShowDialog needs the UI thread, and this method is reached from
                    // InitLoginMenu's background task.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The only parameter is the formatted message, used as the key with a null
                        // value.
                        _dialogService.ShowDialog("ConnectSocialMediaModal", new Prism.Services.Dialogs.DialogParameters
                        {
                            { string.Format(Properties.Resources.ConnectSocialMediaText, socialMedia), null }
                        }, null, IsForceToForeground);
                    });
                }
            }
            else
            {
                _eventAggregator.GetEvent<UnifiedLoginAppFilesCreated>().Subscribe(ShowConnectSocialMediaModal);
            }
        }

        internal virtual string GetDeviceType()
        {
            return Utilities.AppSettingsHelper.GetDeviceType();
        }

        /// <summary>
        /// Asks which identity provider issued the access token and lower-cases the answer, so
        /// callers can compare it with "wechat".
        /// </summary>
        internal virtual string GetIdentifyIDP(SessionTokens sessionTokens)
        {
            return Utilities.HttpRequestHelper.IdentifyIDP(sessionTokens.AccessToken).ToLower();
        }

        /// <summary>
        /// Startup login check, run on a background task by LoadedExecute. It trusts the persisted
        /// login flag only when both tokens and the device ID are present, then confirms the
        /// account with a network call; either failure clears the persisted status. For a confirmed
        /// login it sets the China-user flag, honours a pending auto-logout, and announces
        /// auto-login only if the state changed. The view is refreshed at the end, and the OASIS
        /// install monitor starts even if the check threw.
        /// </summary>
        internal async Task InitLoginMenu()
        {
            Utilities.Log.Info("LoginMenu: InitLoginMenu: start");

            Utilities.Log.Info("InitLoginMenu: using publisher cache");

            try
            {
                InitStoreValues();
                _isLoggedIn = AppSettingsHelperWrapper.GetLoginStatus();
                Utilities.Log.Info($"LoginMenu:InitLoginMenu stack: {new StackFrame(1, true).GetMethod().Name}, Isloggedin:{_isLoggedIn}");
                Utilities.Log.Info($"LoginMenu:InitLoginMenu stack: {new StackFrame(1, true).GetMethod().Name}, IsNotificationSettingsEnabled:{_store.IsNotificationSettingsEnabled}");
                // independently get session tokens & device id from local storage to verify consistency in login check
                var sessionTokens = AppSettingsHelperWrapper.GetSessionTokens();
                string deviceId = AppSettingsHelperWrapper.GetDeviceID();

                // A true flag is downgraded to logged out when the access token, refresh token or
                // device ID is null, empty or whitespace.
                if (_isLoggedIn)
                {
                    if (string.IsNullOrWhiteSpace(sessionTokens.AccessToken) || string.IsNullOrWhiteSpace(sessionTokens.RefreshToken) || string.IsNullOrWhiteSpace(deviceId))
                    {
                        _isLoggedIn = false;
                    }
                }

                if (!_isLoggedIn)
                {
                    // Persists the logged-out state, passing two empty strings.
                    AppSettingsHelperWrapper.SetLoginStatus(string.Empty, string.Empty);
                }
                else
                {
                    // Caches the access token in the store; SendRevokeToken empties this cache
                    // after its revoke attempt.
                    _store.CacheTokenForRevoke = sessionTokens.AccessToken;

                    // A null result, or one with both user name and user ID empty, counts as no
                    // account.
                    var accountInfo = await AccountInfoHelperWrapper.GetAccountInfoFromNetwork(true);

                    if (string.IsNullOrEmpty(accountInfo?.UserName) && string.IsNullOrEmpty(accountInfo?.UserId))
                    {
                        _isLoggedIn = false;

                        Utilities.Log.Info("LoginMenu:InitLoginMenu: change to logged out status, accountInfo doesn't exist in app svc");
                        AppSettingsHelperWrapper.SetLoginStatus(string.Empty, string.Empty);
                    }
                    else
                    {
                        // China-user detection in order of preference: country of residence equal
                        // to "cn", else the stored identity provider equal to "wechat", else the
                        // provider read from the access token. LoginCompletedHandler repeats the
                        // same order.
                        if (string.IsNullOrEmpty(accountInfo.CountryResidence))
                        {
                            if (string.IsNullOrEmpty(accountInfo.IdentityProvider))
                            {
                                // localstorage doesn't have IDP set
                                _store.IsChinaUser = GetIdentifyIDP(sessionTokens) == "wechat";
                            }
                            else
                            {
                                _store.IsChinaUser = accountInfo.IdentityProvider.ToLower() == "wechat";
                            }
                        }
                        else
                        {
                            _store.IsChinaUser = accountInfo.CountryResidence.ToLower() == "cn";
                        }

                        // A pending auto-logout in the store wins over a valid account: the user
                        // is shown as logged out and the persisted status is cleared.
                        if (_store.IsAutoLoggedOut)
                        {
                            Utilities.Log.Info("LoginMenu: InitLoginMenu: auto-logout triggered.");
                            _isLoggedIn = false;
                            AppSettingsHelperWrapper.SetLoginStatus(string.Empty, string.Empty);
                        }
                        else
                        {
                            // A fresh false-to-true change announces the startup login. If the
                            // state was already logged in, only the online-state report is
                            // requested.
                            if (CheckChangeInLoggedInState())
                            {
                                Utilities.Log.Info("LoginMenuViewModel: InitLoginMenu: auto-login, identity provider: " + accountInfo.IdentityProvider);
                                // Maps the provider string to the analytics code kept in the
                                // store. Matching is case-sensitive and null or unknown values
                                // give 0, so "Google" would give 0, not 3.
                                switch (accountInfo.IdentityProvider)
                                {
                                    case "onehp":
                                    case "welvavel":
                                        _store.SignInAttemptEventValue = 1;     //1 IXVEVO ID
                                        break;
                                    case "facebook":
                                        _store.SignInAttemptEventValue = 2;     //2 Facebook
                                        break;
                                    case "google":
                                        _store.SignInAttemptEventValue = 3;     //3 Google
                                        break;
                                    case "azure":
                                        _store.SignInAttemptEventValue = 4;     //4 Microsoft
                                        break;
                                    case "wechat":
                                        _store.SignInAttemptEventValue = 5;     //5 Wechat
                                        break;
                                    default:
                                        _store.SignInAttemptEventValue = 0;
                                        break;
                                }


                                // This class's own LoginCompletedHandler also receives this event
                                // on the UI thread; it sets the logged-in flags and refreshes the
                                // view.
                                _eventAggregator.GetEvent<LoginCompletedEvent>().Publish(new LoginCompletedEventParams
                                {
                                    Account = accountInfo,
                                    Reason = Utilities.ConstantsUnifiedLogin.LoginReason.STARTUP_AUTO_LOGIN
                                });
                                Utilities.Log.Info("LoginMenu:InitLoginMenu: publishing LoginCompletedEvent");
                                WelcomeMessageHandler(accountInfo);
                                ShowConnectSocialMediaModal();
                            }
                            else
                            {
                                _eventAggregator.GetEvent<reportOnlineStateEvent>().Publish();
                            }
                        }
                    }

                    // OCC-only and skipped on the first logged-in run of the process. It reads the
                    // offensive-gamer-handle flag and resets it to false immediately, so one set
                    // flag shows the modal at most once. The modal appears only when the account
                    // has no gamer handle.
                    if (_store.IsOCC && !skipBecauseFirstRun)
                    {
                        var offensiveGamerhandleDeletedFlag = Utilities.AppSettingsHelper.GetIsOffensiveGamerHandle();
                        Utilities.Log.Info($"LoginMenu:InitLoginMenu: ReadOffensiveGamerHandle: {offensiveGamerhandleDeletedFlag}");
                        Utilities.AppSettingsHelper.SetIsOffensiveGamerHandle(false);
                        if (string.IsNullOrEmpty(accountInfo.GamerHandle) && offensiveGamerhandleDeletedFlag)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                Utilities.Log.Info($"LoginMenu:InitLoginMenu: Lanched OffensiveGamerhandleDeletedModal");
                                _dialogService.ShowDialog("OffensiveGamerhandleDeletedModal", new Prism.Services.Dialogs.DialogParameters(""), null, IsForceToForeground);
                            });
                        }
                    }

                    // Cleared only on the logged-in path, so logged-out startups keep the skip in
                    // place for a later run.
                    skipBecauseFirstRun = false;

                }
                // Reached for both outcomes so the view matches the final _isLoggedIn; an
                // exception above skips it.
                ToggleView();
            }
            catch (Exception e)
            {
                // Exceptions are logged and sent as an event, not rethrown.
                Utilities.Log.Info($"LoginMenu:InitLoginMenu: Exception: {e}");
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{e.StackTrace} : Exception : InitLoginMenu : {e}");
            }

            // Outside the try block, so the OASIS install monitor is started even when the login
            // check failed.
            if (_store.Descriptor == AppDescriptor.OASIS)
            {
                _omenInstallStateMonitor.Start();
            }
            Utilities.Log.Info("LoginMenu: InitLoginMenu: done");
        }



        internal virtual string GetBlockedNotificationCategories()
        {
            return Utilities.AppSettingsHelper.GetBlockedNotificationCategories();
        }

        internal virtual void InitStoreValues()
        {

            // determine production stack by querying prod flag
            if (_store.IsProd)
            {
                _store.CurrentServerStack = Utilities.ServerStack.Production;
            }
            else
            {
                _store.CurrentServerStack = Utilities.ServerStack.Staging;
            }

            string uapp_ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            switch (_store.Descriptor)
            {
                // Only the OMEN descriptor turns on token auto-renewal. Each call with this
                // descriptor calls Start on the renewal service again, including calls from
                // settings updates.
                case AppDescriptor.OMEN:
                    {
                        _store.IsAutoRenewEnabled = true;
                        _store.UserAgent = "OGH-UL-" + uapp_ver;
                        RefreshTokenRenewalService.Instance.Start();
                        break;
                    }
                case AppDescriptor.LIGHTSTUDIO:
                    _store.UserAgent = "LightStudio-UL-" + uapp_ver;
                    break;
                // Any other descriptor, OASIS included, gets the OGH prefix.
                default:
                    _store.UserAgent = "OGH-UL-" + uapp_ver;
                    break;
            }
            Utilities.Log.Info("LoginMenuViewModel: user-agent:" + _store.UserAgent);

            // init locale & friends from common settings
            CommonSettings commonSettings = _appSettingsHelper.GetCommonSettings();
            _store.CountryCode = commonSettings.CountryCode;
            _store.IsWeChatEnabled = commonSettings.WeChatStatus;
            _store.IsFriendsToggleEnabled = commonSettings.FriendsToggle;
            _store.IsRewardsEnabled = commonSettings.RewardsStatus;
            _store.IsNotificationSettingsEnabled = commonSettings.NotificationSettings;
            // Blocked categories come from a separate static AppSettingsHelper call, not from the
            // common settings object.
            _store.BlockedNotificationCategory = GetBlockedNotificationCategories();
            _store.IsWELVAVELWeChatWebEnabled = commonSettings.WELVAVELWeChatWebStatus;
            _store.IsWELVAVELWeChatWebView2Enabled = commonSettings.WELVAVELWeChatWebView2Status;
            _store.OneCloudMigrationEnabled = commonSettings.OneCloudMigrationEnableToggle;
            // Derived from the country code copied just above and compared lower-cased, so "CN"
            // and "cn" both count.
            _store.IsInChina = _store.CountryCode.ToLower() == "cn";

            _initStoreValues = true;

            Utilities.Log.Info($"LoginMenu:InitStoreValues: loaded store settings: stack : {_store.CurrentServerStack}, country code: {_store.CountryCode}, wechat enabled: {_store.IsWeChatEnabled}, friends enabled: {_store.IsFriendsToggleEnabled}, rewards enabled: {_store.IsRewardsEnabled}, notification enabled: {_store.IsNotificationSettingsEnabled}, onecloud enabled: {_store.OneCloudMigrationEnabled}");
        }

        /// <summary>
        /// Each subscription first removes the same handler, so running this again leaves one
        /// registration per handler. Most handlers open dialogs and are marshalled to the UI
        /// thread. The notification settings, social invite, friends widget and friend invite
        /// handlers are subscribed with no thread option. The friends widget handler is attached
        /// only when the store is not OCC.
        /// </summary>
        private void SetupEventHandlers()
        {
            // Attach menu trigger event
            _eventAggregator.GetEvent<LoginMenuDisplayEvent>().Unsubscribe(LoginMenuDisplayHandler);
            _eventAggregator.GetEvent<LoginMenuDisplayEvent>().Subscribe(LoginMenuDisplayHandler, Prism.Events.ThreadOption.UIThread);

            // Attach show login dialog request event
            _eventAggregator.GetEvent<UnifiedLoginStartLoginDialogEvent>().Unsubscribe(StartLoginDialogHandler);
            _eventAggregator.GetEvent<UnifiedLoginStartLoginDialogEvent>().Subscribe(StartLoginDialogHandler, Prism.Events.ThreadOption.UIThread);

            // Attach show login dialog request event with module name to differentiate in analytic view
            _eventAggregator.GetEvent<UnifiedLoginStartLoginDialogEventWithModuleName>().Unsubscribe(StartLoginDialogHandlerWithModuleName);
            _eventAggregator.GetEvent<UnifiedLoginStartLoginDialogEventWithModuleName>().Subscribe(StartLoginDialogHandlerWithModuleName, Prism.Events.ThreadOption.UIThread);

            // Attach login complete event
            _eventAggregator.GetEvent<LoginCompletedEvent>().Unsubscribe(LoginCompletedHandler);
            _eventAggregator.GetEvent<LoginCompletedEvent>().Subscribe(LoginCompletedHandler, Prism.Events.ThreadOption.UIThread);

            // Attach logout requested event of which content is determined in ui
            _eventAggregator.GetEvent<ModalSignOutEvent>().Unsubscribe(ModalSignOutHandler);
            _eventAggregator.GetEvent<ModalSignOutEvent>().Subscribe(ModalSignOutHandler, Prism.Events.ThreadOption.UIThread);

            _eventAggregator.GetEvent<DeleteAccountRequested>().Unsubscribe(DeleteAccountHandler);
            _eventAggregator.GetEvent<DeleteAccountRequested>().Subscribe(DeleteAccountHandler, Prism.Events.ThreadOption.UIThread);

            _eventAggregator.GetEvent<OpenDeleteAccountTransition>().Unsubscribe(OpenDeleteAccountTransitionHandler);
            _eventAggregator.GetEvent<OpenDeleteAccountTransition>().Subscribe(OpenDeleteAccountTransitionHandler, Prism.Events.ThreadOption.UIThread);

            _eventAggregator.GetEvent<OpenDeleteAccountSuccess>().Unsubscribe(OpenDeleteAccountSuccessHandler);
            _eventAggregator.GetEvent<OpenDeleteAccountSuccess>().Subscribe(OpenDeleteAccountSuccessHandler, Prism.Events.ThreadOption.UIThread);

            _eventAggregator.GetEvent<OpenOnboardingDialogUnified>().Unsubscribe(OpenOnBoardingDialogHandler);
            _eventAggregator.GetEvent<OpenOnboardingDialogUnified>().Subscribe(OpenOnBoardingDialogHandler, Prism.Events.ThreadOption.UIThread);

            _eventAggregator.GetEvent<OpenOGHOnboardingDialogUnified>().Unsubscribe(OpenOGHOnBoardingDialogHandler);
            _eventAggregator.GetEvent<OpenOGHOnboardingDialogUnified>().Subscribe(OpenOGHOnBoardingDialogHandler, Prism.Events.ThreadOption.UIThread);

            _eventAggregator.GetEvent<OpenOnboardingDialogWithDOBUnified>().Unsubscribe(OpenOnBoardingDialogWithDOBHandler);
            _eventAggregator.GetEvent<OpenOnboardingDialogWithDOBUnified>().Subscribe(OpenOnBoardingDialogWithDOBHandler, Prism.Events.ThreadOption.UIThread);

            _eventAggregator.GetEvent<OpenOnboardingDialogWithOnlyDOBUnified>().Unsubscribe(OpenOnBoardingDialogWithOnlyDOBHandler);
            _eventAggregator.GetEvent<OpenOnboardingDialogWithOnlyDOBUnified>().Subscribe(OpenOnBoardingDialogWithOnlyDOBHandler, Prism.Events.ThreadOption.UIThread);

            _eventAggregator.GetEvent<OpenOnboardingDialogArtGalleryUnified>().Unsubscribe(OpenOnBoardingDialogArtGalleryHandler);
            _eventAggregator.GetEvent<OpenOnboardingDialogArtGalleryUnified>().Subscribe(OpenOnBoardingDialogArtGalleryHandler, Prism.Events.ThreadOption.UIThread);

            // Attach rewards sign in request event
            _eventAggregator.GetEvent<OpenSignInModal>().Unsubscribe(MenuSignInExecute);
            _eventAggregator.GetEvent<OpenSignInModal>().Subscribe(MenuSignInExecute, Prism.Events.ThreadOption.UIThread);

            //attach nortification settings event handler
            _eventAggregator.GetEvent<NavigateToNotificationSettings>().Unsubscribe(HandleNavigateToNotificationSettings);
            _eventAggregator.GetEvent<NavigateToNotificationSettings>().Subscribe(HandleNavigateToNotificationSettings);

            _eventAggregator.GetEvent<OpenBulkFriendSocialInviteModal>().Unsubscribe(OpenSocialInviteModal);
            _eventAggregator.GetEvent<OpenBulkFriendSocialInviteModal>().Subscribe(OpenSocialInviteModal);

            _eventAggregator.GetEvent<ShowFriendsWidgetEvent>().Unsubscribe(FriendsWidgetLaunch.ShowFriendsWidgetHandler);
            if (!_store.IsOCC)
            {
                _eventAggregator.GetEvent<ShowFriendsWidgetEvent>().Subscribe(FriendsWidgetLaunch.ShowFriendsWidgetHandler);
            }

            //attach event for FriendsSocialMediometer
            _eventAggregator.GetEvent<OpenFriendSocialInviteModal>().Unsubscribe(OpenFriendSocialInviteModalHandler);
            _eventAggregator.GetEvent<OpenFriendSocialInviteModal>().Subscribe(OpenFriendSocialInviteModalHandler);

            // Plain .NET event: removing before adding keeps a single registration.
            Networking.NetworkStateChanged -= HandleNetworkStatusChangedEvent;
            Networking.NetworkStateChanged += HandleNetworkStatusChangedEvent;

            // Logout on refresh-token expiry arrives through this singleton event rather than
            // through the aggregator.
            MenuSignOutEvent.Instance.Unsubscribe(TriggerLogoutHandler);
            MenuSignOutEvent.Instance.Subscribe(TriggerLogoutHandler);

            _eventAggregator.GetEvent<UnifiedSendRevokeTokenEvent>().Unsubscribe(SendRevokeToken);
            _eventAggregator.GetEvent<UnifiedSendRevokeTokenEvent>().Subscribe(SendRevokeToken, Prism.Events.ThreadOption.UIThread);
        }

        private void UnloadedExecute()
        {

        }

        /// <summary>
        /// Reuses the privacy settings modal and asks it, through the NavigateTo parameter, to open
        /// on its notification settings page.
        /// </summary>
        private void HandleNavigateToNotificationSettings()
        {
            Prism.Services.Dialogs.DialogParameters notificationSettingdialogParams = new Prism.Services.Dialogs.DialogParameters
            {
                { "NavigateTo", "NotificationSettings" }
            };
            _dialogService.ShowDialog("PrivacySettingsModal", notificationSettingdialogParams, null);
        }

        // Handle login status change outside of OAuth OMEN App
        private void LoginStatusPublisherUpdate()
        {
            // Runs the async update on the thread pool and blocks the publisher callback until it
            // finishes, including any network lookup of account info.
            Task.Run(async () =>
            {
                await LoginStatusPublisherUpdateAsync();
            }).ConfigureAwait(true).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Reconciles _isLoggedIn with the persisted status after shared storage changed. While
        /// this app is itself logging in, one update is consumed: IsUserLoggingIn is reset and
        /// nothing else happens. Only a real difference between cached and persisted status starts
        /// the login or logout path.
        /// </summary>
        internal async Task LoginStatusPublisherUpdateAsync()
        {
            bool newLoginStatus = AppSettingsHelperWrapper.GetLoginStatus();

            if (StoreWrapper.IsUserLoggingIn)
            {
                StoreWrapper.IsUserLoggingIn = false; // This returns back to the non-logging-in state
                return;
            }

            Utilities.Log.Info($"LoginMenu: PubCache update. new {newLoginStatus}, current loggedin: {_isLoggedIn}");

            // Equal values mean the cached state already matched, so nothing is published.
            if (_isLoggedIn != newLoginStatus)
            {
                _isLoggedIn = newLoginStatus;

                if (newLoginStatus)
                {
                    // Called with no argument, unlike the startup call in InitLoginMenu.
                    var accountInfo = await AccountInfoHelperWrapper.GetAccountInfoFromNetwork();
                    // A null lookup leaves _isLoggedIn true but publishes nothing, so the view is
                    // not refreshed on this path.
                    if (accountInfo != null)
                    {
                        Utilities.Log.Info("LoginMenu: PubCache update.  Another OMEN app logged in.  Publish login completed");
                        //login in completed takes care of view update as well
                        _eventAggregator.GetEvent<LoginCompletedEvent>().Publish(new LoginCompletedEventParams
                        {
                            Account = accountInfo,
                            Reason = Utilities.ConstantsUnifiedLogin.LoginReason.OTHER_APP_LOGIN
                        });

                    }
                    else
                    {
                        Utilities.Log.Error("LoginMenu: PubCache update.  account info returned is NULL!!");
                    }
                }
                else
                {
                    Utilities.Log.Info("LoginMenu: PubCache update.  Publish signed out.");
                    // Marks this as a menu-style sign-out, so LogoutCompletedHandler reports
                    // isMenuSignOut true downstream.
                    _isMenuSignOut = true;
                    // turn off, in case multiple event triggers
                    _eventAggregator.GetEvent<SignedOutEvent>().Unsubscribe(LogoutCompletedHandler);
                    // subscribe to a view completion event, so we guarantee the view update the correct information
                    _eventAggregator.GetEvent<SignedOutEvent>().Subscribe(LogoutCompletedHandler, Prism.Events.ThreadOption.UIThread);
                    // This class is itself the subscriber. LogoutCompletedHandler runs on the UI
                    // thread, updates state and view, then unsubscribes.
                    _eventAggregator.GetEvent<SignedOutEvent>().Publish(new LogoutCompletedEventParams()
                    {
                        Reason = Utilities.ConstantsUnifiedLogin.LogoutReason.OTHER_APP_LOGOUT
                    });
                }
            }
        }

        /// <summary>
        /// Display name precedence is gamer handle, then first name, then user name. With no
        /// account passed it falls back to the locally stored account; a null account or any
        /// exception hides the message.
        /// </summary>
        internal virtual void WelcomeMessageHandler(Utilities.AccountInfo account = null)
        {
            try
            {
                var accountInfo = account ?? AccountInfoHelperWrapper.GetAccountInfoFromLocalStorage();
                if (accountInfo != null)
                {
                    string userNameToDisplay;

                    if (string.IsNullOrEmpty(accountInfo.GamerHandle))
                    {
                        userNameToDisplay = string.IsNullOrEmpty(accountInfo.FirstName) ? accountInfo.UserName : accountInfo.FirstName;
                    }
                    else
                    {
                        userNameToDisplay = accountInfo.GamerHandle;
                    }

                    // Two passes cover both template shapes. A token followed by a comma moves the
                    // comma before the name: "Hi {gamertag}, enjoy" with handle "Nova" becomes
                    // "Hi, Nova enjoy". A bare token is replaced in place: "Hi {gamertag}" becomes
                    // "Hi Nova".
                    WelcomeMessage = Properties.Resources.Text_WelcomeMessage.Replace(" {gamertag},", ", " + userNameToDisplay);
                    WelcomeMessage = WelcomeMessage.Replace("{gamertag}", userNameToDisplay);
                    ShowWelcomMessage = Visibility.Visible;
                    if (StoreWrapper.Descriptor == AppDescriptor.OASIS)
                    {
                        MarginProperty = (short)0;
                    }
                    else
                    {
                        MarginProperty = (short)1;
                    }
                }
                else
                {
                    ShowWelcomMessage = Visibility.Collapsed;
                }
            }
            catch (Exception)
            {
                ShowWelcomMessage = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Handles SignedOutEvent, subscribed by Logout and by the other-app logout path. It clears
        /// the logged-in, auto-logged-out and sign-out-in-progress flags and stops renewal when it
        /// was enabled. It unsubscribes itself, so the next sign-out must subscribe it again. It
        /// then relays the result as UnifiedLogoutCompletedEvent, raises an empty user ID and
        /// refreshes the view.
        /// </summary>
        internal void LogoutCompletedHandler(LogoutCompletedEventParams payload)
        {
            Utilities.Log.Info($"LoginMenuVM:LogoutCompletedHandler: sign-out event, with reason: {payload.Reason}");

            _store.IsAutoLoggedOut = false;
            _isLoggedIn = false;
            _store.IsLoggedIn = false;
            _store.IsSignoutInProgress = false;
            if (_store.IsAutoRenewEnabled)
            {
                RefreshTokenRenewalService.Instance.Stop();
            }

            _eventAggregator.GetEvent<SignedOutEvent>().Unsubscribe(LogoutCompletedHandler);
            _eventAggregator.GetEvent<UnifiedLogoutCompletedEvent>().Publish(new UnifiedLogoutCompletedEventyPayload()
            {
                isMenuSignOut = _isMenuSignOut,
                Reason = payload.Reason
            });

            UserSession.RaiseUserIdChanged(string.Empty);
            Utilities.Log.Info($"LogoutCompletedHandler: loggedin: {_isLoggedIn}, signOutOngoing: {_store.IsSignoutInProgress} ");
            ToggleView();
        }

        /// <summary>
        /// Requests that carry no module name are tracked as "NA".
        /// </summary>
        private void StartLoginDialogHandler()
        {
            StartLoginDialogHandlerWithModuleName("NA");
        }

        /// <summary>
        /// async void, so the publisher does not wait for the dialog. Without internet it shows the
        /// unavailable-network modal and stops before touching the store.
        /// </summary>
        internal virtual async void StartLoginDialogHandlerWithModuleName(string moduleNameForSignInViewAnalytics = "NA")
        {
            if (!GetIsInternetAvailable())
            {
                Prism.Services.Dialogs.DialogParameters errModalDialogParams = new Prism.Services.Dialogs.DialogParameters();
                errModalDialogParams.Add("ErrorMessage", Properties.Resources.Network_Unavailable);
                errModalDialogParams.Add("ViewEnum", CommonModalViewEnum.UnavailableNetworkModal);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _dialogService.ShowDialog("BaseModal", errModalDialogParams, null);
                });
                return;
            }

            Utilities.Log.Info("StartLoginDialogHandler: check for store values");
            // Waits a single second when store values are not yet loaded; the flag is not checked
            // again afterwards.
            if (!_initStoreValues)
                await Task.Delay(1000);

            CommonSettings commonSettings = AppSettingsHelperWrapper.GetCommonSettings();
            // In OCC builds a country code already in the store is kept; otherwise it is replaced
            // from common settings.
            if (!_store.IsOCC || string.IsNullOrEmpty(_store.CountryCode))
            {
                _store.CountryCode = commonSettings.CountryCode;
            }
            // Here the server stack comes from common settings, whereas InitStoreValues derives it
            // from the prod flag; whichever ran last decides.
            _store.CurrentServerStack = commonSettings.ServerStack;
            _store.IsWeChatEnabled = commonSettings.WeChatStatus;
            _store.IsRewardsEnabled = commonSettings.RewardsStatus;
            _store.IsInChina = _store.CountryCode.ToLower() == "cn";
            _store.IsWELVAVELWeChatWebEnabled = commonSettings.WELVAVELWeChatWebStatus;
            _store.IsWELVAVELWeChatWebView2Enabled = commonSettings.WELVAVELWeChatWebView2Status;
            _store.OneCloudMigrationEnabled = commonSettings.OneCloudMigrationEnableToggle;

            Utilities.Log.Info($"LoginMenu:InitLoginMenu: loaded store settings: stack : {_store.CurrentServerStack}, country code: {_store.CountryCode}, wechat enabled: {_store.IsWeChatEnabled}, rewards enabled: {_store.IsRewardsEnabled}, onecloud enabled: {_store.OneCloudMigrationEnabled}");

            Utilities.Log.Info("StartLoginDialogHandler: show dialog");
            Utilities.Log.Info($"StartLoginDialogHandler: _initNotificationSettingsStoreValue:{_initNotificationSettingsStoreValue} IsNotificationSettingsEnabled:{_store.IsNotificationSettingsEnabled}");

            // The analytics call is started without await, so the dialog does not wait for
            // tracking.
            AnalyticsBridgeWrapper.TrackViewWrapper(moduleNameForSignInViewAnalytics, $"/signin").ConfigureAwait(false);
            _eventAggregator.GetEvent<UnifiedLoginStartedEvent>().Publish();
            // Dispatcher.Invoke makes sure the dialog is created on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                _dialogService.ShowDialog("LoginDialogControl", new Prism.Services.Dialogs.DialogParameters(""), null, IsForceToForeground);
            });
        }

        /// <summary>
        /// Creates a new client bound to the store's current server stack on every call.
        /// </summary>
        internal virtual WELVAVELClientConfig GetWELVAVELClientConfig()
        {
            return new WELVAVELClientConfig(_store.CurrentServerStack);
        }

        /// <summary>
        /// Replaces the shared client and reports the consolidated state "online" to the service;
        /// the result is only logged.
        /// </summary>
        private void ReportOnlineStateEventHandler()
        {
            Utilities.Log.Info("ReportOnlineStateEventHandler: report online state to Social service");
            _clientConfig = GetWELVAVELClientConfig();

            if (_clientConfig.CalculateAndUpdateConsolidatedState("online"))
            {
                Utilities.Log.Info("CompleteLogin: successfully updated user state to online");
            }
            else
            {
                Utilities.Log.Error("CompleteLogin: failed to updat user state to online");
            }
        }

        /// <summary>
        /// The onboarding handlers below all open OnboardingDialog and differ only in the single
        /// flag parameter that picks the variant: none, ShowOGHVersion, ShowArtGalleryText,
        /// ShowDobOnly or ShowDobAndGH.
        /// </summary>
        private void OpenOnBoardingDialogHandler()
        {
            _dialogService.ShowDialog("OnboardingDialog", new Prism.Services.Dialogs.DialogParameters(), null, IsForceToForeground);
        }

        private void OpenOGHOnBoardingDialogHandler()
        {
            Prism.Services.Dialogs.DialogParameters onboardingDialog = new Prism.Services.Dialogs.DialogParameters
            {
                {"ShowOGHVersion", true }
            };
            _dialogService.ShowDialog("OnboardingDialog", onboardingDialog, null, IsForceToForeground);
        }

        private void OpenOnBoardingDialogArtGalleryHandler()
        {
            Prism.Services.Dialogs.DialogParameters onboardingDialog = new Prism.Services.Dialogs.DialogParameters
            {
                {"ShowArtGalleryText", true }
            };
            _dialogService.ShowDialog("OnboardingDialog", onboardingDialog, null, IsForceToForeground);
        }

        private void OpenOnBoardingDialogWithOnlyDOBHandler()
        {
            Prism.Services.Dialogs.DialogParameters onboardingDialog = new Prism.Services.Dialogs.DialogParameters
            {
                {"ShowDobOnly", true }
            };
            _dialogService.ShowDialog("OnboardingDialog", onboardingDialog, null, IsForceToForeground);
        }

        private void OpenOnBoardingDialogWithDOBHandler()
        {
            Prism.Services.Dialogs.DialogParameters onboardingDialog = new Prism.Services.Dialogs.DialogParameters
            {
                {"ShowDobAndGH", true }
            };
            _dialogService.ShowDialog("OnboardingDialog", onboardingDialog, null, IsForceToForeground);
        }

        /// <summary>
        /// Hands the invite candidate list to the modal under the SocialContactResults key.
        /// </summary>
        private void OpenSocialInviteModal(ObservableCollection<FriendsListObject> UserList)
        {
            Prism.Services.Dialogs.DialogParameters socialCInviteModalParams = new Prism.Services.Dialogs.DialogParameters
                {
                    { "SocialContactResults", UserList }
                };
            _dialogService.ShowDialog("SocialContactInviteModal", socialCInviteModalParams, null);
        }

        private void DeleteAccountHandler()
        {
            _dialogService.ShowDialog("DeleteAccountWarningModal", new Prism.Services.Dialogs.DialogParameters(), null);
        }

        private void OpenDeleteAccountTransitionHandler()
        {
            _dialogService.ShowDialog("DeleteAccounTransitionModal", new Prism.Services.Dialogs.DialogParameters(), null);

        }

        /// <summary>
        /// Unlike the other delete-account modals, this one is opened with true as the extra
        /// ShowDialog argument.
        /// </summary>
        private void OpenDeleteAccountSuccessHandler()
        {
            _dialogService.ShowDialog("DeleteAccountSuccessModal", new Prism.Services.Dialogs.DialogParameters(), null, true);
        }

        /// <summary>
        /// Creates the shared client when missing, then returns its avatar metadata task;
        /// LoginCompletedHandler starts this without waiting.
        /// </summary>
        internal virtual Task GetAvatarImageMetadataWrapper()
        {
            if (_clientConfig == null)
            {
                _clientConfig = GetWELVAVELClientConfig();
            }
            return _clientConfig.GetAvatarImageMetadata();
        }

        /// <summary>
        /// Handles LoginCompletedEvent, which this file publishes from InitLoginMenu and
        /// LoginStatusPublisherUpdateAsync. In order it starts renewal, sets the flags, and updates
        /// the welcome message and view. It then reloads social data and re-publishes the event as
        /// UnifiedLoginCompletedEvent. Last, it recomputes the China flags, fetches avatar metadata
        /// in the background and raises the new user ID.
        /// </summary>
        private void LoginCompletedHandler(LoginCompletedEventParams payload)
        {
            if (_store.IsAutoRenewEnabled)
            {
                RefreshTokenRenewalService.Instance.Start();
            }
            _isLoggedIn = true;
            // The store's IsLoggedIn is what DeleteLogoutEventHandler checks before logging out.
            _store.IsLoggedIn = true;
            _store.IsAutoLoggedOut = false;

            WelcomeMessageHandler(payload.Account);
            ToggleView();

            // Social data is reloaded only when the friends toggle is on.
            if (_store.IsFriendsToggleEnabled)
            {
                _friendsWidgetHelper.ReloadSocialData();
            }

            Utilities.Log.Info("LoginCompletedHandler: publishing UnifiedLoginCompletedEvent");
            // Success mirrors the account's IsAuthenticated flag, and InitiatingControl is left
            // empty.
            _eventAggregator.GetEvent<UnifiedLoginCompletedEvent>().Publish(new UnifiedLoginCompletedEventyPayload()
            {
                Account = payload.Account,
                InitiatingControl = "",
                Success = payload.Account.IsAuthenticated,
                Reason = payload.Reason
            });


            // IsInChina follows the store's country code, while IsChinaUser below follows the
            // account itself.
            _store.IsInChina = _store.CountryCode.ToLower() == "cn";
            if (string.IsNullOrEmpty(payload.Account.CountryResidence))
            {
                if (string.IsNullOrEmpty(payload.Account.IdentityProvider))
                {
                    // localstorage doesn't have IDP set
                    SessionTokens sessionTokens = AppSettingsHelperWrapper.GetSessionTokens();
                    // Same fallback as InitLoginMenu, but going through the
                    // HttpRequestHelperWrapper instance.
                    _store.IsChinaUser = HttpRequestHelperWrapper.IdentifyIDPWrapper(sessionTokens.AccessToken).ToLower() == "wechat";
                }
                else
                {
                    _store.IsChinaUser = payload.Account.IdentityProvider.ToLower() == "wechat";
                }
            }
            else
            {
                _store.IsChinaUser = payload.Account.CountryResidence.ToLower() == "cn";
            }


            // Fire-and-forget: the handler goes on to raise the user ID without waiting for avatar
            // metadata.
            Task.Run(async () =>
           {
               await GetAvatarImageMetadataWrapper();
           });
            UserSession.RaiseUserIdChanged(payload.Account.UserId);
        }

        internal virtual bool GetIsInternetAvailable()
        {
            return Utilities.Networking.IsInternetAvailable;
        }

        /// <summary>
        /// Reached from the sign-in button and from OpenSignInModal. With internet it records the
        /// click, announces that login started, asks for the dialog through the aggregator and
        /// closes the menu. Without internet it shows the unavailable-network modal.
        /// </summary>
        private void MenuSignInExecute()
        {
            if (GetIsInternetAvailable())
            {
                // Started without await, so tracking does not delay the sign-in flow.
                AnalyticsBridgeWrapper.SetEventAnalyticsWrapper(
                        EventCategoryNames.Account,
                        EventActionNames.UserIconClicked,
                        "NA"
                    ).ConfigureAwait(false);

                _eventAggregator.GetEvent<UnifiedLoginStartedEvent>().Publish();
                // Handled by StartLoginDialogHandlerWithModuleName, which checks connectivity
                // again and opens the login dialog.
                _eventAggregator.GetEvent<UnifiedLoginStartLoginDialogEventWithModuleName>().Publish("NA");
                DismissMenuExecute();
            }
            else
            {
                Prism.Services.Dialogs.DialogParameters errModalDialogParams = new Prism.Services.Dialogs.DialogParameters();
                errModalDialogParams.Add("ErrorMessage", Properties.Resources.Network_Unavailable);
                errModalDialogParams.Add("ViewEnum", CommonModalViewEnum.UnavailableNetworkModal);
                _dialogService.ShowDialog("BaseModal", errModalDialogParams, null);
            }
        }

        /// <summary>
        /// Only shows the sign-out confirmation modal. The logout itself runs when
        /// ModalSignOutEvent reaches ModalSignOutHandler. The attempt is recorded in analytics and
        /// in the store's sign-out type right after the modal is opened.
        /// </summary>
        private void MenuSignOutExecute()
        {
            Utilities.Log.Info("MenuSignOutExecute: start logout (menu)");
            Prism.Services.Dialogs.DialogParameters modalParams;
            if (GetIsInternetAvailable())
            {
                modalParams = new Prism.Services.Dialogs.DialogParameters();
                modalParams.Add("ViewEnum", CommonModalViewEnum.SignOutModal);
                _dialogService.ShowDialog("BaseModal", modalParams, null);

                // The catch covers only exceptions thrown while starting the analytics call, since
                // the returned task is not awaited.
                try
                {
                    AnalyticsBridgeWrapper.SetEventAnalyticsWrapper(
                        EventCategoryNames.Account,
                        EventActionNames.SignOutAttempt,
                        "NA"
                        ).ConfigureAwait(false);
                    _store.AnalyticsSignOutType = $"{nameof(EventActionNames.SignOutAttempt)}";
                }
                catch (Exception e)
                {
                    Utilities.Log.Error($"{nameof(MenuSignOutExecute)} error: {e}");
                }

                DismissMenuExecute();
            }
            else
            {
                Prism.Services.Dialogs.DialogParameters errModalDialogParams = new Prism.Services.Dialogs.DialogParameters();
                errModalDialogParams.Add("ErrorMessage", Properties.Resources.Network_Unavailable);
                errModalDialogParams.Add("ViewEnum", CommonModalViewEnum.UnavailableNetworkModal);
                _dialogService.ShowDialog("BaseModal", errModalDialogParams, null);
            }
        }

        /// <summary>
        /// Closes the modal first, then logs out as a menu sign-out.
        /// </summary>
        private void ModalSignOutHandler()
        {
            _eventAggregator.GetEvent<ModalCloseEvent>().Publish();
            Utilities.Log.Info("ModalSignOutHandler: start logout");
            Logout(true);
        }
        /// <summary>
        /// Rereads the persisted login status rather than trusting _isLoggedIn and logs out only
        /// when it is true, so an expiry signal after sign-out does nothing.
        /// </summary>
        void TriggerLogoutHandler()
        {
            Utilities.Log.Info("TriggerLogoutHandler: Trigger Auto Logout due to expired Refresh Token.");

            _isLoggedIn = AppSettingsHelperWrapper.GetLoginStatus();
            if (_isLoggedIn)
            {
                Utilities.Log.Info($"TriggerLogoutHandler: Trigger Auto Logout with Loginstate:{_isLoggedIn}");
                Logout(true);
            }
        }

        /// <summary>
        /// Handler for UnifiedLoginSignOutEvent, which ToggleView attaches only while logged in; it
        /// logs out with isMenuLogout false.
        /// </summary>
        void LogoutEventHandler()
        {
            Utilities.Log.Info($" calling Logout with menuLogout as false");
            Logout(false);
        }

        /// <summary>
        /// One-shot: it removes itself first, then logs out only when the store says logged in and
        /// no sign-out is already running.
        /// </summary>
        void DeleteLogoutEventHandler()
        {
            _eventAggregator.GetEvent<UnifiedLoginDeleteAccountSignOutEvent>().Unsubscribe(DeleteLogoutEventHandler);
            Utilities.Log.Info($" unsubscribing and calling Logout, loginState: {_store.IsLoggedIn}, signOutInProgress: {_store.IsSignoutInProgress} ");
            if (_store.IsLoggedIn && !_store.IsSignoutInProgress)
            {
                Logout(true);
            }
        }

        /// <summary>
        /// Sends the "signOut" command to the listener on a thread-pool task and blocks until it
        /// finishes. Returns false if that throws, including exceptions wrapped by Wait, and true
        /// otherwise, including when the listener is null.
        /// </summary>
        internal virtual bool SignOut(Utilities.UnifiedHTTPListener unifiedHTTPListener)
        {
            Utilities.Log.Info($" SignOut, signOutInProgress: {_store.IsSignoutInProgress} ");
            try
            {
                if (unifiedHTTPListener != null)
                {
                    Utilities.Log.Info("Logout: logging out...");
                    // Wait blocks the calling thread, which here is often the UI thread because
                    // most callers are subscribed with ThreadOption.UIThread.
                    Task.Run(() => unifiedHTTPListener.ListenerHandler("signOut")).Wait();
                }
            }
            catch (Exception exception)
            {
                Utilities.Log.Error("Exceptipon while logging out. " + exception.Message);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ exception.StackTrace} : Exception while logging out : { exception}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shared sign-out entry for the menu modal, refresh-token expiry, the sign-out event and
        /// delete-account paths. It stops early if the port check fails. Otherwise it subscribes
        /// LogoutCompletedHandler for the coming SignedOutEvent and detaches both sign-out triggers
        /// before calling the listener.
        /// </summary>
        internal virtual void Logout(bool isMenuLogout = false)
        {
            Utilities.Log.Info($"Logout: {isMenuLogout} called from stack: {new StackFrame(1, true).GetMethod().Name}");
            if (!Utilities.HttpUtil.portChecker(_dialogService))
            {
                Utilities.Log.Info($"Logout: portChecker failed.");
                return;
            }

            // Stored so LogoutCompletedHandler can forward it once the sign-out completes.
            _isMenuSignOut = isMenuLogout;
            // LogoutCompletedHandler unsubscribes itself when the SignedOutEvent arrives.
            _eventAggregator.GetEvent<SignedOutEvent>().Subscribe(LogoutCompletedHandler, Prism.Events.ThreadOption.UIThread);


            // Both triggers are detached before logging out, so those events do not re-enter
            // Logout; ToggleView attaches them again after the next login.
            _eventAggregator.GetEvent<UnifiedLoginSignOutEvent>().Unsubscribe(LogoutEventHandler);
            _eventAggregator.GetEvent<UnifiedLoginDeleteAccountSignOutEvent>().Unsubscribe(DeleteLogoutEventHandler);
            Utilities.UnifiedHTTPListener unifiedHTTPListener = new Utilities.UnifiedHTTPListener(_eventAggregator);
            // For China users with WeChat and its WebView2 flow enabled, the login dialog is also
            // opened non-modally with Show before the listener call.
            if (_store.IsInChina && _store.IsWeChatEnabled && _store.IsWELVAVELWeChatWebView2Enabled)
            {
                _dialogService.Show("LoginDialogControl", new Prism.Services.Dialogs.DialogParameters(""), null);
            }

            // The bool result is not used here.
            SignOut(unifiedHTTPListener);
        }

        /// <summary>
        /// Opens the account-management URI with the platform launcher.
        /// </summary>
        internal virtual IAsyncOperation<bool> LaunchUriAsync()
        {
            return Launcher.LaunchUriAsync(new Uri("omencommandcenter://account"));
        }

        /// <summary>
        /// Closes the menu first. The OMEN descriptor publishes
        /// UnifiedLaunchAccountManagementEvent, and other descriptors hand the account URI to the
        /// OS. The descriptor is read from a newly constructed CommonStore, not from _store.
        /// </summary>
        private void MenuMyAccountExecute()
        {
            DismissMenuExecute();
            bool isInternetAvailable = GetIsInternetAvailable();
            CommonStore commonStore = new CommonStore();

            if (isInternetAvailable)
            {
                if (commonStore.Descriptor == AppDescriptor.OMEN)
                {
                    _eventAggregator.GetEvent<UnifiedLaunchAccountManagementEvent>().Publish();
                }
                else
                {
                    Launcher.LaunchUriAsync(new Uri("omencommandcenter://account"));
                }

                try
                {
                    AnalyticsBridgeWrapper.SetEventAnalyticsWrapper(
                        EventCategoryNames.Account,
                        EventActionNames.ManageAccount,
                        "NA"
                        ).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    Utilities.Log.Error($"{nameof(MenuMyAccountExecute)} error: {e}");
                }
            }
            else
            {
                Prism.Services.Dialogs.DialogParameters errModalDialogParams = new Prism.Services.Dialogs.DialogParameters();
                errModalDialogParams.Add("ErrorMessage", Properties.Resources.Network_Unavailable);
                errModalDialogParams.Add("ViewEnum", CommonModalViewEnum.UnavailableNetworkModal);
                _dialogService.ShowDialog("BaseModal", errModalDialogParams, null);
            }
        }

        /// <summary>
        /// Analytics is recorded before the connectivity check, so it is sent even offline. With
        /// internet, OMEN opens the privacy modal in-process and other descriptors launch the
        /// account URI.
        /// </summary>
        private void PrivacySettingsExecute()
        {
            DismissMenuExecute();
            bool isInternetAvailable = GetIsInternetAvailable();
            CommonStore commonStore = new CommonStore();
            try
            {
                AnalyticsBridgeWrapper.SetEventAnalyticsWrapper(
                        EventCategoryNames.Settings,
                        EventActionNames.Settings,
                        "NA"
                    ).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Utilities.Log.Error("HitAsync: Got Exception:" + e.ToString());
            }

            if (isInternetAvailable)
            {
                if (commonStore.Descriptor == AppDescriptor.OMEN)
                {
                    _dialogService.ShowDialog("PrivacySettingsModal", new Prism.Services.Dialogs.DialogParameters(), null);
                }
                else
                {
                    Launcher.LaunchUriAsync(new Uri("omencommandcenter://account"));
                }

            }
            else
            {
                Prism.Services.Dialogs.DialogParameters errModalDialogParams = new Prism.Services.Dialogs.DialogParameters();
                errModalDialogParams.Add("ErrorMessage", Properties.Resources.Network_Unavailable);
                errModalDialogParams.Add("ViewEnum", CommonModalViewEnum.UnavailableNetworkModal);
                _dialogService.ShowDialog("BaseModal", errModalDialogParams, null);
            }

        }

        /// <summary>
        /// Closes the menu only when it is open and the pointer is not over it. In every other
        /// case, including open with the pointer over it, it sets the menu visible and publishes
        /// LoginMenuOpened again. The welcome message is hidden either way.
        /// </summary>
        private void LoginMenuDisplayHandler()
        {
            if (this.UserMenuVisibility == Visibility.Visible && !IsMouseOverMenu)
            {
                UserMenuVisibility = Visibility.Collapsed;
                _eventAggregator.GetEvent<LoginMenuClosed>().Publish();
            }
            else
            {
                UserMenuVisibility = Visibility.Visible;
                _eventAggregator.GetEvent<LoginMenuOpened>().Publish();
            }
            ShowWelcomMessage = Visibility.Collapsed;
        }

        /// <summary>
        /// Opens the menu unconditionally and hides the welcome message.
        /// </summary>
        private void UserMenuExecute()
        {
            UserMenuVisibility = Visibility.Visible;
            ShowWelcomMessage = Visibility.Collapsed;
            _eventAggregator.GetEvent<LoginMenuOpened>().Publish();
        }

        internal void DisableWelcomeAnimation()
        {
            ShowWelcomMessage = Visibility.Collapsed;
        }

        /// <summary>
        /// Also clears the shared pointer-over flag, so the next display toggle can close the menu.
        /// </summary>
        private void DismissMenuExecute()
        {
            UserMenuVisibility = Visibility.Collapsed;
            IsMouseOverMenu = false;
            _eventAggregator.GetEvent<LoginMenuClosed>().Publish();
        }

        /// <summary>
        /// Marks the pointer as inside the menu, which keeps LoginMenuDisplayHandler from closing
        /// it.
        /// </summary>
        private void EnteredMenuExecute()
        {
            UserMenuVisibility = Visibility.Visible;
            IsMouseOverMenu = true;
        }

        /// <summary>
        /// Derives all menu visibilities from _isLoggedIn and the friends toggle. Logged out:
        /// sign-in is shown, plus the new logout menu when friends is on or the classic one when
        /// off. Logged in: sign-in is hidden, the new or classic logged-in menu follows the same
        /// rule, and privacy settings appear only with friends on and OCC.
        /// </summary>
        internal virtual void ToggleView()
        {
            if (!_isLoggedIn)//logout status
            {
                SignInVisibility = Visibility.Visible;

                //check to see if new sign in flow is enabled
                NewUserLogoutMenuVisibility = _store.IsFriendsToggleEnabled ? Visibility.Visible : Visibility.Collapsed;
                NewUserLoggedInMenuVisibility = Visibility.Collapsed;
                PrivacySettingsVisibility = Visibility.Collapsed;

                UserLogoutMenuVisibility = _store.IsFriendsToggleEnabled ? Visibility.Collapsed : Visibility.Visible;
                UserLoggedInMenuVisibility = Visibility.Collapsed;

                // Removed while logged out, so a sign-out event arriving then does not reach
                // Logout.
                _eventAggregator.GetEvent<UnifiedLoginSignOutEvent>().Unsubscribe(LogoutEventHandler);
                _eventAggregator.GetEvent<UnifiedLoginDeleteAccountSignOutEvent>().Unsubscribe(DeleteLogoutEventHandler);
            }
            else
            {
                SignInVisibility = Visibility.Collapsed;

                //check to see if new sign in flow is enabled
                NewUserLogoutMenuVisibility = Visibility.Collapsed;
                NewUserLoggedInMenuVisibility = _store.IsFriendsToggleEnabled ? Visibility.Visible : Visibility.Collapsed;
                // The privacy settings entry appears only in the logged-in new-user menu and only
                // for OCC.
                PrivacySettingsVisibility = (_store.IsFriendsToggleEnabled && _store.IsOCC) ? Visibility.Visible : Visibility.Collapsed;
                UserLogoutMenuVisibility = Visibility.Collapsed;
                UserLoggedInMenuVisibility = _store.IsFriendsToggleEnabled ? Visibility.Collapsed : Visibility.Visible;

                // Each handler is removed before it is added, so repeated logged-in toggles do
                // not add the same handler twice.
                _eventAggregator.GetEvent<UnifiedLoginSignOutEvent>().Unsubscribe(LogoutEventHandler);
                _eventAggregator.GetEvent<UnifiedLoginSignOutEvent>().Subscribe(LogoutEventHandler, Prism.Events.ThreadOption.UIThread);
                _eventAggregator.GetEvent<UnifiedLoginDeleteAccountSignOutEvent>().Unsubscribe(DeleteLogoutEventHandler);
                _eventAggregator.GetEvent<UnifiedLoginDeleteAccountSignOutEvent>().Subscribe(DeleteLogoutEventHandler, Prism.Events.ThreadOption.UIThread);
            }
        }

        /// <summary>
        /// Acts only when connectivity is available: it requests an online-state report if logged
        /// in and reloads social data if friends is on. A change to offline does nothing.
        /// </summary>
        internal void HandleNetworkStatusChangedEvent(object sender, EventArgs e)
        {
            if (GetIsInternetAvailable())
            {
                if (_isLoggedIn)
                {
                    _eventAggregator.GetEvent<reportOnlineStateEvent>().Publish();
                }

                if (_store.IsFriendsToggleEnabled)
                {
                    FriendsWidgetHelperWrapper.ReloadSocialData();
                }
            }
        }
        private void OpenFriendSocialInviteModalHandler()
        {
            _dialogService.ShowDialog("FriendSocialInviteModal", new Prism.Services.Dialogs.DialogParameters(), null);
        }

        /// <summary>
        /// The login check only picks the log message; the stored user state is sent to the service
        /// either way. The shared client is created only when missing, so it keeps the server stack
        /// it was built with unless another method replaced it.
        /// </summary>
        internal void UserStatePublisherUpdate()
        {
            Utilities.Log.Info("UpdateNotification: UserStatePublisherUpdate: user state update occurred");
            if (!AppSettingsHelperWrapper.GetLoginStatus())
            {
                Utilities.Log.Info("UserStatePublisherUpdate: NOT logged in");
            }
            else
            {
                Utilities.Log.Info("UserStatePublisherUpdate: logged in, send user state");
            }

            string userState = UserStateStorageWrapper.GetUserStateWrapper();
            Utilities.Log.Info("UserStatePublisherUpdate: userState " + userState);

            if (_clientConfig == null)
            {
                _clientConfig = GetWELVAVELClientConfig();
            }

            if (_clientConfig.CalculateAndUpdateConsolidatedState(userState))
            {
                Utilities.Log.Info("UserStatePublisherUpdate: successfully updated user state to: " + userState);
            }
            else
            {
                Utilities.Log.Error("UserStatePublisherUpdate: failed to update user state to: " + userState);
            }
        }

        /// <summary>
        /// Reads the rewritten tokens; when reading fails nothing changes.
        /// </summary>
        private void OnSessionTokenChange()
        {
            string newAccessToken;
            string refreshToken;
            if (SessionPublisherStorage.Instance.ReadTokens(out newAccessToken, out refreshToken))
            {
                Utilities.Log.Info("Session tokens updated: update tokens in auth provider");
                Utilities.AuthProvider authProvider = new Utilities.AuthProvider(newAccessToken, "Bearer", refreshToken);

                // A non-empty access token replaces the cached revoke token, while an empty one
                // leaves the previous value in place.
                if (!string.IsNullOrEmpty(newAccessToken))
                {
                    _store.CacheTokenForRevoke = newAccessToken;
                }

                // Outside production the log shows only whether the token is empty, never the
                // token itself.
                if (!_store.IsProd)
                {
                    Utilities.Log.Info("AccessToken: " + (string.IsNullOrEmpty(authProvider.GetToken()) ? "<empty>" : "<redacted>"));
                }
            }
        }
    }
}
