/*
 * Adds the keyboard macro screens to the application's regions once the Prism module loads. Prism
 * calls RegisterTypes before OnInitialized, so the macro control model is already a container
 * singleton when the views appear. OnInitialized adds the tutorial, creator and assign views to
 * the shell's EntireRegion, registers seven creator feature views and the main macros control by
 * region name, and then records that the module has loaded.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Prism.Events;
using System.Reflection;
using IXVEVO.Omen.AccessoryKeyboardMacrosModule.Models;
using IXVEVO.Omen.AccessoryKeyboardMacrosModule.Views;
using IXVEVO.Omen.Core.UI.Common.Views;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModule
{
    public class AccessoryKeyboardMacrosModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();

            var analyticsService = containerProvider.Resolve<IAnalyticsService>();
            // The shell must already have created a region named EntireRegion, because the indexer
            // looks it up by that name.
            IRegion mainRegion = regionManager.Regions["EntireRegion"];
            // Checking for the view by name first means a second initialization adds no duplicate
            // tutorial view.
            if (mainRegion.GetView(nameof(MacroTutorialControl)) == null)
            {
                mainRegion.Add(new MacroTutorialControl(), nameof(MacroTutorialControl));
            }
            // Only the creator view is checked, so the assign view and the creator feature
            // registrations are added together with it or not at all.
            if (mainRegion.GetView(nameof(MacroCreatorControl)) == null)
            {
                mainRegion.Add(new MacroCreatorControl(), nameof(MacroCreatorControl));
                mainRegion.Add(new MacroAssignControl(), nameof(MacroAssignControl));
                // These register view types against the region name, so each view is built when
                // MacroCreatorFeatureRegion appears.
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorShortCutControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorMultiKeyControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorLauncherControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorTextControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorMediaKeyControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorDPIControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorMouseControl));
            }
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(IXVEVO.Omen.AccessoryKeyboardMacrosModule.Views.AccessoryKeyboardMacrosControl));

            analyticsService.AddToLoadedModules(GetType().Name);
            string module = GetType().Name;
            string message = $"Module initialized: {module}";
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
               message);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IAccessoryKeyboardMacrosControlModel, AccessoryKeyboardMacrosControlModel>();

        }
    }
}
