/*
 * Keeps the local image gallery state that depends on the signed-in user: liked images, the upload
 * quota record, and like counts and author names refreshed page by page from the cloud.
 * Repositories, the gallery store and the HTTP service sit in fields that the constructor fills
 * and the virtual properties recreate lazily when null, and the methods reach them through those
 * properties. FetchUserActionOnImage runs in the background under a named mutex and ends by
 * overwriting the quota through UpdateUserUploadDetails. UpdateImageDynamicContentWrapper
 * throttles UpdateImageDynamicContent with per-section timestamps kept in ImageGalleryStore, which
 * also holds the paging key each section resumes from.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.ImageGalleryCommonLib.Models;
using IXVEVO.Omen.ImageGalleryCommonLib.Repository;
using IXVEVO.Omen.ImageGalleryCommonLib.Services;
using IXVEVO.Omen.ImageGalleryCommonLib.Utility;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using IXVEVO.Omen.Core.Common.Utilities;
using System.Collections.Concurrent;
using IXVEVO.UnifiedLogin.Utilities;
using Newtonsoft.Json;
using WallpaperUploadsRepository = IXVEVO.Omen.ImageGalleryCommonLib.Repository.WallpaperUploadsLiteRepository;
using ImageGalleryCommonLib.Repository;
using ImageGalleryCommonLib.Models;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Utils
{
    public class LoginUtil
    {
        /// <summary>
        /// Fields are internal and the properties virtual, so the instances in use can be replaced
        /// from within the assembly or by a subclass.
        /// </summary>
        internal ImageGalleryServiceControl _imageGalleryHttpService;
        internal WallpapersRepository _wallpapersRepository;
        internal WallpaperUploadsRepository _wallpaperUploadsRepository;
        private ImageGalleryStore _imageGalleryStore;

        /// <summary>
        /// Lazily created: if the field is null, the next read builds a repository with both flags
        /// false, the same as the constructor does.
        /// </summary>
        public virtual WallpapersRepository WallpapersRepository
        {
            get
            {
                if (_wallpapersRepository == null)
                {
                    // Create an instance of the repository if not yet created.
                    _wallpapersRepository = new WallpapersRepository(false, false);
                }
                return _wallpapersRepository;
            }
        }

        /// <summary>
        /// The constructor does not set this field, so the first read creates the repository.
        /// </summary>
        public virtual WallpaperUploadsRepository WallpaperUploadsLiteRepository
        {
            get
            {
                if (_wallpaperUploadsRepository == null)
                {
                    // Create an instance of the repository if not yet created.
                    _wallpaperUploadsRepository = new WallpaperUploadsRepository();
                }

                return _wallpaperUploadsRepository;
            }
        }

        public virtual ImageGalleryStore ImageGalleryStore
        {
            get
            {
                if (_imageGalleryStore == null)
                {
                    // Create an instance of the class if not yet created.
                    _imageGalleryStore = new ImageGalleryStore();
                }

                return _imageGalleryStore;
            }
        }

        public virtual ImageGalleryServiceControl ImageGalleryServiceControl
        {
            get
            {
                if (_imageGalleryHttpService == null)
                {
                    // Create an instance of the class if not yet created.
                    _imageGalleryHttpService = new ImageGalleryServiceControl();
                }

                return _imageGalleryHttpService;
            }
        }


        private readonly object _lockUserActionsOnImage = new object();

        /// <summary>
        /// Eagerly creates three of the four dependencies. The uploads repository is left to its
        /// property.
        /// </summary>
        public LoginUtil()
        {
            //OMEN Image Gallery
            //Initialize Image Gallery Http Service and Repository
            _imageGalleryHttpService = new ImageGalleryServiceControl();
            _wallpapersRepository = new WallpapersRepository(false, false);
            _imageGalleryStore = new ImageGalleryStore();
        }

        /// <summary>
        /// Fire-and-forget: the work runs on the thread pool and the method returns at once, so
        /// callers cannot observe when it finishes or whether it throws.
        /// </summary>
        public void FetchUserActionOnImage()
        {
            Task.Run(() =>
            {
                this.LogInfo("LikeLog FetchUserActionOnImage: Start");
                // The named mutex is requested with initial ownership, and result is true only
                // when this call created it. A concurrent run already holding the same name
                // therefore makes this one skip the whole refresh instead of waiting.
                using (var mutex = new System.Threading.Mutex(true, ImageGalleryConstants.FETCHUSERACTIONS_MUTEX_GUID, out bool result))
                {
                    if (result)
                    {
                        ImageMetadata imageMetadata = ImageGalleryServiceControl.GetImagesUserActionMetadata();
                        // Returning here leaves the local like flags untouched, because the reset
                        // below has not run yet.
                        if ((imageMetadata == null) || (imageMetadata.Images == null))
                        {
                            this.LogInfo("LikeLog FetchUserActionOnImage: useraction API return null.");
                            return;
                        }

                        this.LogInfo("LikeLog FetchUserActionOnImage: Set all images isUserLiked to false in local DB.");
                        // Clearing every like before setting the current ones removes stale likes.
                        // With local likes on A and B and a server list of B, C, B, the reset
                        // clears A and B, Distinct gives B and C, and only those two end up liked
                        // in both repositories.
                        WallpapersRepository.UpdateAllUserLike();
                        WallpaperUploadsLiteRepository.UpdateAllUserLike();

                        var imageIDList = imageMetadata.Images.Where(x => x.ActionType != null && x.ActionType.Contains("LIKE")).Select(x => x.ID).Distinct().ToList();

                        if (imageIDList.Count > 0)
                        {
                            WallpapersRepository.UpdateUserLike(imageIDList, true);
                            WallpaperUploadsLiteRepository.UpdateUserLike(imageIDList, true);
                        }

                        // Sends an empty object to the named pipe without awaiting the send, after
                        // the local like flags are updated.
                        var pipc = new SecurePipeClient("IXVEVO.Omen.Background.UpdateImageLikeCount", false, null);
                        pipc.SendMsgAsync(new object(), 300000);

                        // Login_Complete makes the server's consumed quota replace the stored
                        // value rather than add to it.
                        UpdateUserUploadDetails(imageMetadata.uploadConsumedQuota, OmenUserActions.Login_Complete);
                        this.LogInfo($"LikeLog {nameof(FetchUserActionOnImage)}: User upload consume quota is {imageMetadata.uploadConsumedQuota}.");
                    }
                    else
                    {
                        OMENEventSource.Log.Info("LikeLog FetchUserActionOnImage: Another thread already owns the mutex with id: " + ImageGalleryConstants.FETCHUSERACTIONS_MUTEX_GUID);
                    }
                }
            })
            .ConfigureAwait(false);
        }

        /// <summary>
        /// Removes the stored upload-quota record through a new repository instance and returns
        /// that repository's result.
        /// </summary>
        public bool DeleteUserUploadDetails()
        {
            OmenUserUploadInfoRepository OmenUserUploadInfoRepository = new OmenUserUploadInfoRepository();
            return OmenUserUploadInfoRepository.Delete();
        }

        /// <summary>
        /// Reads the single quota record, changes it according to the action and saves it. Starting
        /// each time from a stored value of 500: Upload_Complete with 200 gives 700,
        /// Delete_Complete with 300 gives 200, and Login_Complete with 250 gives 250.
        /// </summary>
        public bool UpdateUserUploadDetails(long uploadConsumedQuota, OmenUserActions userImageAction)
        {
            this.LogInfo(string.Format("UpdateUserUploadDetails - Size = {0}\t UserAction = {1}", uploadConsumedQuota, userImageAction));

            OmenUserUploadInfo userUploadInfo = GetUserConsumedQuotaDetails();

            // With no stored record, a new one with a fresh GUID id is built, so the action
            // applies to its default quota.
            if (userUploadInfo == null)
            {
                userUploadInfo = new OmenUserUploadInfo()
                {
                    id = Guid.NewGuid().ToString(),
                    createdAt = ImageGalleryConstants.Epoch.Second
                };
            }

            this.LogInfo(string.Format("UpdateUserUploadDetails - UserConsumedQuota = {0}", userUploadInfo.uploadConsumedQuota));
            switch (userImageAction)
            {
                case OmenUserActions.Delete_Complete:
                    userUploadInfo.uploadConsumedQuota -= uploadConsumedQuota;
                    this.LogInfo(string.Format("UpdateUserUploadDetails - Delete_Complete - UserConsumedQuota = {0}", userUploadInfo.uploadConsumedQuota));

                    break;
                case OmenUserActions.Upload_Complete:
                    userUploadInfo.uploadConsumedQuota += uploadConsumedQuota;
                    this.LogInfo(string.Format("UpdateUserUploadDetails - Upload_Complete - UserConsumedQuota = {0}", userUploadInfo.uploadConsumedQuota));
                    break;
                case OmenUserActions.Login_Complete:
                    userUploadInfo.uploadConsumedQuota = uploadConsumedQuota;
                    this.LogInfo(string.Format("UpdateUserUploadDetails - Login_Complete - UserConsumedQuota = {0}", userUploadInfo.uploadConsumedQuota));
                    break;
                // Any other action returns false before anything is written, leaving the stored
                // record as it was.
                default:
                    return false;
            }

            userUploadInfo.updatedAt = ImageGalleryConstants.Epoch.Second;
            OmenUserUploadInfoRepository OmenUserUploadInfoRepository = new OmenUserUploadInfoRepository();
            bool isUpdatedInLocalDB = OmenUserUploadInfoRepository.AddOrUpdate(userUploadInfo);
            this.LogInfo(string.Format("UpdateUserUploadDetails - UserConsumedQuota = {0}", isUpdatedInLocalDB));
            return isUpdatedInLocalDB;
        }

        public virtual OmenUserUploadInfo GetUserConsumedQuotaDetails()
        {
            OmenUserUploadInfoRepository OmenUserUploadInfoRepository = new OmenUserUploadInfoRepository();
            List<OmenUserUploadInfo> userUploadInfo = OmenUserUploadInfoRepository.Get();
            // Only the first record is used. An empty table gives null, which
            // UpdateUserUploadDetails treats as having no record yet.
            if (userUploadInfo.Count <= 0)
            {
                return null;
            }

            return userUploadInfo[0];
        }

        /// <summary>
        /// Refreshes a section's like counts only when the configured duration has passed since its
        /// last refresh. It also refreshes when no GLOBAL wallpapers are stored locally, whatever
        /// section was asked for. Example: last refresh at 1000, now 1600 and a duration of 300
        /// gives 600 &gt; 300, so it refreshes; at 1200 it would not.
        /// </summary>
        public void UpdateImageDynamicContentWrapper(string sectionName)
        {
            this.LogInfo($"LikeLog UpdateImageDynamicContentWrapper: Start for section {sectionName}.");

            long currentTimestamp = ((DateTimeOffset)DateTime.UtcNow).ToUnixTimeSeconds();
            // Unknown sections return 0, so duration equals the current Unix time and exceeds any
            // smaller configured duration.
            long lastTimestamp = GetLikeLastUpdatedTimestamp(sectionName);
            long duration = currentTimestamp - lastTimestamp;
            int likeUpdateDuration = IXVEVO.Omen.ImageGalleryCommonLib.Config.ImageGalleryConfig.GetGalleryLikeUpdateDuration();
            this.LogInfo($"LikeLog {nameof(UpdateImageDynamicContentWrapper)}: time spent since last like count update is {duration} second(s). Request to update it after {likeUpdateDuration} second(s).");

            if (duration > likeUpdateDuration || (WallpapersRepository.IsDataAvailable("GLOBAL") == false))
            {
                // Failures are logged and swallowed, so callers never get an exception from the
                // refresh.
                try
                {
                    UpdateImageDynamicContent(sectionName);
                }
                catch (Exception e)
                {
                    this.LogInfo($"LikeLog UpdateImageDynamicContentWrapper: Failed to fetch image dynamic content with exception {e.Message}.");
                }
            }
        }

        /// <summary>
        /// Stores the current Unix time in the section's own store field. Unknown section names are
        /// ignored.
        /// </summary>
        public void SetLikeLastUpdatedTimestamp(string sectionName)
        {
            this.LogInfo($"LikeLog SetLikeLastUpdatedTimestamp: Start for section {sectionName}.");

            switch (sectionName)
            {
                case "COMMUNITY_ARTWORK":
                    ImageGalleryStore.GalleryLikeUpdateLastTimestampArtwork = ((DateTimeOffset)DateTime.UtcNow).ToUnixTimeSeconds();
                    break;
                case "GLOBAL":
                    ImageGalleryStore.GalleryLikeUpdateLastTimestampGlobal = ((DateTimeOffset)DateTime.UtcNow).ToUnixTimeSeconds();
                    break;
                case "FEATURE_COLLECTION":
                    ImageGalleryStore.GalleryLikeUpdateLastTimestampCollection = ((DateTimeOffset)DateTime.UtcNow).ToUnixTimeSeconds();
                    break;
                default:
                    break;
            }
        }

        public long GetLikeLastUpdatedTimestamp(string sectionName)
        {
            this.LogInfo($"LikeLog GetLikeLastUpdatedTimestamp: Start for section {sectionName}.");

            switch (sectionName)
            {
                case "COMMUNITY_ARTWORK":
                    return ImageGalleryStore.GalleryLikeUpdateLastTimestampArtwork;

                case "GLOBAL":
                    return ImageGalleryStore.GalleryLikeUpdateLastTimestampGlobal;

                case "FEATURE_COLLECTION":
                    return ImageGalleryStore.GalleryLikeUpdateLastTimestampCollection;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Pages through the dynamic-content API starting from the section's saved key, copying
        /// LikeCount and Author onto wallpapers already in the local table. Items with no local row
        /// are skipped, not inserted.
        /// </summary>
        public void UpdateImageDynamicContent(string sectionName)
        {
            this.LogInfo($"LikeLog UpdateImageDynamicContent: Start for section {sectionName}.");

            // A section with no local wallpapers gets an empty key here, so paging does not resume
            // from an earlier saved key.
            string lastEvaluatedKey_V3 = GetLastEvaluatedKey_V3(sectionName, WallpapersRepository);
            string startEvalKey_V3 = lastEvaluatedKey_V3;
            DynamicImageContentMetadata data;
            do
            {
                try
                {
                    data = ImageGalleryServiceControl?.GetImageDynamicContentMetadata(startEvalKey_V3, sectionName);
                    // A null response ends paging. The break skips the HasNextPage check, so data
                    // is never read as null there.
                    if (data == null)
                    {
                        this.LogInfo($"LikeLog UpdateImageDynamicContent: dynamic-content API return null.");
                        break;
                    }

                    this.LogInfo($"LikeLog {nameof(UpdateImageDynamicContent)}: dynamic-content API response received with {data.Data?.Count} records.");

                    // The key advances as soon as a page arrives, before that page is applied
                    // locally.
                    startEvalKey_V3 = data.LastEvaluatedKey;

                    var imageIDList = data.Data.Select(x => x.ItemId).Distinct().ToList();
                    var wallpapers = WallpapersRepository.GetWallpaperByIDListV3(imageIDList);

                    foreach (var image in data.Data)
                    {
                        // Matches by ID within the rows fetched for this page. Duplicate IDs in
                        // the page each update the same row, and the last one wins.
                        var wallpaper = wallpapers.Find(x => x.ID == image.ItemId);
                        if (wallpaper != null)
                        {
                            wallpaper.LikeCount = image.LikeCount;
                            wallpaper.Author = image.Author;
                        }
                    }

                    // Writes back only when at least one local row matched.
                    if (wallpapers.Count > 0)
                    {
                        if (WallpapersRepository.InsertOrUpdate(WallpapersRepository.Table, wallpapers))
                        {
                            this.LogInfo($"LikeLog UpdateImageDynamicContent: Successfully updated like count and author name in local DB.");
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception ends paging, but the key and timestamp below are still
                    // written.
                    this.LogInfo($"LikeLog UpdateImageDynamicContent: Failed to update like count and author name in local DB with exception: {e.Message}.");
                    break;
                }
            } while (data.HasNextPage);

            // The key is saved only when paging produced a non-null key that differs from the
            // starting one.
            if ((startEvalKey_V3 != null) && (lastEvaluatedKey_V3 != startEvalKey_V3))
            {
                ImageGalleryStore.SetLastEvaluatedKey_V3(sectionName, startEvalKey_V3);
            }

            // The timestamp is set even after a null response or an exception, so the wrapper
            // waits the configured duration before trying again.
            SetLikeLastUpdatedTimestamp(sectionName);
        }

        /// <summary>
        /// Returns an empty key when the repository counts no wallpapers for the section. A null
        /// repository makes the comparison false, so the stored key is used. Sections other than
        /// the three named ones also give an empty string.
        /// </summary>
        public virtual string GetLastEvaluatedKey_V3(string sectionName, WallpapersRepository wallpapersRepository)
        {
            string lastEvaluatedKey = string.Empty;

            if (wallpapersRepository?.GetWallpapersCountBySection(sectionName) == 0)
                return string.Empty;

            switch (sectionName)
            {
                case "COMMUNITY_ARTWORK":
                    lastEvaluatedKey = ImageGalleryStore.ArtworkCollectionLastEvaluatedKey_V3;
                    break;

                case "FEATURE_COLLECTION":
                    lastEvaluatedKey = ImageGalleryStore.FeaturedCollectionLastEvaluatedKey_V3;
                    break;

                case "GLOBAL":
                    lastEvaluatedKey = ImageGalleryStore.GlobalCollectionLastEvaluatedKey_V3;
                    break;

                default:
                    break;
            }

            return lastEvaluatedKey;
        }

        /// <summary>
        /// Allows a retry only for the listed status codes and only while count is 3 or less. A 503
        /// with count 3 returns true, with count 4 false; any other status, such as 404, returns
        /// false.
        /// </summary>
        public virtual bool CheckAPIRetry(HttpStatusCode statusCode, int count)
        {
            if (count > 3)
            {
                return false;
            }
            switch (statusCode)
            {
                case HttpStatusCode.InternalServerError:
                case HttpStatusCode.ServiceUnavailable:
                case HttpStatusCode.BadGateway:
                case HttpStatusCode.GatewayTimeout:
                case HttpStatusCode.PartialContent:
                case HttpStatusCode.PreconditionFailed:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the synchronous AppSettingsHelper lookup on the thread pool and awaits it, so the
        /// caller's thread is not blocked.
        /// </summary>
        public virtual async Task<AccountInfo> GetAccountInfo()
        {
            return await Task.Run(() =>
            {
                var helper = new AppSettingsHelper();
                return helper.GetAccountInfo();
            });
        }
    }
}
