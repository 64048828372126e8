/*
 * Plugs the welcome screen into the app as a Prism module: once the container is built, it
 * attaches WelcomeControl to the shared region and records the module as loaded.
 */
namespace IXVEVO.Omen.WelcomeModule
{
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.WelcomeModule.Views;
    using Prism.Ioc;
    using Prism.Modularity;
    using Prism.Regions;

    /// <summary>
    /// Initializes the welcome module.
    /// </summary>
    /// <seealso cref="Prism.Modularity.IModule" />
    public class WelcomeModule : IModule
    {
        /// <inheritdoc />
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Registering by type lets Prism build the view when "EntireRegion" is filled.
            containerProvider.Resolve<IRegionManager>().RegisterViewWithRegion("EntireRegion", typeof(WelcomeControl));

            // The runtime class name labels the module in both analytics records.
            var moduleName = GetType().Name;

            AnalyticsLocator.AnalyticsService.AddToLoadedModules(moduleName);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
        }

        /// <inheritdoc />
        public void RegisterTypes(IContainerRegistry containerRegistry) { }
    }
}
