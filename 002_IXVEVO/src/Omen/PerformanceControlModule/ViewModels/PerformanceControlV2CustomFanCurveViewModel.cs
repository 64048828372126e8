/*
 * Defines a fan-curve view model with no behaviour of its own; it passes the fan-control model to
 * PerformanceControlV2ViewModel and inherits everything else.
 */
#region

using IXVEVO.Omen.PerformanceControlModule.Models;

#endregion

namespace IXVEVO.Omen.PerformanceControlModule.ViewModels
{
    public class PerformanceControlV2CustomFanCurveViewModel : PerformanceControlV2ViewModel
    {
        public PerformanceControlV2CustomFanCurveViewModel(IFanControlModel fanControlModel) : base(fanControlModel)
        {
            
        }
    }
}
