/*
 * Backs the page that lists the signed-in user's uploaded wallpapers. It sorts them into five tabs
 * by publishing state and guards browse and drag-and-drop uploads behind sign-in, gamer-handle and
 * storage-quota checks; it also handles like, details and delete actions on single items.
 * LoadWallpapers starts a service fetch in the background, shows the local upload records first,
 * then reconciles the local store with the service result and rebuilds the tabs. Event
 * subscriptions are made in LoadedExecute and removed in UnloadedExecute, while a named pipe
 * server started on first load pushes state changes that UpdateTab applies to the tabs. Tab
 * positions 0 to 4 are fixed by the constructor's Add order and are hard-coded throughout.
 */
using IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload;
using IXVEVO.UnifiedLogin.Events.Internal;
using ImageGalleryCommonLib.Utils;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Services;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Models;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Utilities;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    /// <summary>
    /// Holds all tab contents, login state and quota state for the page; tab collections must only
    /// be changed on the dispatcher thread, which is why most tab updates go through OnUIThread.
    /// </summary>
    public class MyUploadsViewModel : BindableBase
    {
        /// <summary>
        /// Refreshed from LoginUtility before every upload attempt and read only for its
        /// GamerHandle.
        /// </summary>
        internal AccountInfo _accountInfo;
        /// <summary>
        /// The item last opened in details or chosen for deletion; YesDeleteDialogExecute deletes
        /// whatever this holds, so DeleteConfirmationShowCommandExecute must run before it.
        /// </summary>
        internal GalleryUploadData _galleryUploadData;

        #region Fields
        /// <summary>
        /// The aggregator passed to the constructor, used only for onboarding and multi-image
        /// events; every other event goes through _eventAggregator.
        /// </summary>
        internal IEventAggregator _ulEventAggregator;

        private bool _canUpdate = true;

        internal ImageGalleryServiceControl _imageGalleryHttpService;

        /// <summary>
        /// Backing field shared by both ImageGalleryStoreUploads and GalleryStore, so whichever
        /// getter runs first creates the one instance both return.
        /// </summary>
        internal ImageGalleryStore _imageGalleryStore;

        private bool _isApproved;

        private bool _canCancel;

        /// <summary>
        /// The getter of IsMaxUploadQuotaExausted overwrites this on every read, so a value stored
        /// through the setter lasts only until the next read.
        /// </summary>
        private bool _isMaxUploadQuotaExausted;
        /// <summary>
        /// Holds an UploadFlag value as int: the upload path that was waiting for a gamer handle,
        /// so GamerHandleSavedLaunchFlag knows what to resume; it starts at 0, which is
        /// DRAGDROP_UPLOAD, and is not reset after resuming.
        /// </summary>
        internal int _flagValue;
        private bool _isPending;
        private bool _isShowAll;
        private bool _isUnapproved;
        private bool _isUserLiked;

        /// <summary>
        /// Set through SendNavigationDetailsEvent; LoadedExecute compares it with the upload page's
        /// view name to decide whether to refresh.
        /// </summary>
        internal string _navigatedPage = string.Empty;

        /// <summary>
        /// Set from the shared Mediator aggregator by the main constructor; the analytics-only
        /// constructor leaves it null until SetEventAgg is called.
        /// </summary>
        private IEventAggregator _eventAggregator;
        
        private long _likeCount;
        private System.Windows.Visibility _browseLoaderVisibility = Visibility.Collapsed;

        internal LoginUtil _loginUtil;

        private ObservableCollection<TabSource> _tabSource;
        private readonly IDialogService _dialogService;
        private readonly IAnalyticsService _analyticsService;

        private string _fileNameUpdated;

        private string _likeCountTextReader;

        private string _likeIconTextReader;

        private Visibility _setLoginMessageGridVisibility;
        private Visibility _setNoUploadGridVisibility;
        private Visibility _setOpacityGridVisibility;
        private Visibility _setUploadStatusGridVisibility;

        /// <summary>
        /// Index of the last selected tab, 0 (Show all) by default; it survives unload, so the next
        /// load reports the same tab to analytics and uses it for the empty-grid check.
        /// </summary>
        internal int _selectedTab;

        private WallpapersRepository _wallpapersRepository;

        internal WallpaperUploadsLiteRepository _wallpaperUploadsRepository;

        private const string USER_WALLPAPERS = "User_Wallpapers";

        /// <summary>
        /// Created and started at most once per instance, on the first full load, and never stopped
        /// in UnloadedExecute.
        /// </summary>
        private SecurePipeServerV2 _pipeForGalleryPublished;

        /// <summary>
        /// Upper bound compared with the consumed quota; read from config by the main constructor,
        /// and left at 0 by the analytics-only constructor unless MaxGalleryUploadLimit is set.
        /// </summary>
        private long _maxGalleryUploadLimit;

        /// <summary>
        /// Each value equals the index of its tab in UserUploadedImgTab as added in the
        /// constructor; SubmitSelectedTabItemAnalytics and SelectedTabItemGA cast a tab index
        /// straight to this enum.
        /// </summary>
        internal enum TabNames
        {
            SHOWALL = 0,

            APPROVED = 1,

            ACTION_REQUIRED = 2,

            PENDING = 3,

            REJECTED = 4
        }

        /// <summary>
        /// Stored as int in _flagValue: DRAGDROP_UPLOAD is 0 and BROWSE_UPLOADNG is 1.
        /// </summary>
        internal enum UploadFlag
        {
            DRAGDROP_UPLOAD,
            BROWSE_UPLOADNG
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Main constructor: wires the shared Mediator aggregator, creates the commands and the
        /// five tabs, and reads the upload limit once; the limit is not re-read later, so config
        /// changes after construction are not picked up.
        /// </summary>
        public MyUploadsViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IDialogService dialogService, IAnalyticsService analyticsService)
        {
            _dialogService = dialogService;
            _analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
            _ulEventAggregator = eventAggregator;
            // Must run before the next line, which subscribes on _eventAggregator and would throw
            // on a null aggregator.
            SetEventAgg(Core.Common.Events.Mediator.EventAggregator);

            // Subscribed once for the object's lifetime rather than in LoadedExecute, so the
            // navigation source arrives even while the view is unloaded and is ready before the
            // next load.
            _eventAggregator.GetEvent<SendNavigationDetailsEvent>().Subscribe(SetNavigatedFromPageExecute);

            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            // Can-execute is the inverse of IsMaxUploadQuotaExausted; UpdateWallpaperObject calls
            // RaiseCanExecuteChanged after recomputing quota so the button state follows deletes.
            BrowseCommand = new DelegateCommand(async () => await BrowseCommandExecute(), BrowseCommandCanExecute);
            SignInCommand = new DelegateCommand(SignInCommandExecute);
            LoadUploadGuidelineTextCommand = new DelegateCommand(LoadUploadGuidelineTextCommandExecute);

            //Populate the tab labels
            UserUploadedImgTab.Add(new TabSource() { TabName = Properties.Resources.ShowAll, UserWallpapers = new ObservableCollection<GalleryUploadData>() });
            // The Add order fixes the indexes that PopulateTabs, UpdateTab and UpdateTabData use:
            // 1 published, 2 action required, 3 pending, 4 denied, after Show all at 0.
            UserUploadedImgTab.Add(new TabSource() { TabName = Properties.Resources.PublishedText, UserWallpapers = new ObservableCollection<GalleryUploadData>() });
            UserUploadedImgTab.Add(new TabSource() { TabName = Properties.Resources.ActionRequiredLabel, UserWallpapers = new ObservableCollection<GalleryUploadData>() });
            UserUploadedImgTab.Add(new TabSource() { TabName = Properties.Resources.Pending, UserWallpapers = new ObservableCollection<GalleryUploadData>() });
            UserUploadedImgTab.Add(new TabSource() { TabName = Properties.Resources.DeniedText, UserWallpapers = new ObservableCollection<GalleryUploadData>() });

            _maxGalleryUploadLimit = ImageGalleryConfig.GetGalleryUploadLimit();
        }

        /// <summary>
        /// Sets only the analytics service: commands stay null, the tab list starts empty when
        /// first read and _eventAggregator is null, so anything using those needs SetEventAgg and
        /// the rest supplied first.
        /// </summary>
        public MyUploadsViewModel(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
        }
        #endregion

        public long MaxGalleryUploadLimit { get => _maxGalleryUploadLimit; set => _maxGalleryUploadLimit = value; }
        /// <summary>
        /// Created on first use with the constructor flag set to true and kept for the instance's
        /// lifetime.
        /// </summary>
        internal virtual WallpapersRepository WallpapersRepo
        {
            get
            {
                if (null == _wallpapersRepository)
                {
                    _wallpapersRepository = new WallpapersRepository(true);
                }
                return _wallpapersRepository;
            }
        }
        internal virtual ImageGalleryStore ImageGalleryStoreUploads
        {
            get
            {
                if (_imageGalleryStore == null)
                {
                    _imageGalleryStore = new ImageGalleryStore();
                }
                return _imageGalleryStore;
            }
        }
        /// <summary>
        /// Returns a new repository on every read, with no caching, so each use in this class works
        /// on a fresh instance.
        /// </summary>
        internal virtual WallpaperUploadsLiteRepository WallpaperUploadaLiteRepository
        {
            get
            {
                return new WallpaperUploadsLiteRepository();
            }
        }
        internal virtual ImageGalleryServiceControl ImageGalleryService
        {
            get
            {
                if (_imageGalleryHttpService == null)
                {
                    _imageGalleryHttpService = new ImageGalleryServiceControl();
                }
                return _imageGalleryHttpService;
            }
        }
        /// <summary>
        /// Created on first use; its account, quota and upload-detail calls back the sign-in and
        /// quota logic here.
        /// </summary>
        internal virtual LoginUtil LoginUtility
        {
            get
            {
                if (_loginUtil == null)
                {
                    _loginUtil = new LoginUtil();
                }
                return _loginUtil;
            }
        }
        /// <summary>
        /// Asks LoginUtility for the consumed quota on every read; it may be null, and callers use
        /// ?. so that a null result makes the quota comparison false.
        /// </summary>
        internal virtual OmenUserUploadInfo UserUploadInfo => LoginUtility.GetUserConsumedQuotaDetails();
        public Visibility BrowseLoaderVisibility
        {
            get { return _browseLoaderVisibility; }
            set { _browseLoaderVisibility = value; RaisePropertyChanged(nameof(BrowseLoaderVisibility)); }
        }
        public bool IsUnapproved { get => _isUnapproved; set { _isUnapproved = value; RaisePropertyChanged(nameof(IsUnapproved)); } }
        public string FilePathUpdated
        {
            get { return _fileNameUpdated; }
            set { _fileNameUpdated = value; RaisePropertyChanged(nameof(FilePathUpdated)); }
        }
        /// <summary>
        /// Recomputed on every read: false when signed out, otherwise consumed quota compared with
        /// the limit; the setter's main effect is raising PropertyChanged so bindings re-read this
        /// getter.
        /// </summary>
        public virtual bool IsMaxUploadQuotaExausted
        {
            get
            {
                if (IsUserLoggedIn == false)
                {
                    _isMaxUploadQuotaExausted = false;
                }
                else
                {
                    // Lifted comparison: with consumed 5,000 and limit 5,000 the result is true,
                    // with 4,999 it is false, and a null UserUploadInfo gives null >= limit, which
                    // is false.
                    _isMaxUploadQuotaExausted = (UserUploadInfo?.uploadConsumedQuota >= _maxGalleryUploadLimit);
                }
                return _isMaxUploadQuotaExausted;
            }
            set
            {
                _isMaxUploadQuotaExausted = value;
                RaisePropertyChanged(nameof(IsMaxUploadQuotaExausted));
            }
        }

        public string MyUploadsUploadFailText
        {
            get
            {
                // The limit text comes from ImageGalleryUploadUtil and is formatted into the
                // localized resource string each time the property is read.
                return string.Format(Properties.Resources.MyUploadsUploadFailText, ImageGalleryUploadUtil.GetGalleryUploadLimitInGB());
            }
        }

        public string FileSizeSupportedText
        {
            get
            {
                // Built from ImageUploadMaxSize on each read, so it follows the configured maximum
                // image size.
                return string.Format(Properties.Resources.SupportedFiles, ImageUploadMaxSize);
            }
        }

        public string MyUploadsFreeupStorageText
        {
            get
            {
                return string.Format(Properties.Resources.MyUploadsFreeupStorageText, ImageGalleryUploadUtil.GetGalleryUploadLimitInGB());
            }
        }

        public string LikeCountTextReader { get => _likeCountTextReader; set { _likeCountTextReader = value; RaisePropertyChanged(nameof(LikeCountTextReader)); } }

        public string LikeIconTextReader { get => _likeIconTextReader; set { _likeIconTextReader = value; RaisePropertyChanged(nameof(LikeIconTextReader)); } }

        /// <summary>
        /// Created empty on first read; the constructor fills it through this getter, and the
        /// setter replaces the whole list and notifies bindings.
        /// </summary>
        public ObservableCollection<TabSource> UserUploadedImgTab
        {
            get
            {
                if (_tabSource == null)
                {
                    _tabSource = new ObservableCollection<TabSource>();
                }

                return _tabSource;
            }
            set
            {
                _tabSource = value;
                RaisePropertyChanged(nameof(UserUploadedImgTab));
            }
        }

        public long LikeCount { get => _likeCount; set { _likeCount = value; RaisePropertyChanged(nameof(LikeCount)); } }

        public bool IsUserLiked { get => _isUserLiked; set { _isUserLiked = value; RaisePropertyChanged(nameof(IsUserLiked)); } }

        public bool IsShowAll { get => _isShowAll; set { _isShowAll = value; RaisePropertyChanged(nameof(IsShowAll)); } }

        public bool IsPending { get => _isPending; set { _isPending = value; RaisePropertyChanged(nameof(IsPending)); } }

        public bool IsApproved { get => _isApproved; set { _isApproved = value; RaisePropertyChanged(nameof(IsApproved)); } }

        public bool CanUpdate { get => _canUpdate; set { _canUpdate = value; RaisePropertyChanged(nameof(CanUpdate)); } }

        public bool CanCancel { get => _canCancel; set { _canCancel = value; RaisePropertyChanged(nameof(CanCancel)); } }

        public virtual Visibility SetUploadStatusGridVisibility { get => _setUploadStatusGridVisibility; set { _setUploadStatusGridVisibility = value; RaisePropertyChanged(nameof(SetUploadStatusGridVisibility)); } }

        public Visibility SetLoginMessageGridVisibility { get => _setLoginMessageGridVisibility; set { _setLoginMessageGridVisibility = value; RaisePropertyChanged(nameof(SetLoginMessageGridVisibility)); } }

        public Visibility SetOpacityGridVisibility { get => _setOpacityGridVisibility; set { _setOpacityGridVisibility = value; RaisePropertyChanged(nameof(SetOpacityGridVisibility)); } }

        public Visibility SetNoUploadGridVisibility { get => _setNoUploadGridVisibility; set { _setNoUploadGridVisibility = value; RaisePropertyChanged(nameof(SetNoUploadGridVisibility)); } }

        /// <summary>
        /// Expects ConvertBytes to give a number and a unit separated by a space; the number is
        /// parsed with the current culture and printed back, which drops trailing zeros, for
        /// instance "10.00 MB" becomes "10 MB". Text with fewer than two parts throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string ImageUploadMaxSize
        {
            get
            {
                var fileSizeInFinalForm = Core.Common.Utilities.Utility.ConvertBytes(ImageGalleryConfig.GetSupportedImageSizeInBytes()).Split(' ');
                string size = Convert.ToDouble(fileSizeInFinalForm[0].ToString()).ToString();
                string unit = fileSizeInFinalForm[1];
                // Rejoins the cleaned number and the unit with a single space.
                string finalSize = string.Join(' '.ToString(), new string[] { size.ToString(), unit });
                return finalSize;
            }
        }

        /// <summary>
        /// Set from GalleryStore on each full load and by the login, logout and login-completed
        /// handlers; every upload and like entry point checks it first.
        /// </summary>
        public virtual bool IsUserLoggedIn { get; set; }

        public DelegateCommand LoadedCommand { get; set; }

        public DelegateCommand UnloadedCommand { get; set; }

        public DelegateCommand BrowseCommand { get; set; }

        public DelegateCommand SignInCommand { get; set; }

        public DelegateCommand LoadUploadGuidelineTextCommand { get; set; }

        #region Command Execution
        /// <summary>
        /// Runs each time the view loads: it re-adds event handlers, and only when not returning
        /// from the upload page does it track the view, start the pipe server, check sign-in, load
        /// uploads and check the quota.
        /// </summary>
        internal virtual void LoadedExecute()
        {
            // Unload removes these subscriptions, so every load makes them again.
            _ulEventAggregator.GetEvent<UnifiedOnboardingModalClosedWithSave>().Subscribe(GamerHandleSavedLaunchFlag); //If clicking on browse without gamer handle on my gallery
            _eventAggregator.GetEvent<NavigateFromMultipleUploadNewWallpaperEvent>().Subscribe(NavigateFromMultipleUploadNewWallpaperExecute);
            _eventAggregator.GetEvent<YesDeleteDialogEvent>().Subscribe(YesDeleteDialogExecute);
            _eventAggregator.GetEvent<UploadImageDetailsEvent>().Subscribe(UploadImageDetailsExecute);
            _eventAggregator.GetEvent<LikeUserImageEvent>().Subscribe(LikeCommandExecute_UserImage);
            _eventAggregator.GetEvent<ShowDeleteConfirmationDialogEvent>().Subscribe(DeleteConfirmationShowCommandExecute);
            _eventAggregator.GetEvent<LogoutUtilEvent>().Subscribe(LogoutUtilEventHandler);
            // ShowLoginPopUp also subscribes this handler, but it unsubscribes first, so a login
            // prompt raised during this load does not add a second call.
            _eventAggregator.GetEvent<OCCLoginCompletedEvent>().Subscribe(LoginCompletedExecute);
            // Returning from the upload page skips the rest, so the pipe server from the earlier
            // load stays in place.
            if (_navigatedPage != nameof(UploadNewWallpaperView))
            {
                // Fire-and-forget view tracking; the returned task is not awaited, and ?. skips it
                // when no tracker is set.
                _analyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, AnalyticsConstantsImageGalleryModule.GalleryMyUploadView).ConfigureAwait(false);
                // Reports the tab selected before the last unload, since _selectedTab keeps its
                // value across loads.
                SelectedTabItemGA(_selectedTab);
                // The pipe server is created and started the first time the view is loaded.
                if (_pipeForGalleryPublished == null)
                {
                    // Messages arriving on this pipe are JSON upload records handled by
                    // UpdateMyUploadsOnNoShowNotificationHandler.
                    _pipeForGalleryPublished = new SecurePipeServerV2("IXVEVO.Omen.NoShow.MyUploads", UpdateMyUploadsOnNoShowNotificationHandler, false, 3);
                    _pipeForGalleryPublished.StartServer();
                }

                // Read fresh on each full load, so sign-in changes made while the view was
                // unloaded are picked up here.
                IsUserLoggedIn = GalleryStore.IsUserLoggedIn();
                if (IsUserLoggedIn == true)
                {
                    LoadWallpapers();
                    SetUploadStatusGridVisibility = Visibility.Visible;
                    SetLoginMessageGridVisibility = Visibility.Collapsed;
                }
                else
                {
                    SetUploadStatusGridVisibility = Visibility.Collapsed;
                    SetLoginMessageGridVisibility = Visibility.Visible;
                    // Signed out: the upload area is hidden, the sign-in message shown and the
                    // login prompt raised once through ShowLoginPopUp.
                    ShowLoginPopUp();
                    this.LogInfo("User not allowed to upload without sign in", nameof(LoadedExecute));
                }
                SetOpacityGridVisibility = Visibility.Collapsed;
                // The quota lookup runs on a thread-pool task so the load does not wait for it;
                // the analytics event is sent only when the consumed quota has reached the limit.
                Task.Run(() =>
                {
                    IsMaxUploadQuotaExausted = UserUploadInfo?.uploadConsumedQuota >= _maxGalleryUploadLimit;

                    if (IsMaxUploadQuotaExausted == true)
                    {
                        // The label joins the gallery label name with the limit text after spaces
                        // are removed, for example "5 GB" becomes "5GB".
                        _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.ShowUploadLimitPopup.ToString(), AnalyticsEventLabelNames.Gallery.ToString() + ImageGalleryUploadUtil.GetGalleryUploadLimitInGB().Replace(" ", ""), 0);
                    }
                });
            }
        }
        
        /// <summary>
        /// Removes the handlers added by LoadedExecute and resets tab badges; the pipe server and
        /// the navigation-source subscription stay in place.
        /// </summary>
        internal virtual void UnloadedExecute()
        {
            _eventAggregator.GetEvent<NavigateFromMultipleUploadNewWallpaperEvent>().Unsubscribe(NavigateFromMultipleUploadNewWallpaperExecute);
            _ulEventAggregator.GetEvent<UnifiedOnboardingModalClosedWithSave>().Unsubscribe(GamerHandleSavedLaunchFlag); //If clicking on browse without gamer handle on my gallery
            _eventAggregator.GetEvent<ClosePopUpEvent>().Unsubscribe(CollapsedBackgroundWithOpacity);
            _eventAggregator.GetEvent<YesDeleteDialogEvent>().Unsubscribe(YesDeleteDialogExecute);
            _eventAggregator.GetEvent<LikeUserImageEvent>().Unsubscribe(LikeCommandExecute_UserImage);
            _eventAggregator.GetEvent<CloseDeleteDialogEvent>().Unsubscribe(CollapsedBackgroundWithOpacity);
            _eventAggregator.GetEvent<OCCLoginCompletedEvent>().Unsubscribe(LoginCompletedExecute);
            _eventAggregator.GetEvent<UploadImageDetailsEvent>().Unsubscribe(UploadImageDetailsExecute);
            _eventAggregator.GetEvent<ShowDeleteConfirmationDialogEvent>().Unsubscribe(DeleteConfirmationShowCommandExecute);
            _eventAggregator.GetEvent<LogoutUtilEvent>().Unsubscribe(LogoutUtilEventHandler);
            // Only resets badges to a zero count; the uploaded items stay in the tabs until the
            // next load rebuilds them.
            UserUploadedImgTabUIClear();
        }

        /// <summary>
        /// Shows the empty-state grid when the given tab has no items; tabIndex must be 0 to 4,
        /// otherwise the list indexer throws ArgumentOutOfRangeException.
        /// </summary>
        internal void UpdateNoUploadGridVisibility(int tabIndex)
        {
            SetNoUploadGridVisibility = (UserUploadedImgTab[tabIndex].UserWallpapers.Count > 0) ? Visibility.Collapsed : Visibility.Visible;
        }
        /// <summary>
        /// Reads the limit from config again without changing _maxGalleryUploadLimit.
        /// </summary>
        internal long GetMaxGalleryUploadLimitData()
        {
            return ImageGalleryConfig.GetGalleryUploadLimit();
        }
        /// <summary>
        /// Starts the service fetch on the thread pool first so it overlaps with clearing the tabs
        /// and showing locally stored uploads, then blocks on the result to reconcile and rebuild.
        /// Any failure, including the AggregateException from Result, is caught and written to the
        /// console, leaving whatever tabs were already built.
        /// </summary>
        internal virtual void LoadWallpapers()
        {
            try
            {
                Task<List<WallpaperUploads>> apiImages = Task.Run(() =>
                {
                    return ImageGalleryService.GetAllImagesByUser();
                });

                // When called off the dispatcher thread this clear is queued, and the later queued
                // tab updates run after it in call order.
                OnUIThread(() =>
                {
                    foreach (TabSource tabSource in UserUploadedImgTab)
                    {
                        tabSource.UserWallpapers.Clear();
                    }
                });

                // Local records fill the tabs right away so the user sees something before the
                // service answers.
                UserUploadImageTab(WallpaperUploadaLiteRepository.GetUserWallpapers());
                // Result blocks the calling thread until the background fetch finishes.
                GetWallpapersFromAPI(apiImages.Result);
                UpdateNoUploadGridVisibility(_selectedTab);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error in get user uploaded images API call " + e.Message);
            }
        }

        /// <summary>
        /// Reconciles the local upload store with the service list, then rebuilds the tabs from a
        /// fresh read of that store. A null list means the local records and tab contents are
        /// cleared.
        /// </summary>
        internal virtual void GetWallpapersFromAPI(List<WallpaperUploads> userImages)
        {
            WallpaperUploadsLiteRepository wallpaperUploadsLite = new WallpaperUploadsLiteRepository();
            //Clean up old local data in case API returns something different from local list.
            if (userImages == null)
            {
                DelteImagesLocalDB();
                UserUploadImageTab(userImages);
            }
            else
            {
                // Writes the service list into both the local upload store and the wallpapers
                // repository, so the read on the next line reflects the server's view.
                ImageGalleryUploadUtil.UpdateUserWallpaperInLocalDB(userImages, wallpaperUploadsLite, WallpapersRepo);
            }
            UserUploadImageTab(wallpaperUploadsLite.GetUserWallpapers());
        }

        /// <summary>
        /// Used for a dropped file: when the quota is used up it publishes the failure message
        /// instead of navigating; otherwise it publishes the navigation parameters for the upload
        /// page.
        /// </summary>
        internal void CheckUploadQuotaUploadNewWallpaper(string filePath)
        {
            if (IsMaxUploadQuotaExausted == true)
            {
                _eventAggregator.GetEvent<ErrorInUploadEvent>().Publish(SetUploadFailReason(MyUploadsUploadFailText));
                return;
            }
            var parameters = new NavigationParameters();
            // A failure view model is prepared in advance and passed along under the DATA_CONTEXT
            // key so the upload page can show the limit message itself.
            var dataContext = new UploadFailureViewModel() { UploadFailureTextMsg = MyUploadsUploadFailText, IsFailureDialogVisible = true };
            parameters.Add("DATA_CONTEXT", dataContext);
            parameters.Add("SOURCE_MY_UPLOADS", true);
            // The key strings must match what the UploadNewWallpaperEvent subscriber reads.
            parameters.Add("FILE_PATH", filePath);
            _eventAggregator.GetEvent<UploadNewWallpaperEvent>().Publish(parameters);
        }
        /// <summary>
        /// Runs when the onboarding dialog closes with a save; closeOrSave is not read. It fetches
        /// the account again and resumes the upload that was blocked for a missing gamer handle
        /// only if a handle now exists; being async void, its exceptions are not returned to the
        /// publisher.
        /// </summary>
        internal async void GamerHandleSavedLaunchFlag(bool closeOrSave)
        {
            _accountInfo = await LoginUtility.GetAccountInfo();
            if (_accountInfo != null)
                if (!string.IsNullOrEmpty(_accountInfo.GamerHandle))
                {
                    // _flagValue picks the resumed path: drag and drop re-uses the path stored in
                    // FilePathUpdated, browse re-runs the quota check and file picker request.
                    switch (_flagValue)
                    {
                        case (int)UploadFlag.DRAGDROP_UPLOAD:
                            CheckUploadQuotaUploadNewWallpaper(FilePathUpdated);
                            break;
                        case (int)UploadFlag.BROWSE_UPLOADNG:
                            CheckUploadQuotaBrowseImage();
                            break;
                        default:
                            break;
                    }
                }
        }
        /// <summary>
        /// One repository call for all IDs, so UserUploadImageTab avoids a lookup per item.
        /// </summary>
        internal virtual List<IXVEVO.Omen.Features.Services.Gallery.Common.Models.Wallpaper> GetWallpapersByImageIDList(List<string> imageIdList)
        {
            return WallpapersRepo.GetWallpaperByIDList(imageIdList);
        }

        /// <summary>
        /// Wraps a failure text in a visible failure view model under DATA_CONTEXT, the shape
        /// ErrorInUploadEvent subscribers expect.
        /// </summary>
        internal virtual NavigationParameters SetUploadFailReason(string uploadFailedMsg)
        {
            var parameters = new NavigationParameters();
            var dataContext = new UploadFailureViewModel() { UploadFailureTextMsg = uploadFailedMsg, IsFailureDialogVisible = true };
            parameters.Add("DATA_CONTEXT", dataContext);
            return parameters;
        }

        /// <summary>
        /// Checks run in order: sign-in, then gamer handle, then quota. A missing handle opens
        /// onboarding and records BROWSE_UPLOADNG so GamerHandleSavedLaunchFlag can resume the
        /// browse after the handle is saved.
        /// </summary>
        internal async Task BrowseCommandExecute()
        {
            if (!IsUserLoggedIn)
            {
                ShowLoginPopUp();
                this.LogInfo("User not allowed to browse on upload without sign in", nameof(BrowseCommandExecute));
                return;
            }
            _accountInfo = await LoginUtility.GetAccountInfo();
            // Null account, null handle and empty handle all count as no handle, the same rule as
            // string.IsNullOrEmpty in GamerHandleSavedLaunchFlag.
            if (_accountInfo == null || _accountInfo.GamerHandle == null || _accountInfo.GamerHandle == "")
            {
                _ulEventAggregator.GetEvent<OpenOnboardingDialogArtGalleryUnified>().Publish(); //If clicking on browse without gamer handle on my gallery
                _flagValue = (int)UploadFlag.BROWSE_UPLOADNG;
                this.LogInfo("User not allowed to browse on upload without Gamer Handle", nameof(BrowseCommandExecute));
            }
            else
            {
                CheckUploadQuotaBrowseImage();
            }
        }
        /// <summary>
        /// Shared by the browse command and the onboarding resume path; the quota check is repeated
        /// here because the user may have reached the limit while onboarding was open.
        /// </summary>
        internal void CheckUploadQuotaBrowseImage()
        {
            if (IsMaxUploadQuotaExausted == true)
            {
                _eventAggregator.GetEvent<ErrorInUploadEvent>().Publish(SetUploadFailReason(MyUploadsUploadFailText));
                return;
            }
            NavigationParameters parameters = new NavigationParameters
            {
                { "SOURCE_MY_UPLOADS", true }
            };
            _eventAggregator.GetEvent<BrowseForImageEvent>().Publish(parameters);
        }
        /// <summary>
        /// Re-evaluated only when RaiseCanExecuteChanged is called, so quota changes elsewhere do
        /// not update the button until then.
        /// </summary>
        internal virtual bool BrowseCommandCanExecute()
        {
            return !IsMaxUploadQuotaExausted;
        }

        /// <summary>
        /// Deletes every local upload record, then empties all tabs on the dispatcher thread;
        /// errors while clearing are logged and not rethrown.
        /// </summary>
        internal virtual void DelteImagesLocalDB()
        {
            WallpaperUploadaLiteRepository.DeleteWallpapers();

            OnUIThread(() => //Remove all the uploaded images from the tabs
            {
                try
                {
                    foreach (TabSource tab in UserUploadedImgTab)
                    {
                        tab.UserWallpapers.Clear();
                    }
                }
                catch (Exception e)
                {
                    this.LogError("DelteImagesLocalDB Error in updating User upload Image Tab: " + e.Message);
                }
            });
        }

        /// <summary>
        /// Rebuilds all tabs from a list of upload records: tabs are cleared first, wallpaper
        /// models for the distinct IDs are fetched in one call, and each record becomes a
        /// GalleryUploadData placed by PopulateTabs, with every tab re-sorted after each item. A
        /// record that fails to convert is logged and skipped. Example: A pending, B approved and C
        /// action required give Show all 3 items, Published B, Pending A, and Action required C
        /// with a badge of 1.
        /// </summary>
        internal void UserUploadImageTab(List<WallpaperUploads> wallpaperMetadata)
        {
            OnUIThread(() => //Remove all the uploaded images from the tabs
            {
                foreach (TabSource tab in UserUploadedImgTab)
                {
                    tab.UserWallpapers.Clear();
                }
                SetNoUploadGridVisibility = Visibility.Visible;
            });

            // Distinct stops duplicate IDs in the list from producing duplicate lookups.
            var imageIds = wallpaperMetadata.Select(x => x.ID).Distinct().ToList();
            List<IXVEVO.Omen.Features.Services.Gallery.Common.Models.Wallpaper> wallpaperModels = GetWallpapersByImageIDList(imageIds);

            for (int i = 0; i < wallpaperMetadata.Count; i++)
            {
                var wallpaper = wallpaperMetadata[i];
                try
                {
                    this.LogInfo("@@#@@ UserUploadImageTab -" + wallpaper.ID + ":" + wallpaper.Title + " -> " + wallpaper.State);

                    // new Uri throws UriFormatException on a malformed host, which the catch below
                    // logs before moving to the next record; FirstOrDefault passes null when no
                    // wallpaper model has this ID.
                    var wallpaperModel = ImageGalleryUtility.CreateGalleryUploadData(wallpaper, WallpapersRepo, new Uri(wallpaper.GlobalHost), IsUserLoggedIn, wallpaperModels.FirstOrDefault(x => x.ID == wallpaper.ID));
                    OnUIThread(() =>
                    {
                        PopulateTabs(wallpaperModel, (i == 0));
                        foreach (TabSource tab in UserUploadedImgTab)
                        {
                            tab.SortWallpapers();
                        }
                    });
                }
                catch (Exception e)
                {
                    this.LogError("UserUploadImageTab Error in updating User upload Image Tab: " + e.Message + ": for wallpaper: " + wallpaper.Name + " wallpaper with State: " + wallpaper.State);
                }
            }
        }

        /// <summary>
        /// This method populates the user uploaded images tab.
        /// </summary>
        internal void PopulateTabs(GalleryUploadData wallpaperModel, bool clearAll)
        {
            OnUIThread(() =>
            {
                try
                {
                    if (clearAll)
                    {
                        foreach (TabSource tab in UserUploadedImgTab)
                        {
                            tab.UserWallpapers.Clear();
                        }
                    }

                    // Each state maps to one status tab; a state not listed here is added to Show
                    // all only.
                    switch (wallpaperModel.State)
                    {
                        case PublishingState.APPROVED:
                        case PublishingState.ACTIVE:
                            wallpaperModel.IsApproved = true;
                            UserUploadedImgTab[1].UserWallpapers.Add(wallpaperModel);
                            break;
                        case PublishingState.PENDING:
                        case PublishingState.MANUAL_APPROVAL_NEEDED:
                            wallpaperModel.IsPending = true;
                            UserUploadedImgTab[3].UserWallpapers.Add(wallpaperModel);
                            break;
                        case PublishingState.REJECTED:
                        case PublishingState.DEACTIVATED:
                            wallpaperModel.IsUnapproved = true;
                            UserUploadedImgTab[4].UserWallpapers.Add(wallpaperModel);
                            break;
                        case PublishingState.ACTION_REQUIRED:
                            wallpaperModel.IsActionRequired = true;
                            UserUploadedImgTab[2].UserWallpapers.Add(wallpaperModel);
                            // The badge is rebuilt from the current action-required count after
                            // each add.
                            UserUploadedImgTab[2].BadgeSource = NotificationBadgeHelper.GetNotificationBadge(UserUploadedImgTab[2].UserWallpapers.Count, 9, Brushes.White, Brushes.Red, Brushes.Red, false);
                            break;

                    }
                    // Every item, whatever its state, also goes into Show all.
                    UserUploadedImgTab[0].UserWallpapers.Add(wallpaperModel);
                    UpdateBadgeCountIfNoImageExists();
                    UpdateNoUploadGridVisibility(_selectedTab);
                }
                catch (Exception e)
                {
                    this.LogError("PopulateTabs Error in updating User upload Image Tab: " + e.Message + ": for wallpaper: " + wallpaperModel.Title + " wallpaper with State: " + wallpaperModel.State);
                }
            });
        }
        /// <summary>
        /// Clears the action-required badge to a zero count when that tab is empty; a non-empty
        /// tab's badge is left as set by the adding code.
        /// </summary>
        internal void UpdateBadgeCountIfNoImageExists()
        {
            if (UserUploadedImgTab[2].UserWallpapers != null && !UserUploadedImgTab[2].UserWallpapers.Any())
            {
                UserUploadedImgTab[2].BadgeSource = NotificationBadgeHelper.GetNotificationBadge(UserUploadedImgTab[2].UserWallpapers.Count, 9, Brushes.White, Brushes.Red, Brushes.Red, false);
            }
        }
        /// <summary>
        /// Virtual so a different aggregator can be supplied in place of the shared Mediator one.
        /// </summary>
        internal virtual void SetEventAgg(IEventAggregator eventaggregator)
        {
            _eventAggregator = eventaggregator;
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps repeated calls from stacking handlers. The shared
        /// Constants.LoginViewIsShown flag keeps the login request from being published again while
        /// a prompt is already open; DismissLoginPopUpExecute, LoginCompletedExecute and
        /// LogoutUtilEventHandler clear it.
        /// </summary>
        internal virtual void ShowLoginPopUp()
        {
            _eventAggregator.GetEvent<OCCLoginCompletedEvent>().Unsubscribe(LoginCompletedExecute);
            _eventAggregator.GetEvent<OCCLoginCompletedEvent>().Subscribe(LoginCompletedExecute);
            _eventAggregator.GetEvent<DismissLoginPopUp>().Unsubscribe(DismissLoginPopUpExecute);
            _eventAggregator.GetEvent<DismissLoginPopUp>().Subscribe(DismissLoginPopUpExecute);
            if (!Constants.LoginViewIsShown)
            {
                Constants.LoginViewIsShown = true;
                OmenPubSubEventBase<OCCLoginSelectedEvent, string>.Instance.Publish("NA"); //Launch OCC Login
            }
        }

        /// <summary>
        /// Clears the shared flag so the next sign-in attempt can open the prompt again, and hides
        /// the browse loader.
        /// </summary>
        internal void DismissLoginPopUpExecute()
        {
            Constants.LoginViewIsShown = false;
            BrowseLoaderVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Clears the login-prompt flag on any outcome; on success it shows the upload area, drops
        /// cached upload details so the quota is read fresh, reloads the uploads and recomputes the
        /// quota, sending the limit analytics event when it is reached.
        /// </summary>
        internal virtual void LoginCompletedExecute(OccLoginCompletedEventyPayload obj)
        {
            Constants.LoginViewIsShown = false;
            if (obj.Success)
            {
                IsUserLoggedIn = true;
                SetUploadStatusGridVisibility = Visibility.Visible;
                SetLoginMessageGridVisibility = Visibility.Collapsed;
                // Set to false before the reload so the browse command is not left blocked by the
                // previous account's quota while loading.
                IsMaxUploadQuotaExausted = false;
                LoginUtility?.DeleteUserUploadDetails();
                LoadWallpapers();
                IsMaxUploadQuotaExausted = UserUploadInfo?.uploadConsumedQuota >= _maxGalleryUploadLimit;

                if (IsMaxUploadQuotaExausted == true)
                {
                    _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.ShowUploadLimitPopup.ToString(), AnalyticsEventLabelNames.Gallery.ToString() + ImageGalleryUploadUtil.GetGalleryUploadLimitInGB().Replace(" ", ""), 0);
                }
            }
            this.LogInfo($"GalleryUploadViewModel - User is logged-in = {obj.Success} from {obj.InitiatingControl}");
        }

        /// <summary>
        /// Moves the view to its signed-out layout and clears the quota block; tab items remain,
        /// and only their badges are reset.
        /// </summary>
        internal virtual void LogoutUtilEventHandler()
        {
            Constants.LoginViewIsShown = false;
            UserUploadedImgTabUIClear();
            SetUploadStatusGridVisibility = Visibility.Collapsed;
            SetLoginMessageGridVisibility = Visibility.Visible;
            IsUserLoggedIn = false;
            IsMaxUploadQuotaExausted = false;
            this.LogInfo("User not allowed to upload without sign in", nameof(LogoutUtilEventHandler));
        }
        /// <summary>
        /// This is the callback method for PIPE used for NO Show Notification handling
        /// </summary>
        internal virtual void UpdateMyUploadsOnNoShowNotificationHandler(object msg)
        {
            this.LogInfo($"#GPub# Start NoShowNotificationHandler - {msg}");
            WallpaperUploads payload = JsonConvert.DeserializeObject<WallpaperUploads>((string)msg);
            this.LogInfo("#GPub# Inside NoShowNotificationHandler Processing Wallpaper  - " + payload.ID + " - " + payload.Name);
            OnUIThread(() =>
            {
                UpdateTab(payload);
            });
            WallpaperUploadaLiteRepository.AddWallpaperUploads(payload);
        }
        /// <summary>
        /// Applies one pushed state change. The Show all entry is updated in place, the item is
        /// removed from Pending and Action required unless it is still in that state, and the badge
        /// is refreshed; the target tab entry is then built in the background. Example: pending to
        /// approved updates Show all, removes from Pending, leaves Action required unchanged, then
        /// adds to Published.
        /// </summary>
        internal virtual void UpdateTab(WallpaperUploads wallpaperUploads)
        {
            UserUploadedImgTab[0].ModifyWallpaperDetails(wallpaperUploads.ID, wallpaperUploads.State, wallpaperUploads.LikeCount, wallpaperUploads.IsUserLiked);
            if (wallpaperUploads.State != PublishingState.PENDING && wallpaperUploads.State != PublishingState.MANUAL_APPROVAL_NEEDED)
            {
                UserUploadedImgTab[3].DeleteImage(wallpaperUploads.ID);
            }
            if (wallpaperUploads.State != PublishingState.ACTION_REQUIRED)
            {
                UserUploadedImgTab[2].DeleteImage(wallpaperUploads.ID);
                UserUploadedImgTab[2].BadgeSource = NotificationBadgeHelper.GetNotificationBadge(UserUploadedImgTab[2].UserWallpapers.Count, 9, Brushes.White, Brushes.Red, Brushes.Red, false);
            }
            Task.Run(() =>
            {
                UpdateTabFetchImage(wallpaperUploads);
            });

        }

        /// <summary>
        /// Builds the display data off the dispatcher thread, since it reads the repository, and
        /// hands it back there for the tab change; pending states need nothing, as the item is
        /// already in Pending.
        /// </summary>
        internal virtual void UpdateTabFetchImage(WallpaperUploads wallpaperUploads)
        {
            GalleryUploadData uploadedImageData = null;
            switch (wallpaperUploads.State)
            {
                case PublishingState.ACTIVE:
                case PublishingState.APPROVED:
                case PublishingState.DEACTIVATED:
                case PublishingState.REJECTED:
                case PublishingState.ACTION_REQUIRED:
                    // The new Uri call throws on a malformed host; this runs inside Task.Run, so
                    // such an exception is not observed by UpdateTab.
                    uploadedImageData = ImageGalleryUtility.CreateGalleryUploadData(wallpaperUploads, WallpapersRepo, new Uri(wallpaperUploads.GlobalHost), IsUserLoggedIn);
                    OnUIThread(() =>
                    {
                        UpdateTabData(wallpaperUploads, uploadedImageData);
                    });
                    break;
                case PublishingState.PENDING:
                case PublishingState.MANUAL_APPROVAL_NEEDED:
                    break;
            }
        }

        /// <summary>
        /// Adds the rebuilt item to its status tab; moving to rejected or deactivated also removes
        /// it from Published, and action required refreshes the badge. All tabs are then re-sorted
        /// and the empty-state grid re-checked.
        /// </summary>
        internal virtual void UpdateTabData(WallpaperUploads wallpaperUploads, GalleryUploadData uploadedImageData)
        {
            switch (wallpaperUploads.State)
            {
                case PublishingState.ACTIVE:
                case PublishingState.APPROVED:
                    UserUploadedImgTab[1].UserWallpapers.Add(uploadedImageData);
                    break;
                case PublishingState.DEACTIVATED:
                case PublishingState.REJECTED:
                    UserUploadedImgTab[4].UserWallpapers.Add(uploadedImageData);
                    UserUploadedImgTab[1].DeleteImage(wallpaperUploads.ID);
                    break;
                case PublishingState.ACTION_REQUIRED:
                    UserUploadedImgTab[2].UserWallpapers.Add(uploadedImageData);
                    UserUploadedImgTab[2].BadgeSource = NotificationBadgeHelper.GetNotificationBadge(UserUploadedImgTab[2].UserWallpapers.Count, 9, Brushes.White, Brushes.Red, Brushes.Red, false);
                    break;

            }
            foreach (TabSource tab in UserUploadedImgTab)
            {
                tab.SortWallpapers();
            }
            UpdateNoUploadGridVisibility(_selectedTab);
        }

        /// <summary>
        /// Sets a zero-count badge on every non-empty tab without removing any items.
        /// </summary>
        internal virtual void UserUploadedImgTabUIClear()
        {
            foreach (TabSource tab in UserUploadedImgTab)
            {
                if (tab.UserWallpapers.Count > 0)
                {
                    tab.BadgeSource = NotificationBadgeHelper.GetNotificationBadge(0, 9, Brushes.White, Brushes.Red, Brushes.Red, false);
                }
            }
        }

        /// <summary>
        /// Returning from a multi-image upload triggers a full reload so the new uploads appear.
        /// </summary>
        internal virtual void NavigateFromMultipleUploadNewWallpaperExecute()
        {
            LoadWallpapers();
        }

        /// <summary>
        /// Same lazy instance as ImageGalleryStoreUploads, since both use _imageGalleryStore.
        /// </summary>
        internal virtual ImageGalleryStore GalleryStore
        {
            get
            {
                if (_imageGalleryStore == null)
                {
                    _imageGalleryStore = new ImageGalleryStore();
                }
                return _imageGalleryStore;
            }
        }

        /// <summary>
        /// Hides the dimming overlay shown while a details or delete dialog is open.
        /// </summary>
        internal virtual void CollapsedBackgroundWithOpacity()
        {
            SetOpacityGridVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Only stores the page name; LoadedExecute acts on it at the next load.
        /// </summary>
        internal void SetNavigatedFromPageExecute(string navigationPage)
        {
            _navigatedPage = navigationPage;
        }

        /// <summary>
        /// Update the last selected tab index and submit analytics.
        /// </summary>
        /// <param name="selectedTab"></param>
        public void SubmitSelectedTabItemAnalytics(int selectedTab)
        {
            _selectedTab = selectedTab;
            UpdateNoUploadGridVisibility(_selectedTab);
            switch ((TabNames)selectedTab)
            {
                default:
                    break;
                case TabNames.SHOWALL:
                    _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.Click.ToString(), AnalyticsEventLabelNames.Gallery_Upload_ShowAllTab.ToString(), 0);
                    _analyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, AnalyticsConstantsImageGalleryModule.GalleryUploadShowAll).ConfigureAwait(false);
                    break;
                case TabNames.APPROVED:
                    _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.Click.ToString(), AnalyticsEventLabelNames.Gallery_Upload_PublishedTab.ToString(), 0);
                    _analyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, AnalyticsConstantsImageGalleryModule.GalleryUploadApproved).ConfigureAwait(false);
                    break;
                case TabNames.PENDING:
                    _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.Click.ToString(), AnalyticsEventLabelNames.Gallery_Upload_PendingTab.ToString(), 0);
                    _analyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, AnalyticsConstantsImageGalleryModule.GalleryUploadPending).ConfigureAwait(false);
                    break;
                case TabNames.REJECTED:
                    _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.Click.ToString(), AnalyticsEventLabelNames.Gallery_Upload_DeniedTab.ToString(), 0);
                    _analyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, AnalyticsConstantsImageGalleryModule.GalleryUploadUnapproved).ConfigureAwait(false);
                    break;
                case TabNames.ACTION_REQUIRED:
                    _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.Click.ToString(), AnalyticsEventLabelNames.Gallery_Upload_ActionRequiredTab.ToString(), 0);
                    _analyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, AnalyticsConstantsImageGalleryModule.GalleryUploadActionRequired).ConfigureAwait(false);
                    break;
            }
        }

        //Updates on the last selected tab.
        public void SelectedTabItemGA(int selectedTab)
        {
            // Unlike SubmitSelectedTabItemAnalytics this sends only the view tracking, with no
            // click event and no change to _selectedTab.
            switch ((TabNames)selectedTab)
            {
                default:
                    break;
                case TabNames.SHOWALL:
                    _analyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, AnalyticsConstantsImageGalleryModule.GalleryUploadShowAll).ConfigureAwait(false);
                    break;
                case TabNames.APPROVED:
                    _analyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, AnalyticsConstantsImageGalleryModule.GalleryUploadApproved).ConfigureAwait(false);
                    break;
                case TabNames.PENDING:
                    _analyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, AnalyticsConstantsImageGalleryModule.GalleryUploadPending).ConfigureAwait(false);
                    break;
                case TabNames.REJECTED:
                    _analyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, AnalyticsConstantsImageGalleryModule.GalleryUploadUnapproved).ConfigureAwait(false);
                    break;
                case TabNames.ACTION_REQUIRED:
                    _analyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, AnalyticsConstantsImageGalleryModule.GalleryUploadActionRequired).ConfigureAwait(false);
                    break;
            }
        }
        

        /// <summary>
        /// Same sign-in and gamer-handle gates as browse; a missing handle stores the dropped path
        /// in FilePathUpdated and sets DRAGDROP_UPLOAD so the upload resumes after onboarding. The
        /// loader is hidden after either branch but not on the signed-out return; being async void,
        /// exceptions are not returned to the caller.
        /// </summary>
        public async void DropCompleteExecute(string filePath)
        {
            if (!IsUserLoggedIn)
            {
                ShowLoginPopUp();
                this.LogInfo("User not allowed to drag on upload without sign in", nameof(DropCompleteExecute));
                return;
            }
            _accountInfo = await LoginUtility.GetAccountInfo();
            if (_accountInfo == null || _accountInfo.GamerHandle == null || _accountInfo.GamerHandle == "")
            {
                _ulEventAggregator.GetEvent<OpenOnboardingDialogArtGalleryUnified>().Publish(); //If dropping an image without gamer handle on my gallery
                _flagValue = (int)UploadFlag.DRAGDROP_UPLOAD;
                FilePathUpdated = filePath;
                this.LogInfo("User not allowed to browse on upload without Gamer Handle", nameof(DropCompleteExecute));
            }
            else
            {
                CheckUploadQuotaUploadNewWallpaper(filePath);
            }
            BrowseLoaderVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Without a gamer handle this returns with no onboarding prompt; otherwise it publishes
        /// the dropped paths on _ulEventAggregator without a quota check here.
        /// </summary>
        public async Task DropMultipleImageCompleteExecute(string[] filesPath)
        {
            if (!IsUserLoggedIn)
            {
                ShowLoginPopUp();
                this.LogInfo("User not allowed to drag on upload without sign in", nameof(DropMultipleImageCompleteExecute));
                return;
            }
            _accountInfo = await LoginUtility.GetAccountInfo();
            if (_accountInfo == null || _accountInfo.GamerHandle == null || _accountInfo.GamerHandle == "")
            {
                return;
            }
            _ulEventAggregator.GetEvent<DropMultipleImageUploadEvent>().Publish(filesPath);
        }

        /// <summary>
        /// Remembers the item, records a details-click event for pending, active and rejected
        /// states only, then dims the page and opens the details dialog with the item under the
        /// GalleryUploadDataObj key.
        /// </summary>
        internal virtual void UploadImageDetailsExecute(GalleryUploadData obj)
        {
            _galleryUploadData = obj;
            switch (_galleryUploadData.State)
            {
                case PublishingState.PENDING:
                case PublishingState.MANUAL_APPROVAL_NEEDED:
                    _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.ViewDetailsClick.ToString(), AnalyticsEventLabelNames.Gallery_Upload_PendingTab.ToString(), 0);
                    break;
                case PublishingState.ACTIVE:
                    _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.ViewDetailsClick.ToString(), AnalyticsEventLabelNames.Gallery_Upload_PublishedTab.ToString(), 0);
                    break;
                case PublishingState.REJECTED:
                    _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.ViewDetailsClick.ToString(), AnalyticsEventLabelNames.Gallery_Upload_DeniedTab.ToString(), 0);
                    break;
            }
            SetOpacityGridVisibility = Visibility.Visible;
            var dialogParameters = new DialogParameters();
            dialogParameters.Add("GalleryUploadDataObj", _galleryUploadData);
            _dialogService.ShowDialog(nameof(WallpaperDetailsShellDialog), dialogParameters, null);
        }

        /// <summary>
        /// Like or unlike the current image.
        /// </summary>
        /// <param name="galleryUploadData"></param>
        internal void LikeCommandExecute_UserImage(GalleryUploadData galleryUploadData)
        {
            this.LogInfo("LikeLog LikeCommandExecute_UserImage: Start");

            // User must login firstly.
            if (!IsUserLoggedIn)
            {
                OmenPubSubEventBase<Core.UI.Common.Events.OCCLoginSelectedEvent, string>.Instance.Publish("NA"); //Launch OCC Login
                this.LogInfo("LikeLog LikeCommandExecute_UserImage: User is not logged-in to OGH.");
                return;
            }

            // The originals are kept so a null service answer can restore the item's like count
            // and status.
            long originalLikeCount = galleryUploadData.LikeCount;
            bool orginalUserLike = galleryUploadData.IsUserLiked;
            // Optimistic toggle before the service call: 4 likes unliked becomes liked with 5;
            // unliking at 0 flips the status but leaves the count at 0.
            galleryUploadData.IsUserLiked = !galleryUploadData.IsUserLiked;

            if (galleryUploadData.IsUserLiked)
            {
                galleryUploadData.LikeCount = galleryUploadData.LikeCount + 1;
                this.LogInfo($"LikeLog {nameof(LikeCommandExecute_UserImage)}: Liked image {galleryUploadData.ID}, total like count is {galleryUploadData.LikeCount}.");
            }
            else if (galleryUploadData.LikeCount > 0)
            {
                galleryUploadData.LikeCount = galleryUploadData.LikeCount - 1;
                this.LogInfo($"LikeLog {nameof(LikeCommandExecute_UserImage)}: Unliked image {galleryUploadData.ID}, total like count is {galleryUploadData.LikeCount}.");
            }

            try
            {
                // The service call runs on the thread pool; the two continuations below split
                // success and fault, and a cancelled task runs neither.
                Task<ImageLikeCountMetadata> likeTask = Task<ImageLikeCountMetadata>.Run(() =>
                {
                    return ImageGalleryService.ImageLikeCount(galleryUploadData.ID, galleryUploadData.IsUserLiked.ToString());
                });
                likeTask.ContinueWith((t) =>
                  {
                      ImageLikeCountMetadata imageLikes = t.Result;
                      if (imageLikes != null)
                      {
                          // On success the server's status and count replace the optimistic values
                          // in the repositories and in every tab.
                          UpdateLikes(galleryUploadData.ID, imageLikes.LikeStatus, imageLikes.LikeCount);
                          this.LogInfo($"LikeLog {nameof(LikeCommandExecute_UserImage)}: OnlyOnRanToCompletion, updated total like count is {imageLikes.LikeCount}.");
                      }
                      else
                      {
                          // A null answer reverts only the item object; the repositories keep
                          // their earlier values.
                          galleryUploadData.LikeCount = originalLikeCount;
                          galleryUploadData.IsUserLiked = orginalUserLike;
                          this.LogInfo("LikeLog LikeCommandExecute_UserImage: imageLikes is null hence like count and like status not incremented.");
                      }
                  }, TaskContinuationOptions.OnlyOnRanToCompletion);
                likeTask.ContinueWith((_) =>
                  {
                      // On fault the optimistic values are saved as if the call had succeeded.
                      UpdateLikes(galleryUploadData.ID, galleryUploadData.IsUserLiked, galleryUploadData.LikeCount);
                      this.LogInfo($"LikeLog {nameof(LikeCommandExecute_UserImage)}: OnlyOnFaulted, updated total like count is {galleryUploadData.LikeCount}.");
                  }, TaskContinuationOptions.OnlyOnFaulted);
            }
            catch (Exception e)
            {
                // Catches only exceptions thrown while starting the task or adding continuations,
                // not failures of the service call itself.
                Console.WriteLine("LikeLog LikeCommandExecute_UserImage:Image like failed with the exception " + e.Message);
                galleryUploadData.LikeCount = originalLikeCount;
                galleryUploadData.IsUserLiked = orginalUserLike;
            }

            RaisePropertyChanged("IsHighlightLike");
            RaisePropertyChanged(nameof(LikeCount));
        }

        /// <summary>
        /// Writes the like state to the wallpapers repository and to the local upload record, which
        /// is read, changed and saved back. It then updates the matching entry in every tab on the
        /// dispatcher thread, since the same item appears in Show all and in its status tab.
        /// </summary>
        internal void UpdateLikes(string id, bool likeStatus, long likeCount)
        {
            WallpaperUploadsLiteRepository wallpaperUploadsRepository = new WallpaperUploadsLiteRepository();

            WallpapersRepo.HasUserLikedAndUpdateCount(id, likeStatus, likeCount);

            var wallpaperUploadObj = wallpaperUploadsRepository.GetUserWallpaperByid(id);
            wallpaperUploadObj.LikeCount = likeCount;
            wallpaperUploadObj.IsUserLiked = likeStatus;
            wallpaperUploadsRepository.AddWallpaperUploads(wallpaperUploadObj);

            OnUIThread(() =>
            {
                foreach (TabSource tab in UserUploadedImgTab)
                {
                    tab.ModifyWallpaperDetails(wallpaperUploadObj.ID, wallpaperUploadObj.State, likeCount, likeStatus);
                }
            });
        }

        internal virtual void SignInCommandExecute()
        {
            if (!IsUserLoggedIn)
                ShowLoginPopUp();
        }
        /// <summary>
        /// UseShellExecute lets the operating system open the rules URL with its default handler.
        /// </summary>
        internal virtual void LoadUploadGuidelineTextCommandExecute()
        {
            _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.UploadGuidelineClick.ToString(), AnalyticsEventLabelNames.UploadGuideline.ToString(), 0);
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ImageGalleryConfig.GetGalleryRulesURL()) { UseShellExecute = true });
        }

        #endregion

        /// <summary>
        /// Runs the action inline when already on the dispatcher thread, otherwise queues it with
        /// BeginInvoke. Callers here do not await the returned task, so off-thread callers continue
        /// before the action runs; Application.Current must be non-null.
        /// </summary>
        private async Task OnUIThread(Action action)
        {
            if (Application.Current.Dispatcher.Thread == Thread.CurrentThread)
                action();
            else
                await Application.Current.Dispatcher.BeginInvoke(action);
        }
        /// <summary>
        /// Stores the item for YesDeleteDialogExecute and dims the page while the delete dialog is
        /// open.
        /// </summary>
        internal virtual void DeleteConfirmationShowCommandExecute(GalleryUploadData obj)
        {
            SetOpacityGridVisibility = Visibility.Visible;
            _galleryUploadData = obj;
            _dialogService.ShowDialog(nameof(DeleteShellDialog), null, null);
        }

        /// <summary>
        /// Removes the item from every tab first, then deletes it in the background. ID, size and
        /// state are copied to locals so a later change to _galleryUploadData does not affect the
        /// delete.
        /// </summary>
        internal virtual void YesDeleteDialogExecute()
        {
            try
            {
                this.LogInfo("Image delete called. Id : " + _galleryUploadData.ID);
                OnUIThread(() =>
                {
                    foreach (TabSource tab in UserUploadedImgTab)
                    {
                        tab.DeleteImage(_galleryUploadData.ID);
                        // The action-required tab is found by its localized label rather than by
                        // index, and its badge is recounted after removal.
                        if (tab.TabName == Properties.Resources.ActionRequiredLabel)
                        {
                            tab.BadgeSource = NotificationBadgeHelper.GetNotificationBadge(tab.UserWallpapers.Count, 9, Brushes.White, Brushes.Red, Brushes.Red, false);
                        }
                    }
                });

                String itemId = _galleryUploadData.ID;
                long itemSize = _galleryUploadData.Size;
                string state = _galleryUploadData.State;
                Task.Run(() =>
                {
                    this.LogInfo("Image delete called. Id : " + itemId);
                    // Snapshot of the local record taken before deletion, so it can be written
                    // back if the server delete fails.
                    var wallpaperUpload = new WallpaperUploadsLiteRepository().GetUserWallpaperByid(itemId);
                    var result = WallpapersRepo.Delete(new List<string>() { itemId });
                    // Local records and quota are updated before the server call; a failed server
                    // delete undoes them in the else branch, but the tabs are not repopulated.
                    UpdateWallpaperObject(OmenUserActions.Delete_Complete, itemId, itemSize);
                    if (ImageGalleryService.DeleteImage(itemId))
                    {
                        this.LogInfo($"{itemId} is deleted from WallpaperUploadsLiteRepository. Result:{result}");
                        switch (state)
                        {
                            case PublishingState.PENDING:
                            case PublishingState.MANUAL_APPROVAL_NEEDED:
                                // Pending and manual-approval deletes share the literal label,
                                // while active and rejected use WallPaperState names.
                                _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.DeleteClick.ToString(), "UnderReview", 0);
                                break;
                            case PublishingState.ACTIVE:
                                _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.DeleteClick.ToString(), WallPaperState.APPROVED.ToString(), 0);
                                break;
                            case PublishingState.REJECTED:
                                _analyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.DeleteClick.ToString(), WallPaperState.REJECTED.ToString(), 0);
                                break;
                        }
                        this.LogInfo("Image deleted successfully. Id : " + itemId);
                    }
                    else
                    {
                        UpdateWallpaperObject(OmenUserActions.Upload_Complete, itemId, itemSize, wallpaperUpload);
                        this.LogInfo("Image delete failed. Id : " + itemId);
                    }
                });
            }
            catch (Exception ex)
            {
                this.LogInfo("Exception Occurred in YesDeleteDialogExecute - " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Passes the item's size and the action to LoginUtility for the quota figures, then
        /// removes or restores the local record. It always hides the overlay, recomputes the quota
        /// flag and re-evaluates the browse command, so the button re-enables once a delete brings
        /// usage below the limit.
        /// </summary>
        internal virtual void UpdateWallpaperObject(OmenUserActions omenUserActions, string itemId, long itemSize, WallpaperUploads wallpaperUpload = null)
        {
            if (omenUserActions == OmenUserActions.Delete_Complete)
            {
                LoginUtility.UpdateUserUploadDetails(itemSize, omenUserActions);
                var result = WallpaperUploadaLiteRepository.DeleteWallpaperById(itemId);
                this.LogInfo($"{itemId} is deleted from WallpaperUploadaLiteRepository. Result:{result}");
                UpdateNoUploadGridVisibility(_selectedTab);
            }
            else //CANCEL
            {
                //Readd images only in case of failed to delete to server.
                WallpaperUploadaLiteRepository.AddWallpaperUploads(wallpaperUpload);
                LoginUtility.UpdateUserUploadDetails(itemSize, omenUserActions);
            }
            //Close popup
            SetOpacityGridVisibility = Visibility.Collapsed;
            IsMaxUploadQuotaExausted = (UserUploadInfo?.uploadConsumedQuota >= _maxGalleryUploadLimit);
            BrowseCommand.RaiseCanExecuteChanged();
        }
    }
}
