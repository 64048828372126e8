/*
 * Registers lighting views for attached audio accessories when the module loads. OnInitialized
 * resolves the region manager and analytics service from the container. It then checks four
 * accessory types in turn. For each one DeviceModel reports as attached, it adds the matching view
 * to "FeatureRegion", unless a view of that exact type is already there. Several views can be
 * added in one pass when several accessories are attached. Finally the module records its class
 * name as loaded and sends an initialization event.
 */
using System.Linq;

using IXVEVO.Omen.AccessoryHeadsetLightingModule.Models;
using IXVEVO.Omen.AccessoryHeadsetLightingModule.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;

using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule
{
    /// <summary>
    /// Prism calls RegisterTypes before OnInitialized; this module registers nothing in
    /// RegisterTypes and does all its work in OnInitialized.
    /// </summary>
    public class AccessoryHeadsetLightingModule : IModule
    {
        /// <summary>
        /// Implement OnInitialized method.
        /// </summary>
        /// <param name="containerProvider"> ContainerProvider </param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager _regionManager = containerProvider.Resolve<IRegionManager>();
            IAnalyticsService _analyticsService = containerProvider.Resolve<IAnalyticsService>();
            // Attachment is read once, when the module initializes, so an accessory that attaches
            // later is not picked up by this method.
            if(DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Headset))
            {
                // The duplicate check compares exact runtime types, so a view of a derived type
                // would not count as already present. The indexer expects "FeatureRegion" to exist
                // in the region manager already. The same guard repeats in the three blocks below.
                if (!_regionManager.Regions["FeatureRegion"].Views.Any(v => v.GetType() == typeof(AccessoryHeadsetLightingControl)))
                {
                    _regionManager.RegisterViewWithRegion("FeatureRegion", typeof(AccessoryHeadsetLightingControl));
                }
            }

            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Headset_Zazu))
            {
                if (!_regionManager.Regions["FeatureRegion"].Views.Any(v => v.GetType() == typeof(AccessoryHeadsetZazuLightingControl)))
                {
                    _regionManager.RegisterViewWithRegion("FeatureRegion", typeof(AccessoryHeadsetZazuLightingControl));
                }
            }

            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Headset_Pharah))
            {
                if (!_regionManager.Regions["FeatureRegion"].Views.Any(v => v.GetType() == typeof(AccessoryHeadsetPharahLightingControl)))
                {
                    _regionManager.RegisterViewWithRegion("FeatureRegion", typeof(AccessoryHeadsetPharahLightingControl));
                }
            }

            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Speaker_Viper))
            {
                if (!_regionManager.Regions["FeatureRegion"].Views.Any(v => v.GetType() == typeof(AccessorySpeakerViperLightingControl)))
                {
                    _regionManager.RegisterViewWithRegion("FeatureRegion", typeof(AccessorySpeakerViperLightingControl));
                }
            }

            // Both this record and the event below use the runtime class name, so a subclass of
            // this module would report its own name.
            _analyticsService.AddToLoadedModules(this.GetType().Name);
            
            var moduleName = this.GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
        }

        /// <summary>
        /// Implement RegisterTypes Method
        /// </summary>
        /// <param name="containerRegistry"> ContainerRegistry </param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
           
        }

    }
}
