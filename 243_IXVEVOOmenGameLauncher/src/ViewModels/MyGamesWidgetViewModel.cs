using System;
using IXVEVO.Omen.GameLauncher.Models;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.GameLauncher.ViewModels
{ 
    /// <summary>
    /// This base class provides the navigation for widgets that display the user's games.
    /// </summary>
    public abstract class MyGamesWidgetViewModel : BindableBase
    {
        /// <summary>
        /// Region manager will be used to navigate to the MyGames and GameInfo views if the user clicks "more info" or the arrow...
        /// </summary>
        private readonly IRegionManager _regionManager;


        protected MyGamesWidgetViewModel(IRegionManager regionManager)
        {
            // Both navigation helpers use this manager, so it is required when the object is
            // built.
            _regionManager = regionManager ?? throw new ArgumentNullException(nameof(regionManager));
        }

        /// <summary>
        /// Navigate to GameInfo view
        /// </summary>
        /// <param name="game">The game to show.</param>
        public void MoreInfoNavCommandExecute(MyGame game)
        {
            // The tile menu is closed before navigating so it is not left open when the view comes
            // back.
            game.TileMenuIsOpen = false;
            NavigationParameters parameters = new NavigationParameters {{"Game", game}};
            _regionManager.RequestNavigate(
                GameLauncherModule.FEATURE_REGION, GameLauncherModule.GAME_INFO_CONTROL, parameters);
        }

        /// <summary>
        /// Navigate to GameLauncher view's MyGames tab
        /// </summary>
        public void MyGamesNavCommandExecute()
        {
            // The key being present, not its empty value, is what carries the navigation
            // parameter.
            NavigationParameters parameters = new NavigationParameters {{GameLauncherModule.MY_GAMES_WIDGET, string.Empty}};
            _regionManager.RequestNavigate(
                GameLauncherModule.FEATURE_REGION, "GameLauncherControl", parameters);
        }

    }
}
