/*
 * Gives the module's style dictionary through a static property. The dictionary is loaded from
 * GraphicsSwitcherStyle.xaml on first access and cached, so later reads return the same instance.
 */
using System;
using System.Windows;

namespace IXVEVO.Omen.GraphicsSwitcherModule.Models
{
    public class GraphicsSwitcherHelper
    {
        private static ResourceDictionary _resourceDictionary;

        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                if (_resourceDictionary is null)
                {
                    _resourceDictionary = new ResourceDictionary();
                    // A relative component URI into this module's assembly; loading happens when
                    // Source is assigned.
                    _resourceDictionary.Source = new Uri(@"/IXVEVO.Omen.GraphicsSwitcherModule;component/Styles/GraphicsSwitcherStyle.xaml", UriKind.Relative);
                }

                return _resourceDictionary;
            }
        }
    }
}
