/*
 * Holds a tile's grid column (X), row (Y) and span (Width, Height). Each setter goes through
 * Prism's SetProperty, which raises PropertyChanged only when the value differs. UpdatePosition
 * assigns X, Y, Width and Height in that order, so one call can raise up to four notifications.
 * The constructor reuses UpdatePosition.
 */
using Prism.Mvvm;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    public class DealsItemPosition : BindableBase
    {
        private int _x;
        private int _y;
        private int _width;
        private int _height;

        public int X { get => _x; set => SetProperty(ref _x, value); }

        public int Y { get => _y; set => SetProperty(ref _y, value); }

        public int Width { get => _width; set => SetProperty(ref _width, value); }

        public int Height { get => _height; set => SetProperty(ref _height, value); }

        public void UpdatePosition(int x, int y, int w = 1, int h = 1)
        {
            X = x;
            Y = y;
            Width = w;
            Height = h;
        }
        public DealsItemPosition(int x, int y, int w = 1, int h = 1)
        {
            UpdatePosition(x, y, w, h);
        }
    }
}
