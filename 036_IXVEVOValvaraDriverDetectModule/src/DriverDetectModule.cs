/*
 * Plugs the driver detection view into the host as a Prism module: Prism calls RegisterTypes first
 * to register the model, then OnInitialized places the view in the feature region and reports the
 * module as loaded to analytics and telemetry.
 */
using IXVEVO.Omen.DriverDetectModule.Models;
using IXVEVO.Omen.DriverDetectModule.Views;
using Prism.Ioc;
using Prism.Regions;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.DriverDetectModule
{
    public class DriverDetectModule : Prism.Modularity.IModule
    {
        public void OnInitialized(Prism.Ioc.IContainerProvider containerProvider)
        {
        IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
        IAnalyticsService analyticsService = containerProvider.Resolve<IAnalyticsService>();

        regionManager.RegisterViewWithRegion("FeatureRegion", typeof(DriverDetectControl));
            analyticsService.AddToLoadedModules(this.GetType().Name);

            string logContent = this.GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {logContent}");
        }

        public void RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry)
        {
            // Registered as a singleton, so every resolve from the container returns the same
            // model instance.
            containerRegistry.RegisterSingleton<IDriverDetectControlModel, DriverDetectControlModel>();
        }
    }
}
