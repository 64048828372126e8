/*
 * Prism module that, once initialized, shows the accelerator view in the shared feature region and
 * reports the module as loaded to the analytics service and the event logger.
 */
using Prism.Ioc;
using Prism.Modularity;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Features.Hardware.Accelerator.Module.Views;

namespace IXVEVO.Omen.Features.Hardware.Accelerator.Module
{
    public sealed class AcceleratorModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Passing the view as a type lets the region manager construct it itself.
            containerProvider.Resolve<global::Prism.Regions.IRegionManager>()
                             .RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(AcceleratorControl));

            containerProvider.Resolve<IAnalyticsService>().AddToLoadedModules("AcceleratorModule");

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: AcceleratorModule");
        }

        /// <summary>
        /// Adds nothing to the container.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
