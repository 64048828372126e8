/*
 * Keeps the local image gallery cache in step with the server. It compares each section's latest
 * hash from the gallery DB helper with the last key kept in the registry, and refetches only the
 * sections whose hash changed. UpdateAllImageMetadata builds that changed set in the shared
 * ImageGalleryStore.UpdatedHashes under a static lock, then hands it to
 * UpdateImageMetadatBySection. That method fetches the artwork, featured and global sections in
 * parallel and, in the background process, pipes refresh messages to the gallery UI. In the UI
 * process, login changes seen through LoginStatusPublisherStorage trigger a full refresh on login
 * and a dynamic-content-only refresh on logout. UpdateGalleryCacheFromUI runs the refresh off the
 * calling thread behind a named mutex, and skips the run when the mutex already exists.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.UnifiedLogin.Storage;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Utils
{
    /// <summary>
    /// The constructor takes the process role and calls Init, so both lookup maps are ready before
    /// any refresh runs.
    /// </summary>
    public class ImageLastUpdatedUtil
    {
        internal ImageGalleryBgDBHelper _imageGalleryBgDbHelper = null;
        internal ImageGalleryBgRegHelper _imageGalleryBgRegHelper = null;
        internal LoginUtil _loginUtil = null;

        /// <summary>
        /// Maps each ImageHashType name to its value, because server entries carry the type as a
        /// string and this turns it back into the enum.
        /// </summary>
        internal Dictionary<string, ImageHashType> _dictImageHashTypeName = null;
        /// <summary>
        /// Registry key name per hash type; any enum value not listed in Init is never put into
        /// UpdatedHashes by the comparison loop.
        /// </summary>
        internal Dictionary<ImageHashType, string> _dictImageHashTypeRegKey = null;

        /// <summary>
        /// True in the UI process, which subscribes to login changes in Init and sends no pipe
        /// notifications; only the background process sends them.
        /// </summary>
        internal bool _isUIProcess = false;

        #region Members

        /// <summary>
        /// Created on first read and then kept; the setter lets another helper be put in, and
        /// setting null makes the next read create a fresh one.
        /// </summary>
        public ImageGalleryBgDBHelper ImageGalleryDBHelper
        {
            get
            {
                if (_imageGalleryBgDbHelper == null)
                {
                    _imageGalleryBgDbHelper = new ImageGalleryBgDBHelper();
                }
                return _imageGalleryBgDbHelper;
            }
            set => _imageGalleryBgDbHelper = value;
        }
        public ImageGalleryBgRegHelper ImageGalleryRegHelper
        {
            get
            {
                if (_imageGalleryBgRegHelper == null)
                {
                    _imageGalleryBgRegHelper = new ImageGalleryBgRegHelper();
                }
                return _imageGalleryBgRegHelper;
            }
            set => _imageGalleryBgRegHelper = value;
        }

        public LoginUtil LoginUtility
        {
            get
            {
                if (_loginUtil == null)
                {
                    _loginUtil = new LoginUtil();
                }
                return _loginUtil;
            }
            set => _loginUtil = value;
        }
        #endregion

        private static readonly string Classname = typeof(ImageLastUpdatedUtil).Name;
        /// <summary>
        /// Static, so every instance shares it; it guards ImageGalleryStore.UpdatedHashes, which is
        /// cleared and refilled on each refresh.
        /// </summary>
        private static readonly object UpdatedHashesLock = new object();
        public ImageLastUpdatedUtil(bool bUIProcess)
        {
            _isUIProcess = bUIProcess;
            Init();
        }

        /// <summary>
        /// Initialization's method
        /// Remember to call when class initialization
        /// </summary>
        /// <returns></returns>
        public void Init()
        {
            // Built from every enum value, so the name lookup follows the enum as it grows, while
            // the registry map below is a fixed list of nine types.
            _dictImageHashTypeName = new Dictionary<string, ImageHashType>();
            foreach (var hashType in Enum.GetValues(typeof(ImageHashType)).Cast<ImageHashType>())
            {
                _dictImageHashTypeName.Add(hashType.ToString(), hashType);
            }

            _dictImageHashTypeRegKey = new Dictionary<ImageHashType, string>()
            {
                { ImageHashType.GLOBAL_IMAGE, "GLOBAL" },
                { ImageHashType.FEATURE_COLLECTION_IMAGE, "FEATURE_COLLECTION" },
                { ImageHashType.COMMUNITY_ARTWORK_IMAGE, "COMMUNITY_ARTWORK" },
                { ImageHashType.DYNAMIC_ALL, "DYNAMIC_ALL" },
                { ImageHashType.FEATURE_COLLECTION_SET, "FEATURE_COLLECTION_SET" },
                { ImageHashType.IMAGE_TAGS, "IMAGE_TAGS" },
                { ImageHashType.GAME_LIST, "GAME_NAME" },
                { ImageHashType.USER_ACTION, "USER_ACTION" },
                { ImageHashType.USER_IMAGE, "USER_IMAGE" }
            };

            // UI Process will injection login status publisher storage with UI project.
            // Background Process can use this method to get login status;
            if (_isUIProcess)
            {
                // Only the UI process subscribes; in the background process this callback is never
                // wired and refreshes are started by other callers.
                LoginStatusPublisherStorage.Instance.RegisterContentChangedEvent(OnLoginStateChanged);
            }
        }

        public void OnLoginStateChanged()
        {
            // The callback has no arguments, so the current state is read back from the storage
            // each time it fires.
            var loginStatus = GetLoginStatus();
            this.LogInfo($"User current login state: {loginStatus}");
            if (loginStatus)
            {
                OnUserLoggedIn();
            }
            else
            {
                OnUserLoggedOut();
            }
        }

        /// <summary>
        /// UI Project inject the login status publisher storage so we can use login status publisher
        /// storage to get the login status directly. For background project, it can use this virtual 
        /// method to get the login status
        /// </summary>
        /// <returns>login status is true or false</returns>
        public virtual bool GetLoginStatus()
        {
            return LoginStatusPublisherStorage.Instance.GetLoginStatus();
        }

        public virtual void OnUserLoggedOut()
        {
            this.LogInfo($"OnUserLoggedOut Start");
            try
            {
                // Logout mode refreshes only the DYNAMIC_ALL section, and user upload details are
                // deleted only after that refresh returns without throwing.
                UpdateAllImageMetadata(false, false, true);

                LoginUtility?.DeleteUserUploadDetails();
            }
            catch (Exception e)
            {
                // A failure in either the refresh or the deletion is logged here with a local
                // timestamp and is not rethrown.
                this.LogError($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while User Logging out IXVEVO ID. Exception: " + e.ToString());
            }
        }

        public virtual void OnUserLoggedIn()
        {
            this.LogInfo($"OnUserLoggedIn Start");

            // Passing bUserLoggedIn makes UpdateAllImageMetadata store the user's upload metadata
            // and avatar name, and allows the USER_ACTION fetch.
            UpdateAllImageMetadata(false, true, false);
        }
        internal virtual void NotifyImageGalleryForeground(string refreshString)
        {
            // Background process to notify gallery UI to refresh automatively
            if (_isUIProcess) return;

            // The pipe is named by refreshString itself; the switch below only picks a log line,
            // so a string not listed there is still sent, just without a log entry.
            SecurePipeClient pipeClient = new SecurePipeClient(refreshString, false, null);
            switch (refreshString)
            {
                case "IXVEVO.Omen.Background.ImageGalleryStrFg":
                    this.LogInfo($"{Classname}: ##$## Raise event to notify image gallery foreground to refresh UI.");
                    break;
                case "IXVEVO.Omen.Background.UpdateImageLikeCount":
                    this.LogInfo($"{Classname}: ##$## Raise event to update image like count to foreground to refresh UI.");
                    break;
                case "IXVEVO.Omen.Background.UpdateArtworkWallpaperSection":
                    this.LogInfo($"{Classname}: ##$## Raise event to update artwork wallpaper section data to refresh UI.");
                    break;
                case "IXVEVO.Omen.Background.UpdateFeaturedCollectionSection":
                    this.LogInfo($"{Classname}: ##$## Raise event to update featured collection section data to refresh UI.");
                    break;
                case "IXVEVO.Omen.Background.UpdateGlobalWallpaperSection":
                    this.LogInfo($"{Classname}: ##$## Raise event to update global wallpaper section data to refresh UI.");
                    break;
            }
            pipeClient.SendMsgAsync(new object(), 300000);
        }
        internal virtual void UpdateImageMetadatBySection(Dictionary<ImageHashType, string> updatedHashes)
        {
            var taskList = new List<System.Threading.Tasks.Task>();
            // Each of the three sections gets its own task so their fetches run in parallel; a
            // section absent from updatedHashes starts no task.
            if (updatedHashes.ContainsKey(ImageHashType.COMMUNITY_ARTWORK_IMAGE))
            {
                var artworkTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    var countryCode = FeatureToggle.Instance.GetCountryCodeAsync().GetAwaiter().GetResult();
                    bool forUserUploadMetadata = true;

                    // US users are gated by the US upload toggle and all others by the worldwide
                    // one; when the toggle is off, the artwork section is neither fetched nor
                    // announced.
                    if (string.Equals(countryCode, "us", StringComparison.InvariantCultureIgnoreCase))
                    {
                        forUserUploadMetadata = FeatureToggle.Instance.ShouldEnableGalleryUserUploads();
                    }
                    else
                    {
                        forUserUploadMetadata = FeatureToggle.Instance.ShouldEnableGalleryWorldWideUserUploads();
                    }

                    if (forUserUploadMetadata)
                    {
                        ImageGalleryDBHelper.FetchImageMetaDataV2("COMMUNITY_ARTWORK", false);
                        NotifyImageGalleryForeground("IXVEVO.Omen.Background.UpdateArtworkWallpaperSection");
                    }
                });
                taskList.Add(artworkTask);
            }
            if (updatedHashes.ContainsKey(ImageHashType.FEATURE_COLLECTION_IMAGE))
            {
                var featuredTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    ImageGalleryDBHelper.FetchImageMetaDataV2("FEATURE_COLLECTION", !_isUIProcess);
                    NotifyImageGalleryForeground("IXVEVO.Omen.Background.UpdateFeaturedCollectionSection");
                });
                taskList.Add(featuredTask);
            }
            if (updatedHashes.ContainsKey(ImageHashType.GLOBAL_IMAGE))
            {
                var globalTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    ImageGalleryDBHelper.FetchImageMetaDataV2("GLOBAL", !_isUIProcess);
                    NotifyImageGalleryForeground("IXVEVO.Omen.Background.UpdateGlobalWallpaperSection");
                });
                taskList.Add(globalTask);
            }

            // Waits for every started task before sending the new-wallpaper notification, so the
            // notification follows all section fetches; with no tasks started it is not sent.
            if (taskList.Count > 0)
            {
                System.Threading.Tasks.Task.WaitAll(taskList.ToArray());
                ImageGalleryDBHelper.SendNewWallpaperNotification();
            }
            // Sent on every call, even when no section changed.
            ImageGalleryDBHelper.NotifyFinishCachingGalleryData();

            // Dynamic content is refreshed only after the section fetches finish, and it is the
            // only step a logout runs.
            if (updatedHashes.ContainsKey(ImageHashType.DYNAMIC_ALL))
            {
                LoginUtility?.UpdateImageDynamicContentWrapper();
                NotifyImageGalleryForeground("IXVEVO.Omen.Background.UpdateImageLikeCount");
            }
        }

        public virtual void UpdateAllImageMetadata(bool bNeedUpdateGameName, bool bUserLoggedIn, bool bLogoutAction)
        {
            // A null result ends the refresh, leaving UpdatedHashes as it was.
            var allHashes = ImageGalleryDBHelper.GetAllImageMetadataV4(bUserLoggedIn);
            if (allHashes == null) return;

            if (bUserLoggedIn)
            {
                // Matched by the type string, so an entry whose type matches no enum name is
                // skipped.
                var hash = allHashes.UpdatedHashData.FirstOrDefault(a => a.Type == ImageHashType.USER_IMAGE.ToString());
                if (hash != null)
                {
                    ImageGalleryDBHelper.InsertMyUploadMetaData(hash.LastestHash);
                }
                // Runs on every logged-in refresh, whether or not a USER_IMAGE entry was found.
                ImageGalleryDBHelper.UpdateMyAvatarNameToGallery();
            }

            lock (UpdatedHashesLock)
            {
            // Cleared first so the set holds only the changes found in this run.
            ImageGalleryStore.UpdatedHashes.Clear();
            foreach (var item in allHashes.UpdatedHashData)
            {
                if (_dictImageHashTypeName.TryGetValue(item.Type, out var hashType) && _dictImageHashTypeRegKey.ContainsKey(hashType))
                {
                    string lastEvaluatedKey = ImageGalleryRegHelper.GetLastEvaluatedKey(_dictImageHashTypeRegKey[_dictImageHashTypeName[item.Type]]);
                    // Example: if the server reports GLOBAL with hash h2 and the registry's GLOBAL
                    // key holds h1, UpdatedHashes[GLOBAL_IMAGE] becomes h2; an equal hash adds
                    // nothing, and if a type appears twice, the later entry wins.
                    if (item.LastestHash != lastEvaluatedKey)
                    {

                        ImageGalleryStore.UpdatedHashes[_dictImageHashTypeName[item.Type]] = item.LastestHash;
                    }
                }
            }

            // When the stored tag id's language part differs from the current language, IMAGE_TAGS
            // is forced into the set even if its hash is unchanged, so the tags are reloaded.
            if (!IsSameImageTagLang())
            {
                var hash = allHashes.UpdatedHashData.FirstOrDefault(x => x.Type == ImageHashType.IMAGE_TAGS.ToString());
                if (hash != null)
                {
                    ImageGalleryStore.UpdatedHashes[ImageHashType.IMAGE_TAGS] = hash.LastestHash;
                }
            }
            if (bLogoutAction)
            {
                // Works on a copy because entries cannot be removed from a dictionary while it is
                // being enumerated; after the loop the copy holds at most DYNAMIC_ALL.
                var clonedHashes = new Dictionary<ImageHashType, string>(ImageGalleryStore.UpdatedHashes);
                foreach(var item in ImageGalleryStore.UpdatedHashes)
                {
                    if (item.Key != ImageHashType.DYNAMIC_ALL)
                    {
                        clonedHashes.Remove(item.Key);
                    }
                }
                if(clonedHashes.Count > 0)
                {
                    UpdateImageMetadatBySection(clonedHashes);
                }
            }
            else
            {
                // The section fetches finish first, then the collection set, tags, game names and
                // user actions follow in this order, all still inside the lock.
                UpdateImageMetadatBySection(ImageGalleryStore.UpdatedHashes);

                if (ImageGalleryStore.UpdatedHashes.ContainsKey(ImageHashType.FEATURE_COLLECTION_SET))
                {
                    ImageGalleryDBHelper.UpdateWallpaperCollectionsMetadata(ImageGalleryStore.UpdatedHashes[ImageHashType.FEATURE_COLLECTION_SET]);
                    ImageGalleryDBHelper.AssociateImagesToCollection();
                }

                if (ImageGalleryStore.UpdatedHashes.ContainsKey(ImageHashType.IMAGE_TAGS))
                {
                    ImageGalleryDBHelper.UpdateImageTags(ImageGalleryStore.UpdatedHashes[ImageHashType.IMAGE_TAGS]);
                }

                if (ImageGalleryStore.UpdatedHashes.ContainsKey(ImageHashType.GAME_LIST))
                {
                    // A changed game list is ignored unless the caller asked for game names;
                    // UpdateGalleryCacheFromUI reads that choice from a feature toggle, and the
                    // login and logout paths pass false.
                    if (bNeedUpdateGameName)
                    {
                        ImageGalleryDBHelper.FetchGameNameMetaData();
                    }
                }

                // User actions are fetched only for a logged-in user, even when their hash
                // changed.
                if (bUserLoggedIn && ImageGalleryStore.UpdatedHashes.ContainsKey(ImageHashType.USER_ACTION))
                {
                    LoginUtility?.FetchUserActionOnImage(ImageGalleryStore.UpdatedHashes[ImageHashType.USER_ACTION]);
                }
            }
            }
        }

        public virtual void UpdateGalleryCacheFromUI(bool bUserLoggedIn)
        {
            // The work runs on a pool thread and this method returns at once, so the exit log
            // below is normally written before the refresh finishes.
            System.Threading.Tasks.Task.Run(() =>
            {
                this.LogInfo($"{Classname}: UpdateGalleryCacheV4 -> Trying to acquire LOCK");
                // The named mutex is requested as initially owned, and isCreated is true only when
                // this call created it and so owns it; if it already exists, this refresh is
                // skipped rather than waited for.
                using (var shouldSkip = new Mutex(initiallyOwned: true, ImageGalleryConstants.GALLERY_MUTEX_GUID, out bool isCreated))
                {
                    if (isCreated)
                    {
                        this.LogInfo($"{Classname}: UpdateGalleryCacheV4 -> LOCK acquired");
                        var needUpdateGameName = FeatureToggle.Instance.ShouldEnableGalleryGameNamePrediction();
                        UpdateAllImageMetadata(needUpdateGameName, bUserLoggedIn, false);
                        shouldSkip.ReleaseMutex();
                    }
                    else
                    {
                        this.LogInfo($"{Classname}: UpdateGalleryCacheV4: Another thread already owns the mutex with id: {ImageGalleryConstants.GALLERY_MUTEX_GUID}");
                    }
                } //dispose shouldSkip Mutex object
             }).ConfigureAwait(false);
            this.LogInfo($"{Classname}: UpdateGalleryCacheV4 -> Exiting method");
        }


        #region ImageTags
        private bool IsSameImageTagLang()
        {
            ImageTagsUtils itag = new ImageTagsUtils();
            var tag = itag.GetImageTagId();
            if (tag != null)
            {
                string cLang = GetCurrentLang();
                // The first half of the stored tag id is compared with the language code; for
                // example, an id of length 6 has its first 3 characters compared, and with no tags
                // stored the method returns false, which makes the caller reload tags.
                return tag.Substring(0, tag.Length / 2) == cLang;
            }
            else
            {
                return false;
            }
        }
        internal static string GetCurrentLang()
        {
            return LanguageUtil.GetSupportedLanguageCodeByCountry();
        }
        #endregion
    }
}
