/*
 * Lazily loads the module's AutoOverclockingStyles.xaml into one static ResourceDictionary on
 * first access, and returns that same instance to every later caller.
 */
using System;
using System.Windows;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class ResourceDictionaryHelper
    {
        private static ResourceDictionary _resourceDictionary;

        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                if (_resourceDictionary == null)
                {
                    _resourceDictionary = new ResourceDictionary();
                    // This relative component URI resolves the XAML inside this module's own
                    // assembly.
                    _resourceDictionary.Source = new Uri("/IXVEVO.Omen.AutoOverclockingModule;component/Styles/AutoOverclockingStyles.xaml",
                                          UriKind.Relative);
                }
                return _resourceDictionary;
            }
        }
    }
}
