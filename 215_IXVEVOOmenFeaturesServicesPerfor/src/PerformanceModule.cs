/*
 * Prism module that, once initialized, shows the performance page in the "FeatureRegion" region by
 * registering PerformancePageControl with that region.
 */
using IXVEVO.Omen.Features.Services.Performance.Module.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.Features.Services.Performance.Module
{
    public class PerformanceModule : IModule
    {
        /// <summary>
        /// On module initialized
        /// </summary>
        /// <param name="containerProvider">container provider</param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // RegisterViewWithRegion lets the region manager create the view whenever the named
            // region appears, so the region need not exist yet.
            containerProvider.Resolve<Prism.Regions.IRegionManager>().RegisterViewWithRegion("FeatureRegion", typeof(PerformancePageControl));
        }

        /// <summary>
        /// Nothing is registered with the container here.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
