/*
 * Stores the game card zoom level in the command-center settings and reads it back, so the level
 * persists between sessions. Reading the property yields -1 when the settings lookup fails.
 */
using IXVEVO.Omen.GamesCommonLib.GameLauncher.Interfaces;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;

namespace IXVEVO.Omen.GamesCommonLib.GameLauncher
{
    public class GameLauncherStore : OCCCommonStore, IGameLauncherStore
    {
        #region Game launcher

        private const string GAME_CARD_ZOOM_LEVEL = "GameCardZoomLevel";

        public int ZoomLevel
        {
            get
            {
                int value;
                if (OmenCommandCenterRegistry.TryGetValueFromSettings(GAME_CARD_ZOOM_LEVEL, out value, 0)) return value;

                // A failed lookup gives -1 rather than the 0 handed to the lookup call.
                return -1;
            }
            set => OmenCommandCenterRegistry.TrySetValueToSettings(GAME_CARD_ZOOM_LEVEL, value);
        }

        public GameLauncherStore()
        {
        }
        #endregion
    }
}
