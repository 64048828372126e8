/*
 * Connects the observable theme to the theme resource dictionary. The catalog is seeded with the
 * three built-in theme infos. Application theme changes are vetted in the changing handler, then
 * applied by loading the chosen info's theme into ThemeResources, and ThemeApplied is raised after
 * each one. While IsApplicationSyncedToSystemTheme is true, system theme changes are forwarded as
 * application theme requests and every other request is cancelled.
 */
using IXVEVO.Omen.Xaml.Themes.EventArgs;
using IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos;
using IXVEVO.Omen.Xaml.Themes.Interfaces;
using System;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure
{
    internal sealed class ThemeService : Observables.ObservableObject, IThemeService, INotifyThemeApplied
    {
        private readonly IObservableTheme _observableTheme;
        /// <summary>
        /// Starts true, so a new service follows the system theme until a caller sets it false.
        /// </summary>
        private bool _isApplicationSyncedToSystemTheme = true;

        private ThemeCatalog ThemeCatalog
        {
            get;
        } = new ThemeCatalog();

        /// <inheritdoc />
        public event EventHandler<ThemeAppliedEventArgs>? ThemeApplied;

        /// <inheritdoc />
        public bool IsApplicationSyncedToSystemTheme
        {
            get => _isApplicationSyncedToSystemTheme;
            set
            {
                SetProperty(ref _isApplicationSyncedToSystemTheme, value);
                // Turning sync back on immediately requests the current system theme. Turning it
                // off leaves the applied theme unchanged.
                if (value)
                {
                    TryApplyTheme(_observableTheme.SystemTheme);
                }
            }
        }

        /// <inheritdoc />
        public ThemeResourceDictionary ThemeResources
        {
            get;
        }

        /// <inheritdoc />
        public ReadOnlyObservableCollection<AbstractThemeInfo> Themes => ThemeCatalog.Themes;

        internal ThemeService(IObservableTheme observableTheme, ThemeResourceDictionary themeResourceDictionary)
        {
            _observableTheme = observableTheme;
            ThemeResources = themeResourceDictionary;
            ThemeCatalog.TryAdd(SystemThemeOption.Default.ToThemeInfo(_observableTheme));
            ThemeCatalog.TryAdd(SystemThemeOption.HighContrastDark.ToThemeInfo(_observableTheme));
            ThemeCatalog.TryAdd(SystemThemeOption.HighContrastLight.ToThemeInfo(_observableTheme));
            _observableTheme.ApplicationThemeChanged += OnApplicationThemeChanged;
            _observableTheme.ApplicationThemeChanging += OnApplicationThemeChanging;
            _observableTheme.SystemThemeChanged += OnSystemThemeChanged;
            // The theme is applied directly here because the observable theme already set its
            // application theme to the system theme when it was constructed, so no change event
            // will fire for this initial theme.
            ApplyTheme(_observableTheme.SystemTheme);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _observableTheme.ApplicationThemeChanged -= OnApplicationThemeChanged;
            _observableTheme.ApplicationThemeChanging -= OnApplicationThemeChanging;
            _observableTheme.SystemThemeChanged -= OnSystemThemeChanged;
        }

        /// <inheritdoc />
        public void TryApplyTheme(AbstractThemeInfo? themeInfo) => _observableTheme.TrySetApplicationTheme(themeInfo!);

        /// <inheritdoc />
        public void TryRegisterTheme(AbstractThemeInfo themeInfo) => ThemeCatalog.TryAdd(themeInfo);

        private void ApplyTheme(AbstractThemeInfo themeInfo)
        {
            ThemeResources.ApplyTheme(themeInfo.LoadThemeInternal());
            // Any theme name other than "Omen", including registered custom themes, is reported as
            // high contrast. For example, "High Contrast Light" gives true.
            ThemeApplied?.Invoke(this, new ThemeAppliedEventArgs { IsThemeHighContrast = themeInfo.Name != "Omen" });
        }

        private void OnApplicationThemeChanged(object sender, ApplicationThemeChangedEventArgs applicationThemeChangedEventArgs)
        {
            if (ThemeCatalog.TryFind(applicationThemeChangedEventArgs.CurrentTheme.Name, out AbstractThemeInfo? theme) && theme is not null)
            {
                ApplyTheme(theme);
                return;
            }
            // A changed event naming a theme that is not in the catalog is treated as an error
            // rather than ignored.
            throw new InvalidOperationException();
        }

        private void OnApplicationThemeChanging(object sender, ApplicationThemeChangingEventArgs applicationThemeChangingEventArgs)
        {
            if (applicationThemeChangingEventArgs.Cancel)
            {
                return;
            }
            // While synced, a request passes only if its CurrentTheme is the very same instance as
            // the system theme. This relies on ToThemeInfo returning one shared instance per
            // option.
            if (IsApplicationSyncedToSystemTheme && !ReferenceEquals(applicationThemeChangingEventArgs.CurrentTheme, _observableTheme.SystemTheme))
            {
                applicationThemeChangingEventArgs.Cancel = true;
                return;
            }
            // Names not registered through the constructor or TryRegisterTheme are refused.
            if (!ThemeCatalog.TryFind(applicationThemeChangingEventArgs.CurrentTheme.Name, out AbstractThemeInfo? theme))
            {
                applicationThemeChangingEventArgs.Cancel = true;
            }
        }

        private void OnSystemThemeChanged(object sender, SystemThemeChangedEventArgs systemThemeChangedEventArgs)
        {
            if (IsApplicationSyncedToSystemTheme)
            {
                // The observable theme updates SystemTheme before raising this event, so this
                // request passes the synced reference check in OnApplicationThemeChanging.
                TryApplyTheme(systemThemeChangedEventArgs.CurrentTheme);
            }
        }
    }
}
