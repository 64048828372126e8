/*
 * Persists the game card zoom level as an integer setting keyed GameCardZoomLevel; reading it
 * before any value is saved returns -1.
 */
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList
{
    public class GameLauncherStore : OCCCommonStore, IGameLauncherStore
    {
        private const string GAME_CARD_ZOOM_LEVEL = "GameCardZoomLevel";

        public int ZoomLevel
        {
            get => OmenCommandCenterSettingsProvider.GetIntegerValue(GAME_CARD_ZOOM_LEVEL, -1);
            set => OmenCommandCenterSettingsProvider.SetIntegerValue(GAME_CARD_ZOOM_LEVEL, value);
        }
    }
}
