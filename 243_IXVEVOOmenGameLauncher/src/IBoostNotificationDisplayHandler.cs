/*
 * Contract for two decisions: whether to show a boost notification for a MyGame, and whether to
 * close one for an App.
 */
using IXVEVO.Omen.GameLauncher.Models;

using GamesCLib = IXVEVO.Omen.GamesCommonLib.GameList;

namespace IXVEVO.Omen.GameLauncher
{
    public interface IBoostNotificationDisplayHandler
    {
        public bool ShouldDisplayBoostNotification(MyGame game);
        public bool ShouldCloseBoostNotification(GamesCLib.App app);
    }
}
