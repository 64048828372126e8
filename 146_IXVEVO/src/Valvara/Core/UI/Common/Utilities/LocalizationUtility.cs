/*
 * Merges a language-specific resource dictionary into the application resources for the current UI
 * culture. English cultures and an empty culture name keep the built-in resources.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public class LocalizationUtility
    {
        private static string LANGUAGE_ENGLISH = "en-";
        private static string RESOURCE_PATH = "/IXVEVO.Omen.Core.UI.Common;component/Languages/ResourceDictionary_{0}.xaml";

        public static void LoadLocalizedResourceDictionary()
        {
            // The lowercased culture name, e.g. "fr-fr", is also the suffix used to build the
            // dictionary path below.
            string language = Thread.CurrentThread.CurrentUICulture.Name.ToLower();
            if (string.IsNullOrEmpty(language) || language.Contains(LANGUAGE_ENGLISH))
            {
                return;
            }

            Uri resourceLocater = new Uri(string.Format(RESOURCE_PATH, language), UriKind.Relative);
            try
            {
                var bak = Application.LoadComponent(resourceLocater) as ResourceDictionary;
                Application.Current.Resources.MergedDictionaries.Add(bak);
            }
            catch (IOException)
            {
            }
        }
    }
}
