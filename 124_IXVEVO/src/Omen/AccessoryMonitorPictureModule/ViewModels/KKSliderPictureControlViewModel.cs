/*
 * Reuses the Redd picture-control view model unchanged, adding no members.
 */
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class KKSliderPictureControlViewModel : ReddPictureControlViewModel
    {
    }
}
