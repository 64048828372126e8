/*
 * Static lighting view for MegaDrive that adds nothing to the shared static lighting base.
 */
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.MegaDrive
{
    public class MegaDriveStaticLightingControlViewModel : StaticLightingControlViewModel
    {
        public MegaDriveStaticLightingControlViewModel(IRegionManager regionManager) : base(regionManager)
        {
        }
    }
}
