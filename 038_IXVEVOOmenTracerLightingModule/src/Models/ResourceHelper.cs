/*
 * Gives one shared WPF ResourceDictionary loaded from the module's TracerLightingStyles.xaml,
 * found by a relative pack URI into this assembly. It is created on first access and the same
 * instance is reused on every later access.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Windows;

namespace IXVEVO.Omen.TracerLightingModule.Models
{
    public class ResourceHelper
    {
        private static ResourceDictionary _resourceDictionary;

        /// <summary>
        /// resource dictionary for MenuScrollControl
        /// </summary>
        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                if (_resourceDictionary == null)
                {
                    _resourceDictionary = new ResourceDictionary { Source = new Uri("/IXVEVO.Omen.TracerLightingModule;component/Styles/TracerLightingStyles.xaml", UriKind.Relative) };
                }
                return _resourceDictionary;
            }
        }
    }
}
