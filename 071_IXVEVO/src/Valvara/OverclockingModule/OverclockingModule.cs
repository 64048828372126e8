/*
 * Plugs the overclocking feature into a Prism host. Prism calls RegisterTypes first, which
 * registers the model. OnInitialized then places the OverclockingControl view into the
 * "FeatureRegion" region and records this module's class name as loaded, both with the analytics
 * service and as an App Center UI activity event.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.OverclockingModule.Models;
using IXVEVO.Omen.OverclockingModule.ViewModels;
using IXVEVO.Omen.OverclockingModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.OverclockingModule
{
    public class OverclockingModule : IModule
    {
        #region 方法
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            IAnalyticsService analyticsService = containerProvider.Resolve<IAnalyticsService>();
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(IXVEVO.Omen.OverclockingModule.Views.OverclockingControl));

            analyticsService.AddToLoadedModules(this.GetType().Name);
            string moduleName = this.GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
        }

         
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // As a singleton, every resolve of IOverclockingModel returns the same
            // OverclockingModel instance, so all views share one model.
            containerRegistry.RegisterSingleton<IOverclockingModel, OverclockingModel>();
        }
        #endregion
    }
}
