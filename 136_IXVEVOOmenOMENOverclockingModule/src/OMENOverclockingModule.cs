using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.OMENOverclockingModule.CPUAMD.Views;
using IXVEVO.Omen.OMENOverclockingModule.CPUIntel.Views;
using IXVEVO.Omen.OMENOverclockingModule.GPUNV.Views;
using IXVEVO.Omen.OMENOverclockingModule.MemoryOC.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.OMENOverclockingModule
{
    /// <summary>
    /// Prism module of the OMEN overclocking page (catalog name "OMENOverclockingMainControl"):
    /// adds the CPU (Intel, AMD), GPU and memory screens to the shared feature region and records
    /// its load for analytics. Each screen's view model decides whether it has data to show.
    /// </summary>
    public class OMENOverclockingModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            // The views are created when the region is shown, not here.
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(CPUIntelMainControl));
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(CPUAMDMainControl));
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(GPUNVMainControl));
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(MemoryOCMainControl));

            AnalyticsLocator.AnalyticsService.AddToLoadedModules(this.GetType().Name);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + this.GetType().Name);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The screens build their own models; nothing is shared through the container.
        }
    }
}
