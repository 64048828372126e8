/*
 * Animation view for Sly that reuses the Mew defaults for effect speeds.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Mew;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Sly
{
    public class SlyAnimationLightingControlViewModel : MewAnimationLightingControlViewModel
    {

    }
}
