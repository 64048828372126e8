/*
 * Picks a language resource dictionary from the current UI culture and merges it into the
 * application's resources. The two Chinese cultures get their own dictionary, and every other
 * culture gets the common fonts one. Each call appends another entry, so calling it from two views
 * adds the dictionary twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;

namespace IXVEVO.Omen.Onboarding.Utilities
{
    public class LocalizationUtility
    {
        private static readonly Dictionary<string, string> RESOURCE_MAP = new Dictionary<string, string>
        {
            {"zh-tw", "/IXVEVO.Omen.Onboarding;component//Resources/Languages/ResourceDictionary_zh-tw.xaml"},
            {"zh-cn", "/IXVEVO.Omen.Onboarding;component//Resources/Languages/ResourceDictionary_zh-cn.xaml"}
        };

        private static readonly string DEFAULT_RESOURCE_PATH = "/IXVEVO.Omen.Onboarding;component//Resources/Languages/CommonFonts.xaml";

        /// <summary>
        /// Load localized resource dictionary
        /// </summary>
        public static void LoadLocalizedResourceDictionary()
        {
            // Lower-casing lets "zh-TW" match the map key "zh-tw".
            string cultureName = Thread.CurrentThread.CurrentUICulture.Name.ToLower();
            if (!RESOURCE_MAP.TryGetValue(cultureName, out string resourcePath))
            {
                resourcePath = DEFAULT_RESOURCE_PATH;
            }
            // No path has a {0} placeholder, so Format returns it unchanged.
            Uri uri = new Uri(string.Format(resourcePath, cultureName), UriKind.Relative);
            try
            {
                // Only an IOException, such as a missing resource, is swallowed here.
                var uiRd = Application.LoadComponent(uri) as ResourceDictionary;
                Application.Current.Resources.MergedDictionaries.Add(uiRd);
            }
            catch (IOException)
            {
                //Resource file is missed
            }
        }
    }
}
