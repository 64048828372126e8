/*
 * Keeps the signed-in user's gallery state in step with the cloud service: which images the user
 * liked, the user's used upload quota, and image like counts. FetchUserActionOnImage runs on a
 * background task under a named mutex. It resets and re-marks local likes, pings a background
 * process over a pipe, and then records the quota through UpdateUserUploadDetails.
 * UpdateImageDynamicContentWrapper decides from the stored timestamp whether to run
 * UpdateImageDynamicContent. That method pages through the dynamic-content API by last-evaluated
 * key and stamps the time at the end. Collaborators come from virtual properties that create them
 * on first use.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Common.Utils
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;
	using System.Threading;
	using System.Threading.Tasks;
	using IXVEVO.Omen.Core.Common;
	using IXVEVO.Omen.Core.Common.Extensions;
	using IXVEVO.Omen.Core.Common.PipeUtility;
	using IXVEVO.Omen.Core.Common.Utilities;
	using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
	using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
	using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
	using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
	using IXVEVO.Omen.Features.Services.Gallery.Common.Services;
	using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
	using IXVEVO.Omen.Logger;
	using IXVEVO.UnifiedLogin.Utilities;
	using Newtonsoft.Json.Linq;

	public class LoginUtil
    {
        internal ImageGalleryServiceControl _imageGalleryHttpService;
        internal WallpapersRepository _wallpapersRepository;
        internal WallpaperUploadsLiteRepository _wallpaperUploadsRepository;
        internal ImageGalleryStore _imageGalleryStore;
        /// <summary>
        /// Overwritten with the full result list each time GetUserConsumedQuotaDetails runs.
        /// </summary>
        private List<OmenUserUploadInfo> _userUploadDetailsList;
        private readonly object _lockUserActionsOnImage = new object();

        /// <summary>
        /// Setting null through the setter makes the next read create a new repository.
        /// </summary>
        public virtual WallpapersRepository WallpapersRepository
        {
            get
            {
                if (_wallpapersRepository == null)
                {
                    _wallpapersRepository = new WallpapersRepository(false, false);
                }

                return _wallpapersRepository;
            }

            set => _wallpapersRepository = value;
        }

		/// <summary>
		/// Creates the service control, wallpapers repository and store eagerly; the uploads
		/// repository stays null until first read through WallpaperUploadsLiteRepository.
		/// </summary>
		public LoginUtil()
		{
			this._imageGalleryHttpService = new ImageGalleryServiceControl();
			this._wallpapersRepository = new WallpapersRepository(false, false);
			this._imageGalleryStore = new ImageGalleryStore();
		}

		public virtual WallpaperUploadsLiteRepository WallpaperUploadsLiteRepository
        {
            get
            {
                if (this._wallpaperUploadsRepository == null)
                {
                    this._wallpaperUploadsRepository = new WallpaperUploadsLiteRepository();
                }

                return this._wallpaperUploadsRepository;
            }

            set
            {
                this._wallpaperUploadsRepository = value;
            }
        }

		public virtual ImageGalleryStore ImageGalleryStore
		{
			get
			{
                if (this._imageGalleryStore == null)
                {
                    this._imageGalleryStore = new ImageGalleryStore();
                }

                return this._imageGalleryStore;
			} 
		}

		public virtual ImageGalleryServiceControl ImageGalleryServiceControl
		{
			get
			{
				if (this._imageGalleryHttpService == null)
				{
					this._imageGalleryHttpService = new ImageGalleryServiceControl();
				}

				return this._imageGalleryHttpService;
			}
		}

		/// <summary>
		/// Returns at once without awaiting the task, so the caller neither waits for the sync nor
		/// sees its exceptions. The lastEvaluatedKey argument is not sent to the API; it is only
		/// stored once the sync completes.
		/// </summary>
		public virtual void FetchUserActionOnImage(string lastEvaluatedKey)
		{
			_ = Task.Run(() =>
			{
                      this.LogInfo("LikeLog FetchUserActionOnImage: Start", nameof(this.FetchUserActionOnImage));

                      // createdNew is true only when this call created the named system mutex. A
                      // concurrent call, in this process or another, finds it already existing and
                      // skips the sync.
                      using (Mutex mutex = new Mutex(true, ImageGalleryConstants.FETCHUSERACTIONS_MUTEX_GUID, out bool createdNew))
                      {
                          if (createdNew)
                          {
                              ImageMetadata imagesUserActionMetadata = this.ImageGalleryServiceControl.GetImagesUserActionMetadata();

                              // Returning here leaves local like flags and the stored key
                              // untouched.
                              if (imagesUserActionMetadata == null || imagesUserActionMetadata.Images == null)
                              {
                                  this.LogInfo("LikeLog FetchUserActionOnImage: useraction API return null.", nameof(this.FetchUserActionOnImage));
                                  return;
                              }

                              // Modify the isUserLiked column of all records in omenimagegallery table so that eak "LIKE" action image API response are consistent with local Database.
                              this.LogInfo("LikeLog FetchUserActionOnImage: Set all images isUserLiked to false in local DB.", nameof(this.FetchUserActionOnImage));
                              // Clearing every flag before setting the liked ones is what turns
                              // images no longer liked on the server to false; reversing the order
                              // would wipe the likes just set.
                              this.WallpapersRepository.UpdateAllUserLike();
                              this.WallpaperUploadsLiteRepository.UpdateAllUserLike();
                              // Keeps IDs whose ActionType contains the element "LIKE". Example:
                              // A["LIKE"], A["LIKE"], B null gives ["A"].
                              List<string> wallpaperLikedIDList = imagesUserActionMetadata.Images.Where((Func<ImageActions, bool>)(x => x.ActionType != null && x.ActionType.Contains<string>("LIKE"))).Select((Func<ImageActions, string>)(x => x.ID)).Distinct<string>().ToList<string>();
                              // With no liked IDs, every image stays unliked after the reset
                              // above.
                              if (wallpaperLikedIDList.Count > 0)
                              {
                                  this.WallpapersRepository.UpdateUserLike(wallpaperLikedIDList, true);
                                  this.WallpaperUploadsLiteRepository.UpdateUserLike(wallpaperLikedIDList, true);
                              }

                              {
                                  // Sends an empty object with a 300000 ms timeout and does not
                                  // await it, so the sync goes on without waiting for the pipe.
                                  PipeClient pipeClient = new SecurePipeClient("IXVEVO.Omen.Background.UpdateImageLikeCount", false, null);
                                  _ = pipeClient.SendMsgAsync(new object(), 300000);
                              }

                              // Login_Complete replaces the local quota with the server's value
                              // rather than adding to it.
                              this.UpdateUserUploadDetails(imagesUserActionMetadata.uploadConsumedQuota, OmenUserActions.Login_Complete);
                              // Saved only on the success path, after the quota update.
                              this.ImageGalleryStore.UserActionsLastEvaluatedKey_V4 = lastEvaluatedKey;

                              this.LogInfo($"LikeLog {nameof(this.FetchUserActionOnImage)}: User upload consume quota is {imagesUserActionMetadata.uploadConsumedQuota}.", nameof(this.FetchUserActionOnImage));
                          }
                          else
                          {
                              OMENEventSource.Log.Info("LikeLog FetchUserActionOnImage: Another thread already owns the mutex with id: " + ImageGalleryConstants.FETCHUSERACTIONS_MUTEX_GUID);
                          }
                      }
            }).ConfigureAwait(false);
		}

		/// <summary>
		/// Returns the repository's own result from Delete.
		/// </summary>
		public virtual bool DeleteUserUploadDetails()
		{
            OmenUserUploadInfoRepository omenUserUploadInfoRepository = new OmenUserUploadInfoRepository();
            return omenUserUploadInfoRepository.Delete();
        }

		/// <summary>
		/// Changes the locally stored used quota and saves it. Example: stored 500, Upload_Complete
		/// 200 gives 700, then Delete_Complete 100 gives 600, then Login_Complete 450 gives 450.
		/// When no record exists, a new one with a fresh GUID id starts the count.
		/// </summary>
		public bool UpdateUserUploadDetails(long uploadConsumedQuota, OmenUserActions userImageAction)
        {
			this.LogInfo($"UpdateUserUploadDetails - Size = {uploadConsumedQuota}\t UserAction = {userImageAction}", nameof(this.UpdateUserUploadDetails));
            OmenUserUploadInfo userConsumedQuotaDetails = this.GetUserConsumedQuotaDetails();

            if (userConsumedQuotaDetails == null)
            {
                userConsumedQuotaDetails = new OmenUserUploadInfo()
                {
                    id = Guid.NewGuid().ToString(),
                    createdAt = ImageGalleryConstants.Epoch.Second
                };
            }

            this.LogInfo($"UpdateUserUploadDetails - UserConsumedQuota = {userConsumedQuotaDetails.uploadConsumedQuota}", nameof(this.UpdateUserUploadDetails));

            switch (userImageAction)
            {
                case OmenUserActions.Delete_Complete:
                    userConsumedQuotaDetails.uploadConsumedQuota -= uploadConsumedQuota;
                    this.LogInfo($"UpdateUserUploadDetails - Delete_Complete - UserConsumedQuota = {userConsumedQuotaDetails.uploadConsumedQuota}", nameof(this.UpdateUserUploadDetails));
                    break;
                case OmenUserActions.Upload_Complete:
                    userConsumedQuotaDetails.uploadConsumedQuota += uploadConsumedQuota;
					this.LogInfo($"UpdateUserUploadDetails - Upload_Complete - UserConsumedQuota = {userConsumedQuotaDetails.uploadConsumedQuota}", nameof(this.UpdateUserUploadDetails));
					break;
                case OmenUserActions.Login_Complete:
                    userConsumedQuotaDetails.uploadConsumedQuota = uploadConsumedQuota;
                    this.LogInfo($"UpdateUserUploadDetails - Login_Complete - UserConsumedQuota = {userConsumedQuotaDetails.uploadConsumedQuota}", nameof(this.UpdateUserUploadDetails));
                    break;
                // Any other action returns false before saving, so even a newly built record is
                // not written.
                default:
                    return false;
            }

            // Stamped only for the three handled actions, just before the save.
            userConsumedQuotaDetails.updatedAt = ImageGalleryConstants.Epoch.Second;

            OmenUserUploadInfoRepository omenUserUploadInfoRepository = new OmenUserUploadInfoRepository();
            bool result = omenUserUploadInfoRepository.AddOrUpdate(userConsumedQuotaDetails);

            this.LogInfo($"UpdateUserUploadDetails - UserConsumedQuota = {result}", nameof(this.UpdateUserUploadDetails));
            return result;
        }

		/// <summary>
		/// Returns the first stored record, or null when the repository holds none.
		/// </summary>
		public virtual OmenUserUploadInfo GetUserConsumedQuotaDetails()
		{
			OmenUserUploadInfoRepository omenUserUploadInfoRepository = new OmenUserUploadInfoRepository();

			this._userUploadDetailsList = omenUserUploadInfoRepository.Get();

			if (this._userUploadDetailsList.Count <= 0)
            {
                return null;
            }
            else
            {
                return this._userUploadDetailsList[0];
            }
        }

		/// <summary>
		/// Runs the like-count update when more than resynchDuration seconds have passed, or when
		/// IsDataAvailable("GLOBAL") returns true. Example: now 10000, last 9000, duration 3600
		/// gives elapsed 1000, so only the GLOBAL check can trigger it. Exceptions are logged and
		/// swallowed.
		/// </summary>
		public virtual void UpdateImageDynamicContentWrapper()
		{
			this.LogInfo("LikeLog UpdateImageDynamicContentWrapper: Start for section.", nameof(this.UpdateImageDynamicContentWrapper));

			long elapsedTimeFromLastUpdate = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - this.GetLikeLastUpdatedTimestamp();
			int resynchDuration = ImageGalleryConfig.GetGalleryLikeUpdateDuration();
			this.LogInfo($"LikeLog {nameof(this.UpdateImageDynamicContentWrapper)}: time spent since last like count update is {elapsedTimeFromLastUpdate} second(s). Request to update it after {resynchDuration} second(s).", nameof(this.UpdateImageDynamicContentWrapper));

			if (elapsedTimeFromLastUpdate > resynchDuration || this.WallpapersRepository.IsDataAvailable("GLOBAL"))
				{
					try
					{
						this.UpdateImageDynamicContent();
					}
					catch (Exception e)
					{
						this.LogInfo("LikeLog UpdateImageDynamicContentWrapper: Failed to fetch image dynamic content with exception " + e.Message + ".", nameof(this.UpdateImageDynamicContentWrapper));
					}
				}
		}

		/// <summary>
		/// The Unix-seconds value stored here is what the wrapper's elapsed-time check reads.
		/// </summary>
		public virtual void SetLikeLastUpdatedTimestamp()
		{
			this.LogInfo("LikeLog SetLikeLastUpdatedTimestamp: Start.", nameof(this.SetLikeLastUpdatedTimestamp));

            this.ImageGalleryStore.GalleryLikeUpdateLastTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

		public long GetLikeLastUpdatedTimestamp()
		{
			this.LogInfo("LikeLog GetLikeLastUpdatedTimestamp: Start.", nameof(this.GetLikeLastUpdatedTimestamp));

			return this.ImageGalleryStore.GalleryLikeUpdateLastTimestamp;
		}

		/// <summary>
		/// Starts from GetLastEvaluatedKey_V4 and loops while the response reports HasNextPage. A
		/// null response or an exception ends the loop early. The timestamp is still set
		/// afterwards, so even a failed run delays the next time-based update.
		/// </summary>
		public virtual void UpdateImageDynamicContent()
		{
            this.LogInfo("LikeLog UpdateImageDynamicContent: Start.", nameof(this.UpdateImageDynamicContent));
            DynamicImageContentMetadata dynamicImageContentMetadata;
            string originalLastEvaluatedKey = this.GetLastEvaluatedKey_V4(this.WallpapersRepository);
            string lastEvaluatedKey = originalLastEvaluatedKey;

            do
            {
                try
                {
                    dynamicImageContentMetadata = this.ImageGalleryServiceControl?.GetImageDynamicContentMetadata(lastEvaluatedKey);
                    if (dynamicImageContentMetadata == null)
                    {
                        this.LogInfo("LikeLog UpdateImageDynamicContent: dynamic-content API return null.", nameof(this.UpdateImageDynamicContent));
                        break;
                    }

                    this.LogInfo($"LikeLog {nameof(this.UpdateImageDynamicContent)}: dynamic-content API response received with {dynamicImageContentMetadata.Data?.Count} records.", nameof(this.UpdateImageDynamicContent));

                    // Taken before the page is processed, so the key saved after the loop includes
                    // a page whose local update threw.
                    lastEvaluatedKey = dynamicImageContentMetadata.LastEvaluatedKey;
                    List<string> imageLikeIDList = dynamicImageContentMetadata.Data.Select((Func<ImageLikeMetadata, string>)(x => x.ItemId)).Distinct<string>().ToList();
                    // One lookup per page; IDs with no local wallpaper are skipped.
                    List<Wallpaper> wallpapersList = this.WallpapersRepository.GetWallpaperByIDListV3(imageLikeIDList);

                    foreach (ImageLikeMetadata image in dynamicImageContentMetadata.Data)
                    {
                        // If Data repeats an ItemId, the last entry's LikeCount is the one kept.
                        Wallpaper wallpaper = wallpapersList.Find((Predicate<Wallpaper>)(x => x.ID == image.ItemId));
                        if (wallpaper != null)
                        {
                            wallpaper.LikeCount = image.LikeCount;
                        }
                    }

                    // Saves only when at least one local wallpaper matched; a failed save is not
                    // logged and does not stop the loop.
                    if (wallpapersList.Count > 0 && this.WallpapersRepository.InsertOrUpdate(this.WallpapersRepository.Table, wallpapersList))
                    {
                        this.LogInfo("LikeLog UpdateImageDynamicContent: Successfully updated like count and author name in local DB.", nameof(this.UpdateImageDynamicContent));
                    }
                }
                catch (Exception e)
                {
                    this.LogInfo($"LikeLog UpdateImageDynamicContent: Failed to update like count and author name in local DB with exception: {e.Message}.", nameof(this.UpdateImageDynamicContent));
                    break;
                }
            }
            while (dynamicImageContentMetadata.HasNextPage);

            // A null or unchanged key leaves the stored key as it was.
            if (lastEvaluatedKey != null && originalLastEvaluatedKey != lastEvaluatedKey)
            {
                this.ImageGalleryStore.DynamicLastEvaluatedKey_V4 = lastEvaluatedKey;
            }

            this.SetLikeLastUpdatedTimestamp();
        }

		/// <summary>
		/// Returns an empty string when the GLOBAL section holds zero wallpapers, so paging
		/// restarts from the beginning. A null repository yields null, which is not 0, so the
		/// stored key is returned.
		/// </summary>
		public virtual string GetLastEvaluatedKey_V4(WallpapersRepository wallpapersRepository)
		{
			return ((wallpapersRepository?.GetWallpapersCountBySection("GLOBAL") == 0) ? string.Empty : this.ImageGalleryStore.DynamicLastEvaluatedKey_V4);
		}

		/// <summary>
		/// True only when count is 3 or less and the status is one of the six listed. Example: 503
		/// with count 3 gives true, with count 4 false, and 404 always gives false.
		/// </summary>
		public virtual bool CheckAPIRetry(HttpStatusCode statusCode, int count)
        {
            if (count <= 3 && (statusCode == HttpStatusCode.InternalServerError ||
                statusCode == HttpStatusCode.ServiceUnavailable ||
                statusCode == HttpStatusCode.BadGateway ||
                statusCode == HttpStatusCode.GatewayTimeout ||
                statusCode == HttpStatusCode.PartialContent ||
                statusCode == HttpStatusCode.PreconditionFailed))
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// Runs the settings lookup on the thread pool so the caller can await it without blocking.
		/// </summary>
		public virtual async Task<AccountInfo> GetAccountInfo()
		{
			return await Task.Run(() =>
			{
				return new AppSettingsHelper().GetAccountInfo();
			});
		}
    }
}
