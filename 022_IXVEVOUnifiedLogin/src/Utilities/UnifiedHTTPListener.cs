/*
 * Runs the desktop side of a browser-based OAuth authorization-code sign-in and sign-out. It
 * builds the authorization or logout URL, opens it in the system browser or hands it to a WebView2
 * host through an event, and waits on a localhost HttpListener for the redirect. ListenerHandler
 * is the entry point: it records the option, starts the listener on a port, and picks the HPBP,
 * OneCloud or WechatLogin form of the URL. A background loop started by StartListening passes each
 * incoming request to ListenerCallback, which checks the returned state and then runs
 * CompleteLogin or completeSignOut. Those methods answer the browser, update CommonStore and app
 * settings, publish Prism events, and call StopListening. Because the state, loginOption, port and
 * listener fields are shared, ListenerHandler must run before a redirect arrives.
 */
using IXVEVO.Omen.Logger;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Storage;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json.Linq;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using XamlAnimatedGif;
using Windows.ApplicationModel.Activation;
using IXVEVO.UnifiedLogin.Utilities.DeviceRegistration;
using Ixvevo.Omen.AnalyticsLibrary.APIs;

namespace IXVEVO.UnifiedLogin.Utilities
{
    /// <summary>
    /// The launching call writes the fields below, and the callback reads them later on a
    /// thread-pool thread.
    /// </summary>
    public class UnifiedHTTPListener
    {
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Holds the random value placed in the outgoing URL; ListenerCallback rejects any redirect
        /// whose state differs. ListenerHandler and GetWelvavelUrl both regenerate it, so only the
        /// latest request can succeed.
        /// </summary>
        private string state;
        /// <summary>
        /// The port the listener tries first. startListener may move it up after a failure, and
        /// ListenerHandler copies the result into the client config so the redirect URI matches.
        /// </summary>
        private int port;
        /// <summary>
        /// Set by StartListening only after http.Start succeeds, and cleared by StopListening;
        /// startListener keeps looping until it is true.
        /// </summary>
        private bool foundPort = false;
        /// <summary>
        /// Replaced with a new instance for sign-out and after a start failure, and reassigned from
        /// the callback's AsyncState.
        /// </summary>
        private HttpListener http;
        /// <summary>
        /// Recreated on each StartListening call. Cancelling it ends the accept loop and makes
        /// ListenerCallback return before touching its argument.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private CancellationToken _cancellationToken;

        /// <summary>
        /// Its flags (migration, sign-out progress, country, analytics type) steer most branches
        /// below.
        /// </summary>
        CommonStore store = new CommonStore();
        private BaseOAuthClient _clientConfig;
        public BaseOAuthClient ClientConfigWrapper { get { return _clientConfig; } internal set { _clientConfig = value; } }
        private AppSettingsHelper _appSettingsHelper = new AppSettingsHelper();
        /// <summary>
        /// Holds "signIn", "signUp" or "signOut" as passed to ListenerHandler. ListenerCallback
        /// routes on it and answers 404 when it is null.
        /// </summary>
        private string loginOption;
        private readonly AccountInfoHelper _accountInfoHelper;

        /// <summary>
        /// When HttpListener is not supported, the constructor returns at once. That leaves the
        /// listener, aggregator, client config and account helper null, so every later call depends
        /// on this check having passed.
        /// </summary>
        public UnifiedHTTPListener(IEventAggregator eventAggregator)
        {

            if (!HttpListener.IsSupported)
                return;

            http = new HttpListener();
            _eventAggregator = eventAggregator;
            port = ConstantsUnifiedLogin.DEFAULT_PORT;
            CommonStore _store = new CommonStore();
            // The client config starts on the current server stack with fixed "us" and "en"
            // values; RedirectClientID later overwrites its ClientID for each login path.
            _clientConfig = new WELVAVELClientConfig(_store.CurrentServerStack, "us", "en", false);
            _accountInfoHelper = new AccountInfoHelper();
        }

