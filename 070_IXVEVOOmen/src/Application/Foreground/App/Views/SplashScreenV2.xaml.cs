/*
 * Runs a single splash window on its own STA thread with its own dispatcher, so it stays
 * responsive while the main thread starts up. ShowSplashScreen must run first, because it creates
 * the thread and the reset event that the other static methods wait on until the window exists.
 * Other threads then close the splash or show modal dialogs over it by marshalling onto its
 * dispatcher and blocking until that work ends. The window centers itself on the screen the main
 * window last used, applies the theme once loaded and reapplies it on accessibility changes, and
 * can fill a second display when the app asks for it.
 */
using IXVEVO.Omen.Application.Foreground.App.Internal;
using IXVEVO.Omen.Application.Foreground.App.Properties;
using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.AttachedProperties;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Dispatcher = System.Windows.Threading.Dispatcher;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.WinSdk;
using System.Windows.Forms;
using HpseuSettingHelper = IXVEVO.Omen.Core.Common.HpseuSetting.HpseuSettingHelper;

namespace IXVEVO.Omen.Application.Foreground.App.Views
{
    internal sealed partial class SplashScreenV2 : OmenDpiAwareWindow
    {
        internal const string MAIN_WINDOW_NAME = "mainWindow";
        /// <summary>
        /// Static state shared between the splash thread and callers: the live window, its thread,
        /// the creation signal set once the window is shown, and the theme selector.
        /// </summary>
        private static SplashScreenV2 _singleInstance;
        private static Thread _singleInstanceThread;
        private static ManualResetEvent _waitForCreation;
        private static IThemeSelector _themeSelector;

        private SplashScreenV2()
        {
            InitializeComponent();
            this.LogInfo("SplashScreenV2 is created");
            Title = Properties.Resources.Text_OmenCommandCenterTitle;
            // Positioning happens in the constructor, before Show is called.
            MoveToTargetDisplay();
        }

        internal static IThemeSelector ThemeSelector
        {
            get
            {
                return _themeSelector;
            }
            set
            {
                // A second assignment throws, so the theme path is registered only once; the {0}
                // in the pack URI marks where a theme name goes.
                if (_themeSelector != null)
                {
                    throw new InvalidOperationException("Theme selector should only be set once.");
                }
                _themeSelector = value;
                _themeSelector.AddTheme("pack://application:,,,/IXVEVO.Omen.Shared.UI;component/Themes/{0}.xaml");
            }
        }

        internal static bool IsSplashScreenVisible
        {
            get
            {
                // True from the moment the window is created until CloseSplashScreen clears the
                // field.
                return _singleInstance != null;
            }
        }

        private void SystemEvents_UserPreferenceChanged(object d, UserPreferenceChangedEventArgs userPreferenceChangedEventArgs)
        {
            // Only accessibility changes trigger a reapply; other preference categories are
            // ignored.
            if (userPreferenceChangedEventArgs.Category == UserPreferenceCategory.Accessibility)
            {
                ThemeSelector.ApplyTheme();
            }
        }

        public static void CloseSplashScreen()
        {
            // Failures are logged under this method's name and are not rethrown to the caller.
            try
            {
                // Waiting before Invoke keeps the close from running ahead of creation; the null
                // checks make the call a no-op when ShowSplashScreen was never called or the
                // window is already gone.
                _waitForCreation?.WaitOne();
                _singleInstance?.Dispatcher.Invoke(() =>
                {
                    _waitForCreation.WaitOne();
                    // Only a visible window is closed and cleared; setting the field to null makes
                    // IsSplashScreenVisible false and lets ShowSplashScreen start a new splash.
                    if (_singleInstance.Visibility == Visibility.Visible)
                    {
                        _singleInstance.LogInfo("SplashScreenV2 is closed");
                        _singleInstance.Close();
                        _singleInstance = null;
                    }
                });
            }
            catch (Exception e)
            {
                "SplashScreenV2::CloseSplashScreen".LogException(e);
            }
        }

        private void SplashScreen_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribed on load, together with the first theme apply, so later accessibility
            // changes reapply the theme.
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
            ThemeSelector.ApplyTheme();

            var hWnd = new WindowInteropHelper(this).Handle;
            // The cast needs the application property to be set before the splash loads, since
            // unboxing a missing entry fails. The second display is used only when that flag is
            // set and the connection check succeeds.
            if ((bool)System.Windows.Application.Current.Properties["omencommandcenter:LaunchOnDrax2ndDisplay"] && IXVEVO.Omen.Core.Common.HpseuSetting.HpseuSettingHelper.IsConnectedToHpseu(2000))
            {
                // Matches the display by device name, ignoring case; if none matches, the window
                // keeps the position set in the constructor.
                var draxScreen = Screen.AllScreens.FirstOrDefault(screen => screen.DeviceName.Equals(HpseuSettingHelper.DraxSecondDisplayDeviceName, StringComparison.OrdinalIgnoreCase));
                if (draxScreen != null)
                {
                    WindowStartupLocation = WindowStartupLocation.Manual;
                    SizeToContent = SizeToContent.WidthAndHeight;
                    // MoveWindow takes the working-area numbers as pixels, and the grid is sized
                    // to the same numbers so the content fills that area.
                    WinApi.MoveWindow(hWnd, draxScreen.WorkingArea.X, draxScreen.WorkingArea.Y, draxScreen.WorkingArea.Width, draxScreen.WorkingArea.Height, true);

                    mainGrid.Width = draxScreen.WorkingArea.Width;
                    mainGrid.Height = draxScreen.WorkingArea.Height;
                }
            }
            else
            {
                Visibility = Visibility.Visible;
            }
            WindowLocker.SetIsLocked(this, true);
        }

