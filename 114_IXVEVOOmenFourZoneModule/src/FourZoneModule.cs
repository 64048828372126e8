using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.FourZoneModule.Models;
using IXVEVO.Omen.FourZoneModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.FourZoneModule
{
    /// <summary>
    /// Four zone lighting module which registers the four zone view in the feature region
    /// </summary>
    public class FourZoneModule : IModule
    {
        /// <summary>
        /// Call back after DLL loaded by Prism
        /// </summary>
        /// <param name="containerProvider">Containter provider</param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The four zone model is the dictionary of the button styles it looks up in the
            // application resources, so the shared instance is merged there.
            System.Windows.Application.Current.Resources.MergedDictionaries.Add((System.Windows.ResourceDictionary)containerProvider.Resolve<IFourZoneModel>());
            // Prism creates the control and shows it when the FeatureRegion is first realized. The
            // region name must match the name the shell declares exactly, or the view never
            // appears.
            containerProvider.Resolve<IRegionManager>().RegisterViewWithRegion("FeatureRegion", typeof(FourZoneControl));

#pragma warning disable VSTHRD110 // Observe result of async calls

            // These calls follow the view registration, so a failure reporting analytics cannot
            // keep the view out of the region. The module's own type name is used as the module's
            // key.
            AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {GetType().Name}");
        }

        /// <summary>
        /// Register service to container
        /// </summary>
        /// <param name="containerRegistry">Container registry</param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Registered as a singleton, so every view that resolves IFourZoneModel shares one
            // lighting state.
            containerRegistry.RegisterSingleton<IFourZoneModel, FourZoneModel>();
        }
    }
}
