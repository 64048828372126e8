/*
 * Code-behind for a hidden, topmost overlay window that forwards mouse and command events to the
 * MainWindowViewModel taken from its DataContext. The constructor gives the view model a
 * back-reference to the window, and once the native handle exists the window is marked
 * non-activating. Pointer enter and leave handlers keep the view model's hover flags for the
 * window and the title bar current. Mouse movement resets its auto-hide, and closing the window
 * tells it to dispose.
 */
using log4net;
using OMENOverlay.ViewModels;
using OMENOverlay.Properties;
using OMENOverlay.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Reflection;

namespace OMENOverlay.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        MainWindowViewModel vm;
        public MainWindow()
        {
            this.Visibility = Visibility.Hidden;
            InitializeComponent();
            Title = "[Overlay]" + Properties.Resources.Text_WinTitle; ;
            this.Topmost = true;
            // The view model is created by the XAML, so it can only be read after
            // InitializeComponent has run.
            vm = this.DataContext as MainWindowViewModel;
            if (vm != null)
                vm.Window = this;

            this.SourceInitialized += OnSourceInitialized;
        }

        const uint WS_EX_NOACTIVATE = 0x08000000;
        private void OnSourceInitialized(object sender, EventArgs e)
        {
            var WindowHandle = new WindowInteropHelper(this).Handle;
            var windowLongValue = WindowHelper.GetWindowLong(WindowHandle, WindowHelper.GWL_EX_STYLE);
            // OR-ing in WS_EX_NOACTIVATE keeps all existing extended styles while stopping clicks
            // on the overlay from activating it and taking focus from the foreground window.
            WindowHelper.SetWindowLong(WindowHandle, WindowHelper.GWL_EX_STYLE, windowLongValue | WS_EX_NOACTIVATE);
        }
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CommandBinding_Executed_Close(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.CloseWindow(this);
        }

        const int titleBarHeight = 48;
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // Begin dragging the window
            System.Windows.Point point = e.GetPosition(this);
            // Dragging starts only for a pressed left button within the top 48 units, so a press
            // at Y = 60 leaves the window in place.
            if (e.LeftButton == MouseButtonState.Pressed && point.Y >= 0 && point.Y < titleBarHeight)
            {
                this.DragMove();
            }
        }

        private void Image_OGH_MouseUp(object sender, MouseButtonEventArgs e)
        {
            vm.LaunchOGH();
        }

        private void Image_Settings_MouseUp(object sender, MouseButtonEventArgs e)
        {
            vm.SettingLaunchd();
            vm._settingWindowLaunched = true;
            Settings settings = new Settings();
            settings.ConfigMainVM(vm);
            settings.Owner = this;
            // ShowDialog blocks until the settings window closes, so the flag stays true exactly
            // while the modal dialog is open, and SettingClosed runs afterwards.
            settings.ShowDialog();

            vm._settingWindowLaunched = false;
            vm.SettingClosed();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            vm.WindowDisposed();
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            vm.ResetAutoHide();
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            vm._mouseEnter = true;
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            vm._mouseEnter = false;
        }

        private void TitleBar_MouseEnter(object sender, MouseEventArgs e)
        {
            vm._mouseEnterTitleBar = true;
        }

        private void TitleBar_MouseLeave(object sender, MouseEventArgs e)
        {
            vm._mouseEnterTitleBar = false;
        }
    }
}
