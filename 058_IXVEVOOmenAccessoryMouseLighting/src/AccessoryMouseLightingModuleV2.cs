/*
 * Prism module that adds the mouse lighting views to named regions, records itself as loaded for
 * analytics, logs a UI activity event, and registers one shared lighting model. Prism runs
 * RegisterTypes before OnInitialized, so the model is registered before the views are placed.
 */
using IXVEVO.Omen.AccessoryMouseLightingModuleV2.Models;
using IXVEVO.Omen.AccessoryMouseLightingModuleV2.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;


namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2
{
    public class AccessoryMouseLightingModuleV2 : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(AccessoryMouseLightingV2Control));
            regionManager.RegisterViewWithRegion("ColorPickerRegion", typeof(StaticMode));
            // StaticMode and AnimationMode use the same region name, so both are added to that
            // region.
            regionManager.RegisterViewWithRegion("ColorPickerRegion", typeof(AnimationMode));

            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);

            var logger = VSAppCenterLogger.Instance;
            var moduleName = GetType().Name;
            logger.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // As a singleton, every resolve returns the same model instance, so all views that
            // resolve it share its state.
            containerRegistry.RegisterSingleton<IAccessoryMouseLightingControlModelV2, AccessoryMouseLightingControlModelV2>();
        }
    }
}
