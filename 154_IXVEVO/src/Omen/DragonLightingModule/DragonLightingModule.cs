using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.DragonLightingModule.Models;
using IXVEVO.Omen.DragonLightingModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.DragonLightingModule
{
    public class DragonLightingModule : IModule
    {
        /// <summary>
        /// initialized region etc
        /// </summary>
        /// <param name="containerProvider"></param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            // The keyboard model is the dictionary of the key styles it looks up in the application
            // resources, so the shared instance is merged there.
            System.Windows.Application.Current.Resources.MergedDictionaries.Add((System.Windows.ResourceDictionary)containerProvider.Resolve<IKBLightingModel>());
            // Prism builds this view when a region named "FeatureRegion" appears, so the name must
            // match the region name the host window uses.
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(DragonLightingControl));
            // The module is recorded as loaded under its class name, the same name the activity
            // event below reports.
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
            var tid = GetType().Name;
            Core.Common.VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + tid);
        }

        /// <summary>
        /// registery models
        /// </summary>
        /// <param name="containerRegistry"></param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Registered as singletons, so every view and view model that resolves these
            // interfaces shares one instance and its lighting state.
            containerRegistry.RegisterSingleton<IDragonLightingModel, DragonLightingModel>();
            containerRegistry.RegisterSingleton<IChassisLightingModel, ChassisLightingModel>();
            containerRegistry.RegisterSingleton<IKBLightingModel, KBLightingModel>();
        }
    }
}
