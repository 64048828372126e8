/*
 * Prism module that adds headset cooling views to "FeatureRegion" based on which headset
 * accessories DeviceModel reports as attached, then records itself as loaded and logs an analytics
 * event. Prism calls RegisterTypes before OnInitialized, so the model mapping is in place first.
 */
using System.Linq;
using IXVEVO.Omen.AccessoryHeadsetCoolingModule.Models;
using IXVEVO.Omen.AccessoryHeadsetCoolingModule.Views;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using Prism.Ioc;
using Prism.Modularity;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.AccessoryHeadsetCoolingModule
{
    public class AccessoryHeadsetCoolingModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<Prism.Regions.IRegionManager>();
            // The two accessory checks are independent, so with both headsets attached both views
            // end up in the region.
            if(DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Headset))
            {
                // Skips registration when a view of this exact type is already in the region, so
                // no duplicate panel is added.
                if (!regionManager.Regions["FeatureRegion"].Views.Any(v => v.GetType() == typeof(AccessoryHeadsetCoolingControl)))
                {
                    regionManager.RegisterViewWithRegion("FeatureRegion", typeof(AccessoryHeadsetCoolingControl));
                }
            }
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Headset_Zazu))
            {
                if (!regionManager.Regions["FeatureRegion"].Views.Any(v => v.GetType() == typeof(AccessoryHeadsetZazuCoolingControl)))
                {
                    regionManager.RegisterViewWithRegion("FeatureRegion", typeof(AccessoryHeadsetZazuCoolingControl));
                }
            }

            // The runtime type name is the key recorded for analytics.
            string moduleName = GetType().Name;
            ModuleAnalyticsBase.AddToLoadedModules(moduleName);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
        }
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Transient registration, so each resolve creates a new model instance.
            containerRegistry.Register<IAccessoryHeadsetCoolingControlModel, AccessoryHeadsetCoolingControlModel>();
        }
    }
}
