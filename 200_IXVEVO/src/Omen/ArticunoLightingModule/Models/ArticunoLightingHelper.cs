/*
 * Gives the module one shared WPF ResourceDictionary for the lighting style XAML. It is built on
 * first read of the property and cached in a static field.
 */
namespace IXVEVO.Omen.ArticunoLightingModule.Models
{
    using System;
    using System.Windows;

    public class ArticunoLightingHelper
    {
        private static ResourceDictionary _resourceDictionary;
        /// <summary>
        /// ArticunoLightingStyle.xaml
        /// </summary>
        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                // Only the first access creates the dictionary and sets its Source; later calls
                // get the same cached instance.
                if (_resourceDictionary == null)
                {
                    _resourceDictionary = new ResourceDictionary();
                    _resourceDictionary.Source = new Uri("/IXVEVO.Omen.ArticunoLightingModule;component/Styles/ArticunoLightingStyle.xaml", UriKind.Relative);
                }

                return _resourceDictionary;
            }
        }
    }
}
