/*
 * Adapts the shared lighting feature view model for the daisy-chain page. It changes only how the
 * color picker opens: into the daisy-chain picker region, with the module name passed along.
 */
using IXVEVO.Omen.ArticunoLightingModule.ViewModels.Snowball;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using Prism.Regions;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.DaisyChain
{
    public class DaisyChainLightingFeatureControlViewModel : LightingFeatureControlViewModel
    {
        public override bool IsArcane => false;
        public DaisyChainLightingFeatureControlViewModel(IRegionManager regionManager) : base(regionManager) { }
        protected override void NavigateToColorPicker(SnowballLightingData data)
        {
            // Easy mode opens the preset picker and custom mode the custom picker. The
            // null-conditional skips navigation when there is no region manager.
            string pickerName = IsEasyMode ? "SnowballColorPickerControl" : "SnowballCustomColorPicker";
            _regionManager?.RequestNavigate("DaisyChainFeatureColorPickerRegion", pickerName, new NavigationParameters { { "LightingData", data }, { "IsArcane", IsArcane } , { "ModuleName", "DaisyChain" } });
        }
    }
}
