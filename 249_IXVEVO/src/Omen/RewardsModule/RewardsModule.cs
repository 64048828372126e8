namespace IXVEVO.Omen.RewardsModule;

using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.GamesCommonLib.Api;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.Repository;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

/// <summary>
/// Rewards module that registers the rewards view in the feature region.
/// </summary>
public sealed class RewardsModule : IModule
{
    /// <inheritdoc/>
    public void OnInitialized(IContainerProvider containerProvider)
    {
        // The region manager is resolved here, once the container is complete, rather than
        // injected when the module is constructed.
        IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();

        // The view is created by the region when the feature region first appears, not at this
        // point.
        regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(Views.RewardsV3));

        AnalyticsLocator.AnalyticsService.AddToLoadedModules("Rewards");

        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: RewardsModule");
    }

    /// <summary>
    /// Registers the views the module navigates to (feature region and "RewardsRegion") and the
    /// two dialogs it opens, each under its class name, which is the name the callers use.
    /// </summary>
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // The games list the dashboard reads its games from (RewardsDashboardControlV3ViewModel).
        containerRegistry.RegisterInstance<IGameListService>(new GameListService(new GamesLiteRepository(), new GamesApi()));
        containerRegistry.RegisterForNavigation<Views.RewardsV3, ViewModels.RewardsV3ViewModel>();
        containerRegistry.RegisterForNavigation<Views.RewardsDashboardControlV3, ViewModels.RewardsDashboardControlV3ViewModel>();
        containerRegistry.RegisterForNavigation<Views.RewardDetailControl, ViewModels.RewardDetailControlViewModel>();
        containerRegistry.RegisterForNavigation<Views.RedemptionControl, ViewModels.RedemptionControlViewModel>();
        containerRegistry.RegisterForNavigation<Views.RewardsLocationControl, ViewModels.RewardsLocationControlViewModel>();
        containerRegistry.RegisterForNavigation<Views.RewardsTooYoungControl, ViewModels.RewardsTooYoungControlViewModel>();
        containerRegistry.RegisterForNavigation<Views.RewardsNotThisLocationControl, ViewModels.RewardsNotThisLocationControlViewModel>();
        containerRegistry.RegisterForNavigation<Views.RewardsDateOfBirthControl, ViewModels.RewardsDateOfBirthControlViewModel>();
        containerRegistry.RegisterForNavigation<Views.VersusAuthControl, ViewModels.VersusAuthControlViewModel>();
        containerRegistry.RegisterForNavigation<Views.PhoneAuth, ViewModels.PhoneAuthViewModel>();
        containerRegistry.RegisterForNavigation<Views.LocationNeeded, ViewModels.LocationNeededViewModel>();
        containerRegistry.RegisterDialog<Views.LearnMoreDialog, ViewModels.LearnMoreDialogViewModel>();
        containerRegistry.RegisterDialog<Views.RewardsErrorControl, ViewModels.RewardsErrorControlViewModel>();
    }
}
