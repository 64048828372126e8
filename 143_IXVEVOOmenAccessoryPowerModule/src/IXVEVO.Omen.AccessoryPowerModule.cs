/*
 * Prism module that adds a power-control view to the "FeatureRegion" region for each of four
 * accessory types the device model reports as attached, then records its own load with analytics
 * and the event logger. Each view is keyed by its class name and added only when the region holds
 * no view under that name, so running the initialization again does not add a second copy.
 * RegisterTypes registers nothing.
 */
using IXVEVO.Omen.AccessoryPowerModule.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System;
using Domain = IXVEVO.Omen.Core.Model.Device.Models.DeviceModel;
using Type = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType;

namespace IXVEVO.Omen.AccessoryPowerModule
{
    public class AccessoryPowerModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var manager = containerProvider.Resolve<IRegionManager>();

            var feature = manager.Regions["FeatureRegion"];

            // The region must already exist in the region manager, because the indexer above is
            // read before any accessory is checked. With no matching accessory attached, the
            // region stays unchanged.
            if (Domain.Instance.IsAccessoryAttached(Type.Mouse_McCree) && feature.GetView(nameof(McCreePowerControl)) == null)
            {
                feature.Add(new McCreePowerControl(), nameof(McCreePowerControl));
            }

            if (Domain.Instance.IsAccessoryAttached(Type.Keyboard_Winston) && feature.GetView(nameof(WinstonPowerControl)) == null)
            {
                feature.Add(new WinstonPowerControl(), nameof(WinstonPowerControl));
            }

            if (Domain.Instance.IsAccessoryAttached(Type.Mouse_Jolteon) && feature.GetView(nameof(JolteonPowerControl)) == null)
            {
                feature.Add(new JolteonPowerControl(), nameof(JolteonPowerControl));
            }

            if (Domain.Instance.IsAccessoryAttached(Type.Headset_Pharah) && feature.GetView(nameof(PharahPowerControl)) == null)
            {
                feature.Add(new PharahPowerControl(), nameof(PharahPowerControl));
            }
            // The type name is logged even when none of the four views was added.
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
            var module = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {module}");
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
