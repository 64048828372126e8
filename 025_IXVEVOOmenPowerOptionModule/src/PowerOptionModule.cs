/*
 * Prism module for the power option page. It registers the model as a container singleton. On
 * initialization it attaches the PowerOptionControl view to the "FeatureRegion" region and reports
 * the module as loaded to analytics and to the app logger.
 */
using IXVEVO.Omen.PowerOptionModule.Models;
using IXVEVO.Omen.PowerOptionModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.PowerOptionModule
{
    public class PowerOptionModule : IModule
    {
        private readonly IRegionManager _regionManager;

        public PowerOptionModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(PowerOptionControl));

            Core.Analytics.AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
            Core.Common.VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", string.Format("Module initialized: {0}", "PowerOptionModule"));
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // As a singleton, every resolution of IPowerOptionControlModel returns the same
            // instance.
            containerRegistry.RegisterSingleton<IPowerOptionControlModel, PowerOptionControlModel>();
        }
    }
}
