/*
 * Adds an audio view to the shared "FeatureRegion" for each display accessory that the device
 * model reports as attached, then records the module as loaded. Prism calls RegisterTypes, which
 * registers nothing here, and then OnInitialized, which resolves the region manager and analytics
 * service from the container. Each accessory gets the same check: it must be attached and have no
 * view yet under its type name. Because of that check, running initialization again adds no
 * duplicate views. Views are added in a fixed order: Drake, Crash, Spike, Sly, MegaDrive.
 */
using IXVEVO.Omen.AccessoryMonitorAudioModule.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule;

public class AccessoryMonitorAudioModule : IModule
{
    public void OnInitialized(IContainerProvider containerProvider)
    {
        IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
        IAnalyticsService service = containerProvider.Resolve<IAnalyticsService>();

        // Indexing Regions by name throws if no region called "FeatureRegion" exists yet, so the
        // shell must define it before this module initializes.
        IRegion featureRegion = regionManager.Regions["FeatureRegion"];
        var isDrakeConnected = DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Drake);
        // The view's type name is also its key in the region, so this lookup finds a view added by
        // an earlier run of this method.
        var isHasDrakeControl = featureRegion.GetView(nameof(DrakeAudioControl)) != null;

        if (isDrakeConnected && !isHasDrakeControl)
        {
            featureRegion.Add(new DrakeAudioControl(), nameof(DrakeAudioControl));
        }

        var isCrashConnected = DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Crash);
        var isHasCrashControl = featureRegion.GetView(nameof(CrashAudioControl)) != null;

        if (isCrashConnected && !isHasCrashControl)
        {
            featureRegion.Add(new CrashAudioControl(), nameof(CrashAudioControl));
        }

        var isSpikeConnected = DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Spike);
        var isHasSpikeControl = featureRegion.GetView(nameof(SpikeAudioControl)) != null;

        if (isSpikeConnected && !isHasSpikeControl)
        {
            featureRegion.Add(new SpikeAudioControl(), nameof(SpikeAudioControl));
        }

        var isSlyConnected = DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_Sly);
        var isHasSlyControl = featureRegion.GetView(nameof(SlyAudioControl)) != null;

        if (isSlyConnected && !isHasSlyControl)
        {
            featureRegion.Add(new SlyAudioControl(), nameof(SlyAudioControl));
        }

        var isMegaDriveConnected = DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_MegaDrive);
        var isHasMegaDriveControl = featureRegion.GetView(nameof(MegaDriveAudioControl)) != null;

        if (isMegaDriveConnected && !isHasMegaDriveControl)
        {
            featureRegion.Add(new MegaDriveAudioControl(), nameof(MegaDriveAudioControl));
        }

        // Both the analytics record and the logged event use the runtime type name.
        service.AddToLoadedModules(this.GetType().Name);

        string moduleName = GetType().Name;
        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
    }
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
    }
}
