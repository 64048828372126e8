namespace IXVEVO.Omen.RewardsModule;

using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common;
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

        Analytics.AddToLoadedModules("Rewards");

        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: RewardsModule");
    }
}
