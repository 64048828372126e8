/*
 * Prism module that, when initialized, fills UI regions with mouse macro views. For each supported
 * mouse model found attached, it adds a model-specific macro view to "FeatureRegion". It then adds
 * the shared macro tutorial, creator and assign views to "EntireRegion". Each add is guarded by a
 * lookup of the view's name in its region, so running initialization again does not create
 * duplicates. The creator's sub-views are registered with "MacroCreatorFeatureRegion" only on the
 * pass that first adds the creator. RegisterTypes registers nothing with the container.
 */
using System.Windows;

using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3
{
    public class AccessoryMouseMacroModuleV3 : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<Prism.Regions.IRegionManager>();
            // Both named regions must already be registered with the region manager before this
            // runs, since they are looked up by name.
            var featureRegion = regionManager.Regions["FeatureRegion"];

            // The three model checks are independent, so several model views can be added at once
            // if several mice are attached.
            if (Core.Model.Device.Models.DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Mouse_Daffy2) &&
                featureRegion.GetView("Daffy2MacroControl") == null)
            {
                _ = featureRegion.Add(new Views.Daffy2MacroControl(), "Daffy2MacroControl");
            }

            if (Core.Model.Device.Models.DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Mouse_Drake2) &&
                featureRegion.GetView("Drake2MacroControl") == null)
            {
                _ = featureRegion.Add(new Views.Drake2MacroControl(), "Drake2MacroControl");
            }

            if (Core.Model.Device.Models.DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Mouse_Jolteon) &&
                featureRegion.GetView("JolteonMacroControl") == null)
            {
                _ = featureRegion.Add(new Views.JolteonMacroControl(), "JolteonMacroControl");
            }

            var entireRegion = regionManager.Regions["EntireRegion"];

            if (entireRegion.GetView("MacroTutorialControlV3") == null)
            {
                _ = entireRegion.Add(new Core.UI.Common.Views.MacroTutorialControlV3(), "MacroTutorialControlV3");
            }

            // The assign view and the sub-view registrations depend only on the creator view being
            // absent; MacroAssignControl's own name is never checked.
            if (entireRegion.GetView("MacroCreatorControl") == null)
            {
                _ = entireRegion.Add(new Core.UI.Common.Views.MacroCreatorControl(), "MacroCreatorControl");
                _ = entireRegion.Add(new Core.UI.Common.Views.MacroAssignControl(), "MacroAssignControl");

                // These views are registered by type rather than added directly, so Prism creates
                // them when "MacroCreatorFeatureRegion" appears.
                _ = regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(Core.UI.Common.Views.MacroCreatorShortCutControl));
                _ = regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(Core.UI.Common.Views.MacroCreatorMultiKeyControl));
                _ = regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(Core.UI.Common.Views.MacroCreatorLauncherControl));
                _ = regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(Core.UI.Common.Views.MacroCreatorTextControl));
                _ = regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(Core.UI.Common.Views.MacroCreatorMediaKeyControl));
                _ = regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(Core.UI.Common.Views.MacroCreatorDPIControl));
                _ = regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(Core.UI.Common.Views.MacroCreatorMouseControl));
            }

            // Both reports use the runtime type name, so a subclass of this module would report
            // under its own name.
            Core.Analytics.AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
            string moduleName = GetType().Name;
            Core.Common.VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
