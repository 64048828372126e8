/*
 * Builds one ResourceDictionary from a XAML style file in this module's assembly the first time it
 * is read, then returns that same instance on every later read.
 */
using System;
using System.Windows.Markup;
using System.Xaml;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2.Models
{
    public static class PhotonResourceHelper
    {
        private static ResourceDictionary _resourceDictionary;

        /// <summary>
        /// Header module need merge this resource dictionary into their Application resource.
        /// </summary>
        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                if (_resourceDictionary == null)
                {
                    // Setting Source loads the XAML at once, so a missing or broken file throws
                    // here before the field is assigned; the field stays null and the next read
                    // tries again.
                    _resourceDictionary = new ResourceDictionary()
                    {
                        Source = new Uri("/IXVEVO.Omen.AccessoryMouseLightingModuleV2;component/Styles/PhotonStyle.xaml", UriKind.Relative)
                    };
                }
                return _resourceDictionary;
            }
        }
    }
}
