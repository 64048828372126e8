/*
 * Drives the sign-in modal: it picks which login options are visible from the stored country code
 * and feature flags, and turns each button command into a SignInEvent or SignUpEvent published on
 * the event aggregator. Before publishing, each sign-in action writes a provider code to the
 * shared store and passes that value to analytics. In the China region with the WebView2 flag set,
 * it shows the embedded web page and may start WeChat sign-in during construction or after an
 * account-deletion logout. WebView2 login and logout events supply the URL the page loads, and a
 * transient-close event removes those subscriptions.
 */
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    public class LoginModalViewModel : BindableBase
    {
        private IDialogService _dialogService;
        public IEventAggregator _eventAggregator;
        /// <summary>
        /// Starts collapsed; only the constructor's China branch with the WebView2 flag, or a
        /// WebView2 login or logout event, makes it visible.
        /// </summary>
        private Visibility _webview2Page = Visibility.Collapsed;
        private Visibility _thirdPartyLogin;
        private bool _isTabbable;
        private Visibility _weChatLogin;
        /// <summary>
        /// Holds the same string that the most recent sign-in action published as its SignInEvent
        /// payload; creating an account does not change it.
        /// </summary>
        public string LoginAction;
        /// <summary>
        /// _isWechatLogin and _isAccountLogin act as a pair: WeChatLoginAction sets this one true
        /// and the other false, and HPLoginAction does the reverse.
        /// </summary>
        private bool _isWechatLogin = true;
        private bool _isAccountLogin = false;
        private Visibility _isEnableWechat2 = Visibility.Collapsed;
        private string _webview2LoginUrl;
        private AnalyticsBridge _analyticsBridge;
        /// <summary>
        /// Shared settings, read here for the country code and feature flags;
        /// SignInAttemptEventValue and IsSignUp are written to it just before each analytics call.
        /// </summary>
        CommonStore store = new CommonStore();
        internal LoginModalViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
            CreateAccountBtnText = Properties.Resources.LoginCreateAccountBtn.ToUpper();
            WeChatLoginBtnText = Properties.Resources.SignInBtnWeChatUpper;
            MSLoginBtnText = Properties.Resources.SignInBtnMS.ToUpper();
            GoogleLoginBtnText = Properties.Resources.SignInBtnGoogle.ToUpper();
            FBLoginBtnText = Properties.Resources.SignInBtnFB.ToUpper();
            HPLoginBtnText = Properties.Resources.SignInBtnHP.ToUpper();
            OrText = Properties.Resources.LoginOr.ToUpper();
            IsTabbable = true;
            _analyticsBridge = new AnalyticsBridge();
            // CountryCode must be non-null here because ToLower is called on it; the comparison
            // ignores case, so "CN" also takes this branch.
            if (store.CountryCode.ToLower() == "cn")
            {
                WeChatLogin = store.IsWeChatEnabled ? Visibility.Visible : Visibility.Collapsed;
                ThirdPartyLogin = Visibility.Collapsed;
                IsEnableWechat2 = Visibility.Visible;
                if (store.IsWELVAVELWeChatWebView2Enabled)
                {
                    Webview2Page = Visibility.Visible;
                    // Starting WeChat sign-in from the constructor publishes a SignInEvent and
                    // sends analytics before the view is shown, but only when the store reports no
                    // signed-in user.
                    if (!store.IsLoggedIn)
                    {
                        WeChatLoginAction();
                    }
                }
            }
            else
            {
                WeChatLogin = Visibility.Collapsed;
                ThirdPartyLogin = Visibility.Visible;
                IsEnableWechat2 = Visibility.Collapsed;
                if (store.IsWELVAVELWeChatWebView2Enabled)
                {
                    // Keeps the embedded page hidden outside the China region, even when the
                    // WebView2 flag is on.
                    Webview2Page = Visibility.Collapsed;
                }
            }
            _eventAggregator.GetEvent<Events.Internal.CloseTransientModalEvent>().Unsubscribe(CloseTransientHandler);
            // UIThread makes the handler run on the UI thread, whichever thread publishes the
            // close event.
            _eventAggregator.GetEvent<Events.Internal.CloseTransientModalEvent>().Subscribe(CloseTransientHandler, ThreadOption.UIThread);

            // No thread option is given, so Prism's default PublisherThread runs this handler on
            // the publishing thread, unlike the UI-thread logout handler on the next line.
            _eventAggregator.GetEvent<Events.WebView2LoginEvent>().Subscribe(OnWebView2LoginEvent);
            _eventAggregator.GetEvent<Events.WebView2LogoutEvent>().Subscribe(OnWebView2LogoutEvent, ThreadOption.UIThread);
            eventAggregator.GetEvent<Events.Internal.SignedOutEvent>().Unsubscribe(OnSignedOutEvent);
            eventAggregator.GetEvent<Events.Internal.SignedOutEvent>().Subscribe(OnSignedOutEvent, ThreadOption.UIThread);

        }
        /// <summary>
        /// Restarts WeChat sign-in only after a logout flagged IsDeleteAccountLogout, and only in
        /// the China region with the WebView2 flag; any other logout leaves the modal unchanged.
        /// </summary>
        private void OnSignedOutEvent(Events.Internal.LogoutCompletedEventParams logoutCompletedEventParams)
        {
            if ((store.CountryCode.ToLower() == "cn") && (store.IsWELVAVELWeChatWebView2Enabled)  && logoutCompletedEventParams.IsDeleteAccountLogout)
            {
                WeChatLoginAction();
            }
        }

        /// <summary>
        /// Removes the close subscription itself along with both WebView2 subscriptions, so later
        /// WebView2 URLs stop updating this instance; the SignedOutEvent subscription stays in
        /// place.
        /// </summary>
        private void CloseTransientHandler()
        {
            _eventAggregator.GetEvent<Events.Internal.CloseTransientModalEvent>().Unsubscribe(CloseTransientHandler);
            _eventAggregator.GetEvent<Events.WebView2LoginEvent>().Unsubscribe(OnWebView2LoginEvent);
            _eventAggregator.GetEvent<Events.WebView2LogoutEvent>().Unsubscribe(OnWebView2LogoutEvent);
        }
        /// <summary>
        /// Loads the URL carried by the logout event into the embedded page, shows that page and
        /// hides the element bound to IsEnableWechat2.
        /// </summary>
        private void OnWebView2LogoutEvent(string httpRequest)
        {
            Webview2LoginUrl = httpRequest;
            Webview2Page = Visibility.Visible;
            IsEnableWechat2 = Visibility.Collapsed;
        }

        /// <summary>
        /// Unlike the logout handler, this leaves IsEnableWechat2 as it is.
        /// </summary>
        private void OnWebView2LoginEvent(string httpRequest)
        {
            Webview2LoginUrl = httpRequest;
            Webview2Page = Visibility.Visible;
        }

        public string SignInLaterBtn { get; set; }
        public string CreateAccountBtnText { get; }
        public string HPLoginBtnText { get; }
        public string FBLoginBtnText { get; }
        public string GoogleLoginBtnText { get; }
        public string MSLoginBtnText { get; }
        public string WeChatLoginBtnText { get; }
        public string OrText { get; }
        public Visibility ThirdPartyLogin
        {
            get { return _thirdPartyLogin; }
            set { SetProperty(ref _thirdPartyLogin, value); }
        }
        public bool IsTabbable
        {
            get { return _isTabbable; }
            set { SetProperty(ref _isTabbable, value); }
        }
        public Visibility WeChatLogin
        {
            get { return _weChatLogin; }
            set { SetProperty(ref _weChatLogin, value); }
        }
        public Visibility Webview2Page
        {
            get { return _webview2Page; }
            set { SetProperty(ref _webview2Page, value); }
        }
        public bool IsWechatLogin
        {
            get { return _isWechatLogin; }
            set { SetProperty(ref _isWechatLogin, value); }
        }
        public bool IsAccountLogin
        {
            get { return _isAccountLogin; }
            set { SetProperty(ref _isAccountLogin, value); }
        }
        public Visibility IsEnableWechat2
        {
            get { return _isEnableWechat2; }
            set { SetProperty(ref _isEnableWechat2, value); }
        }
        public string Webview2LoginUrl
        {
            get { return _webview2LoginUrl; }
            set { SetProperty(ref _webview2LoginUrl, value); }
        }
        /// <summary>
        /// Returns 1 when any of the six button resource strings is longer than 35 characters, and
        /// 0 otherwise; a 36-character Google label, for example, gives 1 even if the other labels
        /// are short. Lengths come from the raw resources, not from the upper-cased texts.
        /// </summary>
        public int LanguageWiseButtonWidth
        {
            get
            {
                if ((Properties.Resources.LoginCreateAccountBtn.Length > 35) || (Properties.Resources.SignInBtnWeChatUpper.Length > 35) ||
                    (Properties.Resources.SignInBtnMS.Length > 35) || (Properties.Resources.SignInBtnGoogle.Length > 35) || (Properties.Resources.SignInBtnFB.Length > 35) ||
                    (Properties.Resources.SignInBtnHP.Length > 35))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        internal AnalyticsBridge AnalyticsBridgeWrapper
        {
            get { return _analyticsBridge; }
            set { _analyticsBridge = value; }
        }

        public ICommand Command { get; set; }
        public IInputElement CommandTarget { get; set; }
        /// <summary>
        /// Each read of these command properties builds a new DelegateCommand around the matching
        /// action, with no CanExecute condition.
        /// </summary>
        public DelegateCommand OpenHPLogin
        {
            get { return new DelegateCommand(HPLoginAction); }
        }
        public DelegateCommand OpenFacebookLogin
        {
            get { return new DelegateCommand(FacebookLoginAction); }
        }
        public DelegateCommand OpenGoogleLogin
        {
            get { return new DelegateCommand(GoogleLoginAction); }
        }
        public DelegateCommand OpenWeChatLogin
        {
            get { return new DelegateCommand(WeChatLoginAction); }
        }
        public DelegateCommand OpenMSLogin
        {
            get { return new DelegateCommand(MicrosoftLoginAction); }
        }
        public DelegateCommand OpenCreatHPAccount
        {
            get { return new DelegateCommand(CreateHPAccountAction); }
        }
        public DelegateCommand CloseModalCommand
        {
            get { return new DelegateCommand(CloseModalAction); }
        }
        public DelegateCommand ClickCreateAccount
        {
            get { return new DelegateCommand(CreateHPAccountAction); }
        }
        /// <summary>
        /// Publishes false on CloseModal and makes the modal tabbable again, undoing the IsTabbable
        /// = false set by the HP login and create-account actions.
        /// </summary>
        public void CloseModalAction()
        {
            bool parameter = false;
            _eventAggregator.GetEvent<Events.Internal.CloseModal>().Publish(parameter);
            IsTabbable = true;
        }

        /// <summary>
        /// HP login and account creation stop early when this returns false; the other providers do
        /// not call it.
        /// </summary>
        internal virtual bool PortCheckerWrapper()
        {
            return HttpUtil.portChecker(_dialogService);
        }
        /// <summary>
        /// Provider code 1 is stored and analytics is sent before the port check, so the attempt is
        /// recorded even when the check fails and nothing is published.
        /// </summary>
        public void HPLoginAction()
        {
            store.SignInAttemptEventValue = 1;
            SendLoginActionAnalytics();
            if (!PortCheckerWrapper())
            {
                return;
            }
            IsAccountLogin = true;
            IsWechatLogin = false;
            LoginAction = "HPLogin";
            _eventAggregator.GetEvent<Events.Internal.SignInEvent>().Publish("HPLogin");
            IsTabbable = false;
        }

        /// <summary>
        /// Facebook, Google and Microsoft use codes 2, 3 and 4, skip the port check, and leave
        /// IsTabbable and the WeChat and account flags unchanged.
        /// </summary>
        public void FacebookLoginAction()
        {
            store.SignInAttemptEventValue = 2;
            SendLoginActionAnalytics();
            LoginAction = "FacebookLogin";
            _eventAggregator.GetEvent<Events.Internal.SignInEvent>().Publish("FacebookLogin");
        }

        public void GoogleLoginAction()
        {
            store.SignInAttemptEventValue = 3;
            SendLoginActionAnalytics();
            LoginAction = "GoogleLogin";
            _eventAggregator.GetEvent<Events.Internal.SignInEvent>().Publish("GoogleLogin");
        }

        public void MicrosoftLoginAction()
        {
            store.SignInAttemptEventValue = 4;
            SendLoginActionAnalytics();
            LoginAction = "MicrosoftLogin";
            _eventAggregator.GetEvent<Events.Internal.SignInEvent>().Publish("MicrosoftLogin");
        }

        /// <summary>
        /// Uses code 5; besides the button, the constructor and OnSignedOutEvent call this method
        /// directly.
        /// </summary>
        public void WeChatLoginAction()
        {
            store.SignInAttemptEventValue = 5;
            SendLoginActionAnalytics();
            IsAccountLogin = false;
            IsWechatLogin = true;
            LoginAction = "WechatLogin";
            _eventAggregator.GetEvent<Events.Internal.SignInEvent>().Publish("WechatLogin");
        }

        /// <summary>
        /// As in HPLoginAction, analytics runs first, so a failed port check still records the
        /// sign-up attempt; the SignUpEvent carries no payload.
        /// </summary>
        public void CreateHPAccountAction()
        {
            SendSignUpActionAnalytics();
            if (!PortCheckerWrapper())
            {
                return;
            }
            _eventAggregator.GetEvent<Events.Internal.SignUpEvent>().Publish();
            IsTabbable = false;
        }
        /// <summary>
        /// Sets IsSignUp to false and reports the provider code the caller has just stored; any
        /// exception from analytics is swallowed, so the caller's SignInEvent is still published.
        /// </summary>
        internal virtual void SendLoginActionAnalytics()
        {
            store.IsSignUp = false;
            try 
            { 
                this.AnalyticsBridgeWrapper.AccountSignInAttemptReturningOrNewWrapper(store.SignInAttemptEventValue);
            }
            catch (Exception)
            {
                //added fix to prevent crash for random analytics error
            }
        }

        /// <summary>
        /// Reports code 0 with IsSignUp set to true; the returned value gets ConfigureAwait(false)
        /// but is not awaited, so the method does not wait for the analytics call to finish.
        /// </summary>
        internal virtual void SendSignUpActionAnalytics()
        {
            store.IsSignUp = true;
            try
            {
                this.AnalyticsBridgeWrapper.AccountSignInAttemptReturningOrNewWrapper(0).ConfigureAwait(false);
            }
            catch (Exception)
            {
                //added fix to prevent crash for random analytics error
            }
        }
    }
}
