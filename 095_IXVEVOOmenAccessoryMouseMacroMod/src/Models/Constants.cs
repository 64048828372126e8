/*
 * Provides shared WPF styles for the mouse macro UI, loaded from one XAML resource dictionary in
 * this assembly. Constants pulls its two key-label styles from that dictionary when the class is
 * first used, which builds the dictionary through the lazy getter below.
 */
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMouseMacroModule.Models
{
    public class Constants
    {
        public const string ActionFrom_MacroList = "MacroList";
        public const string ActionFrom_ContextMenu = "ContextMenu";

        /// <summary>
        /// The as cast gives null instead of throwing when the resource is not a Style.
        /// </summary>
        public static readonly Style MkeyUnassignTextStyle 
            = MouseMacroResourceHelper.ResourceDictionary["MouseMacrokeyNameStyle"] as Style;
        public static readonly Style MkeyAssignTextStyle
            = MouseMacroResourceHelper.ResourceDictionary["MouseMacrokeyAssignStyle"] as Style;
    }

    

    public class MouseMacroResourceHelper
    {
        const string MouseMacroResourcePath = "/IXVEVO.Omen.AccessoryMouseMacroModule;component/Styles/AccessoryMouseMacroStyle.xaml";

        static ResourceDictionary _mouseMacroResourceDictionary;
        public static ResourceDictionary ResourceDictionary 
        {
            get 
            {
                // Created once and cached; setting Source loads the XAML from the pack-relative
                // component path.
                if (_mouseMacroResourceDictionary == null)
                {
                    _mouseMacroResourceDictionary = new ResourceDictionary();
                    _mouseMacroResourceDictionary.Source = new Uri(MouseMacroResourcePath, UriKind.Relative);
                }
                return _mouseMacroResourceDictionary;
            } 
        }
    }
}
