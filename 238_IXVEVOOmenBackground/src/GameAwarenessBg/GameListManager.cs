/*
 * Finds the apps installed on the PC, asks a cloud game service which of them are games, and saves
 * the confirmed games to the games database. The usual path is SetupGamesList, which collects the
 * apps and prepares their icons. Its result goes to VerifyGamesFromApps, which may first append
 * mock entries (the mode is read once from a registry setting in the constructor) and ranks
 * popular cloud titles when that feature is on. It then stores the games and returns the sync
 * list. SyncCloudMetadata takes a games list, downloads metadata for its ids and deletes
 * blacklisted entries. The remaining public methods pass single-app updates, lookups, additions
 * and launches to the service or the launcher.
 */
using IXVEVO.Omen.Background.GameAwaenessBg.Models;
using IXVEVO.Omen.Core.Common;
using Enums = IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.AppIndexer;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.GamesCommonLib.Api;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.GameList.Interfaces;
using IXVEVO.Omen.GamesCommonLib.Icons;
using IXVEVO.Omen.GamesCommonLib.Pipe;
using IXVEVO.Omen.GamesCommonLib.Repository;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.GameAwarenessBg
{
    public class GameListManager
    {
        private readonly GameLauncher _gameLauncher;
        private readonly IGameListService _gameListService;
        private readonly ILocalGameCollector _localGameCollector;
        /// <summary>
        /// Set only in the constructor; a missing or unrecognised setting leaves it at None, the
        /// enum's first member and default value.
        /// </summary>
        private readonly GfnMockDataMode _mockDataMode;
        private readonly IFeatureToggle _featureToggle;

        private const string ENABLE_MOCK_DATA_KEY = "MockGFNDataMode";
        private const string LOCAL_MOCK_DATA = "local";
        private const string JSON_MOCK_DATA = "json";

        private const string HTTPS_CONFIG_URL = "https://cdn.cloudplay.example/config/";
        private const string CONFIG_FILE_NAME = "omengh-popular-games-config";
        private const string SUBDOMAIN = "";

        public GameListManager(IGamesRepository gamesRepository, IFeatureToggle featureToggle)
        {
            this._gameLauncher = new GameLauncher();
            this._localGameCollector = new LocalGameCollector(new OmenCommandCenterRegistry(), new OCCCommonStore());
            this._gameListService = new GameListService(gamesRepository, new GamesApi());
            _featureToggle = featureToggle;

            // The result of the lookup is ignored; a missing value gives null, which the
            // null-conditional ToLower keeps as null, so the mode stays None. Matching is
            // case-insensitive: "JSON" becomes "json" and selects Json.
            OmenCommandCenterRegistry.TryGetValueFromSettings(ENABLE_MOCK_DATA_KEY, out string enableMockDataString);
            var mockLower = enableMockDataString?.ToLower();
            if (mockLower == LOCAL_MOCK_DATA)
            {
                _mockDataMode = GfnMockDataMode.Local;
            }
            else if (mockLower == JSON_MOCK_DATA)
            {
                _mockDataMode = GfnMockDataMode.Json;
            }
        }

        /// <summary>
        /// Returns every app the indexer finds, not only games; icons are prepared before
        /// returning, so they exist by the time the list reaches VerifyGamesFromApps.
        /// </summary>
        public async Task<List<App>> SetupGamesList()
        {
            this.LogInfo("GameListManager: Setup games list.");
            var foundGames = await _localGameCollector.GetAllAppsOnPCAsync(new AppsIndexer());

            this.LogInfo($"Prepare icons for local use. {foundGames.Count} apps.");
            await IconUtilities.PrepareIconsAsync(foundGames);
            this.LogInfo("Game sync complete");

            return foundGames;
        }

        public async Task<List<App>> VerifyGamesFromApps(List<App> apps)
        {
            this.LogInfo($"Checking for games with cloud service. {apps.Count} apps.");
            // Mock entries are appended to the caller's own list, so the list the caller passed in
            // also grows.
            switch (_mockDataMode)
            {
                case GfnMockDataMode.Local:
                    apps.AddRange(GfnMockDataProvider.MockedGfnGamesAsApps);
                    break;
                case GfnMockDataMode.Json:
                    {
                        apps.AddRange(GfnMockDataProvider.MockedJsonGamesAsApps);
                        break;
                    }
                case GfnMockDataMode.None:
                default:
                    break;
            }

            var cloudGamesToVerify = await this._gameListService.CheckForGamesWithService(apps);

            // GFN Cloud Games
            if (_featureToggle.ShouldEnableGFN())
            {
                // The popular-games config is downloaded synchronously inside this async method; a
                // null result skips the ranking, and the games are saved without new indices.
                var popularGfnGames = HttpRequestHelper.DownloadType<PopularGfnGames>(new HttpRequestBuilder
                {
                    Endpoint = HTTPS_CONFIG_URL + CONFIG_FILE_NAME
                });

                if (popularGfnGames != null)
                {
                    // Each index is the game's position in its list, so the third entry gets 2.
                    // Purchased games are applied after free games, so a game in both lists ends
                    // with its purchased-list position.
                    UpdatePopularGameIndices(cloudGamesToVerify, popularGfnGames.FreeGames);
                    UpdatePopularGameIndices(cloudGamesToVerify, popularGfnGames.PurchasedGames);
                }
            }

            this.LogInfo($"Saving identified games in the database. {cloudGamesToVerify?.Count} games.");
            var result = this._gameListService.PopulateGamesDatabase(new FileSystem(), cloudGamesToVerify);

            return result.SyncList;
        }

        /// <summary>
        /// For each popular game, takes the first app whose ID matches and sets its index. Popular
        /// games with no matching app are skipped. Apps not in the list keep whatever index they
        /// already had.
        /// </summary>
        private void UpdatePopularGameIndices(IEnumerable<App> list, IReadOnlyList<PopularGame> popularGames)
        {
            for (int i = 0; i < popularGames.Count; i++)
            {
                var g = list.FirstOrDefault(x => x.ID == popularGames[i].GameId);
                if (g != null)
                {
                    g.PopularGameIndex = i;
                }
            }
        }

        public bool UpdateApp(App myApp)
        {
            return (_gameListService.UpdateApp(myApp));
        }


        /// <summary>Updates app records in the database</summary>
        /// <param name="myApps">List of app objects</param>
        /// <returns>Number of records updated</returns>
        public int UpdateApps(List<App> myApps)
        {
            return (_gameListService.UpdateApps(myApps));
        }

        /// <summary>
        /// The game arrives as an untyped object and is converted to App before its name is logged
        /// and it is launched.
        /// </summary>
        public void LaunchGame(object gameToLaunch, Enums.PlayButtonEntryPointTypes playEntryPoint, Enums.GFNGameFlags isGFNGame)
        {
            var game = gameToLaunch.ConvertToObject<App>();
            this.LogInfo("Launching game " + game.FriendlyName);
            _gameLauncher.LaunchGame(game, playEntryPoint, isGFNGame);
        }

        /// <summary>
        /// A null list only logs and returns, so the database is left untouched.
        /// </summary>
        public async Task SyncCloudMetadata(List<App> gamesList)
        {
            if (gamesList == null)
            {
                this.LogInfo("Games list is null. API for the games list may be down or not working.");
                return;
            }

            this.LogInfo("Sync and download cloud metadata.");

            // Lazy query over the list; it is evaluated again by each Any, Count and ToList below.
            var blacklistedIds = gamesList.Where(x => x.Blacklisted).Select(y => y.MetadataId);
            var gameIds = _gameListService.GetGameIdsFromGamesList(gamesList);

            // If there's Metadata to Sync, Download And Save Metadata
            if (gameIds.Any())
            {
                this.LogInfo($"Downloading and saving metadata for games. {gameIds.Count()} games to download.");

                // Metadata is fetched for all ids at once and then saved. Deletion of blacklisted
                // games runs after this save, so no blacklisted record survives the sync even if
                // the fetched metadata included it.
                var upToDateMetadata = await _gameListService.CheckForMetadataWithService(gameIds.ToList());
                _gameListService.SaveGameDataInDatabase(upToDateMetadata);
            }

            // If there are blacklistedIds, Delete the game from Database
            if (blacklistedIds.Any())
            {
                this.LogInfo($"Deleting blacklisted games. ${blacklistedIds.Count()} games to delete.");
                _gameListService.DeleteGameDataInDatabase(blacklistedIds.ToList());
            }

            this.LogInfo("Done syncing cloud metadata.");
        }

        public async Task AddNewApp(string appPath)
        {
            this.LogInfo("Adding new app.");
            // The app is built from the path first; its icon is prepared only when the service
            // reports the add succeeded, so a false result ends the call without any further step.
            var foundApp = _localGameCollector.GetAppFromPath(appPath);
            if (_gameListService.AddNewApp(foundApp))
            {
                this.LogInfo("Adding new app success.  Saving icon...");
                await IconUtilities.PrepareIconsAsync(new List<App>() { foundApp });
            }
        }

        public App GetAppByID(string appId)
        {
            return _gameListService.GetAppByID(appId);
        }

        private async Task<bool> HasClientDevicesAsync()
        {
            OCCAuthProvider authProvider = new OCCAuthProvider();
            if (string.IsNullOrEmpty(authProvider.UserId))
            {
                return false;
            }

            return (await CloudService.CloudApi.GetListOfDevices(authProvider, authProvider.UserId).ConfigureAwait(false))
                        .Where(device => !device.IsHost).Any();
        }

        /// <summary>
        /// None comes first, so it is what _mockDataMode holds when the constructor assigns
        /// nothing.
        /// </summary>
        enum GfnMockDataMode
        {
            None,
            Local,
            Json
        }
    }
}
