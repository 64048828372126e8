/*
 * Lighting control view for Mew that only names its lighting type and the region it shows content
 * in.
 */
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Mew
{
    public class MewLightingControlViewModel : AccessoryMonitorLightingControlBaseViewModelV2
    {
        public override string LightingType => "Mew";

        public MewLightingControlViewModel(IRegionManager regionManager) : base(regionManager)
        {
            _lightingRegion = "MewLightingRegion";
        }
    }
}
