/*
 * Wires the dummy feature into a Prism application. Prism calls RegisterTypes on this module
 * before OnInitialized. RegisterTypes makes twelve views reachable by navigation. OnInitialized
 * then places one view straight into the "FeatureRegion" region and sends a UIActivityEvent naming
 * the module.
 */
using IXVEVO.Omen.Features.Services.Dummy.Module.Views;
using IXVEVO.Omen.Features.Services.Dummy.Module.ViewModels;
using IXVEVO.Omen.Core.Common;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Dummy.Module
{
    public class DummyModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The region manager comes from the container, which is already populated by the time
            // Prism runs OnInitialized.
            var regionManager = containerProvider.Resolve<IRegionManager>();

            //DummyControl1 must be registered in this place because it will show in the main page.
            regionManager.AddToRegion("FeatureRegion", new DummyControl1());

            // GetType returns the runtime type, so a subclass would report its own name instead of
            // "DummyModule".
            var name = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + name);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Prism names each navigation target after its class, for example "DummyControl5"; a
            // view left out of this list cannot be reached by navigation.
            containerRegistry.RegisterForNavigation<DummyControl1>();
            containerRegistry.RegisterForNavigation<DummyControl2>();
            containerRegistry.RegisterForNavigation<DummyControl3>();
            containerRegistry.RegisterForNavigation<DummyControl4>();
            containerRegistry.RegisterForNavigation<DummyControl5>();
            containerRegistry.RegisterForNavigation<DummyControl6>();
            containerRegistry.RegisterForNavigation<DummyControl7>();
            containerRegistry.RegisterForNavigation<DummyControl8>();
            containerRegistry.RegisterForNavigation<DummyControl9>();
            containerRegistry.RegisterForNavigation<DummyControl10>();
            containerRegistry.RegisterForNavigation<DummyControl11>();
            containerRegistry.RegisterForNavigation<DummyControl12>();
        }
    }
}
