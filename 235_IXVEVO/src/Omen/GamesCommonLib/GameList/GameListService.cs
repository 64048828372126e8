/*
 * Keeps the stored app list in step with the apps found on the system and enriches the apps with
 * cloud game lookups and metadata. PopulateGamesDatabase is the main path. It first sends
 * analytics for new games when more apps are found than are stored: cloud lookup, then metadata
 * ids, then a metadata fetch, then a comparison with stored games. It then merges the two lists,
 * deletes stale ids and writes the merged list back. Metadata fetches are serialized by a
 * semaphore and cached in static properties. That cache is shared by all instances and cleared by
 * each constructor.
 */
using IXVEVO.Omen.GamesCommonLib.Repository;
using IXVEVO.Omen.GamesCommonLib.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Common.Extensions;
using System.Threading;
using System.Threading.Tasks;
using System.IO.Abstractions;
using IXVEVO.Omen.GamesCommonLib.Api;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.GamesCommonLib.GameList
{
    public class GameListService:IGameListService
    {
        #region Fields
        private readonly IGamesRepository _gamesRepository;
        private readonly IGamesApi _gamesApi;
        /// <summary>
        /// These lists are static, so every instance reads the same cache. Constructing a new
        /// service replaces both with empty lists, which forces the next metadata call to fetch.
        /// </summary>
        public static IReadOnlyList<string> LastGameIdsSynced { get; private set; }
        public static IReadOnlyList<GameData> LastGameData { get; private set; }
        /// <summary>
        /// The single slot makes the cache check, the fetch and the cache update in
        /// CheckForMetadataWithService run as one step per caller.
        /// </summary>
        private readonly SemaphoreSlim _metadataSimaphoreSlim = new SemaphoreSlim(1, 1);
        #endregion

        public GameListService(IGamesRepository gamesRepository, IGamesApi gamesApi)
        {
            _gamesRepository = gamesRepository;
            _gamesApi = gamesApi;
            LastGameIdsSynced = new List<string>();
            LastGameData = new List<GameData>();
        }

        private void SendAnalyticsForNewGames(List<App> appsOnSys)
        {
            // The async lookup runs on a pool thread and is blocked on, so its continuations do
            // not need the calling thread's context.
            var gamesList = Task.Run(() => CheckForGamesWithService(appsOnSys)).Result;

            if (gamesList == null)
            {
                this.LogInfo("GameListService: ServiceGames null");
                return;
            }

            var gameIds = GetGameIdsFromGamesList(gamesList);
            // When no ids qualify, both the stored-games read and the metadata fetch are skipped.
            var isValidQueryOption = gameIds.Any();

            if (isValidQueryOption == true)
            {
                var gamesFromDatabase = _gamesRepository.GetAllGames();
                var checkCloudGameDatabaseResult = Task.Run(() => CheckForMetadataWithService(gameIds.ToList())).Result;

                foreach (var currentGameData in checkCloudGameDatabaseResult)
                {
                    // Analytics is sent only for metadata whose id does not match a stored game.
                    if (gamesFromDatabase.FirstOrDefault(g => g.MetadataId == currentGameData.MetadataId) == null)
                    {
                        this.LogInfo($"Found newly added game for GA: {currentGameData.GameTitle}, MetaDataId: {currentGameData.MetadataId}.");
                        // A null MetadataId is reported as an empty string.
                        GamesCommonLibAnalytics.MyGamesAddGameToLauncher(currentGameData.MetadataId ?? "").ConfigureAwait(true);
                    }
                }
            }
        }

        public SyncResult PopulateGamesDatabase(IFileSystem fileSystem, List<App> list)
        {
            this.LogInfo("Populating games database.");
            var dbApps = _gamesRepository.GetAllApps();
            // The gate is only a count comparison. With 10 stored and 12 found, analytics runs.
            // With 12 stored and 12 found where one app was swapped for another, it is skipped
            // even though one game is new.
            if (dbApps.Count < list.Count)
            {
                SendAnalyticsForNewGames(list);
            }
            else
            {
                this.LogInfo("Skipping analytics as there are no new games.");
            }

            var syncResult = SyncAppLists(list, dbApps, fileSystem);
            if (syncResult.RemovedIdsList.Count > 0)
            {
                this.LogInfo($"Found {syncResult.RemovedIdsList.Count} apps to delete.");
                // Stale ids are deleted before the merged list is written.
                _gamesRepository.ShouldDeleteMultipleApps(syncResult.RemovedIdsList);
            }
            if (syncResult.SyncList.Count > 0)
            {
                this.LogInfo($"Found {syncResult.SyncList.Count} apps to add.");
                // SyncList is the whole local list, so every found app is written back, not only
                // the new ones.
                _gamesRepository.AddApps(syncResult.SyncList);
            }
            return syncResult;
        }
        public void SaveGamesListInDatabase(List<App> appsToSave)
        {
            if(appsToSave != null)
                _gamesRepository.AddApps(appsToSave);
        }

        public void SaveGameDataInDatabase(IReadOnlyList<GameData> dataToSave)
        {
            if (dataToSave != null)
                _gamesRepository.AddGameData(dataToSave);

        }
        public void DeleteGameDataInDatabase(List<string> blacklistedIds)
        {
            if(blacklistedIds != null)
                _gamesRepository.ShouldDeleteMetadata(blacklistedIds);

        }

        /// <summary>
        /// Returns null when the cloud response is null. An empty or null cloud list is returned
        /// unchanged. Otherwise the cloud data is merged into appsToCheck and that local list is
        /// returned, not the cloud list.
        /// </summary>
        public async Task<List<App>> CheckForGamesWithService(List<App> appsToCheck)
        {
            this.LogInfo($"{nameof(CheckForGamesWithService)}(): {appsToCheck.Count} apps to check.");
            var gamesResponse = await _gamesApi.LookupGamesWithCloud(appsToCheck);
            List<App> cloudGamesList = null;
            if (gamesResponse != null)
            {
                cloudGamesList = gamesResponse.GamesList;
                if (cloudGamesList?.Count > 0)
                {
                    this.LogInfo($"Cloud reporting {cloudGamesList.Count} games.");
                    cloudGamesList = SyncCloudList(appsToCheck, cloudGamesList);
                }
            }
            return cloudGamesList;
        }

        public async Task<IReadOnlyList<GameData>> CheckForMetadataWithService(List<string> gameIds, bool forceRefresh = false)
        {
            await _metadataSimaphoreSlim.WaitAsync();
            try
            {
                // Fetches when the cache is empty, a refresh is forced, or the given ids differ
                // from the last ids synced; otherwise cached data is returned.
                if ((LastGameData == null || LastGameData.Count == 0) || forceRefresh
                    || LastGameIdsSynced == null || !new HashSet<string>(LastGameIdsSynced).SetEquals(gameIds))
                {
                    this.LogInfo($"Found {gameIds.Count} games to check.");
                    // Ids are grouped by ChunkBy(75). Each group becomes its own GetGamesMetadata
                    // request, and all requests run concurrently.
                    var chunks = gameIds.ChunkBy(75);
                    var checkMetadataTask = new List<Task<List<GameData>>>();
                    foreach (var chunk in chunks)
                    {
                        checkMetadataTask.Add(_gamesApi.GetGamesMetadata(chunk));
                    }

                    // If any request fails, WhenAll throws before either cache property is
                    // assigned, so the old cache stays. The finally block still releases the
                    // semaphore.
                    LastGameData = (await Task.WhenAll(checkMetadataTask)).SelectMany(i => i).ToList();
                    // The caller's list itself is kept, not a copy, so later changes to that list
                    // change what the next call compares against.
                    LastGameIdsSynced = gameIds;
                }
                else
                {
                    this.LogInfo("Using cached game data.");
                }
                return LastGameData;

            }
            finally
            {
                _metadataSimaphoreSlim.Release();
            }
        }

        public IEnumerable<string> GetGameIdsFromGamesList(IEnumerable<App> gamesList)
        {
            // Only apps that are not blacklisted, have GameData with GameId 0, and are not Steam
            // apps with PopularGameIndex above 8 are kept. For example, a Steam app at index 9 is
            // dropped and one at 8 is kept. Null GameData makes the comparison false, so those
            // apps are excluded. The query is lazy and re-runs on each enumeration.
            return gamesList.Where(x => !x.Blacklisted && x.GameData?.GameId == 0 && !(x.Launcher == Platform.steam && x.PopularGameIndex > 8)).Select(y => y.MetadataId);
        }

        public List<App> GetAppsFromDatabase()
        {
            return _gamesRepository.GetAllApps();
        }
        public List<App> GetGamesFromDatabase()
        {
            return _gamesRepository.GetAllGames();
        }
        public bool UpdateApp(App app)
        {
            this.LogInfo($"Updating app {app.FriendlyName} in database.");
            // The update goes through AddApp, and the method returns that call's result.
            if (_gamesRepository.AddApp(app))
            {
                this.LogInfo($"{app.FriendlyName} updated successfully.");
                return true;
            }
            else
            {
                this.LogInfo($"{app.FriendlyName} update failed.");
                return false;
            }
        }
        public int UpdateApps(List<App> apps)
        {
            this.LogInfo($"Updating {apps.Count} apps");
            var updatedRecordsCount = _gamesRepository.AddApps(apps);
            this.LogInfo($"Updated {updatedRecordsCount} apps in the database.");
            return updatedRecordsCount;
        }

        /// <summary>
        /// Stored apps are keyed by ID, except user-added apps whose launch file still exists.
        /// Those are neither merged nor reported for removal. A local app that matches a key takes
        /// the stored user settings and metadata, and the key is removed. Keys left over become
        /// RemovedIdsList. For example, with stored {A, B, C (user-added, file present)} and local
        /// {A, D}: A is merged, D sets HasNewItems, and only B is removed.
        /// </summary>
        internal SyncResult SyncAppLists(List<App> localApps, List<App> dbApps, IFileSystem fileSystem)
        {
            var syncResult = new SyncResult();
            var dbAppUserEdits = new Dictionary<string, App>(dbApps.Count);
            foreach (var dbApp in dbApps)
            {
                if (!dbApp.IsUserAdded || !fileSystem.File.Exists(dbApp.LaunchString))
                {
                    // If two stored apps share an ID, the later one overwrites the earlier one in
                    // the dictionary.
                    dbAppUserEdits[dbApp.ID] = dbApp;
                }
            }

            foreach (var localApp in localApps)
            {
                if (dbAppUserEdits.ContainsKey(localApp.ID))
                {
                    localApp.AppType = dbAppUserEdits[localApp.ID].AppType;
                    localApp.AddExecutableName(dbAppUserEdits[localApp.ID].Executable);
                    localApp.IsLauncherFavorite = dbAppUserEdits[localApp.ID].IsLauncherFavorite;
                    localApp.IsGameBoosted = dbAppUserEdits[localApp.ID].IsGameBoosted;
                    // The last-used date and total usage only move forward: each keeps whichever
                    // of the local and stored values is larger.
                    if (localApp.LastUsedDate < dbAppUserEdits[localApp.ID].LastUsedDate)
                    {
                        localApp.LastUsedDate = dbAppUserEdits[localApp.ID].LastUsedDate;
                    }
                    if (localApp.TotalUsageEntirely < dbAppUserEdits[localApp.ID].TotalUsageEntirely)
                    {
                        localApp.TotalUsageEntirely = dbAppUserEdits[localApp.ID].TotalUsageEntirely;
                    }
                    localApp.MetadataId = dbAppUserEdits[localApp.ID].MetadataId;
                    localApp.GameData = dbAppUserEdits[localApp.ID].GameData;
                    localApp.DataUpdated = dbAppUserEdits[localApp.ID].DataUpdated;
                    dbAppUserEdits.Remove(localApp.ID);
                }
                else
                {
                    syncResult.HasNewItems = true;
                }
            }
            syncResult.SyncList = localApps;
            syncResult.RemovedIdsList = dbAppUserEdits.Keys.ToList();
            return syncResult;
        }

        internal List<App> SyncCloudList(List<App> localApps, List<App> cloudApps)
        {
            // A later cloud entry with the same ID replaces an earlier one.
            var cloudAppsDict = new Dictionary<string, App>(cloudApps.Count);
            foreach (var cloudApp in cloudApps)
            {
                cloudAppsDict[cloudApp.ID] = cloudApp;
            }

            foreach (var localApp in localApps)
            {
                if (cloudAppsDict.ContainsKey(localApp.ID))
                {
                    // AppType from the cloud only fills an empty local value and never overwrites
                    // one.
                    if (string.IsNullOrEmpty(localApp.AppType))
                    {
                        localApp.AppType = cloudAppsDict[localApp.ID].AppType;
                    }
                    localApp.AddExecutableName(cloudAppsDict[localApp.ID].Executable);
                    if (DateTime.TryParse(cloudAppsDict[localApp.ID].GameData?.Updated, out DateTime cloudAppUpdated))
                    {
                        // An unparsable local date leaves localAppUpdated at DateTime.MinValue, so
                        // any parsable cloud date counts as newer.
                        DateTime.TryParse(localApp.GameData?.Updated, out DateTime localAppUpdated);
                        // Cloud metadata replaces local metadata only when the cloud Updated value
                        // parses and is later, or when the local app has no GameData. If the cloud
                        // date does not parse, local metadata is kept.
                        if (DateTime.Compare(cloudAppUpdated, localAppUpdated) > 0 || localApp.GameData == null)
                        {
                            localApp.MetadataId = cloudAppsDict[localApp.ID].MetadataId;
                            localApp.DataUpdated = cloudAppsDict[localApp.ID].DataUpdated;
                            localApp.GameData = cloudAppsDict[localApp.ID].GameData;
                        }
                    }
                }
                // Every local app still without a type becomes "other", whether or not the cloud
                // matched it.
                if (string.IsNullOrEmpty(localApp.AppType))
                {
                    localApp.AppType = "other";
                }
            }
            return localApps;
        }

        public bool AddNewApp(App newApp)
        {
            // Returns true without adding anything when a stored game already has the same
            // FullIconPath. Otherwise the result of AddApp is returned.
            return _gamesRepository.GetAllGamesMatchingFullIconPath(newApp.FullIconPath).Count > 0 || _gamesRepository.AddApp(newApp);
        }

        public App GetAppByID(string appId)
        {
            return _gamesRepository.GetAppByID(appId);
        }
    }
}
