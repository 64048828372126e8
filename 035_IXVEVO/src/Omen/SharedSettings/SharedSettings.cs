using System;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.SharedSettings.Enums;
using IXVEVO.Omen.SharedSettings.Events;
using IXVEVO.Omen.SharedSettings.Registration;

namespace IXVEVO.Omen.SharedSettings
{
    /// <summary>
    /// Shared settings class
    /// </summary>
    public static class SharedSettings
    {
        /// <summary>
        /// Settings registry
        /// </summary>
        private static SettingsRegistry SettingsRegistry { get; } = new SettingsRegistry();

        /// <summary>
        /// Shows the shared settings.
        /// </summary>
        public static SettingsDialogActions ShowSharedSettings(string currentPage = null)
        {
            // Raised before the dialog is built, so it fires even under tests.
            SharedSettingsEvents.RaiseSettingsDialogOpenedEvent();

            var settingsDialog = new SettingsDialog
            {
                DataContext = new SettingsDialogViewModel(SettingsRegistry, currentPage)
            };

            // Detects a test run by a loaded test-platform assembly, because a modal dialog would
            // block the run. The dialog is still built first, so its view model gets constructed
            // in tests.
            if (AppDomain.CurrentDomain.GetAssemblies().Any(a => a.FullName.StartsWith("Microsoft.VisualStudio.TestPlatform")))
            {
                return SettingsDialogActions.ShowDialog;
            }

            // Null when no WPF application exists, leaving the dialog unowned.
            settingsDialog.Owner = Application.Current?.MainWindow;

            // Blocks until the dialog closes. Either path returns ShowDialog.
            settingsDialog.ShowDialog();

            return SettingsDialogActions.ShowDialog;
        }

        /// <summary>
        /// Gets the registry.
        /// </summary>
        public static ISettingsRegistry GetRegistry()
        {
            return SettingsRegistry;
        }
    }
}
