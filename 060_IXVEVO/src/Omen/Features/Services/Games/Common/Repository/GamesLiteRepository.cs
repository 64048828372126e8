/*
 * Stores apps and their game metadata in a LiteDB-backed database with three collections: apps,
 * game data records, and recommended game settings. Public methods wrap database work in a named
 * system mutex whose name includes the current Windows user's SID. A Windows mutex is re-entrant
 * for the thread that owns it, so calls such as AddApp, which invokes AddGameData while holding
 * the lock, acquire it again instead of blocking. A static list caches App objects for GetAllGames
 * and is kept in step by AddApp, AddApps, DeleteApp and the delete methods. Server metadata flows
 * through UpdateOrAddGameDataExtend and UpdateOrAddGameNoMetadataId, which either enrich a stored
 * app or create an uninstalled placeholder; both paths record Steam apps in _ownedSteamGames,
 * which DeleteRemovedSteamGames later reads and clears, so pruning must run after those updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using Castle.Core.Internal;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.AppIndexer;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.SteamLibrary;
using IXVEVO.Omen.Core.Model.DataRepository.LiteDB;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using static IXVEVO.Omen.Features.Services.Games.Common.GameList.App;

namespace IXVEVO.Omen.Features.Services.Games.Common.Repository
{
    /// <summary>
    /// Repository class for handling games and winstore
    /// applications (only tracking game data types)
    /// </summary>
    public class GamesLiteRepository : LiteDbRespository, IGamesRepository
    {
        /// <summary>
        /// Games collection to look at all apps
        /// </summary>
        private const string GAMES_COLLECTION = "Games_Collection";

        /// <summary>
        /// Games Data collection
        /// Data is also stored in the Games_Collection. Any updates to Games_Collection will
        /// update the respective game data entry in the Games_Data_Collection.
        /// </summary>
        private const string GAMES_DATA_COLLECTION = "Games_Data_Collection";
        /// <summary>
        /// Collection name for RecommendedGameSettings rows, which are looked up by game metadata
        /// id and iteration number.
        /// </summary>
        private const string RECOMMENDED_GAME_SETTINGS = "RecommendedGameSettings";
        public static string DefaultDatabaseName => "omen_games2";

        /// <summary>
        /// Empties only the static in-memory cache; the database is untouched. The next GetAllGames
        /// call with caching on sees an empty cache and reloads from the database.
        /// </summary>
        public static void ClearAllApps()
        {
            _cachedApps.Clear();
        }

        /// <summary>
        /// Merges apps into the static cache without writing to the database and without taking the
        /// mutex; it checks for an existing entry by ID before adding.
        /// </summary>
        public static void AddAppsToCache(IEnumerable<App> nodes)
        {
            foreach (var app in nodes)
            {
                if (_cachedApps.Any(x => x.ID.Equals(app.ID)))
                {
                    _cachedApps.Remove(app);
                }
                _cachedApps.Add(app);
            }
        }

        /// <summary>
        /// LockRespository on this class
        /// </summary>
        private readonly Mutex _mutex = new Mutex(false, "Global\\OmenMyGamesMutex_" + _systemUser);
        /// <summary>
        /// Shared empty result that read methods return when their query throws, so every caller on
        /// the failure path receives this same instance.
        /// </summary>
        private readonly List<App> _emptyAppList = new List<App>();
        private readonly List<GameDataWithAdditionalPlatformInformation> _emptyGameDataExtendedList = new List<GameDataWithAdditionalPlatformInformation>();
        /// <summary>
        /// Default indexer of installed Steam games; the internal constructor replaces it with the
        /// supplied one.
        /// </summary>
        private readonly IGamesIndexer<AppInfo> _steamGamesIndexer = new SteamGamesIndexer();
        /// <summary>
        /// Steam apps touched by UpdateSteamApp or CreateAppAndAdd since the last prune.
        /// DeleteRemovedSteamGames keeps these apps and clears the list. This is per instance,
        /// unlike the cache.
        /// </summary>
        private readonly List<App> _ownedSteamGames = new List<App>();
        /// <summary>
        /// A static field, so it is initialised before any instance field initialiser runs, even
        /// though _mutex is declared above it; the mutex name therefore always includes the SID
        /// string.
        /// </summary>
        private static readonly string _systemUser = WindowsIdentity.GetCurrent().User.ToString();
        /// <summary>
        /// Static, so one cache is shared by every repository instance in the process. It holds the
        /// stored App objects themselves, not copies.
        /// </summary>
        private static List<App> _cachedApps = new List<App>();
        /// <summary>
        /// Phrases removed by MungGameName. Both sides are lower-cased, so case does not matter,
        /// but the leading and trailing spaces are significant: "Run " only matches when a space
        /// follows. Order matters because each removal sees the previous result; "game of the year
        /// edition" comes before "game of the year", so the longer phrase is removed whole.
        /// </summary>
        public static readonly string[] _commonGameTitleWordsToIgnore = new string[]
        {
            "Play ",
            " Launcher",
            "Demo ",
            " Demo",
            "The Game of Year edition",
            "Run ",
            " Beta",
            "Beta ",
            "Client ",
            "Trial ",
            "The Complete edition",
            " test server",
            " complete collection",
            " complete edition",
            " ultimate edition",
            " dedicated server",
            " deluxe upgrade",
            " multiplayer",
            " gold edition",
            " special edition",
            " Definitive Edition",
            " single player",
            " public test",
            "game of the year edition",
            "game of the year",
            "Early Access",
            "Digital Deluxe Edition",
            " Deluxe Edition",
            "Crystal Edition",
            "Emperor Edition"
        };

        /// <summary>
        /// Opens the named database and then registers keys, the index and the GameData reference.
        /// </summary>
        public GamesLiteRepository(string databaseName) : base(databaseName)
        {
            InitializeRepo();
        }

        /// <summary>
        /// Lets a caller supply the database builder and the Steam indexer instead of the defaults.
        /// </summary>
        internal GamesLiteRepository(LiteDbBuilder liteDbBuilder, IGamesIndexer<AppInfo> steamGamesIndexer) :
            base(liteDbBuilder)
        {
            // Overrides the field initialiser's SteamGamesIndexer before InitializeRepo runs.
            _steamGamesIndexer = steamGamesIndexer;
            InitializeRepo();
        }

        private void InitializeRepo()
        {
            // Apps are keyed by ID. Game data and extended game data are keyed by MetadataId, so
            // an upsert of either replaces the record that has the same MetadataId.
            SetObjectKey<App, string>(x => x.ID);
            SetObjectKey<GameData, string>(x => x.MetadataId);
            SetObjectKey<GameDataWithAdditionalPlatformInformation, string>(x => x.MetadataId);
            // Index on MetadataId in the data collection, which the lookups and deletes by
            // MetadataId below filter on.
            CreateIndex<GameDataWithAdditionalPlatformInformation, string>(GAMES_DATA_COLLECTION, x => x.MetadataId);

            // Links App.GameData to documents in the data collection. Reads that pass x =>
            // x.GameData as the extra expression load that linked record; GetValues<App> without
            // it does not ask for it.
            AddCollectionReference<App, GameData>(x => x.GameData, GAMES_DATA_COLLECTION);
        }

        /// <summary>
        /// Adds app to the games database
        /// </summary>
        /// <param name="app">app to add</param>
        /// <returns>boolean to verify if update operation was completed</returns>
        public bool AddApp(App app)
        {
            try
            {
                // Blocks without a timeout until no other thread or process holds the lock. Each
                // WaitOne is matched by the ReleaseMutex in finally.
                _mutex.WaitOne();
                // The name is normalised before anything is saved, so the database and the cache
                // both hold the stripped, trimmed form that title lookups compare against. A null
                // app or name throws here; the catch then returns false.
                app.FriendlyName = app.FriendlyName.RemoveSpecialSymbols().Trim();
                this.LogInfo($"Adding/Updating {app?.FriendlyName ?? "<EMPTY>"} apps in the database");
                // The game data is written first, into its own collection, because the app
                // document only links to it.
                if (app.GameData != null)
                {
                    // Always upserts here, since insertOnly is false.
                    AddGameData(new List<GameData> { app.GameData }, false);
                }
                var added = UpdateOrInsert(GAMES_COLLECTION, app);
                // Replaces any cached entry with the same ID, so the cache holds at most one
                // object per ID after this call, and that object is the one just saved.
                if (_cachedApps.Any(x => x.ID.Equals(app.ID)))
                {
                    _cachedApps.RemoveAll(x => x.ID.Equals(app.ID));
                }
                _cachedApps.Add(app);
                return added;
            }
            catch (Exception e)
            {
                // Any failure is logged and reported as false. Part of the work, such as the game
                // data write, may already be stored.
                this.LogException(e);
                return false;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Adds apps to the games database
        /// </summary>
        /// <param name="nodes">applications to add to database</param>
        /// <returns>number of apps added or updated</returns>
        public int AddApps(IEnumerable<App> nodes, bool insertOnly = false)
        {
            try
            {
                // Held across the whole batch, so another process cannot interleave writes between
                // the game data and the app inserts.
                _mutex.WaitOne();

                // nodes is enumerated several times below. It should be a materialised collection
                // so that these name changes are on the same objects that get saved and cached.
                foreach (App app in nodes)
                {
                    app.FriendlyName = app.FriendlyName.RemoveSpecialSymbols().Trim();
                }

                // Collects only the non-null GameData objects. The deferred query is materialised
                // with ToList before it is handed on.
                var gameDataList = nodes.Where(x => x.GameData != null).Select(x => x.GameData);
                if (gameDataList.Any())
                {
                    // The same insertOnly mode applies to both collections.
                    AddGameData(gameDataList.ToList(), insertOnly);
                }

                // Insert is used when insertOnly is true and an upsert otherwise. The base
                // method's count is returned to the caller.
                var added = insertOnly ? Insert(GAMES_COLLECTION, nodes) : UpdateOrInsert(GAMES_COLLECTION, nodes);
                // Keeps the cache in step with the batch in the same way as AddApp.
                foreach (var app in nodes)
                {
                    if (_cachedApps.Any(x => x.ID.Equals(app.ID)))
                    {
                        _cachedApps.RemoveAll(x => x.ID.Equals(app.ID));
                    }
                    _cachedApps.Add(app);
                }
                return added;
            }
            catch (Exception e)
            {
                this.LogException(e);
                // Returns 0 on any failure, even if game data or some apps were already written.
                return 0;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Updates a game/application if the game/application Id does not exist (meaning it will be a new game).
        /// </summary>
        /// <remarks>
        /// What is the benefit of doing this over AddGameDataExtended()?
        /// Platform Ids are not always the same for a specific platform, this method ensures a game will be added in
        /// one go instead of having to check for metadataId first. AddGameDataExtended() does not add the game/application
        /// if it does not already exist. We could bulk add all the games/applications first but this could be troublesome
        /// if we intend to scale to more platforms and not match with the installed games list.
        /// </remarks>
        /// <param name="gameDataList"></param>
        public void UpdateOrAddGameNoMetadataId(List<GameDataWithAdditionalPlatformInformation> gameDataList)
        {
            // Each entry takes and releases the mutex on its own, so a failure on one entry is
            // logged and the loop moves on to the next.
            gameDataList.ForEach(gameData =>
            {
                try
                {
                    _mutex.WaitOne();

                    // Note: Scalability would need a new foreach loop since GetValues (LiteApi) is not thread safe. (Parallel)
                    var games = Enumerable.Empty<App>();
                    // Only the first platform entry is used. An empty list throws, and the catch
                    // logs it. Unlike CreateAppAndAdd, this parse is case-sensitive, so the string
                    // must match the enum name exactly.
                    if (Enum.TryParse(gameData.AdditionalPlatformInformation[0].Platform, out Platform platform))
                    {
                        // Matches by exact FriendlyName equal to GameTitle. Stored names were
                        // passed through RemoveSpecialSymbols, so a title containing such symbols
                        // will not match here.
                        games = GetValues<App>(GAMES_COLLECTION,
                            x => x.FriendlyName == gameData.GameTitle && x.Launcher == platform);

                        // Only Steam matches are refreshed. A match on another platform falls
                        // through to the installed-Steam check below.
                        if (games != null && games.Any() && platform == Platform.steam)
                        {
                            UpdateSteamApp(gameData, games);
                        }
                        else if (!_steamGamesIndexer.GetInstalledGames().Where(x => x.FriendlyName == gameData.GameTitle).Any())
                        {
                            CreateAppAndAdd(gameData);
                        }
                    }
                    else
                    {
                        this.LogError($"Unable to parse platform: {gameData.AdditionalPlatformInformation[0].Platform}");
                    }
                }
                catch (Exception e)
                {
                    this.LogError($"Unexpected exception saving new game: {gameData.GameTitle}, exception: {e}");
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }
            });
        }

        /// <summary>
        /// Bulk update/add operation to add a list of games. This method will train games that exist in the database. It should
        /// only be used by the Play with Omen & Games with Power Pipe list that comes from the game Metadata Server. Allowing the
        /// Client GUI to train currently existing games in the database with additional information (e.g Age rating, Achivements etc.).
        /// </summary>
        /// <param name="gameDataList">List of games/applications to train</param>
        /// <returns>Whether games/applications have been merged/added successfully to the database</returns>
        public bool AddGameDataExtended(List<GameDataWithAdditionalPlatformInformation> gameDataList)
        {
            // Each entry is handled by UpdateOrAddGameDataExtend, which takes the mutex itself, so
            // this loop runs without holding it.
            this.LogInfo($"Adding {gameDataList.Count} games to database");
            var gamesSavedSuccessfully = 0;
            gameDataList.ForEach(gameData =>
            {
                if (UpdateOrAddGameDataExtend(gameData))
                {
                    gamesSavedSuccessfully++;
                }
            });
            this.LogInfo($"{gamesSavedSuccessfully} out of {gameDataList.Count} added successfully");
            // True when at least one entry succeeded. For example, 3 of 10 gives true; an empty
            // list gives false.
            return gamesSavedSuccessfully > 0;
        }

        /// <summary>
        /// Deletes uninstalled Steam games/applications from the database that are no longer
        /// among the tracked owned Steam games, then clears the tracked list.
        /// </summary>
        public void DeleteRemovedSteamGames()
        {
            // Does nothing unless UpdateSteamApp or CreateAppAndAdd has tracked Steam apps since
            // the last call, so metadata updates must run first.
            if (_ownedSteamGames.Any())
            {
                // The two database lists are fetched once, when this expression is built. The
                // Where filters rerun on every Any, Count and ElementAt, but over those same
                // in-memory lists, so the deletions below do not shift the positions. An app
                // counts as owned if a tracked app shares its name (case-insensitive) or its
                // MetadataId.
                var appsToDelete =
                    GetAllGamesInDatabase()
                        .Concat(GetAllOtherApps())
                        .Where(x => x.Launcher == Platform.steam)
                        .Where(game1 => !_ownedSteamGames
                        .Any(game2 => CompareApps(game1, game2)));

                if (appsToDelete.Any())
                {
                    var deleteCount = appsToDelete.Count();
                    this.LogInfo($"Deleting {deleteCount} games from the database");
                    // Walks from the last candidate to the first. Only apps flagged IsUninstalled
                    // are deleted; installed Steam apps that are not tracked stay.
                    for (int i = deleteCount - 1; i >= 0; i--)
                    {
                        if (appsToDelete.ElementAt(i).IsUninstalled)
                        {
                            var results = DeleteApp(appsToDelete.ElementAt(i).ID);
                            if (results == false)
                            {
                                this.LogError($"Error deleting game {appsToDelete.ElementAt(i).FriendlyName} from the database");
                            }
                        }
                    }
                }

                // Resets tracking so the next prune reflects only the apps touched after this
                // point.
                _ownedSteamGames.Clear();
            }
        }

        /// <summary>
        /// Compares a list of gamesNames/gameTitles with the current list of games/applications of a platform in the database.
        /// Games that are missing from the database will be returned to the caller.
        /// </summary>
        /// <param name="gameList"></param>
        /// <returns>Games that are missing from the database and need to be added</returns>
        public IEnumerable<GameNamesAndPlatformID> GetMissingGamesFromDatabase(IEnumerable<GameNamesAndPlatformID> gameList, Platform platform)
        {
            // Both database lists are fetched now; only the filtering is deferred. Apps not
            // present on the system are included, so such an app still counts as being in the
            // database.
            var databaseGames =
                GetAllGamesInDatabase()
                    .Concat(GetAllOtherApps())
                    .Where(x => x.Launcher == platform);
            // Returns a lazy sequence. A game counts as missing only when no stored app on that
            // platform matches it by ID, LauncherGameId or normalised name.
            return gameList
                .Where(game1 => !databaseGames
                .Any(game2 => CompareAppAndGame(game1, game2)));
        }

        /// <summary>
        /// Compares a name from the database to the name provided in the parameter. This method is used to see if a game from the database is in a list.
        /// </summary>
        /// <param name="game">name of the game</param>
        /// <param name="app">app from the database</param>
        /// <returns></returns>
        private bool CompareAppAndGame(GameNamesAndPlatformID game, App app)
        {
            // Case-insensitive checks of the platform id against both stored ids, then a
            // comparison of normalised names. For example, "Foo: Deluxe Edition" becomes "foo:",
            // then "foo", which equals "foo" from a stored FriendlyName of "Foo".
            return game.PlatformGameID.Equals(app.ID, StringComparison.OrdinalIgnoreCase) ||
                   game.PlatformGameID.Equals(app.LauncherGameId,StringComparison.OrdinalIgnoreCase) ||
                   MungGameName(game.GameName).Equals(MungGameName(app.FriendlyName), StringComparison.OrdinalIgnoreCase);
        }

        public string MungGameName(string originalName)
        {
            // Lower-cased with the current culture; each phrase below is lowered the same way
            // before it is removed.
            var mungedString = originalName.ToLower();
            foreach (var remove in _commonGameTitleWordsToIgnore)
            {
                mungedString = mungedString.Replace(remove.ToLower(), string.Empty);
            }
            // [\W_]+ removes every run of non-word characters and underscores, leaving only
            // letters and digits. For example, "Space Run 2 - Demo" becomes "space 2 - demo" after
            // "run " is removed, then "space 2 -" after " demo", then "space2".
            return Regex.Replace(mungedString, @"[\W_]+|\s+", String.Empty);
        }

        /// <summary>
        /// Compares two apps to see if the names are equal or the metadataId
        /// </summary>
        /// <param name="app1"></param>
        /// <param name="app2"></param>
        /// <returns></returns>
        private bool CompareApps(App app1, App app2)
        {
            // Compares the raw FriendlyName case-insensitively, not the normalised name.
            // MetadataId must be non-null on both apps and is compared case-sensitively.
            return app1.FriendlyName.Equals(app2.FriendlyName, StringComparison.OrdinalIgnoreCase) ||
                   (app1.MetadataId != null && app2.MetadataId != null && app1.MetadataId.Equals(app2.MetadataId));
        }

        /// <summary>
        /// Gets all game data platform indexes.
        /// </summary>
        /// <remarks>
        /// How does this work? It returns a list of indexes of the platforms that match the platform
        /// and the platformID (if provided). 
        /// </remarks>
        /// <param name="gameData"></param>
        /// <param name="platform"></param>
        /// <param name="platformID"></param>
        /// <returns></returns>
        private List<int> GetGameDataPlatformIndexes(GameDataWithAdditionalPlatformInformation gameData, string platform, string platformID = "")
        {
            // Returns the positions of platform entries whose Platform matches exactly. A null
            // platform list gives an empty result.
            List<int> indexes = new List<int>();
            if (gameData.AdditionalPlatformInformation != null)
            {
                for (var index = 0; index < gameData.AdditionalPlatformInformation.Count; index++)
                {
                    if (gameData.AdditionalPlatformInformation[index].Platform == platform)
                    {
                        // If PlatformID is specified in this method.
                        if (string.IsNullOrEmpty(platformID))
                        {
                            // Not Specified. Add by default, by Platform.
                            indexes.Add(index);
                        }
                        else if (gameData.AdditionalPlatformInformation[index].PlatformId == platformID)
                        {
                            indexes.Add(index);
                        }
                    }
                }
            }
            return indexes;
        }

        /// <summary>
        /// Public method to add, update and train a game/application in the database in one go.
        /// </summary>
        /// <param name="gameData"></param>
        /// <returns></returns>
        public bool UpdateOrAddGameDataExtend(GameDataWithAdditionalPlatformInformation gameData)
        {
            try
            {
                // Held for the whole method. UpdateSteamApp and CreateAppAndAdd call AddApp, which
                // acquires it again on this thread.
                _mutex.WaitOne();
                // Only the first platform entry decides the platform. An empty list throws here
                // and reaches the outer catch.
                Enum.TryParse<Platform>(gameData.AdditionalPlatformInformation[0].Platform, out Platform platform);
                IEnumerable<App> games;
                try
                {
                    // Has its own try, so a lookup failure returns false with a specific log
                    // entry; the outer finally still releases the mutex.
                    games = GetValues<App>(GAMES_COLLECTION,
                        x => x.MetadataId == gameData.MetadataId && x.Launcher == platform);
                }
                catch (Exception e)
                {
                    this.LogException(e, $"Occurred getting game metadataId: {gameData?.MetadataId}");
                    return false;
                }

                // An app with this MetadataId on this platform already exists, so the stored
                // record is merged into rather than creating a new app.
                if (games != null && games.Any())
                {
                    if (platform is Platform.steam)
                    {
                        UpdateSteamApp(gameData, games);
                    }
                    
                    // Loads the stored extended record with the same MetadataId. If several are
                    // found, only the first is merged into.
                    var existingEpicGames = GetValues<GameDataWithAdditionalPlatformInformation>(GAMES_DATA_COLLECTION, x =>
                        x.AdditionalPlatformInformation.Count > 0 && x.MetadataId == gameData.MetadataId)
                        .ToList();
                    
                    // A blank record stands in when none is stored; its null platform list leads
                    // to a fresh list below.
                    var existingGame = new GameDataWithAdditionalPlatformInformation();
                    if (existingEpicGames.Count > 0)
                    {
                        existingGame = existingEpicGames[0];
                    }

                    // Checks whether the stored record already lists this exact platform and
                    // platform id.
                    var indexes = GetGameDataPlatformIndexes(existingGame, gameData.AdditionalPlatformInformation[0].Platform, gameData.AdditionalPlatformInformation[0].PlatformId);
                    if (indexes.Count <= 0)
                    {
                        // The stored list is cast and then appended to, so at run time it must be
                        // a List. For example, stored [epic/A] plus incoming steam/B gives
                        // [epic/A, steam/B], which the incoming record then carries.
                        var platformInformation = (List<AdditionalPlatformInformation>)existingGame.AdditionalPlatformInformation;
                        if (platformInformation == null)
                        {
                            platformInformation = new List<AdditionalPlatformInformation>();
                        }
                        platformInformation.Add(gameData.AdditionalPlatformInformation[0]);
                        gameData.AdditionalPlatformInformation = platformInformation;
                        try
                        {
                            // The incoming record, now holding the merged platform list, replaces
                            // the stored one with the same MetadataId; its other fields, such as
                            // the title, win.
                            return UpdateOrInsert(GAMES_DATA_COLLECTION, gameData);
                        }
                        catch (Exception e)
                        {
                            this.LogException(e, $"Occurred saving new game platform: {gameData?.AdditionalPlatformInformation[0]?.Platform}, metadataId: {gameData?.MetadataId}");
                            return false;
                        }
                    }

                    // The platform entry is already recorded, so nothing is written and true is
                    // returned.
                    return true;
                }

                try
                {
                    // No app exists yet, so an uninstalled placeholder app is created with this
                    // data.
                    return CreateAppAndAdd(gameData);
                }
                catch (Exception e)
                {
                    this.LogException(e, $"Occurred saving new game platform: {gameData?.AdditionalPlatformInformation[0]?.Platform}, metadataId: {gameData?.MetadataId}");
                }
                // Reached only when CreateAppAndAdd threw.
                return false;
            }
            catch (Exception e)
            {
                this.LogException(e, $"Unexpected exception saving new game metadataId: {gameData?.MetadataId}");
                return false;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        private void TrackSteamApp(App app)
        {
            // Uses List.Contains, so whether an app is already tracked depends on App's equality.
            if (!_ownedSteamGames.Contains(app))
            {
                _ownedSteamGames.Add(app);
            }
        }

        /// <summary>
        /// Updates a specific Steam game/app with the GameData object
        /// </summary>
        /// <param name="gameData">game metadata information from data collection (e.g. title, MetadataId, Steam AppID)</param>
        /// <param name="games">the specific game/app from the database</param>
        /// <returns>whether the game was updated successfully</returns>
        internal bool UpdateSteamApp(GameDataWithAdditionalPlatformInformation gameData, IEnumerable<App> games)
        {
            // Only the first matching app is updated.
            var firstGame = games.FirstOrDefault();
            if (firstGame != null && gameData != null)
            {
                // Flags the app as uninstalled when the Steam indexer has no installed game with
                // exactly its name. This code only ever sets the flag; it never clears it.
                if (!_steamGamesIndexer.GetInstalledGames().Where(x => x.FriendlyName == firstGame.FriendlyName).Any() &&
                    !firstGame.IsUninstalled)
                {
                    firstGame.IsUninstalled = true;
                }

                // The Steam game id comes from the first platform entry.
                firstGame.LauncherGameId = gameData.AdditionalPlatformInformation[0].GameId;

                // The app now carries the extended record as its GameData, so AddApp below also
                // upserts that record into the data collection.
                firstGame.GameData = gameData ?? new GameData();
                firstGame.MetadataId = gameData.MetadataId;

                // Keeps this app out of the next DeleteRemovedSteamGames prune.
                TrackSteamApp(firstGame);

                // Saves the app, replaces its cache entry, and passes on AddApp's result.
                return AddApp(firstGame);
            }

            return false;
        }

        /// <summary>
        /// Updates/Inserts the Average FPS of a game
        /// </summary>
        /// <param name="metaDataID">MetaDataID of the game</param>
        /// <param name="averageFPS">List of AverageFPS obtained for the game for specific Sessions</param>
        /// <returns></returns>
        public bool UpdateOrAddAverageFPSData(string metaDataID, List<int> averageFPS)
        {
            try
            {
                _mutex.WaitOne();
                // Stores the mean as a string in the current culture's format; for example, [58,
                // 60, 63] gives about 60.33. An empty list makes Average throw, so false is
                // returned. Only AverageFPS is set, on apps whose ID equals metaDataID, and the
                // cache is not changed.
                return Update<App>(GAMES_COLLECTION,
                        x => new App { AverageFPS = averageFPS.Average().ToString() },
                        y => y.ID.Equals(metaDataID)) > 0;
            }
            catch (Exception e)
            {
                this.LogException(e);
                return false;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Updates/Inserts the Target FPS of a game
        /// </summary>
        /// <param name="metaDataID">MetaDataID of the game</param>
        /// <param name="targetFPS">Lowest FPS obtained for the game for specific sessions</param>
        /// <returns></returns>
        public bool UpdateOrAddTargetFPSData(string metaDataID, int targetFPS)
        {
            try
            {
                _mutex.WaitOne();
                // Sets only TargetFPS, on apps whose MetadataId equals metaDataID. True when at
                // least one row changed. Cached App objects are not updated.
                return Update<App>(GAMES_COLLECTION,
                        x => new App { TargetFPS = targetFPS },
                        y => y.MetadataId.Equals(metaDataID)) > 0;
            }
            catch (Exception e)
            {
                this.LogException(e);
                return false;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        private bool CreateAppAndAdd(GameDataWithAdditionalPlatformInformation gameData)
        {
            // The name is lower-cased and parsed ignoring case, so "Steam" and "STEAM" both give
            // Platform.steam.
            if (Enum.TryParse<Platform>(gameData.AdditionalPlatformInformation[0].Platform.ToLower(), true, out Platform platform))
            {
                // A placeholder for a game that has metadata but is not installed. Its ID and
                // LauncherGameId are both the platform's GameId, and the time is local.
                App app = new App
                {
                    FriendlyName = gameData.GameTitle,
                    IsUninstalled = true,
                    NodeType = NodeType.game,
                    Launcher = platform,
                    AppType = APPTYPE_GAME,
                    MetadataId = gameData.MetadataId,
                    ID = gameData.AdditionalPlatformInformation[0].GameId,
                    LauncherGameId = gameData.AdditionalPlatformInformation[0].GameId,
                    AddedDate = DateTime.Now,
                    GameData = gameData,
                    IsRecentlyAdded = false
                };

                // Steam placeholders are tracked so that DeleteRemovedSteamGames keeps them.
                if (app.Launcher.Equals(Platform.steam))
                {
                    TrackSteamApp(app);
                }

                // AddApp saves both the app and its linked game data, and updates the cache.
                return AddApp(app);
            }

            this.LogError($"Unable to parse platform: {gameData.AdditionalPlatformInformation[0].Platform} for game: {gameData.GameTitle}.");
            return false;
        }

        /// <summary>
        /// Delete game by platform.
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
        public int DeleteGameDataExtendedByPlatform(string platform = "", string platformId = "")
        {
            var gamesDeleted = 0;
            // Loads every data record that has at least one platform entry; each matching record
            // is then trimmed or deleted.
            var foundGames = GetValues<GameDataWithAdditionalPlatformInformation>(GAMES_DATA_COLLECTION, x =>
                x.AdditionalPlatformInformation.Count > 0).ToList();
            if (foundGames.Count > 0)
            {
                foundGames.ForEach(foundGame =>
                {
                    var indexes = GetGameDataPlatformIndexes(foundGame, platform, platformId);
                    if (indexes.Count > 0)
                    {
                        // A record whose only entry matches is deleted outright. The return exits
                        // the lambda only, so ForEach moves on to the next record.
                        if (foundGame.AdditionalPlatformInformation.Count == 1)
                        {
                            try
                            {
                                _mutex.WaitOne();
                                DeleteItems<GameDataWithAdditionalPlatformInformation>(GAMES_DATA_COLLECTION,
                                    x => x.MetadataId == foundGame.MetadataId);
                                gamesDeleted++;
                                return;
                            }
                            catch (Exception e)
                            {
                                this.LogException(e);
                                return;
                            }
                            finally
                            {
                                _mutex.ReleaseMutex();
                            }
                        }

                        // Otherwise the record is rebuilt without the matching positions. For
                        // example, [steam/1, epic/2, steam/3] with platform "steam" becomes
                        // [epic/2]. A record with several entries that all match is kept, with an
                        // empty list.
                        List<AdditionalPlatformInformation> additionalPlatformInformation = new List<AdditionalPlatformInformation>();
                        if (foundGame.AdditionalPlatformInformation != null && indexes.Count > 0)
                        {
                            for (var i = 0; i < foundGame.AdditionalPlatformInformation.Count; i++)
                            {
                                // Anything apart from the indexes of the game platform that it contains.
                                if (!indexes.Contains(i))
                                {
                                    additionalPlatformInformation.Add(foundGame.AdditionalPlatformInformation[i]);
                                }
                            }

                            foundGame.AdditionalPlatformInformation = additionalPlatformInformation;
                            try
                            {
                                _mutex.WaitOne();
                                UpdateOrInsert(GAMES_DATA_COLLECTION, foundGame);
                                // The count includes both trimmed and deleted records.
                                gamesDeleted++;
                                return;
                            }
                            catch (Exception e)
                            {
                                this.LogException(e);
                                return;
                            }
                            finally
                            {
                                _mutex.ReleaseMutex();
                            }
                        }
                    }
                });
                return gamesDeleted;
            }

            return gamesDeleted;
        }

        /// <summary>
        /// Deletes the games/applications in the collection based on MetadataId. Called when new data is recived from the Metadata Server - pruning
        /// games that are no longer part of the Play with Omen and Games with Power Pipe lists.
        /// </summary>
        /// <param name="metadataID">metadataID to remove</param>
        /// <param name="platform">platform to remove</param>
        /// <returns>Whether games were removed successfully</returns>
        public bool DeleteGameDataExtendedByMetadataId(string metadataID, string platform = "", string platformId="")
        {
            // With no platform, the whole record for this MetadataId is deleted, and the result is
            // true only when something was removed.
            if (string.IsNullOrEmpty(platform))
            {
                try
                {
                    _mutex.WaitOne();
                    return DeleteItems<GameDataWithAdditionalPlatformInformation>(GAMES_DATA_COLLECTION,
                        x => x.MetadataId == metadataID) > 0;
                }
                catch (Exception e)
                {
                    this.LogException(e);
                    return false;
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }
            }
            
            // With a platform, DeleteGameDataExtendedByPlatform removes matching platform entries
            // across all records, because it takes no metadata id, and the result is always true.
            DeleteGameDataExtendedByPlatform(platform, platformId);
            return true;
        }

        public IEnumerable<GameDataWithAdditionalPlatformInformation> GetAllGamesExtened()
        {
            try
            {
                _mutex.WaitOne();
                // On failure, the catch logs and the method falls through to return the shared
                // empty list.
                return GetValues<GameDataWithAdditionalPlatformInformation>(GAMES_DATA_COLLECTION);
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return _emptyGameDataExtendedList;
        }

        public IEnumerable<GameDataWithAdditionalPlatformInformation> GetAllGamesOfPlatform(string platform)
        {
            try
            {
                _mutex.WaitOne();
                // Matches records having any platform entry whose Platform string equals the
                // argument exactly.
                return GetValues<GameDataWithAdditionalPlatformInformation>(GAMES_DATA_COLLECTION, x => x.AdditionalPlatformInformation.ToList()
                    .Exists(y => y.Platform == platform));
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return _emptyGameDataExtendedList;
        }

        /// <summary>
        /// Always upserts. A caller whose argument has the static type List&lt;GameData&gt; binds
        /// to the other overload instead, because an identity conversion beats the conversion to
        /// IReadOnlyList.
        /// </summary>
        public int AddGameData(IReadOnlyList<GameData> gamesData)
        {
            try
            {
                _mutex.WaitOne();
                this.LogInfo($"Adding/Updating {gamesData?.Count} GameData in the database");
                return UpdateOrInsert<GameData>(GAMES_DATA_COLLECTION, gamesData);
            }
            catch (Exception e)
            {
                this.LogException(e);
                return 0;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        public int AddGameData(List<GameData> gamesData, bool insertOnly = false)
        {
            try
            {
                _mutex.WaitOne();
                this.LogInfo($"Adding/Updating {gamesData?.Count} GameData in the database");
                // insertOnly chooses between a plain insert and an upsert; the base method's count
                // is returned.
                var games = insertOnly ? Insert<GameData>(GAMES_DATA_COLLECTION, gamesData) : UpdateOrInsert<GameData>(GAMES_DATA_COLLECTION, gamesData);
                return games;
            }
            catch (Exception e)
            {
                this.LogException(e);
                return 0;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        public List<App> GetAllApps()
        {
            try
            {
                _mutex.WaitOne();

                // Includes non-game apps but skips those marked NotPresentOnSystem. It always
                // reads the database and does not refresh the cache. On failure it returns a new
                // empty list.
                return GetValues<App, GameData>(GAMES_COLLECTION, x => !x.NotPresentOnSystem, x => x.GameData)
                    .ToList();
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return new List<App>();
        }

        /// <summary>
        /// Gets all games in the database
        /// </summary>
        /// <returns></returns>
        public IEnumerable<App> GetAllGames(bool useCachedGames = true)
        {
            // Records whether the lock was taken, so finally releases only what was acquired; the
            // cached path reads without the lock.
            var mutexAcquired = false;
            try
            {
                IEnumerable<App> allGames;

                // Reloads when caching is off or the cache is empty.
                if (!useCachedGames || _cachedApps == null || !_cachedApps.Any())
                {
                    mutexAcquired = _mutex.WaitOne();

                    allGames = GetValues<App, GameData>(GAMES_COLLECTION,
                        x => x.AppType == APPTYPE_GAME && !x.NotPresentOnSystem,
                        x => x.GameData);

                    // The cache is replaced only by a non-empty result, so an empty query leaves
                    // the previous cache in place.
                    if (allGames != null && allGames.Any())
                    {
                        _cachedApps = allGames.ToList();
                    }
                }
                else
                {
                    // Filters the cache the same way the database query does, and returns a new
                    // list that holds the same cached App objects.
                    allGames = _cachedApps
                        .Where(x => x.AppType == APPTYPE_GAME && !x.NotPresentOnSystem).ToList();
                }

                return allGames;
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                if (mutexAcquired)
                    _mutex.ReleaseMutex();
            }
            // Reached only when an exception was caught.
            return _emptyAppList;
        }

        public IEnumerable<App> GetAllGamesInDatabase()
        {
            try
            {
                _mutex.WaitOne();

                // Unlike GetAllGames, this includes apps marked NotPresentOnSystem and never uses
                // the cache. The pruning and missing-game checks read from here.
                return GetValues<App, GameData>(GAMES_COLLECTION, x => x.AppType == APPTYPE_GAME,
                    x => x.GameData).ToList();
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return _emptyAppList;
        }

        /// <summary>
        /// Gets various games by metadataIDs
        /// </summary>
        /// <param name="metadataIDs"></param>
        /// <returns></returns>
        public IEnumerable<App> GetGamesByMetadataID(IEnumerable<string> metadataIDs)
        {
            try
            {
                _mutex.WaitOne();

                // Apps whose MetadataId is in the given set, with no AppType or presence filter.
                return GetValues<App, GameData>(GAMES_COLLECTION,
                    x => metadataIDs.Contains(x.MetadataId), x => x.GameData);
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return _emptyAppList;
        }

        public IEnumerable<App> GetAllGamesWithGameTime()
        {
            try
            {
                _mutex.WaitOne();

                // Games with recorded usage time that are present on the system.
                return GetValues<App, GameData>(GAMES_COLLECTION, x => x.AppType == APPTYPE_GAME && x.TotalUsageEntirely > 0 && !x.NotPresentOnSystem,
                    x => x.GameData);
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return _emptyAppList;
        }

        /// <summary>
        /// Gets all the game list matching the fullIconPath
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public List<App> GetAllGamesMatchingFullIconPath(string path)
        {
            try
            {
                _mutex.WaitOne();

                // Filters by icon path in the query and by AppType in memory; apps with a null
                // AppType are skipped.
                return GetValues<App, GameData>(GAMES_COLLECTION, x => x.FullIconPath.Equals(path), x => x.GameData).
                    Where(x => x.AppType != null && x.AppType.Equals(APPTYPE_GAME)).
                    ToList();
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return _emptyAppList;
        }

        public List<App> GetAllLauncherFavoriteApps()
        {
            try
            {
                _mutex.WaitOne();

                // Launcher favourites of any AppType that are present on the system.
                return GetValues<App,GameData>(GAMES_COLLECTION, x=> x.IsLauncherFavorite && !x.NotPresentOnSystem, x => x.GameData).
                    ToList();
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return _emptyAppList;
        }

        public List<App> GetAllOtherApps()
        {
            try
            {
                _mutex.WaitOne();

                // Everything that is not a game, including apps whose AppType is null or empty.
                return GetValues<App, GameData>(GAMES_COLLECTION, x => x.AppType != APPTYPE_GAME, x => x.GameData).ToList();
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return _emptyAppList;
        }

        public App GetAppByID(string id)
        {
            try
            {
                _mutex.WaitOne();

                // Returns null when the query throws.
                return GetValue<App, GameData>(GAMES_COLLECTION, x => x.ID == id, x => x.GameData);
            }
            catch (Exception e)
            {
                this.LogException(e);
                return null;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        public bool ShouldDeleteMetadata(List<string> metaDataIds)
        {
            try
            {
                _mutex.WaitOne();
                var results = true;
                // results keeps only the last id's outcome. For example, ["a","b"] where only "a"
                // is deleted gives false, and an empty list gives true. Only data records are
                // removed; apps are untouched.
                foreach (var metaID in metaDataIds)
                {
                    results = DeleteItems<GameData>(GAMES_DATA_COLLECTION, x => x.MetadataId.Equals(metaID)) > 0;
                }

                return results;
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return false;
        }

        public bool ShouldDeleteAll()
        {
            try
            {
                _mutex.WaitOne();
                // Removes every app but leaves game data and recommended settings in place. The
                // cache is cleared only when at least one row was deleted.
                var deleteAll = DeleteItems<App>(GAMES_COLLECTION) > 0;
                if (deleteAll)
                {
                    _cachedApps.Clear();
                }
                return deleteAll;
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return false;
        }

        public bool DeleteApp(string id)
        {
            try
            {
                _mutex.WaitOne();
                // The database delete comes first; the cache entry is removed only when the delete
                // reported rows.
                var cleared = DeleteItems<App>(GAMES_COLLECTION, x => x.ID.Equals(id)) > 0;
                if (cleared)
                {
                    var app = _cachedApps.FirstOrDefault(x => x.ID.Equals(id));
                    if (app != null)
                        _cachedApps.Remove(app);
                }
                return cleared;
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return false;
        }

        public bool ShouldDeleteMultipleApps(List<string> ids)
        {
            try
            {
                _mutex.WaitOne();
                // As in ShouldDeleteMetadata, the result reflects only the last id, and an empty
                // list gives true. The cache is updated for each id that was deleted.
                var results = true;
                foreach (var id in ids)
                {
                    results = DeleteItems<App>(GAMES_COLLECTION, x => x.ID.Equals(id)) > 0;
                    if (results)
                    {
                        var app = _cachedApps.FirstOrDefault(x => x.ID.Equals(id));
                        if (app != null)
                            _cachedApps.Remove(app);
                    }
                }

                return results;
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return false;
        }

        public bool ShouldMarkAsGame(string gameId)
        {
            try
            {
                _mutex.WaitOne();
                // Sets only AppType on the app with this ID; cached objects keep their old type.
                return Update<App>(GAMES_COLLECTION,
                        x => new App { AppType = APPTYPE_GAME },
                        y => y.ID.Equals(gameId)) > 0;
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return false;
        }

        public bool ShouldMarkBlankAppsAsOther()
        {
            try
            {
                _mutex.WaitOne();
                // Gives every app with a null or empty AppType the "other" type. True when at
                // least one row changed.
                return Update<App>(GAMES_COLLECTION,
                        x => new App { AppType = APPTYPE_OTHER },
                        y => string.IsNullOrEmpty(y.AppType)) > 0;
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return false;
        }

        //For updating the last used time of a game
        public bool UpdateLastUsedTime(string id, long lastUsedTime)
        {
            try
            {
                _mutex.WaitOne();
                // Stores the given value as it is on the app with this ID; the cache is not
                // updated.
                return Update<App>(GAMES_COLLECTION,
                        x => new App { LastUsedDate = lastUsedTime },
                        y => y.ID.Equals(id)) > 0;
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return false;
        }

        public bool AddRecommendedGameSettings(string metaDataID, string boostConfigValue,
            string performanceConfigValue, bool isConfigUpdated, int averageFPS, int targetFPS, int iterationValue)
        {
            // The latest stored iteration for this game, or null when there is none.
            var settings = GetRecommendedGameSettings(metaDataID);

            if (settings != null)
            {
                // An empty incoming value keeps the stored one. A non-empty value is parsed as
                // JSON and re-read from its root, and invalid JSON becomes an empty string. With
                // no stored settings, both values are saved unparsed.
                boostConfigValue = string.IsNullOrEmpty(boostConfigValue)?settings.BoostConfigValue:GetRecommendedValuesAsJsonString(boostConfigValue);
                performanceConfigValue = string.IsNullOrEmpty(performanceConfigValue)? settings.PerformanceConfigValue: GetRecommendedValuesAsJsonString(performanceConfigValue);

                // Nothing is written when both values and the flag are unchanged, and false is
                // returned. The FPS and iteration values do not take part in this comparison.
                if (settings.BoostConfigValue == boostConfigValue &&
                    settings.PerformanceConfigValue == performanceConfigValue &&
                    settings.IsConfigUpdated == isConfigUpdated)
                {
                    return false;
                }
            }

            // The new row carries the given FPS figures and iteration, which
            // RevertRecommendedGameSettings later restores from.
            var recommendedSettingsToInsert = new RecommendedGameSettings(metaDataID, boostConfigValue,
                 performanceConfigValue, isConfigUpdated, averageFPS, targetFPS, iterationValue);

            try
            {
                _mutex.WaitOne();
                return UpdateOrInsert(RECOMMENDED_GAME_SETTINGS, recommendedSettingsToInsert);
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            return false;
        }

        public RecommendedGameSettings GetRecommendedGameSettings(string metaDataId)
        {
            // IsNullOrEmpty here comes from Castle.Core.Internal.
            var results = GetValues<RecommendedGameSettings>(RECOMMENDED_GAME_SETTINGS,
                x => x.GameMetaDataID == metaDataId);
            if (!results.IsNullOrEmpty())
            {
                // Picks the row with the highest iteration; for example, iterations 1, 2 and 3
                // give 3. With a tie, the first such row wins.
                return results.FirstOrDefault(x=>x.OmenAIIteration == results.Max(y=>y.OmenAIIteration));
            }
         
            return null;
        }

        public bool RevertRecommendedGameSettings(string metaDataId, int omenAIIteration)
        {
            var itemToDelete = GetValue<RecommendedGameSettings>(RECOMMENDED_GAME_SETTINGS,
                x => x.GameMetaDataID == metaDataId && x.OmenAIIteration == omenAIIteration);
            // Nothing is stored for that iteration, so there is nothing to revert, and true is
            // returned.
            if (itemToDelete == null)
            {
                this.LogInfo($"No recommended game settings found for metadataId: {metaDataId} and iteration: {omenAIIteration}");  
                return true;
            }
            try
            {
                _mutex.WaitOne();
                // Copies the FPS values stored with this iteration back onto the apps with this
                // MetadataId, before the rows are removed.
                var result = Update<App>(GAMES_COLLECTION,
                        x => new App { AverageFPS = itemToDelete.AverageFPS.ToString(), TargetFPS = itemToDelete.TargetFPS},
                        y => y.MetadataId.Equals(metaDataId));
                this.LogInfo($"Reverted FPS values for metadataId: {metaDataId}, Result: {result}");
                // Deletes this iteration and every later one. For example, with iterations 1 to 4,
                // reverting 2 removes 2, 3 and 4, leaving 1 as the latest.
                return DeleteItems<RecommendedGameSettings>(RECOMMENDED_GAME_SETTINGS,
                    x => x.GameMetaDataID == itemToDelete.GameMetaDataID &&
                         x.OmenAIIteration >= itemToDelete.OmenAIIteration) > 0;
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
            return false;
        }

        private string GetRecommendedValuesAsJsonString(string stringValue)
        {
            try
            {
                // Callers pass only non-empty strings. Only JsonException is caught, so any other
                // exception propagates to the caller.
                JsonElement root = JsonDocument.Parse(stringValue).RootElement;
                return root.ToString();
            }
            catch (JsonException)
            {
                this.LogError($"Error parsing JSON string: {stringValue}, hence using an empty string");
                // Invalid JSON is logged together with the input and replaced by an empty string,
                // which then gets stored.
                return string.Empty;
            }
        }
    }
}
