/*
 * Code-behind for the V2 overlay window, which starts hidden and topmost and passes its events to
 * the MainWindowV2ViewModel from its DataContext. A static theme selector, set once by App before
 * the window is resolved, is shared with the view model and with OverlayWindowV2. When the native
 * handle is created, the window becomes non-activating, applies the theme, and listens for
 * accessibility preference changes so it can reapply it. Sliders, close buttons and the settings
 * icon delegate to the view model, and the hotkey combo boxes resize to fit beside their labels.
 */
using IXVEVO.Omen.Core.Utilities;
using log4net;
using Microsoft.Win32;
using OMENOverlay.ViewModels;
using OMENOverlay.Properties;
using OMENOverlay.Utilities;
using OMENOverlayLib.Views;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Reflection;
using System.CodeDom.Compiler;

namespace OMENOverlay.Views
{
    /// <summary>
    /// Interaction logic for MainWindowV2.xaml
    /// </summary>
    public partial class MainWindowV2 : Window
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        MainWindowV2ViewModel vm;
        public MainWindowV2()
        {
            this.Visibility = Visibility.Hidden;
            InitializeComponent();
            Title = "[Overlay]" + Properties.Resources.Text_WinTitle; ;
            this.Topmost = true;
            // vm stays null until this assignment, so handlers that may run during
            // InitializeComponent, such as the slider handlers, check for null first.
            vm = this.DataContext as MainWindowV2ViewModel;
            if (vm != null)
                vm.Window = this;

            this.SourceInitialized += OnSourceInitialized;
        }

        const uint WS_EX_NOACTIVATE = 0x08000000;
        private void OnSourceInitialized(object sender, EventArgs e)
        {
            var WindowHandle = new WindowInteropHelper(this).Handle;
            var windowLongValue = WindowHelper.GetWindowLong(WindowHandle, WindowHelper.GWL_EX_STYLE);
            // Adds WS_EX_NOACTIVATE to the existing extended styles so the overlay does not take
            // focus when clicked.
            WindowHelper.SetWindowLong(WindowHandle, WindowHelper.GWL_EX_STYLE, windowLongValue | WS_EX_NOACTIVATE);

            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
            // ThemeSelector must already be set at this point; App.CreateShell assigns it before
            // resolving this window.
            ThemeSelector.ApplyTheme();
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CommandBinding_Executed_Close(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.CloseWindow(this);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
        }

        private void Image_OGH_MouseUp(object sender, MouseButtonEventArgs e)
        {
            vm.LaunchOGH();
        }

        private void Image_Settings_MouseUp(object sender, MouseButtonEventArgs e)
        {
            vm.OpenSettingV2Window();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            vm.WindowDisposed();
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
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

        private void BackgroundTransparencySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (vm != null)
            {
                vm.BackgroundTransparencyChange(e.NewValue);
            }
        }

        private void TextTransparencySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (vm != null)
            {
                vm.TextTransparencyChange(e.NewValue);
            }
        }

        private void Close_SettingV2_Window_Click(object sender, RoutedEventArgs e)
        {
            if (vm != null)
                vm.CloseSettingV2Window();

        }

        private void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var source = sender as TextBlock;
            // Gives the combo box the row width left over after the label. A 120-wide label leaves
            // 327 - 120 - 36 = 171, and any label wider than 291 clamps the width to 0.
            cbx_Hotkey.Width = Math.Max(0, 327 - source.ActualWidth - 36);
            
        }

        private void Close_HotkeyV2_Window_Click(object sender, RoutedEventArgs e)
        {
            if (vm != null)
                vm.CloseHotkeyWindow();
        }

        private void TextBlock_SizeChanged_Hotkey(object sender, SizeChangedEventArgs e)
        {
            var source = sender as TextBlock;
            // Applies the same sizing rule as the settings row to the hotkey window's combo box.
            cbx_Hotkey_HotkeyWindow.Width = Math.Max(0, 327 - source.ActualWidth - 36);

        }

        private static IThemeSelector _themeSelector;
        internal static IThemeSelector ThemeSelector
        {
            get => _themeSelector;
            set
            {
                // Only a non-null earlier value triggers the exception, so an initial null
                // assignment can still be replaced later.
                if (_themeSelector != null)
                {
                    throw new InvalidOperationException("Theme selector should only be set once.");
                }

                _themeSelector = value;
                // The assignment cascades so that the view model and the overlay windows all read
                // the same selector instance.
                MainWindowV2ViewModel.ThemeSelector = ThemeSelector;
                OverlayWindowV2.ThemeSelector = ThemeSelector;
            }
        }
        private void SystemEvents_UserPreferenceChanged(object e, UserPreferenceChangedEventArgs userPreferenceChangedEventArgs)
        {
            // Other preference categories are ignored. On accessibility changes the theme is
            // reapplied first, and then the view model updates its own theme state.
            if (userPreferenceChangedEventArgs.Category is UserPreferenceCategory.Accessibility)
            {
                ThemeSelector.ApplyTheme();
                if (vm != null)
                {
                    vm.UpdateTheme();
                }
            }
        }
    }
}
