using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;

namespace IXVEVO.Omen.AMDCurveOptimizerModule
{
    /// <summary>
    /// Prism module that adds the curve optimizer page and the full-screen loading view to the host
    /// regions. All wiring happens in OnInitialized, and RegisterTypes stays empty.
    /// </summary>
    public class AMDCurveOptimizerModule : IModule
    {
        /// <summary>
        /// This method will get called after all the required module initialized.
        /// </summary>
        /// <param name="containerProvider"></param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider?.Resolve<Prism.Regions.IRegionManager>();
            // Every step uses null-conditionals. With no provider, nothing is registered or shown,
            // but the App Center event is still sent.
            var containerRegistry = containerProvider?.Resolve<IContainerRegistry>();

            // setting object as Singleton
            containerRegistry?.RegisterSingleton<ViewModels.AMDCurveOptimizerControlViewModel>();

            //Register the Views with View model for preventing runtime error while loading view. 
            ViewModelLocationProvider.Register<Views.AMDCurveOptimizerControl, ViewModels.AMDCurveOptimizerControlViewModel>();
            // Both views map to the same view model type.
            ViewModelLocationProvider.Register<Views.EntireRegionLoadGifControl, ViewModels.AMDCurveOptimizerControlViewModel>();

            // These region names must match the ones the host declares. Otherwise the view is
            // never shown.
            regionManager?.RegisterViewWithRegion("FeatureRegion", typeof(Views.AMDCurveOptimizerControl));
            regionManager?.RegisterViewWithRegion("EntireRegion", typeof(Views.EntireRegionLoadGifControl));

            string moduleName;   //used in analytics
            moduleName = GetType().Name;
            // The name comes from the runtime type, so a subclass reports its own name.
            containerProvider?.Resolve<IAnalyticsService>()?.AddToLoadedModules(moduleName);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);

        }

        /// <summary>
        /// This method will get called first.
        /// </summary>
        /// <param name="containerRegistry"></param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
