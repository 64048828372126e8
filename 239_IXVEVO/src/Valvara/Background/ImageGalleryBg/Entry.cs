/*
 * Runs the image gallery's background refresh, keeping locally stored gallery metadata current and
 * signalling the gallery foreground over named pipes when sections change. Initial resets the
 * gallery config, hooks network and login-state events, then on a worker thread starts a repeating
 * timer, runs one refresh and opens a pipe server through which the foreground can ask for a
 * refresh. Timer, network, pipe and startup triggers all go through UpdateGalleryCache, which
 * serializes work with a named system mutex, so overlapping triggers are skipped rather than
 * queued. A login runs the same metadata update directly under that mutex, and the cached login
 * flag decides whether per-user actions are fetched.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.ImageGalleryCommonLib.Config;
using IXVEVO.Omen.ImageGalleryCommonLib.Repository;
using IXVEVO.Omen.ImageGalleryCommonLib.Utility;
using IXVEVO.Omen.ImageGalleryCommonLib.Utils;
using IXVEVO.UnifiedLogin.Storage;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace IXVEVO.Omen.Background.ImageGalleryBg
{
    public class Entry : BaseEntry
    {
        private static readonly string Classname = typeof(Entry).Name;

        /// <summary>
        /// Set by a foreground pipe request, read by the section fetches in
        /// UpdateImageMetadatBySection and cleared once all of them finish.
        /// </summary>
        private bool _isCalledFromGallery;

        internal ImageGalleryBgDBHelper _imageGalleryBgDbHelper;
        internal ImageGalleryBgRegHelper _imageGalleryBgRegHelper;
        /// <summary>
        /// Cached login state, set in Initial and on each login change, read by UpdateImageMetadata
        /// to decide whether user actions are fetched.
        /// </summary>
        internal bool _isUserLoggedIn;

        internal ImageGalleryStore _imageGalleryStore;
        internal LoginUtil _loginUtil;

        internal SecurePipeServerV2 _pipeServer;
        internal System.Timers.Timer _updateTimer;

        internal WallpapersRepository _wallpapersRepository = new WallpapersRepository(false, false);
        internal WallpapersCollectionRepository _wallpapersCollectionRepository;
        internal GameNameRepository _gameNameRepository;

        /// <summary>
        /// Gets or sets the shared configuration store to hold the client configs in registry.
        /// </summary>
        public ImageGalleryStore ImageGalleryStoreAccess
        {
            // Created on first read; assigning null makes the next read build a fresh instance.
            get { return _imageGalleryStore ?? (_imageGalleryStore = new ImageGalleryStore()); }
            set { _imageGalleryStore = value; }
        }
        /// <summary>
        /// Gets or sets the LoginUtility.
        /// </summary>
        public LoginUtil LoginUtility
        {
            get { return _loginUtil ?? (_loginUtil = new LoginUtil()); }
            set { _loginUtil = value; }
        }

        /// <summary>
        /// ImageGalleryDBHelper
        /// </summary>
        public ImageGalleryBgDBHelper ImageGalleryDBHelper
        {
            get { return _imageGalleryBgDbHelper ?? (_imageGalleryBgDbHelper = new ImageGalleryBgDBHelper()); }
            set { _imageGalleryBgDbHelper = value; }
        }

        /// <summary>
        /// ImageGalleryRegHelper
        /// </summary>
        public ImageGalleryBgRegHelper ImageGalleryRegHelper
        {
            get { return _imageGalleryBgRegHelper ?? (_imageGalleryBgRegHelper = new ImageGalleryBgRegHelper()); }
            set { _imageGalleryBgRegHelper = value; }
        }

        internal void StartGalleryPipeServer()
        {
            // Any message on this pipe is routed to ReceiveMessage, whatever its content.
            _pipeServer = new SecurePipeServerV2("IXVEVO.Omen.Background.ImageGalleryStrRefresh", ReceiveMessage, false, 3);
            _pipeServer.StartServer();
        }

        internal void HandleNetworkStatusChanged()
        {
            // Only regaining connectivity triggers a refresh; losing it does nothing here.
            if (Networking.IsInternetAvailable)
            {
                UpdateGalleryCache(null, null);
            }
        }

        [ExcludeFromCodeCoverage]
        internal void NotifyImageGalleryForeground(string refreshString)
        {
            // Notify image gallery foreground to refresh its UI
            SecurePipeClient client = new SecurePipeClient(refreshString, false, null);
            // Unrecognized names log nothing but are still sent.
            switch(refreshString)
            {
                case "IXVEVO.Omen.Background.ImageGalleryStrFg":
                    this.LogInfo(Classname + ": ##$## Raise event to notify image gallery foreground to refresh UI.");
                    break;
                case "IXVEVO.Omen.Background.UpdateImageLikeCount":
                    this.LogInfo(Classname + ": ##$## Raise event to update image like count to foreground to refresh UI.");
                    break;
                case "IXVEVO.Omen.Background.UpdateArtworkWallpaperSection":
                    this.LogInfo(Classname + ": ##$## Raise event to update artwork wallpaper section data to refresh UI.");
                    break;
                case "IXVEVO.Omen.Background.UpdateFeaturedCollectionSection":
                    this.LogInfo(Classname + ": ##$## Raise event to update featured collection section data to refresh UI.");
                    break;
                case "IXVEVO.Omen.Background.UpdateGlobalWallpaperSection":
                    this.LogInfo(Classname + ": ##$## Raise event to update global wallpaper section data to refresh UI.");
                    break;
            }


            client.SendMsgAsync(new object(), 300000);
        }

        internal void ReceiveMessage(object Msg)
        {
            // It means Image gallery window is active and trying to refresh the cache
            // so set the flag to true
            _isCalledFromGallery = true;
            // The payload is ignored; the request is served by the same mutex-guarded refresh as
            // the timer.
            UpdateGalleryCache(null, null);
        }

        public static int ConvertMinutesToMilliseconds(int minutes)
        {
            // Convert minutes to TimeSpan
            TimeSpan timeSpan = TimeSpan.FromMinutes(minutes);

            // Convert TimeSpan to milliseconds
            int milliseconds = (int)timeSpan.TotalMilliseconds;

            return milliseconds;
        }
        public void StartTimer()
        {
            // Reading Refresh Rate from Registry
            int timeIntervalInMinutes = ImageGalleryStoreAccess.GetRefreshRate();

            // The interval comes from the registry refresh rate in minutes.
            _updateTimer = new System.Timers.Timer(ConvertMinutesToMilliseconds(timeIntervalInMinutes));
            // The handler's (object, ElapsedEventArgs) signature matches Elapsed, which is why
            // other callers pass two nulls.
            _updateTimer.Elapsed += UpdateGalleryCache;
            // AutoReset keeps the timer firing every interval instead of once, and Elapsed runs on
            // a thread-pool thread.
            _updateTimer.AutoReset = true;
            _updateTimer.Enabled = true;
            _updateTimer.Start();
        }

        public override bool Initial()
        {
            // Download gallery configurations and reset registry values.
            DownloadGalleryConfigAndResetRegistryValue();

            // Subscribe network change event
            EventAggregator.GetEvent<NetworkStatusChangedEvent>().Subscribe(HandleNetworkStatusChanged);

            _isUserLoggedIn = GetLoginStatus();
            // Login status is read before registering, so the field holds a value before any
            // change event updates it.
            LoginStatusPublisherStorage.Instance.RegisterContentChangedEvent(OnLoginStateChanged);

            // Runs off the caller's thread so Initial returns without waiting; the timer starts
            // before the first refresh, and the pipe server opens last.
            _ = Task.Run(() =>
            {
                StartTimer();
                UpdateGalleryCache(null, null);
                StartGalleryPipeServer();
                return;
            }).ConfigureAwait(continueOnCapturedContext: false);

            return base.Initial();
        }

        internal void UpdateGalleryCache(object source, ElapsedEventArgs e)
        {
            // The work is fire-and-forget, so this method returns, and logs its exit, before the
            // refresh runs.
            _ = Task.Run(() =>
            {
                this.LogInfo(Classname + ": UpdateGalleryCache -> Trying to acquire LOCK");
                string mutexId = ImageGalleryConstants.GALLERY_MUTEX_GUID;

                // Asks for initial ownership of a named mutex shared by every holder of that name.
                // createdNew is true only when no handle to it is open, so the refresh runs only
                // when nothing else holds the mutex.
                using (var mutex = new Mutex(true, mutexId, out var createdNew))
                {
                    if (createdNew)
                    {
                        this.LogInfo(Classname + ": UpdateGalleryCache -> LOCK acquired");

                        // We acquired LOCK and now we can start updating the cache

                        // Update image tags first
                        ImageGalleryDBHelper.UpdateImageTags(); // Fetching Active Image Tags details.

                        UpdateImageMetadata();

                        ImageGalleryDBHelper.UpdateWallpaperCollectionsMetadata(); // Fetching Wallpaper Collections details.

                        // Runs after both images and collections are fetched, so each has data to
                        // link.
                        ImageGalleryDBHelper.AssociateImagesToCollection(); // Associating wallpaper to collections

                        // -- Fetch game name from the database using the image title --
                        if (ImageGalleryRegHelper.ShouldGameNameSync(ImageGalleryConfig.GetGameNameSyncDays())
                            && FeatureToggle.Instance.ShouldEnableGalleryGameNamePrediction())
                        {
                            ImageGalleryDBHelper.FetchGameNameMetaData();
                        }

                        // We will continue to hold the LOCK until the cache update is completed
                        mutex.ReleaseMutex();
                    }
                    else
                    {
                        // The trigger is dropped, not retried; the next timer tick or trigger
                        // tries again.
                        this.LogInfo(Classname + ": UpdateGalleryCache: Another thread already owns the mutex with id: " + mutexId);
                    }
                }
            }).ConfigureAwait(continueOnCapturedContext: false);

            this.LogInfo(Classname + ": UpdateGalleryCache -> Exiting method");
        }

        internal void DownloadGalleryConfigAndResetRegistryValue()
        {
            // Downloading from Server
            ImageGalleryConfig.ResetGalleryConfigInRegistry();
        }
        void UpdateImageMetadata()
        {
            // Section data is fetched before user actions, so per-user data lands on refreshed
            // images.
            UpdateImageMetadatBySection();

            if (_isUserLoggedIn)
            {
                LoginUtility?.FetchUserActionOnImage(); // To Fetch User Actions or LIKE and Download History. Fetching User Actions on each Image and Caching API Response.
            }
        }
        internal void UpdateImageMetadatBySection()
        {
            // Resets the stored last evaluated key before the section fetches start.
            ImageGalleryRegHelper.ResetLastEvaluatedKey();

            // The three sections are fetched in parallel; each updates its dynamic content and
            // then notifies the foreground for its own section.
            var communityArtWorkTask = Task.Factory.StartNew(() =>
            {
                // The community artwork section is skipped entirely when user uploads are toggled
                // off, though the task still completes for WaitAll.
                if (FeatureToggle.Instance.ShouldEnableGalleryUserUploads())
                {
                    ImageGalleryDBHelper.FetchImageMetaDataV2("COMMUNITY_ARTWORK", false);
                    LoginUtility?.UpdateImageDynamicContentWrapper("COMMUNITY_ARTWORK"); // To Update at user action level.
                    NotifyImageGalleryForeground("IXVEVO.Omen.Background.UpdateArtworkWallpaperSection");
                }
            });
            var featuredCollectionTask = Task.Factory.StartNew(() =>
            {
                ImageGalleryDBHelper.FetchImageMetaDataV2("FEATURE_COLLECTION", _isCalledFromGallery == false);
                LoginUtility?.UpdateImageDynamicContentWrapper("FEATURE_COLLECTION"); // To Update at user action level.
                NotifyImageGalleryForeground("IXVEVO.Omen.Background.UpdateFeaturedCollectionSection");
            });
            var globalBgTask = Task.Factory.StartNew(() =>
            {
                ImageGalleryDBHelper.FetchImageMetaDataV2("GLOBAL", _isCalledFromGallery == false);
                LoginUtility?.UpdateImageDynamicContentWrapper("GLOBAL"); // To Update at user action level.
                NotifyImageGalleryForeground("IXVEVO.Omen.Background.UpdateGlobalWallpaperSection");
            });


            // Blocks until all three sections finish, so the new-wallpaper notification and the
            // flag reset happen once per refresh, after every section is done.
            Task.WaitAll(new[] { communityArtWorkTask, featuredCollectionTask, globalBgTask });

            ImageGalleryDBHelper.SendNewWallpaperNotification();
            // Clearing here makes the next timer or network refresh call FEATURE_COLLECTION and
            // GLOBAL with true again.
            _isCalledFromGallery = false;
        }

        /// <summary>
        /// Virtual so a subclass can supply the login status.
        /// </summary>
        public virtual bool GetLoginStatus()
        {
            return LoginStatusPublisherStorage.Instance.GetLoginStatus();
        }

        /// <summary>
        /// Occurs when login states change.
        /// </summary>
        public void OnLoginStateChanged()
        {
            // Rereads the status rather than trusting the event, then runs the matching handler.
            _isUserLoggedIn = GetLoginStatus();
            this.LogInfo("User current login state: " + _isUserLoggedIn.ToString());

            if (_isUserLoggedIn == true)
            {
                OnUserLoggedIn();
            }
            else
            {
                OnUserLoggedOut();
            }
        }

        public void OnUserLoggedOut()
        {
            this.LogInfo("OnUserLoggedOut Start");

            try
            {
                _isUserLoggedIn = false;

                // Mirrors the section set of a refresh, so community artwork is touched only when
                // uploads are enabled.
                if (FeatureToggle.Instance.ShouldEnableGalleryUserUploads())
                {
                    LoginUtility?.UpdateImageDynamicContentWrapper("COMMUNITY_ARTWORK");
                }
                LoginUtility?.UpdateImageDynamicContentWrapper("FEATURE_COLLECTION");
                LoginUtility?.UpdateImageDynamicContentWrapper("GLOBAL");
                LoginUtility?.DeleteUserUploadDetails(); // Deleting User Upload Login Data.
            }
            catch (Exception ex)
            {
                // Exceptions from any step are logged with a timestamp prefix and not rethrown, so
                // later steps in the block are skipped.
                this.LogError(string.Format($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while User Logging out IXVEVO ID. " + "Exception: ") + ex.ToString());
            }
        }

        public void OnUserLoggedIn()
        {
            this.LogInfo("OnUserLoggedIn Start");

            // Set before the metadata update so UpdateImageMetadata sees the user as logged in and
            // fetches their actions.
            _isUserLoggedIn = true;
            // Login runs the section refresh and user-action fetch directly on the caller's
            // thread, under the gallery mutex. When a refresh already holds it, only the user-action
            // fetch runs, since that refresh may have passed its login check.
            using (var mutex = new Mutex(true, ImageGalleryConstants.GALLERY_MUTEX_GUID, out var createdNew))
            {
                if (createdNew)
                {
                    UpdateImageMetadata();
                    mutex.ReleaseMutex();
                }
                else
                {
                    this.LogInfo(Classname + ": OnUserLoggedIn: Another thread already owns the gallery mutex.");
                    LoginUtility?.FetchUserActionOnImage();
                }
            }
        }
    }
}
