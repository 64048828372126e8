namespace IXVEVO.Omen.Core.Model.AppIndexer.GooglePlayGamesLibrary
{
    /// <summary>
    /// Google Play Games for PC: its folders and the protocol that starts one of its games.
    /// </summary>
    public static class GooglePlayGames
    {
        internal const string LAUNCH_URL_PREFIX = "googleplaygames://launch/?id=";
        internal const string START_MENU_FOLDER = "Google Play Games";

        public static string GetLaunchString(string launcherGameId) => LAUNCH_URL_PREFIX + launcherGameId;
    }
}
