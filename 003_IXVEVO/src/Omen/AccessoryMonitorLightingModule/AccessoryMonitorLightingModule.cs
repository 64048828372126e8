/*
 * Prism module that fills the shared "FeatureRegion" with one lighting view per attached display
 * accessory, and registers the lighting sub-views used for navigation. Prism calls RegisterTypes
 * before OnInitialized, so those types are in the container before any region view is added.
 * OnInitialized resolves the region manager and asks the DeviceModel singleton about each
 * accessory type in turn. For each attached accessory it adds the matching view under its type
 * name, unless a view with that name is already in the region. Failures are logged and reported,
 * and the module is recorded as loaded whether or not setup succeeded.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule
{
    public partial class AccessoryMonitorLightingModule : IModule
    {
        /// <summary>
        /// Views are checked in a fixed order: Kimura, Turbulence, Jawa, Ewok, Mew, Crash, Spike,
        /// Sly, MegaDrive. Each check is independent, so with several accessories attached the
        /// region gets several views in that order. The whole sequence sits in one try block. An
        /// exception from any check or Add stops the remaining checks, while views already added
        /// stay in the region.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            try
            {
                var manager = containerProvider.Resolve<IRegionManager>();
                // The Prism region collection indexer throws when no region of this name is
                // registered. That exception lands in the catch below, so no accessory view is
                // added at all.
                var region = manager.Regions["FeatureRegion"];
                
                // Each view is keyed by its own type name. Both conditions must hold: the
                // accessory is attached and no view of that name is present yet. The GetView check
                // stops a repeated call from adding the same name twice, which Prism's region Add
                // would reject with an exception.
                if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Kimura) && region.GetView(nameof(KimuraLightingControl)) == null)
                {
                    region.Add(new KimuraLightingControl(), nameof(KimuraLightingControl));
                }

                if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Turbulence) && region.GetView(nameof(TurbulenceLightingControl)) == null)
                {
                    region.Add(new TurbulenceLightingControl(), nameof(TurbulenceLightingControl));
                }

                if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Jawa) && region.GetView(nameof(JawaLightingControl)) == null)
                {
                    region.Add(new JawaLightingControl(), nameof(JawaLightingControl));
                }

                if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Ewok) && region.GetView(nameof(EwokLightingControl)) == null)
                {
                    region.Add(new EwokLightingControl(), nameof(EwokLightingControl));
                }
                // From here on the view types come from per-accessory sub-namespaces, but the
                // check-then-add pattern and the type-name key stay the same.
                if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Mew) && region.GetView(nameof(Views.Mew.MewLightingControl)) == null)
                {
                    region.Add(new Views.Mew.MewLightingControl(), nameof(Views.Mew.MewLightingControl));
                }
                if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Crash) && region.GetView(nameof(Views.Crash.CrashLightingControl)) == null)
                {
                    region.Add(new Views.Crash.CrashLightingControl(), nameof(Views.Crash.CrashLightingControl));
                }
                if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Spike) && region.GetView(nameof(Views.Spike.SpikeLightingControl)) == null)
                {
                    region.Add(new Views.Spike.SpikeLightingControl(), nameof(Views.Spike.SpikeLightingControl));
                }
                if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Sly) && region.GetView(nameof(Views.Sly.SlyLightingControl)) == null)
                {
                    region.Add(new Views.Sly.SlyLightingControl(), nameof(Views.Sly.SlyLightingControl));
                }
                if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_MegaDrive) && region.GetView(nameof(Views.MegaDrive.MegaDriveLightingControl)) == null)
                {
                    region.Add(new Views.MegaDrive.MegaDriveLightingControl(), nameof(Views.MegaDrive.MegaDriveLightingControl));
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is kept, not the stack trace. A second report sends
                // the type name and message as a UI activity event.
                this.LogError($"Monitor lighting module initial failed: {ex.Message}");
                VSAppCenterLogger.Instance.SendEvent(nameof(VSAppCenterEvents.UIActivityEvent), $"{GetType().Name} + failed to initialized. Exception: {ex.Message}");
            }

            // These calls sit outside the try block, so the module is always recorded as loaded
            // and an initialized event is always sent, even after a failure was reported above.
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
            String ModuleName = GetType().Name;

            VSAppCenterLogger.Instance.SendEvent(nameof(VSAppCenterEvents.UIActivityEvent), $"Module initialized: {ModuleName}");
        }

        /// <summary>
        /// Registers the static, animation, task light, off and colour picker panels, plus the
        /// per-accessory animation and static variants, through one helper, one call per type.
        /// Nothing here adds a view to a region; that happens only in OnInitialized.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            RegisterTypeWithNavigationIfNotRegistered<StaticLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<Views.AnimationLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<Views.Kimura.KimuraAnimationLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<Views.Ewok.EwokAnimationLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<Views.Ewok.EwokStaticLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<Views.Mew.MewAnimationLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<Views.Mew.MewStaticLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<TaskLightLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<OffLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<Views.Crash.CrashAnimationLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<Views.Crash.CrashStaticLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<Views.Spike.SpikeAnimationLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<Views.Spike.SpikeStaticLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<Views.Sly.SlyAnimationLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<Views.Sly.SlyStaticLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<Views.MegaDrive.MegaDriveAnimationLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<Views.MegaDrive.MegaDriveStaticLightingControl>(containerRegistry);
            RegisterTypeWithNavigationIfNotRegistered<BasicAdvColorPickerControl>(containerRegistry);

        }
    }
}
