/*
 * Runs the login modal by reacting to aggregator events and updating the modal visibility flags. A
 * sign-in or sign-up choice publishes CaptureLoginEvent and hides the login modal, except on the
 * China WeChat WebView2 path. It then blocks until UnifiedHTTPListener has handled the option on a
 * thread-pool task. The completion and error handlers send analytics, clear store.IsSignUp and
 * drop their subscriptions. CloseModal and CloseTransientHandler remove subscriptions, and the
 * latter also stops the listener. The CommonStore field is read for feature flags and written for
 * IsLoggedIn and IsSignUp.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Prism;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json.Linq;
using Prism.Services.Dialogs;
using IXVEVO.UnifiedLogin.Extensions;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    public class LoginControlViewModel : BindableBase
    {
        #region PrivateProperties
        private BaseOAuthClient _clientConfig;

        /// <summary>
        /// Created in the constructor; every use is null-checked, so a null value skips the
        /// listener calls.
        /// </summary>
        internal UnifiedHTTPListener _unifiedHTTPLister;

        private IEventAggregator _eventAggregator;

        private readonly IDialogService _dialogService;

        /// <summary>
        /// The login modal starts as showing; the three nullable flags start as null rather than
        /// false.
        /// </summary>
        private bool _isLoginModalViewShowing = true;

        private bool? _isTransitionModalViewShowing;

        private bool? _isProgressModalViewShowing;

        private bool? _isErrorModalViewShowing;

        /// <summary>
        /// Set only by ErrorEventHandler and never cleared in this class.
        /// </summary>
        private bool _isErrorThrown;

        /// <summary>
        /// Last option chosen, or "signUp"; CloseTransientHandler stops the listener only when this
        /// is non-null, meaning some option was started.
        /// </summary>
        internal string loginOption;

        AnalyticsBridge _analyticsBridge;

        /// <summary>
        /// Supplies the China and WeChat flags, IsSocialPlatformEnabled and
        /// SignInAttemptEventValue, and receives IsLoggedIn and IsSignUp.
        /// </summary>
        CommonStore store = new CommonStore();

        #endregion

        #region PublicProperties

        /// <summary>
        /// Gets or sets ClientConfig
        /// </summary>
        public BaseOAuthClient ClientConfig
        {
            get { return _clientConfig; }
            set { SetProperty(ref _clientConfig, value); }
        }

        /// <summary>
        /// Gets or sets IsLoginModalViewShowing
        /// </summary>
        public bool IsLoginModalViewShowing
        {
            get { return _isLoginModalViewShowing; }
            set { SetProperty(ref _isLoginModalViewShowing, value); }
        }

        /// <summary>
        /// Gets or sets IsTransitionModalViewShowing
        /// </summary>
        public bool? IsTransitionModalViewShowing
        {
            get { return _isTransitionModalViewShowing; }
            set { SetProperty(ref _isTransitionModalViewShowing, value); }
        }

        /// <summary>
        /// Gets or sets IsProgressModalViewShowing
        /// </summary>
        public bool? IsProgressModalViewShowing
        {
            get { return _isProgressModalViewShowing; }
            set { SetProperty(ref _isProgressModalViewShowing, value); }
        }

        /// <summary>
        /// Gets or sets IsErrorModalViewShowing
        /// </summary>
        public bool? IsErrorModalViewShowing
        {
            get { return _isErrorModalViewShowing; }
            set { SetProperty(ref _isErrorModalViewShowing, value); }
        }

        /// <summary>
        /// Gets or sets error
        /// </summary>
        public bool IsErrorThrown
        {
            get { return _isErrorThrown; }
            set { SetProperty(ref _isErrorThrown, value); }
        }

        public IInputElement CommandTarget { get; set; }

        public ICommand Command { get; set; }

        #endregion

        internal UnifiedHTTPListener UnifiedHTTPListenerWrapper
        {
            get
            {
                return _unifiedHTTPLister;
            }
            set
            {
                _unifiedHTTPLister = value;
            }
        }

        internal AnalyticsBridge AnalyticsBridgeWrapper
        {
            get
            {
                return _analyticsBridge;
            }
            set
            {
                _analyticsBridge = value;
            }
        }

        #region LifeCycleMethod

        /// <summary>
        /// Removes only the sign-in, sign-up and transition subscriptions, then publishes
        /// CloseModal with false, which LoginDialogControlViewModel treats as a non-logout close.
        /// </summary>
        public void CloseModal()
        {
            _eventAggregator.GetEvent<SignInEvent>().Unsubscribe(SignInEventHandler);
            _eventAggregator.GetEvent<SignUpEvent>().Unsubscribe(launchSignUpBrowserHandler);
            _eventAggregator.GetEvent<TransitionModalStateChangedEvent>().Unsubscribe(SetTransitionModalViewHandler);
            _eventAggregator.GetEvent<CloseModal>().Publish(false);
        }
        /// <summary>
        /// LoginControlViewModel constructor
        /// </summary>
        /// <param name="eventAggregator"></param>
        public LoginControlViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
            AnalyticsBridgeWrapper = new AnalyticsBridge();
            UnifiedHTTPListenerWrapper = new UnifiedHTTPListener(_eventAggregator);
            // Gives the singleton cache the aggregator before any handler here can run.
            HPLoginDataCache.Instance.SetUpEventAggregator(eventAggregator);

            // Every subscription below is delivered on the UI thread and held by weak reference.
            eventAggregator.GetEvent<SignInEvent>().Unsubscribe(SignInEventHandler);
            eventAggregator.GetEvent<SignInEvent>().Subscribe(SignInEventHandler, ThreadOption.UIThread, false);
            
            eventAggregator.GetEvent<SignUpEvent>().Unsubscribe(launchSignUpBrowserHandler);
            eventAggregator.GetEvent<SignUpEvent>().Subscribe(launchSignUpBrowserHandler, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<LoginCompletedEvent>().Unsubscribe(SuccessfulSignInHandler);
            eventAggregator.GetEvent<LoginCompletedEvent>().Subscribe(SuccessfulSignInHandler, ThreadOption.UIThread, false);
            
            eventAggregator.GetEvent<CloseTransientModalEvent>().Unsubscribe(CloseTransientHandler);
            eventAggregator.GetEvent<CloseTransientModalEvent>().Subscribe(CloseTransientHandler, ThreadOption.UIThread, false);
            
            eventAggregator.GetEvent<SetErrorToDefualtEvent>().Unsubscribe(ErrorEventHandler);
            eventAggregator.GetEvent<SetErrorToDefualtEvent>().Subscribe(ErrorEventHandler, ThreadOption.UIThread, false);
            eventAggregator.GetEvent<TransitionModalStateChangedEvent>().Unsubscribe(SetTransitionModalViewHandler);
            eventAggregator.GetEvent<TransitionModalStateChangedEvent>().Subscribe(SetTransitionModalViewHandler, ThreadOption.UIThread, false);

            eventAggregator.GetEvent<SignedOutEvent>().Unsubscribe(OnSignedOutEvent);
            eventAggregator.GetEvent<SignedOutEvent>().Subscribe(OnSignedOutEvent, ThreadOption.UIThread, false);
        }

        /// <summary>
        /// A sign-out from account deletion leaves the modal open; any other sign-out closes it
        /// with true, which suppresses the dialog's sign-in-cancel analytics.
        /// </summary>
        private void OnSignedOutEvent(LogoutCompletedEventParams logoutCompletedEventParams)
        {
            if(!logoutCompletedEventParams.IsDeleteAccountLogout)
            {
                _eventAggregator.GetEvent<CloseModal>().Publish(true);
            }
        }

        /// <summary>
        /// A null state is passed through unchanged.
        /// </summary>
        private void SetTransitionModalViewHandler(bool? viewState)
        {
            IsTransitionModalViewShowing = viewState;
        }

        /// <summary>
        /// Sign-in button click event handler to generate and open URL.
        /// </summary>
        /// <param name="selectedSignInEvent"></param>
        private void SignInEventHandler(string selectedSignInEvent)
        {
            Log.Info("LoginControlVM:SignInEventHandler: sign-in event, close modal");
            // Published before the listener starts so HPLoginTransitionViewModel can record the
            // option for a retry.
            _eventAggregator.GetEvent<CaptureLoginEvent>().Publish(selectedSignInEvent);

            
            // Only when in China with both WeChat flags on does the login modal stay visible; in
            // every other case it is hidden.
            if(store.IsInChina && (store.IsWeChatEnabled && store.IsWELVAVELWeChatWebView2Enabled))
            {
                Log.Info("Skipping Transition due to Wechat WebView2 on Sign In");
            }
            else
            {  
               IsLoginModalViewShowing = false;
            }
            loginOption = selectedSignInEvent;
            // Only these five strings reach the listener, each passed again as the provider; any
            // other value is stored in loginOption but starts nothing.
            switch (this.loginOption)
            {
                case "HPLogin":
                    LoginListernerHandler(selectedSignInEvent, "HPLogin");
                    break;
                case "GoogleLogin":
                    LoginListernerHandler(selectedSignInEvent, "GoogleLogin");
                    break;
                case "FacebookLogin":
                    LoginListernerHandler(selectedSignInEvent, "FacebookLogin");
                    break;
                case "MicrosoftLogin":
                    LoginListernerHandler(selectedSignInEvent, "MicrosoftLogin");
                    break;
                case "WechatLogin":
                    LoginListernerHandler(selectedSignInEvent, "WechatLogin");
                    break;
            }
        }

        internal virtual void LoginListernerHandler(string selectedSignInEvent, string acrloginprovider)
        {
            if (UnifiedHTTPListenerWrapper != null)
            {
                
                // Wait blocks the calling thread, the UI thread for event deliveries, until the
                // work completes; a failure surfaces as an AggregateException.
                Task.Run(() => UnifiedHTTPListenerWrapper.ListenerHandler(selectedSignInEvent, acrloginprovider)).Wait();
            }
        }
        /// <summary>
        /// Sign-up button click event handler to generate and open up CCS sign-up URL.
        /// </summary>
        private void launchSignUpBrowserHandler()
        {
            // Same visibility rule as sign-in.
            if (store.IsInChina && (store.IsWeChatEnabled && store.IsWELVAVELWeChatWebView2Enabled))
            { 
                Log.Info("Skipping Transition due to Wechat WebView2 on Sign Up");
            }
            else
            {  
                IsLoginModalViewShowing = false;
            }

            // "signUp" is the exact value HPLoginTransitionViewModel compares against to republish
            // SignUpEvent on retry.
            loginOption = "signUp";
            _eventAggregator.GetEvent<CaptureLoginEvent>().Publish(loginOption);
            if (UnifiedHTTPListenerWrapper != null)
            {
                // Sign-up passes no provider.
                Task.Run(() => UnifiedHTTPListenerWrapper.ListenerHandler(loginOption, null)).Wait();
            }
        }

        /// <summary>
        /// CloseTransientHandler
        /// </summary>
        private void CloseTransientHandler()
        {
            // Drops five handlers but keeps the TransitionModalStateChangedEvent and
            // SignedOutEvent subscriptions.
            _eventAggregator.GetEvent<SignInEvent>().Unsubscribe(SignInEventHandler);
            _eventAggregator.GetEvent<SignUpEvent>().Unsubscribe(launchSignUpBrowserHandler);
            _eventAggregator.GetEvent<CloseTransientModalEvent>().Unsubscribe(CloseTransientHandler);
            _eventAggregator.GetEvent<LoginCompletedEvent>().Unsubscribe(SuccessfulSignInHandler);
            _eventAggregator.GetEvent<SetErrorToDefualtEvent>().Unsubscribe(ErrorEventHandler);
            if (loginOption != null && UnifiedHTTPListenerWrapper != null)
            {
                Task.Run(() => UnifiedHTTPListenerWrapper.StopListening()).Wait();
            }
        }

        /// <summary>
        /// Successful sign-in handler
        /// </summary>
        /// <param name="payload"></param>
        private void SuccessfulSignInHandler(LoginCompletedEventParams payload)
        {
            // LoginDialogControlViewModel skips the sign-in-cancel event when its CommonStore
            // reports IsLoggedIn.
            store.IsLoggedIn = true;
            IsProgressModalViewShowing = false;
            try
            {
                if(store.IsSignUp)
                {
                    // The returned awaitable is not awaited, so the catch below sees only
                    // exceptions thrown synchronously by the call.
                    AnalyticsBridgeWrapper.AccountSignUpOrInWrapper(AnalyticsLibraryEnums.EventActionNames.SignUpResponse, AnalyticsLibraryEnums.EventLabelNames.success, false, "", 0).ConfigureAwait(false);
                }
                else
                {
                    // Sign-in reports the store's attempt value, whereas sign-up reports 0.
                    AnalyticsBridgeWrapper.AccountSignUpOrInWrapper(AnalyticsLibraryEnums.EventActionNames.SignInResponse,
                                                                    AnalyticsLibraryEnums.EventLabelNames.success,
                                                                    false, "", store.SignInAttemptEventValue).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                // The null-conditional call sends nothing when no logger instance exists.
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{e.StackTrace} : Exception during SuccessfulSignInHandler : {e}");
            }
            // Only sign-in and completion are dropped here; sign-up, close-transient and error
            // handlers stay subscribed.
            _eventAggregator.GetEvent<SignInEvent>().Unsubscribe(SignInEventHandler);
            _eventAggregator.GetEvent<LoginCompletedEvent>().Unsubscribe(SuccessfulSignInHandler);
            _eventAggregator.GetEvent<reportOnlineStateEvent>().Publish();
            // Cleared after the analytics branch that reads it, so the next attempt defaults to
            // sign-in reporting.
            store.IsSignUp = false;

            // The dialog opens only when the feature is on and a social media name is returned;
            // the formatted text becomes the parameter key, with a null value.
            if (store.IsSocialPlatformEnabled)
            {
                string signedInSocialMedia = store.GetSignedInSocialMedia();
                if (signedInSocialMedia != null)
                {
                    _dialogService.ShowDialog("ConnectSocialMediaModal", new DialogParameters { { String.Format(Resources.ConnectSocialMediaText, signedInSocialMedia), null } }, null);

                }
            }
        }

        /// <summary>
        /// Error event handler. If error is thrown, display error modal and return to login.
        /// </summary>
        private void ErrorEventHandler(string errorMessage)
        {
            // Hides transition and progress but leaves IsLoginModalViewShowing as it is.
            IsErrorThrown = true;
            IsTransitionModalViewShowing = false;
            IsProgressModalViewShowing = false;

            // Track Sign in response Info event with error
            try
            {
                if(store.IsSignUp)
                {
                    AnalyticsBridgeWrapper.AccountSignUpOrInWrapper(AnalyticsLibraryEnums.EventActionNames.SignUpResponse, AnalyticsLibraryEnums.EventLabelNames.error, false, errorMessage, 0).ConfigureAwait(false);
                }
                else
                {
                    AnalyticsBridgeWrapper.AccountSignUpOrInWrapper(AnalyticsLibraryEnums.EventActionNames.SignInResponse, AnalyticsLibraryEnums.EventLabelNames.error, false, errorMessage, store.SignInAttemptEventValue).ConfigureAwait(false);
                }
            }
            catch (Exception)
            {

            }
            // Cleared after the analytics branch reads it; any analytics failure above is
            // swallowed, so this reset still runs.
            store.IsSignUp = false;
            // Drops the same five handlers as CloseTransientHandler, so this instance ignores
            // further sign-in, sign-up and error events.
            _eventAggregator.GetEvent<SignInEvent>().Unsubscribe(SignInEventHandler);
            _eventAggregator.GetEvent<SignUpEvent>().Unsubscribe(launchSignUpBrowserHandler);
            _eventAggregator.GetEvent<LoginCompletedEvent>().Unsubscribe(SuccessfulSignInHandler);
            _eventAggregator.GetEvent<CloseTransientModalEvent>().Unsubscribe(CloseTransientHandler);
            _eventAggregator.GetEvent<SetErrorToDefualtEvent>().Unsubscribe(ErrorEventHandler);
        }

        #endregion

    }
}
