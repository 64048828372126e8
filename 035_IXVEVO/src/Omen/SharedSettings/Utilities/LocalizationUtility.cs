using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Resources;

namespace IXVEVO.Omen.SharedSettings.Utilities
{
    /// <summary>
    /// Utility class to load resource dictionary for localization
    /// </summary>
    internal class LocalizationUtility
    {

        // Created a dictionary of lookup file path for resource dictionary if needed 
        static readonly Dictionary<string, string> RESOURCE_MAP = new Dictionary<string, string>
        {
            { "zh-tw", "/IXVEVO.Omen.SharedSettings;component//Assets/Fonts/Languages/ResourceDictionary_zh-tw.xaml" },
            { "zh-cn", "/IXVEVO.Omen.SharedSettings;component//Assets/Fonts/Languages/ResourceDictionary_zh-cn.xaml" }
        };

        static readonly string DEFAULT_RESOURCE_PATH = "/IXVEVO.Omen.SharedSettings;component//Assets/Fonts/CommonFonts.xaml";

        /// <summary>
        /// Function to load resource dictionary based on language selected by user.
        /// </summary>
        public static void LoadLocalizedResourceDictionary()
        {
            // Lower-cased so that a culture such as zh-TW matches the zh-tw key; every other
            // culture falls back to CommonFonts.
            string currentCultureName = System.Threading.Thread.CurrentThread.CurrentUICulture.Name.ToLower();

            if (!RESOURCE_MAP.TryGetValue(currentCultureName, out string resourcePath))
            {
                resourcePath = DEFAULT_RESOURCE_PATH;
            }

            // None of the paths holds a {0} placeholder, so Format returns them unchanged.
            Uri resourceUri = new Uri(string.Format(resourcePath, currentCultureName), UriKind.Relative);

            try
            {
                // A missing resource raises IOException, which is caught so the app keeps its
                // existing fonts; other exceptions still propagate.
                ResourceDictionary dictionary = Application.LoadComponent(resourceUri) as ResourceDictionary;
                Application.Current.Resources.MergedDictionaries.Add(dictionary);
            }
            catch (IOException)
            {
            }
        }
    }
}
