using IXVEVO.Omen.Core.Utilities;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using System;
using System.Windows;

namespace OMENOverlay.ViewModels
{
    /// <summary>
    /// View model of the selector window MainWindowV2: the selector's behaviour (MainWindowViewModel)
    /// plus the settings and hotkey panels that MainWindowV2 holds inline. Slider changes apply to the
    /// widgets at once; the settings are written to Config.json when the settings panel closes.
    /// </summary>
    public class MainWindowV2ViewModel : MainWindowViewModel
    {
        internal static IThemeSelector ThemeSelector { get; set; }

        public MainWindowV2ViewModel(IEventAggregator eventAggregator, IContainerExtension container, IRegionManager regionManager)
            : base(eventAggregator, container, regionManager)
        {
        }

        private Views.MainWindowV2 View => Window as Views.MainWindowV2;

        public void OpenSettingV2Window()
        {
            _settingWindowLaunched = true;
            View.BackgroundTransparencySlider.Value = _config.BackgroundTransparency;
            View.TextTransparencySlider.Value = _config.TextTransparency;
            View.SettingV2Window.Visibility = Visibility.Visible;
            SettingLaunchd();
        }

        public void CloseSettingV2Window()
        {
            View.SettingV2Window.Visibility = Visibility.Collapsed;
            _settingWindowLaunched = false;
            new Utilities.FileHandler().SaveConfigFile_sync(_config);
            SettingClosed();
        }

        public void CloseHotkeyWindow()
        {
            View.HotkeyWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>Slider value in percent (0-100).</summary>
        public void BackgroundTransparencyChange(double value)
        {
            _config.BackgroundTransparency = Convert.ToInt32(value);
            UpdateTransparencyAndColor();
        }

        public void TextTransparencyChange(double value)
        {
            _config.TextTransparency = Convert.ToInt32(value);
            UpdateTransparencyAndColor();
        }

        /// <summary>After a theme change the widgets get the current transparency and text colour again.</summary>
        public void UpdateTheme()
        {
            UpdateTransparencyAndColor();
        }
    }
}
