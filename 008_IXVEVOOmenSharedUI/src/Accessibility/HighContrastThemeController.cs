/*
 * Picks which variant of the app's theme resource files to load from the Windows high contrast
 * setting, and swaps them in the application's merged resource dictionaries. Callers register URI
 * format strings with AddTheme, then call ApplyTheme. ApplyTheme first removes the dictionaries
 * built for the current theme, then reads the accessibility settings to choose a new CurrentTheme,
 * and finally merges the dictionaries built for that theme. CurrentTheme is the state that links
 * these steps, because every URI is formatted with its name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Windows.UI.ViewManagement;

namespace IXVEVO.Omen.Shared.UI.Accessibility
{
    /// <summary>
    /// Member names are formatted into the registered theme URIs, so renaming one changes which
    /// resource file is loaded.
    /// </summary>
    internal enum WindowsThemeEnum
    {
        DefaultTheme,
        HighContrastDarkTheme,
        HighContrastLightTheme
    }
    
    public class HighContrastThemeController
    {
        #region Data Members

        private readonly Action<string> _logCallback;

        /// <summary>
        /// Starts as DefaultTheme. Removal and addition both format URIs with whatever value it
        /// holds when they run.
        /// </summary>
        internal WindowsThemeEnum CurrentTheme { get; set; }

        /// <summary>
        /// Format strings whose {0} placeholder receives the CurrentTheme name; duplicates are
        /// kept.
        /// </summary>
        private readonly List<string> _themeURIs = new List<string>();

        /// <summary>
        ///  These are the strings of all languages supported by our app as keys,
        ///  and their corresponding Windows HighContrastColorSchema as values.
        /// </summary>
        private readonly ReadOnlyDictionary<string, string> _highContrastWhiteColorSchemes =
            new ReadOnlyDictionary<string, string>(
                new Dictionary<string, string>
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
                });

        #endregion Data Members

        public HighContrastThemeController(Action<string> logCallback)
        {
            _logCallback = logCallback;
        }

        #region Public Methods

        /// <summary>
        /// Ignores a null or empty path and returns false for it. A path such as ".../{0}.xaml"
        /// later becomes ".../HighContrastLightTheme.xaml" when that theme is current.
        /// </summary>
        public bool AddTheme(string themePath)
        {
            if (!string.IsNullOrEmpty(themePath))
            {
                _themeURIs.Add(themePath);
                return true;
            }
            return false;
        }

        public void ApplyTheme()
        {
            try
            {
                // Must run before SetTheme, because it rebuilds the URIs from the old CurrentTheme
                // to find the dictionaries that were merged last time.
                RemoveResourcesOfExistingTheme();

                SetTheme();
            }
            catch (Exception ex)
            {
                Log($"{ex}");
                // On a failure the app falls back to the default theme, and the finally block
                // still merges resources for it.
                CurrentTheme = WindowsThemeEnum.DefaultTheme;
            }
            finally
            {
                // Runs even after an error, so resources for the resulting CurrentTheme are merged
                // either way.
                AddResourcesForNewTheme();
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Loads each registered URI, formatted with CurrentTheme, into one ResourceDictionary and
        /// collects that dictionary's merged dictionaries rather than the loaded dictionary itself;
        /// with no registered URIs the result is empty.
        /// </summary>
        private Collection<ResourceDictionary> BuildResourcesFromThemeURIs()
        {
            ResourceDictionary themeResource = new ResourceDictionary();
            Collection<ResourceDictionary> currentResources = new Collection<ResourceDictionary>();
            foreach (string themeURI in _themeURIs)
            {
                string themeURIName = string.Format(themeURI, CurrentTheme);
                themeResource.Source = new Uri(themeURIName, UriKind.RelativeOrAbsolute);

                foreach (var mergedDictionary in themeResource.MergedDictionaries)
                {
                    currentResources.Add(mergedDictionary);
                }
            }

            return currentResources;
        }

        /// <summary>
        /// If a theme was applied before, then remove it.
        /// </summary>
        private void RemoveResourcesOfExistingTheme()
        {
            foreach (var resourceDict in BuildResourcesFromThemeURIs())
            {
                if (resourceDict != null)
                {
                    var mergedDictionaries = Application.Current.Resources.MergedDictionaries;
                    // Matches by comparing Source URIs as strings; dictionaries without a Source
                    // are never matched.
                    ResourceDictionary itemToRemove =
                       mergedDictionaries?.FirstOrDefault(x => x.Source != null && x.Source.ToString() == resourceDict.Source.ToString());
                    mergedDictionaries?.Remove(itemToRemove);
                }
            }
        }

        /// <summary>
        /// If High Contrast is ON, sets <see cref="CurrentTheme"/> to <see cref="WindowsThemeEnum.HighContrastLightTheme"/> (if the colour scheme set for high contrast is a white one)
        /// or to <see cref="WindowsThemeEnum.HighContrastDarkTheme"/> (for any other high contrast colour scheme).
        /// If High Contrast is OFF, sets <see cref="CurrentTheme"/> to <see cref="WindowsThemeEnum.DefaultTheme"/>.
        /// </summary>
        private void SetTheme()
        {
            try
            {
                AccessibilitySettings accessibilitySettings = new AccessibilitySettings();
                if (accessibilitySettings.HighContrast)
                {
                    CurrentTheme = WindowsThemeEnum.HighContrastDarkTheme;
                    // Exact, case-sensitive match against the localized white scheme names,
                    // including their trailing and non-breaking spaces; any other scheme name
                    // keeps the dark theme.
                    if (_highContrastWhiteColorSchemes.Values.Contains(accessibilitySettings.HighContrastScheme))
                    {
                        CurrentTheme = WindowsThemeEnum.HighContrastLightTheme;
                    }
                }
                else
                {
                    CurrentTheme = WindowsThemeEnum.DefaultTheme;
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged, so CurrentTheme keeps its earlier value, or
                // becomes the dark theme if the failure came after that assignment.
                Log($"{ex}");
            }
        }

        private void AddResourcesForNewTheme()
        {
            foreach (var resourceDict in BuildResourcesFromThemeURIs())
            {
                var mergedDictionaries = Application.Current.Resources.MergedDictionaries;
                // Uses Uri equality to skip dictionaries that are already merged, so repeated
                // calls do not add duplicates.
                var alreadyAdded = mergedDictionaries.Any(x => x.Source != null && x.Source == resourceDict.Source);
                if (!alreadyAdded)
                {
                    mergedDictionaries.Add(resourceDict);
                }
            }
        }

        /// <summary>
        /// Appends the caller's member name, file path and line number, filled in at the call site,
        /// to each message before handing it to the callback.
        /// </summary>
        private void Log(string message,
             [CallerMemberName] string memberName = "", 
             [CallerFilePath] string sourceFilePath = "",
             [CallerLineNumber] int sourceLineNumber = 0)
        {
            _logCallback($"{message} on line ({sourceLineNumber}) in function {memberName} of file {sourceFilePath}");
        }

        #endregion Private Methods
    }
}
