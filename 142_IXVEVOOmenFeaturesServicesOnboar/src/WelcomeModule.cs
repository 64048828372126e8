/*
 * Places the welcome view in the EntireRegion region when the module initializes. It then reports
 * the module's class name to analytics as loaded and sends a UIActivityEvent to the logger.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Features.Services.Onboarding.Welcome.Module.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Onboarding.Welcome.Module
{
    public class WelcomeModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            containerProvider.Resolve<IRegionManager>().RegisterViewWithRegion("EntireRegion", typeof(WelcomeControl));
            // GetType returns the runtime type, so a subclass would report its own name here.
            string goal = GetType().Name;
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(goal);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + goal);
        }

        /// <summary>
        /// Empty: the module registers no types with the container.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
