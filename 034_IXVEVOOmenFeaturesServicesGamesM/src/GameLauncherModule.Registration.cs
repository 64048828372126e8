using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using Prism.Ioc;

namespace IXVEVO.Omen.Features.Services.Games.Module
{
    public partial class GameLauncherModule
    {
        /// <summary>
        /// Registers the library services that the module's view models take and that the app does not
        /// register. The pipe adapter (it opens the GameAwarenessFg pipe server) and the details popup
        /// service (shared by the library and the popup view models) are single instances.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<IGameLauncher, GameLauncher>();
            containerRegistry.RegisterSingleton<IGamesBGAdapter, GamesBGAdapter>();
            containerRegistry.RegisterSingleton<IGameDetailsPopUpService, GameDetailsPopUpService>();
            containerRegistry.Register<IGameCategorizedListHelper, GameCategorizedList>();
            containerRegistry.Register<IGameGroupingAlgo, GameGroupingAlgo>();
            containerRegistry.Register<IGameFilteredList, GameFilteredList>();
            containerRegistry.Register<IUninstalledGameHandler, UninstalledGameHandler>();
            containerRegistry.Register<IBoostNotificationDisplayHandler, BoostNotificationDisplayHandler>();
            // The game details popup reads and writes game-time consent through it.
            containerRegistry.Register<Games.Common.GameTime.IGameAwarenessStore, Games.Common.GameTime.GameAwarenessStore>();
            // Shown by the library before a Google Play Games title opens and by the GeForce NOW recall.
            containerRegistry.RegisterDialog<Views.GPGRedirectionAlert, ViewModels.GPGRedirectionAlertViewModel>();
            containerRegistry.RegisterDialog<Views.GFNValueProp, ViewModels.GFNValuePropViewModel>();
        }
    }
}
