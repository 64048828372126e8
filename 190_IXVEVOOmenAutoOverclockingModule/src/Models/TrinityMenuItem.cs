/*
 * A menu item carrying two WPF styles, one for its image and one for a text data template. Setting
 * either one goes through SetProperty, so bound views restyle when the value changes.
 */
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    public class TrinityMenuItem : MenuItem
    {
        private Style _imgStyle;
        private Style _txtDataTemplateStyle;


        public Style ImgStyle
        {
            get { return _imgStyle; }
            set { SetProperty(ref _imgStyle, value); }
        }
        public Style TxtDataTemplateStyle
        {
            get { return _txtDataTemplateStyle; }
            set { SetProperty(ref _txtDataTemplateStyle, value); }
        }
    }
}
