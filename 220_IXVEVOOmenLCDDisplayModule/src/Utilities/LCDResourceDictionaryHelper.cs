/*
 * Lazily loads the module's LCD display style dictionary from its component URI on first access
 * and returns that same cached instance on every later read.
 */
using System;
using System.Windows;

namespace IXVEVO.Omen.LCDDisplayModule.Utilities;
public class LCDResourceDictionaryHelper
{
    private static ResourceDictionary _resourceDictionary;

    public static ResourceDictionary ResourceDictionary
    {
        get
        {
            if (_resourceDictionary == null)
            {
                _resourceDictionary = new ResourceDictionary
                {
                    Source = new Uri("/IXVEVO.Omen.LCDDisplayModule;component/Styles/LCDDisplayStyles.xaml", UriKind.Relative)
                };
            }
            return _resourceDictionary;
        }
    }
}
