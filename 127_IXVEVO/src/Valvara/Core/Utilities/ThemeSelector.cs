/*
 * Chooses a default, light high-contrast or dark high-contrast theme from the OS accessibility
 * settings, then swaps the matching resource dictionaries into the application's merged resources.
 * Each theme URI is a format string whose {0} is filled with the CurrentTheme value. ApplyTheme
 * therefore first removes the dictionaries built from the old theme, then updates CurrentTheme,
 * then adds the dictionaries built from the new one. AddTheme extends the list of URIs that take
 * part in this swap.
 */
using static IXVEVO.Omen.Core.Utilities.Constants;
using IXVEVO.Omen.Core.Utilities.Enums;
using IXVEVO.Omen.Core.Logger;
using Windows.UI.ViewManagement;

using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Core.Utilities
{
    public class ThemeSelector : IThemeSelector
    {
        /// <summary>
        /// Filled with the enum name, e.g. HighContrastDarkTheme gives
        /// ".../Themes/HighContrastDarkTheme.xaml".
        /// </summary>
        private const string THEME_URI = @"/IXVEVO.Omen.Core.UI.Common;component/Themes/{0}.xaml";

        private readonly List<string> _themeUris = new List<string> { THEME_URI };

        /// <summary>
        /// Localized names of the white high-contrast scheme. GetCurrentTheme searches the values
        /// exactly and case-sensitively, so the OS scheme name must match an entry character for
        /// character, including the non-breaking spaces some entries hold.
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
            { "(sv-SE)", "Högkontrast vit" },
        };

        /// <summary>
        /// Holds the enum's default value until ApplyTheme runs SetTheme.
        /// </summary>
        public ThemesEnum CurrentTheme { get; private set; }

        /// <summary>
        /// A path should contain {0} to vary per theme; one without it loads the same file for
        /// every theme. Null or empty paths are rejected with false, and added paths take effect on
        /// the next ApplyTheme.
        /// </summary>
        public bool AddTheme(string themePath)
        {
            if (!string.IsNullOrEmpty(themePath))
            {
                _themeUris.Add(themePath);
                return true;
            }
            return false;
        }

        public void ApplyTheme()
        {
            try
            {
                // Removal must run before SetTheme because it rebuilds the URIs from the
                // CurrentTheme still in effect; reversing the order would remove the new theme's
                // dictionaries instead of the old ones.
                RemoveResourcesOfExistingTheme();
                SetTheme();
            }
            catch (Exception e)
            {
                OMENTrace.Log.Error($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while applying theme. Exception: " + e.ToString());
                // On failure the default theme is chosen, and the finally block still loads its
                // dictionaries, leaving the app with default theme resources rather than none.
                CurrentTheme = ThemesEnum.DefaultTheme;
            }
            finally
            {
                AddResourcesForNewTheme();
            }
        }

        private void RemoveResourcesOfExistingTheme()
        {
            OMENTrace.Log.Info($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t RemoveResourcesOfExistingTheme Started");
            foreach (var resourceDict in BuildResourcesFromThemeUris())
            {
                if (resourceDict != null)
                {
                    var mergedDicts = Application.Current.Resources.MergedDictionaries;
                    if (mergedDicts != null)
                    {
                        // Matched by source string, since a freshly loaded dictionary is a
                        // different object from the one already merged.
                        ResourceDictionary resourceDictToBeRemoved = mergedDicts.FirstOrDefault(x => x.Source != null && x.Source.ToString() == resourceDict.Source.ToString());
                        mergedDicts.Remove(resourceDictToBeRemoved);                        
                    }
                }
            }
            OMENTrace.Log.Info($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t RemoveResourcesOfExistingTheme Completed");
        }

        private List<ResourceDictionary> BuildResourcesFromThemeUris()
        {
            var tmpDict = new ResourceDictionary();
            var sList = new List<ResourceDictionary>();
            foreach (var themeUri in _themeUris)
            {
                // For each registered URI, fills {0} with the current theme, loads the file as a
                // scratch dictionary's Source and collects the dictionaries that file merges in;
                // the file's own top-level resources are not returned.
                var formattedSource = string.Format(themeUri, CurrentTheme);
                tmpDict.Source = new Uri(formattedSource, UriKind.RelativeOrAbsolute);

                foreach (ResourceDictionary mResource in tmpDict.MergedDictionaries)
                {
                    sList.Add(mResource);
                }
            }
            return sList;
        }

        private void AddResourcesForNewTheme()
        {
            OMENTrace.Log.Info($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t AddResourcesForNewTheme Started");
            foreach (var resourceDict in BuildResourcesFromThemeUris())
            {
                var mergedDicts = Application.Current.Resources.MergedDictionaries;
                // Don't add resource when already exist
                if (!mergedDicts.Any(x => x.Source != null && x.Source == resourceDict.Source))
                {
                    mergedDicts.Add(resourceDict);
                }
            }
            OMENTrace.Log.Info($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t AddResourcesForNewTheme Completed");
        }

        private void SetTheme()
        {
            OMENTrace.Log.Info($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t SetTheme Started Theme = {CurrentTheme}" );
            CurrentTheme = GetCurrentTheme();
            OMENTrace.Log.Info($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t SetTheme Completed Theme = {CurrentTheme}");
        }

        public static ThemesEnum GetCurrentTheme()
        {
            // High contrast off gives the default theme. With it on, a scheme listed in the
            // white-scheme table, e.g. "High Contrast White", gives HighContrastLightTheme, and
            // any other scheme gives the dark theme.
            var accessibilitySettings = new AccessibilitySettings();

            // Default theme
            if (!accessibilitySettings.HighContrast)
                return ThemesEnum.DefaultTheme;

            // If high contrast white color scheme
            if (_highContrastWhiteColorSchemes.ContainsValue(accessibilitySettings.HighContrastScheme))
                return ThemesEnum.HighContrastLightTheme;

            return ThemesEnum.HighContrastDarkTheme;
        }
    }
}
