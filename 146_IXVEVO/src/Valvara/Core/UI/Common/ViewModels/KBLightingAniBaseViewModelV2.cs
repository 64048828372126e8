/*
 * Adds bindable layout values to the lighting animation base view model for a view that uses the
 * basic/advanced color picker interfaces. These values are border height, widths, canvas offsets,
 * separator margins, a margin and an orientation. Each starts from a field default and changes
 * only through its setter, which raises change notification. SpeedMenuWidthOneThird is the one
 * value derived from another.
 */
using IXVEVO.Omen.Core.Analytics;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class KBLightingAniBaseViewModelV2 : KBLightingAniBaseViewModel, IKBBasicAdvColorPickerControlViewModelV2, IKBBasicAdvColorPickerControlViewModel
    {
        public double BasicBorderHeight
        {
            get { return _basicBorderHeight; }
            set { SetProperty<double>(ref _basicBorderHeight, value, "BasicBorderHeight"); }
        }

        public double BasicAdvancedWidth
        {
            get { return _basicAdvancedWidth; }
            set { SetProperty<double>(ref _basicAdvancedWidth, value, "BasicAdvancedWidth"); }
        }

        public double BasicAdvancedTop
        {
            get { return _basicAdvancedTop; }
            set { SetProperty<double>(ref _basicAdvancedTop, value, "BasicAdvancedTop"); }
        }

        public double OtherCanvasLeft
        {
            get { return _otherCanvasLeft; }
            set { SetProperty(ref _otherCanvasLeft, value, "OtherCanvasLeft"); }
        }

        public double OtherCanvasTop
        {
            get { return _otherCanvasTop; }
            set { SetProperty(ref _otherCanvasTop, value, "OtherCanvasTop"); }
        }

        public double SeparatorTopMargin
        {
            get { return _separatorTopMargin; }
            set { SetProperty(ref _separatorTopMargin, value, "SeparatorTopMargin"); }
        }
        
        public double SeparatorHeight
        {
            get { return _separatorHeight; }
            set { SetProperty(ref _separatorHeight, value, "SeparatorHeight"); }
        }

        public double SeparatorRightMargin
        {
            get { return _separatorRightMargin; }
            set { SetProperty(ref _separatorRightMargin, value, "SeparatorRightMargin"); }
        }

        /// <summary>
        /// Starts vertical and is separate from the orientation the base constructor passes on.
        /// </summary>
        public Orientation OtherOrientation 
        {
            get { return _otherOrientation; }
            set { SetProperty(ref _otherOrientation, value, "OtherOrientation"); }
        }

        public double OtherRightMargin
        {
            get { return _otherRightMargin; }
            set { SetProperty(ref _otherRightMargin, value, "OtherRightMargin"); }
        }

        public double SpeedMenuWidth
        {
            get { return _speedMenuWidth; }
            set { SetProperty(ref _speedMenuWidth, value, "SpeedMenuWidth"); }
        }

        /// <summary>
        /// Shares its field with SpeedMenuWidth: reading divides by 3 and writing stores the value
        /// times 3. For example, the default 255 reads as 85, and setting 40 stores 120. Each
        /// setter notifies only its own property name, so a change made through one is not
        /// announced for the other.
        /// </summary>
        public double SpeedMenuWidthOneThird
        {
            get { return _speedMenuWidth / 3.0; }
            set { SetProperty(ref _speedMenuWidth, value * 3.0, "SpeedMenuWidthOneThird"); }
        }

        /// <summary>
        /// These defaults hold until a setter replaces them. _otherCanvasTop and _otherRightMargin
        /// start at 0.
        /// </summary>
        private double _basicBorderHeight = 13.0;

        private double _basicAdvancedWidth = 657.0;

        private double _basicAdvancedTop = 6.0;

        private double _otherCanvasLeft = 748.0;

        private double _otherCanvasTop;

        private double _separatorTopMargin = 22.0;

        private double _separatorHeight = 174.0;

        private double _separatorRightMargin = 32.0;

        private Orientation _otherOrientation = Orientation.Vertical;

        private double _otherRightMargin;

        private double _speedMenuWidth = 255.0;

        /// <summary>
        /// Only forwards the analytics service, and the base then passes a vertical orientation on.
        /// </summary>
        public KBLightingAniBaseViewModelV2(IAnalyticsService analyticsService) : base(analyticsService) { }
    }
}
