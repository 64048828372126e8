/*
 * Prism module that registers the overclocking model as a container singleton and, on
 * initialization, merges its local styles into the application resources. It then puts the
 * overclocking view into the "FeatureRegion" region and reports the module as loaded to analytics
 * and the telemetry logger.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.OverclockingAMDModule.Models;
using IXVEVO.Omen.OverclockingAMDModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System;
using System.Windows;

namespace IXVEVO.Omen.OverclockingAMDModule
{
    public class OverclockingAMDModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var uri = new Uri("/IXVEVO.Omen.OverclockingAMDModule;component/Styles/LocalStyles.xaml", UriKind.Relative);
            ResourceDictionary resourcesLocal = new ResourceDictionary();
            resourcesLocal.Source = uri;
            // Merging into Application.Current resources makes these styles visible app-wide,
            // including to views created after this point.
            Application.Current.Resources.MergedDictionaries.Add(resourcesLocal);

            var regionManager = containerProvider.Resolve<IRegionManager>();
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(OverclockingAMDControl));

            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);

            var name = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {name}");
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Prism calls RegisterTypes before OnInitialized, so the model can be resolved when
            // the region fills; every resolve returns the one shared instance.
            containerRegistry.RegisterSingleton<IOverclockingAMDModel, OverclockingAMDModel>();
        }
    }
}
