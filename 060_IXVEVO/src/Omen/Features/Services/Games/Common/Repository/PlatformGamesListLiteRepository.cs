/*
 * Persists game records and per-user platform sync records in two named collections of a LiteDB
 * database, through read, upsert and delete helpers inherited from the base repository. Each
 * public data method waits on a named mutex built from the current Windows account's SID before
 * touching the database and releases it in a finally block, so instances of this class running as
 * that account are serialized, across processes too. Failures are logged and answered with a
 * fallback value (empty list, null, false or 0), or nothing for the void batch write, instead of
 * being thrown. Game writes are skipped while the Steam entry read from the publisher storage is
 * blank, and sync records are replaced by deleting every record with the same platform ID and user
 * ID before inserting.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.Repository
{
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Model.DataRepository.LiteDB;
    using IXVEVO.Omen.Core.Utilities.Enums;
    using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
    using IXVEVO.Omen.Features.Services.Games.Common.Repository.Interfaces;
    using LiteDB;
    using System;
    using System.Collections.Generic;
    using System.Security.Principal;
    using System.Threading;
    using static IXVEVO.Omen.Features.Services.Games.Common.GameList.PlatformGameListFetcher;

    /// <summary>
    /// Class handles the serving the game list to my game client.
    /// </summary>
    public class PlatformGamesListLiteRepository : LiteDbRespository, IPlatformGamesListLiteRepository
    {
        /// <summary>
        /// Static, so every instance in the process shares it; only the bulk AddGameData takes it,
        /// and only after the mutex.
        /// </summary>
        private static readonly object _dbWriteLock = new object();

        private const string GAMES_COLLECTION = "Platform_Games_Collection";

        private const string PLATFORM_SYNC_INFO = "Platform_Sync_Info";        

        /// <summary>
        /// SID string of the account this process runs as, read once per process and used to scope
        /// the mutex name.
        /// </summary>
        private static readonly string _systemUser = WindowsIdentity.GetCurrent().User.ToString();

        /// <summary>
        /// The Global\\ prefix puts the name in the machine-wide namespace, so any process that
        /// opens this name shares the mutex; false means it is created unowned.
        /// </summary>
        private readonly Mutex _mutex = new Mutex(false, $"Global\\OmenMyGamesMutex_{_systemUser}");

        public PlatformGamesListLiteRepository(string databaseName)
            : base(databaseName)
        {
            InitializeRepo();
        }

        internal PlatformGamesListLiteRepository(LiteDbBuilder liteDbBuilder)
            : base(liteDbBuilder)
        {
            InitializeRepo();
        }

        private void InitializeRepo()
        {
            // Registers MetadataId as the key selector for GameDataWithPlatformList with the base
            // repository; both constructors run this before any other call.
            this.SetObjectKey<GameDataWithPlatformList, string>(x => x.MetadataId);
        }

        public static string DefaultDatabaseName
        {
            get
            {
                return "omen_games2";
            }
        }
        

        /// <summary>
        /// Reads the Steam entry from the publisher storage anew on every access; virtual, so a
        /// subclass can replace the lookup.
        /// </summary>
        internal virtual string GetPlatformIdFromPubCache
        {
            get
            {
                return UnifiedLogin.Storage.GamePlatformPublisherStorage.Instance.ReadGamePlatformInfo(GamePlatformName.Steam.ToString());
            }
        }
        
        /// <summary>
        /// Writes a batch under both the mutex and the process-wide lock; null or empty input
        /// returns before logging, and an exception from any item is logged and stops the remaining
        /// items.
        /// </summary>
        public void AddGameData(List<GameDataWithPlatformList> gamesData)
        {
            try
            {
                _mutex.WaitOne();
                lock (_dbWriteLock)
                {
                    if (gamesData == null || gamesData.Count == 0)
                    {
                        return;
                    }

                    this.LogInfo($"Adding/Updating {gamesData.Count} GameData in the database.", nameof(AddGameData));
                    foreach (GameDataWithPlatformList gameData in gamesData)
                    {
                        this.LogInfo($"Adding/Updating: {gameData.GameTitle} in the database.", nameof(AddGameData));
                        AddGameData(gameData);
                    }
                }

                
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Called only from the bulk overload, which already holds the mutex and the lock.
        /// </summary>
        private void AddGameData(GameDataWithPlatformList gamesData)
        {
            this.LogInfo($"Processing GameTitle: {gamesData.GameTitle}.", nameof(AddGameData));


            // The Steam entry is checked for every game, whatever platform the game belongs to,
            // and re-read per item; a blank entry skips the game with only a log line.
            if (string.IsNullOrWhiteSpace(GetPlatformIdFromPubCache))
            {
                this.LogInfo($"Skipping adding games to the DB since the platform is unlinked.", nameof(AddGameData));
                return;
            }

            UpdateOrInsert<GameDataWithPlatformList>(GAMES_COLLECTION, gamesData);
        }
        
        /// <summary>
        /// Single shared empty list that GetAllGames returns on failure, so a failed read yields an
        /// empty sequence and not null.
        /// </summary>
        private readonly List<GameDataWithPlatformList> _emptyAppList = new List<GameDataWithPlatformList>();

        public IEnumerable<GameDataWithPlatformList> GetAllGames()
        {
            try
            {
                _mutex.WaitOne();
                return GetValues<GameDataWithPlatformList>(GAMES_COLLECTION);
            }
            catch (Exception e)
            {
                this.LogException(e);
                return _emptyAppList;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
   
        }

        /// <summary>
        /// Returns 1 whenever DeleteGamesOfPlatform completes, whatever count it removed (including
        /// 0 for an unsupported platform), and 0 only when an exception is caught.
        /// </summary>
        public int DeleteGameDataWithPlatformId(GamePlatformName platform, string platformId)
        {
            try
            {
                _mutex.WaitOne();
                this.LogInfo($"Deleteing {platform}:{platformId} GameData in the database", nameof(DeleteGameDataWithPlatformId));
                DeleteGamesOfPlatform(platform, platformId);
                return 1;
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

        /// <summary>
        /// Picks the ID field that belongs to the platform and deletes every game whose field
        /// equals platformId under the case-sensitive string.Equals, returning the count from
        /// DeleteItems.
        /// </summary>
        private int DeleteGamesOfPlatform(GamePlatformName platform, string platformId)
        {
            this.LogInfo($"Delete Games For PlatformId:{platformId}, platform:{platform}", nameof(DeleteGamesOfPlatform));
            switch (platform)
            {
                case GamePlatformName.Steam:
                    return DeleteItems<GameDataWithPlatformList>(GAMES_COLLECTION, gameData => gameData.SteamId.Equals(platformId));
                case GamePlatformName.Epic:
                    return DeleteItems<GameDataWithPlatformList>(GAMES_COLLECTION, gameData => gameData.EpicId.Equals(platformId));
                case GamePlatformName.Origin:
                    return DeleteItems<GameDataWithPlatformList>(GAMES_COLLECTION, gameData => gameData.OriginId.Equals(platformId));
                case GamePlatformName.Ubisoft:
                    return DeleteItems<GameDataWithPlatformList>(GAMES_COLLECTION, gameData => gameData.UbisoftId.Equals(platformId));
                case GamePlatformName.EA:
                    return DeleteItems<GameDataWithPlatformList>(GAMES_COLLECTION, gameData => gameData.EAGamesId.Equals(platformId));
                case GamePlatformName.Wegame:
                    return DeleteItems<GameDataWithPlatformList>(GAMES_COLLECTION, gameData => gameData.WeGameId.Equals(platformId));
                // Custom games are matched on MetadataId, the same field registered as the key in
                // InitializeRepo.
                case GamePlatformName.Custom:
                    return DeleteItems<GameDataWithPlatformList>(GAMES_COLLECTION, gameData => gameData.MetadataId.Equals(platformId));

                // Any other platform value deletes nothing and reports 0.
                default:
                    return 0;
            }
        }

        
        /// <summary>
        /// Deletes games by exact title for Steam only; every other platform returns 0 without
        /// touching the collection.
        /// </summary>
        private int DeleteSpecificGameOfPlatform(GamePlatformName platform, string gameTitle)
        {
            this.LogInfo($"Delete specific Game For GameTitle:{gameTitle}, platform:{platform}", nameof(DeleteSpecificGameOfPlatform));

            switch (platform)
            {
                case GamePlatformName.Steam:
                    return DeleteItems<GameDataWithPlatformList>(GAMES_COLLECTION, gameData => gameData.GameTitle.Equals(gameTitle));
                default:
                    // other game platforms does not need it
                    return 0;
            }

        }
        
        /// <summary>
        /// Replace by delete: removes every sync record with this platform ID (case-insensitive)
        /// and user ID (exact), then inserts data unless isDeleteOnly; e.g. a stored record
        /// "steam"/"u1" is removed by data "Steam"/"u1" before the new record is written.
        /// </summary>
        public bool AddOrUpdatePlatformSyncData(PlatformSyncData data, bool isDeleteOnly = false)
        {
            try
            {
                _mutex.WaitOne();
                this.LogInfo($"Adding/Updating PlatformSyncData PlatformId:{data.PlatformID}, Username:{data.Username}, Status:{data.Status} in the database", nameof(AddOrUpdatePlatformSyncData));

                DeleteItems<PlatformSyncData>(PLATFORM_SYNC_INFO, platformSyncData => (platformSyncData.PlatformID.Equals(data.PlatformID, StringComparison.OrdinalIgnoreCase) && (platformSyncData.UserID.Equals(data.UserID))));

                // With isDeleteOnly the method reports success after the delete, even when nothing
                // matched.
                if (isDeleteOnly)
                {
                    return true;
                }

                return UpdateOrInsert<PlatformSyncData>(PLATFORM_SYNC_INFO, data);
            }
            catch (Exception ex)
            {
                // A null data throws in the log line above and also lands here, returning false.
                this.LogException(ex);
                return false;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Looks up with the same platform ID and user ID rule as AddOrUpdatePlatformSyncData; an
        /// exception is logged and returns null.
        /// </summary>
        public PlatformSyncData GetPlatformSyncData(string platformId, string userId)
        {
            try
            {
                _mutex.WaitOne();
                return GetValue<PlatformSyncData>(PLATFORM_SYNC_INFO, data => (data.PlatformID.Equals(platformId, StringComparison.OrdinalIgnoreCase) && (data.UserID.Equals(userId))));
            }
             catch (Exception ex)
            {
                this.LogException(ex);
                return null;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }
        
        /// <summary>
        /// Filters on exact user ID only, so every platform's record for that user is returned; on
        /// failure a new empty list is returned.
        /// </summary>
        public IEnumerable<PlatformSyncData> GetAllPlatformSyncData(string userId)
        {
            try
            {
                _mutex.WaitOne();
                return GetValues<PlatformSyncData>(PLATFORM_SYNC_INFO, data => (data.UserID.Equals(userId)));
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                return new List<PlatformSyncData>();
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Uses the same matching rule as AddOrUpdatePlatformSyncData and returns the deleted count
        /// from DeleteItems, or 0 after a logged exception.
        /// </summary>
        public int DeletePlatformSyncData(string platformId, string userId)
        {
            try
            {
                _mutex.WaitOne();
                this.LogInfo($"Deleteing {platformId} PlatformSyncData in the database", nameof(DeletePlatformSyncData));
                return DeleteItems<PlatformSyncData>(PLATFORM_SYNC_INFO, data => (data.PlatformID.Equals(platformId, StringComparison.OrdinalIgnoreCase) && (data.UserID.Equals(userId))));
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                return 0;
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

    }
}
