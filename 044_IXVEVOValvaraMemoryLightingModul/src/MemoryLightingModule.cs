/*
 * Registers the memory lighting model as a single shared container instance, then, when the module
 * is initialized, places the main memory lighting view in the feature region and three mode views
 * in one shared region. It finishes by logging an activity event with the module's type name.
 * Prism calls RegisterTypes before OnInitialized.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.MemoryLightingModule.Models;
using IXVEVO.Omen.MemoryLightingModule.Views;
using Prism.Regions;
using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.MemoryLightingModule;

public class MemoryLightingModule : IModule
{
    public void OnInitialized(IContainerProvider containerProvider)
    {
        IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
        regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(MemoryLightingControl));
        // All three mode views are registered under the same region name, so that one region
        // receives all three.
        regionManager.RegisterViewWithRegion("FuryMemoryLightingRegion", typeof(StaticModeControl));
        regionManager.RegisterViewWithRegion("FuryMemoryLightingRegion", typeof(AnimationModeControl));
        regionManager.RegisterViewWithRegion("FuryMemoryLightingRegion", typeof(OffModeControl));

        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + GetType().Name);
    }

    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterSingleton<IMemoryLightingModel, MemoryLightingModel>();
    }
}
