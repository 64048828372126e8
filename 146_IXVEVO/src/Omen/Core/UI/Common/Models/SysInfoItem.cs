/*
 * Menu item with a bindable foreground brush, set through the base class's SetProperty.
 */
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class SysInfoItem : MenuItem
    {
        private SolidColorBrush _menuForeground;

        public SolidColorBrush MenuForeground { get => _menuForeground; set => SetProperty(ref _menuForeground, value); }
    }
}
