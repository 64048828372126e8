/*
 * Holds bindable placement values for a tutorial tip: canvas top and left coordinates, a Thickness
 * and a vertical alignment. Each setter uses SetProperty, which raises change notification only
 * when the value differs.
 */
using Prism.Mvvm;
using System.Windows;

namespace IXVEVO.Omen.KeyboardRemapModule.ViewModels.Tutorials
{
    public class PositionData : BindableBase
    {
        private double _canvasTop;
        public double CanvasTop
        {
            get { return _canvasTop; }
            set { SetProperty(ref _canvasTop, value); }
        }

        private double _canvasLeft;
        public double CanvasLeft
        {
            get { return _canvasLeft; }
            set { SetProperty(ref _canvasLeft, value); }
        }

        /// <summary>
        /// Kept as a Thickness, so it carries four separate edge values rather than a single
        /// offset.
        /// </summary>
        private Thickness _tipsPosition;
        public Thickness TipsPosition
        {
            get { return _tipsPosition; }
            set { SetProperty(ref _tipsPosition, value); }
        }

        private VerticalAlignment _tipsVerticalAlignment;
        public VerticalAlignment TipsVerticalAlignment
        {
            get { return _tipsVerticalAlignment; }
            set { SetProperty(ref _tipsVerticalAlignment, value); }
        }
    }
}
