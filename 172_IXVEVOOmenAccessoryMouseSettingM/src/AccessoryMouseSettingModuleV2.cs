using IXVEVO.Omen.AccessoryMouseSettingModuleV2.Models;
using IXVEVO.Omen.AccessoryMouseSettingModuleV2.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV2
{
    /// <summary>
    /// Prism module of McCree's settings page; RegisterTypes runs before OnInitialized, so the model
    /// the page's view model takes is registered before the view is created.
    /// </summary>
    public class AccessoryMouseSettingModuleV2 : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(AccessoryMouseSettingV2Control));

            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
            var moduleName = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // One model for the page, so the settings it read stay while the app runs.
            containerRegistry.RegisterSingleton<IAccessoryMouseSettingModelV2, AccessoryMouseSettingModelV2>();
        }
    }
}
