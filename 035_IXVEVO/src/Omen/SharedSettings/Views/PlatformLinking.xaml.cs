/*
 * Hosts a WebView2 browser for platform linking and keeps its loading state in step with
 * PlatformLinkingViewModel. The constructor takes the view model from DataContext and starts
 * building a WebView2 environment set to the UI culture's language. Loaded shows a spinner and
 * hooks the navigation events. Each navigation start hands its URI to the view model, and a
 * completed navigation swaps the spinner for the browser. Unloaded resets the view model's panels,
 * clears cookies and sends the browser back to the view model's first URL.
 */
namespace IXVEVO.Omen.SharedSettings.Views
{
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using IXVEVO.Omen.SharedSettings.Utilities;
    using IXVEVO.Omen.SharedSettings.ViewModels;
    using Microsoft.Web.WebView2.Core;
    using System;
    using System.Threading;


    /// <summary>
    /// Interaction logic for PlatformLinking.xaml
    /// </summary>
    public partial class PlatformLinking : UserControl
    {
        private readonly PlatformLinkingViewModel _vm;

        /// <summary>
        /// Initializes an instance of <see cref="PlatformLinking"/>.
        /// </summary>
        public PlatformLinking()
        {
            this.InitializeComponent();
            // The handlers below use _vm without a null check, so they need DataContext to be a
            // PlatformLinkingViewModel once InitializeComponent has run.
            this._vm = this.DataContext as PlatformLinkingViewModel;
            // The returned task is not awaited, so the constructor returns before CoreWebView2
            // exists.
            this.SetWebView2Environment();
        }

        private void PlatformLinking_Loaded(object sender, RoutedEventArgs e)
        {
            var currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            Log.Info($"PlatformLinking Code Behind PlatformLinking_Loaded with language: {currentCulture.Name.ToLower()}");

            // Show the spinner when the webview is loading
            this.webView.Visibility = System.Windows.Visibility.Collapsed;
            this.WebViewSpinner.Visibility = System.Windows.Visibility.Visible;

            // Hide the spinner when the webview is done loading
            this.webView.NavigationCompleted += this.WebView_NavigationCompleted;
            this.webView.NavigationStarting += this.WebView_NavigationStarting;
        }

        private void PlatformLinking_Unloaded(object sender, RoutedEventArgs e)
        {
            Log.Info($"PlatformLinking Code Behind PlatformLinking_Unloaded");
            // Puts the view model's panels back to a fresh-visit state: SignVisibility shown, the
            // other two collapsed.
            _vm.SignVisibility = Visibility.Visible;
            _vm.FetchingVisibility = Visibility.Collapsed;
            _vm.PlatformlistVisibility = Visibility.Collapsed;
            Log.Info($"PlatformLinking Code Behind PlatformLinking_Unloaded deleting cookies");
            // Clearing cookies drops any platform session from this visit; it is skipped if
            // CoreWebView2 has not finished initializing.
            this.webView.CoreWebView2?.CookieManager.DeleteAllCookies();
            // The Uri constructor throws on null or empty strings, so a missing FirstUrl leaves
            // Source unchanged.
            if (!string.IsNullOrEmpty(_vm.FirstUrl))
            {
                webView.Source = new Uri(_vm.FirstUrl);
            }
            this.webView.Visibility = System.Windows.Visibility.Collapsed;
        }

        private async Task SetWebView2Environment()
        {
            var currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // The culture name is lowercased, so "en-US" becomes "en-us".
            var languageNetworkCode = currentCulture.Name.ToLower();
            Log.Info($"PlatformLinking Code Behind SetWebView2Environment with language: {languageNetworkCode}");

            // make Evironment options with language, set browser language. This will not set the navigator.languages in JS
            CoreWebView2EnvironmentOptions _options = new CoreWebView2EnvironmentOptions(null, null, null, false, null);
            _options.Language = languageNetworkCode;
            // Passing null for the browser folder and user data folder makes WebView2 use its
            // installed runtime and default data location.
            CoreWebView2Environment _environment = await CoreWebView2Environment.CreateAsync(null, null, _options);
            // Binding the custom environment must come first; CoreWebView2 stays null until this
            // completes.
            await webView.EnsureCoreWebView2Async(_environment);
        }

        private void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // The view model checks every navigation start, including redirects, and can set its
            // timeout timer.
            _vm.CheckUriAndSetWebviewTimeoutTimer(e.Uri);
        }

        private void WebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            Log.Info($"WebView_NavigationCompleted");
            // Hide the spinner and show the WebView
            this.webView.Visibility = System.Windows.Visibility.Visible;
            this.WebViewSpinner.Visibility = System.Windows.Visibility.Collapsed;
            // A failed navigation still shows the web view and hides the spinner, but leaves the
            // view model's visibilities unchanged.
            if (e.IsSuccess)
            {
                _vm.BrowserNavigationVisibility = System.Windows.Visibility.Collapsed;
                _vm.BrowserVisibility = System.Windows.Visibility.Visible;
            }
        }
    }
}
