using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

using IXVEVO.Omen.Onboarding.Theming;
using IXVEVO.Omen.Onboarding.Utilities;

using static IXVEVO.Omen.Onboarding.Welcome.WelcomeEvents;

namespace IXVEVO.Omen.Onboarding.Welcome.Views
{
    /// <summary>
    /// Interaction logic for <see cref="WelcomeView"/>.xaml
    /// </summary>
    public partial class WelcomeView : UserControl
    {
        public static readonly DependencyProperty _isGamingDevice = DependencyProperty.Register(nameof(IsGamingDevice), typeof(bool), typeof(WelcomeView), new PropertyMetadata(true));

        public bool IsGamingDevice
        {
            get => (bool)GetValue(_isGamingDevice);
            set => SetValue(_isGamingDevice, value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WelcomeView"/> class.
        /// </summary>
        public WelcomeView()
        {
            LocalizationUtility.LoadLocalizedResourceDictionary();

            SystemEvents.UserPreferenceChanged += OnSystemUserPreferenceChanged;

            InitializeComponent();

            Unloaded += OnWelcomeViewUnloaded;
            ThemeManager.SetDefaultTheme();
        }

        /// <summary>
        /// this event handler runs when ok button is clicked.
        /// </summary>
        /// <param name="sender">object reference of whom or what invoked this event.</param>
        /// <param name="routedEventArgs">event arguments for a routedEvent.</param>
        private void OnOkButtonClick(object sender, RoutedEventArgs routedEventArgs) => RaiseWelcomeAcceptedEvent();

        /// <summary>
        /// this event handler runs when the window is closed.
        /// </summary>
        /// <param name="sender">object reference of whom or what invoked this event.</param>
        /// <param name="routedEventArgs">event arguments for a routedEvent.</param>
        private void OnWelcomeViewUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            routedEventArgs.Handled = true;
            SystemEvents.UserPreferenceChanged -= OnSystemUserPreferenceChanged;
        }

        /// <summary>
        /// this event runs when there is user preference change in the system.
        /// </summary>
        /// <param name="sender">object reference of whom or what invoked this event.</param>
        /// <param name="userPreferenceChangedEventArgs">event arguments for the userPreferenceChangedEvent.</param>
        private void OnSystemUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs userPreferenceChangedEventArgs)
        {
            if (userPreferenceChangedEventArgs?.Category == UserPreferenceCategory.Accessibility)
            {
                ThemeManager.SetDefaultTheme();
            }
        }
    }
}
