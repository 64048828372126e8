/*
 * Provides the module's style dictionary through one static property that builds it on first read
 * from a relative component URI and returns the same cached instance afterwards.
 */
namespace IXVEVO.Omen.AccessoryMouseMacroModuleV2.Models
{
    using global::System;
    using global::System.Reflection;
    using global::System.Windows;

    public class MouseMacroResourceHelper
    {
        private const string MouseMacroResourcePath = "/IXVEVO.Omen.AccessoryMouseMacroModuleV2;component/Styles/AccessoryMouseMacroStyle.xaml";
        private static ResourceDictionary _mouseMacroResourceDictionary;

        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                if (_mouseMacroResourceDictionary == null)
                {
                    // Setting Source loads the XAML, and if that throws, the field stays null, so
                    // the next read tries to load it again.
                    _mouseMacroResourceDictionary = new ResourceDictionary
                    {
                        Source = new Uri(MouseMacroResourcePath, UriKind.Relative)
                    };
                }

                return _mouseMacroResourceDictionary;
            }
        }
    }
}
