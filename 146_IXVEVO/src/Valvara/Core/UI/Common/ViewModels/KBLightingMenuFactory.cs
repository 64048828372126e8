/*
 * Defines bindable menu item types for keyboard lighting views. The base type adds a border brush,
 * hover image, tag, size, position and two commands to MenuItem. Two subclasses each add a
 * background brush, and one of them also adds font size and alignment. Every property setter goes
 * through SetProperty so bindings see the new value.
 */
using System.Windows;
using System.Windows.Media;
using Prism.Commands;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Logger;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class KBLightingMenuItem : MenuItem
    {
        private SolidColorBrush _menuBorderBrush;
        private string _menuImageOver;
        private object _menuTag;
        private double _menuWidth;
        private double _menuHeight;
        private double _menuLeft;
        private double _menuTop;
        
        

        public SolidColorBrush MenuBorderBrush { get { return _menuBorderBrush; } set { SetProperty(ref _menuBorderBrush, value); } }
        public string MenuImageOver { get { return _menuImageOver; } set { SetProperty(ref _menuImageOver, value); } }

        public object MenuTag { get { return _menuTag; } set { SetProperty(ref _menuTag, value); } }
        /// <summary>
        /// Overrides the base MenuWidth, so width is kept in this class's own field.
        /// </summary>
        public override double MenuWidth { get { return _menuWidth; } set { SetProperty(ref _menuWidth, value); } }
        public double MenuHeight { get { return _menuHeight; } set { SetProperty(ref _menuHeight, value); } }
        public double MenuLeft { get { return _menuLeft; } set { SetProperty(ref _menuLeft, value); } }
        public double MenuTop { get { return _menuTop; } set { SetProperty(ref _menuTop, value); } }

        /// <summary>
        /// No constructor creates these commands, so both stay null until whoever builds the item
        /// assigns them.
        /// </summary>
        public DelegateCommand<object> MenuLightingCommand { get; set; }
        public DelegateCommand<MenuItem> MenuItemCommand { get; set; }

    }

    /// <summary>
    /// Its MenuBackgroundBrush is the color that KBLightingBaseViewModel reads to sync the picker
    /// and replaces when a color is applied in advanced mode.
    /// </summary>
    public class SelectedZoneMenuItem : KBLightingMenuItem
    {
        private SolidColorBrush _menuBackgroundBrush;
        public SolidColorBrush MenuBackgroundBrush { get { return _menuBackgroundBrush; } set { SetProperty(ref _menuBackgroundBrush, value); } }
    }

    /// <summary>
    /// Declares its own background brush field, separate from SelectedZoneMenuItem's, since both
    /// derive directly from KBLightingMenuItem.
    /// </summary>
    public class AllKeysKeyMenuItem : KBLightingMenuItem
    {
        private SolidColorBrush _menuBackgroundBrush;
        private int _menuFontSize;
        private System.Windows.HorizontalAlignment _menuHorizontalAlignment;
        private System.Windows.VerticalAlignment _menuVerticalAlignment;

        public SolidColorBrush MenuBackgroundBrush { get { return _menuBackgroundBrush; } set { SetProperty(ref _menuBackgroundBrush, value); } }
        public int MenuFontSize { get { return _menuFontSize; } set { SetProperty(ref _menuFontSize, value); } }
        public System.Windows.HorizontalAlignment MenuHorizontalAlignment { get { return _menuHorizontalAlignment; } set { SetProperty(ref _menuHorizontalAlignment, value); } }
        public System.Windows.VerticalAlignment MenuVerticalAlignment { get { return _menuVerticalAlignment; } set { SetProperty(ref _menuVerticalAlignment, value); } }
    }
}
