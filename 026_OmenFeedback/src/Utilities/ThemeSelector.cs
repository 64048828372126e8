/*
 * Chooses the default, dark high-contrast or light high-contrast theme from the Windows
 * accessibility settings, and swaps the matching theme dictionaries in the application resources.
 * ApplyTheme first removes the dictionaries merged by the theme named in CurrentTheme. It then
 * picks the new theme and adds that theme's merged dictionaries. CurrentTheme is the state that
 * links these steps, and its enum name is also the theme file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace OmenFeedback.Utilities
{
    class ThemeSelector
    {
        public enum ThemesEnum{ 
            DefaultTheme,
            HighContrastDarkTheme,
            HighContrastLightTheme
        }
        /// <summary>
        /// Formatted with the enum name, so HighContrastLightTheme maps to
        /// /OmenFeedback;component/Themes/HighContrastLightTheme.xaml.
        /// </summary>
        private readonly string _themeURI = @"/OmenFeedback;component/Themes/{0}.xaml";
        /// <summary>
        /// Only the values are used. They are matched exactly and case-sensitively against the
        /// system's high-contrast scheme name, so trailing spaces in an entry matter, and the
        /// culture keys are never read.
        /// </summary>
        private readonly Dictionary<string, string> _highContrastWhiteColorSchemes = new Dictionary<string, string>{
        {"(en-US)", "High Contrast White"},
        {"(ar-SA)", "أبيض عالي التباين"},
        {"(zh-cn)", "高对比白色"},
        {"(zh-tw)", "白底黑字"},
        {"(hr-HR)", "Bijelo s visokim kontrastom"},
        {"(cs-CZ)", "Vysoký kontrast - bílá"},
        {"(da-DK)", "Hvid med stor kontrast"},
        {"(nl-NL)", "Wit - hoog contrast"},
        {"(fi-FI)", "Suurikontrastinen valkoinen"},
        {"(fr-FR)", "Contraste blanc élevé"},
        {"(de-DE)", "Kontrast Weiß"},
        {"(el-GR)", "Λευκό με αντιθέσεις"},
        {"(it-IT)", "Bianco a contrasto elevato"},
        {"(ja-JP)", "ハイ コントラスト白"},
        {"(ko-KR)", "고대비 흰색"},
        {"(lv-LV)", "Liels Kontrasts, balts"},
        {"(lt-LT)", "Didelio kontrasto balta "},
        {"(nb-NO)", "Høykontrast-hvitt"},
        {"(pl-PL)", "Biel o dużym kontraście "},
        {"(pt-pt)", "Branco de alto contraste"},
        {"(ru-RU)", "Контрастная белая"},
        {"(sr-RS)", "Visoki Kontrast belo"},
        {"(sk-SK)", "Vysoký kontrast - biela"},
        {"(sl-SI)", "Visokokontrastna bela"},
        {"(es-ES)", "Blanco en alto contraste"},
        {"(sv-SE)", "Högkontrast vit"}
    };
        public virtual ThemesEnum CurrentTheme { get; set; }

        public void ApplyTheme()
        {
            try
            {
                // Removal must run before SetTheme, while CurrentTheme still names the theme whose
                // dictionaries are loaded.
                RemoveResourcesOfExistingTheme();
                SetTheme();
            }
            catch(Exception)
            {
                // If removal or detection fails, the default theme is used, and the finally block
                // adds its dictionaries either way.
                CurrentTheme = ThemesEnum.DefaultTheme;
            }
            finally
            {
                AddResourcesForNewTheme();
            }
        }

        internal void RemoveResourcesOfExistingTheme()
        {
            //  Get a reference to the resource dictionary of the existing theme
            ResourceDictionary themeDictionary = new ResourceDictionary();
            string uriString = string.Format(_themeURI, CurrentTheme);
            themeDictionary.Source = new Uri(uriString, UriKind.RelativeOrAbsolute);

            // Find the resources that are part of the current theme dictionary
            // and remove them
            foreach (var resourceDict in themeDictionary.MergedDictionaries)
            {
                if (resourceDict != null)
                {
                    var ExistingResourceDicts = Application.Current.Resources.MergedDictionaries;
                    if (ExistingResourceDicts != null)
                    {
                        // Matches by Source text; when no application dictionary matches,
                        // FirstOrDefault yields null and nothing is removed.
                        var itemToRemove = ExistingResourceDicts.FirstOrDefault(x => x.Source != null && x.Source.ToString() == resourceDict.Source.ToString());
                        ExistingResourceDicts.Remove(itemToRemove);
                    }
                }
            }

        }

        private void SetTheme()
        {
            var accessibilitySetting = new Windows.UI.ViewManagement.AccessibilitySettings();

            if (accessibilitySetting.HighContrast)
            {
                // Any high-contrast scheme starts as dark; only a known white scheme name switches
                // it to light.
                CurrentTheme = ThemesEnum.HighContrastDarkTheme;

                if (_highContrastWhiteColorSchemes.ContainsValue(accessibilitySetting.HighContrastScheme))
                {
                    CurrentTheme = ThemesEnum.HighContrastLightTheme;
                }
            }
            else
            {
                CurrentTheme = ThemesEnum.DefaultTheme;
            }
        }

        internal void AddResourcesForNewTheme()
        {
            //  Get a reference to the resource dictionary of the new theme
            var themeDictionary = new ResourceDictionary();
            themeDictionary.Source = new Uri(string.Format(_themeURI, CurrentTheme), UriKind.Relative);

            // Now add the merged resources of the new theme to the global resource 
            // list
            foreach (var resourceDict in themeDictionary.MergedDictionaries)
            {
                var ExistingResourceDicts = Application.Current.Resources.MergedDictionaries;
                // Skips a dictionary whose Source is already merged, so applying the same theme
                // twice adds no duplicates.
                if (!ExistingResourceDicts.Any(x => x.Source != null && x.Source == resourceDict.Source))
                {
                    ExistingResourceDicts.Add(resourceDict);
                }
            }
        }
    }
}
