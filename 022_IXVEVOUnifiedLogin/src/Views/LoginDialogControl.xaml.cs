/*
 * Code-behind for login and logout views. Most constructors load the localized resource dictionary
 * before building their XAML, and several controls pick up their view model from DataContext.
 * LoginModal carries almost all of the logic. It hosts a WebView2 login page and listens for
 * login, login-completed and logout events. It switches between a loading indicator, the web view
 * grid and a QR scan grid. It reads web responses to follow QR scan state and restyle pages. The
 * scan flag canGo links the response handler to the navigation-completed handler, and the main
 * window's scale feeds the zoom factor.
 */
using IXVEVO.Omen.Shared.UI.Extensions;
using IXVEVO.UnifiedLogin.DPI;
using IXVEVO.UnifiedLogin.Utilities;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for LoginDialogControl.xaml
    /// </summary>
    public partial class LoginDialogControl : ScaledDialog
    {

        public LoginDialogControl()
        {
            // The dictionary is loaded before InitializeComponent, so it is already in place while
            // this dialog's XAML is built.
            LocalizationUtility.LoadLocalizedResourceDictionary();
            InitializeComponent();
        }



    }

    /// <summary>
    /// Interaction logic for LoginError.xaml
    /// </summary>
    public partial class LoginError : UserControl
    {
        private ViewModels.LoginErrorViewModel _vm;

        public LoginError()
        {
            InitializeComponent();
            this.DataContext = _vm;
        }

        /// <summary>
        /// Keeps _vm in step with any DataContext assigned after construction; a context of another
        /// type sets _vm to null.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _vm = DataContext as ViewModels.LoginErrorViewModel;
        }
    }

    /// <summary>
    /// Interaction logic for LoginMenu.xaml
    /// </summary>
    public partial class LoginMenu : UserControl
    {

        public LoginMenu()
        {
            LocalizationUtility.LoadLocalizedResourceDictionary();
            InitializeComponent();
            // The content control is created in code and placed in the MenuContent host; its
            // DataContext is copied from this control's value at construction time only.
            var control = new LoginMenuContent();
            MenuContent.Content = control;
            control.DataContext = DataContext;
        }
    }

    /// <summary>
    /// Interaction logic for LoginMenuContent.xaml
    /// </summary>
    public partial class LoginMenuContent : UserControl
    {
        private ViewModels.LoginMenuViewModel _vm;
        public LoginMenuContent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dereferences _vm, so the DataContext must already be a LoginMenuViewModel when this
        /// event fires.
        /// </summary>
        private void Disable_WelcomeAnimation(object sender, System.EventArgs e)
        {
            _vm.DisableWelcomeAnimation();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _vm = DataContext as ViewModels.LoginMenuViewModel;
        }
    }

    /// <summary>
    /// Interaction logic for LoginModal.xaml
    /// </summary>
    public partial class LoginModal : UserControl
    {
        private ViewModels.LoginModalViewModel _vm;
        /// <summary>
        /// Read by the constructor for the feature flag and by OnWebView2LoginEvent for the country
        /// code.
        /// </summary>
        private CommonStore store = new CommonStore();
        /// <summary>
        /// The default of 1 leaves the zoom at 0.75 whenever GetScale yields no positive value.
        /// </summary>
        private double scale = 1;
        /// <summary>
        /// Set to true by the response handler when the QR image's path fill matches the second
        /// colour. Consumed and reset by webView_NavigationCompleted.
        /// </summary>
        private bool canGo = false;
        public LoginModal()
        {
            InitializeComponent();
            // The view model's constructor is internal, so the container can't wire it; the view builds it.
            _vm = new ViewModels.LoginModalViewModel(CommonServiceLocator.ServiceLocator.Current.GetInstance<Prism.Events.IEventAggregator>(), CommonServiceLocator.ServiceLocator.Current.GetInstance<Prism.Services.Dialogs.IDialogService>());
            this.DataContext = _vm;
            // The three subscriptions and the scale lookup only happen when this flag is set;
            // otherwise scale stays 1.
            if (store.IsWELVAVELWeChatWebView2Enabled)
            {
                // ThreadOption.UIThread lets the handlers change element visibility directly.
                _vm._eventAggregator.GetEvent<Events.WebView2LoginEvent>().Subscribe(OnWebView2LoginEvent, Prism.Events.ThreadOption.UIThread);
                _vm._eventAggregator.GetEvent<Events.Internal.LoginCompletedEvent>().Subscribe(OnLoginCompletedEvent, Prism.Events.ThreadOption.UIThread);
                _vm._eventAggregator.GetEvent<Events.WebView2LogoutEvent>().Subscribe(OnWebView2LogoutEvent, Prism.Events.ThreadOption.UIThread);
                double num = GetScale();
                if (num > 0)
                {
                    scale = num;
                }
            }
        }

        private void OnWebView2LogoutEvent(string httpRequest)
        {
            scanGrid.Visibility = Visibility.Collapsed;
            webViewGrid.Visibility = Visibility.Collapsed;
            loading.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Walks a dot-separated path of public property names, reading each from the previous
        /// value; "A.B" reads A, then B on A's value. It returns null at the first null value or
        /// missing property.
        /// </summary>
        private object GetPropertyValue(object obj, string name)
        {
            foreach (string part in name.Split('.'))
            {
                if (obj == null) { return null; }

                Type type = obj.GetType();
                PropertyInfo info = type.GetProperty(part);
                if (info == null) { return null; }

                obj = info.GetValue(obj, null);
            }
            return obj;
        }

        /// <summary>
        /// Reads WindowScale by reflection, but only when the main window's runtime type is named
        /// MainWindowV2. It returns -1 when there is no window, the type differs, the scale is not
        /// positive, or the read throws. For example, a null property value makes the unboxing cast
        /// throw, which ends in -1.
        /// </summary>
        private double GetScale()
        {
            Window window = Application.Current.MainWindow;
            try
            {
                if (null != window && window.GetType().Name.Equals("MainWindowV2"))
                {
                    var scale = (double)GetPropertyValue(window, "WindowScale");
                    if (scale > 0)
                    {
                        return scale;
                    }
                }
            }
            catch (System.Exception)
            {
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// After login completes, only the loading indicator stays visible.
        /// </summary>
        private void OnLoginCompletedEvent(Events.Internal.LoginCompletedEventParams loginParams)
        {
            loading.Visibility = Visibility.Visible;
            webViewGrid.Visibility = Visibility.Collapsed;
            scanGrid.Visibility = Visibility.Collapsed;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _vm = DataContext as ViewModels.LoginModalViewModel;
        }
        /// <summary>
        /// For the WechatLogin action, shows the scan grid with the image cleared and loading
        /// visible until webView_NavigationCompleted supplies the QR code. Otherwise the web grid
        /// appears unless the country code is "cn" in any case; then only loading shows.
        /// Exceptions, such as a null CountryCode, are swallowed.
        /// </summary>
        private void OnWebView2LoginEvent(string httpRequest)
        {
            try
            {
                webViewPage.Visibility = Visibility.Visible;
                if (_vm.LoginAction == "WechatLogin")
                {
                    webViewGrid.Visibility = Visibility.Collapsed;
                    scanGrid.Visibility = Visibility.Visible;
                    qrCodeImage.Source = null;
                    loading.Visibility = Visibility.Visible;
                    scanCompletionPrompt.Visibility = Visibility.Collapsed;
                    scanPrompt.Visibility = Visibility.Visible;
                }
                else
                {
                    scanGrid.Visibility = Visibility.Collapsed;
                    if (store.CountryCode.ToLower() != "cn")
                    {
                        webViewGrid.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        loading.Visibility = Visibility.Visible;
                    }
                }

               
            }
            catch (System.Exception)
            {
            }
        }   

        /// <summary>
        /// The response listener is attached only after a successful initialization. The settings
        /// calls are wrapped because CoreWebView2 may be unusable when initialization failed.
        /// </summary>
        private void webView_CoreWebView2InitializationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs e)
        {
            if (e.IsSuccess)
            {
                webView.CoreWebView2.WebResourceResponseReceived += OnCoreWebView2WebResourceResponseReceivedEventArgs;
            }

            try
            {
                webView.CoreWebView2.Settings.IsStatusBarEnabled = false;
                webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                webView.CoreWebView2.Settings.IsZoomControlEnabled = false;
                webView.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// async void event handler that branches on the request URI. Every exception, including
        /// failed script calls and XML parse errors, is swallowed.
        /// </summary>
        private async void OnCoreWebView2WebResourceResponseReceivedEventArgs(object sender, Microsoft.Web.WebView2.Core.CoreWebView2WebResourceResponseReceivedEventArgs e)
        {
            try
            {
                // SVG data URIs are parsed as XML. With exactly one path element, its fill value
                // decides the action: the first colour clicks the page's reload element and shows
                // the scan prompt, and the second shows the completion prompt and sets canGo.
                // Other counts or colours change nothing, and a missing fill attribute throws into
                // the empty catch.
                if (e.Request.Uri.StartsWith("data:image/svg+xml"))
                {
                    var stream = await e.Response.GetContentAsync();
                    string xml = ReadString(stream);
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    // With no resolver, LoadXml does not fetch external resources named in the
                    // document.
                    doc.XmlResolver = null;
                    doc.LoadXml(xml);
                    var pathNodes = doc.GetElementsByTagName("path");
                    if (pathNodes.Count == 1)
                    {
                        var pathAttributes = pathNodes[0].Attributes;
                        string color = pathAttributes["fill"].Value;
                        if (color == "#FA5151")
                        {
                            await webView.ExecuteScriptAsync("document.getElementById('js_web_qrcode_reload').click()");
                            scanCompletionPrompt.Visibility = Visibility.Collapsed;
                            scanPrompt.Visibility = Visibility.Visible;

                        }
                        else if (color == "#07C160")
                        {
                            scanCompletionPrompt.Visibility = Visibility.Visible;
                            scanPrompt.Visibility = Visibility.Collapsed;
                            canGo = true;
                        }
                    }
                }
                else if (e.Request.Uri.StartsWith("http://localhost:9080/login?code"))
                {
                    // A response for the local login callback means the page is moving on, so the
                    // loading indicator is shown.
                    loading.Visibility = Visibility.Visible;
                }
                else if (e.Request.Uri.Contains("id.vendor.example"))
                {
                    // The scripts are queued back onto the UI dispatcher and are not awaited, so
                    // their results and failures are never observed. They fix the body's position,
                    // restyle containers, hide the block around the 'wechat' element and, on
                    // sign-up pages, hide the sign-in link.
                    Task.Run(() =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            webView.ExecuteScriptAsync("var obj=document.querySelector('body');if (obj){obj.style.position = 'fixed' }");
                            // Each setTimeout script runs after 10 ms and restyles only if its
                            // node path resolves to an element.
                            webView.ExecuteScriptAsync("setTimeout(()=>{var obj=document.getElementById('root').children[0].children[0].children[1];if (obj){obj.style.background = '#212121';obj.style.border = '#212121'; }},10)");
                            webView.ExecuteScriptAsync("setTimeout(()=>{var obj=document.getElementById('root').children[0].children[0].children[0];if (obj){obj.style.background = '#212121';obj.style.border = '#212121'; }},10)");
                            webView.ExecuteScriptAsync("setTimeout(()=>{var obj=document.getElementById('privacy').parentNode.parentNode;if (obj){obj.style.background = '#212121';obj.style.border = '#212121'; }},10)");
                            webView.ExecuteScriptAsync("document.getElementById('wechat').parentNode.parentNode.style.display = 'none'");
                            if (e.Request.Uri.Contains("sign-up"))
                            {
                                webView.ExecuteScriptAsync("document.getElementById('sign-in').parentNode.firstChild.nodeValue = ''");
                                webView.ExecuteScriptAsync("document.getElementById('sign-in').style.display = 'none'");
                            }
                        }), System.Array.Empty<object>());
                    });
                }
            }
            catch (System.Exception)
            {
            }
        }
           
        /// <summary>
        /// Reads the stream to its end in 4096-byte chunks, decoding each chunk as UTF-8 and
        /// appending it; an empty stream gives "".
        /// </summary>
        private string ReadString(System.IO.Stream stream)
        {
            StringBuilder sb = new StringBuilder();
            byte[] buffer = new byte[4096];
            int length;

            while ((length = stream.Read(buffer, 0, 4096)) > 0)
            {
                string content = System.Text.Encoding.UTF8.GetString(buffer, 0, length);
                sb.Append(content);
            }
            return sb.ToString();
        }

        private void webView_NavigationStarting(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs e)
        {
            // Set before every navigation. For example, a scale of 1.25 gives 0.75 × 1.25 =
            // 0.9375.
            webView.ZoomFactor = 0.75 * scale;
        }

        /// <summary>
        /// Also async void, with every exception swallowed. The branch is chosen by the host of the
        /// page that just loaded.
        /// </summary>
        private async void webView_NavigationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs e)
        {
            try
            {
                if (webView.Source.ToString().Contains("open.weixin.qq.com"))
                {
                    webViewGrid.Visibility = Visibility.Collapsed;
                    scanGrid.Visibility = Visibility.Visible;

                    // Reads the src of the first web_qrcode_img element. ExecuteScriptAsync
                    // returns the value JSON-encoded, so the quotes are stripped before the Uri is
                    // built.
                    var executeTask2 = webView.ExecuteScriptAsync("var obj=document.getElementsByClassName('web_qrcode_img')[0];if (obj){obj.src }");
                    string srcResult = await executeTask2;
                    if (!string.IsNullOrEmpty(srcResult))
                    {
                        string qrUrl = srcResult.ToString().Replace("\"", "");
                        qrCodeImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(qrUrl, UriKind.RelativeOrAbsolute));
                        loading.Visibility = Visibility.Collapsed;
                        // Once the QR image is shown, the view model switches to WeChat login mode
                        // and leaves account login mode.
                        _vm.IsWechatLogin = true;
                        _vm.IsAccountLogin = false;
                    }
                }
                else if (webView.Source.ToString().Contains("id.vendor.example"))
                {
                    // The page is revealed only after a completed scan set canGo, or when the
                    // action is not WechatLogin. Resetting canGo means the next WeChat reveal
                    // needs a new scan.
                    if (canGo || _vm.LoginAction != "WechatLogin")
                    {
                        canGo = false;
                        webViewGrid.Visibility = Visibility.Visible;
                        scanGrid.Visibility = Visibility.Collapsed;
                        loading.Visibility = Visibility.Collapsed;
                        Task.Run(() =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                webView.ExecuteScriptAsync("var obj=document.getElementById('root').children[0];if (obj){obj.style.background = '#212121' }");
                                webView.ExecuteScriptAsync("var obj=document.querySelector('body');if (obj){obj.style.position = 'fixed' }");
                            }), System.Array.Empty<object>());
                        });
                    }
                }

            }
            catch (System.Exception)
            {
            }

        }

        /// <summary>
        /// Unsubscribes the three handlers and deletes every cookie in this WebView2, so the next
        /// session starts without cookies; cookie errors are swallowed.
        /// </summary>
        private void loginModal_Unloaded(object sender, RoutedEventArgs e)
        {
            _vm._eventAggregator.GetEvent<Events.WebView2LoginEvent>().Unsubscribe(OnWebView2LoginEvent);
            _vm._eventAggregator.GetEvent<Events.Internal.LoginCompletedEvent>().Unsubscribe(OnLoginCompletedEvent);
            _vm._eventAggregator.GetEvent<Events.WebView2LogoutEvent>().Unsubscribe(OnWebView2LogoutEvent);
            try
            {
                webView.CoreWebView2.CookieManager.DeleteAllCookies();
            }
            catch (System.Exception)
            {
            }
        }
    }

    /// <summary>
    /// Interaction logic for LogoutDialog.xaml
    /// </summary>
    public partial class LogoutDialog : ScaledDialog
    {

        public LogoutDialog()
        {
            LocalizationUtility.LoadLocalizedResourceDictionary();
            InitializeComponent();
        }
    }

    /// <summary>
    /// Interaction logic for LogoutModal.xaml
    /// </summary>
    public partial class LogoutModal : UserControl
    {
        private ViewModels.LogoutModalViewModel _vm;

        public LogoutModal()
        {
            InitializeComponent();

            // DataContext is read once here, and this control has no DataContextChanged handler,
            // so a later assignment does not update _vm.
            _vm = DataContext as ViewModels.LogoutModalViewModel;
        }
    }
}
