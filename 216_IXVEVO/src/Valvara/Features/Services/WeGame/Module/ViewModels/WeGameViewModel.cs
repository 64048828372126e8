/*
 * Backs the embedded WeGame web page. The constructor reads the WEGAME_SETTINGS config object into
 * a start URL and two URL lists, which decide whether a link stays in the embedded browser or
 * opens in the system browser, and it builds the commands the view calls from its WebView2 events.
 * OnNavigatedTo sends analytics, resets error state, picks the URL and subscribes overlay events
 * that toggle FixAirspace; OnNavigatedFrom releases those subscriptions, so the two must
 * alternate. The error and connectivity flags are bindable properties that the view turns into
 * visibility.
 */
using IXVEVO.Omen.WeGame.Enums;
using IXVEVO.Omen.Features.Services.WeGame.Module.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.Core.Common;
using Task = System.Threading.Tasks.Task;
using StringLengthDescendingComparer = IXVEVO.Omen.WeGame.Utilities.StringLengthDescendingComparer;

namespace IXVEVO.Omen.Features.Services.WeGame.Module.ViewModels
{
    public sealed class WeGameViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Keys inside the WEGAME_SETTINGS JSON object: URL and URL_PARAMETERS are strings, while
        /// EMBEDDED_BROWSER and DEFAULT_BROWSER are arrays of URL fragments.
        /// </summary>
        private const string DEFAULT_BROWSER_KEY = "DEFAULT_BROWSER";
        private const string EMBEDDED_BROWSER_KEY = "EMBEDDED_BROWSER";
        private const string URL_KEY = "URL";
        private const string URL_PARAMETERS_KEY = "URL_PARAMETERS";
        private int _errorCode;
        private bool _fixAirspace;
        private bool _hasError;
        private bool _hasInternetConnection;
        private readonly IFeatureToggle _featureToggle;
        private string _weGameUrl = string.Empty;
        private string _weGameUrlParameters = string.Empty;
        private double _webViewScale = 1.0f;
        private bool _leftMenuVisibility = true;
        private static string WEGAME_SETTINGS { get; } = "WEGAME_SETTINGS";
        /// <summary>
        /// The configured start URL with its parameters; OnNavigatedTo restores WeGameUrl to it
        /// whenever no defaultUrl parameter is passed.
        /// </summary>
        private string _orginalWeGameUrl = string.Empty;

