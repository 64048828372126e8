/*
 * Adds the mouse pad lighting feature to a Prism application. Prism calls RegisterTypes first and
 * OnInitialized afterwards. OnInitialized places the main lighting view in "FeatureRegion" and
 * reports that the module has loaded.
 */
using IXVEVO.Omen.AccessoryMousePadLightingModule.Models;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule
{
    public class AccessoryMousePadLightingModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Register view with region
            containerProvider.Resolve<IRegionManager>().RegisterViewWithRegion("FeatureRegion",
                typeof(AccessoryMousePadLightingControl));
            // The runtime type name is recorded, so a derived module would be reported under its
            // own name.
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {GetType().Name}");
        }
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // A singleton registration means every view that resolves the model shares one
            // instance and its state.
            containerRegistry.RegisterSingleton<IAccessoryMousePadLightingControlModel,
                AccessoryMousePadLightingControlModel>();
        }
    }
}
