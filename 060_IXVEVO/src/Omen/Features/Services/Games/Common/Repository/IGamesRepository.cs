using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Common.Repository
{
    /// <summary>
    /// Games are keyed by app id in the apps table, while frame-rate and recommended settings are
    /// keyed by metadata id; keep the two ids distinct when calling.
    /// </summary>
    public interface IGamesRepository
    {
        /// <summary>
        /// Adds games in bulk to the database
        /// </summary>
        /// <param name="nodes"> games to add or update</param>
        /// <param name="insertOnly"> If true update will not happen if games are already present in the database</param>
        /// <returns></returns>
        int AddApps(IEnumerable<App> nodes, bool insertOnly = false);

        /// <summary>
        /// Adds games in to the database 1 by 1
        /// </summary>
        /// <param name="app">game to add or update</param>
        /// <returns></returns>
        bool AddApp(App app);

        /// <summary>
        /// Update the platform id for game in the database. if not present in database, will add
        /// </summary>
        /// <param name="gameDataList"></param>
        bool AddGameDataExtended(List<GameDataWithAdditionalPlatformInformation> gameDataList);

        /// <summary>
        /// Update the platform id for game in the database. if not present in database, will add
        /// </summary>
        /// <param name="gameData"></param>
        bool UpdateOrAddGameDataExtend(GameDataWithAdditionalPlatformInformation gameData);

        /// <summary>
        /// Adds games to glance table if missing
        /// </summary>
        /// <param name="gameDataList"></param>
        void UpdateOrAddGameNoMetadataId(List<GameDataWithAdditionalPlatformInformation> gameDataList);

        /// <summary>
        /// Deletes the gamesdataextended of the give platform
        /// </summary>
        /// <param name="platform"></param>
        /// <param name="platformId">singular platform id to delete. Not mandatory.</param>
        /// <returns></returns>
        int DeleteGameDataExtendedByPlatform(string platform = "", string platformId = "");

        /// <summary>
        /// Delete the glanceID from GamesDataExtend table on missing metadataID from other platforms
        /// </summary>
        /// <param name="metadataID">metadataID of the games</param>
        /// <param name="platform">platform of the game</param>
        /// <param name="platformId">id for the platform</param>
        /// <returns></returns>
        bool DeleteGameDataExtendedByMetadataId(string metadataID, string platform, string platformId);

        /// <summary>
        /// Provides all games from the GameDataWithAdditionalPlatformInformation table
        /// </summary>
        /// <returns></returns>
        IEnumerable<GameDataWithAdditionalPlatformInformation> GetAllGamesExtened(); 

        /// <summary>
        /// Provides all games for the specified platform from the GameDataWithAdditionalPlatformInformation table
        /// </summary>
        /// <param name="platform">platform name</param>
        /// <returns></returns>
        IEnumerable<GameDataWithAdditionalPlatformInformation> GetAllGamesOfPlatform(string platform); 
        

        /// <summary>
        /// Add all games from game data to apps table
        /// </summary>
        /// <param name="gamesData">list of games</param>
        /// <returns></returns>
        int AddGameData(IReadOnlyList<GameData> gamesData);

        /// <summary>
        /// Returns all the apps in the app table
        /// </summary>
        /// <returns></returns>
        List<App> GetAllApps();

        /// <summary>
        /// Provides all the games from the apps table that have isGame set to true
        /// </summary>
        /// <returns></returns>
        IEnumerable<App> GetAllGames(bool useCachedGames = true);

        /// <summary>
        /// Provides the games matching all the metadataID provided
        /// </summary>
        /// <param name="metadataIDs">List of metadataID</param>
        /// <returns></returns>
        IEnumerable<App> GetGamesByMetadataID(IEnumerable<string> metadataIDs);

        /// <summary>
        /// Provides all the games from the apps table
        /// </summary>
        /// <returns></returns>
        IEnumerable<App> GetAllGamesInDatabase();

        /// <summary>
        /// Provides all the games that have game time
        /// </summary>
        /// <returns></returns>
        IEnumerable<App> GetAllGamesWithGameTime();

        /// <summary>
        /// Provides all the other apps, not games
        /// </summary>
        /// <returns></returns>
        List<App> GetAllOtherApps(); 

        /// <summary>
        /// Provides the app matching the provided ID
        /// </summary>
        /// <param name="id">id of the app to get</param>
        /// <returns></returns>
        App GetAppByID(string id); 

        /// <summary>
        /// Gets all the apps designated as game launcher favorites
        /// </summary>
        /// <returns></returns>
        List<App> GetAllLauncherFavoriteApps();

        /// <summary>
        /// Determines if the metadataID is no longer associated to any game, so that the glance can be deleted.
        /// </summary>
        /// <param name="metaDataIds">list of metadataID</param>
        /// <returns></returns>
        bool ShouldDeleteMetadata(List<string> metaDataIds);

        /// <summary>
        /// Determines if the game should be marked as a game
        /// </summary>
        /// <param name="gameId">id of game to mark as a game</param>
        /// <returns></returns>
        bool ShouldMarkAsGame(string gameId);

        /// <summary>
        /// marks classifcation to other for all rows where platform is none and metadataid and gamename is blank.
        /// </summary>
        bool ShouldMarkBlankAppsAsOther();

        /// <summary>
        /// Deletes the app matching the provided ID
        /// </summary>
        /// <param name="id">id of the app to delete</param>
        /// <returns></returns>
        bool DeleteApp(string id);

        /// <summary>
        /// Deletes all the apps matching the provided ids
        /// </summary>
        /// <param name="ids">List of id</param>
        /// <returns></returns>
        bool ShouldDeleteMultipleApps(List<string> ids);

        /// <summary>
        /// Drops the apps table
        /// </summary>
        /// <returns></returns>
        bool ShouldDeleteAll();

        /// <summary>
        /// Get an app from the apps matching the provided name
        /// </summary>
        /// <param name="path">name of the app to get</param>
        /// <returns></returns>
        List<App> GetAllGamesMatchingFullIconPath(string path);

        /// <summary>
        /// Update the apps last used time
        /// </summary>
        /// <param name="id"></param>
        /// <param name="lastUsedTime"></param>
        bool UpdateLastUsedTime(string id, long lastUsedTime);

        /// <summary>
        /// Check and delete removed steam games from db
        /// </summary>
        void DeleteRemovedSteamGames();

        /// <summary>
        /// Check games present on the platform against games persent in the database
        /// </summary>
        /// <param name="gameList"></param>
        /// <param name="platform"></param>
        /// <returns>missing games</returns>
        IEnumerable<GameNamesAndPlatformID> GetMissingGamesFromDatabase(IEnumerable<GameNamesAndPlatformID> gameList, Platform platform);

        /// <summary>
        /// This function will take in the metaDataID and averageFPS list and update or add to games db
        /// </summary>
        /// <param name="metaDataId"></param>
        /// <param name="averageFPS"></param>
        /// <return>True if updated successfully</return>
        bool UpdateOrAddAverageFPSData(string metaDataID, List<int> averageFPS);

        /// <summary>
        /// This function will take in the MetaDataId and targetFPS and update or add to Games db
        /// </summary>
        /// <param name="metaDataID"></param>
        /// <param name="targetFPS"></param>
        /// <returns>True if updated successfully</returns>
        bool UpdateOrAddTargetFPSData(string metaDataID, int targetFPS);

        /// <summary>
        /// This function will take in the metaDataID, boostConfigValue, performanceConfigValue, isConfigUpdated, averageFPSWith
        /// Arguments(metaDataID, boostConfigValue, performanceConfigValue, isConfigUpdated, averageFPS, targetFPS, OmenAIIteration)
        /// </summary>
        /// <returns>True-Success, False-Fail</returns>
        bool AddRecommendedGameSettings(string metaDataID, string boostConfigValue, string performanceConfigValue, bool isConfigUpdated, int averageFPS, int targetFPS, int iterationValue);

        /// <summary>
        /// Reverts recommendation changes for specific games based on iteration
        /// </summary>
        /// <param name="metaDataId"></param>
        /// <param name="omenAIIteration"></param>
        /// <returns>True - Update success ; False - Update Fail</returns>
        bool RevertRecommendedGameSettings(string metaDataId, int omenAIIteration);

        /// <summary>
        /// Get Recommended Game Settings for the specific game
        /// </summary>
        /// <param name="metaDataId"></param>
        /// <returns>RecommendedGameSettings Type</returns>
        RecommendedGameSettings GetRecommendedGameSettings(string metaDataId);
    }
}
