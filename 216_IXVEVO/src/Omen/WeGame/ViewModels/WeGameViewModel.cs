using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Input;

using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.WeGame.Enums;
using IXVEVO.Omen.WeGame.Utilities;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;

using Newtonsoft.Json.Linq;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.WeGame.ViewModels
{
    /// <summary>
    /// WeGameViewModel
    /// </summary>
    public sealed class WeGameViewModel : BindableBase, INavigationAware
    {
        private const string DEFAULT_BROWSER_KEY = "DEFAULT_BROWSER";
        private const string EMBEDDED_BROWSER_KEY = "EMBEDDED_BROWSER";
        private const string URL_KEY = "URL";
        private const string URL_PARAMETERS_KEY = "URL_PARAMETERS";
        private const string WEGAME_SETTINGS = "WEGAME_SETTINGS";

        private int _errorCode;
        private bool _fixAirspace;
        private bool _hasError;
        private bool _hasInternetConnection;
        private string _weGameUrl;
        private string _weGameUrlParameters;

        /// <summary>
        /// Constructor
        /// </summary>
        public WeGameViewModel(IConfigAccess configAccess, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;

            _ = EventAggregator.Subscribe<NetworkStatusChangedEvent>(() =>
            {
                this.HasInternetConnection = Networking.IsInternetAvailable;
                this.ResetErrorState();
            });

            this.HasInternetConnection = Networking.IsInternetAvailable;

            // Both lists start empty so that missing settings fall through to the checks below
            // instead of throwing.
            List<string> embeddedBrowserUrls = [], defaultBrowserUrls = [];
            if (configAccess.TryGetValue(WEGAME_SETTINGS, out JToken node))
            {
                string weGameUrl = node.Value<string>(URL_KEY);

                // Missing parameters become an empty string, because TryAppendUrlParameter passes
                // it to string.Contains, which throws on null.
                this.WeGameUrlParameters = node.Value<string>(URL_PARAMETERS_KEY) ?? string.Empty;
                this.WeGameUrl = string.IsNullOrEmpty(this.WeGameUrlParameters) ? weGameUrl : $"{weGameUrl}?{this.WeGameUrlParameters}";

                JArray embeddedBrowserArray = node.Value<JArray>(EMBEDDED_BROWSER_KEY);
                JArray defaultBrowserArray = node.Value<JArray>(DEFAULT_BROWSER_KEY);
                embeddedBrowserUrls = embeddedBrowserArray?.ToObject<List<string>>() ?? [];
                defaultBrowserUrls = defaultBrowserArray?.ToObject<List<string>>() ?? [];
            }

            // Any missing setting sets HasError, which shows the error panel instead of the
            // browser; a network change clears it again.
            if (string.IsNullOrWhiteSpace(this.WeGameUrl))
            {
                this.HasError = true;
                this.LogInfo("No WeGame URL found in configAccess");
            }

            if (!embeddedBrowserUrls.Any())
            {
                this.HasError = true;
                this.LogInfo("No embeded browser urls found in configAccess");
            }

            if (!defaultBrowserUrls.Any())
            {
                this.HasError = true;
                this.LogInfo("No default browser urls found in configAccess");
            }

            Dictionary<string, UrlLaunchType> shopBundle = [];
            foreach (string embeddedUrl in embeddedBrowserUrls)
            {
                // Dictionary.Add throws on a duplicate, so a URL listed twice, or in both lists,
                // stops construction.
                shopBundle.Add(embeddedUrl, UrlLaunchType.EmbeddedBrowser);
            }

            foreach (string defaultUrl in defaultBrowserUrls)
            {
                shopBundle.Add(defaultUrl, UrlLaunchType.DefaultBrowser);
            }

            // Longer urls have higher priority, since some urls might contain difference suffix and other urls in the same domain but with different browser option.
            this.UrlsToBrowserType = new SortedList<string, UrlLaunchType>(shopBundle, new StringLengthDescendingComparer());

            // Only absolute http or https addresses are handed to the shell, so other schemes
            // never start a local program.
            this.HandleNavigation = new DelegateCommand<string>((x) =>
            {
                if (Uri.TryCreate(x, UriKind.Absolute, out Uri uri)
                    && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
                }
                else
                {
                    this.LogInfo("Ignored navigation to a non-web address");
                }
            }, (x) => this.GetBrowserType(x) == UrlLaunchType.DefaultBrowser);

            this.HandleError = new DelegateCommand<(bool, int)?>(x =>
            {
                // A null argument or a false flag clears the error; the previous ErrorCode is then
                // left unchanged.
                this.HasError = x is not null && x.Value.Item1;
                if (this.HasError)
                {
                    this.ErrorCode = x.Value.Item2;
                    this.LogInfo($"Error ({x.Value.Item2})");
                }
            });
        }

        public int ErrorCode
        {
            get => this._errorCode;
            private set => _ = this.SetProperty(ref this._errorCode, value);
        }

        /// <summary>
        /// Set true while notifications or the login menu are open, false when they close.
        /// </summary>
        public bool FixAirspace
        {
            get => this._fixAirspace;
            private set => _ = this.SetProperty(ref this._fixAirspace, value);
        }

        public ICommand HandleError { get; }
        public ICommand HandleNavigation { get; }

        public bool HasError
        {
            get => this._hasError;
            private set => _ = this.SetProperty(ref this._hasError, value);
        }

        public bool HasInternetConnection
        {
            get => this._hasInternetConnection;
            private set => _ = this.SetProperty(ref this._hasInternetConnection, value);
        }

        public string WeGameUrl
        {
            get => this._weGameUrl;
            private set => _ = this.SetProperty(ref this._weGameUrl, value);
        }

        public string WeGameUrlParameters
        {
            get => this._weGameUrlParameters;
            private set => _ = this.SetProperty(ref this._weGameUrlParameters, value);
        }

        private SubscriptionToken LoginMenuClosedEventToken { get; set; }

        // Event tokens.
        private SubscriptionToken LoginMenuOpenedEventToken { get; set; }
        private SubscriptionToken NotificationsEventToken { get; set; }
        private SubscriptionToken NotificationPopupCloseEventToken { get; set; }

        // External services and event aggregator.
        private IEventAggregator EventAggregator { get; }

        private IReadOnlyDictionary<string, UrlLaunchType> UrlsToBrowserType { get; }

        /// <summary>
        /// Returns the launch method for the given url. This function assumes that no two urls convey the same webpage, and returns
        /// the first match that the urlToTest contains in the given configuration file.
        /// </summary>
        public UrlLaunchType GetBrowserType(string url)
        {
            // The list is ordered longest key first, so a longer, more specific entry wins over a
            // shorter key on the same domain.
            foreach (KeyValuePair<string, UrlLaunchType> kvp in this.UrlsToBrowserType)
            {
                // Matching is an ordinal substring test on the whole URL, not on host or path; a
                // null url throws here.
                if (url.Contains(kvp.Key))
                {
                    return kvp.Value;
                }
            }

            return UrlLaunchType.Unknown;
        }

        /// <summary>
        /// Determines whether this navigation container is the target for navigation. Returning false will let the request
        /// fall through to another container.
        /// </summary>
        /// <param name="navigationContext">The navigation information.</param>
        /// <returns>
        /// If true this request will be handled by this container. If false the next container will be used. If no container
        /// returns true then a navigation error will occur.
        /// </returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Called when this instance is no longer the active content in a region.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Raising this makes the bound Source be read again from the unchanged value.
            this.RaisePropertyChanged(nameof(this.WeGameUrl));
            // Unsubscribe to Events
            OmenPubSubEventBase<NotificationsEvent>.Instance.Unsubscribe(this.NotificationsEventToken);
            OmenPubSubEventBase<NotificationPopupCloseEvent>.Instance.Unsubscribe(this.NotificationPopupCloseEventToken);
            this.EventAggregator.Unsubscribe<LoginMenuOpened>(this.LoginMenuOpenedEventToken);
            this.EventAggregator.Unsubscribe<LoginMenuClosed>(this.LoginMenuClosedEventToken);
        }

        /// <summary>
        /// Called to when this instance is navigated to.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Each visit sends a launch event and a screen view, and clears any earlier error.
            _ = WeGameAnalytics.EventHits();
            _ = WeGameAnalytics.ScreenViewHit();
            this.ResetErrorState();
            this.FixAirspace = false;
            void showTopAppWeGame() => this.FixAirspace = true;
            void hideTopAppWeGame() => this.FixAirspace = false;

            // Subscribe to events.
            this.NotificationsEventToken = OmenPubSubEventBase<NotificationsEvent>.Instance.Subscribe(showTopAppWeGame, true);
            this.NotificationPopupCloseEventToken = OmenPubSubEventBase<NotificationPopupCloseEvent>.Instance.Subscribe(hideTopAppWeGame, true);
            this.LoginMenuOpenedEventToken = this.EventAggregator.Subscribe<LoginMenuOpened>(showTopAppWeGame, ThreadOption.PublisherThread, true);
            this.LoginMenuClosedEventToken = this.EventAggregator.Subscribe<LoginMenuClosed>(hideTopAppWeGame, ThreadOption.PublisherThread, true);
        }

        public bool TryAppendUrlParameter(string url, out string newUrl)
        {
            newUrl = string.Empty;
            if (!string.IsNullOrEmpty(url) && !string.IsNullOrWhiteSpace(this.WeGameUrlParameters) && !url.Contains(this.WeGameUrlParameters))
            {
                // Add additional url parameters after. Otherwise if we add it before, its order will change after navigating to a
                // different url.
                var sb = new StringBuilder(url);
                if (!url.EndsWith("/") && url.LastIndexOf('?') != -1)
                {
                    // If the original URL contains one '?', append '&'
                    _ = sb.Append("&");
                }
                else
                {
                    // Append '?' by default
                    _ = sb.Append("?");
                }

                _ = sb.Append(this.WeGameUrlParameters);
                newUrl = sb.ToString();
            }

            // True only when a new address was built; false means navigate to the original
            // unchanged.
            return !string.IsNullOrWhiteSpace(newUrl);
        }

        private void ResetErrorState()
        {
            this.HasError = false;
            this.ErrorCode = 0;
        }
    }
}
