/*
 * Prism module that, on initialization, places the macro tutorial, creator and assign views into
 * the "EntireRegion" region and registers the macro creator feature views with
 * "MacroCreatorFeatureRegion". It also registers the main accessory mouse macro view with
 * "FeatureRegion", then reports the loaded module to analytics and logs an event. Each add is
 * guarded by a view-name lookup, so views already present in the region are not added again.
 * RegisterTypes adds nothing to the container.
 */
using IXVEVO.Omen.AccessoryMouseMacroModuleV2.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV2
{
    public class AccessoryMouseMacroModuleV2 : IModule
    {
        #region [IModule interface]

        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            IRegion entireRegion = regionManager.Regions["EntireRegion"];
            if (entireRegion.GetView("MacroTutorialControlV3") == null)
            {
                entireRegion.Add(new MacroTutorialControlV3(), "MacroTutorialControlV3");
            }

            // Only the creator view's name is checked, yet it also guards the assign view and the
            // feature view registrations, so they are set up together or not at all.
            if (entireRegion.GetView("MacroCreatorControl") == null)
            {
                entireRegion.Add(new MacroCreatorControl(), "MacroCreatorControl");
                entireRegion.Add(new MacroAssignControl(), "MacroAssignControl");

                //Reigster Macroing View Types
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorShortCutControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorMultiKeyControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorLauncherControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorTextControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorMediaKeyControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorDPIControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorMouseControl));
            }

            // Sits outside both guards, so it runs on every call.
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(AccessoryMouseMacroV2Control));

            #region [Analytics]
            // GetType() reports the runtime type name, so a subclass would be logged under its own
            // name.
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + GetType().Name);
            #endregion [Analytics]
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
        #endregion [IModule interface]
    }
}
