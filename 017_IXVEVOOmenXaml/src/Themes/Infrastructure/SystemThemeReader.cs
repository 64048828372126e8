/*
 * Reads the current system theme. Without high contrast it returns Default; with high contrast,
 * the per-user AppsUseLightTheme registry value chooses dark or light.
 */
using IXVEVO.Omen.Xaml.Themes.Interfaces;
using Microsoft.Win32;
using System.Windows;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure
{
    internal sealed class SystemThemeReader : ISystemThemeReader
    {
        public SystemThemeOption ReadSystemTheme() => SystemParameters.HighContrast ? ReadHighContrastOption() : SystemThemeOption.Default;

        /// <summary>
        /// Only an int value of 0 gives HighContrastDark. A value of 1, a missing key or value
        /// (which comes back as null), or a non-int value all give HighContrastLight.
        /// </summary>
        private SystemThemeOption ReadHighContrastOption() => Registry.GetValue(CURRENT_USER_WINDOWS_THEME_ROOT_REGISTRY_KEY, APPS_USE_LIGHT_THEME_VALUE_NAME, null) is int appsUseLightTheme && appsUseLightTheme == 0 ? SystemThemeOption.HighContrastDark : SystemThemeOption.HighContrastLight;

        private const string CURRENT_USER_WINDOWS_THEME_ROOT_REGISTRY_KEY = "HKEY_CURRENT_USER\\" + WINDOWS_THEME_ROOT_REGISTRY_KEY;
        internal const string WINDOWS_THEME_ROOT_REGISTRY_KEY = "Software\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize";
        internal const string APPS_USE_LIGHT_THEME_VALUE_NAME = "AppsUseLightTheme";
    }
}
