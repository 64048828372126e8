/*
 * Plugs the network booster feature into a Prism host. RegisterTypes registers one shared model.
 * OnInitialized then picks a smaller font resource for some UI cultures, places the root view in
 * the feature region, and reports the module as loaded to analytics and to the event logger.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.NetworkBoosterModule.Models;
using IXVEVO.Omen.NetworkBoosterModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System.Threading;
using System.Windows;

namespace IXVEVO.Omen.NetworkBoosterModule
{
    public class NetworkBoosterModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            string currentCultureName = Thread.CurrentThread.CurrentUICulture.Name;

            // Cultures not listed keep the font size already in the application resources. The
            // cast to double throws if the source key is missing or holds another type.
            switch (currentCultureName)
            {
                case "es-ES":
                case "el-GR":
                    Application.Current.Resources["PrioritizationDualForceFontSize"] = (double)Application.Current.Resources["PrioritizationDualForceFontSizeForSmall"];
                    break;
                case "sr-Latn-RS":
                case "sl-SI":
                case "fi-FI":
                case "hr-HR":
                    Application.Current.Resources["PrioritizationDualForceFontSize"] = (double)Application.Current.Resources["PrioritizationDualForceFontSizeMiddle"];
                    break;
            }

            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            IAnalyticsService analytics = containerProvider.Resolve<IAnalyticsService>();
            regionManager.RegisterViewWithRegion("FeatureRegion", typeof(NetworkBoosterControl));
            analytics.AddToLoadedModules(GetType().Name);
            var moduleName = GetType().Name;
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "Module initialized: " + moduleName);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // As a singleton, every resolve of INetworkBoosterModel from this container gets the
            // same NetworkBoosterModel instance.
            containerRegistry.RegisterSingleton<INetworkBoosterModel, NetworkBoosterModel>();
        }
    }
}
