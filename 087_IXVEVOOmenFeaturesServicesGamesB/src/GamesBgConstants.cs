/*
 * Holds string constants for the games background service, chiefly KeyToMessageMap, which
 * translates pipe event names from GamesPipeEventStr into the service's own message names, plus
 * fixed names for an executable, directories and debug tags.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Features.Services.Games.Common.Pipe;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    public static class GamesBgConstants
    {
        /// <summary>
        /// These are the values on the right-hand side of KeyToMessageMap; REFRESH_GAME_LIST maps
        /// to the shorter "REFRESH".
        /// </summary>
        internal const string CONFIG_REVERT_REQUEST = "CONFIG_REVERT_REQUEST";
        internal const string GAMES_BG_REFRESH = "REFRESH";
        internal const string GAMES_BG_LIST_CHANGED = "GAME_LIST_CHANGED";
        internal const string GAMES_BG_UPDATE_APP = "UPDATE_APP";
        internal const string GAMES_BG_UPDATE_APPS = "UPDATE_APPS";
        internal const string GAMES_BG_ADD_NEW_APP = "ADD_NEW_APP";

        internal const string GOOGLE_PLAY_TOP_GAMES_INITIAL_REQUEST = "GooglePlayTopGamesInitialRequest";

        /// <summary>
        /// The collection initializer calls Add, so a duplicate pipe key would throw when the class
        /// is first initialized.
        /// </summary>
        internal static readonly Dictionary<string, string> KeyToMessageMap = new Dictionary<string, string>()
        {
            {GamesPipeEventStr.REFRESH_GAME_LIST, GAMES_BG_REFRESH},
            {GamesPipeEventStr.CONFIG_REVERT_REQUEST, CONFIG_REVERT_REQUEST},
            {GamesPipeEventStr.GAME_LIST_CHANGED, GAMES_BG_LIST_CHANGED},
            {GamesPipeEventStr.UPDATE_APP, GAMES_BG_UPDATE_APP},
            {GamesPipeEventStr.UPDATE_APPS, GAMES_BG_UPDATE_APPS},
            {GamesPipeEventStr.ADD_NEW_APP, GAMES_BG_ADD_NEW_APP},
            {GamesPipeEventStr.GOOGLE_PLAY_TOP_GAMES_INITIAL_REQUEST, GOOGLE_PLAY_TOP_GAMES_INITIAL_REQUEST}
        };

        /// <summary>
        /// Expression-bodied properties return the same literal on each read but cannot be used
        /// where a compile-time constant is required.
        /// </summary>
        public static string GAME_PERF_STATICS_SERVER_NAME => "IXVEVO.Omen.Features.Services.Games.Background";
        public static string GFNClientExecutable => "GeForceNOW.exe";
        public static string AI_DATA_DIRECTORY => "runtime-app-data";
        public static string HP_OMEN_SERVICES => "HPOmenServices";
        public static string SAVED_CONFIGS_DIRECTORY => "OmenAI";
        public static string AI_DEBUG_FAIL_DATA_TAG => "dbgGamePerfUploadFailData";
        public static string AI_DEBUG_TRACE_DATA_TAG => "dbgGamePerfUploadTraceData";
    }
}
