/*
 * Maps a SystemThemeOption to a single shared theme info object per option. Each object is created
 * lazily on first request and the same instance is returned afterwards. That is why ThemeService
 * can compare theme infos by reference.
 */
using IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos;
using IXVEVO.Omen.Xaml.Themes.Interfaces;
using System;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure
{
    internal static class SystemThemeOptionExtensions
    {
        /// <summary>
        /// The observableTheme argument matters only on the first call for each high contrast
        /// option. Later calls return the cached instance built with the theme passed first.
        /// Default does not use it.
        /// </summary>
        internal static AbstractThemeInfo ToThemeInfo(this SystemThemeOption systemThemeOption, IObservableTheme observableTheme)
        {
            switch (systemThemeOption)
            {
                case SystemThemeOption.Default:
                    // Checked once without the lock to avoid locking on the common path, and again
                    // through ??= inside the lock, so concurrent first calls create only one
                    // instance.
                    if (_omenThemeInfo is null)
                    {
                        lock (_lock)
                        {
                            _omenThemeInfo ??= new OmenThemeInfo();
                        }
                    }
                    return _omenThemeInfo;
                case SystemThemeOption.HighContrastDark:
                    if (_highContrastDarkThemeInfo is null)
                    {
                        lock (_lock)
                        {
                            _highContrastDarkThemeInfo ??= new HighContrastDarkThemeInfo(observableTheme);
                        }
                    }
                    return _highContrastDarkThemeInfo;
                case SystemThemeOption.HighContrastLight:
                    if (_highContrastLightThemeInfo is null)
                    {
                        lock (_lock)
                        {
                            _highContrastLightThemeInfo ??= new HighContrastLightThemeInfo(observableTheme);
                        }
                    }
                    return _highContrastLightThemeInfo;
                // Any value other than the three handled options, such as an undefined enum value
                // cast in, throws.
                default:
                    throw new ArgumentOutOfRangeException(nameof(systemThemeOption));
            }
        }

        private readonly static object _lock = new object();

        private static AbstractThemeInfo? _omenThemeInfo;
        private static AbstractThemeInfo? _highContrastDarkThemeInfo;
        private static AbstractThemeInfo? _highContrastLightThemeInfo;
    }
}
