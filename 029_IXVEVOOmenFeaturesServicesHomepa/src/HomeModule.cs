/*
 * Adds the homepage view to Prism regions when the module loads, then records the load for
 * analytics. OnInitialized resolves the region manager and adds a HomeControl to "FeatureRegion".
 * On Drax devices it also adds one to "MiniFeatureRegion". It then sets the analytics current
 * module, adds the type name to the loaded modules and sends an App Center event.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.Homepage.Module.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Homepage.Module
{
    public partial class HomeModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            var homeControl = new HomeControl();
            regionManager.AddToRegion("FeatureRegion", homeControl);

            // On Drax devices a separate HomeControl instance is added to the compact region too, so
            // each region hosts its own view object.
            if (DeviceModel.IsDrax)
            {
                regionManager.AddToRegion("MiniFeatureRegion", new HomeControl());
            }

            string moduleName = GetType().Name;
            // The analytics current module becomes "SystemVitals", while the loaded-modules list
            // and the App Center message use the runtime type name, "HomeModule".
            HomeModuleAnalytics.SetCurrentModule();
            ModuleAnalyticsBase.AddToLoadedModules(moduleName);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
        }
    }
}
