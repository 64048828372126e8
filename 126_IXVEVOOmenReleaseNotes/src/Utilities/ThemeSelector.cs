/*
 * Switches the theme resource dictionary merged into a given ResourceDictionary to match the
 * Windows high-contrast setting. ApplyTheme first removes the dictionary of the theme that is
 * current now, then picks the new theme from AccessibilitySettings. A finally block merges
 * Themes/{CurrentTheme}.xaml, so a theme dictionary is added even when detection throws.
 * CurrentTheme carries the state between calls and starts as DefaultTheme, the enum's first value.
 */
namespace IXVEVO.Omen.ReleaseNotes.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using Windows.UI.ViewManagement;

    [ExcludeFromCodeCoverage]
    internal class ThemeSelector
    {
        /// <summary>
        /// Member names double as theme file names, e.g. HighContrastLightTheme maps to
        /// Themes/HighContrastLightTheme.xaml.
        /// </summary>
        public enum Themes
        {
            DefaultTheme,
            HighContrastDarkTheme,
            HighContrastLightTheme
        }

        private readonly ResourceDictionary _resources;

        public Themes CurrentTheme { get; private set; }

        /// <summary>
        /// Only the values are read, via ContainsValue; the culture-tag keys are never looked up.
        /// Matching is exact and case-sensitive, so the scheme name Windows reports must equal an
        /// entry character for character, including the non-breaking and trailing spaces some
        /// entries carry.
        /// </summary>
        private readonly Dictionary<string, string> _highContrastWhiteColorSchemes = new Dictionary<string, string>
        {
            {"(en-US)", "High Contrast White"}, {"(ar-SA)", "أبيض عالي التباين"}, {"(zh-cn)", "高对比白色"}, {"(zh-tw)", "白底黑字"}, {"(hr-HR)", "Bijelo s visokim kontrastom"}, {"(cs-CZ)", "Vysoký kontrast - bílá"}, {"(da-DK)", "Hvid med stor kontrast"}, {"(nl-NL)", "Wit - hoog contrast"}, {"(fi-FI)", "Suurikontrastinen valkoinen"}, {"(fr-FR)", "Contraste blanc élevé"}, {"(de-DE)", "Kontrast Weiß"}, {"(el-GR)", "Λευκό\u00A0με\u00A0αντιθέσεις"}, {"(it-IT)", "Bianco a contrasto elevato"}, {"(ja-JP)", "ハイ コントラスト白"}, {"(ko-KR)", "고대비 흰색"}, {"(lv-LV)", "Liels Kontrasts, balts"}, {"(lt-LT)", "Didelio kontrasto balta "}, {"(nb-NO)", "Høykontrast-hvitt"}, {"(pl-PL)", "Biel o dużym kontraście "}, {"(pt-pt)", "Branco de alto\u00A0contraste"}, {"(ru-RU)", "Контрастная\u00A0белая"}, {"(sr-RS)", "Visoki Kontrast belo"}, {"(sk-SK)", "Vysoký kontrast - biela"}, {"(sl-SI)", "Visokokontrastna\u00A0bela"}, {"(es-ES)", "Blanco en alto contraste"}, {"(sv-SE)", "Högkontrast vit"}
        };

        public ThemeSelector(ResourceDictionary resources)
        {
            _resources = resources;
        }

        public void ApplyTheme()
        {
            try
            {
                RemoveResourcesOfExistingTheme();
                SetTheme();
            }
            catch (Exception exception)
            {
                Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while applying theme. Exception: " + exception.ToString());
                // After a failure the theme falls back to DefaultTheme, which the finally block
                // then merges.
                CurrentTheme = Themes.DefaultTheme;
            }
            finally
            {
                AddResourcesForNewTheme();
            }
        }
        private void RemoveResourcesOfExistingTheme()
        {
            Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t RemoveResourcesOfExistingTheme Started");
            ResourceDictionary themeDictionary = new ResourceDictionary();
            string uri = $"/IXVEVO.Omen.ReleaseNotes;component/Themes/{CurrentTheme}.xaml";
            themeDictionary.Source = new Uri(uri, UriKind.RelativeOrAbsolute);
            var mergedDictionaries = this._resources.MergedDictionaries;
            // Picks the first merged dictionary whose Source string contains the current theme's
            // name; with no match the result is null.
            var analyticsDictionaryToRemove = mergedDictionaries.FirstOrDefault(x =>
                x.Source != null && x.Source.ToString().Contains(CurrentTheme.ToString()));
            mergedDictionaries.Remove(analyticsDictionaryToRemove);
            Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t RemoveResourcesOfExistingTheme Completed");
        }
        private void AddResourcesForNewTheme()
        {
            Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t AddResourcesForNewTheme Started");
            ResourceDictionary themeDictionary = new ResourceDictionary 
            {
                Source = new Uri($"/IXVEVO.Omen.ReleaseNotes;component/Themes/{CurrentTheme}.xaml", UriKind.Relative)
            };
            var mergedDictionaries = this._resources.MergedDictionaries;
            // Comparing Source URIs prevents merging a dictionary with the same source twice.
            if (!mergedDictionaries.Any(x => x.Source != null && x.Source == themeDictionary.Source))
            {
                mergedDictionaries.Add(themeDictionary);
            }
            Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t AddResourcesForNewTheme Completed");
        }
        
        private void SetTheme()
        {
            Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t SetTheme Started Theme = {CurrentTheme}");
            var accessibleSettings = new AccessibilitySettings();
            // Resets to DefaultTheme first, so turning high contrast off returns to it on the next
            // ApplyTheme.
            CurrentTheme = Themes.DefaultTheme;
            if (accessibleSettings.HighContrast)
            {
                // A scheme named as one of the listed white variants maps to the light theme; any
                // other high-contrast scheme maps to the dark theme.
                CurrentTheme = _highContrastWhiteColorSchemes.ContainsValue(accessibleSettings.HighContrastScheme) ? Themes.HighContrastLightTheme : Themes.HighContrastDarkTheme;
            }
            Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t SetTheme Completed Theme = {CurrentTheme}");
        }
    }
}
