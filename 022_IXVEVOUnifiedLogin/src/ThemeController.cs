/*
 * Picks a WPF theme from the Windows high contrast setting and swaps the matching resource
 * dictionaries in the application's merged dictionaries. ApplyTheme first builds dictionaries from
 * every URI template formatted with the current theme name and removes the merged ones with the
 * same source. It then recalculates CurrentTheme and, in its finally block, builds again with the
 * new name and adds any that are not already merged. The order remove, set, add matters because
 * both builds read CurrentTheme, so removal must run while the old theme name is still set. The
 * template list is shared state that AddTheme can extend.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using Windows.UI.ViewManagement;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin
{
    public class ThemeController
    {
        /// <summary>
        /// Templates whose {0} is replaced by the CurrentTheme enum name, so for DefaultTheme the
        /// first one ends in "Themes/DefaultTheme.xaml".
        /// </summary>
        private readonly List<string> _themeUris = new List<string>()
        {
            "pack://application:,,,/IXVEVO.UnifiedLogin;component/Styles/Themes/{0}.xaml",
            "pack://application:,,,/IXVEVO.Omen.Shared.UI;component/Themes/{0}.xaml",
        };

        public ThemesEnum CurrentTheme {
            get; private set;
        }

        private const string THEME_URI = "pack://application:,,,/IXVEVO.UnifiedLogin;component/Styles/Themes/{0}.xaml";
        private const string SHARED_URI = "pack://application:,,,/IXVEVO.Omen.Shared.UI;component/Themes/{0}.xaml";
        
        /// <summary>
        /// Only the values are consulted, by exact string match against the scheme name Windows
        /// reports. Spacing, trailing spaces and non-breaking spaces in a value must therefore
        /// equal the reported name character for character.
        /// </summary>
        private static readonly Dictionary<string, string> _highContrastWhiteColorSchemes = new Dictionary<string, string>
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
            { "(sv-SE)", "Högkontrast vit" }
        };

        /// <summary>
        /// Returns false and adds nothing for null or empty input; duplicates are accepted. A new
        /// template takes effect on the next ApplyTheme.
        /// </summary>
        public bool AddTheme(string themePath) {
            if (!string.IsNullOrEmpty(themePath)) {
                _themeUris.Add(themePath);
                return true;
            }

            return false;
        }

        public void ApplyTheme() {
            try	{
                RemoveResourcesOfExistingTheme();	
                SetTheme();
            }
            catch (Exception exception) {
                // Any failure in removal or theme detection is logged here and the theme falls
                // back to DefaultTheme.
                Log.Error($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while applying theme. Exception: " + exception);
                CurrentTheme = ThemesEnum.DefaultTheme;
            }
            finally {
                // Runs even after a failure, so resources for whatever theme is current are still
                // added. An exception thrown here is not caught and reaches the caller.
                AddResourcesForNewTheme();
            }
        }

        /// <summary>
        /// Dictionaries are matched by the string form of their Source, so only merged entries
        /// loaded from the same URI as the old theme's files are removed.
        /// </summary>
        private void RemoveResourcesOfExistingTheme() {
            Log.Info($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t RemoveResourcesOfExistingTheme Started");
            foreach (var resourceDict in BuildResourcesFromThemeUris()) {
                if (resourceDict == null) continue;
                var mergedResources = Application.Current.Resources.MergedDictionaries;
                var themeResources = mergedResources?.FirstOrDefault(x => x.Source != null && x.Source.ToString() == resourceDict.Source.ToString());
                mergedResources?.Remove(themeResources);
            }
            Log.Info($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t RemoveResourcesOfExistingTheme Completed");
        }

        /// <summary>
        /// Loads each formatted template and collects the dictionaries merged inside that file
        /// rather than the file's own dictionary. The result therefore depends on CurrentTheme at
        /// the time of the call.
        /// </summary>
        private List<ResourceDictionary> BuildResourcesFromThemeUris() {
            var resourceDict = new ResourceDictionary();
            var resourceDictionaries = new List<ResourceDictionary>();
            foreach (var uri in _themeUris) {
                var themeUri = string.Format(uri, CurrentTheme);
                resourceDict.Source = new Uri(themeUri, UriKind.RelativeOrAbsolute);
                foreach (var dictionary in resourceDict.MergedDictionaries) {
                    resourceDictionaries.Add(dictionary);
                }
            }
            return resourceDictionaries;
        }

        private void AddResourcesForNewTheme() {
            Log.Info($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t AddResourcesForNewTheme Started");
            foreach (var resourceDict in BuildResourcesFromThemeUris()) {
                var mergedDictionaries = Application.Current.Resources.MergedDictionaries;
                // The source check keeps repeated ApplyTheme calls from merging the same
                // dictionary twice.
                if (!mergedDictionaries.Any(x => x.Source != null && x.Source == resourceDict.Source)) {
                    mergedDictionaries.Add(resourceDict);
                }
            }
            Log.Info($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t AddResourcesForNewTheme Completed");
        }

        /// <summary>
        /// When high contrast is on, the theme is dark unless the scheme name is one of the white
        /// names; for example, "High Contrast White" gives HighContrastLightTheme. When high
        /// contrast is off, the theme is DefaultTheme.
        /// </summary>
        private void SetTheme() {
            Log.Info($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t SetTheme Started Theme = {CurrentTheme}");
            var accessibilitySettings = new AccessibilitySettings();

            if (accessibilitySettings.HighContrast)
            {
                CurrentTheme = ThemesEnum.HighContrastDarkTheme;

                if (_highContrastWhiteColorSchemes.ContainsValue(accessibilitySettings.HighContrastScheme)) {
                    CurrentTheme = ThemesEnum.HighContrastLightTheme;
                }
            }
            else {
                CurrentTheme = ThemesEnum.DefaultTheme;
            }
            Log.Info($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t SetTheme Completed Theme = {CurrentTheme}");
        }
    }
}
