/*
 * Reconciles the apps found on the PC with the stored app list and the cloud game service.
 * CheckLocalAppsForGamesAsync sends local apps to the cloud and, through CombineApps, copies cloud
 * type, executable, metadata id and GameData onto apps with matching IDs. PopulateGamesDatabase
 * drops nameless apps, merges stored per-user state through SyncAppLists, and writes the combined
 * list back. GetGameIdsFromGamesList picks the metadata ids still lacking game data, and
 * CheckForMetadataWithService fetches them in batches under a semaphore. GeForce NOW catalog apps
 * are reshaped by GetGeForceNowGamesAsync and left out of analytics, metadata lookups and
 * missing-on-system marking.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.GameList;

using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using global::IXVEVO.Omen.Core.Common.Extensions;
using global::IXVEVO.Omen.Core.Common.Utilities;
using global::IXVEVO.Omen.Core.Model.AppIndexer.Models;
using global::IXVEVO.Omen.Features.Services.Games.Common.Api;
using global::IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using global::IXVEVO.Omen.Features.Services.Games.Common.Repository;
using global::IXVEVO.Omen.Features.Services.Games.Common.Utils;

public class GameListService : IGameListService
{
    private readonly IGamesRepository _gamesRepository;
    private readonly IGamesApi _gamesApi;

    /// <summary>
    /// Static, so it is shared by every instance; each constructor call resets it to an empty list.
    /// </summary>
    public static IReadOnlyList<string> LastGameIdsSynced { get; private set; }
    /// <summary>
    /// Lets only one CheckForMetadataWithService run at a time on this instance; later callers wait
    /// asynchronously.
    /// </summary>
    private readonly SemaphoreSlim _metadataSimaphoreSlim = new(1, 1);

    public GameListService(IGamesRepository gamesRepository, IGamesApi gamesApi)
    {
        _gamesRepository = gamesRepository;
        _gamesApi = gamesApi;
        LastGameIdsSynced = new List<string>();
    }

    private IEnumerable<App> GetNonGfnApps(IEnumerable<App> list)
    {
        return list.Where(a => a.Launcher != Platform.geforcenow);
    }

    /// <summary>
    /// The tasks returned by the analytics call are not awaited, so sends run in the background and
    /// their failures do not reach this method. The count is the number of non-GeForce NOW apps
    /// passed in, not the number of sends completed.
    /// </summary>
    public int SendAnalyticsForNewGames(IEnumerable<App> apps)
    {
        var nonGfnApps = GetNonGfnApps(apps);

        var count = 0;

        foreach (var app in nonGfnApps)
        {
            GamesCommonLibAnalytics.MyGamesAddGameToLauncher(app.GetMetaDataId()).ConfigureAwait(false);
            count++;
        }

        this.LogInfo($"Found {count} new games.");

        return count;
    }

    /// <summary>
    /// Mutates the caller's list. Apps with a null or empty FriendlyName are logged and removed
    /// first, and the same list, extended with stored apps that were not found, is what gets
    /// written and returned as SyncList.
    /// </summary>
    public SyncResult PopulateGamesDatabase(IFileSystem fileSystem, List<App> list)
    {
        var appsWithNullOrEmptyNames = list.FindAll(x => string.IsNullOrEmpty(x.FriendlyName));
        if (appsWithNullOrEmptyNames.Count > 0)
        {
            foreach (var app in appsWithNullOrEmptyNames)
            {
                this.LogError($"Game with ID: {app.ID} has a null or empty friendly name.");
            }
            list.RemoveAll(x => string.IsNullOrEmpty(x.FriendlyName));
        }

        var dbApps = _gamesRepository.GetAllApps();
        this.LogInfo($"Saving identified games in the database. Incoming: {list?.Count} Existing: {dbApps.Count}.");

        var syncResult = this.SyncAppLists(list, dbApps, fileSystem);

        // SyncList is the whole merged list, not only the new apps, so this writes every remaining
        // app whenever the list is non-empty.
        if (syncResult.SyncList.Count > 0)
        {
            this.LogInfo($"Found {syncResult.SyncList.Count} apps to add.");
            _gamesRepository.AddApps(syncResult.SyncList);
        }
        return syncResult;
    }

    public void SaveGamesListInDatabase(List<App> appsToSave)
    {
        if (appsToSave != null)
        {
            _gamesRepository.AddApps(appsToSave);
        }
    }

    public void SaveGameDataInDatabase(IReadOnlyList<GameData> dataToSave)
    {
        if (dataToSave != null)
        {
            _gamesRepository.AddGameData(dataToSave);
        }
    }

    public void SaveGameDataInDatabase(List<GameData> dataToSave)
    {
        if (dataToSave != null)
        {
            _gamesRepository.AddGameData(dataToSave);
        }
    }

    public void DeleteGameDataInDatabase(List<string> blacklistedIds)
    {
        if (blacklistedIds != null)
        {
            _gamesRepository.ShouldDeleteMetadata(blacklistedIds);
        }
    }

    public async Task<List<App>> CheckLocalAppsForGamesAsync(List<App> appsToCheck)
    {
        this.LogInfo($"AppsToCheck: {appsToCheck.Count}");

        // A null reply or null list is treated as no cloud games, and the local apps are still
        // returned after merging.
        var cloudReply = await _gamesApi.LookupGamesWithCloud(appsToCheck).ConfigureAwait(false);
        var cloudGamesList = cloudReply?.GamesList ?? [];

        if (cloudGamesList?.Count > 0)
        {
            this.LogInfo($"Cloud reporting {cloudGamesList.Count} games.");
        }

        cloudGamesList = CombineApps(appsToCheck, cloudGamesList);
        return cloudGamesList;
    }

    public async Task<IReadOnlyList<GameData>> CheckForMetadataWithService(List<string> gameIds)
    {
        await _metadataSimaphoreSlim.WaitAsync();
        try
        {
            this.LogInfo($"Found {gameIds.Count} games to check.");

            // Splits the ids with ChunkBy(75) and starts one metadata request per chunk. All
            // requests run concurrently, and Task.WhenAll returns their results in chunk order
            // before they are flattened.
            var chunks = gameIds.ChunkBy(75);

            var tasks = new List<Task<List<GameData>>>();

            foreach (List<string> chunk in chunks)
            {
                tasks.Add(_gamesApi.GetGamesMetadata(chunk));
            }

            var metadata = (await Task.WhenAll(tasks)).SelectMany(i => i).ToList();
            // Drops every entry whose GameId is 0.
            metadata = metadata.FindAll(x => x.GameId != 0);

            return metadata;
        }
        finally
        {
            // Released in finally, so a failed request does not block later callers.
            _metadataSimaphoreSlim.Release();
        }
    }

    public IEnumerable<string> GetGameIdsFromGamesList(IEnumerable<App> gamesList)
    {
        // Selects apps that are not blacklisted, are not GeForce NOW, and have GameData present
        // with GameId 0; an app with null GameData fails the pattern and is skipped. Returns their
        // MetadataId values, which may be empty.
        return gamesList.Where(x => x is { Blacklisted: false, GameData: { GameId: 0 }, Launcher: not Platform.geforcenow }).Select(y => y.MetadataId);
    }

    public List<App> GetAppsFromDatabase()
    {
        return _gamesRepository.GetAllApps();
    }

    public IEnumerable<App> GetGamesFromDatabase()
    {
        return _gamesRepository.GetAllGames(true);
    }

    /// <summary>
    /// The repository's AddApp result decides success; the outcome is only logged.
    /// </summary>
    public bool UpdateApp(App app)
    {
        this.LogInfo("Updating app " + app.FriendlyName + " in database.");
        if (_gamesRepository.AddApp(app))
        {
            this.LogInfo(app.FriendlyName + " updated successfully.");
            return true;
        }

        this.LogError(app.FriendlyName + " update failed.");
        return false;
    }

    public int UpdateApps(List<App> apps)
    {
        this.LogInfo($"Updating {apps.Count} apps");
        var count = _gamesRepository.AddApps(apps);
        this.LogInfo($"Updated {count} apps in the database.");
        return count;
    }

    /// <summary>
    /// Suppose the stored list holds A (user-added, launch file present), B and C, and the local
    /// list holds B and D. A is skipped entirely, B takes over its stored state, and D sets
    /// HasNewItems. C is flagged NotPresentOnSystem and appended. The result is SyncList [B, D, C]
    /// and RemovedIdsList [C].
    /// </summary>
    internal SyncResult SyncAppLists(List<App> localApps, List<App> dbApps, IFileSystem fileSystem)
    {
        var syncResult = new SyncResult();
        var notFoundInLocalList = new Dictionary<string, App>(dbApps.Count);

        foreach (var app in dbApps)
        {
            // User-added apps whose launch file still exists are left out of the lookup, so they
            // are neither merged into a local entry nor carried forward nor reported as removed.
            if (app.IsUserAdded && fileSystem.File.Exists(app.LaunchString))
            {
                continue;
            }

            // Uses indexer assignment, so when stored IDs repeat, the last one wins.
            notFoundInLocalList[app.ID] = app;
        }

        foreach (var app in localApps)
        {
            // Stored values override the freshly collected ones for user-owned fields. The entry
            // is then removed so it is not treated as missing, which means a second local app with
            // the same ID finds no entry and counts as new.
            if (notFoundInLocalList.ContainsKey(app.ID))
            {
                app.AppType = notFoundInLocalList[app.ID].AppType;
                app.AddExecutableName(notFoundInLocalList[app.ID].Executable);
                app.IsLauncherFavorite = notFoundInLocalList[app.ID].IsLauncherFavorite;
                app.IsGameBoosted = notFoundInLocalList[app.ID].IsGameBoosted;
                app.IsRecentlyAdded = notFoundInLocalList[app.ID].IsRecentlyAdded;
                app.AddedDate = notFoundInLocalList[app.ID].AddedDate;
                app.ConfigFilePaths = notFoundInLocalList[app.ID].ConfigFilePaths;
                app.OmenIterationTimes = notFoundInLocalList[app.ID].OmenIterationTimes;
                app.OmenAIIteration = notFoundInLocalList[app.ID].OmenAIIteration;
                app.IsOmenAIActive = notFoundInLocalList[app.ID].IsOmenAIActive;
                app.AverageFPS = notFoundInLocalList[app.ID].AverageFPS;
                app.TargetFPS = notFoundInLocalList[app.ID].TargetFPS;
                // Last-used date and total usage keep the larger of the two values, so a lower
                // fresh reading never shrinks recorded history.
                if (app.LastUsedDate < notFoundInLocalList[app.ID].LastUsedDate)
                {
                    app.LastUsedDate = notFoundInLocalList[app.ID].LastUsedDate;
                }

                if (app.TotalUsageEntirely < notFoundInLocalList[app.ID].TotalUsageEntirely)
                {
                    app.TotalUsageEntirely = notFoundInLocalList[app.ID].TotalUsageEntirely;
                }

                notFoundInLocalList.Remove(app.ID);
            }
            else
            {
                syncResult.HasNewItems = true;
            }
        }

        foreach (var entry in notFoundInLocalList)
        {
            // GeForce NOW apps are carried forward without being flagged as missing.
            if (entry.Value.Launcher != Platform.geforcenow)
            {
                entry.Value.NotPresentOnSystem = true;
            }
        }

        // Missing stored apps are appended to the caller's list and also reported by ID in
        // RemovedIdsList.
        localApps.AddRange(notFoundInLocalList.Values);
        syncResult.SyncList = localApps;
        syncResult.RemovedIdsList = notFoundInLocalList.Keys.ToList();

        return syncResult;
    }

    /// <summary>
    /// Mutates and returns the same localApps list; a null cloud collection leaves it unchanged.
    /// </summary>
    internal List<App> CombineApps(List<App> localApps, IReadOnlyCollection<App> cloudApps)
    {
        if (cloudApps != null)
        {
            this.LogTrace($"LocalApps: {localApps.Count} CloudApps: {cloudApps.Count}");
            var cloudAppDict = CreateAppDictionaryFrom(cloudApps);
            UpdateLocalAppsWithCloudApps(localApps, cloudAppDict);
        }

        return localApps;
    }

    private void PopulateAppsWithGeForceNowInfo(IEnumerable<App> cloudApps)
    {
        foreach (var app in cloudApps)
        {
            // Only apps with an extended data entry whose Source is "gfn" are changed; their ID is
            // replaced by that entry's id, and they become cloud games on the GeForce NOW
            // launcher.
            var extendedData = app.ExtendedData?.Find(x => x.Source == "gfn");

            if (extendedData != default)
            {
                app.ID = extendedData.Id;
                app.NodeType = NodeType.cloudGame;
                app.Launcher = Platform.geforcenow;
                app.IsFreeToPlay = extendedData.AdditionalInformation.FreeToPlay;
                app.LaunchString = $"https://play.geforcenow.com/games?game-id={extendedData.Id}&utm_source=hp&utm_campaign=ogh";
            }
        }
    }

    private void UpdateLocalAppsWithCloudApps(IEnumerable<App> localApps, IReadOnlyDictionary<string, App> cloudAppDict)
    {
        foreach (var localApp in localApps)
        {
            if (!string.IsNullOrEmpty(localApp.ID))
            {
                if (cloudAppDict.TryGetValue(localApp.ID, out var cloudApp))
                {
                    SetAppType(localApp, cloudApp.AppType);
                    // Executable is replaced only by a non-blank cloud value, while the metadata
                    // id, update stamp and GameData below are overwritten even when the cloud
                    // value is null.
                    if (!string.IsNullOrWhiteSpace(cloudApp.Executable))
                    {
                        localApp.Executable = cloudApp.Executable;
                    }
                    localApp.AddExecutableName(cloudApp.Executable);
                    localApp.MetadataId = cloudApp.MetadataId;
                    localApp.DataUpdated = cloudApp.DataUpdated;
                    localApp.GameData = cloudApp.GameData;
                }

                // Runs for every app with an ID, matched or not; because SetAppType only fills an
                // empty type, a cloud-supplied type set above is kept and "other" is only a
                // fallback.
                SetAppType(localApp, App.APPTYPE_OTHER);
            }
        }
    }

    /// <summary>
    /// Never overwrites an existing AppType, and a null appType is stored as an empty string.
    /// </summary>
    private void SetAppType(App app, string appType)
    {
        if (string.IsNullOrEmpty(app.AppType))
        {
            app.AppType = appType ?? string.Empty;
        }
    }

    /// <summary>
    /// The first app for each ID wins, and apps with a null or empty ID are skipped.
    /// </summary>
    private IReadOnlyDictionary<string, App> CreateAppDictionaryFrom(IReadOnlyCollection<App> apps)
    {
        var appDict = new Dictionary<string, App>(apps.Count);

        foreach (var app in apps)
        {
            if (!string.IsNullOrEmpty(app.ID) && !appDict.ContainsKey(app.ID))
            {
                appDict.Add(app.ID, app);
            }
        }

        return appDict;
    }

    /// <summary>
    /// Any stored game with the same FullIconPath counts as already present, so the method returns
    /// true without writing.
    /// </summary>
    public bool AddNewApp(App newApp)
    {
        var matchingApps = _gamesRepository.GetAllGamesMatchingFullIconPath(newApp.FullIconPath);

        if (matchingApps.Count > 0)
        {
            return true;
        }

        return _gamesRepository.AddApp(newApp);
    }

    public App GetAppByID(string appId)
    {
        return _gamesRepository.GetAppByID(appId);
    }

    /// <summary>
    /// The catalog list is updated in place and then returned.
    /// </summary>
    public async Task<List<App>> GetGeForceNowGamesAsync()
    {
        var cloudGamesCatalogData = await _gamesApi.GetGeForceNowGamesWithCloud().ConfigureAwait(false);

        PopulateAppsWithGeForceNowInfo(cloudGamesCatalogData);

        return cloudGamesCatalogData;
    }
}
