/*
 * Picks the color resource dictionary for a teaching tip control from the Windows accessibility
 * settings. ApplyTheme finds the styles dictionary merged into the control's resources and swaps
 * what is merged inside it: a dark or light high-contrast palette when high contrast is on,
 * otherwise the default palette. The control calls it once on construction and again on each
 * accessibility preference change, so every call has to replace whatever an earlier call merged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Windows.UI.ViewManagement;

namespace IXVEVO.Omen.SDKs.TeachingTip.Models
{
    public class ThemeSelector
    {
        #region Constness
        private static readonly Uri TeachingTipStylesUri = new Uri("/IXVEVO.Omen.SDKs.TeachingTip;component/Styles/TeachingTipStyles.xaml", UriKind.RelativeOrAbsolute);
        private static readonly Uri DefaultThemeColorUri = new Uri("/IXVEVO.Omen.SDKs.TeachingTip;component/Styles/Color/DefaultThemeColor.xaml", UriKind.RelativeOrAbsolute);
        private static readonly Uri HighContrastDarkThemeColorUri = new Uri("/IXVEVO.Omen.SDKs.TeachingTip;component/Styles/Color/HighContrastDarkThemeColor.xaml", UriKind.RelativeOrAbsolute);
        private static readonly Uri HighContrastLightThemeColorUri = new Uri("/IXVEVO.Omen.SDKs.TeachingTip;component/Styles/Color/HighContrastLightThemeColor.xaml", UriKind.RelativeOrAbsolute);
        /// <summary>
        /// Localized names of the white high-contrast scheme; only the values are compared with the
        /// system's scheme name, so they must match it exactly, including the no-break spaces, and
        /// the culture keys play no part in the lookup.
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
        #endregion
        #region Function
        public static void ApplyTheme(UserControl userControl)
        {
            try
            {
                var accessibilitySettings = new AccessibilitySettings();
                // HighContrastScheme reports the scheme by its localized display name, which is
                // why the white scheme is recognized through the table of names.
                if (accessibilitySettings.HighContrast)
                {
                    // Requires the control to merge a dictionary whose Source equals
                    // TeachingTipStylesUri; its nested dictionaries are cleared so that only the
                    // one palette added below supplies the colors.
                    ResourceDictionary TeachingTipStylesDictionary = userControl.Resources.MergedDictionaries.FirstOrDefault(x => x.Source == TeachingTipStylesUri);
                    TeachingTipStylesDictionary.MergedDictionaries.Clear();

                    ResourceDictionary highContrastColorDictionary = new ResourceDictionary();
                    // Dark is the result for any high-contrast scheme whose name is not in the
                    // table, including a white scheme named in a culture the table lacks.
                    highContrastColorDictionary.Source = HighContrastDarkThemeColorUri;
                    if (_highContrastWhiteColorSchemes.ContainsValue(accessibilitySettings.HighContrastScheme))
                    {
                        highContrastColorDictionary.Source = HighContrastLightThemeColorUri;
                    }
                    TeachingTipStylesDictionary.MergedDictionaries.Add(highContrastColorDictionary);
                }
                else
                {
                    ResourceDictionary TeachingTipStylesDictionary = userControl.Resources.MergedDictionaries.FirstOrDefault(x => x.Source == TeachingTipStylesUri);
                    // Skips the swap when the default palette is already merged, so repeated calls
                    // in normal mode leave the resources untouched.
                    if (!TeachingTipStylesDictionary.MergedDictionaries.Any(x => x.Source == DefaultThemeColorUri))
                    {
                        TeachingTipStylesDictionary.MergedDictionaries.Clear();

                        ResourceDictionary DefaultColorDictionary = new ResourceDictionary();
                        DefaultColorDictionary.Source = DefaultThemeColorUri;
                        TeachingTipStylesDictionary.MergedDictionaries.Add(DefaultColorDictionary);
                    }
                }
            }
            catch
            {
                // Any exception in either branch falls back to the default palette, replacing
                // whatever nested dictionaries were merged before.
                ResourceDictionary TeachingTipStylesDictionary = userControl.Resources.MergedDictionaries.FirstOrDefault(x => x.Source == TeachingTipStylesUri);
                TeachingTipStylesDictionary.MergedDictionaries.Clear();

                ResourceDictionary DefaultColorDictionary = new ResourceDictionary();
                DefaultColorDictionary.Source = DefaultThemeColorUri;
                TeachingTipStylesDictionary.MergedDictionaries.Add(DefaultColorDictionary);
            }
        }
        #endregion
    }
}