        /// <summary>
        /// Replaces the aggregator used by every event published below, including events from
        /// callbacks already in flight.
        /// </summary>
        public void SetEventAggrigator(IEventAggregator eventAggrigator)
        {
            _eventAggregator = eventAggrigator;
        }
        /// <summary>
        /// Chooses the ClientID for the next authorization URL from the migration flag, the
        /// WechatLogin choice, the server stack and the country code. A combination with no case
        /// keeps the ClientID as it was. Examples are a Dev stack on the WechatLogin path, or a
        /// non-"cn" country with migration off.
        /// </summary>
        private void RedirectClientID(bool isWechatLogin)
        {
            CommonStore currentStore = new CommonStore();
            // The migration flag comes from the shared store field, while the stack and country
            // come from a freshly created CommonStore instance.
            if (store.OneCloudMigrationEnabled)
            {
                if (isWechatLogin)
                {
                    switch (currentStore.CurrentServerStack)
                    {
                        case ServerStack.Staging:
                            _clientConfig.ClientID = _clientConfig.GetHPBPChinaSocialLoginDevStagingClientId();
                            break;
                        case ServerStack.Production:
                            _clientConfig.ClientID = _clientConfig.GetHPBPChinaSocialLoginProdClientId();
                            break;
                    }
                }
                else
                {
                    switch (currentStore.CurrentServerStack)
                    {
                        case ServerStack.Dev:
                            _clientConfig.ClientID = _clientConfig.GetOCSocialLoginDevClientId();
                            break;
                        case ServerStack.Staging:
                            _clientConfig.ClientID = _clientConfig.GetOCSocialLoginStagingClientId();
                            break;
                        case ServerStack.Production:
                            _clientConfig.ClientID = _clientConfig.GetOCSocialLoginProdClientId();
                            break;
                    }
                }                
            }
            else
            {
                if (isWechatLogin)
                {
                    switch (currentStore.CurrentServerStack)
                    {
                        case ServerStack.Staging:
                            _clientConfig.ClientID = _clientConfig.GetHPBPChinaSocialLoginDevStagingClientId();
                            break;
                        case ServerStack.Production:
                            _clientConfig.ClientID = _clientConfig.GetHPBPChinaSocialLoginProdClientId();
                            break;
                    }
                }
                else if (currentStore.CountryCode.ToLower() == "cn") // CN but no WeChat login
                {
                    switch (currentStore.CurrentServerStack)
                    {
                        case ServerStack.Staging:
                            _clientConfig.ClientID = _clientConfig.GetHPBPNoSocialLoginDevStagingClientId();
                            break;
                        case ServerStack.Production:
                            _clientConfig.ClientID = _clientConfig.GetHPBPNoSocialLoginProdClientId();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the authorization-code request URL and appends Idp_url as extra query text; with
        /// the default empty Idp_url the result ends in a bare "&amp;". It also generates a new
        /// state, replacing the one ListenerHandler just made, so this URL's value is the one the
        /// callback must match.
        /// </summary>
        public string GetWelvavelUrl(string Idp_url = "", string acrloginprovider = "")
        {
            state = HttpUtil.RandomNumberBase64urlEncoding(32);
            // The port must already be set through SetPort. ListenerHandler does that after
            // startListener, so the browser returns to the port actually bound. The "/login" path
            // falls under the listener's root prefix.
            var redirectUri = $"http://localhost:{_clientConfig.Port}/login";

            string welvaVelUrl; 
            
            // WechatLogin is checked before the migration flag, so it wins even when
            // OneCloudMigrationEnabled is true, and then gets the extra oc_token parameter.
            if (!String.IsNullOrEmpty(acrloginprovider) && acrloginprovider == "WechatLogin")
            {
                Log.Info("WeChat Login called: ");
                RedirectClientID(true);
                welvaVelUrl = _clientConfig.HPBPWechatAuthUrl() +
                          "?response_type=code" +
                          "&client_id=" + _clientConfig.ClientID +
                          "&redirect_uri=" + redirectUri +
                          "&scope=" + _clientConfig.Scope +
                          "&state=" + HttpUtility.UrlEncode(state) +
                          "&max_age=28800" +
                          "&theme_id=omen";
                if (store.OneCloudMigrationEnabled)
                {
                    welvaVelUrl += "&oc_token=true";
                }               
            }
            else if (store.OneCloudMigrationEnabled)
            {
                Log.Info("OneCloud Login called: ");
                RedirectClientID(false);
                Log.Info($"CountryCode {store.CountryCode}, Stack {store.CurrentServerStack}");
                // The OneCloud URL needs a config ID derived from country and stack, and it uses
                // scope "openid" instead of the client's Scope.
                _clientConfig.OC_ConfigID = _clientConfig.GetConfigId(store.CountryCode, store.CurrentServerStack);
                Log.Info("OneCloud Login called: OC_ConfigID " + _clientConfig.OC_ConfigID);
                string OC_Scope = "openid";
                welvaVelUrl = _clientConfig.OCAuthUrl() +
                          "?response_type=code" +
                          "&client_id=" + _clientConfig.ClientID +
                          "&redirect_uri=" + redirectUri +
                          "&scope=" + OC_Scope +
                          "&config_id=" + _clientConfig.OC_ConfigID +
                          "&state=" + HttpUtility.UrlEncode(state) +
                          "&max_age=28800" +
                          "&theme_id=omen";
            }
            else
            {
                Log.Info("HPBP Login called: ");
                RedirectClientID(false);
                welvaVelUrl = _clientConfig.HPBPAuthUrl() +
                          "?response_type=code" +
                          "&client_id=" + _clientConfig.ClientID +
                          "&redirect_uri=" + redirectUri +
                          "&scope=" + _clientConfig.Scope +
                          "&state=" + HttpUtility.UrlEncode(state) +
                          "&max_age=28800" +
                          "&theme_id=omen";

            }
            Log.Info("Login called for clientId: " + _clientConfig.ClientID);
            return welvaVelUrl + "&" + Idp_url;
        }

        /// <summary>
        /// Before opening URL in external browser
        /// </summary>
        /// <param name="option">whether to login or logout</param>
        public virtual void ListenerHandler(string option, string acrval = null)
        {
            // The order matters. The option and state are recorded and the listener started before
            // any URL leaves the app, so a fast redirect finds both ready. SetPort then passes on
            // whichever port startListener settled on.
            loginOption = option;
            state = HttpUtil.RandomNumberBase64urlEncoding(32);
            string httpRequest = "";
            string Idp_url = string.Empty;
            startListener(port);
            _clientConfig.SetPort(port);
            Log.Info($"Acr_Value: {acrval}, current signout: {store.IsSignoutInProgress}");

            // A sign-out starts only when none is in progress. A repeated "signOut" while the flag
            // is set falls into the sign-in branch, which clears the flag and turns loginOption
            // into "signIn", so the callback treats the redirect as a login.
            if (option == "signOut" && !store.IsSignoutInProgress)
            {
                store.IsSignoutInProgress = true;
                // Idp_url is still empty here, so the logout URL ends in "&". GetWelvavelUrl is
                // not called on this path, so the state is the value generated at the top of this
                // method.
                httpRequest = _clientConfig.GetLogoutUrl() +
                              "?post_logout_redirect_uri=" + _clientConfig.GetEncodedRedirectUrl() +
                              "&state=" + HttpUtility.UrlEncode(state) + "&" + Idp_url;
                Log.Info("IDPURL: " + httpRequest);
            }
            else
            {
                store.IsSignoutInProgress = false;
                if (loginOption == "signOut")
                    loginOption = "signIn";
                // && binds tighter than ||, so this reads as (acrval is "WechatLogin") or
                // (migration off). Example: migration on with "GoogleLogin" goes to OC_GetIDPURL,
                // while migration on with "WechatLogin", or migration off with any value, goes to
                // GetIDPURL.
                if (!String.IsNullOrEmpty(acrval) && acrval == "WechatLogin" || !store.OneCloudMigrationEnabled)
                {
                    GetIDPURL(acrval, ref Idp_url);
                }
                else
                {
                    OC_GetIDPURL(acrval, ref Idp_url);
                }
                httpRequest = GetWelvavelUrl(Idp_url, acrval);

                // Both options ask for consent. "signUp" adds target=create, while sign-in adds
                // target=federation only when migration is on.
                if (option == "signUp")
                {
                    httpRequest += "&prompt=consent&target=create";
                    Log.Info("IDPURLSIGNUP: " + httpRequest);
                }
                else
                {
                    httpRequest += "&prompt=consent";
                    if (store.OneCloudMigrationEnabled)
                    {
                        httpRequest += "&target=federation";
                    }
                    Log.Info("IDPURLSIGNIN: " + httpRequest);
                }                
            }
            // The WebView2 route needs its flag on and a store country of "cn" in any case. The
            // IsSignoutInProgress value passed here is true only when this call started a
            // sign-out.
            if (store.IsWELVAVELWeChatWebView2Enabled && store.CountryCode.ToLower() == "cn")
            {
                LaunchExternalWebView2(httpRequest, store.IsSignoutInProgress);
            }
            else
            {
                LaunchExternalBrowser(httpRequest);
            }
        }
        /// <summary>
        /// Hands the URL to a WebView2 host through Prism events instead of starting a process,
        /// choosing the logout or login event by isSignOut. Exceptions while publishing are logged,
        /// not rethrown.
        /// </summary>
        internal virtual void LaunchExternalWebView2(string httpRequest, bool isSignOut)
        {
           try
            {
                if (isSignOut)
                {
                    _eventAggregator.GetEvent<WebView2LogoutEvent>().Publish(httpRequest); 
                }

                else
                {
                    _eventAggregator.GetEvent<WebView2LoginEvent>().Publish(httpRequest);
                }
            } 
            catch(Exception ex)
            {
                Log.Error("Error starting external WebView2: " + ex.Message + ", " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the URL with the shell's default handler. A success breaks out at once; each
        /// failure increments retry, and the loop repeats while retry is below 3, so there are at
        /// most three attempts. Example: three failures give retry 1, 2, 3, the loop ends with no
        /// browser open, and no error reaches the caller.
        /// </summary>
        internal virtual void LaunchExternalBrowser(string httpRequest)
        {
            int retry = 0;
            do
            {
                try
                {
                    Process.Start(new ProcessStartInfo(httpRequest) { UseShellExecute = true });
                    break;
                }
                catch (Exception ex)
                {
                    retry++;
                    Log.Error("Error starting external browser: " + ex.Message + ", " + ex.StackTrace);
                }
                Log.Info($"LaunchExternalBrowser: retry: {retry}");
            } while (retry > 0 && retry < 3);
        }
        /// <summary>
        /// Uses the installed OS UI culture, not the thread's culture, for example "en-US". An
        /// empty name, as the invariant culture has, falls back to "en-us".
        /// </summary>
        private string GetLanguageCode()
        {
            string defaultCulture = "en-us";
            string currentCulture = CultureInfo.InstalledUICulture.Name;
            if (!string.IsNullOrEmpty(currentCulture))
            {
                defaultCulture = currentCulture;
            }
            return defaultCulture;

        }

        // HPBP
        private void GetIDPURL(string acrval, ref string Idp_url)
        {
            // Builds the extra query text for the HPBP or WechatLogin URL and records the chosen
            // provider in store.CurrentIDPName. A null acrval requests the default connection
            // without an idp_name and leaves CurrentIDPName untouched. Any unlisted value leaves
            // Idp_url as the caller passed it.
            switch (acrval)
            {
                case null:
                    Idp_url = "acr_values=urn:hpbp:welvavel&locale=" + GetLanguageCode();
                    break;

                case "HPLogin":
                    store.CurrentIDPName = "onehp";
                    Idp_url = "idp_name=" + store.CurrentIDPName +
                            "&acr_values=urn:hpbp:welvavel&locale=" + GetLanguageCode();
                    break;

                case "FacebookLogin":
                    store.CurrentIDPName = "facebook";
                    Idp_url = "idp_name=" + store.CurrentIDPName +
                            "&acr_values=urn:hpbp:" + _clientConfig.HorizonConnectionName +
                            "&locale=" + GetLanguageCode();
                    break;

                case "GoogleLogin":
                    store.CurrentIDPName = "google";
                    Idp_url = "idp_name=" + store.CurrentIDPName +
                            "&acr_values=urn:hpbp:" + _clientConfig.HorizonConnectionName +
                            "&locale=" + GetLanguageCode();
                    break;

                case "MicrosoftLogin":
                    store.CurrentIDPName = "azure";
                    Idp_url = "idp_name=" + store.CurrentIDPName +
                            "&acr_values=urn:hpbp:" + _clientConfig.HorizonConnectionName +
                            "&locale=" + GetLanguageCode();
                    break;

                case "WechatLogin":
                    store.CurrentIDPName = "wechat";
                    string connectionName;
                    // With either web-based WeChat flag on, the connection is the client's
                    // HorizonConnectionName; otherwise it is the provider name itself, giving
                    // acr_values=urn:hpbp:wechat.
                    if (store.IsWELVAVELWeChatWebView2Enabled || store.IsWELVAVELWeChatWebEnabled)
                    {
                        connectionName = _clientConfig.HorizonConnectionName;
                    }
                    else
                    {
                        connectionName = store.CurrentIDPName;
                    }
                    // wechat login does not have language code passing with url, so we need to hard code it here.
                    Idp_url = "idp_name=" + store.CurrentIDPName +
                            "&acr_values=urn:hpbp:" + connectionName +
                            "&locale=zh-cn";
                    break;
            }
        }




        // OMEN CLOUD
        private void OC_GetIDPURL(string acrval, ref string Idp_url)
        {
            // OneCloud takes no acr_values, and the IXVEVO login sends no idp_name. Unlisted
            // values leave Idp_url unchanged.
            switch (acrval)
            {
                // null and "HPLogin" produce the same text and differ only in "HPLogin" setting
                // CurrentIDPName. No "WechatLogin" case is needed here because ListenerHandler
                // routes that value to GetIDPURL.
                case null:
                    Idp_url = "locale=" + GetLanguageCode();
                    break;

                case "HPLogin":
                    store.CurrentIDPName = "onehp";
                    Idp_url = "locale=" + GetLanguageCode();
                    break;

                case "FacebookLogin":
                    store.CurrentIDPName = "facebook";
                    Idp_url = "idp_name=" + store.CurrentIDPName +
                            "&locale=" + GetLanguageCode();
                    break;

                case "GoogleLogin":
                    store.CurrentIDPName = "google";
                    Idp_url = "idp_name=" + store.CurrentIDPName +
                            "&locale=" + GetLanguageCode();
                    break;

                case "MicrosoftLogin":
                    store.CurrentIDPName = "azure";
                    Idp_url = "idp_name=" + store.CurrentIDPName +
                            "&locale=" + GetLanguageCode();
                    break;
            }
        }

        /// <summary>
        /// Binds the listener to the root of localhost on the given port and starts a background
        /// loop that accepts one request per iteration. A Start failure is logged and swallowed,
        /// leaving foundPort false so startListener keeps trying. The prefix added before that
        /// failure stays in the collection.
        /// </summary>
        public void StartListening(int port)
        {
            // A new source on each call means a cancellation from an earlier StopListening does
            // not stop this loop.
            _cancellationTokenSource = new CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;
            http.Prefixes.Add(setListenerRedirectURI(port));
            try
            {
                http.Start();
            }
            catch (Exception ex)
            {
                Log.Error("Error starting HTTPListener: " + ex.Message);
                return;
            }
            foundPort = true;
            // Passing the token to Task.Run only keeps the task from starting if it is already
            // cancelled. The loop polls the token between requests, and exceptions from a single
            // accept are discarded, so one bad request does not end listening.
            Task.Run(() =>
            {
                while (true)
                {
                    if (_cancellationToken.IsCancellationRequested)
                    {
                        break; // Exit the loop when cancellation is requested
                    }
                    try
                    {
                        NonblockingListener();
                    }
                    catch (Exception)
                    {
                    }
                }
            }, _cancellationToken);
        }

        /// <summary>
        /// After callback code is returned.
        /// </summary>
        public virtual void StopListening()
        {
            // Cancelling first makes the ListenerCallback(null) call below return at its
            // cancellation check instead of dereferencing null. It also makes the accept loop exit
            // at its next check.
            _cancellationTokenSource.Cancel();
            ListenerCallback(null);
            foundPort = false;
            http.Close();
        }

        /// <summary>
        /// Starts one asynchronous accept and blocks the calling background thread until a request
        /// arrives, so the loop in StartListening has at most one accept pending. The listener is
        /// passed as state so the callback can recover it.
        /// </summary>
        public void NonblockingListener()
        {
            var delegateResponse = new AsyncCallback(ListenerCallback);
            var result = http.BeginGetContext(delegateResponse, http);
            result.AsyncWaitHandle.WaitOne();
        }

        /// <summary>
        /// Runs on a thread-pool thread for each incoming request and routes it by loginOption. The
        /// cancellation check must stay first, because StopListening calls this method with null
        /// after cancelling.
        /// </summary>
        public void ListenerCallback(IAsyncResult result)
        {

            if (_cancellationToken.IsCancellationRequested)
            {
                return;
            }

            http = (HttpListener)result.AsyncState;
            var context = http.EndGetContext(result);
            var request = context.Request;
            try
            {
                // With no option recorded, the request is answered with 404 on a separate task.
                if (string.Equals(loginOption, null))
                {
                    Log.Error("Error: no login option specified!");
                    Task.Run(() =>
                    {
                        ReturnNotFound(context);
                    });
                }
                else if (loginOption == "signOut")
                {
                    Log.Info("Complete logout process");
                    completeSignOut(context);
                }
                else
                {

                    // A provider error is reported to the UI with its description, or an empty
                    // string when there is none, and no page is written back to the browser.
                    if (context.Request.QueryString.Get("error") != null)
                    {
                        String errorText = context.Request.QueryString.Get("error");
                        String errorDescription = context.Request.QueryString.Get("error_description");
                        Log.Error("Error during login: " + errorText + ", description: " + errorDescription);
                        _eventAggregator.GetEvent<SetErrorToDefualtEvent>().Publish(String.IsNullOrEmpty(errorDescription) ? "" : errorDescription);
                        return;
                    }

                    // A redirect missing either code or state is only logged; nothing is published
                    // and no response is written from this method.
                    if (context.Request.QueryString.Get("code") == null ||
                        context.Request.QueryString.Get("state") == null)
                    {
                        Log.Error("Error during login: fields missing");
                        return;
                    }
                    else if (context.Request.QueryString.Get("state") != state)
                    {
                        Log.Error("Error during login: request not made by app");
                        string requestIdMsg = String.IsNullOrEmpty(store.CurrentRequestId) ? "" : " Request-Id: " + store.CurrentRequestId;
                        _eventAggregator.GetEvent<SetErrorToDefualtEvent>().Publish("Mismatch in WELVAVEL state parameter." + requestIdMsg);
                        return;
                    }

                    // Only a validated redirect reaches this point. The transition modal is closed
                    // and the code stored in the client config, then CompleteLogin exchanges it on
                    // another task, so this callback returns without waiting.
                    _eventAggregator.GetEvent<TransitionModalStateChangedEvent>().Publish(false);

                    string code = context.Request.QueryString.Get("code");
                    _clientConfig.SetAuthCode(code);
                    Log.Info("Complete login process");
                    Task.Run(() =>
                    {
                        return CompleteLogin(context);
                    });
                }
            }
            catch (HttpListenerException)
            {
                // Ignore exception and continue listening
            }
            // Every early return above skips this launch, so the omenapplication: URI opens only
            // after a routed request or a caught HttpListenerException. The returned operation is
            // not awaited.
            if (store.Descriptor == ConstantsUnifiedLogin.AppDescriptor.OMEN)
            {
                Windows.System.Launcher.LaunchUriAsync(new Uri("omenapplication:"));
            }
        }

        private string setListenerRedirectURI(int port)
        {
            return $"http://localhost:{port}/";
        }

        /// <summary>
        /// Exchanges the stored code for tokens. On success it saves the account, notifies
        /// subscribers and writes a success page to the browser; on failure it clears the session
        /// tokens and writes nothing to the browser. Either way it stops the listener if it is
        /// still running.
        /// </summary>
        public async Task CompleteLogin(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            Log.Info("--> CompleteLogin");

            // This one call covers token retrieval, user creation and the user info fetch, and its
            // boolean result decides the whole branch.
            if (_clientConfig.GetAndSetTokenThenCreateUserThenGetUserInfo())
            {
                Log.Info("CompleteLogin: GetToken successfull");

                AccountInfo currentAccount = _clientConfig.GetAccountInfo();
                _accountInfoHelper.SetAccountInfoToLocalStorage(currentAccount);
                Log.Info("CompleteLogin: user logged in. currentAccountInfo gamerHandle: " + currentAccount.GamerHandle + ", userId:" + currentAccount.UserId + ",horizonId:" + currentAccount.HorizonUserId + ", avatarName: " + currentAccount.AvatarName);
                // Subscribers get the same account just written to local storage, with USER_LOGIN
                // as the reason.
                _eventAggregator.GetEvent<LoginCompletedEvent>().Publish(new LoginCompletedEventParams() { Account = currentAccount, Reason = ConstantsUnifiedLogin.LoginReason.USER_LOGIN });

                string responseString = "<html><head><meta http-equiv='Content - Type' content='text / html; charset = utf - 8'><meta http-equiv='refresh' content='-10;url=https://www.gaming.example/'><link rel='icon' href='data:; base64,iVBORw0KGgo = '></head><body style=\"background-color:white; color:#1B1B1B;font-size:18px;text-align:center;line-height:27px;padding-top:115px;font-weight:300;vertical-align:middle;font-family:IXVEVO Simplified\">" + Resources.LoginSuccessful + "</body></html>";

                byte[] buffer = Encoding.UTF8.GetBytes(responseString);
                // The content length must be the UTF-8 byte count, not the string length, because
                // the localized resource text may contain multi-byte characters.
                response.AddHeader("Content-Type", "text/html; charset=UTF-8");
                response.ContentLength64 = buffer.Length;
                // Write and close failures are swallowed, so a closed browser tab cannot stop the
                // login from being recorded.
                try
                {
                    Log.Info("CompleteLogin: write browser response");
                    await context.Response.OutputStream.WriteAsync(buffer, 0, buffer.Length);
                    context.Response.OutputStream.Close();
                    context.Response.Close();
                    Log.Info("CompleteLogin: done with browser response");
                }
                catch (Exception)
                {
                }
                Log.Info("CompleteLogin: status: logged in");

                try
                {

                    // Device registration runs on its own task unless IsOCC is set, and the
                    // registered-outside-OGH flag becomes true only after registration completes.
                    // The catch below covers only failures to start that task, not exceptions
                    // thrown inside it.
                    if (!store.IsOCC)
                    {
                        Task.Run(async () =>
                        {
                            await DeviceRegistrationHelper.CompleteDeviceRegistration(store.IsHostDeviceType);
                            AppSettingsHelper.SetRegisteredOutsideOGH(true);
                        });

                    }
                    else
                    {
                        AppSettingsHelper.SetRegisteredOutsideOGH(false);
                    }
                }
                catch (Exception exc)
                {
                    Log.Error($"CompleteLogin: Error registering device outside OGH. Error: {exc}");
                }

                // The client config's State becomes "done" only on this success path.
                _clientConfig.State = "done";
            }
            else
            {
                Log.Info("CompleteLogin: GetToken failed");
                Log.Error("Error logging in: unable to get token. Set login status: logged out");
                _appSettingsHelper.SetSessionTokens(string.Empty, string.Empty);
            }

            // StopListening cancels the accept loop and closes the listener, so a later login
            // needs startListener to run again.
            if (http.IsListening)
            {
                StopListening();
            }

            Log.Info("<-- CompleteLogin");
       
        }

        /// <summary>
        /// Sends an empty 404; disposing the response at the end of the using block closes it and
        /// delivers the status. Null-conditional operators keep the log lines from throwing, and
        /// any other exception is logged.
        /// </summary>
        public void ReturnNotFound(HttpListenerContext context)
        {
            try
            {
                Log.Info("Returning 404 for " + context?.Request?.RawUrl);
                using (HttpListenerResponse response = context.Response)
                {
                    response.StatusCode = 404;
                    response.StatusDescription = "Not Found";
                    response.ContentLength64 = 0;
                    Log.Info("Closing response for " + context?.Request?.RawUrl);
                }
                Log.Info("Response closed for " + context?.Request?.RawUrl);
            }
            catch (Exception ex)
            {
                Log.Error("Exception " + ex?.Message + " for " + context?.Request?.RawUrl);
            }
        }

        /// <summary>
        /// Runs when the browser returns from the logout page. It writes a success page and caches
        /// the access token for later revoke calls, except on delete-account logouts. It also
        /// clears login status, device ID and friend UI flags, reports analytics and publishes
        /// SignedOutEvent. A query-string error is logged and reported, but the local sign-out
        /// still continues. Because the method is async void, ListenerCallback cannot catch its
        /// exceptions.
        /// </summary>
        public async void completeSignOut(HttpListenerContext context)
        {
            // The delete flag is read before the else branch resets it, so SignedOutEvent at the
            // end still carries the original value.
            var deleteUser = store.IsDeleteUserLogOut;
            HttpListenerResponse responseObj = context.Response;
            string responseString = "<html><head><meta http-equiv='Content - Type' content='text / html; charset = utf - 8'><meta http-equiv='refresh' content='-10;url=https://www.gaming.example/'><link rel='icon' href='data:; base64,iVBORw0KGgo = '></head><body style=\"background-color:white; color:#1B1B1B;font-size:18px;text-align:center;line-height:27px;padding-top:115px;font-weight:300;vertical-align:middle;font-family:IXVEVO Simplified\">" + Resources.LogoutSuccessful + "</body></html>";
            byte[] buffer = Encoding.UTF8.GetBytes(responseString);
            responseObj.ContentLength64 = buffer.Length;
            responseObj.AddHeader("Content-Type", "text/html; charset=UTF-8");
            Log.Info($"completeSignOut: deleteUser: {deleteUser}, signOutOngoing status: {store.IsSignoutInProgress}");
            if (context.Request.QueryString.Get("error") != null)
            {
                Log.Error("completeSignOut: Logout query string shows an error. Cloud logout unsuccessful.");
                SendAnalytics("errorsignout unsuccessful");

            }

            if (!store.IsDeleteUserLogOut)
            {
                if (store.IsFriendsToggleEnabled)
                {
                    if (_clientConfig.CalculateAndUpdateConsolidatedState("offline"))
                    {
                        Log.Info("completeSignOut: successfully updated user state");
                    }
                    else
                    {
                        Log.Error("completeSignOut: failed to update user state");
                    }
                }
                // The token is cached before SetLoginStatus clears the stored credentials further
                // down, so revoke calls can still use it.
                string accessToken = _appSettingsHelper.GetAccessToken();
                store.CacheTokenForRevoke = accessToken;
            }


            else
            {
                // Delete-account logouts skip the presence update and token caching. Resetting the
                // flag makes the next logout count as an ordinary one.
                store.AnalyticsSignOutType = "DeleteAccount";
                Log.Info($"completeSignOut: setting AnalyticsSignOutType : " + store.AnalyticsSignOutType);
                store.IsDeleteUserLogOut = false;
            }

            try
            {
                await context.Response.OutputStream.WriteAsync(buffer, 0, buffer.Length);
                // The stored account info is blanked only when the game-information privacy toggle
                // reads true.
                if (AppSettingsHelper.ReadGameInformationPrivacyToggle())
                {
                    AppSettingsHelper.SetAccountInfo(new AccountInfo());
                }
            }
            catch (Exception)
            {
                Log.Error("completeSignOut: Logout error during response output.");

            }

            if (http.IsListening)
            {
                StopListening();
            }
            Log.Info("completeSignOut: set login status: logged out");
            // Outside Production the log records whether a token was cached; in Production that
            // detail is left out.
            if(store.CurrentServerStack != ServerStack.Production)
            {
                Log.Info("completeSignOut: Cache access token for revoke token calls. Token cached: " + !String.IsNullOrEmpty(store.CacheTokenForRevoke));
            }
            else
            {
                Log.Info("completeSignOut: Cache access token for revoke token calls.");
            }
            _appSettingsHelper.SetLoginStatus(string.Empty, string.Empty);
            Log.Info("completeSignOut: reset and clear auth provider values: logged out");
            AuthProvider ap = new AuthProvider(String.Empty, String.Empty, String.Empty, false);
            AppSettingsHelper.SetDeviceID(string.Empty);
            store.ShowFriendWidgetToolTip = String.Empty;
            store.ShowFirstFriendAnimation = String.Empty;

            try
            {
                AppSettingsHelper.SetRegisteredOutsideOGH(false);
            }
            catch (Exception e)
            {
                Log.Error($"completeSignOut: Error occured when setting resgistered outisde OGH in app service to blank. Error: {e}");
            }

            // Each of the four known sign-out types sends "success - " plus the type; for example,
            // "ChangePassword" sends "success - ChangePassword". Any other value, including the
            // empty string this method leaves behind, sends "success - System Error" unless the
            // logout was automatic.
            switch (store.AnalyticsSignOutType)
            {
                case "SignOutAttempt":
                    SendAnalytics("success - " + store.AnalyticsSignOutType);
                    break;
                case "ChangePassword":
                    SendAnalytics("success - " + store.AnalyticsSignOutType);
                    break;
                case "RemoveClient":
                    SendAnalytics("success - " + store.AnalyticsSignOutType);
                    break;
                case "DeleteAccount":
                    SendAnalytics("success - " + store.AnalyticsSignOutType);
                    break;
                default:
                    if (!store.IsAutoLoggedOut)
                    {
                        SendAnalytics("success - System Error");
                    }
                    break;
            }


            Log.Info("completeSignOut: Logout successful.  Notifying UI components for signout Type:" + store.AnalyticsSignOutType);
            _eventAggregator.GetEvent<SignedOutEvent>().Publish(new LogoutCompletedEventParams() { IsDeleteAccountLogout = deleteUser, Reason = ConstantsUnifiedLogin.LogoutReason.USER_LOGOUT });

            if (GameInfoStorage.Instance.SetSession(string.Empty))
            {
                Log.Info("completeSignOut: Clearing GameInfo session was unsuccessful.");
            }
            // Resetting the type sends the next logout to the default analytics case, unless a
            // caller sets a type first.
            store.AnalyticsSignOutType = "";
            store.IsLoggedIn = false;

        }

        /// <summary>
        /// First BLOCK inside here
        /// </summary>
        /// <param name="localport"></param>
        internal virtual void startListener(int localport)
        {
            

            // A sign-out gets a new HttpListener because StopListening may already have closed the
            // previous one, and a closed listener cannot be started again.
            if (loginOption == "signOut")
            {
                http = new HttpListener();
            }
            //start listener        
            while (!foundPort && (localport <= ConstantsUnifiedLogin.MAX_RETRY_PORT)) //keep changing port # until sucessful
            {
                try
                {
                    // The loop repeats while foundPort is false and localport is within
                    // MAX_RETRY_PORT. The IsListening check avoids restarting a listener that is
                    // already running.
                    if (!http.IsListening)
                    {
                        StartListening(localport);
                    }

                }
                catch (Exception e)
                {
                    // An exception escaping StartListening replaces the listener and advances the
                    // port field by one, wrapping to DEFAULT_PORT once MAX_RETRY_PORT is reached,
                    // then retries there. Example: with the field at MAX_RETRY_PORT, the next try
                    // uses DEFAULT_PORT. ListenerHandler's SetPort call then carries the new port
                    // into the client config.
                    Log.Info($"startListener: exception occurred. {e.Message}");
                    http = new HttpListener();
                    if (port < ConstantsUnifiedLogin.MAX_RETRY_PORT)
                        port++;
                    else
                        port = ConstantsUnifiedLogin.DEFAULT_PORT;
                    StartListening(port);
                }
            }
        }
        /// <summary>
        /// Sends the sign-out result through AnalyticsBridge without awaiting it. Only exceptions
        /// thrown before SignOut returns its task are caught here; failures inside the task go
        /// unobserved.
        /// </summary>
        internal virtual void SendAnalytics(string AnalyticsData)
        {
            Log.Info("SendAnalytics. Analytics Data: " + AnalyticsData);
            try
            {
                AnalyticsBridge.SignOut(AnalyticsData).ConfigureAwait(false);
            }
            catch (Exception)
            {

            }
        }




    }
}
