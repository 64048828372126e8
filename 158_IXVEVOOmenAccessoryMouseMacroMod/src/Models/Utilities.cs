/*
 * Gives the module one shared ResourceDictionary, built from its PrivateStyle.xaml on first access
 * and returned unchanged on every later access.
 */
using System;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3.Models
{
    public static class Utilities
    {
        private static ResourceDictionary _resources;

        public static ResourceDictionary Resources
        {
            get
            {
                if (_resources == null)
                {
                    _resources = new ResourceDictionary();
                    // The relative ";component" URI points to XAML inside the module's own
                    // assembly, and setting Source loads that file at this point.
                    _resources.Source = new Uri("/IXVEVO.Omen.AccessoryMouseMacroModuleV3;component/Styles/PrivateStyle.xaml"
                                                , UriKind.Relative);
                }
                return _resources;
            }
        }
    }
}
