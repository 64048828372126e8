/*
 * Registers the Winston keyboard settings view with the "FeatureRegion" region when that keyboard
 * accessory is attached, then records that the module loaded. No types are registered with the
 * container.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.AccessoryKeyboardSettingModule.Views;

namespace IXVEVO.Omen.AccessoryKeyboardSettingModule
{
    public class AccessoryKeyboardSettingModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            var region = regionManager.Regions["FeatureRegion"];
            if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Keyboard_Winston))
            {
                // Adding the view under a fixed name only when no view with that name exists keeps
                // repeated initialization from putting a second copy of the control into the
                // region.
                if (region.GetView("WinstonSettingControl") is null)
                    region.Add(new WinstonSettingControl(), "WinstonSettingControl");
            }
            // The module's runtime type name is used both for the loaded-modules record and for
            // the App Center event text.
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(this.GetType().Name);
            string moduleName = this.GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
        }
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
