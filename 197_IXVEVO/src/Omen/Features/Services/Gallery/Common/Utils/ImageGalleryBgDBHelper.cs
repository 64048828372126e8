using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Services;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.UnifiedLogin.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Utils
{
    /// <summary>
    /// Keeps the local gallery database in step with the cloud catalogue, section by section.
    /// Repositories and services are created lazily and can be replaced through their setters.
    /// </summary>
    public class ImageGalleryBgDBHelper
    {
        static readonly string Classname = typeof(ImageGalleryBgDBHelper).Name;
        internal ImageGalleryBgRegHelper _imageGalleryBgRegHelper;
        internal WallpapersCollectionRepository _wallpapersCollectionRepository;
        internal ImageGalleryServiceControl _imageGalleryHttpService;
        internal WallpapersRepository _wallpapersRepository;
        internal GameNameRepository _gameNameRepository;
        internal WallpaperUploadsLiteRepository _wallpaperUploadsRepository;
        internal bool _isGalleryRefreshReq;
        /// <summary>
        /// Newest collection timestamp stored locally; -1 while none is stored, and then every
        /// fetched collection is written without filtering.
        /// </summary>
        internal long _latestCollectionTsDb = -1;
        /// <summary>
        /// Every collection ID seen in the current collection fetch; cleanup reads it and resets it.
        /// </summary>
        internal Dictionary<string, WallpaperCollection> _wallpaperCollectionGlobalMap;

        public ImageGalleryBgRegHelper ImageGalleryRegHelper
        {
            get => _imageGalleryBgRegHelper ?? (_imageGalleryBgRegHelper = new ImageGalleryBgRegHelper());
            set => _imageGalleryBgRegHelper = value;
        }

        public GameNameRepository GameNameRepo
        {
            get => _gameNameRepository ?? (_gameNameRepository = new GameNameRepository());
            set => _gameNameRepository = value;
        }

        public WallpapersRepository WallpapersRepo
        {
            get => _wallpapersRepository ?? (_wallpapersRepository = new WallpapersRepository(false));
            set => _wallpapersRepository = value;
        }

        public WallpapersCollectionRepository WallpapersCollectionRepo
        {
            get => _wallpapersCollectionRepository ?? (_wallpapersCollectionRepository = new WallpapersCollectionRepository(false, false));
            set => _wallpapersCollectionRepository = value;
        }

        public WallpaperUploadsLiteRepository WallpaperUploadsRepo
        {
            get => _wallpaperUploadsRepository ?? (_wallpaperUploadsRepository = new WallpaperUploadsLiteRepository());
            set => _wallpaperUploadsRepository = value;
        }

        public ImageGalleryServiceControl ImageGalleryHttpService
        {
            get => _imageGalleryHttpService ?? (_imageGalleryHttpService = new ImageGalleryServiceControl());
            set => _imageGalleryHttpService = value;
        }

        private ImageGalleryStore Store => ImageGalleryRegHelper.ImageGalleryStoreAccess;

        /// <summary>
        /// Pages the section from its stored key and saves the key of the last stored page.
        /// ACTIVE items count as new wallpapers only when the section was not empty before.
        /// </summary>
        public void FetchImageMetaDataV2(string section, bool isCountAddedForNotification)
        {
            int newWallpaperCount = 0;
            var isFirstHit = false;
            var lastEvaluatedKey = ImageGalleryRegHelper.GetLastEvaluatedKey(section);
            if (!string.IsNullOrEmpty(lastEvaluatedKey))
            {
                try
                {
                    // A stored key over an empty section would skip everything before it.
                    if (WallpapersRepo.GetWallpapersCountBySection(section) == 0)
                    {
                        lastEvaluatedKey = string.Empty;
                    }
                }
                catch (Exception exception)
                {
                    lastEvaluatedKey = string.Empty;
                    this.LogError($"{Classname}: FetchImageMetaDataV2 \t Exception while reading sqlite data. Exception: " + exception.ToString());
                }
            }

            try
            {
                if (string.IsNullOrEmpty(lastEvaluatedKey))
                {
                    isFirstHit = true;
                }

                while (true)
                {
                    var imageMetadata = ImageGalleryHttpService.GetImageMetadataV2(section, lastEvaluatedKey);
                    if (null == imageMetadata)
                    {
                        break;
                    }

                    if (isCountAddedForNotification && !isFirstHit)
                    {
                        newWallpaperCount += imageMetadata.Data.Count(x => "ACTIVE".Equals(x.Status));
                    }

                    PopulateImageMetaDataIntoLocalDB(imageMetadata.Data);
                    lastEvaluatedKey = imageMetadata.LastEvaluatedKey;

                    if (!imageMetadata.HasNextPage)
                    {
                        break;
                    }
                }

                Store.NewlyAddedImageCount += newWallpaperCount;
            }
            catch (Exception exception)
            {
                this.LogError($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while fetching image metadata. Exception: " + exception.ToString());
            }

            // Saved even after an exception, so the next sync resumes after the last stored page.
            SetLastEvaluatedKey(section, lastEvaluatedKey);
        }

        public void SendNewWallpaperNotification()
        {
            this.LogInfo($"{Classname}: SendNewWallpaperNotification: Sent request to NotificationBg");
            var count = Store.NewlyAddedImageCount;
            if (count > 0)
            {
                new SecurePipeClient(CommonStr.NewWallpaperCountBgStr).SendMsgAsync(count);
            }
        }

        public void NotifyFinishCachingGalleryData()
        {
            this.LogInfo($"{Classname}: NotifyFinishCachingGalleryData");
            new SecurePipeClient(CommonStr.NotifyFinishCachingGalleryBgStr).SendMsgAsync(new object());
        }

        /// <summary>
        /// The server's latest hash per section; null when it cannot be read.
        /// </summary>
        public AllLastUpdatedV4 GetAllImageMetadataV4(bool isUserLoggedIn)
        {
            try
            {
                return ImageGalleryHttpService.GetAllLastUpdatedV4(isUserLoggedIn);
            }
            catch (Exception exception)
            {
                this.LogError($"{Classname}: GetAllImageMetadataV4 \t Exception: " + exception.ToString());
                return null;
            }
        }

        /// <summary>
        /// Stores the signed-in user's uploads and, when any came back, the hash they belong to.
        /// </summary>
        public void InsertMyUploadMetaData(string hash)
        {
            var uploads = ImageGalleryHttpService.GetAllImagesByUser();
            if (uploads != null && uploads.Count > 0)
            {
                WallpaperUploadsRepo.AddWallpaperUploads(uploads);
                Store.UserImagesLastEvaluatedKey_V4 = hash;
            }
        }

        /// <summary>
        /// Writes the user's current avatar name onto the gallery rows of the user's uploads.
        /// </summary>
        public void UpdateMyAvatarNameToGallery()
        {
            try
            {
                var avatarName = new AppSettingsHelper().GetAccountInfo()?.AvatarName;
                if (string.IsNullOrEmpty(avatarName))
                {
                    return;
                }

                foreach (var upload in WallpaperUploadsRepo.GetUserWallpapers())
                {
                    WallpapersRepo.UpdateAvatarName(upload.ID, avatarName);
                }
            }
            catch (Exception exception)
            {
                this.LogError($"{Classname}: UpdateMyAvatarNameToGallery \t Exception: " + exception.ToString());
            }
        }

        public void UpdateWallpaperCollectionsMetadata(string hash)
        {
            _latestCollectionTsDb = WallpapersCollectionRepo.GetLastChangedTimestamp()?.UpdatedAt ?? -1;
            FetchImageCollectionMetadata();
            Store.FeatureCollectionSetLastEvaluatedKey_V4 = hash;
        }

        private void FetchImageCollectionMetadata()
        {
            this.LogInfo($"{Classname}: Calling FetchImageCollectionMetadata");
            int payloadKey = 0;
            bool isFetchComplete = false;
            while (true)
            {
                try
                {
                    var metaData = ImageGalleryHttpService.GetImageCollectionsMetadata(payloadKey);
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
                    this.LogError($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while fetching image collection metadata. Exception: " + exception.ToString());
                    break;
                }
            }

            // Deletes local collections whose IDs were not seen in this fetch; skipped when the
            // fetch stopped early, because the IDs seen are then incomplete.
            if (isFetchComplete)
            {
                CleanUpExpiredImageCollectionMetadata();
            }
            else
            {
                _wallpaperCollectionGlobalMap = null;
            }
        }

        public void PopulateImageCollectionMetaDataIntoLocalDB(List<WallpaperCollection> wallpaperCollectionList)
        {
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
                    if (wallpaperCollection.UpdatedAt > _latestCollectionTsDb)
                    {
                        updatedWallpaperCollectionList.Add(wallpaperCollection);
                    }

                    _wallpaperCollectionGlobalMap[wallpaperCollection.ID] = wallpaperCollection;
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
                var wallpaperCollectionListDB = WallpapersCollectionRepo.GetAllWallpaperCollections();
                if (wallpaperCollectionListDB != null && wallpaperCollectionListDB.Count > 0)
                {
                    try
                    {
                        var removeCandidatesList = wallpaperCollectionListDB
                            .Where(x => !_wallpaperCollectionGlobalMap.ContainsKey(x.ID))
                            .Select(x => x.ID).ToList();
                        if (removeCandidatesList.Count > 0)
                        {
                            WallpapersCollectionRepo.Delete(removeCandidatesList);
                            _isGalleryRefreshReq = true;
                        }
                    }
                    catch (Exception exception)
                    {
                        this.LogError($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while cleaning up image collection metadata. Exception: " + exception.ToString());
                    }
                }

                _wallpaperCollectionGlobalMap = null;
            }
        }

        /// <summary>
        /// ACTIVE wallpapers are stored; any other state removes the wallpaper locally.
        /// </summary>
        internal void PopulateImageMetaDataIntoLocalDB(List<Wallpaper> wallpaperList)
        {
            if (wallpaperList != null && wallpaperList.Count > 0)
            {
                var updatedWallpaperList = wallpaperList.Where(x => "ACTIVE".Equals(x.Status)).ToList();
                var deletedWallpaperIDList = wallpaperList.Where(x => !"ACTIVE".Equals(x.Status)).Select(x => x.ID).ToList();

                if (updatedWallpaperList.Count > 0)
                {
                    WallpapersRepo.AddWallpapers(updatedWallpaperList);
                    _isGalleryRefreshReq = true;
                }

                if (deletedWallpaperIDList.Count > 0)
                {
                    WallpapersRepo.Delete(deletedWallpaperIDList);
                }
            }
        }

        /// <summary>
        /// Each collection's cover picture gets that collection's ID.
        /// </summary>
        public void AssociateImagesToCollection()
        {
            var wallpaperCollectionListDb = WallpapersCollectionRepo.GetAllWallpaperCollections();
            if (wallpaperCollectionListDb != null && wallpaperCollectionListDb.Count > 0)
            {
                var updatedWallpaperList = new List<Wallpaper>();
                var coverPictureIDList = wallpaperCollectionListDb.Select(x => x.CoverPicture).Distinct().ToList();
                var wallpaperList = WallpapersRepo.GetWallpaperByIDList(coverPictureIDList);
                foreach (var collection in wallpaperCollectionListDb)
                {
                    var wallpaper = wallpaperList.FirstOrDefault(x => x.ID == collection.CoverPicture);
                    if (wallpaper != null)
                    {
                        wallpaper.ImageCollectionId = collection.ID;
                        updatedWallpaperList.Add(wallpaper);
                    }
                }

                if (updatedWallpaperList.Count > 0)
                {
                    WallpapersRepo.AddWallpapers(updatedWallpaperList);
                }
            }
        }

        public void UpdateImageTags(string hash)
        {
            if (FeatureToggle.Instance.ShouldEnableGalleryUserUploads())
            {
                this.LogInfo($"{Classname}: ##$## Get image tags from server and updates them in local DB.");
                if (new ImageTagsUtils().InsertImageTagsMetadata())
                {
                    Store.ImageTagsLastEvaluatedKey_V4 = hash;
                }
            }
        }

        public void PopulateGameNameMetaDataIntoLocalDB(List<GameProperties> gameNameList)
        {
            if (gameNameList != null && gameNameList.Count > 0)
            {
                var gameList = gameNameList.Select(gs => new Game
                {
                    Title = gs.Title ?? "",
                    ID = gs.DisplayName ?? "",
                    AlternativeTitles = gs.Alternative_titles != null && gs.Alternative_titles.Any() ? string.Join(",", gs.Alternative_titles) : "",
                    Genre = gs.Genre != null && gs.Genre.Any() ? string.Join(",", gs.Genre) : "other"
                }).ToList();

                GameNameRepo.AddGameNameLists(gameList);
            }
        }

        public void FetchGameNameMetaData()
        {
            var lastEvaluatedKey = ImageGalleryRegHelper.GetLastEvaluatedKey("GAME_NAME");
            if (!string.IsNullOrEmpty(lastEvaluatedKey))
            {
                try
                {
                    if (GameNameRepo.GetGameNamePredictionCollectionCount() == 0)
                    {
                        lastEvaluatedKey = string.Empty;
                    }
                }
                catch (Exception exception)
                {
                    lastEvaluatedKey = string.Empty;
                    this.LogError($"{Classname}: FetchGameNameMetaData \t Exception while reading game names. Exception: " + exception.ToString());
                }
            }

            try
            {
                while (true)
                {
                    var gameNameMetaData = ImageGalleryHttpService.GetGameNameMetaData(lastEvaluatedKey);
                    if (null == gameNameMetaData)
                    {
                        break;
                    }

                    PopulateGameNameMetaDataIntoLocalDB(gameNameMetaData.Games);
                    lastEvaluatedKey = gameNameMetaData.LastEvaluatedKey;
                    SetLastEvaluatedKey("GAME_NAME", lastEvaluatedKey);

                    if (!gameNameMetaData.HasNextPage)
                    {
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                this.LogError($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while fetching game metadata. Exception: " + exception.ToString());
            }
        }

        private void SetLastEvaluatedKey(string section, string key)
        {
            switch (section)
            {
                case "COMMUNITY_ARTWORK":
                    Store.ArtworkCollectionLastEvaluatedKey = key;
                    break;
                case "FEATURE_COLLECTION":
                    Store.FeaturedCollectionLastEvaluatedKey = key;
                    break;
                case "GLOBAL":
                    Store.GlobalCollectionLastEvaluatedKey = key;
                    break;
                case "GAME_NAME":
                    Store.GameNameCollectionLastEvaluatedKey = key;
                    Store.GameNameSyncDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
            }
        }
    }
}
