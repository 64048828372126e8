/*
 * Wraps a CefSharp ChromiumWebBrowser in a WPF UserControl, hosts it as the Content of
 * InternalBrowserControl, and exposes its properties, events, commands and methods on the wrapper.
 * Each constructor reads WebBrowserHelper.IsInitialized, builds the XAML tree, creates the inner
 * browser through ResetChromiumControl, and then subscribes to its events in AddDelegates. That
 * order matters because each step uses what the step before it set up. Most dependency properties
 * are shared with ChromiumWebBrowser through AddOwner, and their change callbacks push new values
 * down to the inner browser. CefSharp events are re-raised with this library's own argument types,
 * while commands and the other members read through the _chromiumWebBrowser field.
 */
using CefSharp;
using CefSharp.Wpf;
using IXVEVO.Omen.Core.UI.Browser.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;

namespace IXVEVO.Omen.Core.UI.Browser.Controls
{
    using IXVEVO.Omen.Core.UI.Browser.Delegates;
    using IXVEVO.Omen.Core.UI.Browser.Interfaces;

    public partial class HPChromiumControl : UserControl, IDisposable
    {
        /// <summary>
        /// Finds the inner browser for a property-change callback. It returns null when d is not an
        /// HPChromiumControl, or when InternalBrowserControl.Content does not hold a
        /// ChromiumWebBrowser; every caller then drops the change. A value set while no browser is
        /// hosted is therefore never replayed later.
        /// </summary>
        private static ChromiumWebBrowser GetChromiumWebBrowserFromDependencyObject(DependencyObject d)
        {
            if (!(d is HPChromiumControl control))
            {
                return null;
            }
            return control.InternalBrowserControl.Content as ChromiumWebBrowser;
        }

        /// <summary>
        /// Shares the ChromiumWebBrowser tooltip property with this control but gives it no change
        /// callback. Nothing is forwarded in either direction, and the getter below reads only the
        /// value stored on this control.
        /// </summary>
        public static readonly DependencyProperty TooltipTextProperty =
            ChromiumWebBrowser.TooltipTextProperty.AddOwner(typeof(HPChromiumControl));

        /// <summary>
        /// The tooltip text to display
        /// </summary>
        public string TooltipText => (string)GetValue(TooltipTextProperty);

        /// <summary>
        /// Registers the cleanup element for this owner with a default of null and a callback that
        /// copies each new value onto the inner browser.
        /// </summary>
        public static readonly DependencyProperty CleanupElementProperty =
            ChromiumWebBrowser.CleanupElementProperty.AddOwner(typeof(HPChromiumControl),
                new UIPropertyMetadata(null, OnCleanupElementSet));

        public FrameworkElement CleanupElement
        {
            get { return (FrameworkElement)GetValue(CleanupElementProperty); }
            set { SetValue(CleanupElementProperty, value); }
        }
        /// <summary>
        /// The cast accepts null, so clearing CleanupElement on this control also clears it on the
        /// inner browser.
        /// </summary>
        private static void OnCleanupElementSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = GetChromiumWebBrowserFromDependencyObject(d);
            if (owner != null)
            {
                owner.CleanupElement = (FrameworkElement)e.NewValue;
            }
        }

        /// <summary>
        /// The default increment for this owner is 0. WPF calls OnZoomLevelIncrementSet only when
        /// the value actually changes, so assigning 0 to a fresh control forwards nothing and the
        /// inner browser keeps its own increment.
        /// </summary>
        public static readonly DependencyProperty ZoomLevelIncrementProperty =
            ChromiumWebBrowser.ZoomLevelIncrementProperty.AddOwner(
                typeof(HPChromiumControl), new UIPropertyMetadata((double)(0), OnZoomLevelIncrementSet));

        /// <summary>
        /// Gets or sets the zoom level increment.
        /// </summary>
        public double ZoomLevelIncrement
        {
            get { return (double)GetValue(ZoomLevelIncrementProperty); }
            set { SetValue(ZoomLevelIncrementProperty, value); }
        }

        private static void OnZoomLevelIncrementSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = GetChromiumWebBrowserFromDependencyObject(d);
            if (owner != null)
            {
                owner.ZoomLevelIncrement = (double)e.NewValue;
            }
        }

        /// <summary>
        /// Follows the same forwarding pattern as the increment. For example, setting ZoomLevel to
        /// 1.5 stores 1.5 here, and OnZoomLevelSet then writes 1.5 to the inner browser's
        /// ZoomLevel.
        /// </summary>
        public static readonly DependencyProperty ZoomLevelProperty =
            ChromiumWebBrowser.ZoomLevelProperty.AddOwner(
                typeof(HPChromiumControl), new UIPropertyMetadata((double)(0), OnZoomLevelSet));

        public double ZoomLevel
        {
            get { return (double)GetValue(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }
        private static void OnZoomLevelSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = GetChromiumWebBrowserFromDependencyObject(d);
            if (owner != null)
            {
                owner.ZoomLevel = (double)e.NewValue;
            }
        }

        /// <summary>
        /// Forwards one way only: setting Title here writes it to the inner browser, while the
        /// getter returns the value stored on this control.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            ChromiumWebBrowser.TitleProperty.AddOwner(
                typeof(HPChromiumControl), new UIPropertyMetadata(null, OnTitleSet));

        /// <summary>
        /// Gets or sets the Title
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        private static void OnTitleSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = GetChromiumWebBrowserFromDependencyObject(d);
            if (owner != null)
            {
                owner.Title = (string)e.NewValue;
            }
        }

        /// <summary>
        /// The value is an IWebBrowser reference, and the callback hands each new value, including
        /// null, to the inner browser's WebBrowser property.
        /// </summary>
        public static readonly DependencyProperty WebBrowserProperty =
            ChromiumWebBrowser.WebBrowserProperty.AddOwner(
                typeof(HPChromiumControl), new UIPropertyMetadata(null, OnWebBrowserSet));

        /// <summary>
        /// Gets or sets the web browser.
        /// </summary>
        public IWebBrowser WebBrowser
        {
            get { return (IWebBrowser)GetValue(WebBrowserProperty); }
            set { SetValue(WebBrowserProperty, value); }
        }

        private static void OnWebBrowserSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = GetChromiumWebBrowserFromDependencyObject(d);
            if (owner != null)
            {
                owner.WebBrowser = (IWebBrowser)e.NewValue;
            }
        }

        /// <summary>
        /// Added without metadata, so there is no callback and only a getter. Reads come from this
        /// control's own value of the shared property.
        /// </summary>
        public static readonly DependencyProperty IsLoadingProperty =
            ChromiumWebBrowser.IsLoadingProperty.AddOwner(
                typeof(HPChromiumControl));

        /// <summary>
        /// Gets whether the control is loading.
        /// </summary>
        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
        }

        /// <summary>
        /// Returns the most recent URL that the browser has visited.
        /// Setting this property will cause the browser to load
        /// the provided URL.
        /// </summary>
        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        /// <summary>
        /// OnAddressSet copies each new address to the inner browser's Address. Assigning the same
        /// string again does not trigger the callback, because WPF skips unchanged values.
        /// </summary>
        public static readonly DependencyProperty AddressProperty =
            ChromiumWebBrowser.AddressProperty.AddOwner(
                typeof(HPChromiumControl), new UIPropertyMetadata(null, OnAddressSet));

        private static void OnAddressSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = GetChromiumWebBrowserFromDependencyObject(d);
            if (owner != null)
            {
                owner.Address = (string)e.NewValue;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Chromium is ready to handle
        /// calls to Load, LoadHtml, Back and Forward.
        /// </summary>
        public bool IsBrowserInitialized
        {
            get { return (bool)GetValue(IsBrowserInitializedProperty); }
        }

        /// <summary>
        /// Like IsLoading, this has no callback, and its getter reads this control's stored value
        /// rather than asking the inner browser.
        /// </summary>
        public static readonly DependencyProperty IsBrowserInitializedProperty =
            ChromiumWebBrowser.IsBrowserInitializedProperty.AddOwner(
                typeof(HPChromiumControl));

        /// <summary>
        /// Gets a value indicating whether go forward is available.
        /// </summary>
        public bool CanGoForward
        {
            get { return (bool)GetValue(CanGoForwardProperty); }
        }

        /// <summary>
        /// A read-only wrapper over the shared property with no callback; CanGoBackProperty below
        /// follows the same pattern.
        /// </summary>
        public static DependencyProperty CanGoForwardProperty =
            ChromiumWebBrowser.CanGoForwardProperty.AddOwner(typeof(HPChromiumControl));

        /// <summary>
        /// Gets a value indicating whether go back is available.
        /// </summary>
        public bool CanGoBack
        {
            get { return (bool)GetValue(CanGoBackProperty); }
        }

        public static DependencyProperty CanGoBackProperty =
            ChromiumWebBrowser.CanGoBackProperty.AddOwner(typeof(HPChromiumControl));

        /// <summary>
        /// Gets or sets the preview mouse right button down.
        /// </summary>
        public MouseButtonEventHandler PreviewMouseRightButtonDown
        {
            get { return (MouseButtonEventHandler)GetValue(PreviewMouseRightButtonDownProperty); }
            set { SetValue(PreviewMouseRightButtonDownProperty, value); }
        }

        /// <summary>
        /// Registered as a new property rather than through AddOwner. Its value is a handler
        /// delegate, and the callback attaches it to the inner browser's
        /// PreviewMouseRightButtonDown event, not to this control's.
        /// </summary>
        public static readonly DependencyProperty PreviewMouseRightButtonDownProperty =
            DependencyProperty.Register("PreviewMouseRightButtonDown", typeof(MouseButtonEventHandler), typeof(HPChromiumControl), new PropertyMetadata(null, OnPreviewMouseRightButtonDown));

        private static void OnPreviewMouseRightButtonDown(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = GetChromiumWebBrowserFromDependencyObject(d);
            if (owner == null)
            {
                return;
            }
            // Detaches the previously stored handler so that replacing it does not leave the old
            // one running. Setting the property to null performs only this step.
            if (e.OldValue != null)
            {
                owner.PreviewMouseRightButtonDown -= (MouseButtonEventHandler)e.OldValue;
            }

            if (e.NewValue != null)
            {
                // Removing before adding keeps the new handler attached once, even if it was
                // already subscribed to the inner browser some other way. Removing a handler that
                // is not attached does nothing.
                owner.PreviewMouseRightButtonDown -= (MouseButtonEventHandler)e.NewValue;
                owner.PreviewMouseRightButtonDown += (MouseButtonEventHandler)e.NewValue;
            }
        }

        public MouseButtonEventHandler PreviewMouseRightButtonUp
        {
            get { return (MouseButtonEventHandler)GetValue(PreviewMouseRightButtonUpProperty); }
            set { SetValue(PreviewMouseRightButtonUpProperty, value); }
        }

        public static readonly DependencyProperty PreviewMouseRightButtonUpProperty =
            DependencyProperty.Register("PreviewMouseRightButtonUp", typeof(MouseButtonEventHandler), typeof(HPChromiumControl), new PropertyMetadata(null, OnPreviewMouseRightButtonUp));
        /// <summary>
        /// Mirrors OnPreviewMouseRightButtonDown for the button-up event: the old handler is
        /// detached, and the new one is removed and then added so it ends up subscribed once.
        /// </summary>
        private static void OnPreviewMouseRightButtonUp(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = GetChromiumWebBrowserFromDependencyObject(d);
            if (owner == null)
            {
                return;
            }
            if (e.OldValue != null)
            {
                owner.PreviewMouseRightButtonUp -= (MouseButtonEventHandler)e.OldValue;
            }

            if (e.NewValue != null)
            {
                owner.PreviewMouseRightButtonUp -= (MouseButtonEventHandler)e.NewValue;
                owner.PreviewMouseRightButtonUp += (MouseButtonEventHandler)e.NewValue;
            }
        }

        /// <summary>
        /// Starts with an empty delegate so the raise below never meets a null invocation list,
        /// whether or not anyone has subscribed.
        /// </summary>
        public event EventHandler<JavascriptMessageReceivedEventArgs> JavascriptMessageReceived =
            delegate { };

        /// <summary>
        /// Wraps the CefSharp arguments in this library's own JavascriptMessageReceivedEventArgs
        /// and re-raises the event. The sender is passed on as received from the inner browser's
        /// event and is not replaced with this control.
        /// </summary>
        private void OnJavascriptMessageReceived(object sender, CefSharp.JavascriptMessageReceivedEventArgs args)
        {
            var bridgeArgs = new JavascriptMessageReceivedEventArgs(args);
            JavascriptMessageReceived(sender, bridgeArgs);
        }

        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage =
            delegate { };

        /// <summary>
        /// Uses the same bridge for console messages: the CefSharp args object is handed to the
        /// wrapper type's constructor, and the result goes to ConsoleMessage subscribers.
        /// </summary>
        private void OnConsoleMessage(object sender, CefSharp.ConsoleMessageEventArgs args)
        {
            var bridgeArgs = new ConsoleMessageEventArgs(args);
            ConsoleMessage(sender, bridgeArgs);
        }

        public event EventHandler<PaintEventArgs> Paint =
            delegate { };

        /// <summary>
        /// Takes the CefSharp.Wpf argument type and runs for every Paint the inner browser raises,
        /// so each paint allocates one bridge argument object before subscribers run.
        /// </summary>
        private void OnPaint(object sender, CefSharp.Wpf.PaintEventArgs args)
        {
            var bridgeArgs = new PaintEventArgs(args);
            Paint(sender, bridgeArgs);
        }

        /// <summary>
        /// Raised when the loading state has changed. This callback will be executed twice -
        /// once when loading is initiated either programmatically or by user action, and once
        /// when loading is terminated due to completion, cancellation of failure.
        /// </summary>
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged =
            delegate { };

        private void OnLoadingStateChanged(object sender, CefSharp.LoadingStateChangedEventArgs args)
        {
            var bridgeArgs = new LoadingStateChangedEventArgs(args);
            LoadingStateChanged(sender, bridgeArgs);
        }

        /// <summary>
        /// Called when the resource load for a navigation fails or is canceled.
        /// </summary>
        public event EventHandler<LoadErrorEventArgs> LoadError =
            delegate { };

        /// <summary>
        /// Delivers load failures to subscribers with the same sender the inner browser supplied.
        /// </summary>
        private void OnLoadError(object sender, CefSharp.LoadErrorEventArgs args)
        {
            var bridgeArgs = new LoadErrorEventArgs(args);
            LoadError(sender, bridgeArgs);
        }

        /// <summary>
        /// Raised when a frame starts loading.
        /// </summary>
        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart =
            delegate { };

        private void OnFrameLoadStart(object sender, CefSharp.FrameLoadStartEventArgs args)
        {
            var bridgeArgs = new FrameLoadStartEventArgs(args);
            FrameLoadStart(sender, bridgeArgs);
        }

        /// <summary>
        /// Raised when a frame has finished loading.
        /// </summary>
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd =
            delegate { };

        /// <summary>
        /// Follows the same bridge as OnFrameLoadStart above. A subscriber added to this control
        /// after construction still receives events, because the inner subscription was made once
        /// in AddDelegates.
        /// </summary>
        private void OnFrameLoadEnd(object sender, CefSharp.FrameLoadEndEventArgs args)
        {
            var bridgeArgs = new FrameLoadEndEventArgs(args);
            FrameLoadEnd(sender, bridgeArgs);
        }

        /// <summary>
        /// Event raised when the browser's status message changes.
        /// </summary>
        public event EventHandler<StatusMessageEventArgs> StatusMessage =
            delegate { };

        private void OnStatusMessage(object sender, CefSharp.StatusMessageEventArgs args)
        {
            var bridgeArgs = new StatusMessageEventArgs(args);
            StatusMessage(sender, bridgeArgs);
        }

        public event EventHandler<VirtualKeyboardRequestedEventArgs> VirtualKeyboardRequested =
            delegate { };

        /// <summary>
        /// Takes the CefSharp.Wpf argument type, as OnPaint does, and wraps it before raising.
        /// </summary>
        private void OnVirtualKeyboardRequested(object sender, CefSharp.Wpf.VirtualKeyboardRequestedEventArgs args)
        {
            var bridgeArgs = new VirtualKeyboardRequestedEventArgs(args);
            VirtualKeyboardRequested(sender, bridgeArgs);
        }

        /// <summary>
        /// Holds the hosted browser. ResetChromiumControl assigns it in both constructors before
        /// they return, and every command, method and pass-through member below dereferences it
        /// without a null check.
        /// </summary>
        private ChromiumWebBrowser _chromiumWebBrowser;

        /// <summary>
        /// Gets the BackCommand
        /// </summary>
        public ICommand BackCommand
        {
            // Each command getter reads the inner browser's command on every access rather than
            // caching it, so it returns the command of whichever browser the field currently
            // holds.
            get { return _chromiumWebBrowser.BackCommand; }
        }

        /// <summary>
        /// Gets the ForwardCommand
        /// </summary>
        public ICommand ForwardCommand
        {
            get { return _chromiumWebBrowser.ForwardCommand; }
        }

        /// <summary>
        /// Gets the ReloadCommand
        /// </summary>
        public ICommand ReloadCommand
        {
            get { return _chromiumWebBrowser.ReloadCommand; }
        }

        /// <summary>
        /// Gets the PrintCommand
        /// </summary>
        public ICommand PrintCommand
        {
            get { return _chromiumWebBrowser.PrintCommand; }
        }

        /// <summary>
        /// Gets the ZoomInCommand
        /// </summary>
        public ICommand ZoomInCommand
        {
            get { return _chromiumWebBrowser.ZoomInCommand; }
        }

        /// <summary>
        /// Gets the ZoomOutCommand
        /// </summary>
        public ICommand ZoomOutCommand
        {
            get { return _chromiumWebBrowser.ZoomOutCommand; }
        }

        /// <summary>
        /// Gets the ZoomResetCommand
        /// </summary>
        public ICommand ZoomResetCommand
        {
            get { return _chromiumWebBrowser.ZoomResetCommand; }
        }

        /// <summary>
        /// Gets the ViewSourceCommand
        /// </summary>
        public ICommand ViewSourceCommand
        {
            get { return _chromiumWebBrowser.ViewSourceCommand; }
        }

        /// <summary>
        /// Gets the CleanupCommand.
        /// </summary>
        public ICommand CleanupCommand
        {
            get { return _chromiumWebBrowser.CleanupCommand; }
        }

        /// <summary>
        /// Gets the StopCommand
        /// </summary>
        public ICommand StopCommand
        {
            get { return _chromiumWebBrowser.StopCommand; }
        }

        /// <summary>
        /// Gets the CutCommand
        /// </summary>
        public ICommand CutCommand
        {
            get { return _chromiumWebBrowser.CutCommand; }
        }

        /// <summary>
        /// Gets the CopyCommand
        /// </summary>
        public ICommand CopyCommand
        {
            get { return _chromiumWebBrowser.CopyCommand; }
        }

        /// <summary>
        /// Gets the PasteCommand
        /// </summary>
        public ICommand PasteCommand
        {
            get { return _chromiumWebBrowser.PasteCommand; }
        }

        /// <summary>
        /// Gets the SelectAllCommand
        /// </summary>
        public ICommand SelectAllCommand
        {
            get { return _chromiumWebBrowser.SelectAllCommand; }
        }

        /// <summary>
        /// Gets the UndoCommand
        /// </summary>
        public ICommand UndoCommand
        {
            get { return _chromiumWebBrowser.UndoCommand; }
        }

        /// <summary>
        /// Gets the RedoCommand
        /// </summary>
        public ICommand RedoCommand
        {
            get { return _chromiumWebBrowser.RedoCommand; }
        }

        /// <summary>
        /// Runs the base template logic first and then calls the inner browser's OnApplyTemplate
        /// directly.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _chromiumWebBrowser.OnApplyTemplate();
        }

        /// <summary>
        /// Forwards the URL without checking IsBrowserInitialized, unlike LoadHtml below.
        /// </summary>
        public void Load(string url)
        {
            _chromiumWebBrowser.Load(url);
        }

        /// <summary>
        /// Load HTML onto the Browser.
        /// </summary>
        /// <param name="html">The html.</param>
        public void LoadHtml(string html)
        {
            // When the inner browser is not yet initialized, the HTML is dropped silently; nothing
            // is queued or retried here.
            if (_chromiumWebBrowser.IsBrowserInitialized)
            {
                _chromiumWebBrowser.LoadHtml(html);
            }
        }

        /// <summary>
        /// Change the Dpi for the underlying Chromium Browser.
        /// </summary>
        /// <param name="newDpi">new Dpi</param>
        public void NotifyDpiChange(float newDpi)
        {
            // Passes the new DPI straight through. DpiScaleFactor below reads back the inner
            // browser's current factor.
            _chromiumWebBrowser.NotifyDpiChange(newDpi);
        }

        /// <summary>
        /// Use the legacy keyboard handler.
        /// </summary>
        public void UseLegacyKeyboardHandler()
        {
            _chromiumWebBrowser.UseLegacyKeyboardHandler();
        }

        /// <summary>
        /// Can Execute Javascript In Main Frame
        /// </summary>
        public bool CanExecuteJavascriptInMainFrame
        {
            get { return _chromiumWebBrowser.CanExecuteJavascriptInMainFrame; }
        }

        /// <summary>
        /// gets the current DPI scale factor being used by the control
        /// </summary>
        public float DpiScaleFactor => _chromiumWebBrowser.DpiScaleFactor;

        /// <summary>
        /// Assign to handle events related to browser requests.
        /// </summary>
        public Interfaces.IRequestHandler RequestHandler
        {
            // This property is write-only. Null clears the inner handler; otherwise the wrapper's
            // Pimpl, the CefSharp-side implementation, is installed, so a wrapper whose Pimpl is
            // null also leaves the browser without a handler. The Interfaces prefix selects this
            // library's type over CefSharp's IRequestHandler.
            set
            {
                if (value == null)
                {
                    _chromiumWebBrowser.RequestHandler = null;
                }

                else
                {
                    _chromiumWebBrowser.RequestHandler = value.Pimpl;
                }
            }
        }

        /// <summary>
        /// Set a class that implements ILifeSpanHandler.
        /// </summary>
        public Interfaces.ILifeSpanHandler LifeSpanHandler
        {
            // Follows the same pattern as RequestHandler. The Interfaces prefix selects this
            // library's ILifeSpanHandler over the CefSharp type of the same name.
            set
            {
                if (value == null)
                {
                    _chromiumWebBrowser.LifeSpanHandler = null;
                }
                else
                {
                    _chromiumWebBrowser.LifeSpanHandler = value.Pimpl;
                }
            }
        }
        /// <summary>
        /// Reports the disposal state of the inner browser only.
        /// </summary>
        public bool IsDisposed => _chromiumWebBrowser.IsDisposed;
        /// <summary>
        /// Disposes only the inner browser. The event subscriptions made in AddDelegates and the
        /// Content assignment are left in place.
        /// </summary>
        public void Dispose()
        {
            _chromiumWebBrowser.Dispose();
        }


        /// <summary>
        /// Builds a control whose inner browser starts at url. A null or empty url gives the same
        /// result as the parameterless constructor.
        /// </summary>
        public HPChromiumControl(string url)
        {
            // This makes sure that this control only gets Initialised if the WebBrowserHelper is also Initialised
            var chromiumInitCheck = WebBrowserHelper.IsInitialized.Value;

            // InitializeComponent must come first because it creates InternalBrowserControl, which
            // ResetChromiumControl reads and fills. AddDelegates comes last because it subscribes
            // to the browser that ResetChromiumControl creates.
            InitializeComponent();
            ResetChromiumControl(url);
            AddDelegates();
        }

        /// <summary>
        /// Runs the same sequence as the url constructor, but with no starting address.
        /// </summary>
        public HPChromiumControl()
        {
            // This makes sure that this control only gets Initialised if the WebBrowserHelper is also Initialised
            var chromiumInitCheck = WebBrowserHelper.IsInitialized.Value;

            InitializeComponent();
            ResetChromiumControl(null);
            AddDelegates();
        }

        /// <summary>
        /// Disposes and detaches any browser already in InternalBrowserControl before creating a
        /// new one, so one call never leaves two browsers hosted. It does not subscribe events
        /// itself; that is left to AddDelegates.
        /// </summary>
        private void ResetChromiumControl(string url)
        {
            // Dispose of the previous item if it exists
            if (InternalBrowserControl.Content is ChromiumWebBrowser chromiumBrowser)
            {
                chromiumBrowser.Dispose();
                InternalBrowserControl.Content = null;
            }

            // Create the new browser
            if (string.IsNullOrEmpty(url))
            {
                // A null or empty url, for example "", takes the parameterless ChromiumWebBrowser
                // constructor, so no address is passed.
                _chromiumWebBrowser = new ChromiumWebBrowser();
            }
            else
            {
                _chromiumWebBrowser = new ChromiumWebBrowser(url);
            }
            // Placing the browser in Content lets GetChromiumWebBrowserFromDependencyObject find
            // it for the property callbacks.
            InternalBrowserControl.Content = _chromiumWebBrowser;
        }

        /// <summary>
        /// Subscribes the nine bridge handlers to the current inner browser. Each call adds another
        /// subscription, so calling it twice on one browser would raise every wrapped event twice.
        /// </summary>
        private void AddDelegates()
        {
            _chromiumWebBrowser.JavascriptMessageReceived += OnJavascriptMessageReceived;
            _chromiumWebBrowser.ConsoleMessage += OnConsoleMessage;
            _chromiumWebBrowser.Paint += OnPaint;
            _chromiumWebBrowser.LoadingStateChanged += OnLoadingStateChanged;
            _chromiumWebBrowser.LoadError += OnLoadError;
            _chromiumWebBrowser.FrameLoadStart += OnFrameLoadStart;
            _chromiumWebBrowser.FrameLoadEnd += OnFrameLoadEnd;
            _chromiumWebBrowser.StatusMessage += OnStatusMessage;
            _chromiumWebBrowser.VirtualKeyboardRequested += OnVirtualKeyboardRequested;
        }
    }
}
