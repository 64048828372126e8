/*
 * Lazily loads the module's headset settings style dictionary from a relative pack URI on first
 * access and returns that same cached instance afterwards.
 */
using System;
using System.Windows;

namespace IXVEVO.Omen.AccessoryHeadsetSettingsModule.Models
{
    /// <summary>
    /// Accessory Headset Settings Utilities
    /// </summary>
    static class Utilities
    {
        /// <summary>
        /// Stays null until the property's first get.
        /// </summary>
        private static ResourceDictionary _resourceDictionary;
        /// <summary>
        /// Resource Dictionary
        /// </summary>
        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                if (_resourceDictionary == null)
                {
                    // Setting Source loads the XAML from this assembly's component resources at
                    // that point.
                    _resourceDictionary =
                        new ResourceDictionary
                        {
                            Source = new Uri(
                                "/IXVEVO.Omen.AccessoryHeadsetSettingsModule;component/Styles/HeadsetSettingsStyles.xaml",
                                UriKind.Relative)
                        };
                }

                return _resourceDictionary;
            }
        }
    }
}
