/*
 * Hosts a WebView2 browser and routes its events into the view model. The view model decides per
 * address whether to open it externally or load it here with the configured query parameters
 * appended. Browser failures go through the view model's error command, and each view model
 * property change re-evaluates which of the no-network panel, error panel and web view is shown.
 * The NavigationButtonClicked flag, set by back, forward and reload and cleared on completion,
 * stops parameters being appended during those navigations.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.WeGame.Utilities;
using IXVEVO.Omen.WeGame.ViewModels;

using Microsoft.Web.WebView2.Core;

namespace IXVEVO.Omen.WeGame.Views
{
    /// <summary>
    /// This class holds the actual data and logic for the WeGame View.
    /// </summary>
    public partial class WeGameView
    {
        /// <summary>
        /// Negative codes keep these local failures apart from the web error statuses passed to the
        /// same command on navigation completion.
        /// </summary>
        private const int WEB_VIEW_INITIALIZATION_ERROR = -1;
        private const int WEB_VIEW_PROCESS_FAILED_ERROR = -2;

        public WeGameView()
        {
            this.InitializeComponent();

            this.ViewModel = this.DataContext as WeGameViewModel;

            this.HandleVisibility();

            // The handler is attached only while the view is loaded, and visibility is refreshed
            // on each load to pick up changes made while unloaded.
            this.Loaded += (_, _) => { this.ViewModel.PropertyChanged += this.ViewModel_PropertyChanged; this.HandleVisibility(); };
            this.Unloaded += (_, _) => { this.ViewModel.PropertyChanged -= this.ViewModel_PropertyChanged; };
            this.NavigationButtonClicked = false;
        }

        private WeGameViewModel ViewModel { get; }

        private bool NavigationButtonClicked { get; set; }

        /// <summary>
        /// Occurs when the CoreWebView2 HistoryChanged.
        /// </summary>
        private void CoreWebView2_HistoryChanged(object sender, object e) => this.HandleNavigationButtonEnabled();

        private void CoreWebView2_NewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            e.Handled = true;
            // Embedded addresses load in place only when parameters could be appended; otherwise,
            // e.g. when they are already present, the address goes to HandleNavigation.Execute,
            // which does not consult CanExecute and opens any http or https address with the
            // shell.
            if ((this.ViewModel.GetBrowserType(e.Uri) == Enums.UrlLaunchType.EmbeddedBrowser) && this.ViewModel.TryAppendUrlParameter(e.Uri, out string url))
            {
                webView.CoreWebView2.Navigate(url);
                return;
            }

            this.ViewModel.HandleNavigation.Execute(e.Uri);
        }

        /// <summary>
        /// Occurs when the CoreWebView2 ProcessFailed.
        /// </summary>
        private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {
            // The fixed code -2 sets HasError, and the resulting property change swaps the web
            // view for the error panel.
            this.ViewModel.HandleError.Execute((true, WEB_VIEW_PROCESS_FAILED_ERROR));
            this.LogInfo($"WebView process failed: Kind - {e.ProcessFailedKind}, Reason: {e.Reason}, Exit Code: {e.ExitCode}");
        }

        private void HandleNavigationButtonEnabled()
        {
            this.navigateBackwardButton.IsEnabled = this.webView.Visibility == Visibility.Visible && this.webView.CanGoBack;
            this.navigateForwardButton.IsEnabled = this.webView.Visibility == Visibility.Visible && this.webView.CanGoForward;
            this.reloadButton.IsEnabled = this.webView.Visibility == Visibility.Visible;
        }

        private void HandleVisibility()
        {
            // Precedence matters: the no-network panel is decided first, the error panel only when
            // that panel is not visible, the web view only when neither is shown.
            this.networkUnavailableControl.Visibility = (this.ViewModel.HasInternetConnection ? Visibility.Collapsed : Visibility.Visible);
            this.errorResponseControl.Visibility = ((this.ViewModel.HasError && !this.networkUnavailableControl.IsVisible) ? Visibility.Visible : Visibility.Collapsed);
            this.webView.Visibility = errorResponseControl.Visibility != Visibility.Visible && networkUnavailableControl.Visibility != Visibility.Visible ? Visibility.Visible : Visibility.Collapsed;
            this.HandleNavigationButtonEnabled();
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The change may arrive on any thread, so the refresh is queued onto the UI
            // dispatcher.
            _ = Application.Current.Dispatcher.BeginInvoke(this.HandleVisibility);
        }

        /// <summary>
        /// Occurs when the WebView CoreWebView2 initialization has completed.
        /// </summary>
        private void WebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (!e.IsSuccess)
            {
                // No CoreWebView2 handlers are attached on failure; the error panel is shown with
                // code -1.
                this.ViewModel.HandleError.Execute((true, WEB_VIEW_INITIALIZATION_ERROR));
                this.LogException(e.InitializationException);
                return;
            }

            this.webView.CoreWebView2.NewWindowRequested += this.CoreWebView2_NewWindowRequested;
            this.webView.CoreWebView2.ProcessFailed += this.CoreWebView2_ProcessFailed;
            this.webView.CoreWebView2.HistoryChanged += this.CoreWebView2_HistoryChanged;
            this.webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
        }

        private void WebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            if (e.WebErrorStatus != CoreWebView2WebErrorStatus.OperationCanceled && e.WebErrorStatus != CoreWebView2WebErrorStatus.ConnectionAborted)
            {
                // A successful load passes false, clearing an earlier error; a failure stores the
                // status as the error code.
                this.ViewModel.HandleError.Execute((!e.IsSuccess, (int)e.WebErrorStatus));
            }
            else
            {
                this.LogInfo($"Navigation error: {e.WebErrorStatus}");
            }

            // Cleared after every completion, so only the button-initiated navigation skips
            // parameter appending.
            this.NavigationButtonClicked = false;
        }

        private void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // CanExecute is true only for addresses mapped to the default browser, which are
            // cancelled here and opened externally.
            if (this.ViewModel.HandleNavigation.CanExecute(e.Uri))
            {
                e.Cancel = true;
                this.ViewModel.HandleNavigation.Execute(e.Uri);
            }
            else if (!NavigationButtonClicked && this.ViewModel.TryAppendUrlParameter(e.Uri, out string url))
            {
                // The load restarts with parameters appended; the new URL already contains them,
                // so TryAppendUrlParameter returns false next time and that load proceeds.
                e.Cancel = true;
                webView.CoreWebView2.Navigate(url);
            }
        }

        private void NavigateBackwardButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before GoBack so the resulting NavigationStarting leaves the history entry's URL
            // unchanged.
            this.NavigationButtonClicked = true;
            this.webView.CoreWebView2.GoBack();
        }

        private void NavigateForwardButton_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationButtonClicked = true;
            this.webView.CoreWebView2.GoForward();
        }

        private void ReloadButton_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationButtonClicked = true;
            this.webView.CoreWebView2.Reload();
        }
    }
}
