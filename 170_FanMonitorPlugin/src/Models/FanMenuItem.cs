/*
 * Adds to the base menu item a fan index and three bindable display values: a height and two
 * brushes. Each setter goes through the base class's SetProperty.
 */
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace FanMonitorPlugin.Models
{
    public class FanMenuItem : MenuItem
    {
        public int FanIndex { get; set; }

        /// <summary>
        /// Starts as NaN rather than zero until a height is assigned.
        /// </summary>
        private double _menuHeight = double.NaN;
        public virtual double MenuHeight
        {
            get => _menuHeight;
            set => SetProperty(ref _menuHeight, value);
        }

        private Brush _menuBrush;
        public Brush MenuBrush
        {
            get => _menuBrush;
            set => SetProperty(ref _menuBrush, value);
        }
        private Brush _menuDataBrush;
        public Brush MenuDataBrush
        {
            get => _menuDataBrush;
            set => SetProperty(ref _menuDataBrush, value);
        }

        public FanMenuItem()
        {
        }
    }
}
