/*
 * Bindable placement data for a tip. The booster and launcher tips use the canvas coordinates, and
 * the cleaner tips use the margin and vertical alignment. Prism's SetProperty raises change
 * notification only when the new value differs. Unset values stay at 0, a zero Thickness and
 * VerticalAlignment.Top.
 */
using Prism.Mvvm;
using System.Windows;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.Tutorials
{
    public class PositionData : BindableBase 
    {
        public double CanvasTop
        {
            get => _canvasTop;
            set => SetProperty(ref _canvasTop, value);
        }

        public double CanvasLeft
        {
            get => _canvasLeft;
            set => SetProperty(ref _canvasLeft, value);
        }
        public Thickness TipsPosition
        {
            get => _tipsPosition;
            set => SetProperty(ref _tipsPosition, value);
        }

        public VerticalAlignment TipsVerticalAlignment
        {
            get => _tipsVerticalAlignment;
            set => SetProperty(ref _tipsVerticalAlignment, value);
        }

        private double _canvasTop;
        private double _canvasLeft;
        private VerticalAlignment _tipsVerticalAlignment;
        private Thickness _tipsPosition;
    }
}
