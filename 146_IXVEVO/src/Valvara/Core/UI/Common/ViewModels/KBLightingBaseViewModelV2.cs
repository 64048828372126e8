/*
 * Extends the keyboard lighting base view model with a bindable BasicBorderHeight starting at 13,
 * and gives the base the analytics service with its default vertical orientation.
 */
using Prism.Mvvm;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class KBLightingBaseViewModelV2 : KBLightingBaseViewModel, IKBBasicAdvColorPickerControlViewModelV2
    {
        private double _basicBorderHeight = 13;
        public KBLightingBaseViewModelV2(IAnalyticsService analyticsService):base(analyticsService)
        {
        }
        public double BasicBorderHeight { get { return _basicBorderHeight; } set { SetProperty(ref _basicBorderHeight, value); } }
    }
}
