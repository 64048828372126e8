using IXVEVO.Omen.GamesCommonLib.Pipe;
using System.Collections.Generic;

namespace IXVEVO.Omen.Background.GameAwarenessBg
{
    public static class GamesBgConstants
    {
        /// <summary>
        /// These are the internal message names that pipe events are translated into.
        /// </summary>
        internal const string GAMES_BG_REFRESH = "REFRESH";
        internal const string GAMES_BG_LIST_CHANGED = "GAME_LIST_CHANGED";
        internal const string GAMES_BG_UPDATE_APP = "UPDATE_APP";
        internal const string GAMES_BG_UPDATE_APPS = "UPDATE_APPS";
        internal const string GAMES_BG_ADD_NEW_APP = "ADD_NEW_APP";

        /// <summary>
        /// Map to translate pipe events between HW, OGH, and the Background process.
        /// This map should get build out as features are added.
        /// </summary>
        internal static readonly Dictionary<string, string> KeyToMessageMap = new Dictionary<string, string>()
        {
            { GamesPipeEventStr.REFRESH_GAME_LIST, GAMES_BG_REFRESH },
            { GamesPipeEventStr.GAME_LIST_CHANGED, GAMES_BG_LIST_CHANGED },
            { GamesPipeEventStr.UPDATE_APP, GAMES_BG_UPDATE_APP },
            { GamesPipeEventStr.UPDATE_APPS, GAMES_BG_UPDATE_APPS },
            { GamesPipeEventStr.ADD_NEW_APP, GAMES_BG_ADD_NEW_APP }
        };
    }
}
