/*
 * Hosts one plugin widget's UserControl in a topmost window that does not take focus, and adds a
 * custom title bar above it. The window takes its position from the saved settings. After a drag
 * it writes the new position back through a 200 ms debounce timer, and it falls back to the
 * default position whenever the saved rectangle leaves the virtual screen. Lock, unlock,
 * activation and visibility changes go to the plugin's callbacks. Matching notifications go out
 * over session-specific named pipes on thread-pool tasks, and only when the pipe server exists.
 * Mouse-enter flags from the title bar and content regions are exposed through IsMousenEnter.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMENOverlayLib.Models;
using OMENOverlayLib.Utilities;
using System.Windows.Interop;
using Microsoft.Win32;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common;
using System.Collections.Concurrent;

namespace OMENOverlayLib.Views
{
    /// <summary>
    /// Interaction logic for OverlayWindow.xaml
    /// </summary>
    public partial class OverlayWindow : Window
    {
        /// <summary>
        /// Win32 values. They are used when setting the extended window style in
        /// OnSourceInitialized, and in WndProc to spot right-button messages whose hit-test result
        /// is the caption.
        /// </summary>
        private const int GWL_EXSTYLE = -20;
        private const uint WS_EX_NOACTIVATE = 0x08000000;
        private const int WM_NCRBUTTONDOWN = 0x00A4;
        private const int WM_NCRBUTTONUP = 0x00A5;
        private const int WM_NCRBUTTONDBLCLK = 0x00A6;
        private const int HTCAPTION = 2;

        /// <summary>
        /// Function codes placed in PerseusRevMsg.FuncType; what each code triggers is decided by
        /// the receiving pipe server.
        /// </summary>
        private const int FUNC_LAUNCH_OVERLAY_SELECTOR = 1;
        private const int FUNC_GA_WIDGET_VISIBLE = 2;
        private const int FUNC_GA_WIDGET_HIDDEN = 3;
        private const int FUNC_WIDGET_MOUSE_MOVE = 3;
        private const int FUNC_UNLOCK_OVERLAY_WIDGET = 5;

        /// <summary>
        /// Widget model whose Plugin member supplies the hosted UserControl, the settings, the
        /// default settings, the icon and the event callbacks.
        /// </summary>
        OverlayWidget _plugin;
        /// <summary>
        /// Created only when Setting.AlwaysShow is true and stays null otherwise;
        /// CommandBinding_Executed_Close uses it only under the same condition.
        /// </summary>
        DispatcherTimer _timer;
        /// <summary>
        /// Debounce timer: every restart pushes the save back, so it fires once 200 ms after the
        /// last restart, on a thread-pool thread rather than the UI thread.
        /// </summary>
        System.Timers.Timer locationChangeTimer = new System.Timers.Timer();
        /// <summary>
        /// Set on every mouse move and read and cleared by DispatcherTimer_Tick_MouseMove, which
        /// coalesces many moves into one message per tick.
        /// </summary>
        private bool bMouseMove = false;
        public bool _mouseEnter_TitleBar_Normal = false;
        public bool _mouseEnter_TitleBar_Locked = false;
        public bool _mouseEnter_Content = false;

        /// <summary>
        /// Created once per window and reused by WidgetGANotify for visible and hidden
        /// notifications.
        /// </summary>
        PipeClient _pipeOverlaySelector_GA;

        public OverlayWindow(OverlayWidget plugin)
        {
            _plugin = plugin;

            // Appending the session id gives each Windows session its own pipe; for session 1 the
            // name is the base text followed by "1".
            string szPipeName = "IXVEVO.Omen.Overlay.BG.GA";
            szPipeName += System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString();
            _pipeOverlaySelector_GA = new PipeClientV3(szPipeName);
            // Must run before the lines below, which use the named XAML elements WindowIcon,
            // TitleText and, through the Loaded handler, ContentRegion.
            InitializeComponent();

            this.locationChangeTimer.Interval = 200;
            this.locationChangeTimer.Elapsed += LocationChangeTimer_Elapsed;

            // The saved position is applied first; MainWindow_Loaded replaces it with the default
            // if the window would lie outside the virtual screen.
            this.Top = plugin.Plugin.Setting.Position.Y;
            this.Left = plugin.Plugin.Setting.Position.X;

            if (plugin.Icon != null)
            {
                this.Icon = this.WindowIcon.Source = plugin.Plugin.Icon.Source;
            }

            this.Title = "[Overlay]" + plugin.WindowTitleName;
            this.TitleText.Text = plugin.WindowTitleName;

            // WPF only accepts AllowsTransparency before the window is shown, so it is set here in
            // the constructor.
            this.AllowsTransparency = Plugin.Plugin.Setting.Transparency;

			// In AlwaysShow mode, closing only hides the window, and this timer shows it again
			// after ShownInterval seconds; a value of 5 becomes TimeSpan 00:00:05.
			if (plugin.Setting.AlwaysShow)
			{
				_timer = new DispatcherTimer();
				_timer.Tick += new EventHandler(DispatcherTimer_Tick_ShowAgain);
				_timer.Interval = new TimeSpan(0, 0, plugin.Setting.ShownInterval);
			}
            this.Topmost = true;

            this.Loaded += MainWindow_Loaded;
            this.Closed += OverlayWindow_Closed;
            this.SizeChanged += Window_SizeChanged;
            this.SourceInitialized += this.OnSourceInitialized;
            // Subscribes to display changes (resolution or monitor layout) so the position is
            // checked again against the new virtual screen.
            SystemEvents.DisplaySettingsChanged += this.SystemEvents_DisplaySettingsChanged;
        }

        /// <summary>
        /// Backed by the view model, so DataContext must be an OverlayWindowViewModel, or both
        /// accessors throw. The setter writes only when the value actually changes.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return (DataContext as ViewModels.OverlayWindowViewModel).IsLocked;
            }

            set
            {
                if ((DataContext as ViewModels.OverlayWindowViewModel).IsLocked != value)
                {
                    (DataContext as ViewModels.OverlayWindowViewModel).IsLocked = value;
                }
            }
        }

        public OverlayWidget Plugin
        {
            get
            {
                return _plugin;
            }
        }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            // Runs at SourceInitialized, the first point at which the HWND exists. It ORs
            // WS_EX_NOACTIVATE into the existing extended styles, so clicking the overlay does not
            // take activation from the foreground window.
            var hwnd = new WindowInteropHelper(this).Handle;

            var window = WindowHelper.GetWindowLong(hwnd, GWL_EXSTYLE);

            WindowHelper.SetWindowLong(hwnd, GWL_EXSTYLE, window | WS_EX_NOACTIVATE);
        }

        private void OverlayWindow_Closed(object sender, EventArgs e)
        {
            // Reports the close to the plugin, clears the shown and active state, and sends the
            // hidden notification; Hide in AlwaysShow mode does not reach this handler.
            Plugin.Plugin.OnClosed(this);
            this.Plugin.IsShown = false;
            this.Plugin.IsActive = false;
            WidgetGANotify(false, Plugin.ID);
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var helper = new WindowInteropHelper(this);
            var source = HwndSource.FromHwnd(helper.Handle);
            // The hook must be added after the handle exists; WndProc then filters messages before
            // WPF handles them.
            source.AddHook(WndProc);

            UserControl widget = this.Plugin.Plugin.OverlayWidget;

            // Sizes the window from the widget before hosting it; the handler ignores its
            // arguments, so a null event argument is acceptable.
            OnWidgetSizeChanged(widget, null);
            

            this.ContentRegion.Content = widget;
            widget.SizeChanged += OnWidgetSizeChanged;

            // The check uses the saved position with the current actual size. If the rectangle is
            // out of bounds, the default is applied and saved, and the debounce timer reports the
            // resulting Left and Top 200 ms later.
            if (IsOutOfScreen(this.Plugin.Setting.Position.X, this.Plugin.Setting.Position.Y, this.ActualWidth, this.ActualHeight))
            {
                this.Left = Plugin.Plugin.DefaultSetting.Position.X;
                this.Top = Plugin.Plugin.DefaultSetting.Position.Y;
                this.Plugin.Plugin.UpdateLocation(Plugin.Plugin.DefaultSetting.Position.X, Plugin.Plugin.DefaultSetting.Position.Y);
                locationChangeTimer.Start();
            }

            WidgetGANotify(true, Plugin.ID);
        }

        public void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Unlike Loaded, this reports the default location to LocationChangedCallback at once;
            // when the saved rectangle still fits, the saved position is applied again.
            if (IsOutOfScreen(this.Plugin.Setting.Position.X, this.Plugin.Setting.Position.Y, this.ActualWidth, this.ActualHeight))
            {
                this.Left = Plugin.Plugin.DefaultSetting.Position.X;
                this.Top = Plugin.Plugin.DefaultSetting.Position.Y;
                this.Plugin.Plugin.UpdateLocation(Plugin.Plugin.DefaultSetting.Position.X, Plugin.Plugin.DefaultSetting.Position.Y);
                this.Plugin.LocationChangedCallback(Plugin.ID, Left, Top);
            }
            else
            {
                this.Top = Plugin.Plugin.Setting.Position.Y;
                this.Left = Plugin.Plugin.Setting.Position.X;
            }
        }

        private void OnWidgetSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Window width equals the widget's width, and window height adds the title bar; a
            // widget 200 high with a title bar 30 high gives a window 230 high.
            Width = this.Plugin.Plugin.OverlayWidget.Width;
            Height = this.Plugin.Plugin.OverlayWidget.Height + TitleBar.Height;
        }

        private void LocationChangeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping first makes each start produce one save. Left and Top belong to the UI
            // thread, so they are read and reported through the dispatcher.
            locationChangeTimer.Stop();
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.Plugin.Plugin.UpdateLocation((double)Left, (double)Top);
                this.Plugin.LocationChangedCallback(this.Plugin.ID, (double)Left, (double)Top);
            });
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Marks right-button down, up and double-click on the caption as handled, so the
            // system window menu does not open; every other message passes through unhandled.
            if ((msg == WM_NCRBUTTONDOWN
                || msg == WM_NCRBUTTONUP
                || msg == WM_NCRBUTTONDBLCLK)
                  && wParam.ToInt32() == HTCAPTION)
            {
                handled = true;
            }
            return IntPtr.Zero;
        }


        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Every command bound to this window is always enabled.
            e.CanExecute = true;
        }

        private void CommandBinding_Executed_Close(object sender, ExecutedRoutedEventArgs e)
        {
            // In AlwaysShow mode the window is hidden rather than closed, so Closed and its hidden
            // notification do not run; the IsVisibleChanged handler sets IsShown to false instead.
            if (_plugin.Setting.AlwaysShow)
            {
                this.Hide();
                _timer.Start();
            }
            else
            {
                SystemCommands.CloseWindow(this);
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The border is reset to a thickness of 1 on every resize.
            this.MainWindowBorder.BorderThickness = new Thickness(1);
        }

        public void OnActivedEvent()
        {
            // Activation always shows the title bar and reports the widget as visible.
            this.TitleBar.Visibility = System.Windows.Visibility.Visible;
            this.Plugin.IsActive = true;
            this.Plugin.Plugin.OnActived(this);
            WidgetGANotify(true, Plugin.ID);
        }

        public void OnDeactivedEvent()
        {
            // After deactivation, a locked window hides its title bar. The notification sends
            // IsLocked as the visibility flag, so a locked widget is reported visible and an
            // unlocked one hidden.
            this.TitleBar.Visibility = IsLocked ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
            this.Plugin.IsActive = false;
            this.Plugin.Plugin.OnDeactived(this);
            WidgetGANotify(IsLocked, Plugin.ID);
        }

        public void OnBackgroundTransparencyChanged(double transparency)
        {
            // Background transparency changes only the opacity of WindowChromeGrid here; text
            // settings are left entirely to the plugin.
            this.WindowChromeGrid.Opacity = transparency;
            this.Plugin.Plugin.OnBackgroundTransparencyChanged(this, transparency);
        }

        public void OnTextTransparencyChanged(double transparency)
        {
            this.Plugin.Plugin.OnTextTransparencyChanged(this, transparency);
        }

        public void OnTextColorChanged(int r, int g, int b)
        {
            this.Plugin.Plugin.OnTextColorChanged(this, r, g, b);
        }

        private void Window_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // IsShown follows real visibility, which covers Hide in AlwaysShow mode as well as
            // Show from the reshow timer.
            this.Plugin.IsShown = (bool)e.NewValue;
        }

        private void WidgetGANotify(bool bVisible, string id)
        {
            // Sends nothing when the field is null or no server is listening. The send runs
            // fire-and-forget on the thread pool, so the caller is not blocked and does not see
            // any failure. Visible sends code 2, hidden sends code 3.
            if (_pipeOverlaySelector_GA?.IsServerExist()== true)
            {
                Task.Run(async () =>
                {
                    PerseusRevMsg res = new PerseusRevMsg()
                    {
                        FuncType = bVisible ? FUNC_GA_WIDGET_VISIBLE : FUNC_GA_WIDGET_HIDDEN,
                        SendParameter = id
                    };

                    await _pipeOverlaySelector_GA.SendMsgAsync(res).ConfigureAwait(false);
                }).ConfigureAwait(false);
            }
        }

		private void DispatcherTimer_Tick_ShowAgain(object sender, EventArgs e)
		{
			// Shows the window once and stops itself, so each hide produces a single reshow.
			this.Show();
			(sender as DispatcherTimer).Stop();
		}

		#region Lock/unlock
        private void LockCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            // Order matters: the view model is updated first, so LockChangedCallback receives the
            // new IsLocked value.
            this.IsLocked = true;
            this.Plugin.Plugin.OnLocked(this);
            this.Plugin.LockChangedCallback(Plugin.ID, this.IsLocked);
        }

        private void LockCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unlocking through the checkbox also marks the widget active and asks the UI process,
            // through a new pipe client, to open the selector; this is the same message
            // LaunchSelector_Click sends.
            this.IsLocked = false;
            this.Plugin.Plugin.OnUnlocked(this);
            this.Plugin.LockChangedCallback(Plugin.ID, this.IsLocked);
            this.Plugin.IsActive = true;
            Task.Run(async () =>
            {
                //Open selector main window
                string szPipeCmdUIName = "IXVEVO.Omen.Overlay.UI";
                szPipeCmdUIName += Process.GetCurrentProcess().SessionId.ToString();
                PipeClient _pipeCMDSender_UI = new PipeClientV3(szPipeCmdUIName);

                if (_pipeCMDSender_UI.IsServerExist())
                {
                    PerseusRevMsg msg = new PerseusRevMsg()
                    {
                        FuncType = FUNC_LAUNCH_OVERLAY_SELECTOR,
                        SendParameter = "LaunchSelectorFromWidget"
                    };
                    await _pipeCMDSender_UI.SendMsgAsync(msg);
                }
            }).ConfigureAwait(false);
        }

        // Unlock item from title bar
        private void UnlockButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Same unlock sequence as LockCheckbox_Unchecked, but it also reveals the title bar
            // and sends the unlock code instead of the selector launch.
            this.IsLocked = false;
            this.Plugin.Plugin.OnUnlocked(this);
            this.Plugin.LockChangedCallback(Plugin.ID, this.IsLocked);
            this.Plugin.IsActive = true;
            // Show title bar
            this.TitleBar.Visibility = Visibility.Visible;
            Task.Run(async () =>
            {
                string szPipeCmdUIName = "IXVEVO.Omen.Overlay.UI";
                szPipeCmdUIName += Process.GetCurrentProcess().SessionId.ToString();
                PipeClient _pipeCMDSender_UI = new PipeClientV3(szPipeCmdUIName);

                if (_pipeCMDSender_UI.IsServerExist())
                {
                    PerseusRevMsg msg = new PerseusRevMsg()
                    {
                        FuncType = FUNC_UNLOCK_OVERLAY_WIDGET,
                        SendParameter = "Unlock"
                    };
                    await _pipeCMDSender_UI.SendMsgAsync(msg);
                }
            }).ConfigureAwait(false);
        }
        #endregion

        #region Mouse Actions
        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            // Only records that movement happened; pipe traffic is limited by
            // DispatcherTimer_Tick_MouseMove.
            this.bMouseMove = true;
        }

        private void DispatcherTimer_Tick_MouseMove(object sender, EventArgs e)
        {
            // Sends one mouse-move message with an empty parameter if any movement occurred since
            // the last tick. The flag is cleared either way, so ten moves between two ticks
            // produce one message.
            if (this.bMouseMove == true)
            {
                Task.Run(async () =>
                {
                    string szPipeCmdUIName = "IXVEVO.Omen.Overlay.UI";
                    szPipeCmdUIName += Process.GetCurrentProcess().SessionId.ToString();
                    PipeClient _pipeCMDSender_UI = new PipeClientV3(szPipeCmdUIName);

                    if (_pipeCMDSender_UI.IsServerExist())
                    {
                        PerseusRevMsg res = new PerseusRevMsg()
                        {
                            FuncType = FUNC_WIDGET_MOUSE_MOVE,
                            SendParameter = string.Empty
                        };
                        await _pipeCMDSender_UI.SendMsgAsync(res);
                    }
                }).ConfigureAwait(false);
            }
            this.bMouseMove = false;
        }

        /// <summary>
        /// Lauch Overlay Selector
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LaunchSelector_Click(object sender, RoutedEventArgs e)
        {
            // Creates a new UI pipe client on every click and sends the launch request only if
            // that server exists.
            Task.Run(async () =>
            {
                //Open selector main window
                string szPipeCmdUIName = "IXVEVO.Omen.Overlay.UI";
                szPipeCmdUIName += Process.GetCurrentProcess().SessionId.ToString();
                PipeClient _pipeCMDSender_UI = new PipeClientV3(szPipeCmdUIName);

                if (_pipeCMDSender_UI.IsServerExist())
                {
                    PerseusRevMsg msg = new PerseusRevMsg()
                    {
                        FuncType = FUNC_LAUNCH_OVERLAY_SELECTOR,
                        SendParameter = "LaunchSelectorFromWidget"
                    };
                    await _pipeCMDSender_UI.SendMsgAsync(msg);
                }
            }).ConfigureAwait(false);
        }

        //Handle Title Bar of the overlaywindow

        public bool IsMousenEnter()
        {
            // True while the pointer is over the locked title bar, the normal title bar or the
            // content region.
            return _mouseEnter_TitleBar_Locked || _mouseEnter_TitleBar_Normal || _mouseEnter_Content;
        }

        private void Window_MouseEnter_TitleBarLocked(object sender, MouseEventArgs e)
        {
            this._mouseEnter_TitleBar_Locked = true;
        }

        private void Window_MouseLeave_TitleBarLocked(object sender, MouseEventArgs e)
        {
            this._mouseEnter_TitleBar_Locked = false;
        }

        private void TitleBar_MouseEnter(object sender, MouseEventArgs e)
        {
            this._mouseEnter_TitleBar_Normal = true;
        }

        private void TitleBar_MouseLeave(object sender, MouseEventArgs e)
        {
            this._mouseEnter_TitleBar_Normal = false;
        }

        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove runs until the button is released; restarting the timer afterwards saves
            // and reports the final position 200 ms later.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
                this.locationChangeTimer.Stop();
                this.locationChangeTimer.Start();
            }
        }

        private void ContentRegion_MouseEnter(object sender, MouseEventArgs e)
        {
            this._mouseEnter_Content = true;
        }

        private void ContentRegion_MouseLeave(object sender, MouseEventArgs e)
        {
            this._mouseEnter_Content = false;
        }
        #endregion

        private bool IsOutOfScreen(double left, double top, double width, double height)
        {
            bool result = false;
            // True if any edge leaves the bounding box of all monitors. With a virtual screen at
            // left 0 and 1920 wide, left 1800 plus width 200 gives 2000, which is out. Gaps
            // between monitors still count as inside.
            if (left < SystemParameters.VirtualScreenLeft
                || left + width > SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth
                || top < SystemParameters.VirtualScreenTop
                || top + height > SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight)
            {
                result = true;
            }

            return result;
        }
    }
}
