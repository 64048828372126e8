/*
 * Builds and maintains the game library for the background service. It collects apps installed on
 * the PC and prepares their icons, and it builds featured Google Play games from a downloaded
 * config. It fetches GeForce NOW games and ranks them with a second downloaded config. Updates,
 * analytics, database population and metadata sync are handed to the game list service. The
 * collaborators injected in the constructor are the only state the class holds.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.AppIndexer;
using IXVEVO.Omen.Core.Model.AppIndexer.GooglePlayGamesLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Utilities;
using Polly.Caching;
using IXVEVO.Omen.Features.Services.Games.Background.Models;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Icons;
using IXVEVO.Omen.Logger;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    public class GameListManager
    {
        private readonly IGameListService _gameListService;
        private readonly ILocalGameCollector _localGameCollector;
        private readonly IFeatureToggle _featureToggle;
        private readonly IAppIndexer _appIndexer;

        /// <summary>
        /// These names are appended directly to HTTPS_CONFIG_URL. The Google Play name also gets
        /// "-" plus GOOGLE_PLAY_CONFIG_VERSION, so its endpoint ends in
        /// "omengh-gpg-games-config-1.1".
        /// </summary>
        private static string GEFORCE_NOW_CONFIG_FILE_NAME => "omengh-popular-games-config";
        private static string GOOGLE_PLAY_CONFIG_FILE_NAME => "omengh-gpg-games-config";
        private static string GOOGLE_PLAY_CONFIG_VERSION => "1.1";

        private const string HTTPS_CONFIG_URL = "https://content.gamecontent.example/config/";
        private const string SUBDOMAIN = "";
        public GameListManager(ILocalGameCollector localGameCollector, IGameListService gameListService, IFeatureToggle featureToggle, IAppIndexer appIndexer)
        {
            _localGameCollector = localGameCollector;
            _gameListService = gameListService;
            _featureToggle = featureToggle;
            _appIndexer = appIndexer;
        }

        /// <summary>
        /// Icons are prepared for every app the collector returns, before the list goes back to the
        /// caller.
        /// </summary>
        public async Task<List<App>> GetLocalAppsAsync()
        {
            this.LogInfo("Setup games list.");
            List<App> localApps = await _localGameCollector.GetAllAppsOnPCAsync(_appIndexer).ConfigureAwait(false);
            this.LogInfo($"Prepare icons for local use. {localApps.Count} apps.");
            IconUtilities.PrepareIcons(localApps);
            this.LogInfo("Game sync complete");
            return localApps;
        }
        /// <summary>
        /// Each entry is fully built before it is added. If a later game fails, the games already
        /// added are still returned.
        /// </summary>
        public List<App> GetGooglePlayTop8Games()
        {
            var apps = new List<App>();
            try
            {
                var req = new HttpRequestBuilder
                {
                    Endpoint = $"{HTTPS_CONFIG_URL}{GOOGLE_PLAY_CONFIG_FILE_NAME}-{GOOGLE_PLAY_CONFIG_VERSION}"
                };

                // If the download yields null, reading GooglePlayGames throws. The catch below
                // then makes the method return an empty list.
                var games = HttpRequestHelper.DownloadType<PopularGooglePlayGames>(req).GooglePlayGames;

                foreach (var googlePlayGame in games)
                {
                    GameData gameData = new GameData
                    {
                        CoverImage = googlePlayGame.CoverArt,
                        GameTitle = googlePlayGame.GameName,
                        Genres = googlePlayGame.Genre,
                        Videos = googlePlayGame.Videos,
                        Screenshots = new List<string>(),
                        GameDescription = new GameDescription(googlePlayGame.Description, ""),
                        ReleaseDate = googlePlayGame.ReleaseDate,
                        Companies = new Companies
                        {
                            Publishers = new List<Company> { new Company("", googlePlayGame.Publisher) }
                        },
                        TechnicalSpecifications = new List<TechnicalSpecifications>
                        {new TechnicalSpecifications
                          {
                            // The six requirement rows copy config fields under fixed labels.
                            // Screenshots is left empty and the description's second part is
                            // blank.
                            Name = "Minimum System Requirements",
                            TechnicalSpecificationDetail = new List<TechnicalSpecificationDetail>
                            {
                              new TechnicalSpecificationDetail( "OS", googlePlayGame.OS, "1" ),
                              new TechnicalSpecificationDetail( "CPU", googlePlayGame.CPU, "2" ),
                              new TechnicalSpecificationDetail( "RAM", googlePlayGame.RAM, "3" ),
                              new TechnicalSpecificationDetail( "3D Video Card", googlePlayGame.VideoCard, "4" ),
                              new TechnicalSpecificationDetail( "Hard Disk Space", googlePlayGame.HDSpace, "5" ),
                              new TechnicalSpecificationDetail( "DirectX version", googlePlayGame.DirectXVersion, "6" )
                            }
                          }
                        }
                    };
                    // Only the social fields that have a value become links. See
                    // CreateGooglePlayLinks.
                    gameData.Links = CreateGooglePlayLinks(googlePlayGame);

                    var app = new App()
                    {
                        FriendlyName = googlePlayGame.GameName,
                        LauncherGameId = googlePlayGame.LauncherGameId,
                        Launcher = Platform.googleplaygames,
                        GameData = gameData,
                        FullIconPath = googlePlayGame.CoverArt, // Google Play games don't come with ICO icons, use cover art
                        AppType = App.APPTYPE_GAME,
                        LaunchString = GooglePlayGames.GetLaunchString(googlePlayGame.LauncherGameId)
                    };

                    apps.Add(app);
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex); // don't throw, user can still proceed with game library
            }
            // Returns whatever was added before any failure, possibly nothing.
            return apps;
        }
        /// <summary>
        /// Each link is labelled with the property name it came from. For example, a game with only
        /// Website set yields one link labelled "Website".
        /// </summary>
        private List<GameLink> CreateGooglePlayLinks(GooglePlayGame googlePlayGame)
        {
            List<GameLink> links = new List<GameLink>();
            string[] socialMediaArr = { "YouTube", "Twitter", "Facebook", "Website" };
            foreach (var socialMedia in socialMediaArr)
            {
                // Properties are read by reflection. Each name in the array must match a property
                // of GooglePlayGame exactly, or GetProperty returns null and GetValue throws. The
                // value must also be a string, or the cast throws. In GetGooglePlayTop8Games such
                // an exception ends the loop and loses the remaining games.
                string val = (string)googlePlayGame.GetType().GetProperty(socialMedia).GetValue(googlePlayGame);
                if (!String.IsNullOrEmpty(val))
                {
                    links.Add(new GameLink(val, socialMedia));
                }
            }

            return links;
        }
        /// <summary>
        /// Returns an empty list without any download when the feature toggle is off. This method
        /// has no catch of its own, so service or download errors reach the caller.
        /// </summary>
        public async Task<List<App>> GetGeForceNowGamesAsync()
        {
            var gfnList = new List<App>();
            if (_featureToggle.ShouldEnableGFN())
            {
                gfnList = await _gameListService.GetGeForceNowGamesAsync().ConfigureAwait(false);

                var config = HttpRequestHelper.DownloadType<PopularGfnGames>(new HttpRequestBuilder { Endpoint = $"{HTTPS_CONFIG_URL}{GEFORCE_NOW_CONFIG_FILE_NAME}" });
                // Ranking is skipped when there are no games or no config. The games are then
                // returned with whatever PopularGameIndex they already had.
                if (gfnList.Count != 0 && config != null)
                {
                    // Free games are ranked first, then purchased games, and each pass starts
                    // counting at 0. A game listed at position 2 among free games and at position
                    // 0 among purchased games ends with index 0.
                    UpdatePopularGameIndices(gfnList, config.FreeGames);
                    UpdatePopularGameIndices(gfnList, config.PurchasedGames);
                }
            }
            return gfnList;
        }
        public async Task<List<App>> VerifyGamesFromAppsAsync(List<App> apps)
        {
            this.LogInfo($"Checking for games with cloud service. {apps.Count} apps.");
            return await _gameListService.CheckLocalAppsForGamesAsync(apps).ConfigureAwait(false);
        }
        /// <summary>
        /// Sets PopularGameIndex to the position of each popular entry. Matching is by App.ID
        /// against GameId, and only the first matching app is updated. Apps that are not listed are
        /// left unchanged. If a GameId repeats, its later position overwrites the earlier one.
        /// </summary>
        private void UpdatePopularGameIndices(IEnumerable<App> list, IReadOnlyList<PopularGame> popularGames)
        {
            var count = 0;
            while (count < popularGames.Count)
            {
                var app = list.FirstOrDefault(x => x.ID == popularGames[count].GameId);
                if (app != null)
                {
                    app.PopularGameIndex = count;
                }
                count++;
            }
        }
        /// <summary>
        /// These methods pass through to the game list service and return its results unchanged.
        /// </summary>
        public bool UpdateApp(App myApp)
        {
            return _gameListService.UpdateApp(myApp);
        }
        public int UpdateApps(List<App> myApps)
        {
            return _gameListService.UpdateApps(myApps);
        }
        public void SendAnalyticsForNewGames(IEnumerable<App> appsOnSys)
        {
            _gameListService.SendAnalyticsForNewGames(appsOnSys);
        }
        public SyncResult PopulateGamesDatabase(IFileSystem fileSystem, List<App> listLocal)
        {
            return _gameListService.PopulateGamesDatabase(fileSystem, listLocal);
        }
        /// <summary>
        /// Blacklisted metadata IDs are gathered from the list before any service call. The
        /// download-and-save step and the delete step each run only when their list is non-empty.
        /// </summary>
        public async Task SyncCloudMetadata(List<App> gamesList)
        {
            this.LogTrace();
            var blacklistedIds = gamesList.Where(x => x.Blacklisted).Select(y => y.MetadataId).ToList();
            var ids = _gameListService.GetGameIdsFromGamesList(gamesList).ToList();

            if (ids.Count > 0)
            {
                this.LogInfo($"Downloading and saving metadata for games. {ids.Count} games to download.");
                // Metadata comes back for the IDs the service chose from the games list, and it is
                // saved in one call.
                var gameData = await _gameListService.CheckForMetadataWithService(ids).ConfigureAwait(false);
                _gameListService.SaveGameDataInDatabase(gameData);
            }

            if (blacklistedIds.Count > 0)
            {
                this.LogInfo($"Deleting blacklisted games. {blacklistedIds.Count} games to delete.");
                _gameListService.DeleteGameDataInDatabase(blacklistedIds);
            }
            this.LogInfo("Done syncing cloud metadata.");
        }
        /// <summary>
        /// All the work here is synchronous, so a completed task is returned. Icons are prepared
        /// only when the service reports that the app was added.
        /// </summary>
        public Task AddNewApp(string appPath)
        {
            this.LogInfo($"Adding new AppPath: {appPath}.");
            App newApp = _localGameCollector.GetAppFromPath(appPath);
            if (_gameListService.AddNewApp(newApp))
            {
                this.LogInfo("Adding new app success. Saving icon...");
                IconUtilities.PrepareIcons(new List<App> { newApp });
            }

            return Task.CompletedTask;
        }
    }
}
