using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Markup;

using Windows.UI.ViewManagement;

namespace IXVEVO.Omen.Onboarding.Theming
{
    /// <summary>
    /// Manages theming for the application, including updating it for high contrast mode.
    /// </summary>
    public static class ThemeManager
    {
        private const int THEME_RESOURCE_NOT_FOUND_INDEX = -1;
        private const string URI_FORMAT_STRING = "/IXVEVO.Omen.Onboarding;component/Themes/{0}.xaml";

        private static readonly object s_currentThemeLock = new object();
        private static readonly HashSet<string> s_highContrastWhiteColorSchemes =
            new HashSet<string>()
            {
                "High Contrast White",
                "أبيض عالي التباين",
                "高对比白色",
                "白底黑字",
                "Bijelo s visokim kontrastom",
                "Vysoký kontrast - bílá",
                "Hvid med stor kontrast",
                "Wit - hoog contrast",
                "Suurikontrastinen valkoinen",
                "Contraste blanc élevé",
                "Kontrast Weiß",
                "Λευκό με αντιθέσεις",
                "Bianco a contrasto elevato",
                "ハイ コントラスト白",
                "고대비 흰색",
                "Liels Kontrasts, balts",
                "Didelio kontrasto balta ",
                "Høykontrast-hvitt",
                "Biel o dużym kontraście ",
                "Branco de alto contraste",
                "Контрастная белая",
                "Visoki Kontrast belo",
                "Vysoký kontrast - biela",
                "Visokokontrastna bela",
                "Blanco en alto contraste",
                "Högkontrast vit"
            };

        private static Theme? s_currentTheme;
        private static ResourceDictionary s_currentThemeResources;

        /// <summary>
        /// Gets or sets the current theme for the application.
        /// </summary>
        public static Theme CurrentTheme
        {
            get
            {
                // Use if-null rather than GetValueOrDefault in case the default Theme enum value ever changes.
                return s_currentTheme ?? default(Theme);
            }
            /// <summary>
            /// This method connect to ui framework. If there is any update to the ThemeManager or multiple UI frameworks are used in the future,
            /// this implementation must be changed to thread safe.
            /// </summary>
            set
            {
                // If s_currentTheme is null, the comparison evaluates to false, so the if logic
                // will continue.
                if (s_currentTheme == value)
                {
                    return;
                }

                lock (s_currentThemeLock)
                {
                    // This is thread safe because at most one thread can acquire s_currentThemeLock at a time.
                    if ((s_currentTheme == value) || !TryUpdateTheme(value))
                    {
                        return;
                    }
                    s_currentTheme = value;
                }
            }
        }

        /// <summary>
        /// Sets the default theme for the application based on the system theme.
        /// </summary>
        internal static void SetDefaultTheme()
        {
            CurrentTheme = GetSystemTheme();
        }

        private static void AddThemeResource(
            Collection<ResourceDictionary> sourceResources,
            ResourceDictionary themeResource)
        {
            if (FindThemeResource(sourceResources, themeResource) == THEME_RESOURCE_NOT_FOUND_INDEX)
            {
                sourceResources.Add(themeResource);
            }
        }

        private static void AddThemeResources(ResourceDictionary themeResources)
        {
            var sourceResources = Application.Current.Resources.MergedDictionaries;
            for (int themeResourcesIndex = 0; themeResourcesIndex < themeResources.MergedDictionaries.Count; themeResourcesIndex++)
            {
                var themeResource = themeResources.MergedDictionaries[themeResourcesIndex];
                AddThemeResource(sourceResources, themeResource);
            }
        }

        private static int FindThemeResource(
            Collection<ResourceDictionary> sourceResources,
            ResourceDictionary themeResource)
        {
            for (int sourceResourcesIndex = 0; sourceResourcesIndex < sourceResources.Count; sourceResourcesIndex++)
            {
                var sourceResource = sourceResources[sourceResourcesIndex];
                if (IsMatchingResource(sourceResource, themeResource))
                {
                    return sourceResourcesIndex;
                }
            }

            return THEME_RESOURCE_NOT_FOUND_INDEX;
        }

        private static Theme GetSystemHighContrastTheme(string highContrastScheme)
        {
            if (s_highContrastWhiteColorSchemes.Contains(highContrastScheme))
            {
                return Theme.HighContrastLightTheme;
            }

            return Theme.HighContrastDarkTheme;
        }

        /// <summary>
        /// Get current high contrast theme or the default theme from the system accessibility settings API
        /// </summary>
        /// <returns>The theme enumeration for the current high contrast settings</returns>
        private static Theme GetSystemTheme()
        {
            var settings = new AccessibilitySettings();

            if (settings.HighContrast)
            {
                return GetSystemHighContrastTheme(settings.HighContrastScheme);
            }

            return Theme.DefaultTheme;
        }

        private static bool IsMatchingResource(
            ResourceDictionary leftResource,
            ResourceDictionary rightResource)
        {
            return (leftResource.Source != null) && (rightResource.Source != null)
                && (leftResource.Source == rightResource.Source);
        }

        private static void RemoveThemeResource(
            Collection<ResourceDictionary> sourceResources,
            ResourceDictionary themeResource)
        {
            var resourceIndex = FindThemeResource(sourceResources, themeResource);
            if (resourceIndex > THEME_RESOURCE_NOT_FOUND_INDEX)
            {
                sourceResources.RemoveAt(resourceIndex);
            }
        }

        private static void RemoveThemeResources(ResourceDictionary themeResources)
        {
            var sourceResources = Application.Current.Resources.MergedDictionaries;
            for (int themeResourcesIndex = 0; themeResourcesIndex < themeResources.MergedDictionaries.Count; themeResourcesIndex++)
            {
                var themeResource = themeResources.MergedDictionaries[themeResourcesIndex];
                RemoveThemeResource(sourceResources, themeResource);
            }
        }

        private static bool TryAddThemeResources(ResourceDictionary themeResources)
        {
            try
            {
                AddThemeResources(themeResources);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool TryRemoveThemeResources(ResourceDictionary themeResources)
        {
            try
            {
                RemoveThemeResources(themeResources);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool TryUpdateTheme(Theme updatedTheme)
        {
            // Remove the existing theme if there is one
            if ((s_currentThemeResources != null) && !TryRemoveThemeResources(s_currentThemeResources))
            {
                TryAddThemeResources(s_currentThemeResources);
                return false;
            }

            // Attempt to add the new theme. If it fails, add the old theme back.
            ResourceDictionary updatedThemeResources = new ResourceDictionary() { Source = new Uri(string.Format(URI_FORMAT_STRING, updatedTheme.ToString()), UriKind.Relative) };
            if (!TryAddThemeResources(updatedThemeResources))
            {
                TryRemoveThemeResources(updatedThemeResources);
                TryAddThemeResources(s_currentThemeResources);
                return false;
            }

            s_currentThemeResources = updatedThemeResources;
            return true;
        }


    }
}
