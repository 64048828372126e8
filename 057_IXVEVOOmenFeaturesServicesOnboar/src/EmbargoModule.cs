/*
 * Prism module that, on initialization, registers EmbargoControl as the view for the
 * "EntireRegion" region and records its own class name with the analytics service and as an
 * AppCenter UI activity event. It then resolves the embargo check handler.
 */
using Prism.Ioc;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module.Utilities;
using IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module.Views;

namespace IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module
{
    public partial class EmbargoModule : Prism.Modularity.IModule
    {
        /// <summary>
        /// Holds the resolved handler. Creating it is what subscribes the embargo check to
        /// PerformEmbargoCheckEvent.
        /// </summary>
        private EmbaroCheckHandler _embargoCheckHandler;
        public void OnInitialized(Prism.Ioc.IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<Prism.Regions.IRegionManager>();
            var analyticsService = containerProvider.Resolve<IAnalyticsService>();
            regionManager.RegisterViewWithRegion("EntireRegion", typeof(EmbargoControl));
            analyticsService.AddToLoadedModules(this.GetType().Name);
            string module = this.GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + module);
            _embargoCheckHandler = containerProvider.Resolve<EmbaroCheckHandler>();
        }
    }
}
