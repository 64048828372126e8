/*
 * Prism module that, on initialization, places the macro tutorial, creator and assign views into
 * "EntireRegion", registers the creator's sub-views with "MacroCreatorFeatureRegion" and the main
 * macro control with "FeatureRegion", then records the module as loaded. RegisterTypes makes the
 * control model one shared container singleton.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using IXVEVO.Omen.AccessoryMouseMacroModule.Views;
using IXVEVO.Omen.AccessoryMouseMacroModule.Models;

namespace IXVEVO.Omen.AccessoryMouseMacroModule
{
    public class AccessoryMouseMacroModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            // The indexer assumes "EntireRegion" is already defined by the shell.
            var entireRegion = regionManager.Regions["EntireRegion"];

            // Adding only when no view has this name keeps a repeated initialization from placing
            // a second tutorial view in the region.
            if (entireRegion.GetView("MacroTutorialControl") == null)
            {
                entireRegion.Add(new MacroTutorialControl(), "MacroTutorialControl");
            }

            // This single check guards three steps: the assign view and the creator sub-view
            // registrations only happen when the creator view is absent.
            if (entireRegion.GetView("MacroCreatorControl") == null)
            {
                entireRegion.Add(new MacroCreatorControl(), "MacroCreatorControl");
                entireRegion.Add(new MacroAssignControl(), "MacroAssignControl");

                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorShortCutControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorMultiKeyControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorLauncherControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorTextControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorMediaKeyControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorDPIControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorMouseControl));
            }

            // Unlike the views above, this registration sits outside any guard.
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(AccessoryMouseMacroControl));
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(this.GetType().Name);
            string moduleName = this.GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Singleton means every resolution of the interface returns the same model instance.
            containerRegistry.RegisterSingleton<IAccessoryMouseMacroControlModel, AccessoryMouseMacroControlModel>();
        }
    }
}
