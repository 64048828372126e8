/*
 * Plugs the light studio feature into a Prism application: Prism runs RegisterTypes first to
 * register the model, then OnInitialized places the view in the shared feature region and sends a
 * telemetry event naming this module.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Hardware.LightStudio.Module.Models;
using IXVEVO.Omen.Features.Hardware.LightStudio.Module.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Hardware.LightStudio.Module
{
    public class LightStudioModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(LightStudioControl));
            var moduleName = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Singleton, so every resolve of the interface shares one model and therefore one
            // device list.
            containerRegistry.RegisterSingleton<ILightStudioControlModel, LightStudioControlModel>();
        }
    }
}
