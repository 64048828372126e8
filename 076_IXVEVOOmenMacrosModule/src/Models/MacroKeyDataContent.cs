/*
 * Two variants of the bindable key display state. One adds a font style and weight. The other adds
 * a left and top position as doubles.
 */
using IXVEVO.Omen.MacrosModule.Properties;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.MacrosModule.Models
{
    public class MacroKeyDataContent : BaseMacroKeyDataContent
    {
        FontStyle keyFontStyle;
        FontWeight keyFontWeight;

        public FontStyle KeyFontStyle
        {
            get { return keyFontStyle; }
            set { SetProperty(ref keyFontStyle, value); }
        }

        public FontWeight KeyFontWeight
        {
            get { return keyFontWeight; }
            set { SetProperty(ref keyFontWeight, value); }
        }
    }

    public class MacroKeyImgDataContent : BaseMacroKeyDataContent
    {
        double imgKeyCanvasLeft;
        double imgKeyCanvasTop;

        /// <summary>
        /// Both positions are 0.0 until set. Like every property here, they notify through
        /// SetProperty, so the view follows any new value assigned.
        /// </summary>
        public double ImgKeyCanvasLeft
        {
            get { return imgKeyCanvasLeft; }
            set { SetProperty(ref imgKeyCanvasLeft, value); }
        }

        public double ImgKeyCanvasTop
        {
            get { return imgKeyCanvasTop; }
            set { SetProperty(ref imgKeyCanvasTop, value); }
        }
    }
}
