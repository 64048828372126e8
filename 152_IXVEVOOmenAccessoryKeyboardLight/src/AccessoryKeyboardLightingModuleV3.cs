/*
 * Prism module that, when initialized, adds a lighting view to the shared "FeatureRegion" for each
 * supported keyboard accessory the device model reports as attached. It then records the module as
 * loaded with the analytics service and sends an initialization event. RegisterTypes adds nothing
 * to the container, so the views are built directly with new rather than resolved.
 */
using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3
{
    public class AccessoryKeyboardLightingModuleV3 : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            IAnalyticsService analyticsService = containerProvider.Resolve<IAnalyticsService>();

            IRegion featureRegion = regionManager.Regions["FeatureRegion"];
            // The name lookup stops a second copy of a view from being added if one is already
            // there; if both keyboards are attached, both views are added.
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Keyboard_Winston) && featureRegion.GetView("WinstonLightingControl") == null)
            {
                featureRegion.Add(new WinstonLightingControl(), "WinstonLightingControl");
            }

            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Keyboard_Woody2) && featureRegion.GetView("Woody2LightingControl") == null)
            {
                featureRegion.Add(new Woody2LightingControl(), "Woody2LightingControl");
            }
            analyticsService.AddToLoadedModules(this.GetType().Name);
            string moduleName = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
