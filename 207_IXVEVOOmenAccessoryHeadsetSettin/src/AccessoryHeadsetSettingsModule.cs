/*
 * Adds a settings view for each supported headset that is attached to the shell's "FeatureRegion"
 * region when the module initializes, then records the load for analytics. The Zazu and Pharah
 * checks are independent, so with both headsets attached both views are added, Zazu first.
 * RegisterTypes maps the settings model interface to its concrete class, which lets the view
 * models receive the model through constructor injection.
 */
using IXVEVO.Omen.AccessoryHeadsetSettingsModule.Models;
using IXVEVO.Omen.AccessoryHeadsetSettingsModule.Views;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.AccessoryHeadsetSettingsModule
{
    public class AccessoryHeadsetSettingsModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            IRegion region = regionManager?.Regions["FeatureRegion"];

            // The GetView lookup uses the same name passed to Add, so running initialization again
            // does not add a second copy of a view that is already in the region.
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Headset_Zazu)
                && region.GetView("AccessoryHeadsetZazuSettingsControl") == null)
            {
                region.Add(new AccessoryHeadsetZazuSettingsControl(), "AccessoryHeadsetZazuSettingsControl");
            }

            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Headset_Pharah)
                && region.GetView("AccessoryHeadsetPharahSettingsControl") == null)
            {
                region.Add(new AccessoryHeadsetPharahSettingsControl(), "AccessoryHeadsetPharahSettingsControl");
            }

            // GetType() yields the runtime class name, so a subclass would report its own name in
            // both the loaded-module list and the logged event.
            ModuleAnalyticsBase.AddToLoadedModules(this.GetType().Name);
            var moduleName = this.GetType().Name;
            VSAppCenterLogger.Instance.SendEvent($"UIActivityEvent", $"Module initialized: {moduleName}");
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Prism's Register is a transient mapping, so each resolve creates a new model
            // instance rather than sharing one.
            containerRegistry.Register<IAccessoryHeadsetSettingsControlModel, AccessoryHeadsetSettingsControlModel>();
        }
    }
}
