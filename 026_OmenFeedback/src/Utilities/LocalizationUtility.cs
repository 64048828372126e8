/*
 * Merges one extra resource dictionary into the application's resources, chosen by the current UI
 * culture. Traditional and Simplified Chinese get their own dictionaries, and every other culture
 * gets the common fonts dictionary.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;

namespace OmenFeedback.Utilities
{
    public class LocalizationUtility
    {
        private static readonly Dictionary<string, string> RESOURCE_MAP = new Dictionary<string, string> {
                        { "zh-tw", "/OmenFeedback;component//Resources/Languages/ResourceDictionary_zh-tw.xaml" },
                        { "zh-cn", "/OmenFeedback;component//Resources/Languages/ResourceDictionary_zh-cn.xaml" },
        };

        private static readonly string DEFAULT_RESOURCE_PATH = "/OmenFeedback;component//Resources/Languages/CommonFonts.xaml";

        public static void LoadLocalizedResourceDictionary()
        {
            // Lowercased so that "zh-TW" matches the "zh-tw" key; "en-US" finds no key and falls
            // back to the default path.
            var currentCultureName = Thread.CurrentThread.CurrentUICulture.Name.ToLower();

            if (!RESOURCE_MAP.TryGetValue(currentCultureName, out string resourcePath))
                resourcePath = DEFAULT_RESOURCE_PATH;

            // None of the paths holds a format placeholder, so Format returns them unchanged.
            var source = new System.Uri(string.Format(resourcePath, currentCultureName), System.UriKind.Relative);
            try
            {
                // A missing resource raises IOException, which is swallowed, and the resources
                // stay unchanged.
                var resourceDictionary = Application.LoadComponent(source) as ResourceDictionary;
                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }
            catch (IOException)
            {
            }
        }
    }
}
