/*
 * Prism module that, once initialized, puts a MegaDriveGearSwitchControl into the region named
 * FeatureRegion, but only while that display accessory is attached. It then reports the module as
 * loaded to the analytics service and the App Center logger. RegisterTypes adds nothing to the
 * container.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule
{
    public class AccessoryMonitorGearSwitchModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();

            IAnalyticsService _analyticsService = containerProvider.Resolve<IAnalyticsService>();

            IRegion featureRegion = regionManager.Regions["FeatureRegion"];

            // The GetView check skips adding a view when one named MegaDriveGearSwitchControl is
            // already in the region, so the region keeps at most one.
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Display_MegaDrive) &&
                featureRegion.GetView("MegaDriveGearSwitchControl") == null)
            {
                featureRegion.Add(new Views.MegaDriveGearSwitchControl(), "MegaDriveGearSwitchControl");
            }
            // Analytics and logging run whether or not the view was added.
            _analyticsService.AddToLoadedModules(GetType().Name);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + GetType().Name);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
