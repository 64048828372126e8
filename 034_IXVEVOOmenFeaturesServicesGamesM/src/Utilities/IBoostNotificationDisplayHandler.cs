using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Module.Models;

namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    /// <summary>
    /// Decides when boost notifications may be shown or closed for a game.
    /// </summary>
    public interface IBoostNotificationDisplayHandler
    {
        /// <summary>
        /// Checks if the boost notification should be closed or too early to display a close user notification.
        /// </summary>
        /// <param name="app">App settings to check the GPA status.</param>
        /// <returns>True if the boost notification should be closed, false if it is too early to close and UI should show a closing message.</returns>
        bool ShouldCloseBoostNotification(App app);

        /// <summary>
        /// Checks if the boost notification should be displayed or not.
        /// </summary>
        /// <param name="game">Mygame to get the App settings of the game</param>
        /// <returns>True if the boost notification should be displayed, false if it should not.</returns>
        public bool ShouldDisplayBoostNotification(MyGame game);
    }
}
