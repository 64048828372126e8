using System.Collections.Generic;
using System.IO.Abstractions;
using System.Threading.Tasks;

namespace IXVEVO.Omen.GamesCommonLib.GameList
{
    /// <summary>
    /// Local store of apps and games, plus the cloud checks that decide which apps are games and
    /// fetch their metadata.
    /// </summary>
    public interface IGameListService
    {
        /// <summary>
        /// Takes the file system as an abstraction so it can be replaced, e.g. in tests.
        /// </summary>
        SyncResult PopulateGamesDatabase(IFileSystem fileSystem, List<App> appList);

        /// <summary>
        /// Save the games/apps
        /// </summary>
        void SaveGamesListInDatabase(List<App> appsToSave);

        /// <summary>
        /// Save the game data
        /// </summary>
        void SaveGameDataInDatabase(IReadOnlyList<GameData> dataToSave);

        /// <summary>
        /// Delete the game data from the database.  Usually called because cloud says this game is no longer a game.
        /// </summary>
        void DeleteGameDataInDatabase(List<string> blacklistedIds);

        /// <summary>
        /// Collects and gets all the Apps/Games from the database
        /// </summary>
        /// <returns>The collection of games/apps</returns>
        List<App> GetAppsFromDatabase();

        /// <summary>
        /// Collects and gets all of the games from the database
        /// </summary>
        List<App> GetGamesFromDatabase();

        /// <summary>
        /// Checks the supplied apps to see if they are recognized as games in the cloud.
        /// </summary>
        Task<List<App>> CheckForGamesWithService(List<App> appsToUpload);

        /// <summary>
        /// Checks the cloud service for any metadata associated with the supplied IDs
        /// </summary>
        Task<IReadOnlyList<GameData>> CheckForMetadataWithService(List<string> gameIds, bool forceRefresh = false);

        /// <summary>
        /// Return the id of the game found in the supplied list of apps.
        /// </summary>
        IEnumerable<string> GetGameIdsFromGamesList(IEnumerable<App> gamesList);

        bool UpdateApp(App myApp);

        //API to save multiple app at sigle go - using this API to insert the apps into our database for very first time by valvara app
        int UpdateApps(List<App> apps);

        /// <summary>
        /// Adds one app and returns a bool, unlike UpdateApps, which returns an int.
        /// </summary>
        bool AddNewApp(App app);

        App GetAppByID(string appId);
    }
}
