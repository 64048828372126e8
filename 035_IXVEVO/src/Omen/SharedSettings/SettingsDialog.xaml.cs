/*
 * Loads localized resources, builds the window, then copies the window's merged resource
 * dictionaries into the application's resources so the theme resources apply app-wide. The theme
 * is applied once in the constructor, again on every Loaded, and on each Windows user-preference
 * change. The preference-change subscription lasts only from Loaded to Unloaded.
 */
using System.Windows;
using IXVEVO.Omen.SharedSettings.Accessibility;
using IXVEVO.Omen.SharedSettings.Events;
using IXVEVO.Omen.SharedSettings.Utilities;
using Microsoft.Win32;

namespace IXVEVO.Omen.SharedSettings
{
    /// <summary>
    ///     Interaction logic for SettingsDialog.xaml
    /// </summary>
    public partial class SettingsDialog
    {
        public SettingsDialog()
        {
            LocalizationUtility.LoadLocalizedResourceDictionary();
            InitializeComponent();
            ThemeSelector = new ThemeSelector(Resources);

            foreach (var resource in Resources.MergedDictionaries) Application.Current.Resources.MergedDictionaries.Add(resource);

            ThemeSelector.ApplyTheme();
        }

        private ThemeSelector ThemeSelector { get; }

        private void SettingsDialog_Loaded(object sender, RoutedEventArgs e)
        {
            SharedSettingsEvents.RaiseSettingsDialogOpenedScreenViewEvent();
            // Detaching first leaves a single handler when Loaded fires more than once, so one
            // preference change applies the theme once.
            SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
            ThemeSelector.ApplyTheme();
        }

        private void SettingsDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
        }

        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            ThemeSelector.ApplyTheme();
        }
    }
}
