/*
 * Shows a dialog with an embedded WebView2 page that switches to a network-unavailable control
 * whenever the internet is down. Links the page tries to open in a new window go to the system's
 * default handler instead. The constructor wires the browser's initialization handler, chooses the
 * visible state, reads the view model from DataContext and sizes the grid. Load and unload add and
 * remove the network and close handlers as a pair, and a close request disposes the browser.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    using IXVEVO.Omen.Core.Common.DPI;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Features.Services.Games.Common.Utils;
    using IXVEVO.Omen.Features.Services.Games.Module.ViewModels;
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Web;
    using System.Windows;
    using Microsoft.Web.WebView2.Core;

    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "This class is being used with xaml but gives this build warning.")]
    public partial class GFNValueProp : ScaledDialog
    {
        private const string GFN_ACCOUNT_SETUP_URL = "https://www.nvidia.com/geforce-now/#product-matrix";
        /// <summary>
        /// The grid gets this fraction of the main window's height, so a 1000-pixel window gives an
        /// 800-pixel grid; it is read only in the constructor.
        /// </summary>
        private const double GRID_HEIGHT_SCALE = 0.8;

        private readonly IOCCCommonStore _commonStore;
        private readonly GFNValuePropViewModel _viewModel;

        public GFNValueProp()
        {
            this.InitializeComponent();
            SetupBrowser();
            HandleVisibility();
            _viewModel = DataContext as GFNValuePropViewModel;
            _commonStore = new OCCCommonStore();
            GeForceNowValuePropGrid.Height = Application.Current.MainWindow.ActualHeight * GRID_HEIGHT_SCALE;
        }

        private static bool IsWebUrl(string url)
        {
            // Only absolute http or https addresses pass, so relative, unparsable or other-scheme
            // results are never handed to the shell.
            return Uri.TryCreate(url, UriKind.Absolute, out Uri uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private void HandleVisibility()
        {
            if (!Networking.IsInternetAvailable)
            {
                // nameof keeps the string in step with the child's x:Name, which SetBrowserState
                // matches against.
                SetBrowserState(nameof(NetworkUnavailableControl));
            }
            else
            {
                SetBrowserState(nameof(Browser));
            }
        }

        private void Networking_NetworkStateChanged(object sender, EventArgs e)
        {
            // Invoke runs HandleVisibility on the UI thread, which WPF requires for changing
            // control visibility, and blocks the caller until it finishes.
            Dispatcher.Invoke(new Action(HandleVisibility));
        }

        private void OnDialogLoaded(object d, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;

            // The static event would keep a reference to this dialog, so it is removed again in
            // OnDialogUnloaded.
            Networking.NetworkStateChanged += Networking_NetworkStateChanged;

            // _viewModel is null when DataContext was not a GFNValuePropViewModel at construction,
            // and then close requests are not observed.
            if (_viewModel != null)
            {
                _viewModel.RequestClose += OnRequestClose;
            }
        }

        private void OnDialogUnloaded(object d, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;

            Networking.NetworkStateChanged -= Networking_NetworkStateChanged;

            if (_viewModel != null)
            {
                _viewModel.RequestClose -= OnRequestClose;
            }
        }

        private void OnRequestClose(Prism.Services.Dialogs.IDialogResult e)
        {
            // Disposing the WebView2 here is the only cleanup of the embedded browser in this
            // class.
            Browser?.Dispose();
        }

        private void SetBrowserState(string controlName)
        {
            // Only the child whose Name matches is shown, and every other child is collapsed; if
            // none matches, all are collapsed.
            foreach (FrameworkElement child in BrowserStates.Children)
            {
                if (child.Name == controlName)
                {
                    child.Visibility = Visibility.Visible;
                }
                else
                {
                    child.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void SetupBrowser()
        {
            Browser.CoreWebView2InitializationCompleted += (_, p) =>
            {
                // On failure none of the handlers, menu or zoom settings below are applied.
                if (!p.IsSuccess || Browser.CoreWebView2 == null)
                {
                    return;
                }

                Browser.CoreWebView2.NewWindowRequested += (s, e) =>
                {
                    // Marking the request handled stops WebView2 from opening its own window, so
                    // the link opens only through the shell below.
                    e.Handled = true;
                    // Other links are decoded and used as a format string with the promo OTP
                    // filled into {0}; a link whose braces are no valid format is opened as decoded.
                    string url = HttpUtility.UrlDecode(e.Uri);

                    // The raw, undecoded URI is compared, and this link is opened without
                    // formatting, so it is tracked under its own analytics tag.
                    if (e.Uri == GFN_ACCOUNT_SETUP_URL)
                    {
                        url = e.Uri;
                        GameLauncherAnalytics.TrackValuePropLinkClickedEvent(GameLauncherStatics.GFNValuePropCreateAccountClicked);
                    }
                    else
                    {
                        try
                        {
                            // If the decoded link holds {0}, the stored OTP takes its place; on
                            // FormatException url stays the decoded text.
                            url = string.Format(url, _commonStore.GeForceNowPromoOTP);
                        }
                        catch (FormatException)
                        {
                        }
                        GameLauncherAnalytics.TrackValuePropLinkClickedEvent(GameLauncherStatics.GFNPromoLinkClicked);
                    }

                    // A result that is not a web address is dropped silently, even though the
                    // click was already tracked.
                    if (IsWebUrl(url))
                    {
                        _ = Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                    }
                };

                Browser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                Browser.ZoomFactor = _viewModel.WebViewScale;
            };
        }
    }
}
