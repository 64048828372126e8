/*
 * Winston keyboard variant of the single-color shared control. Its constructor supplies a
 * WinstonLightingControlModel and the region manager that the inherited Initialize later passes to
 * the mode view models. Navigation is logged and then handed to the base class.
 */
namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.ViewModels
{
    using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Models;
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common.Extensions;
    using Prism.Regions;

    /// <summary>
    /// WinstonLightingControlViewModel
    /// </summary>
    public class WinstonLightingControlViewModel : SingleColorSharedControlViewModel
    {
        #region initialize
        public WinstonLightingControlViewModel(IRegionManager regionManager, IAnalyticsService analyticsService) : base(analyticsService)
        {
            _regionManager = regionManager;
            // Must be set before Initialize, which builds every mode view model from this model.
            _model = new WinstonLightingControlModel();
        }
        #endregion
        #region IConfigureRegion override methods
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The log line is written before base navigation handling runs.
            this.LogInfo("[WinstonLighting] OnNavigatedTo: Entering module...");
            base.OnNavigatedTo(navigationContext);
        }
        #endregion
    }
}
