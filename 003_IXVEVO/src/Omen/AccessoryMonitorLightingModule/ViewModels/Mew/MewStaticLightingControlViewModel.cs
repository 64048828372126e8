/*
 * Static lighting view for Mew with no behaviour beyond the shared static base.
 */
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Mew
{
    public class MewStaticLightingControlViewModel : StaticLightingControlViewModel
    {
        public MewStaticLightingControlViewModel(IRegionManager regionManager) : base(regionManager)
        {
        }
    }
}
