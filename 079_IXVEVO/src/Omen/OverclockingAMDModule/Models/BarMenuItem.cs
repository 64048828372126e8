/*
 * Holds the layout and look of one chart bar, meaning its width, height, margin and fill brush,
 * plus a data payload of reference type T. Each setter goes through the inherited SetProperty, so
 * bound views are notified of every change.
 */
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public class BarMenuItem<T> : OCAMDMenuItem where T : class
    {
        /// <summary>
        /// The payload of the bar. The class constraint on T lets it be null, which is also its
        /// starting value.
        /// </summary>
        private T _barData;
        private Thickness _margin = new Thickness();
        private Brush _backgroundBrush = default(Brush);
        private double _width = 0;
        private double _height = 0;

        public double Width
        {
            get => _width;
            set
            {
                SetProperty(ref _width, value);
            }
        }

        public double Height
        {
            get => _height;
            set
            {
                SetProperty(ref _height, value);
            }
        }

        public Thickness Margin
        {
            get => _margin;
            set
            {
                SetProperty(ref _margin, value);
            }
        }

        public Brush BackgroundBrush
        {
            get => _backgroundBrush;
            set
            {
                SetProperty(ref _backgroundBrush, value);
            }
        }

        public T BarData
        {
            get
            {
                return _barData;
            }
            set
            {
                SetProperty(ref _barData, value);
            }
        }
    }
}
