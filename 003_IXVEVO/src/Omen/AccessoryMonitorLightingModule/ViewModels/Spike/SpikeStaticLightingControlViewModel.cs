/*
 * Static lighting view for Spike with no behaviour beyond the shared static base.
 */
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Spike
{
    public class SpikeStaticLightingControlViewModel : StaticLightingControlViewModel
    {

        public SpikeStaticLightingControlViewModel(IRegionManager regionManager) : base(regionManager)
        {
        }
    }
}
