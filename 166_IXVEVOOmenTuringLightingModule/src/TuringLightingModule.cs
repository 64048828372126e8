/*
 * Wires the Turing lighting feature into a Prism shell. Prism calls RegisterTypes before
 * OnInitialized, so the control model singleton exists before any view resolves it. OnInitialized
 * then puts the tile in the shared feature region and the static, animation and off views into one
 * lighting region. Finally it records the module as loaded for analytics and logs an event.
 */
using IXVEVO.Omen.TuringLightingModule.Models;
using IXVEVO.Omen.TuringLightingModule.ViewModels;
using IXVEVO.Omen.TuringLightingModule.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Logger;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.TuringLightingModule
{
    public class TuringLightingModule : IModule
    {
        /// <summary>
        /// Each view below is shown only in a region host carrying this exact name.
        /// </summary>
        private const string TuringLightingRegion = "TuringLightingRegion";
        private const string BasicAdvColorPickerRegion = "TuringBasicAdvColorPickerRegion";

        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            // Register feature in feature tile
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(TuringLightingControl));

            regionManager.RegisterViewWithRegion(TuringLightingRegion, typeof(TuringLightingStaticControl));
            regionManager.RegisterViewWithRegion(TuringLightingRegion, typeof(TuringLightingAnimationControl));
            regionManager.RegisterViewWithRegion(TuringLightingRegion, typeof(TuringLightingOffControl));

            // GetType() returns the runtime type, so a subclass would report under its own name.
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
            var message = "Module initialized: " + GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", message);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // route view model logic via singleton model
            containerRegistry.RegisterSingleton<ITuringLightingControlModel, TuringLightingControlModel>();
        }
    }
}
