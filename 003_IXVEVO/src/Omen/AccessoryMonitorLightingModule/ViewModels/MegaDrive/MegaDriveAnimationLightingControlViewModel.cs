/*
 * Animation view for MegaDrive, taking every behaviour unchanged from the Mew animation view.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Mew;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.MegaDrive
{
    public class MegaDriveAnimationLightingControlViewModel : MewAnimationLightingControlViewModel
    {

    }
}
