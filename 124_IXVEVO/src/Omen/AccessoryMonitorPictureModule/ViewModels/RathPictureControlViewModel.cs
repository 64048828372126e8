/*
 * Adds only a constructor that hands the analytics service to Cirrus's view model, so Rath's
 * picture behaviour is whatever Cirrus defines.
 */
using IXVEVO.Omen.AccessoryMonitorPictureModule.Properties;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Prism.Commands;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class RathPictureControlViewModel : CirrusPictureControlViewModel
    {
        public RathPictureControlViewModel(IAnalyticsService analyticsService) : base(analyticsService)
        {
        }
    }
}
