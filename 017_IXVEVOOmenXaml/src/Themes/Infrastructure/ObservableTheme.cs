using IXVEVO.Omen.Xaml.Observables;
using IXVEVO.Omen.Xaml.Preferences;
using IXVEVO.Omen.Xaml.Themes.EventArgs;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos;
using IXVEVO.Omen.Xaml.Themes.Interfaces;
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure
{
    /// <summary>
    /// Provides an implementation of <see cref = "IObservableTheme" /> which reports themes for both system (os) and application changes.
    /// Also provides the ability to listen for changes in the system theme via the <see cref = "INotifySystemThemeChanged" /> and <see cref = "INotifySystemThemeChanging" />interfaces.
    /// </summary>
    internal sealed class ObservableTheme : ObservableObject, IObservableTheme
    {
        private readonly IObservableUserPreference _observableUserPreference;
        private readonly ISystemThemeReader _systemThemeReader;

        private AbstractThemeInfo _applicationTheme;
        private AbstractThemeInfo _systemTheme;

        /// <summary>
        /// Initializes a new instance of the <see cref = "ObservableTheme" /> class with a <see cref = "IObservableUserPreference" /> and <see cref = "ISystemThemeReader" /> passed in as constructor injection arguments instead of relying on internal singletons.
        /// </summary>
        /// <param name="observableUserPreference">The <see cref = "IObservableUserPreference" /> implementation that will be used to listen for system user preference changes.</param>
        /// <param name="systemThemeReader">The <see cref = "ISystemThemeReader" /> implementation that will be used to read the system theme.</param>
        internal ObservableTheme(IObservableUserPreference observableUserPreference, ISystemThemeReader systemThemeReader)
        {
            _observableUserPreference = observableUserPreference;
            _systemThemeReader = systemThemeReader;
            // The system theme is read once here so both properties start from a real value; the
            // setters are bypassed by assigning the fields too, so no changing or changed events
            // fire during construction.
            SystemThemeOption = _systemThemeReader.ReadSystemTheme();
            SystemTheme = _systemTheme = SystemThemeOption.ToThemeInfo(this);
            // The application theme starts equal to the system theme, which is what the theme
            // service expects while it is synced to the system theme.
            ApplicationTheme = _applicationTheme = SystemTheme;
            _observableUserPreference.UserPreferenceChanged += OnUserPreferenceChanged;
        }

        /// <inheritdoc />
        public event EventHandler<ApplicationThemeChangedEventArgs>? ApplicationThemeChanged;

        /// <inheritdoc />
        public event EventHandler<ApplicationThemeChangingEventArgs>? ApplicationThemeChanging;

        /// <inheritdoc />
        public event EventHandler<SystemThemeChangedEventArgs>? SystemThemeChanged;

        /// <inheritdoc />
        public event EventHandler<SystemThemeChangingEventArgs>? SystemThemeChanging;

        /// <inheritdoc />
        public AbstractThemeInfo ApplicationTheme
        {
            get => _applicationTheme;
            internal set
            {
                // Equality uses the default comparer, which for theme infos compares references
                // unless a subclass overrides Equals; setting the same instance again raises no
                // events.
                if (EqualityComparer<AbstractThemeInfo>.Default.Equals(_applicationTheme, value))
                {
                    return;
                }
                AbstractThemeInfo currentTheme = _applicationTheme;
                // Handlers of the changing event may set Cancel; the value is then left unchanged
                // and no property or changed notifications are raised.
                var applicationThemeChangingEventArgs = new ApplicationThemeChangingEventArgs(value, currentTheme);
                ApplicationThemeChanging?.Invoke(this, applicationThemeChangingEventArgs);
                if (applicationThemeChangingEventArgs.Cancel)
                {
                    return;
                }
                OnPropertyChanging();
                _applicationTheme = value;
                OnPropertyChanged();
                // The changed event carries the new theme first and the previous one second,
                // matching the order used by the changing event.
                ApplicationThemeChanged?.Invoke(this, new ApplicationThemeChangedEventArgs(_applicationTheme, currentTheme));
            }
        }

        /// <inheritdoc />
        public AbstractThemeInfo SystemTheme
        {
            get => _systemTheme;
            private set
            {
                if (EqualityComparer<AbstractThemeInfo>.Default.Equals(_systemTheme, value))
                {
                    return;
                }
                AbstractThemeInfo currentTheme = _systemTheme;
                // Unlike the application theme, a system theme change cannot be cancelled; the
                // changing event is informational only.
                SystemThemeChanging?.Invoke(this, new SystemThemeChangingEventArgs(value, currentTheme));
                OnPropertyChanging();
                _systemTheme = value;
                OnPropertyChanged();
                SystemThemeChanged?.Invoke(this, new SystemThemeChangedEventArgs(_systemTheme, currentTheme));
            }
        }

        private SystemThemeOption SystemThemeOption
        {
            get;
            set;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _observableUserPreference.UserPreferenceChanged -= OnUserPreferenceChanged;
        }

        /// <inheritdoc />
        public void TrySetApplicationTheme(AbstractThemeInfo theme) => ApplicationTheme = theme;

        /// <summary>
        /// Only accessibility preference changes are considered, since that category covers the
        /// high-contrast switch; other categories are ignored to avoid rereading the system theme.
        /// </summary>
        private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs userPreferenceChangedEventArgs)
        {
            if (userPreferenceChangedEventArgs.Category != UserPreferenceCategory.Accessibility)
            {
                return;
            }
            SystemThemeOption systemThemeOption = _systemThemeReader.ReadSystemTheme();
            // A repeat notification with the same option does nothing, so SystemTheme is only
            // reassigned on a real change.
            if (SystemThemeOption == systemThemeOption)
            {
                return;
            }
            SystemThemeOption = systemThemeOption;
            SystemTheme = SystemThemeOption.ToThemeInfo(this);
        }
    }
}
