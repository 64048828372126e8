// Stands in for CefSharp.Wpf's ChromiumWebBrowser control.
// Plain stand-in: no page is rendered. The control keeps its properties, and each load raises
// LoadingStateChanged, FrameLoadStart, LoadError (no engine), FrameLoadEnd and LoadingStateChanged.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control, IWebBrowser, IDisposable
    {
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            nameof(Address), typeof(string), typeof(ChromiumWebBrowser), new UIPropertyMetadata(null, OnAddressChanged));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            nameof(Title), typeof(string), typeof(ChromiumWebBrowser), new PropertyMetadata(null));
        public static readonly DependencyProperty TooltipTextProperty = DependencyProperty.Register(
            nameof(TooltipText), typeof(string), typeof(ChromiumWebBrowser), new PropertyMetadata(null));
        public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register(
            nameof(ZoomLevel), typeof(double), typeof(ChromiumWebBrowser), new PropertyMetadata(0d));
        public static readonly DependencyProperty ZoomLevelIncrementProperty = DependencyProperty.Register(
            nameof(ZoomLevelIncrement), typeof(double), typeof(ChromiumWebBrowser), new PropertyMetadata(0.10));
        public static readonly DependencyProperty CleanupElementProperty = DependencyProperty.Register(
            nameof(CleanupElement), typeof(FrameworkElement), typeof(ChromiumWebBrowser), new PropertyMetadata(null));
        public static readonly DependencyProperty WebBrowserProperty = DependencyProperty.Register(
            nameof(WebBrowser), typeof(IWebBrowser), typeof(ChromiumWebBrowser), new PropertyMetadata(null));
        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register(
            nameof(IsLoading), typeof(bool), typeof(ChromiumWebBrowser), new PropertyMetadata(false));
        public static readonly DependencyProperty IsBrowserInitializedProperty = DependencyProperty.Register(
            nameof(IsBrowserInitialized), typeof(bool), typeof(ChromiumWebBrowser), new PropertyMetadata(false));
        public static readonly DependencyProperty CanGoForwardProperty = DependencyProperty.Register(
            nameof(CanGoForward), typeof(bool), typeof(ChromiumWebBrowser), new PropertyMetadata(false));
        public static readonly DependencyProperty CanGoBackProperty = DependencyProperty.Register(
            nameof(CanGoBack), typeof(bool), typeof(ChromiumWebBrowser), new PropertyMetadata(false));

        public event EventHandler<JavascriptMessageReceivedEventArgs> JavascriptMessageReceived;
        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;
        public event EventHandler<PaintEventArgs> Paint;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<LoadErrorEventArgs> LoadError;
        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<StatusMessageEventArgs> StatusMessage;
        public event EventHandler<VirtualKeyboardRequestedEventArgs> VirtualKeyboardRequested;

        public ChromiumWebBrowser()
        {
            ICommand none = new BrowserCommand(() => { }, () => false);
            BackCommand = ForwardCommand = PrintCommand = ViewSourceCommand = StopCommand = none;
            CutCommand = CopyCommand = PasteCommand = SelectAllCommand = UndoCommand = RedoCommand = none;
            ReloadCommand = new BrowserCommand(() => Load(Address), () => !string.IsNullOrEmpty(Address));
            ZoomInCommand = new BrowserCommand(() => ZoomLevel += ZoomLevelIncrement);
            ZoomOutCommand = new BrowserCommand(() => ZoomLevel -= ZoomLevelIncrement);
            ZoomResetCommand = new BrowserCommand(() => ZoomLevel = 0);
            CleanupCommand = new BrowserCommand(Dispose);
            SetValue(IsBrowserInitializedProperty, true);
        }

        public ChromiumWebBrowser(string address) : this()
        {
            Address = address;
        }

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string TooltipText => (string)GetValue(TooltipTextProperty);

        public double ZoomLevel
        {
            get { return (double)GetValue(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }

        public double ZoomLevelIncrement
        {
            get { return (double)GetValue(ZoomLevelIncrementProperty); }
            set { SetValue(ZoomLevelIncrementProperty, value); }
        }

        public FrameworkElement CleanupElement
        {
            get { return (FrameworkElement)GetValue(CleanupElementProperty); }
            set { SetValue(CleanupElementProperty, value); }
        }

        public IWebBrowser WebBrowser
        {
            get { return (IWebBrowser)GetValue(WebBrowserProperty); }
            set { SetValue(WebBrowserProperty, value); }
        }

        public bool IsLoading => (bool)GetValue(IsLoadingProperty);
        public bool IsBrowserInitialized => (bool)GetValue(IsBrowserInitializedProperty);
        public bool CanGoForward => (bool)GetValue(CanGoForwardProperty);
        public bool CanGoBack => (bool)GetValue(CanGoBackProperty);

        /// <summary>No page ever runs, so no script can run either.</summary>
        public bool CanExecuteJavascriptInMainFrame => false;
        public float DpiScaleFactor { get; private set; } = 1f;
        public bool IsDisposed { get; private set; }
        public IRequestHandler RequestHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }

        public ICommand BackCommand { get; }
        public ICommand ForwardCommand { get; }
        public ICommand ReloadCommand { get; }
        public ICommand PrintCommand { get; }
        public ICommand ZoomInCommand { get; }
        public ICommand ZoomOutCommand { get; }
        public ICommand ZoomResetCommand { get; }
        public ICommand ViewSourceCommand { get; }
        public ICommand CleanupCommand { get; }
        public ICommand StopCommand { get; }
        public ICommand CutCommand { get; }
        public ICommand CopyCommand { get; }
        public ICommand PasteCommand { get; }
        public ICommand SelectAllCommand { get; }
        public ICommand UndoCommand { get; }
        public ICommand RedoCommand { get; }

        public void Load(string url)
        {
            if (url == Address)
            {
                BeginLoad(url);
            }
            else
            {
                Address = url;
            }
        }

        public void LoadHtml(string html)
        {
            BeginLoad("data:text/html");
        }

        public void NotifyDpiChange(float newDpi)
        {
            DpiScaleFactor = newDpi;
        }

        public void UseLegacyKeyboardHandler()
        {
        }

        public void Dispose()
        {
            IsDisposed = true;
        }

        private static void OnAddressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChromiumWebBrowser)d).BeginLoad((string)e.NewValue);
        }

        /// <summary>
        /// Raised after the current call returns, as a real browser loads after it is set up, so
        /// handlers added right after construction see the first load too.
        /// </summary>
        private void BeginLoad(string url)
        {
            if (IsDisposed || string.IsNullOrEmpty(url))
            {
                return;
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                SetValue(IsLoadingProperty, true);
                LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(false, false, true));
                FrameLoadStart?.Invoke(this, new FrameLoadStartEventArgs(url));
                LoadError?.Invoke(this, new LoadErrorEventArgs(url, CefErrorCode.Failed, "No browser engine in this build"));
                FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(url, 0));
                SetValue(IsLoadingProperty, false);
                LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(false, false, false));
            }));
        }

        private sealed class BrowserCommand : ICommand
        {
            private readonly Action _execute;
            private readonly Func<bool> _canExecute;

            public BrowserCommand(Action execute, Func<bool> canExecute = null)
            {
                _execute = execute;
                _canExecute = canExecute;
            }

            public event EventHandler CanExecuteChanged
            {
                add { CommandManager.RequerySuggested += value; }
                remove { CommandManager.RequerySuggested -= value; }
            }

            public bool CanExecute(object parameter)
            {
                return _canExecute == null || _canExecute();
            }

            public void Execute(object parameter)
            {
                _execute();
            }
        }
    }
}
