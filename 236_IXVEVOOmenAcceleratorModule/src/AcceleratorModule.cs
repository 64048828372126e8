/*
 * Plugs the accelerator view into the shared feature region when Prism initializes the module,
 * then reports the load to analytics and to the event logger; it registers no container types.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using IXVEVO.Omen.AcceleratorModule.Views;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common;

namespace IXVEVO.Omen.AcceleratorModule
{
    public sealed class AcceleratorModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            containerProvider.Resolve<IRegionManager>().RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(AcceleratorControl));

            AnalyticsLocator.AnalyticsService.AddToLoadedModules("AcceleratorModule");
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: AcceleratorModule");
        }

        /// <summary>
        /// Left empty because the module adds no services to the container.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
