/*
 * Jolteon macro screen view model. It installs a JolteonMacroControlModel into the shared base
 * view model and logs on navigation before the base handles it.
 */
using IXVEVO.Omen.AccessoryMouseMacroModuleV3.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3.ViewModels;

public class JolteonMacroControlViewModel : BaseViewModel
{
    public JolteonMacroControlViewModel(IRegionManager regionManager, IAnalyticsService analyticsService) :
        base(regionManager, analyticsService)
    {
        _nativeModel = new JolteonMacroControlModel();
    }

    #region Override Methods

    public override void OnNavigatedTo(NavigationContext navigationContext)
    {
        // The log line comes first, so it is written before base navigation logic runs.
        this.LogInfo("[JolteonMacro] OnNavigatedTo: Entering module...");
        base.OnNavigatedTo(navigationContext);
    }

    #endregion
}
