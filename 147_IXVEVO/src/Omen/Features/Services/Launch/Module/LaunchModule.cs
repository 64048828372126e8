using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces;
using IXVEVO.Omen.Features.Services.Launch.Module.Views;
using IXVEVO.Omen.Features.Services.Launch.Module.ViewModels;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.Features.Services.Games.Module.ViewModels;
using GfnRedirectionAlert = IXVEVO.Omen.Features.Services.Games.Module.Views.GfnRedirectionAlert;
using IXVEVO.Omen.Features.Services.Homepage.Module.Models;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Launch.Module
{
    /// <summary>
    /// Prism module for the home screen: LaunchView is the first page of the feature region.
    /// </summary>
    public class LaunchModule : IModule
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LaunchModule()
        {       
        }

        /// <summary>
        /// The games adapter, the games list, the vitals model and the wallpaper repository are taken by
        /// the home page and its widgets before the on-demand games and gallery modules (and the home
        /// module, which only devices with scenes load) are there; those modules map the same types.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<LaunchView, LaunchViewModel>();
            // Shown by the home page before a cloud-streamed game starts.
            containerRegistry.RegisterDialog<GfnRedirectionAlert, GFNRedirectionAlertViewModel>();
            containerRegistry.Register<IGameLauncher, GameLauncher>();
            containerRegistry.RegisterSingleton<IGamesBGAdapter, GamesBGAdapter>();
            containerRegistry.Register<IGameCategorizedListHelper, GameCategorizedList>();
            containerRegistry.RegisterSingleton<IHomeControlModel, HomeControlModel>();
            containerRegistry.Register<IWallpaperRepository, WallpapersRepository>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            containerProvider.Resolve<IRegionManager>().RequestNavigate(CommonRegionConsts.FeatureRegion, nameof(LaunchView));
        }
    }
}
