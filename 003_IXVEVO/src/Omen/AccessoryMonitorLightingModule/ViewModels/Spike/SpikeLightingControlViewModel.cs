/*
 * Lighting control view for Spike, built on the Crash view, that overrides only the lighting type
 * name and the target region.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Crash;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Spike
{
    public class SpikeLightingControlViewModel : CrashLightingControlViewModel
    {
        public override string LightingType => "Spike";

        public SpikeLightingControlViewModel(IRegionManager regionManager) : base(regionManager)
        {
            _lightingRegion = "SpikeLightingRegion";
        }
    }
}
