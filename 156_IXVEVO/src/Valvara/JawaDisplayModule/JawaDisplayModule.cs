/*
 * Prism module that registers one shared control model and then adds its display control to the
 * feature region, recording the module's load with analytics and telemetry. Prism calls
 * RegisterTypes before OnInitialized.
 */
using Prism.Ioc;
using Prism.Modularity;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.JawaDisplayModule.Models;
using IXVEVO.Omen.JawaDisplayModule.Views;

namespace IXVEVO.Omen.JawaDisplayModule
{
    public class JawaDisplayModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<Prism.Regions.IRegionManager>();
            // The view is registered by type, so Prism resolves it from the container when the
            // region is created.
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(JawaDisplayControl));

            AnalyticsLocator.AnalyticsService.AddToLoadedModules(this.GetType().Name);
            var upstreamSrcFile = this.GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + upstreamSrcFile);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IJawaDisplayControlModel, JawaDisplayControlModel>();
        }
    }
}
