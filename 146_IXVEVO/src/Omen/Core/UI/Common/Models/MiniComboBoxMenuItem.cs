/*
 * Adds a second style, a second container style and a second width to the combo box entry. Only
 * the style and the width notify bindings.
 */
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class MiniComboBoxMenuItem : ComboBoxMenuItem
    {
        private Style _menu2ndStyle;
        /// <summary>
        /// A public field, so writing it directly skips the notification that Menu2ndWidth raises.
        /// </summary>
        public double _menu2ndWidth;
        public Style Menu2ndStyle
        {
            get { return _menu2ndStyle; }
            set { SetProperty(ref _menu2ndStyle, value); }
        }

        public Style MenuItem2ndContainerStyle { get; set; }

        public double Menu2ndWidth
        {
            get { return _menu2ndWidth; }
            set { SetProperty(ref _menu2ndWidth, value); }
        }
    }
}
