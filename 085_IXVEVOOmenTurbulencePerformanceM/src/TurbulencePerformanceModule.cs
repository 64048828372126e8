/*
 * Prism module that makes one shared turbulence performance model available and shows the
 * turbulence performance control. Prism calls RegisterTypes before OnInitialized, which places the
 * control in the "FeatureRegion" region, records the module's class name as loaded and sends a UI
 * activity event.
 */
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.TurbulencePerformanceModule.Models;
using IXVEVO.Omen.TurbulencePerformanceModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.TurbulencePerformanceModule
{
    public class TurbulencePerformanceModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            containerProvider.Resolve<IRegionManager>().RegisterViewWithRegion("FeatureRegion", typeof(TurbulencePerformanceControl));
            string moduleName = GetType().Name;
            ModuleAnalyticsBase.AddToLoadedModules(moduleName);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // A singleton means every component resolving this interface gets the same model
            // instance.
            containerRegistry.RegisterSingleton<ITurbulencePerformanceControlModel, TurbulencePerformanceControlModel>();
        }
    }
}
