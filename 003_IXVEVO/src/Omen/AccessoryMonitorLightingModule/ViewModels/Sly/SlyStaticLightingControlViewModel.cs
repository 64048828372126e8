/*
 * Static lighting view for Sly with no behaviour beyond the shared static base.
 */
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Sly
{
    public class SlyStaticLightingControlViewModel : StaticLightingControlViewModel
    {

        public SlyStaticLightingControlViewModel(IRegionManager regionManager) : base(regionManager)
        {
        }
    }
}
