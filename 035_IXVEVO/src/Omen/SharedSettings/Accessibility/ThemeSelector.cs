/*
 * Keeps the WPF theme resources in step with the Windows high-contrast setting. ApplyTheme removes
 * the merged dictionary for the current theme from the supplied resources, then reads
 * AccessibilitySettings to choose the new theme. It then adds that theme's XAML dictionary to the
 * supplied resources and to the application-wide resources. A high-contrast scheme whose name
 * exactly matches one of the listed localized white-scheme names selects the light variant, and
 * any other high-contrast scheme selects the dark one. If removal or detection throws, the default
 * theme is applied instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Windows.UI.ViewManagement;

namespace IXVEVO.Omen.SharedSettings.Accessibility
{
    class ThemeSelector
    {
        /// <summary>
        /// The placeholder receives the Themes member name, so HighContrastDarkTheme resolves to
        /// ".../Themes/HighContrastDarkTheme.xaml".
        /// </summary>
        private const string THEME_URI = "/IXVEVO.Omen.SharedSettings;component/Themes/{0}.xaml";

        private readonly ResourceDictionary _resources;

        public ThemeSelector.Themes CurrentTheme { get; private set; }

        /// <summary>
        /// Only the values are searched. Matching is exact, so the trailing spaces and non-breaking
        /// spaces in some names must match the system's scheme name character for character.
        /// </summary>
        private readonly Dictionary<string, string> _highContrastWhiteColorSchemes = new Dictionary<string, string>
        {
            { "(en-US)", "High Contrast White" },
            { "(ar-SA)", "أبيض عالي التباين" },
            { "(zh-cn)", "高对比白色" },
            { "(zh-tw)", "白底黑字" },
            { "(hr-HR)", "Bijelo s visokim kontrastom" },
            { "(cs-CZ)", "Vysoký kontrast - bílá" },
            { "(da-DK)", "Hvid med stor kontrast" },
            { "(nl-NL)", "Wit - hoog contrast" },
            { "(fi-FI)", "Suurikontrastinen valkoinen" },
            { "(fr-FR)", "Contraste blanc élevé" },
            { "(de-DE)", "Kontrast Weiß" },
            { "(el-GR)", "Λευκό\u00A0με\u00A0αντιθέσεις" },
            { "(it-IT)", "Bianco a contrasto elevato" },
            { "(ja-JP)", "ハイ コントラスト白" },
            { "(ko-KR)", "고대비 흰색" },
            { "(lv-LV)", "Liels Kontrasts, balts" },
            { "(lt-LT)", "Didelio kontrasto balta " },
            { "(nb-NO)", "Høykontrast-hvitt" },
            { "(pl-PL)", "Biel o dużym kontraście " },
            { "(pt-pt)", "Branco de alto\u00A0contraste" },
            { "(ru-RU)", "Контрастная\u00A0белая" },
            { "(sr-RS)", "Visoki Kontrast belo" },
            { "(sk-SK)", "Vysoký kontrast - biela" },
            { "(sl-SI)", "Visokokontrastna\u00A0bela" },
            { "(es-ES)", "Blanco en alto contraste" },
            { "(sv-SE)", "Högkontrast vit" },
        };

        public ThemeSelector(ResourceDictionary resources)
        {
            _resources = resources;
        }

        public void ApplyTheme()
        {
            try
            {
                // Removal must happen before SetTheme changes CurrentTheme, because it finds the
                // old dictionary by the old theme's name.
                RemoveResourcesOfExistingTheme();
                SetTheme();
            }
            catch
            {
                // A failure in either step falls back to the default theme instead of leaving a
                // partly chosen one.
                CurrentTheme = ThemeSelector.Themes.DefaultTheme;
            }
            finally
            {
                // Runs even after an exception, so a theme dictionary is still merged in.
                AddResourcesForNewTheme();
            }
        }

        private void RemoveResourcesOfExistingTheme()
        {
            var resourceToRemove = new ResourceDictionary();
            resourceToRemove.Source = new Uri(string.Format(THEME_URI, CurrentTheme), UriKind.RelativeOrAbsolute);

            // The match is a substring test on the enum name within the Source. On the first call
            // CurrentTheme holds its zero value, DefaultTheme.
            var currentTheme = _resources.MergedDictionaries.FirstOrDefault(x => x.Source != null &&
                                                                        x.Source.ToString()
                                                                         .Contains(CurrentTheme.ToString()));

            _resources.MergedDictionaries.Remove(currentTheme);
        }

        private void AddResourcesForNewTheme()
        {
            var themeDictionary = new ResourceDictionary
            {
                Source = new Uri(string.Format(THEME_URI, CurrentTheme), UriKind.Relative)
            };

            // The Uri comparison keeps the supplied resources from holding the same theme twice.
            if (!_resources.MergedDictionaries.Any(x => x.Source != null && x.Source == themeDictionary.Source))
            {
                _resources.MergedDictionaries.Add(themeDictionary);
            }

            // This is also merged into the application-wide resources, with no duplicate check.
            Application.Current.Resources.MergedDictionaries.Add(themeDictionary);
        }

        private void SetTheme()
        {
            var _viewSettings = new AccessibilitySettings();
            if (_viewSettings.HighContrast)
            {
                // For example, a "Hoog contrast zwart" scheme is not in the table, so it gives
                // HighContrastDarkTheme.
                CurrentTheme = _highContrastWhiteColorSchemes.ContainsValue(_viewSettings.HighContrastScheme) ?
                    ThemeSelector.Themes.HighContrastLightTheme : ThemeSelector.Themes.HighContrastDarkTheme;
            }
            else
            {
                CurrentTheme = ThemeSelector.Themes.DefaultTheme;
            }
        }

        /// <summary>
        /// The member names also serve as the theme XAML file names in THEME_URI.
        /// </summary>
        public enum Themes
        {
            DefaultTheme,
            HighContrastDarkTheme,
            HighContrastLightTheme
        }
    }
}
