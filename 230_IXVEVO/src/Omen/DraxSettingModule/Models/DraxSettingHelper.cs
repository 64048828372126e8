/*
 * Lazily builds one resource dictionary from a XAML file packed in the module assembly and caches
 * it in a static field, so every later access returns the same instance.
 */
using System;
using System.Windows;

namespace IXVEVO.Omen.DraxSettingModule.Models
{
    public class DraxSettingHelper
    {
        private static ResourceDictionary _resourceDictionary;
        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                if (_resourceDictionary == null)
                {
                    // Setting Source loads the XAML here, so a missing or invalid resource throws
                    // on first access; the field is then left null and the next access tries
                    // again.
                    _resourceDictionary = new ResourceDictionary
                    {
                        Source = new Uri("/IXVEVO.Omen.DraxSettingModule;component/Styles/DraxSettingStyles.xaml", UriKind.Relative),
                    };
                }

                return _resourceDictionary;
            }
        }
    }
}
