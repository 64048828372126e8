using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Interfaces;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Models;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using Prism.Ioc;
using Prism.Modularity;
using System.Linq;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule
{
    /// <summary>
    /// Prism module that adds one audio-tuning page per connected accessory type to "FeatureRegion"
    /// and registers the shared model type.
    /// </summary>
    public class AccessoryHeadsetAudioLabModule : IModule
    {
        /// <summary>
        /// Called by PRISM after the container has been created
        /// </summary>
        /// <param name="containerProvider"></param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Resolved here rather than injected because Prism calls this after the container is
            // built.
            var regionManager = containerProvider.Resolve<Prism.Regions.IRegionManager>();

            #region The view is registered with the region only if there is any peripheral device connected
            // Each accessory type is checked on its own, so several pages can be added when
            // several devices are attached at once.
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Headset_Pharah)) // if connected
            {
                // Check if any of the views is of type "AccessoryHeadsetAudioLabControl"
                var isViewExists = regionManager.Regions["FeatureRegion"].Views.Any(v => v.GetType() == typeof(Views.AccessoryHeadsetAudioLabControl));
                // if not create a new instance of "AccessoryHeadsetAudioLabControl" and inject into region
                if (!isViewExists)
                {
                    // RegisterViewWithRegion creates the view when the region is shown; the type
                    // check above keeps a second instance of the same page out of the region.
                    regionManager.RegisterViewWithRegion("FeatureRegion", typeof(Views.AccessoryHeadsetAudioLabControl));
                }
            }
            // Zazu gets its own control type, so its duplicate check does not collide with the
            // Pharah page.
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Headset_Zazu))
            {
                // Check if any of the views is of type "AccessoryHeadsetZazuAudioLabControl"
                var isViewExists = regionManager.Regions["FeatureRegion"].Views.Any(v => v.GetType() == typeof(Views.AccessoryHeadsetZazuAudioLabControl));
                // if not create a new instance of "AccessoryHeadsetZazuAudioLabControl" and inject into region
                if (!isViewExists)
                {
                    regionManager.RegisterViewWithRegion("FeatureRegion", typeof(Views.AccessoryHeadsetZazuAudioLabControl));
                }
            }
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Headset_Sombra))
            {
                // Check if any of the views is of type "AccessoryHeadsetSombraAudioLabControl"
                var isViewExists = regionManager.Regions["FeatureRegion"].Views.Any(v => v.GetType() == typeof(Views.AccessoryHeadsetSombraAudioLabControl));
                // if not create a new instance of "AccessoryHeadsetSombraAudioLabControl" and inject into region
                if (!isViewExists)
                {
                    regionManager.RegisterViewWithRegion("FeatureRegion", typeof(Views.AccessoryHeadsetSombraAudioLabControl));
                }
            }
            // Foghorn follows the same attach, check and register order as the other devices.
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Headset_Foghorn))
            {
                // Check if any of the views is of type "AccessoryHeadsetFoghornAudioLabControl"
                var isViewExists = regionManager.Regions["FeatureRegion"].Views.Any(v => v.GetType() == typeof(Views.AccessoryHeadsetFoghornAudioLabControl));
                // if not create a new instance of "AccessoryHeadsetFoghornAudioLabControl" and inject into region
                if (!isViewExists)
                {
                    regionManager.RegisterViewWithRegion("FeatureRegion", typeof(Views.AccessoryHeadsetFoghornAudioLabControl));
                }
            }
            // PharahV2 maps to a different control than Pharah, so both pages can appear if both
            // are attached.
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.PharahV2))
            {
                // Check if any of the views is of type "AccessoryHeadsetPharahAudioLabControl"
                var isViewExists = regionManager.Regions["FeatureRegion"].Views.Any(v => v.GetType() == typeof(Views.AccessoryHeadsetPharahAudioLabControl));
                // if not create a new instance of "AccessoryHeadsetPharahAudioLabControl" and inject into region
                if (!isViewExists)
                {
                    regionManager.RegisterViewWithRegion("FeatureRegion", typeof(Views.AccessoryHeadsetPharahAudioLabControl));
                }
            }
            // Viper is a speaker, but it uses the same region and duplicate check as the headsets.
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Speaker_Viper))
            {
                // Check if any of the views is of type "AccessorySpeakerViperAudioLabControl"
                var isViewExists = regionManager.Regions["FeatureRegion"].Views.Any(v => v.GetType() == typeof(Views.AccessorySpeakerViperAudioLabControl));
                // if not create a new instance of "AccessorySpeakerViperAudioLabControl" and inject into region
                if (!isViewExists)
                {
                    regionManager.RegisterViewWithRegion("FeatureRegion", typeof(Views.AccessorySpeakerViperAudioLabControl));
                }
            }
            // The runtime type name identifies this module in both the loaded-module list and the
            // analytics event.
            string moduleName = this.GetType().Name;
            ModuleAnalyticsBase.AddToLoadedModules(moduleName);
            // Sent whether or not any device page was added, so the event only shows that the
            // module loaded.
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
            #endregion

        }
        /// <summary>
        /// Prism calls this before OnInitialized, so the model is resolvable by the time any view
        /// is created.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Register IModel --> Model
            containerRegistry.Register<IAccessoryHeadsetAudioLabControlModel, AccessoryHeadsetAudioLabControlModel>();

        }
    }
}
