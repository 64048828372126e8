/*
 * Prism module that registers one shared fan control model and, once initialized, places the
 * FanControl view in the common feature region and records its type name with analytics as loaded.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.FanControlModule.Models;
using IXVEVO.Omen.FanControlModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.FanControlModule
{
    public class FanControlModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(FanControl));
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Singleton, so every resolve of IFanControlModel returns the same model.
            containerRegistry.RegisterSingleton<IFanControlModel, FanControlModel>();
        }
    }
}
