using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.LightSyncModule.Models;
using IXVEVO.Omen.LightSyncModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.LightSyncModule
{
    public class LightSyncModule : IModule
    {
        /// <summary>
        /// This method called when the module initialized
        /// </summary>
        /// <param name="containerProvider"></param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The feature region takes the top-level view first; the group, mode and mode-content
            // regions it hosts are filled with their default views after it.
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();

            // Setup module feature region
            regionManager.RegisterViewWithRegion(Const.Regions.Feature, typeof(LightSyncControl));

            // Setup sub regions
            regionManager.RegisterViewWithRegion(Const.Regions.Group, typeof(GroupControl));
            regionManager.RegisterViewWithRegion(Const.Regions.Mode, typeof(ModeControl));
            // Static is the view shown in the mode-content region until the mode menu navigates
            // elsewhere.
            regionManager.RegisterViewWithRegion(Const.Regions.ModeContent, typeof(StaticModeControl));

            var moduleName = GetType().Name;

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
        }

        /// <summary>
        /// This method called when the module is registered
        /// </summary>
        /// <param name="containerRegistry"></param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // A single model instance is shared, so every view model in the module sees the same
            // group list and profile storage.
            containerRegistry.RegisterSingleton<ILightSyncControlModel, LightSyncControlModel>();
        }

    }
}
