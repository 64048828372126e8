/*
 * View model for one mouse's lighting page: its constructor assigns a new
 * Daffy2LightingControlModel to the inherited _model, and OnNavigatedTo logs entry to the module
 * before handing the navigation context on to the base class.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using Prism.Events;
using Prism.Regions;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.ViewModels
{
    public class Daffy2LightingControlViewModel : BaseViewModel
    {
        public Daffy2LightingControlViewModel(IAnalyticsService analyticsService) : base(analyticsService)
        {
            _model = new Models.Daffy2LightingControlModel();
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.LogInfo("[Daffy2Lighting] OnNavigatedTo: Entering module...");
            base.OnNavigatedTo(navigationContext);
        } 
    }
}
