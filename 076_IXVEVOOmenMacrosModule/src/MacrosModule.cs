using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.MacrosModule.Models;
using IXVEVO.Omen.MacrosModule.Properties;
using IXVEVO.Omen.MacrosModule.ViewModels;
using IXVEVO.Omen.MacrosModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.MacrosModule
{
    /// <summary>
    /// A Prism module to encapsulate the content in MacrosControl and register it with a prism region.
    /// </summary>
    public class MacrosModule : IModule
    {
        /// <summary>
        /// Called when the Shell has initialized.
        /// </summary>
        /// <param name="containerProvider"></param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Both services are resolved from the container here; the views are registered by
            // type, so the region creates them when it is first shown.
            var regionManager = containerProvider.Resolve<IRegionManager>();
            var analyticsService = containerProvider.Resolve<IAnalyticsService>();
            //a region is a space that registers the views(User Control) and activates them. 
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(MacrosControl));
            // The key editor goes into the separate "EntireRegion" rather than the feature region,
            // so it can occupy the whole shell area.
            regionManager.RegisterViewWithRegion("EntireRegion", typeof(MacroKeyEditor));
            // The module reports itself by its own type name, so renaming the class changes the
            // name seen in analytics and in the logged event.
            analyticsService.AddToLoadedModules(GetType().Name);
            string strDescription = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", @$"Module initialized: { strDescription}");
        }

        /// <summary>
        /// Registered as a singleton so every view model resolving IMacroModel shares one instance,
        /// and the editor and list views see the same editing state.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IMacroModel, MacroModel>();                      
        }
    }
}
