/*
 * Animation view for Spike that reuses the Mew defaults for effect speeds.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Mew;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Spike
{
    public class SpikeAnimationLightingControlViewModel : MewAnimationLightingControlViewModel
    {

    }
}
