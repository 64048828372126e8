/*
 * Prism module that, once the container is built, puts keyboard macro views into named regions and
 * records that it loaded. OnInitialized resolves the region manager and analytics service. It adds
 * a macro control to "FeatureRegion" only for each keyboard that DeviceModel reports as attached.
 * It then fills "EntireRegion" with the tutorial, creator and assign views and registers seven
 * creator sub-views with "MacroCreatorFeatureRegion". RegisterTypes registers nothing, so the
 * views are built with new or by the region manager.
 */
using IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Views;
using IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.ViewModels;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3
{
    public class AccessoryKeyboardMacrosModuleV3 : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            IAnalyticsService analyticsService = containerProvider.Resolve<IAnalyticsService>();
            //Add In Region
            IRegion mouseTabControlRegion = regionManager.Regions["FeatureRegion"];
            // Both conditions must hold: the accessory is attached and no view with this name is
            // in the region yet. The same nameof string is the name passed to Add, so the lookup
            // and the addition stay in step.
            if (IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.Instance.IsAccessoryAttached(IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType.Keyboard_Winston) && mouseTabControlRegion.GetView(nameof(WinstonMacroControl)) == null)
            {
                mouseTabControlRegion.Add(new WinstonMacroControl(), nameof(WinstonMacroControl));
            }

            if (IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.Instance.IsAccessoryAttached(IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType.Keyboard_Woody2) && mouseTabControlRegion.GetView(nameof(Woody2MacroControl)) == null)
            {
                mouseTabControlRegion.Add(new Woody2MacroControl(), nameof(Woody2MacroControl));
            }

            IRegion entireRegion = regionManager.Regions["EntireRegion"];
            if (entireRegion.GetView("MacroTutorialControlV3") == null)
            {
                regionManager.RegisterViewWithRegion("EntireRegion", typeof(MacroTutorialControlV3));
            }

            IRegion entireWindowRegion = regionManager.Regions["EntireRegion"];
            // This one lookup gates the whole block: the creator and assign controls are added
            // together, and the seven sub-views are registered only when no MacroCreatorControl is
            // present.
            if (entireWindowRegion.GetView(nameof(MacroCreatorControl)) == null)
            {
                entireWindowRegion.Add(new MacroCreatorControl(), nameof(MacroCreatorControl));
                entireWindowRegion.Add(new MacroAssignControl(), nameof(MacroAssignControl));
                // These are registered by type, so the region manager creates them when
                // "MacroCreatorFeatureRegion" exists, which may be after this call.
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorShortCutControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorMultiKeyControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorLauncherControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorTextControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorMediaKeyControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorDPIControl));
                regionManager.RegisterViewWithRegion("MacroCreatorFeatureRegion", typeof(MacroCreatorMouseControl));
            }
            // The type name is recorded with analytics and then sent in a UI activity event.
            analyticsService.AddToLoadedModules(this.GetType().Name);
            var moduleName = this.GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {

        }
    }
}
