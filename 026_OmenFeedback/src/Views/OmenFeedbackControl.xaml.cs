/*
 * Loads localized resources and applies a theme when the control is built. It then reapplies the
 * theme whenever Windows reports an accessibility preference change while the control is loaded.
 */
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

using OmenFeedback.Utilities;

namespace OmenFeedback.Views
{
    public partial class OmenFeedbackControl
    {
        private readonly ThemeSelector _themeSelector;
        public OmenFeedbackControl()
        {
            // Runs before InitializeComponent, so the localized dictionary is in place when the
            // XAML is parsed.
            LocalizationUtility.LoadLocalizedResourceDictionary();

            InitializeComponent();

            _themeSelector = new ThemeSelector();
            _themeSelector.ApplyTheme();
        }

        /// <summary>
        /// Removing before adding keeps a repeated Loaded from attaching the handler twice.
        /// SystemEvents is static, so the removal in Unloaded stops it from keeping this control
        /// alive.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // https://stackoverflow.com/a/3575375
            SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
        }

        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            // Other preference categories are ignored.
            if (e.Category == UserPreferenceCategory.Accessibility)
            {
                _themeSelector.ApplyTheme();
            }
        }
    }
}
