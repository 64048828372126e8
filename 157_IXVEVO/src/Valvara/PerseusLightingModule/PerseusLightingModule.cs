/*
 * Prism module that registers the lighting model in the container and, when initialized, attaches
 * PerseusLightingControl to "FeatureRegion" and reports itself to analytics and the event logger.
 * Prism calls RegisterTypes before OnInitialized, so the model is registered before any view can
 * resolve it.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.PerseusLightingModule.Models;
using IXVEVO.Omen.PerseusLightingModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.PerseusLightingModule
{
    public class PerseusLightingModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            // Registers by type, so the region creates the view when it is shown.
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(PerseusLightingControl));

            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
            string module = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {module}");
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // A singleton, so every resolve of IPerseusLightingModel gets one shared instance.
            containerRegistry.RegisterSingleton<IPerseusLightingModel, PerseusLightingModel>();
        }
    }
}
