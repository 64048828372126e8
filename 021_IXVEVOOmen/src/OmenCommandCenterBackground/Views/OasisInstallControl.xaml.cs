/*
 * Control whose visibility follows ChangeInstallBgVisibilityEvent and whose theme is reapplied
 * when it loads and on each accessibility preference change. The main constructor requires an
 * event aggregator and a theme selector. The parameterless constructor supplies the shared
 * Mediator aggregator and a new ThemeSelector. The control starts hidden.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents;
using IXVEVO.Omen.OmenCommandCenterBackground.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Enums;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using Prism.Events;

namespace IXVEVO.Omen.OmenCommandCenterBackground.Views
{
    public partial class OasisInstallControl : UserControl
    {
        private readonly IThemeSelector _themeSelector;

        public OasisInstallControl(IEventAggregator eventAggregator, IThemeSelector themeSelector)
        {
            // Both arguments are checked before InitializeComponent, so no half-built control
            // subscribes with a null.
            if (eventAggregator == null)
            {
                throw new ArgumentNullException(nameof(eventAggregator));
            }

            _themeSelector = themeSelector ?? throw new ArgumentNullException(nameof(themeSelector));

            InitializeComponent();

            Loaded += OnOasisControlLoaded;

            eventAggregator.GetEvent<ChangeInstallBgVisibilityEvent>()
                .Subscribe(OnInstallVisibilityChanged, ThreadOption.UIThread);

            // Hidden until the first event says otherwise.
            OnInstallVisibilityChanged(false);
        }

        private void OnOasisControlLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once for the same control, so removing the handler before
            // adding it keeps only one subscription on the static event.
            SystemEvents.UserPreferenceChanged -= OnUserPreferenceChanged;
            SystemEvents.UserPreferenceChanged += OnUserPreferenceChanged;
            _themeSelector.ApplyTheme();
        }

        public OasisInstallControl() : this(Mediator.EventAggregator, new ThemeSelector())
        {
        }


        private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            // Other preference categories are ignored.
            if (e.Category == UserPreferenceCategory.Accessibility)
            {
                _themeSelector.ApplyTheme();
            }
        }

        private void OnInstallVisibilityChanged(bool shouldBeVisible)
        {
            // Hidden keeps the layout space, and the dispatcher call covers direct calls from
            // non-UI threads.
            Application.Current.Dispatcher.Invoke(() => Visibility = shouldBeVisible ? Visibility.Visible : Visibility.Hidden);
        }
    }
}
