/*
 * Plugs the accessory display performance feature into a Prism host: it binds the model at
 * registration, then on initialization places the view in the feature region and reports the load
 * to analytics and logging.
 */
using IXVEVO.Omen.AccessoryDisplayPerformanceModule.Models;
using IXVEVO.Omen.AccessoryDisplayPerformanceModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using IXVEVO.Omen.Core.Analytics;
using System;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule
{
    public class AccessoryDisplayPerformanceModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            containerProvider.Resolve<IRegionManager>().RegisterViewWithRegion("FeatureRegion", typeof(AccessoryDisplayPerformanceControl));
            containerProvider.Resolve<IAnalyticsService>().AddToLoadedModules("AccessoryDisplayPerformanceModule");
            String name = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + name);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Prism calls this before OnInitialized, and a singleton registration means every
            // request for the model interface returns the same instance.
            containerRegistry.RegisterSingleton<IAccessoryDisplayControlModel, AccessoryDisplayControlModel>();
        }
    }
}
