/*
 * Synchronizes wallpaper, wallpaper-collection and game-name metadata from the image gallery HTTP
 * service into local repositories. Wallpaper and game-name syncs page through the service with a
 * last-evaluated key kept per section by ImageGalleryBgRegHelper. They resume where the previous
 * run stopped, and restart from the first page when the local table is empty or cannot be read.
 * Collection sync first compares the newest local timestamp with the cloud's, then pages by
 * offset, writes only newer rows and afterwards deletes local collections the cloud no longer
 * returned; _latestCollectionTsDb and _wallpaperCollectionGlobalMap carry state between those
 * steps. Dependencies are created lazily on first use and can be replaced through their property
 * setters.
 */
using ImageGalleryCommonLib.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.ImageGalleryCommonLib.Models;
using IXVEVO.Omen.ImageGalleryCommonLib.Repository;
using IXVEVO.Omen.ImageGalleryCommonLib.Services;
using IXVEVO.Omen.ImageGalleryCommonLib.Utility;
using IXVEVO.Omen.ImageGalleryCommonLib.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Background.ImageGalleryBg
{
    public class ImageGalleryBgDBHelper
    {
        /// <summary>
        /// Log prefix taken from the Entry type's name, used by the collection and tag methods.
        /// </summary>
        static readonly string Classname = typeof(Entry).Name;
        internal ImageGalleryBgRegHelper _imageGalleryBgRegHelper;
        internal WallpapersCollectionRepository _wallpapersCollectionRepository;
        internal ImageGalleryServiceControl _imageGalleryHttpService;
        /// <summary>
        /// Set to true whenever wallpapers or collections are added or collections are deleted;
        /// nothing in this class resets it.
        /// </summary>
        internal bool _isGalleryRefreshReq;
        internal WallpapersRepository _wallpapersRepository;
        internal GameNameRepository _gameNameRepository;
        /// <summary>
        /// Newest UpdatedAt among local collections, set by
        /// IsWallpaperCollectionMetaDataTimeStampChanged; -1 means it was never set, which makes
        /// PopulateImageCollectionMetaDataIntoLocalDB insert every row unfiltered.
        /// </summary>
        internal long _latestCollectionTsDb = -1;
        /// <summary>
        /// IDs of every collection returned during one paged collection fetch, built up page by
        /// page and used by CleanUpExpiredImageCollectionMetadata to find local rows that vanished
        /// from the cloud; set back to null after cleanup or after a fetch that did not finish.
        /// </summary>
        internal Dictionary<string, WallpaperCollection> _wallpaperCollectionGlobalMap;
        private readonly IOCCCommonStore _store;

        /// <summary>
        /// Supplies a new OCCCommonStore; the store is only read for CurrentStack when building the
        /// game-name authorization.
        /// </summary>
        public ImageGalleryBgDBHelper() : this(new OCCCommonStore()) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageGalleryBgDBHelper"/> class.
        /// </summary>
        public ImageGalleryBgDBHelper(IOCCCommonStore store)
        {
            _store = store;
        }

        /// <summary>
        /// Gets or sets the image gallery bg reg helper.
        /// </summary>
        /// <value>
        /// The image gallery reg helper.
        /// </value>
        public ImageGalleryBgRegHelper ImageGalleryRegHelper
        {
            get
            {
                // Created on first access, so a caller can inject a replacement through the setter
                // before any sync runs; the other dependency properties below follow the same
                // pattern.
                if (null == _imageGalleryBgRegHelper)
                {
                    _imageGalleryBgRegHelper = new ImageGalleryBgRegHelper();
                }

                return _imageGalleryBgRegHelper;
            }

            set
            {
                _imageGalleryBgRegHelper = value;
            }
        }

        /// <summary>
        /// Gets or sets the game name repo.
        /// </summary>
        /// <value>
        /// The game name repo.
        /// </value>
        public GameNameRepository GameNameRepo
        {
            get
            {
                if (_gameNameRepository == null)
                {
                    _gameNameRepository = new GameNameRepository();
                }

                return _gameNameRepository;
            }

            set
            {
                _gameNameRepository = value;
            }
        }

        /// <summary>
        /// Gets or sets the wallpapers repo.
        /// </summary>
        /// <value>
        /// The wallpapers repo.
        /// </value>
        public WallpapersRepository WallpapersRepo
        {
            get
            {
                if (null == _wallpapersRepository)
                {
                    _wallpapersRepository = new WallpapersRepository(false);
                }

                return _wallpapersRepository;
            }

            set
            {
                _wallpapersRepository = value;
            }
        }

        /// <summary>
        /// Gets or sets the wallpapers collection repo.
        /// </summary>
        /// <value>
        /// The wallpapers collection repo.
        /// </value>
        public WallpapersCollectionRepository WallpapersCollectionRepo
        {
            get
            {
                if (null == _wallpapersCollectionRepository)
                {
                    _wallpapersCollectionRepository = new WallpapersCollectionRepository(false, false);
                }

                return _wallpapersCollectionRepository;
            }

            set
            {
                _wallpapersCollectionRepository = value;
            }
        }

        /// <summary>
        /// Gets or sets the image gallery HTTP service.
        /// </summary>
        /// <value>
        /// The image gallery HTTP service.
        /// </value>
        public ImageGalleryServiceControl ImageGalleryHttpService
        {
            get
            {
                if (null == _imageGalleryHttpService)
                {
                    _imageGalleryHttpService = new ImageGalleryServiceControl();
                }

                return _imageGalleryHttpService;
            }

            set
            {
                _imageGalleryHttpService = value;
            }
        }

        /// <summary>
        /// Fetches the image metadata v2.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="isCountAddedForNotification">if set to <c>true</c> [is count added for notification].</param>
        public void FetchImageMetaDataV2(string section, bool isCountAddedForNotification)
        {
            // Accumulates ACTIVE wallpapers seen on incremental pages; it reaches the store's
            // NewlyAddedImageCount only if the whole paging loop finishes without an exception.
            int newWallpaperCount = 0;
            var isFirstHit = false;
            // Unknown section names yield null, which is treated the same as an empty key below.
            var lastEvaluatedKey = ImageGalleryRegHelper.GetLastEvaluatedKey(section);
            if (!string.IsNullOrEmpty(lastEvaluatedKey))
            {
                try
                {
                    // A saved key with an empty local table would skip the earlier pages for good,
                    // so the sync restarts from the first page.
                    if (WallpapersRepo.GetWallpapersCountBySection(section) == 0)
                    {
                        lastEvaluatedKey = string.Empty;
                    }
                }
                catch (Exception exception)
                {
                    try
                    {
                        this.LogInfo("FetchImageMetaDataV2" + "Trying to delete database and reseting last evaluated key ", "FetchImageMetaDataV2");

                        // If the local table cannot be queried, the keys of every section,
                        // GAME_NAME included, are cleared so the next runs refetch everything.
                        lastEvaluatedKey = string.Empty;
                        ImageGalleryRegHelper.ResetAllLastEvaluatedKey();
                    }
                    catch (Exception e)
                    {
                        this.LogError("FetchImageMetaDataV2" + " \t " + "Exception deleting db file or reseting lastEvaluatedkey. Exception: " + e.ToString(), "FetchImageMetaDataV2");
                    }

                    this.LogError("FetchImageMetaDataV2" + " \t " + "Exception while fetching sqlite data." + " Exception: " + exception.ToString(), "FetchImageMetaDataV2");
                }
            }

            try
            {
                // A sync that starts without a key is a full download, so its wallpapers are not
                // counted as new for the notification.
                if (string.IsNullOrEmpty(lastEvaluatedKey))
                {
                    isFirstHit = true;
                }

                while (true)
                {
                    // Pages of up to 100 items; the loop ends on a null response or when
                    // HasNextPage is false.
                    var imageMetadata = GetImageMetadataV2(section, lastEvaluatedKey, 100);
                    if (null == imageMetadata)
                    {
                        break;
                    }

                    if (isCountAddedForNotification && !isFirstHit)
                    {
                        newWallpaperCount += imageMetadata.Data.Where(x => "ACTIVE".Equals(x.Status)).ToList().Count;
                    }

                    PopulateImageMetaDataIntoLocalDB(imageMetadata.Data);
                    // The key advances only after the page has been written, so after an exception
                    // it still points at the last page that was stored.
                    lastEvaluatedKey = imageMetadata.LastEvaluatedKey;

                    if (!imageMetadata.HasNextPage)
                    {
                        break;
                    }
                }

                if (ImageGalleryRegHelper != null && ImageGalleryRegHelper.ImageGalleryStoreAccess != null)
                {
                    // Adds to whatever count the store already holds; SendNewWallpaperNotification
                    // reads this running total.
                    ImageGalleryRegHelper.ImageGalleryStoreAccess.NewlyAddedImageCount += newWallpaperCount;
                }
            }
            catch (Exception exception)
            {
                this.LogError($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t " + "Exception while fetching image metadata." + " Exception: " + exception.ToString(), "FetchImageMetaDataV2");
            }

            // Runs even after an exception, saving the key of the last stored page; if the first
            // request returned null, the key read at the start (or the cleared empty key) is saved
            // unchanged.
            ImageGalleryRegHelper.SetLastEvaluatedKey(section, lastEvaluatedKey);
        }

        /// <summary>
        /// Sends the new wallpaper notification.
        /// </summary>
        public void SendNewWallpaperNotification()
        {
            this.LogInfo($"SendNewWallpaperNotification: Sent request to NotificationBg", "SendNewWallpaperNotification");
            // Nothing is sent when the count is zero; the count is not reset here.
            if (ImageGalleryRegHelper != null && ImageGalleryRegHelper.ImageGalleryStoreAccess != null && ImageGalleryRegHelper.ImageGalleryStoreAccess.NewlyAddedImageCount > 0)
            {
                // The message is sent over the named pipe without awaiting the returned task.
                new SecurePipeClient("IXVEVO.Omen.Background.NewWallpaperCount").SendMsgAsync(ImageGalleryRegHelper.ImageGalleryStoreAccess.NewlyAddedImageCount);
            }
        }

        /// <summary>
        /// Populates the game name meta data into local dbs.
        /// </summary>
        /// <param name="gameNameList">The game name list.</param>
        public void PopulateGameNameMetaDataIntoLocalDB(List<GameProperties> gameNameList)
        {
            // Null or empty input writes nothing.
            if (gameNameList != null && gameNameList.Count > 0)
            {
                List<Game> gameList = new List<Game>();
                foreach (GameProperties gs in gameNameList)
                {
                    // Null fields become empty strings, DisplayName is stored as the ID, list
                    // fields are joined with commas and a missing genre becomes "other"; for
                    // example Genre ["Action","RPG"] is stored as "Action,RPG".
                    Game game = new Game();
                    if (gs.Title != null)
                    {
                        game.Title = gs.Title;
                    }
                    else
                    {
                        game.Title = "";
                    }

                    if (gs.DisplayName != null)
                    {
                        game.ID = gs.DisplayName;
                    }
                    else
                    {
                        game.ID = "";
                    }

                    if (gs.Alternative_titles != null && gs.Alternative_titles.Any())
                    {
                        game.AlternativeTitles = string.Join(",", gs.Alternative_titles);
                    }
                    else
                    {
                        game.AlternativeTitles = "";
                    }

                    if (gs.Genre != null && gs.Genre.Any())
                    {
                        game.Genre = string.Join(",", gs.Genre);
                    }
                    else
                    {
                        game.Genre = "other";
                    }
                    gameList.Add(game);
                }

                if (gameList.Count > 0)
                {
                    GameNameRepo.AddGameNameLists(gameList);
                }
            }
        }

        /// <summary>
        /// Fetches the game name meta data.
        /// </summary>
        public void FetchGameNameMetaData()
        {
            // The authorization provider is built once and reused for every page.
            var authProvider = GetAPIKey();
            var lastEvaluatedKey = ImageGalleryRegHelper.GetLastEvaluatedKey("GAME_NAME");
            if (!string.IsNullOrEmpty(lastEvaluatedKey))
            {
                try
                {
                    // Same restart rule as the wallpaper sync, checked against the game-name
                    // table.
                    if (GameNameRepo.GetGameNamePredictionCollectionCount() == 0)
                    {
                        lastEvaluatedKey = string.Empty;
                    }
                }
                catch (Exception exception)
                {
                    try
                    {
                        this.LogInfo("FetchGameNameMetaData" + "Trying to delete database and reseting last evaluated key ", "FetchGameNameMetaData");

                        lastEvaluatedKey = string.Empty;
                        ImageGalleryRegHelper.ResetAllLastEvaluatedKey();
                    }
                    catch (Exception e)
                    {
                        this.LogError("FetchGameNameMetaData" + " \t " + "Exception deleting db file or reseting lastEvaluatedkey. Exception: " + e.ToString(), "FetchGameNameMetaData");
                    }

                    this.LogError("FetchGameNameMetaData" + " \t " + "Exception while fetching sqlite data." + " Exception: " + exception.ToString(), "FetchGameNameMetaData");
                }

            }

            try
            {
                while (true)
                {
                    // Game names are fetched 1500 per page, with the same null and HasNextPage
                    // stopping rules as the wallpaper loop.
                    var gameNameMetaData = GetGameNameMetaData(lastEvaluatedKey, 1500, authProvider);
                    if (null == gameNameMetaData)
                    {
                        break;
                    }

                    PopulateGameNameMetaDataIntoLocalDB(gameNameMetaData.Games);

                    lastEvaluatedKey = gameNameMetaData.LastEvaluatedKey;
                    // Unlike the wallpaper sync, the key is saved after every page, and each save
                    // also stamps today's date as GameNameSyncDate, which ShouldGameNameSync
                    // reads.
                    ImageGalleryRegHelper.SetLastEvaluatedKey("GAME_NAME", lastEvaluatedKey);

                    if (!gameNameMetaData.HasNextPage)
                    {
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                this.LogError($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t " + "Exception while fetching game metadata." + " Exception: " + exception.ToString(), "FetchGameNameMetaData");
            }
        }

        internal void UpdateWallpaperCollectionsMetadata()
        {
            // The timestamp check must run first, because it sets _latestCollectionTsDb, which the
            // fetch uses to decide which rows to write.
            if (IsWallpaperCollectionMetaDataTimeStampChanged())
            {
                FetchImageCollectionMetadata();
            }
            else
            {
                this.LogInfo(Classname + ": Image collection metadata is up to date in local database", "UpdateWallpaperCollectionsMetadata");
            }
        }

        private void FetchImageCollectionMetadata()
        {
            this.LogInfo("Calling FetchImageCollectionMetadata", "FetchImageCollectionMetadata");

            // Offset of the next page; it grows by 100 per page, so requests go 0, 100, 200 and so
            // on.
            int payloadKey = 0;
            bool isFetchComplete = false;
            while (true)
            {
                try
                {
                    var metaData =
                        ImageGalleryHttpService.GetImageCollectionsMetadata(payloadKey);

                    // A null response stops paging without marking the fetch complete, so no
                    // cleanup runs and the ID map is discarded.
                    if (null == metaData)
                    {
                        break;
                    }

                    PopulateImageCollectionMetaDataIntoLocalDB(metaData.WallpaperCollections);
                    payloadKey += 100;

                    if (!metaData.NextPage)
                    {
                        isFetchComplete = true;
                        break;
                    }
                }
                catch (Exception exception)
                {
                    this.LogError(
                      $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t " + "Exception while fetching image collection metadata." +
                      " Exception: " + exception.ToString(), "FetchImageCollectionMetadata");

                    // Any error stops paging. Cleanup is skipped, because the IDs collected
                    // before the failure are incomplete.
                    break;
                }
            }

            // Deleting is only done once the last page has been seen; with a partial map, valid
            // collections on unfetched pages would look expired.
            if (isFetchComplete)
            {
                CleanUpExpiredImageCollectionMetadata();
            }
            else
            {
                _wallpaperCollectionGlobalMap = null;
            }
        }

        public virtual bool IsWallpaperCollectionMetaDataTimeStampChanged()
        {
            // With no local collection the result is always true, and _latestCollectionTsDb keeps
            // its previous value (-1 on a new instance), so the next fetch inserts everything.
            WallpaperCollection wallpaperCollection = WallpapersCollectionRepo.GetLastChangedTimestamp();
            if (wallpaperCollection == null)
            {
                return true;
            }

            var wallpaperCollectionMetadataRecentTs = ImageGalleryHttpService.GetImageCollectionRecentTs();
            // If the cloud timestamp cannot be read, false is returned and nothing is fetched.
            if (null != wallpaperCollectionMetadataRecentTs)
            {
                long recentWallpaperCollectionTimestamp = wallpaperCollectionMetadataRecentTs.UpdatedAt;
                _latestCollectionTsDb = wallpaperCollection.UpdatedAt;

                this.LogInfo(
                    $"For image collection metadata, current database timestamp is {_latestCollectionTsDb} and recent " +
                    $"changed timestamp extracted from cloud is {recentWallpaperCollectionTimestamp}",
                    "IsWallpaperCollectionMetaDataTimeStampChanged");

                // For example, a local timestamp of 1000 and a cloud timestamp of 1200 return
                // true; equal values return false.
                if (recentWallpaperCollectionTimestamp > _latestCollectionTsDb)
                {
                    return true;
                }
            }

            return false;
        }

        public void PopulateImageCollectionMetaDataIntoLocalDB(List<WallpaperCollection> wallpaperCollectionList)
        {
            // First load: the whole page is written as is and no ID map is built, so the later
            // cleanup does nothing.
            if (_latestCollectionTsDb == -1)
            {
                WallpapersCollectionRepo.AddWallpaperCollections(wallpaperCollectionList);
                _isGalleryRefreshReq = true;
                return;
            }

            if (wallpaperCollectionList != null && wallpaperCollectionList.Count > 0)
            {
                if (_wallpaperCollectionGlobalMap == null)
                {
                    _wallpaperCollectionGlobalMap = new Dictionary<string, WallpaperCollection>();
                }

                var updatedWallpaperCollectionList = new List<WallpaperCollection>();
                foreach (WallpaperCollection wallpaperCollection in wallpaperCollectionList)
                {
                    // Only rows newer than the local timestamp are rewritten; with a local value
                    // of 1000, a row at 1100 is saved and a row at 900 is skipped, but both go
                    // into the map.
                    if (wallpaperCollection.UpdatedAt > _latestCollectionTsDb)
                    {
                        updatedWallpaperCollectionList.Add(wallpaperCollection);
                    }

                    // Dictionary.Add throws on an ID repeated across pages; that exception reaches
                    // the fetch loop's catch, which stops paging and discards the map.
                    _wallpaperCollectionGlobalMap.Add(wallpaperCollection.ID, wallpaperCollection);
                }

                if (updatedWallpaperCollectionList.Count > 0)
                {
                    WallpapersCollectionRepo.AddWallpaperCollections(updatedWallpaperCollectionList);
                    _isGalleryRefreshReq = true;
                }
            }
        }

        internal void CleanUpExpiredImageCollectionMetadata()
        {
            if (_wallpaperCollectionGlobalMap != null && _wallpaperCollectionGlobalMap.Count > 0)
            {
                List<WallpaperCollection> wallpaperCollectionListDB =
                    WallpapersCollectionRepo.GetAllWallpaperCollections();
                if (wallpaperCollectionListDB != null && wallpaperCollectionListDB.Count > 0)
                {
                    try
                    {
                        var removeCandidatesList = new List<string>();
                        // Every local collection whose ID was not returned by the cloud during
                        // this fetch becomes a delete candidate.
                        foreach (WallpaperCollection wallpaperCollectionDB in wallpaperCollectionListDB)
                        {
                            WallpaperCollection wallpaperCollection;
                            _wallpaperCollectionGlobalMap.TryGetValue(wallpaperCollectionDB.ID, out wallpaperCollection);
                            if (wallpaperCollection == null)
                            {
                                removeCandidatesList.Add(wallpaperCollectionDB.ID);
                            }
                        }

                        if (removeCandidatesList.Count > 0)
                        {
                            WallpapersCollectionRepo.Delete(removeCandidatesList);
                            _isGalleryRefreshReq = true;
                        }
                    }
                    catch (Exception exception)
                    {
                        this.LogError(
                            $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t " +
                            "Exception while cleaning up image collection metadata." +
                             " Exception: " + exception.ToString(), "CleanUpExpiredImageCollectionMetadata");
                    }
                }

                // Cleared even when deleting failed, so the next fetch starts a fresh map.
                _wallpaperCollectionGlobalMap = null;
            }
        }

        internal void PopulateImageMetaDataIntoLocalDB(List<Wallpaper> wallpaperList)
        {
            if (wallpaperList != null && wallpaperList.Count > 0)
            {
                List<Wallpaper> updatedWallpaperList = new List<Wallpaper>();
                List<string> deletedWallpaperIDList = new List<string>();
                foreach (Wallpaper wallpaper in wallpaperList)
                {
                    // The status comparison is exact and case-sensitive; every non-ACTIVE
                    // wallpaper is removed locally by ID.
                    if ("ACTIVE".Equals(wallpaper.Status))
                    {
                        updatedWallpaperList.Add(wallpaper);
                    }
                    else
                    {
                        deletedWallpaperIDList.Add(wallpaper.ID);
                    }
                }

                if (updatedWallpaperList.Count > 0)
                {
                    WallpapersRepo.AddWallpapers(updatedWallpaperList);
                    // Only additions mark a refresh; deletions alone do not.
                    _isGalleryRefreshReq = true;
                }

                if (deletedWallpaperIDList.Count > 0)
                {
                    WallpapersRepo.Delete(deletedWallpaperIDList);
                }
            }
        }

        internal void AssociateImagesToCollection()
        {
            var wallpaperCollectionListDb = WallpapersCollectionRepo.GetAllWallpaperCollections();
            if (wallpaperCollectionListDb != null && wallpaperCollectionListDb.Count > 0)
            {
                var updatedWallpaperList = new List<Wallpaper>();

                // Loads the wallpapers used as collection covers in one query, then tags each with
                // the ID of the collection that uses it and writes them back.
                var coverPictureIDList = wallpaperCollectionListDb.Select(x => x.CoverPicture).Distinct().ToList();
                var wallpaperList = WallpapersRepo.GetWallpaperByIDList(coverPictureIDList);
                foreach (var collection in wallpaperCollectionListDb)
                {
                    // If several collections share a cover, the same wallpaper object is tagged
                    // repeatedly and keeps the ID of the last such collection in the list.
                    var wallapaper =
                        wallpaperList.FirstOrDefault(x => x.ID == collection.CoverPicture);
                    if (wallapaper != null)
                    {
                        wallapaper.ImageCollectionId = collection.ID;
                        updatedWallpaperList.Add(wallapaper);
                    }
                }

                if (updatedWallpaperList.Count > 0)
                {
                    WallpapersRepo.AddWallpapers(updatedWallpaperList);
                }
            }
        }

        /// <summary>
        /// Virtual so a subclass can replace the HTTP call; FetchImageMetaDataV2 pages through this
        /// method rather than the service directly.
        /// </summary>
        internal virtual WallpaperMetadataV2 GetImageMetadataV2(string section, string lastEvaluatedKey, int count)
        {
            return ImageGalleryHttpService.GetImageMetadataV2(section, lastEvaluatedKey, count);
        }

        /// <summary>
        /// Virtual for the same reason; FetchGameNameMetaData pages through it.
        /// </summary>
        internal virtual GameNameMetaData GetGameNameMetaData(string lastEvaluatedKey, int count, IAuthorizationProvider authorizationProvider)
        {
            return ImageGalleryHttpService.GetGameNameMetaData(lastEvaluatedKey, count, authorizationProvider);
        }

        internal void UpdateImageTags()
        {
            // Tags are only synced when gallery user uploads are enabled.
            if (FeatureToggle.Instance.ShouldEnableGalleryUserUploads())
            {
                this.LogInfo($"{Classname}: ##$## Get image tags from server and updates them in local DB.", "UpdateImageTags");
                new ImageTagsUtils().InsertImageTagsMetadata();
            }
        }

        /// <summary>
        /// Combines two values selected by the store's current stack into a secret via CryptUtil
        /// and wraps it in a basic authorization provider with an empty second argument.
        /// </summary>
        private IAuthorizationProvider GetAPIKey()
        {
            return new BasicAuthorizationProvider(CryptUtil.GetSecret(new List<string>
            {
                LoginManager.GamesLookupA(_store.CurrentStack),
                GamesCommonLib.Api.GamesApiConfig.GamesLookupC(_store.CurrentStack),
            })

            , String.Empty);
        }
    }
}
