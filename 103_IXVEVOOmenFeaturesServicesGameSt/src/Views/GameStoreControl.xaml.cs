/*
 * Hosts the game store web page in a WebView2 control and keeps it in step with the view model. On
 * first load it waits for the TencentSdkNotifyBG object to initialise, then creates a browser
 * environment with its own data folder. It exposes a script bridge object named "bridge" and
 * navigates to the store address for the current server stack. The browser stays hidden until a
 * page other than the local placeholder finishes its DOM load, then appears after a short delay.
 * Refresh events and network changes are queued on the UI dispatcher before they touch the browser
 * or the view model.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Controls;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;
using IXVEVO.Omen.Features.Services.GameStore.Common;
using IXVEVO.Omen.Features.Services.GameStore.Module.ViewModels;
using IXVEVO.Omen.Core.Utilities;
using Prism.Events;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Core;

using Color = System.Drawing.Color;

namespace IXVEVO.Omen.Features.Services.GameStore.Module.Views
{

    public partial class GameStoreControl : UserControl
    {
        GameStoreControlViewModel _vm;
        /// <summary>
        /// Static, so all instances read the same server stack choice.
        /// </summary>
        static readonly IOCCCommonStore _store = new OCCCommonStore();
        private readonly IEventAggregator _eventAggregator;

        private readonly string _webViewCachePath;
        /// <summary>
        /// Set only by RefreshWebPage, so DOM loads before the first navigation there do not reveal
        /// the browser.
        /// </summary>
        bool _showWebView = false;

        public GameStoreControl()
        {
            InitializeComponent();

            // The view model comes from the DataContext set in the XAML, so InitializeComponent
            // must run first.
            _vm = (GameStoreControlViewModel)DataContext;
            _vm.NetworkAvailableAction = NetworkAvailableActionChanged;
            Loaded += GameStoreControl_Loaded;
            // Stays hidden until the DOM-loaded handler reveals it.
            webView2.Visibility = Visibility.Hidden;

            _eventAggregator = Mediator.EventAggregator;
            // Fixed folder under the user's local application data, used as the browser's user
            // data folder when the environment is created.
            _webViewCachePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\Packages\AD2F1837.OMENCommandCenter_v10z8vjag6ke6\LocalCache\Local\WebViewCache";
        }

        /// <summary>
        /// The first load builds the browser and the bridge. Later loads only record the screen
        /// view. Every load subscribes to the refresh event.
        /// </summary>
        private async void GameStoreControl_Loaded(object sender, RoutedEventArgs e)
        {
            // IsLoaded is set to the current internet state, so an offline first load leaves it
            // false and the next load takes this branch again.
            if (!_vm.IsLoaded)
            {
                _vm.IsLoaded = Networking.IsInternetAvailable;
                // If the browser already exists, only navigation is needed.
                if (webView2.CoreWebView2 == null)
                {
                    await InitialWebView();
                }
                else
                {
                    RefreshWebPage();
                }
            }
            else
            {
                GameStoreAnalytics.TrackGameStoreScreenEvent();
            }

            // Unsubscribing first keeps one registration however many times the control loads.
            _eventAggregator.GetEvent<RefreshWebViewEvent>().Unsubscribe(OnRefreshWebViewEvent);
            _eventAggregator.GetEvent<RefreshWebViewEvent>().Subscribe(OnRefreshWebViewEvent);
        }

        /// <summary>
        /// Fits the page zoom to the parent window's DPI scale.
        /// </summary>
        private void WebView2_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // For example, a window scale of 1.5 makes the page render at 150%.
            double dpiscale = CommonUIHelpers.GetWindowScale();
            webView2.ZoomFactor = dpiscale;
        }
        /// <summary>
        /// Runs once the core browser exists; the DOM handler attached here is what eventually
        /// makes the control visible.
        /// </summary>
        private void WebView2_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            webView2.DefaultBackgroundColor = Color.Transparent;
            webView2.CoreWebView2.DOMContentLoaded += CoreWebView2_DOMContentLoaded;
        }

        private void CoreWebView2_DOMContentLoaded(object sender, CoreWebView2DOMContentLoadedEventArgs e)
        {
            if (_showWebView)
            {
                var coreWebView = sender as CoreWebView2;
                if (coreWebView != null)
                {
                    // Skips the local placeholder address, which is the view model's starting
                    // value, so only the real store page reveals the browser.
                    if (coreWebView.Source != "http://localhost:9999")
                    {
                        // Waits two seconds on a pool thread, then switches back to the
                        // dispatcher, because visibility must be changed on the UI thread.
                        Task.Run(() =>
                        {
                            System.Threading.Thread.Sleep(2000);
                            _ = Application.Current.Dispatcher.InvokeAsync(() =>
                            {
                                webView2.Visibility = Visibility.Visible;
                            });
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Tries the bridge setup twice, two seconds apart, and logs each failure. It returns true
        /// whether or not either attempt succeeded.
        /// </summary>
        public async Task<bool> RegisterBridge()
        {
            this.LogInfo("RegisterBridge Enter.", "RegisterBridge");
            try
            {
                await EnsureWebView2ConnectBridge();
            }
            catch (Exception e)
            {
                this.LogError($"RegisterBridge failed with {e.Message}", "RegisterBridge");
                await Task.Delay(2000);
                try
                {
                    await EnsureWebView2ConnectBridge();
                }
                catch (Exception ee)
                {
                    this.LogError($"RegisterBridge again failed with {ee.Message}", "RegisterBridge");
                }
            }
            this.LogInfo("RegisterBridge Exit.", "RegisterBridge");
            return true;
        }

        private async Task<bool> EnsureWebView2ConnectBridge()
        {
            this.LogInfo("EnsureWebView2ConnectBridge Enter.", "EnsureWebView2ConnectBridge");

            // Passes a Chromium command-line flag that sets the browser's disk cache size to 1.
            var options = new CoreWebView2EnvironmentOptions("--disk-cache-size=1");
            var environment = await CoreWebView2Environment.CreateAsync(userDataFolder: _webViewCachePath, options: options);
            // ConfigureAwait(true) resumes on the UI thread, which the following CoreWebView2
            // calls need.
            await webView2.EnsureCoreWebView2Async(environment).ConfigureAwait(true);

            // Page script reaches this as a host object named "bridge". It wraps a GameStoreBridge
            // that sends messages back through this browser and uses the shared
            // TencentSdkNotifyBGMgr.
            webView2.CoreWebView2.AddHostObjectToScript("bridge", new JsBridgeBase(new GameStoreBridge(new JsBridgeBaseMessageSender(webView2), _vm.TencentSdkNotifyBGMgr), webView2));
            webView2.CoreWebView2.Settings.IsStatusBarEnabled = false;
            webView2.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
            webView2.CoreWebView2.Settings.IsZoomControlEnabled = false;
            webView2.CoreWebView2.Settings.IsSwipeNavigationEnabled = false;

            // Navigation happens only after the bridge is registered, so the first page load can
            // already use it.
            RefreshWebPage();

            GameStoreAnalytics.TrackGameStoreScreenEvent();

            this.LogInfo("EnsureWebView2ConnectBridge Exit.", "EnsureWebView2ConnectBridge");
            return true;
        }

        public async Task<bool> InitialWebView()
        {
            // The notify object is initialised before the bridge that receives it is built.
            await _vm.TencentSdkNotifyBGMgr.Init();

            await RegisterBridge();

            return true;
        }

        private readonly string _gameStoreBaseUriForDev = "https://sandbox.gamestore-dev.example/gamestore/";
        private readonly string _gameStoreBaseUriForStg = "https://stg-gaminghub.example/gamestore/";
        private readonly string _gameStoreBaseUriForProd = "https://gaminghub.example/gamestore/";
        private void RefreshWebPage()
        {
            // Picks the store address for the current stack. Any other stack value leaves
            // GameStoreBaseUri unchanged, so the previous address is loaded again.
            switch (_store.CurrentStack)
            {
                case ServerStack.Dev:
                    _vm.GameStoreBaseUri = _gameStoreBaseUriForDev;
                    break;

                case ServerStack.Staging:
                    _vm.GameStoreBaseUri = _gameStoreBaseUriForStg;
                    break;

                case ServerStack.Production:
                    _vm.GameStoreBaseUri = _gameStoreBaseUriForProd;
                    break;
            }
            // Arms the DOM-loaded handler so that this navigation can reveal the browser.
            _showWebView = true;
            webView2.CoreWebView2.Navigate(_vm.GameStoreBaseUri);
        }

        /// <summary>
        /// Queues the refresh on the dispatcher, so the browser is used from the UI thread whatever
        /// thread publishes the event.
        /// </summary>
        public void OnRefreshWebViewEvent()
        {
            _ = Application.Current.Dispatcher.BeginInvoke(
              new Action(() =>
              {
                  RefreshWebPage();
              }));
        }

        /// <summary>
        /// Called by the view model when the network comes back. IsLoaded here is the control's own
        /// FrameworkElement.IsLoaded, not the view model flag; if the control is on screen, the
        /// view model is marked loaded. It does not navigate.
        /// </summary>
        private void NetworkAvailableActionChanged()
        {
            _ = Application.Current.Dispatcher.BeginInvoke(
              new Action(() =>
              {
                  if (Networking.IsInternetAvailable)
                  {
                      if (IsLoaded)
                      {
                          _vm.IsLoaded = true;
                      }
                  }
              }));
        }
    }
}
