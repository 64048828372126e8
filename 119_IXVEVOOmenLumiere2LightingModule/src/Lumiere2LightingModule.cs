/*
 * Hooks the lighting feature into a Prism application. Prism calls RegisterTypes first, which
 * registers the lighting model as a singleton. OnInitialized then places the lighting view in the
 * feature region and reports the load to analytics and an event log.
 */
using System.Windows;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Lumiere2LightingModule.Models;
using IXVEVO.Omen.Lumiere2LightingModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.Lumiere2LightingModule;

public class Lumiere2LightingModule : IModule
{
    public void OnInitialized(IContainerProvider containerProvider)
    {
        var regionManager = containerProvider.Resolve<IRegionManager>();
        regionManager.RegisterViewWithRegion("FeatureRegion", typeof(Lumiere2LightingControl));

        // The module is recorded under its class name, so renaming the class changes what
        // analytics and the log receive.
        var moduleName = GetType().Name;
        AnalyticsLocator.AnalyticsService.AddToLoadedModules(moduleName);
        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
            $"Module initialized: {moduleName}");
    }

    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterSingleton<ILumiere2LightingControlModel, Lumiere2LightingControlModel>();
    }
}
