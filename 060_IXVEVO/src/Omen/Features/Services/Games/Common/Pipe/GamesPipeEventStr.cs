/*
 * Named topic strings for game events, exposed as expression-bodied properties or readonly fields.
 * Either way each member returns a fixed text. Changing a value changes the text itself, while
 * renaming a member does not.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.Pipe
{
    public static class GamesPipeEventStr
    {
        public static string NEW_GAMES_COUNT_CHANGED => "NewGamesCountChanged";

        public static string GOOGLE_PLAY_TOP_GAMES_INITIAL_REQUEST => "GooglePlayTopGamesInitialRequest";
        public static string GOOGLE_PLAY_TOP_GAMES_UPDATED => "GooglePlayTopGamesUpdated";

        public static readonly string ADD_NEW_APP = "AddNewApp";
        public static readonly string APPLIST_UPDATED = "AppListUpdated";
        public static readonly string CONFIG_REVERT_REQUEST = "CONFIG_REVERT_REQUEST";
        public static readonly string CONFIG_REVERT_SUCCESSFUL = "CONFIG_REVERT_SUCCESSFUL";
        public static readonly string CONFIG_REVERT_SAVED = "CONFIG_REVERT_SAVED";
        public static readonly string CONFIG_OPTIMIZATION_APPLIED = "CONFIG_OPTIMIZATION_APPLIED";
        public static readonly string GAME_LAUNCHED = "GameLaunched";
        /// <summary>
        /// The value here is "RefreshGameListChanged", not the member name. The CONFIG_ values are
        /// upper case while the others are PascalCase, so a value must be copied exactly and not
        /// inferred from its member name.
        /// </summary>
        public static readonly string GAME_LIST_CHANGED = "RefreshGameListChanged";
        public static readonly string GAME_TIME_UPDATED = "GameTimeUpdated";
        public static readonly string REFRESH_GAME_LIST = "RefreshGameList";
        public static readonly string UPDATE_APP = "UpdateApp";
        public static readonly string UPDATE_APPS = "UpdateApps";
    }
}
