/*
 * Adds a bindable second style to the color picker entry, and a second group name that raises no
 * change notification.
 */
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class MiniColorPickerMenuItem : ColorPickerMenuItem
    {
        private Style _menu2ndStyle;
        public Style Menu2ndStyle
        {
            get { return _menu2ndStyle; }
            set { SetProperty(ref _menu2ndStyle, value); }
        }
        public string Menu2ndGroupName { get; set; }
    }
}
