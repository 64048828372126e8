/*
 * Picks chassis-colour-specific UI resources for the laptop menu. LaptopChassisColor re-evaluates
 * the feature byte on each access. The other three properties use its numeric value as an index
 * into a fixed four-entry array. Each array lists the default, white, purple and green entries in
 * that order, which must line up with PavilionColor's numeric values.
 */
using System;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class PavilionUIHelper
    {
        /// <summary>
        /// get current pavilion color by checking the feature byte (mq - white, mr - purple, ms - green)
        /// default is none
        /// </summary>
        public static PavilionColor LaptopChassisColor => DeviceModel.FeatureByte.Contains("mq") ? PavilionColor.White :
            DeviceModel.FeatureByte.Contains("mr") ? PavilionColor.Purple :
            DeviceModel.FeatureByte.Contains("ms") ? PavilionColor.Green :
            PavilionColor.None;

        public static Brush HeaderBrush 
        {
            get 
            {
                string[] colorBrushKeys = { "OmenSytleGradientBrush", "PavilionWhiteGradientBrushTopToBottom", "PavilionPurple", "PavilionGreen" };
                string colorBrushkey = colorBrushKeys[(int)LaptopChassisColor];
                // The brush comes from application resources; a missing key, or a resource that
                // isn't a Brush, yields null through the as cast.
                return (Application.Current.Resources[colorBrushkey] as Brush);
            }
        }
        
        public static Style LaptopMenuStyle
        {
            get
            {
                string[] styleKeys = { "TopLevelMenuButtonWithFontSize17Style", "PavilionNBTopLevelMenuWhiteButtonStyle", "PavilionNBTopLevelMenuPurpleButtonStyle", "PavilionNBTopLevelMenuGreenButtonStyle" };
                string styleKey = styleKeys[(int)LaptopChassisColor];
                return (Application.Current.Resources[styleKey] as Style);
            }
        }

        public static string LaptopMenuImage
        {
            get
            {
                string[] LaptopMenuImageKeys = { "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-notebook-active@2x.png",
                                                 "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-notebook-active-white@2x.png",
                                                 "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-notebook-active-purple@2x.png",
                                                 "/IXVEVO.Omen.Core.UI.Common;component/Assets/sidebar-notebook-active-green@2x.png" };
                // Unlike the other two properties, this returns the pack URI string itself rather
                // than a resource looked up by key.
                string LaptopMenuImageKey = LaptopMenuImageKeys[(int)LaptopChassisColor];
                return LaptopMenuImageKey;
            }
        }

    }
}
