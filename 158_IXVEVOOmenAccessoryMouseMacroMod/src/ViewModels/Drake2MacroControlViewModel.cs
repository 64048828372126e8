/*
 * Drake2 macro screen view model. It supplies a Drake2 control model to the shared base view model
 * and logs before delegating navigation to the base.
 */
using IXVEVO.Omen.AccessoryMouseMacroModuleV3.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3.ViewModels;

public class Drake2MacroControlViewModel : BaseViewModel
{
    public Drake2MacroControlViewModel(IRegionManager regionManager, IAnalyticsService analyticsService) :
        base(regionManager, analyticsService)
    {
        // Assigned after the base constructor has run. The base constructor therefore cannot rely
        // on this model already being set.
        _nativeModel = new Drake2MacroControlModel();
    }

    #region Override Methods

    public override void OnNavigatedTo(NavigationContext navigationContext)
    {
        this.LogInfo("[Drake2Macro] OnNavigatedTo: Entering module...");
        base.OnNavigatedTo(navigationContext);
    }

    #endregion
}
