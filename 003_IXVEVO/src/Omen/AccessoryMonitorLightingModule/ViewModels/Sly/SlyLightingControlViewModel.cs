/*
 * Lighting control view for Sly, built on the Crash view, that overrides only the lighting type
 * name and the target region.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Crash;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Sly
{
    public class SlyLightingControlViewModel : CrashLightingControlViewModel
    {
        public override string LightingType => "Sly";

        public SlyLightingControlViewModel(IRegionManager regionManager) : base(regionManager)
        {
            _lightingRegion = "SlyLightingRegion";
        }
    }
}
