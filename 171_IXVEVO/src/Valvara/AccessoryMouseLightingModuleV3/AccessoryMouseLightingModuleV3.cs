/*
 * Prism module that adds a lighting view to the FeatureRegion region for each supported mouse
 * accessory the device model reports as attached, then records itself as loaded for analytics and
 * sends a UI activity event. Each view is added only when no view of that name is already in the
 * region, so a repeated initialization adds no duplicates. Views are built directly, not resolved
 * from the container, so RegisterTypes has nothing to register.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3
{
    public class AccessoryMouseLightingModuleV3 : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The region is looked up by name, so the shell must have defined FeatureRegion before
            // this module initializes.
            IRegion region = ((IRegionManager)containerProvider.Resolve(typeof(IRegionManager))).Regions["FeatureRegion"];
            // The three checks are independent, so with two accessories attached both of their
            // views are added, in this order.
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Daffy2) && region.GetView("Daffy2LightingControl") == null)
            {
                region.Add(new Views.Daffy2LightingControl(), "Daffy2LightingControl");
            }

            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Drake2) && region.GetView("Drake2LightingControl") == null)
            {
                region.Add(new Views.Drake2LightingControl(), "Drake2LightingControl");
            }

            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Jolteon) && region.GetView("JolteonLightingControl") == null)
            {
                region.Add(new Views.JolteonLightingControl(), "JolteonLightingControl");
            }

            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
            // The name comes from the runtime type, so a subclass would report its own name.
            string text = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + text, "C:\\agent\\_work\\1\\s\\win-app-valvara\\AccessoryMouseLightingModuleV3\\AccessoryMouseLightingModuleV3.cs", "OnInitialized");
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
