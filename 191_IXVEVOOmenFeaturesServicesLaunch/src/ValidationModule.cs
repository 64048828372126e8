/*
 * Prism module that places the validation view and the blocking overlay in the whole-window
 * region, then reports its own load to analytics and the event logger. It also registers the
 * settings provider and the validation model as singletons. Prism runs RegisterTypes before
 * OnInitialized, so both services can be resolved by the time the views are built.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Launch.Validation.Module.Models;
using IXVEVO.Omen.Features.Services.Launch.Validation.Module.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Launch.Validation.Module
{
    public class ValidationModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            var analytics = containerProvider.Resolve<IAnalyticsService>();

            // Both views target the same region, so each is created once that region exists.
            regionManager.RegisterViewWithRegion(CommonRegionConsts.EntireRegion, typeof(ValidationControl));
            regionManager.RegisterViewWithRegion(CommonRegionConsts.EntireRegion, typeof(BlockUIControl));

            analytics.AddToLoadedModules(GetType().Name);

            var moduleName = GetType().Name;
            // The class name forms the event text, e.g. "Module initialized: ValidationModule".
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
            
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // As singletons, every consumer of these interfaces shares one instance for the
            // application's lifetime.
            containerRegistry.RegisterSingleton<IOmenCommandCenterSettingsProvider, OmenCommandCenterSettingsProvider>();
            containerRegistry.RegisterSingleton<IValidationModel, ValidationModel>();
        }
    }
}
