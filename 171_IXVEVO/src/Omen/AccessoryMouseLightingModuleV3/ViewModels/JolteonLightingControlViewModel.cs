/*
 * View model for one mouse's lighting page: the constructor assigns a new
 * JolteonLightingControlModel to the inherited _model, and OnNavigatedTo logs entry before passing
 * navigation to the base class.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.ViewModels
{
    public class JolteonLightingControlViewModel : BaseViewModel
    {
        public JolteonLightingControlViewModel(IAnalyticsService analyticsService) : base(analyticsService)
        {
            _model = new Models.JolteonLightingControlModel();
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.LogInfo("[JolteonLighting] OnNavigatedTo: Entering module...");
            base.OnNavigatedTo(navigationContext);
        } 
    }
}