        private void MoveToTargetDisplay()
        {
            // Centers the window on the screen the main window was last saved on, or on the
            // primary screen. The rectangle and scaled size are in pixels, and dividing by the
            // primary scale gives WPF units. For example, a 2880-wide rectangle at left 1920, a
            // 600-wide window and scales of 1.5 over 1.0 give Left = (1920 + (2880 - 900) / 2) / 1
            // = 2910.
            var targetScreen = new ScreenState(MAIN_WINDOW_NAME).RestoreScreen ?? Screen.PrimaryScreen;
            var primaryScreenScale = DpiUtilities.GetScreenScale(System.Windows.Forms.Screen.PrimaryScreen);
            var targetScreenScale = DpiUtilities.GetScreenScale(targetScreen);
            var targetScreenRect = MainWindowV2.GetOghDefaultScreenRectangle(targetScreen, targetScreenScale / primaryScreenScale);

            Left = (targetScreenRect.Left + (targetScreenRect.Width - Width * targetScreenScale) / 2) / primaryScreenScale;
            Top = (targetScreenRect.Top + (targetScreenRect.Height - Height * targetScreenScale) / 2) / primaryScreenScale;
        }

        public static void ShowSplashScreen()
        {
            if (_singleInstance is null)
            {
                // The reset event is created before the thread starts, so callers on other threads
                // can wait on it immediately.
                _waitForCreation = new ManualResetEvent(false);
                _singleInstanceThread = new Thread(() =>
                {
                    // Queued before Dispatcher.Run starts the loop, so the window is built and
                    // shown on this thread once the loop runs, and the event is set only after
                    // Show.
                    Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)(() =>
                    {
                        _singleInstance = new SplashScreenV2();
                        _singleInstance.Show();
                        _waitForCreation.Set();
                    }));
                    Dispatcher.Run();
                })
                {
                    // A background thread does not keep the process alive, and WPF windows need an
                    // STA thread.
                    IsBackground = true
                };
                _singleInstanceThread.SetApartmentState(ApartmentState.STA);
                _singleInstanceThread.Start();
            }
            else
            {
                // A repeated call raises the existing window instead of creating another.
                _singleInstance.BringToTop();
            }
        }

        public static TWindow ShowSplashDialog<TWindow>(Func<TWindow> windowFactoryFunc)
            where TWindow : Window
        {
            var createdWindow = default(TWindow);
            // Blocks until the splash window exists, which needs ShowSplashScreen to have been
            // called first. If the splash has already been closed, no dialog is shown and default
            // is returned.
            _waitForCreation.WaitOne();
            if (_singleInstance != null)
            {
                var waitForDialog = new ManualResetEvent(false);
                // The factory runs on the splash thread, so the dialog is created there with the
                // splash as owner, and the caller stays blocked until it closes. The returned
                // window belongs to that thread, so other threads must reach it through its
                // Dispatcher.
                _singleInstance.Dispatcher.Invoke(() =>
                {
                    createdWindow = windowFactoryFunc();
                    createdWindow.Owner = _singleInstance;
                    createdWindow.ShowDialog();
                    waitForDialog.Set();
                });
                waitForDialog.WaitOne();
            }
            return createdWindow;
        }

        public static TWindow ShowSplashErrorDialog<TWindow>(Func<TWindow> windowFactoryFunc)
            where TWindow : Window
        {
            var createdWindow = default(TWindow);
            _waitForCreation.WaitOne();
            if (_singleInstance != null)
            {
                var waitForDialog = new ManualResetEvent(false);
                _singleInstance.Dispatcher.Invoke(() =>
                {
                    createdWindow = windowFactoryFunc();

                    // Follows the same path as ShowSplashDialog, but centers the dialog on the
                    // target screen's working area instead of giving it an owner. For example, a
                    // 400-wide window on a 1920-wide area at left 0, with both scales at 1.0, gets
                    // Left = (0 + (1920 - 400) / 2) / 1 = 760.
                    var targetScreen = new ScreenState(MAIN_WINDOW_NAME).RestoreScreen ?? Screen.PrimaryScreen;
                    var primaryScreenScale = DpiUtilities.GetScreenScale(System.Windows.Forms.Screen.PrimaryScreen);
                    var targetScreenScale = DpiUtilities.GetScreenScale(targetScreen);

                    var windowWidth = createdWindow.Width * targetScreenScale;
                    var windowHeight = createdWindow.Height * targetScreenScale;
                    createdWindow.Left = (targetScreen.WorkingArea.Left + (targetScreen.WorkingArea.Width - windowWidth) / 2) / primaryScreenScale;
                    createdWindow.Top = (targetScreen.WorkingArea.Top + (targetScreen.WorkingArea.Height - windowHeight) / 2) / primaryScreenScale;

                    createdWindow.ShowDialog();
                    waitForDialog.Set();
                });
                waitForDialog.WaitOne();
            }
            return createdWindow;
        }
    }
}
