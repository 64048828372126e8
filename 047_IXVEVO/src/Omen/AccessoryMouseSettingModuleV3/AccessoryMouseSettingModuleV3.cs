/*
 * Fills the shell's "FeatureRegion" with settings views for the mice that are attached, when the
 * module is initialized. For each of three mouse accessory types that DeviceModel reports
 * attached, it creates the matching view and adds it under a fixed name. A type is skipped if a
 * view with that name is already in the region. Afterwards it reports the module as loaded to
 * analytics and logs an activity event.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryType = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV3
{
    public class AccessoryMouseSettingModuleV3 : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            // The region is looked up by name, so it must already be registered with the region
            // manager before this module initializes.
            var region = regionManager.Regions["FeatureRegion"];

            //For Daffy2
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Mouse_Daffy2))
            {
                var daffy2View = region.GetView("Daffy2SettingControl");
                // Null means no view is under this name yet, so the check keeps a repeated
                // initialization from adding a second copy.
                if (daffy2View == null)
                {
                    var daffy2SettingControl = new Daffy2SettingControl();
                    // The name given here must match the GetView lookup above, or the duplicate
                    // check never finds this view.
                    region.Add(daffy2SettingControl, "Daffy2SettingControl");
                }
            }

            //For Drake2
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Mouse_Drake2))
            {
                var drake2View = region.GetView("Drake2SettingControl");
                if (drake2View == null)
                {
                    var drake2SettingControl = new Drake2SettingControl();
                    region.Add(drake2SettingControl, "Drake2SettingControl");
                }
            }

            //For Jolteon
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Mouse_Jolteon))
            {
                var jolteonView = region.GetView("JolteonSettingControl");
                if (jolteonView == null)
                {
                    var jolteonSettingControl = new JolteonSettingControl();
                    region.Add(jolteonSettingControl, "JolteonSettingControl");
                }
            }

            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
            var moduleName = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