        public WeGameViewModel(IConfigAccess configAccess, IEventAggregator eventAggregator, IFeatureToggle featureToggle)
        {
            EventAggregator = eventAggregator;
            _featureToggle = featureToggle;
            // Each network change refreshes connectivity and clears any error, so a page that
            // failed while offline starts from a clean error state.
            EventAggregator.Subscribe<NetworkStatusChangedEvent>(() =>
            {
                HasInternetConnection = Networking.IsInternetAvailable;
                ResetErrorState();
            });
            EventAggregator.Subscribe<MenuButtonDefaultVisibilityChange, bool>(leftMenuVisibility =>
            {
                LeftMenuVisibility = leftMenuVisibility;
                // The explicit raise notifies listeners even when the value did not change,
                // because SetProperty raises only on a change.
                RaisePropertyChanged("LeftMenuVisibility");
            });
            HasInternetConnection = Networking.IsInternetAvailable;
            string[] embeddedBrowserUrl = Array.Empty<string>();
            string[] defaultBrowserUrl = Array.Empty<string>();

            if (configAccess.TryGetValue(WEGAME_SETTINGS, out JToken? weGameSettings))
            {
                var weGameUrl = weGameSettings.Value<string>(URL_KEY);
                WeGameUrlParameters = weGameSettings.Value<string>(URL_PARAMETERS_KEY) ??
                                      string.Empty;
                // Example: URL "host/page" with parameters "a=1" gives "host/page?a=1". With no
                // parameters the URL is used as is, and a missing URL with no parameters becomes
                // an empty string.
                WeGameUrl = (string.IsNullOrEmpty(WeGameUrlParameters) ?
                    weGameUrl :
                    $"{weGameUrl}?{WeGameUrlParameters}") ?? string.Empty;

                embeddedBrowserUrl = weGameSettings.Value<JArray>(EMBEDDED_BROWSER_KEY)?.ToObject<string[]>() ??
                                          Array.Empty<string>();

                defaultBrowserUrl = weGameSettings.Value<JArray>(DEFAULT_BROWSER_KEY)?.ToObject<string[]>() ??
                                          Array.Empty<string>();
                _orginalWeGameUrl = WeGameUrl;
            }

            // Any missing setting flags an error, but ResetErrorState clears it again on the next
            // network change or OnNavigatedTo.
            if (string.IsNullOrWhiteSpace(WeGameUrl))
            {
                HasError = true;
                this.LogInfo("No WeGame URL found in configAccess");
            }
            if (embeddedBrowserUrl.Length == 0)
            {
                HasError = true;
                this.LogInfo("No embedded browser urls found in configAccess");
            }
            if (defaultBrowserUrl.Length == 0)
            {
                HasError = true;
                this.LogInfo("No default browser urls found in configAccess");
            }

            // Dictionary.Add throws ArgumentException if a fragment appears twice, including once
            // in each list.
            var urlTypes = new Dictionary<string, UrlLaunchType>();
            foreach (var s in embeddedBrowserUrl)
                urlTypes.Add(s, UrlLaunchType.EmbeddedBrowser);
            foreach (var s in defaultBrowserUrl)
                urlTypes.Add(s, UrlLaunchType.DefaultBrowser);
            // The comparer fixes the order GetBrowserType scans in, and that order decides which
            // fragment wins when several of them match one URL.
            UrlsToBrowserType = new SortedList<string, UrlLaunchType>(urlTypes, new StringLengthDescendingComparer());

            // Opens absolute http or https URLs through the shell, which hands them to the
            // system's default handler; other schemes and relative strings are ignored. CanExecute
            // is true only for URLs that match a DefaultBrowser fragment.
            HandleNavigation = new DelegateCommand<string>(x =>
                {
                    if (Uri.TryCreate(x, UriKind.Absolute, out var uri) &&
                        (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                    {
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
                    }
                },
                x => GetBrowserType(x) == UrlLaunchType.DefaultBrowser);

            // Takes a nullable (Error, ErrorCode) pair. Null does nothing, Error false clears
            // HasError but keeps the last ErrorCode, and Error true stores the code and logs it.
            // The view sends -1 for a failed WebView2 setup, -2 for a failed browser process, and
            // the WebErrorStatus number after navigations.
            HandleError = new DelegateCommand<(bool Error, int ErrorCode)?>(x =>
            {
                if (!x.HasValue)
                {
                    return;
                }

                HasError = x.Value.Error;
                if (HasError)
                {
                    ErrorCode = x.Value.ErrorCode;
                    this.LogInfo($"Error ({x.Value.ErrorCode})");
                }
            });
        }

        private IEventAggregator EventAggregator { get; }
        /// <summary>
        /// Tokens set in OnNavigatedTo so that OnNavigatedFrom can unsubscribe; each OnNavigatedTo
        /// call overwrites them.
        /// </summary>
        private SubscriptionToken LoginMenuClosedEventToken { get; set; }
        private SubscriptionToken LeftMenuOpenedToken { get; set; }
        private SubscriptionToken LeftMenuClosedToken { get; set; }
        private SubscriptionToken LoginMenuOpenedEventToken { get; set; }
        private SubscriptionToken NotificationsEventToken { get; set; }
        private SubscriptionToken NotificationPopupCloseEventToken { get; set; }

        #region Properties

        public int ErrorCode
        {
            get => _errorCode;
            private set => SetProperty(ref _errorCode, value);
        }

        /// <summary>
        /// True while a notification, the login menu or the left menu is open, and false once the
        /// matching close event arrives.
        /// </summary>
        public bool FixAirspace
        {
            get => _fixAirspace;
            private set => SetProperty(ref _fixAirspace, value);
        }

        
        public ICommand HandleError { get; }

        
        public ICommand HandleNavigation { get; }

        
        public bool HasError
        {
            get => _hasError;
            private set => SetProperty(ref _hasError, value);
        }

        
        public bool HasInternetConnection
        {
            get => _hasInternetConnection;
            private set => SetProperty(ref _hasInternetConnection, value);
        }

        
        public string WeGameUrl
        {
            get => _weGameUrl;
            private set => SetProperty(ref _weGameUrl, value);
        }

        public string WeGameUrlParameters
        {
            get => _weGameUrlParameters;
            private set => SetProperty(ref _weGameUrlParameters, value);
        }
        
        public double WebViewScale
        {
            get => _webViewScale;
            private set => SetProperty(ref _webViewScale, value);
        }
        
        public bool LeftMenuVisibility
        {
            get => _leftMenuVisibility;
            private set => SetProperty(ref _leftMenuVisibility, value);
        }
        
        #endregion

        #region Action

        
        private IReadOnlyDictionary<string, UrlLaunchType> UrlsToBrowserType { get; }

        #endregion

        #region INavigationAware

        /// <summary>
        /// Returns the launch type of the first fragment, in comparer order, that the URL contains
        /// as a plain substring, or Unknown when none matches. For example, with "store" mapped to
        /// EmbeddedBrowser, any URL containing "store" anywhere, query included, is
        /// EmbeddedBrowser.
        /// </summary>
        public UrlLaunchType GetBrowserType(string url)
        {
            foreach (var urlLaunchType in UrlsToBrowserType)
                if (url.Contains(urlLaunchType.Key))
                    return urlLaunchType.Value;

            return UrlLaunchType.Unknown;
        }

        
        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view instead
        /// of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        
        /// <summary>
        /// Drops the six overlay subscriptions made in OnNavigatedTo and clears FixAirspace so that
        /// no overlay state carries over.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            FixAirspace = false;
            RaisePropertyChanged("WeGameUrl");
            RaisePropertyChanged("LeftMenuVisibility");
            NotificationsEvent.Instance.Unsubscribe(NotificationsEventToken);
            NotificationPopupCloseEvent.Instance.Unsubscribe(NotificationPopupCloseEventToken);
            EventAggregator.Unsubscribe<LoginMenuOpened>(LoginMenuOpenedEventToken);
            EventAggregator.Unsubscribe<LoginMenuClosed>(LoginMenuClosedEventToken);
            EventAggregator.Unsubscribe<LeftMenuOpenedEvent>(LeftMenuOpenedToken);
            EventAggregator.Unsubscribe<LeftMenuClosedEvent>(LeftMenuClosedToken);
        }

        
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            //For WeGame Home
            if (!_featureToggle.ShouldEnableGameStoreFeature())
            {
                // These tasks are started and not awaited. With the game store feature off, this
                // sends the Launch event and the /WeGame view; otherwise it sends only the
                // /GameStore.WeGame view.
                WeGameAnalytics.EventHits();
                WeGameAnalytics.ScreenViewHit();
            }
            else
            {
                //For Game Store
                WeGameAnalytics.ScreenViewHitFromGameStore();
            }

            // Clears any error left from the previous visit before the new page loads.
            ResetErrorState();
            FixAirspace = false;
            // Shared callbacks: any opening overlay sets FixAirspace and any closing one clears
            // it, whichever overlay opened.
            var onFixAirspace = (Action)(() => { FixAirspace = true; });
            var onRestoreAirspace = (Action)(() => { FixAirspace = false; });
            NotificationsEventToken = NotificationsEvent.Instance.Subscribe(onFixAirspace, true);
            NotificationPopupCloseEventToken = NotificationPopupCloseEvent.Instance.Subscribe(onRestoreAirspace, true);
            LoginMenuOpenedEventToken = EventAggregator.Subscribe<LoginMenuOpened>(onFixAirspace, ThreadOption.PublisherThread, true);
            LoginMenuClosedEventToken = EventAggregator.Subscribe<LoginMenuClosed>(onRestoreAirspace, ThreadOption.PublisherThread, true);
            LeftMenuOpenedToken = EventAggregator.Subscribe<LeftMenuOpenedEvent>(onFixAirspace, ThreadOption.PublisherThread, true);
            LeftMenuClosedToken = EventAggregator.Subscribe<LeftMenuClosedEvent>(onRestoreAirspace, ThreadOption.PublisherThread, true);
            WebViewScale = CommonUIHelpers.GetWindowScale();
            // A defaultUrl navigation parameter replaces the page for this visit only; the next
            // navigation without one restores the configured URL.
            if (navigationContext.Parameters.TryGetValue("defaultUrl", out string? defaultUrl))
            {
                WeGameUrl = defaultUrl;
                return;
            }
            WeGameUrl = _orginalWeGameUrl;
        }

        /// <summary>
        /// Returns true with a new URL only when parameters are configured and the URL does not
        /// already contain them; otherwise newUrl stays empty. That containment check stops a
        /// re-navigation to the result from appending the parameters a second time.
        /// </summary>
        public bool TryAppendUrlParameter(string? url, out string newUrl)
        {
            newUrl = string.Empty;
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
                
            }

            if (!string.IsNullOrWhiteSpace(WeGameUrlParameters) && !url.Contains(WeGameUrlParameters))
            {
                var sb = new StringBuilder(url);

                // Uses '&' when the URL has a '?' and does not end in '/': "host/p?x=1" plus "a=1"
                // gives "host/p?x=1&a=1". Both "host/p" and "host/p/" get "?a=1", the latter even
                // when an earlier '?' exists.
                if (!url.EndsWith("/") && url.LastIndexOf('?') != -1)
                {
                    sb.Append("&");
                }
                else
                {
                    sb.Append("?");
                }

                sb.Append(WeGameUrlParameters);
                newUrl = sb.ToString();
            }

            return !string.IsNullOrWhiteSpace(newUrl);
        }

        private void ResetErrorState()
        {
            HasError = false;
            ErrorCode = 0;
        }
        #endregion
    }
}
