/*
 * Plugs the game store feature into the Prism shell. RegisterTypes makes the store control and its
 * view model available for navigation, and the exit-confirm dialog available by name.
 * OnInitialized, which Prism calls after registration, attaches the store control to the shared
 * feature region so it is built when that region is shown.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.GameStore.Module.Views;
using IXVEVO.Omen.Features.Services.GameStore.Module.ViewModels;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.GameStore.Module
{
    public class GameStoreModule : IModule
    {
        internal static readonly string FEATURE_REGION = "FeatureRegion";
        /// <summary>
        /// Kept virtual, so a derived type can override it to supply the region manager instead of
        /// resolving one from the container.
        /// </summary>
        internal virtual IRegionManager GetRegionManager(IContainerProvider containerProvider) => containerProvider.Resolve<IRegionManager>();
        public void OnInitialized(IContainerProvider containerProvider)
        {
            this.LogInfo("OnInitialized ImageGalleryModule", "OnInitialized");
            GetRegionManager(containerProvider).RegisterViewWithRegion(FEATURE_REGION, typeof(GameStoreControl));
            this.LogInfo("OnInitialized adding to feature regions done", "OnInitialized");
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<GameStoreControl, GameStoreControlViewModel>();
            containerRegistry.RegisterDialog<GameStoreExitConfirmDialog, GameStoreExitConfirmDialogModel>();
        }
    }
}
