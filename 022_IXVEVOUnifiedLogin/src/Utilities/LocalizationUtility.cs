using System;
using System.Threading;
using System.Windows;
namespace IXVEVO.UnifiedLogin.Utilities
{
    public class LocalizationUtility
    {
        private static string LANGUAGE_ENGLISH = "en-";
        private static string RESOURCE_PATH = "/IXVEVO.UnifiedLogin;component/Languages/ResourceDictionary_{0}.xaml";
        public static void LoadLocalizedResourceDictionary()
        {
            //Check current language
            string curLanguage = Thread.CurrentThread.CurrentUICulture.Name.ToLower();
            //If current language is empty or current language is English, not override EN resources
            if (String.IsNullOrEmpty(curLanguage) || curLanguage.Contains(LANGUAGE_ENGLISH))
            {
                return;
            }
            // The lowercased culture name goes into the file name, for example fr-fr gives
            // ResourceDictionary_fr-fr.xaml.
            var uri = new Uri(String.Format(RESOURCE_PATH, curLanguage), UriKind.Relative);
            try
            {
                // A missing dictionary surfaces as IOException, and the English resources stay in
                // place.
                ResourceDictionary resourceDictionary = Application.LoadComponent(uri) as ResourceDictionary;
                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }
            catch (System.IO.IOException)
            {
                //Do not load other language resource when get a exception
            }
        }
    }
}
