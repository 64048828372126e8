/*
 * Code-behind that wires the WebView2 control to WeGameViewModel. It forwards WebView2 failures
 * and navigation results to the HandleError command, routes new-window and navigation requests
 * through the view model's browser-type rules, and recomputes overlay visibility on the UI thread
 * whenever any view-model property changes. Back, forward and reload set NavigationButtonClicked
 * so that WebView_NavigationStarting leaves history navigations unchanged; NavigationCompleted
 * clears the flag again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using IXVEVO.Omen.WeGame.Enums;
using IXVEVO.Omen.Features.Services.WeGame.Module.ViewModels;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using Microsoft.Web.WebView2.Core;

namespace IXVEVO.Omen.Features.Services.WeGame.Module.Views
{
    public partial class WeGameView
    {
        public WeGameView()
        {
            InitializeComponent();
            // Relies on DataContext already holding a WeGameViewModel once InitializeComponent
            // returns; the cast throws if it holds another type.
            ViewModel = (WeGameViewModel)DataContext;
            HandleVisibility();
            // Property-change handling is attached on Loaded and detached on Unloaded, so the view
            // reacts only while it is in the tree; HandleVisibility above sets the starting state.
            this.Loaded += (_, _1) =>
            { 
                //fixing Margin for Wegame UI compare to Gamestore UI
                if (!FeatureToggle.Instance.ShouldEnableGameStoreFeature())
                {
                    // Without the game store feature, the panel is 50 high and shifted up by the
                    // same 50.
                    navigationPanel.Height = 50;
                    navigationPanel.Margin = new Thickness(20, -50, 0, 0);
                }
            
                ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            };
            this.Unloaded += (_, _1) =>
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            };
            NavigationButtonClicked = false;
        }

        #region Properties
        private WeGameViewModel ViewModel { get; }

        private bool NavigationButtonClicked { get; set; }
        #endregion

        #region Events

        private void CoreWebView2_HistoryChanged(object sender, object e)
        {
            HandleNavigationButtonEnabled();
        }

        /// <summary>
        /// Setting Handled to true stops WebView2 from opening its own popup window.
        /// Embedded-browser URLs that still lack the parameters open in this view. Everything else,
        /// including embedded URLs that already carry the parameters, goes to
        /// HandleNavigation.Execute, which in Prism's DelegateCommand runs without checking
        /// CanExecute, so any http or https URL here opens externally.
        /// </summary>
        private void CoreWebView2_NewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            e.Handled = true;
            if (ViewModel.GetBrowserType(e.Uri) == UrlLaunchType.EmbeddedBrowser && ViewModel.TryAppendUrlParameter(e.Uri, out var newUrl))
            {
                webView.CoreWebView2.Navigate(newUrl);
                return;
            }

            ViewModel.HandleNavigation.Execute(e.Uri);
        }

        private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {
            ViewModel.HandleError.Execute((true, -2));
            this.LogInfo($"WebView process failed: Kind - {e.ProcessFailedKind}, Reason: {e.Reason}, Exit Code: {e.ExitCode}");
        }

        private void HandleNavigationButtonEnabled()
        {
            // All three buttons are disabled while an overlay hides the web view.
            navigateBackwardButton.IsEnabled = webView.Visibility == Visibility.Visible && webView.CanGoBack;
            navigateForwardButton.IsEnabled = webView.Visibility == Visibility.Visible && webView.CanGoForward;
            reloadButton.IsEnabled = webView.Visibility == Visibility.Visible;
        }

        private void HandleNavigationButtonPosition(bool leftMenuVisibility)
        {
            navigationPanel.HorizontalAlignment = leftMenuVisibility ? HorizontalAlignment.Left : HorizontalAlignment.Right;
        }
        
        private void HandleVisibility()
        {            
            // Precedence is offline, then error, then page, so a state that is both offline and
            // errored shows only the offline control. The error line reads IsVisible, which WPF
            // reports false until the control is loaded and displayed, while the web view line
            // reads the Visibility values.
            networkUnavailableControl.Visibility = ViewModel.HasInternetConnection ? Visibility.Collapsed : Visibility.Visible;
            errorResponseControl.Visibility = ViewModel.HasError && !networkUnavailableControl.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            webView.Visibility = errorResponseControl.Visibility != Visibility.Visible && networkUnavailableControl.Visibility != Visibility.Visible
                ? Visibility.Visible
                : Visibility.Collapsed;
            HandleNavigationButtonEnabled();
            HandleNavigationButtonPosition(ViewModel.LeftMenuVisibility);
        }

        /// <summary>
        /// Ignores which property changed and queues a full HandleVisibility pass.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property changes may be raised from a non UI thread however Visibilty property should be set from UI thread only
            // Hence we are invoking this method from UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(HandleVisibility));
        }

        /// <summary>
        /// On failure, reports error code -1 and leaves the core events unhooked. On success, hooks
        /// the new-window, process-failure and history events and turns off the default context
        /// menu.
        /// </summary>
        private void WebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (!e.IsSuccess)
            {
                ViewModel.HandleError.Execute((true, -1));
                this.LogException(e.InitializationException);
                return;
            }

            webView.CoreWebView2.NewWindowRequested += CoreWebView2_NewWindowRequested;
            webView.CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
            webView.CoreWebView2.HistoryChanged += CoreWebView2_HistoryChanged;
            webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
            HandleNavigationButtonPosition(ViewModel.LeftMenuVisibility);
        }

        private void WebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Aborted and canceled navigations, which WebView2 reports after NavigationStarting
            // sets Cancel, are only logged, so redirects do not show the error overlay. Any other
            // result goes to HandleError, where a successful navigation clears HasError.
            if (e.WebErrorStatus != CoreWebView2WebErrorStatus.ConnectionAborted &&
                e.WebErrorStatus != CoreWebView2WebErrorStatus.OperationCanceled)
            {
                ViewModel.HandleError.Execute((!e.IsSuccess, (int)e.WebErrorStatus));
            }
            else
            {
                this.LogInfo($"Navigation error: {e.WebErrorStatus}");
            }

            NavigationButtonClicked = false;
        }

        private void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // URLs matching a DefaultBrowser fragment are canceled here and opened externally.
            if (ViewModel.HandleNavigation.CanExecute(e.Uri))
            {
                e.Cancel = true;
                ViewModel.HandleNavigation.Execute(e.Uri);
                return;
            }

            // Unless a history button started this navigation, a URL lacking the parameters is
            // canceled and navigated again with them. The new URL already contains the parameters,
            // so the second NavigationStarting lets it through.
            if (!NavigationButtonClicked && ViewModel.TryAppendUrlParameter(e.Uri, out var newUrl))
            {
                e.Cancel = true;
                webView.CoreWebView2.Navigate(newUrl);
            }
        }

        private void NavigateBackwardButton_Click(object sender, RoutedEventArgs e)
        {
            // Marks the navigation as button-driven so that NavigationStarting does not rewrite it
            // into a fresh navigation.
            NavigationButtonClicked = true;
            webView.CoreWebView2.GoBack();
        }

        private void NavigateForwardButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationButtonClicked = true;
            webView.CoreWebView2.GoForward();
        }

        private void ReloadButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationButtonClicked = true;
            webView.CoreWebView2.Reload();
        }

        /// <summary>
        /// Suspends the browser process when the control unloads, but only if CoreWebView2 was
        /// created.
        /// </summary>
        private async void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (webView.CoreWebView2 != null)
            {
                await webView.CoreWebView2.TrySuspendAsync();
            }
        }

        #endregion
    }
}
