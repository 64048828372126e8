/*
 * View model for one mouse's lighting page: the constructor assigns a new
 * Drake2LightingControlModel to the inherited _model, and OnNavigatedTo logs entry before passing
 * navigation to the base class.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.ViewModels
{
    public class Drake2LightingControlViewModel : BaseViewModel
    {
        public Drake2LightingControlViewModel(IAnalyticsService analyticsService) : base(analyticsService)
        {
            _model = new Models.Drake2LightingControlModel();
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.LogInfo("[Drake2Lighting] OnNavigatedTo: Entering module...");
            base.OnNavigatedTo(navigationContext);
        } 
    }
}
