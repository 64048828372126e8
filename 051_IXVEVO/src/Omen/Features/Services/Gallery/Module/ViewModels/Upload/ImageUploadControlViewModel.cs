/*
 * Backs the gallery's upload panel by choosing which view the upload sub-region shows and moving
 * between those views as events arrive. LoadedExecute does nothing until NeedLoaded is true. It
 * then registers four views (only on the first load in the process), makes sure the cache folders
 * exist, picks a start view, subscribes to the navigation events that UnloadedExecute later
 * removes, and checks the network at once. Each tracked navigation stores a view name and its
 * parameters in _lastNavigationView and _lastNavigationParameters, and a network change or leaving
 * the upload-new view navigates back to that pair. Browsing or dropping files either sends one
 * path to the upload-new view or validates many files and hands the valid ones to
 * MultipleUploadViewModel.
 */
using ImageGalleryCommonLib.Utils;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    /// <summary>
    /// Upload image view model class. This class encapsulates the business logic of the upload view.
    /// </summary>
    public class ImageUploadControlViewModel : BindableBase, IRegionMemberLifetime
    {
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Name of the last view recorded by TrackLastNavigatedView. It is null until LoadedExecute
        /// picks a start view, and OnNetworkChange and NavigateFromUploadNewWallpaperExecute
        /// navigate back to it.
        /// </summary>
        internal string _lastNavigationView;
        /// <summary>
        /// Parameters paired with _lastNavigationView. They are null for MyUploadsPage and
        /// UploadNewWallpaperView and carry EDIT_OBJECT for EditUpload.
        /// </summary>
        private NavigationParameters _lastNavigationParameters;
        /// <summary>
        /// If this field is assigned before the first read of WallpaperUploadsRepository, the lazy
        /// getter returns the assigned instance and never creates its own. The same holds for
        /// _imageGalleryStore.
        /// </summary>
        internal WallpaperUploadsLiteRepository _wallpaperUploadsRepository;
        private WallpapersRepository _wallpapersRepository;
        internal ImageGalleryStore _imageGalleryStore;
        private LoginUtil _loginUtil;
        private Visibility _browseLoaderVisibility = Visibility.Collapsed;
        private int _contentControlZIndex = 1;
        private Visibility _uploadMainViewVisibility;
        /// <summary>
        /// Created in the constructor. Its shown and hidden callbacks switch
        /// UploadMainViewVisibility, so the main upload view and the multi-upload view are not
        /// visible at the same time.
        /// </summary>
        public MultipleUploadViewModel MultipleUploadViewModel { get; private set; }


        public virtual bool SearchFeatureFlag
        {
            get { return FeatureToggle.Instance.ShouldEnableGallerySearch(); }
        }

        /// <summary>
        /// Creates new instance of ImageUploadControlViewModel
        /// </summary>
        public ImageUploadControlViewModel(IRegionManager regionManager, IDialogService dialogService, IAnalyticsService analyticsService)
        {
            _regionManager = regionManager;
            // The aggregator comes from the static Mediator, not from injection, so every
            // subscription here shares that single instance.
            _eventAggregator = Mediator.EventAggregator;
            _dialogService = dialogService;
            MultipleUploadViewModel = new MultipleUploadViewModel(dialogService, _eventAggregator, analyticsService);
            MultipleUploadViewModel.OnHidden += () => { UploadMainViewVisibility = Visibility.Visible; };
            // This is assigned with =, unlike the += on OnHidden, so it replaces any callback
            // already held in OnShown.
            MultipleUploadViewModel.OnShown = () => { UploadMainViewVisibility = Visibility.Collapsed; };
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            // Made once per instance in the constructor. Unlike the subscriptions in
            // LoadedExecute, UnloadedExecute does not remove it.
            _eventAggregator.GetEvent<DropMultipleImageUploadEvent>().Subscribe(async (files) =>
            {
                BrowseLoaderVisibility = Visibility.Visible;
                // HandleMultipleImages catches and logs every exception, so the next line always
                // runs and the loader is hidden even when validation fails.
                await HandleMultipleImages(files);
                BrowseLoaderVisibility = Visibility.Collapsed;
            });
        }
        #region Properties

        /// <summary>
        /// Created on first access and reused afterwards. It is virtual, so a subclass can supply a
        /// different instance.
        /// </summary>
        internal virtual LoginUtil loginUtil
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
        internal virtual WallpaperUploadsLiteRepository WallpaperUploadsRepository
        {
            get
            {
                if (_wallpaperUploadsRepository == null)
                {
                    _wallpaperUploadsRepository = new WallpaperUploadsLiteRepository();
                }
                return _wallpaperUploadsRepository;
            }
        }

        internal virtual WallpapersRepository WallpapersRepo
        {
            get
            {
                if (_wallpapersRepository == null)
                {
                    // Unlike the other lazy properties, this repository is constructed with the
                    // argument true.
                    _wallpapersRepository = new WallpapersRepository(true);
                }
                return _wallpapersRepository;
            }
        }

        internal ImageGalleryStore ImageGalleryStoreUploads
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

        public Visibility BrowseLoaderVisibility
        {
            get
            {
                return _browseLoaderVisibility;
            }
            set
            {
                this._browseLoaderVisibility = value;
                RaisePropertyChanged("BrowseLoaderVisibility");
            }
        }

        /// <summary>
        /// Recomputed on every read. The resource text is formatted with the gallery upload limit
        /// expressed in GB.
        /// </summary>
        public string MyUploadsUploadFailText => string.Format(Properties.Resources.MyUploadsUploadFailText, ImageGalleryUploadUtil.GetGalleryUploadLimitInGB());
        public virtual int ContentControlZIndex
        {
            get
            {
                return _contentControlZIndex;
            }
            set
            {
                _contentControlZIndex = value;
                RaisePropertyChanged(nameof(ContentControlZIndex));
            }
        }
        public Visibility UploadMainViewVisibility
        {
            get { return _uploadMainViewVisibility; }
            set { SetProperty(ref _uploadMainViewVisibility, value); }
        }
        #endregion Properties


        /// <summary>
        /// Calls GetUserConsumedQuotaDetails on every read, so each access fetches the quota
        /// details again.
        /// </summary>
        internal virtual OmenUserUploadInfo omenUserUploadInfo => loginUtil.GetUserConsumedQuotaDetails();

        public DelegateCommand LoadedCommand { get; set; }

        public DelegateCommand UnloadedCommand { get; set; }

        #region Commands

        /// <summary>
        /// A gate on LoadedExecute. While it is false, the Loaded command does nothing, including
        /// subscribing to events.
        /// </summary>
        internal bool NeedLoaded { get; set; } = false;

        /// <summary>
        /// Returning false tells the Prism region to remove this view once it is navigated away
        /// from, instead of keeping it alive.
        /// </summary>
        public bool KeepAlive => false;

        internal virtual void LoadedExecute()
        {
            if (!NeedLoaded)
                return;
            // The flag is static and shared by every instance. The four views are added to the
            // sub-region only on the first load in the process, and SetRegionValue clears the flag
            // first so later loads skip this block.
            if (Add_regions_first_time)
            {
                SetRegionValue();

                _regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, new MyUploadsPage());
                _regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, new UploadNewWallpaperView());
                _regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, new NetworkConnectionErrorView());
                _regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, new UploadNotificationView());
        }
            ContentControlZIndex = 1;
            CreateCacheDirectory();
            // Priority order for the start view: a pending upload-new request comes first, then a
            // pending action-required image id opens its editor, and otherwise MyUploadsPage is
            // shown.
            if (ImageGalleryUtility.LoadUploadnewWallpaper)
            {
                TrackLastNavigatedView("UploadNewWallpaperView", null);
                _eventAggregator.GetEvent<SendNavigationDetailsEvent>().Publish("UploadNewWallpaperView");
                _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, _lastNavigationView, _lastNavigationParameters);

            }
            else if (!string.IsNullOrEmpty(ImageGalleryConstants.ActionRequiredImageId))
            {
                TrackLastNavigatedView("MyUploadsPage", null);
                // If the image id is not found, tracking stays at MyUploadsPage and nothing is
                // requested here. The NetworkStatusChangedExecute call at the end of this method
                // then navigates there when online.
                NavigateToEditUpload();
            }
            else
            {
                TrackLastNavigatedView("MyUploadsPage", null);
                _eventAggregator.GetEvent<SendNavigationDetailsEvent>().Publish("MyUploadsPage");
                _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, _lastNavigationView, _lastNavigationParameters);

            }
            // Subscribed with ThreadOption.UIThread because the handler calls RequestNavigate.
            SubscribeNetworkChange(ThreadOption.UIThread);

            _eventAggregator.GetEvent<UploadNewWallpaperEvent>().Subscribe(UploadNewWallpaperExecute);
            _eventAggregator.GetEvent<EditImageDetailsEvent>().Subscribe(EditImageDetailsExecute);
            _eventAggregator.GetEvent<NavigateFromUploadNewWallpaperEvent>().Subscribe(NavigateFromUploadNewWallpaperExecute);
            _eventAggregator.GetEvent<NavigateFromEditWallpaperEvent>().Subscribe(NavigateFromEditWallpaperExecute);
            _eventAggregator.GetEvent<GotoMyUploadPageEvent>().Subscribe(GotoMyUploadPageExecute);
            _eventAggregator.GetEvent<ErrorInUploadEvent>().Subscribe(ErrorInUploadExecute);
            _eventAggregator.GetEvent<BrowseForImageEvent>().Subscribe(BrowseForImageExecute, ThreadOption.UIThread);
            // Applies the current connectivity at once. When online, the tracked view is requested
            // again. When offline, the region switches to NetworkConnectionErrorView.
            NetworkStatusChangedExecute();
        }

        /// <summary>
        /// Looks up the upload for the pending action-required id. If found, it builds the
        /// EDIT_OBJECT payload, clears the pending id and navigates to EditUpload. If not found,
        /// nothing happens and the id is left set.
        /// </summary>
        internal void NavigateToEditUpload()
        {
            WallpaperUploads wallpaperUploadLite = GetUserWallpaperByid(ImageGalleryConstants.ActionRequiredImageId);
            if (wallpaperUploadLite != null)
            {
                NavigationParameters navigationParameters = new NavigationParameters();
                // GlobalHost must be a valid absolute URI string, because the Uri constructor
                // throws on null or malformed input.
                navigationParameters.Add("EDIT_OBJECT", ImageGalleryUtility.CreateGalleryUploadData(wallpaperUploadLite, WallpapersRepo, new Uri(wallpaperUploadLite.GlobalHost), ImageGalleryStoreUploads.IsUserLoggedIn()));
                // Cleared before navigating so that a later load does not open the same editor
                // again.
                ImageGalleryUtility.ResetActionRequiredImageId();
                TrackLastNavigatedView("EditUpload", navigationParameters);
                _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, _lastNavigationView, _lastNavigationParameters);

            }
        }

        internal virtual WallpaperUploads GetUserWallpaperByid(string actionRequiredImageId)
        {
            return WallpaperUploadsRepository.GetUserWallpaperByid(actionRequiredImageId);
        }

        /// <summary>
        /// Only records the pair. The callers issue RequestNavigate themselves, usually right
        /// afterwards, using these same fields.
        /// </summary>
        internal void TrackLastNavigatedView(string view, NavigationParameters navigationParameters)
        {
            _lastNavigationView = view;
            _lastNavigationParameters = navigationParameters;
        }

        /// <summary>
        /// Creates the preview-thumbnail folder and the temp folder if either is missing.
        /// Directory.CreateDirectory also creates any missing parent folders.
        /// </summary>
        internal virtual void CreateCacheDirectory()
        {
            if (!Directory.Exists(ImageGalleryUtility.GetGalleryCachePreviewThumbnailsPath()))
            {
                Directory.CreateDirectory(ImageGalleryUtility.GetGalleryCachePreviewThumbnailsPath());
            }
            if (!Directory.Exists(ImageGalleryUtility.GetGalleryCacheTempDirPath()))
            {
                Directory.CreateDirectory(ImageGalleryUtility.GetGalleryCacheTempDirPath());
            }
        }

        /// <summary>
        /// Removes exactly the handlers LoadedExecute added, including both network events. The
        /// DropMultipleImageUploadEvent handler from the constructor is not touched.
        /// </summary>
        internal virtual void UnloadedExecute()
        {
            UnsubscribeNetworkChange();
            _eventAggregator.GetEvent<UploadNewWallpaperEvent>().Unsubscribe(UploadNewWallpaperExecute);
            _eventAggregator.GetEvent<NavigateFromEditWallpaperEvent>().Unsubscribe(NavigateFromEditWallpaperExecute);
            _eventAggregator.GetEvent<NavigateFromUploadNewWallpaperEvent>().Unsubscribe(NavigateFromUploadNewWallpaperExecute);
            _eventAggregator.GetEvent<GotoMyUploadPageEvent>().Unsubscribe(GotoMyUploadPageExecute);
            _eventAggregator.GetEvent<ErrorInUploadEvent>().Unsubscribe(ErrorInUploadExecute);
            _eventAggregator.GetEvent<BrowseForImageEvent>().Unsubscribe(BrowseForImageExecute);
            _eventAggregator.GetEvent<EditImageDetailsEvent>().Unsubscribe(EditImageDetailsExecute);
        }

        /// <summary>
        /// Ignores any event payload and reads Networking.IsInternetAvailable when called, so the
        /// retry event and the status-change event share this one handler.
        /// </summary>
        internal virtual void NetworkStatusChangedExecute()
        {
            OnNetworkChange(Networking.IsInternetAvailable);
        }
        /// <summary>
        /// Navigates to EditUpload without recording it. _lastNavigationView keeps its earlier
        /// value, so a network recovery returns to that view rather than to the editor.
        /// </summary>
        internal virtual void EditImageDetailsExecute(GalleryUploadData obj)
        {
            NavigationParameters navigationParameters = new NavigationParameters();
            navigationParameters.Add("EDIT_OBJECT", obj);
            _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, "EditUpload", navigationParameters);
        }

        /// <summary>
        /// FileInfo.Length throws if FILE_PATH names a file that does not exist, in which case the
        /// event is never published and no navigation is requested. This navigation is not recorded
        /// in _lastNavigationView either.
        /// </summary>
        internal virtual void UploadNewWallpaperExecute(NavigationParameters navParams)
        {
            FileInfo selectedPath = new FileInfo(navParams.GetValue<string>("FILE_PATH"));
            Int64 fileSize = selectedPath.Length;
            _eventAggregator.GetEvent<SendNavigationDetailsEvent>().Publish("UploadNewWallpaperView");
            _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, "UploadNewWallpaperView", navParams);
        }

        /// <summary>
        /// Multi-file counterpart that reads FILES_PATH. It publishes the same navigation details
        /// and passes navParams through to UploadNewWallpaperView.
        /// </summary>
        internal virtual void UploadNewWallpapersExecute(NavigationParameters navParams)
        {
            string[] Paths = navParams.GetValue<string[]>("FILES_PATH");
            _eventAggregator.GetEvent<SendNavigationDetailsEvent>().Publish("UploadNewWallpaperView");
            _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, "UploadNewWallpaperView", navParams);
        }

        internal virtual void GotoMyUploadPageExecute()
        {
            TrackLastNavigatedView("MyUploadsPage", null);
            _eventAggregator.GetEvent<SendNavigationDetailsEvent>().Publish("MyUploadsPage");
            _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, _lastNavigationView, _lastNavigationParameters);
        }

        /// <summary>
        /// When the panel was opened straight into upload-new, leaving it returns to the main
        /// gallery control instead of the tracked view. Otherwise it navigates back to the tracked
        /// view. Details are published only for the two named views, and for EditUpload the
        /// navigation is requested without them.
        /// </summary>
        internal virtual void NavigateFromUploadNewWallpaperExecute()
        {
            if (ImageGalleryUtility.LoadUploadnewWallpaper)
            {
                FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs("ImageGalleryControlV2", "ImageGalleryControlV2"));
                return;
            }
            ImageGalleryUtility.LoadUploadnewWallpaper = false;
            if (_lastNavigationView == "MyUploadsPage")
            {
                _eventAggregator.GetEvent<SendNavigationDetailsEvent>().Publish("MyUploadsPage");
            }
            else if (_lastNavigationView == "UploadNewWallpaperView")
            {
                _eventAggregator.GetEvent<SendNavigationDetailsEvent>().Publish("UploadNewWallpaperView");
            }
            _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, _lastNavigationView, _lastNavigationParameters);

        }

        internal virtual void NavigateFromEditWallpaperExecute()
        {
            _eventAggregator.GetEvent<SendNavigationDetailsEvent>().Publish("MyUploadsPage");
            TrackLastNavigatedView("MyUploadsPage", null);
            _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, _lastNavigationView, _lastNavigationParameters);
        }

        internal void ErrorInUploadExecute(NavigationParameters navParams)
        {
            _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, "UploadFailureView", navParams);
            // Each call gets a fresh GUID as its event id and logs a first-selection failure under
            // the Gallery category.
            AnalyticsLocator.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.SelectImageFirstFailure.ToString(), "Upload Failed");
        }

        /// <summary>
        /// Opens a multi-select file dialog that starts in the last browsed folder. The loader is
        /// shown before the dialog opens, and every branch below hides it again.
        /// </summary>
        internal void BrowseForImageExecute(NavigationParameters navParams)
        {
            AnalyticsLocator.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.BrowseBtnPressed.ToString(), AnalyticsEventLabelNames.GalleryBrowseButton.ToString());
            bool IsloadFromUploadPage = navParams.GetValue<bool>("SOURCE_MY_UPLOADS");
            OpenFileDialog readFiledialog = new OpenFileDialog
            {
                Multiselect = true,
                Filter = ImageGalleryConfig.GetImageFilterString(),
                InitialDirectory = ImageGalleryStoreUploads.GalleryBrowseDefaultPath
            };
            BrowseLoaderVisibility = Visibility.Visible;
            // Acts only when the user confirms and SOURCE_MY_UPLOADS is true. Cancelling, or a
            // false flag, only hides the loader.
            if (readFiledialog.ShowDialog() == true && IsloadFromUploadPage)
            {
                // Saves the first selected file's folder by cutting the text at the last
                // occurrence of its bare name. For example, C:\Pics\a.png has a.png at index 8, so
                // the saved path is C:\Pics\.
                ImageGalleryStoreUploads.GalleryBrowseDefaultPath = readFiledialog.FileName.Substring(0, readFiledialog.FileName.LastIndexOf(readFiledialog.SafeFileName));
                if (FeatureToggle.Instance.ShouldEnableMultipleUpload()) {
                    // The task is not awaited, so this method returns while validation is still
                    // running. The continuation hides the loader once the task finishes, whether
                    // or not an exception occurred.
                    HandleMultipleImages(readFiledialog.FileNames).ContinueWith(x => {
                        BrowseLoaderVisibility = Visibility.Collapsed;
                    });
                } else {
                    // In single-upload mode only FileName, the first selected file, is used. It is
                    // added to the caller's own parameters, which are then reused for navigation.
                    navParams.Add("FILE_PATH", readFiledialog.FileName);
                    UploadNewWallpaperExecute(navParams);
                    BrowseLoaderVisibility = Visibility.Collapsed;
                }
            }
            
            else
            {
                BrowseLoaderVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Splits the files into invalid and valid sets. Invalid ones are listed in the failure
        /// dialog, and valid ones go to MultipleUploadViewModel. Both can happen for one selection,
        /// and the dialog is modal, so valid images are added only after it closes.
        /// </summary>
        private async Task HandleMultipleImages(string[] fileNames)
        {
            try
            {
                ValidImagesResult result = await MultipleUploadHelper.IsValidImages(fileNames);

                if (result.InvalidFileViewModels.Any())
                {
                    // The invalid-file view models are handed to the dialog under the key
                    // DATA_CONTEXT.
                    _dialogService.ShowDialog(nameof(MultipleUploadFailureShellDialog),
                        new DialogParameters { { "DATA_CONTEXT", result.InvalidFileViewModels } },
                        null);
                }

                if (result.ValidImagesPath.Any())
                {
                    // YesDialogEvent is published with no payload before the valid images are
                    // added and the multi-upload view is shown.
                    _eventAggregator.Publish<YesDialogEvent>();
                    MultipleUploadViewModel.AddNewImages(result.ValidImagesPath);
                    MultipleUploadViewModel.ShowMultipleUploadView();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so callers always continue. This is how
                // the drop handler and the browse continuation can rely on hiding the loader.
                this.LogException(ex, string.Empty, nameof(HandleMultipleImages));
            }
        }

        /// <summary>
        /// The thread option applies only to the status-change event. The retry event is subscribed
        /// with Prism's default thread option.
        /// </summary>
        internal void SubscribeNetworkChange(ThreadOption option)
        {
            _eventAggregator.GetEvent<NetworkRetryEvent>().Subscribe(NetworkStatusChangedExecute);

            _eventAggregator.GetEvent<NetworkStatusChangedEvent>().Subscribe(NetworkStatusChangedExecute, option);
        }
        internal void UnsubscribeNetworkChange()
        {
            _eventAggregator.GetEvent<NetworkRetryEvent>().Unsubscribe(NetworkStatusChangedExecute);

            _eventAggregator.GetEvent<NetworkStatusChangedEvent>().Unsubscribe(NetworkStatusChangedExecute);
        }
        /// <summary>
        /// When online, it returns to the tracked view and publishes details only for MyUploadsPage
        /// or UploadNewWallpaperView. When offline, it shows the error view without changing the
        /// tracked pair, so the next online call returns to the same view.
        /// </summary>
        internal void OnNetworkChange(bool InternetAvailable)
        {
            if (InternetAvailable)
            {
                this.LogInfo("Internet connection is available.", nameof(OnNetworkChange));
                if (_lastNavigationView == "MyUploadsPage")
                {
                    _eventAggregator.GetEvent<SendNavigationDetailsEvent>().Publish("MyUploadsPage");
                }
                else if (_lastNavigationView == "UploadNewWallpaperView")
                {
                    _eventAggregator.GetEvent<SendNavigationDetailsEvent>().Publish("UploadNewWallpaperView");
                }
                _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, _lastNavigationView, _lastNavigationParameters);
            }
            else
            {
                this.LogInfo("Internet connection is not available.", nameof(OnNetworkChange));
                _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_UPLOAD_PANEL, "NetworkConnectionErrorView");
            }
        }

        internal static void SetRegionValue()
        {
            Add_regions_first_time = false;
        }

        /// <summary>
        /// Process-wide, not per instance. Once SetRegionValue runs, LoadedExecute on any instance
        /// no longer adds the four sub-region views.
        /// </summary>
        internal static bool Add_regions_first_time = true;
        #endregion Commands
    }
}
