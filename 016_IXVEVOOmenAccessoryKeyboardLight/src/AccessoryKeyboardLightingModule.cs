/*
 * Prism module for the keyboard lighting feature. Prism calls RegisterTypes first, which adds one
 * shared model to the container. OnInitialized then attaches the lighting control and the tutorial
 * control to two named regions and reports the module's load.
 */
using IXVEVO.Omen.AccessoryKeyboardLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule
{
    public class AccessoryKeyboardLightingModule : IModule

    {
        public void OnInitialized(IContainerProvider containerProvider)

        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            IAnalyticsService analytics = containerProvider.Resolve<IAnalyticsService>();

            // Each view appears only where the shell defines a region with exactly this name.
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(Views.AccessoryKeyboardLightingControl));
            regionManager.RegisterViewWithRegion("EntireRegion", typeof(Views.KBTutorialControl));

            analytics.AddToLoadedModules(this.GetType().Name);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + this.GetType().Name);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Because this is a singleton, every resolver of the interface gets the same model
            // instance.
            containerRegistry.RegisterSingleton<IAccessoryKeyboardLightingControlModel, AccessoryKeyboardLightingControlModel>();
        }
    }
}
