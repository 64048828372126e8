/*
 * Once the Prism module loader has loaded this module, it registers the embargo view in the shared
 * full-window region and records the module's load with analytics and an App Center event. It then
 * creates the handler that switches the app to the embargo screen whenever an embargo check finds
 * one.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.EmbargoModule.Utilities;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.EmbargoModule
{
    /// <summary>
    /// EmbargoModule Class
    /// </summary>
    public partial class EmbargoModule : IModule
    {

        /// <summary>
        /// Assigned only in OnInitialized and never read afterwards.
        /// </summary>
        private EmbaroCheckHandler _embargoCheckHandler;
        /// <summary>
        ///     Called after the module is initialized.
        /// </summary>
        /// <param name="containerProvider">The container provider</param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            // Registering by type means the region builds the view on demand, so the handler's
            // later navigation finds it by type name.
            regionManager.RegisterViewWithRegion(CommonRegionConsts.EntireRegion, typeof(Views.EmbargoControl));
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(this.GetType().Name);
            string moduleName = this.GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);

            // Built after the region manager is resolved, because the handler navigates through
            // that same instance.
            _embargoCheckHandler = new EmbaroCheckHandler(regionManager);
        }
    }   
}
