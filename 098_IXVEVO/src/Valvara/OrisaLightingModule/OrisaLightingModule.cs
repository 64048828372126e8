/*
 * Prism module for the lighting feature: RegisterTypes puts one shared IOrisaLightingModel in the
 * container, and OnInitialized, which Prism runs afterwards, adds seven logo views to the
 * "OrisaLightingModule" region, adds the main control to the common feature region, and logs an
 * activity event with the class name.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.OrisaLightingModule.Models;
using IXVEVO.Omen.OrisaLightingModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.OrisaLightingModule
{
    public class OrisaLightingModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // With null-conditional calls, a missing provider or region manager skips all view
            // registration instead of throwing.
            var regionManager = containerProvider?.Resolve<IRegionManager>();
            regionManager?.RegisterViewWithRegion("OrisaLightingModule", typeof(Logo));
            regionManager?.RegisterViewWithRegion("OrisaLightingModule", typeof(LogoBar));
            regionManager?.RegisterViewWithRegion("OrisaLightingModule", typeof(LogoBarCooler));
            regionManager?.RegisterViewWithRegion("OrisaLightingModule", typeof(LogoBarCpuFan));
            regionManager?.RegisterViewWithRegion("OrisaLightingModule", typeof(LogoBarFrontFan));
            regionManager?.RegisterViewWithRegion("OrisaLightingModule", typeof(LogoBarFrontFanCooler));
            regionManager?.RegisterViewWithRegion("OrisaLightingModule", typeof(LogoBarFrontFanCpuFan));
            if (regionManager != null)
                regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(OrisaLightingControl));
            var moduleName = GetType().Name;
            VSAppCenterLogger.Instance?.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // As a singleton, every resolve gets the same model instance.
            containerRegistry.RegisterSingleton<IOrisaLightingModel, OrisaLightingModel>();
        }
    }
}
