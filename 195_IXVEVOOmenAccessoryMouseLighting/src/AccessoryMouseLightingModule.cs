/*
 * Plugs the mouse lighting feature into a Prism application. RegisterTypes puts one shared
 * lighting model into the container. OnInitialized, which Prism calls after it, attaches the
 * lighting view to the feature region and reports the module as loaded to analytics and telemetry.
 */
using System.Reflection;
using IXVEVO.Omen.AccessoryMouseLightingModule.Models;
using IXVEVO.Omen.AccessoryMouseLightingModule.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMouseLightingModule
{
    public class AccessoryMouseLightingModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Links the view type to the region named FeatureRegion, so the region manager can
            // create and show it there.
            containerProvider.Resolve<IRegionManager>()
                .RegisterViewWithRegion("FeatureRegion", typeof(AccessoryMouseLightingControl));

            // The declaring type of this method is this class, so the name is its class name; ?.
            // guards a null DeclaringType.
            var moduleName = MethodBase.GetCurrentMethod().DeclaringType?.Name;
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(moduleName);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Singleton: every resolve of the interface returns the same model instance.
            containerRegistry.RegisterSingleton<IAccessoryMouseLightingControlModel, AccessoryMouseLightingControlModel>();
        }
    }
}
