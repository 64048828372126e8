using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Prism.Commands;
using Prism.Mvvm;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.NetworkImage;
using IXVEVO.Omen.Core.UI.Controls.Models.Widgets;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces;
using IXVEVO.Omen.Features.Services.Gallery.Module.Models;
using IXVEVO.Omen.Features.Services.Gallery.Module.Properties;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Widget
{
    /// <summary>
    /// Represent the widget of web page <see cref="GalleryWidgetView"/> in the homepage, with below capability: 
    /// 1. Periodically load the random image from latest different date from the list <see cref="_wallpaperDataToLoad"/> and cache it.
    /// 2. Periodically fetch a cached image from <see cref="WidgetImages"/> and show it
    /// 3. Handles both loading the image and signalling the progress of the rotating gallery
    /// Dependencies from other modules: 
    /// <see cref="ImageGalleryModule.SetUp()"/>: cached all wallpapers in repo to the local disk
    /// <see cref="SecurePipeServer"/>
    /// </summary>
    public class GalleryWidgetViewModel : BindableBase, IWidget
    {
        /// <remarks>
        /// Interval between image changes
        /// </remarks>
        private const int IMAGE_CHANGE_INTERNAL_IN_MS = 5000;

        /// <remarks>
        /// Maximum attempts to get a wallpaper for image gallery
        /// </remarks>
        private const int MAX_ATTEMPTS = 3;

        /// <remarks>
        /// Constants representing keywords used in web page
        /// </remarks>
        private const string OMEN = "OMEN";

        /// <summary>
        /// Shared pub-sub instance; the subscription is added on load and removed on unload, so it
        /// does not outlast the view.
        /// </summary>
        private readonly WindowActiveStateChange _windowActiveStateChange = OmenPubSubEventBase<WindowActiveStateChange, bool>.Instance;

        /// <summary>
        /// Backing field of a set of image download href and other details
        /// </summary>
        private readonly List<WidgetWallpaperData> _wallpaperDataToLoad = new List<WidgetWallpaperData>()
        {
            new WidgetWallpaperData("COMMUNITY_ARTWORK", "Community Wallpapers", TimeSpan.FromDays(7)),
            new WidgetWallpaperData("FEATURE_COLLECTION", "Spotlight Collections", TimeSpan.FromDays(30)),
            new WidgetWallpaperData("GLOBAL", "OMEN Wallpapers", TimeSpan.FromDays(90)),
        };

        /// <summary>
        /// A wallpaper respository to access to the data of the wallpaper
        /// </summary>
        private readonly Lazy<IWallpaperRepository> _wallpapersRepository;
        private readonly IImageCacheService _imageCacheService;
        private Visibility _galleryWidgetVisibility;
        private string _imageGameTitle;
        private string _imageSource;

        private Visibility _galleryWidgetErrorVisibility = Visibility.Collapsed;
        private string _imageCategory;
        private bool _isFirstLoad = true;
        private bool _isServiceFailure;
        private SecurePipeServer _pipeGalleryServer;
        private bool _updatingGallery;

        /// <summary>
        /// Indicate if the current homepage window's status is active
        /// </summary>
        internal bool IsWindowActive { get; set; } = true;

        /// <summary>
        /// List of the cached images to be viewed by the users
        /// </summary>
        internal ObservableCollection<WidgetImageData> WidgetImages { get; } = new ObservableCollection<WidgetImageData>();

        public GalleryWidgetViewModel(
            Lazy<IWallpaperRepository> wallpaperRepository,
            IImageCacheService imageCacheService)
        {
            _wallpapersRepository = wallpaperRepository;
            _imageCacheService = imageCacheService;

            RefreshCommand = new DelegateCommand(RefreshCommandExecute);
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            ImageClickedCommand = new DelegateCommand(ImageClickedExecute);

            ChangeImageTimer = new Timer(IMAGE_CHANGE_INTERNAL_IN_MS) { AutoReset = true, Enabled = false };
            ChangeImageTimer.Elapsed += UpdateImageHandler;
        }

        /// <summary>
        /// Show the gallery widget itself
        /// </summary>
        public Visibility GalleryWidgetVisibility
        {
            get => _galleryWidgetVisibility;
            set => SetProperty(ref _galleryWidgetVisibility, value);
        }

        public int Height { get; set; }

        public int Id { get; set; }

        /// <summary>
        /// Open the image detail page when the image has been clicked
        /// </summary>
        public DelegateCommand ImageClickedCommand { get; }

        public string ImageGameTitle
        {
            get => _imageGameTitle;
            set => SetProperty(ref _imageGameTitle, value);
        }

        /// <summary>
        /// Current image path for the gallery widget image
        /// </summary>
        public string ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }

        public string ImageCategory
        {
            get => _imageCategory;
            set => SetProperty(ref _imageCategory, value);
        }

        public bool IsServiceFailure
        {
            get => _isServiceFailure;
            set => SetProperty(ref _isServiceFailure, value);
        }

        public bool IsMoveable => false;

        public bool IsResizable => false;

        /// <summary>
        /// Loaded command for widget
        /// </summary>
        public DelegateCommand LoadedCommand { get; }

        public string Name { get; } = Resources.Text_SubImageGallery.ToUpperInvariant();

        /// <summary>
        /// Show the error page
        /// </summary>
        public Visibility GalleryWidgetErrorVisibility
        {
            get => _galleryWidgetErrorVisibility;
            set => SetProperty(ref _galleryWidgetErrorVisibility, value);
        }

        /// <summary>
        /// Gallery refresh command
        /// </summary>
        public DelegateCommand RefreshCommand { get; }

        /// <summary>
        /// Timer to drive the gallery widget image change upon the interval <see cref="IMAGE_CHANGE_INTERNAL_IN_MS"/>
        /// </summary>
        public Timer ChangeImageTimer { get; }

        /// <summary>
        /// Unloaded command for widget
        /// </summary>
        public DelegateCommand UnloadedCommand { get; }

        public int Width { get; set; }
        private int CurrentImageIndex { get; set; }

        /// <summary>
        /// Change images when app is active, pausing the timer when the app is inactive.
        /// </summary>
        /// <param name="isActive"></param>
        internal void HandleWindowStateChange(bool isActive)
        {
            IsWindowActive = isActive;
            // The timer runs only while the window is active, images exist and the widget is
            // visible; any other state stops it.
            if (IsWindowActive && IsGalleryImagesLoaded() && GalleryWidgetVisibility == Visibility.Visible)
            {
                ChangeImageTimer.Start();
            }
            else
            {
                ChangeImageTimer.Stop();
            }
        }

        internal bool IsGalleryImagesLoaded()
        {
            return WidgetImages.Count > 0;
        }

        /// <summary>
        /// Nested function for sending networking status.
        /// </summary>
        /// <returns>whether the internet is connecting or not</returns>
        internal bool IsInternetAvailable()
        {
            return Networking.IsInternetAvailable;
        }

        internal void LoadGalleryData()
        {
            // The lock is static, so loads from the pipe callback and the UI are serialized across
            // all instances of this widget.
            lock (_loadGalleryData)
            {
                // Iterates backwards because entries are removed during the loop; each section is
                // loaded once and then dropped from the list.
                for (int i = _wallpaperDataToLoad.Count - 1; i >= 0; i--)
                {
                    WidgetWallpaperData data = _wallpaperDataToLoad[i];
                    // Success needs both a true return (data available) and a non-null wallpaper,
                    // because the try can return true with null after all attempts.
                    if (TryGetLastWallPaperByTimeSpan(data.DatabaseSection, data.TimeSpanToLoadFrom, out Wallpaper wallpaper) && wallpaper != null)
                    {
                        AddWallpaperToImageList(wallpaper, data.GalleryCategory);
                        _wallpaperDataToLoad.RemoveAt(i);
                    }
                    else if (!_updatingGallery)
                    {
                        _updatingGallery = ImageGalleryModule.SetUp();
                    }
                }
            }

            // Started outside the lock and not awaited; failures appear through ShowError, not as
            // exceptions here.
            _ = UpdateGalleryImageAsync();
        }

        internal void RefreshCommandExecute()
        {
            LoadGalleryData();
        }

        /// <summary>
        /// Change the different visibility for different status of widgets
        /// </summary>
        /// <param name="isGalleryImagesVisible">indicate whether the gallery content is valid or not</param>
        internal void ShouldShowGalleryImageContent(bool isGalleryImagesVisible)
        {
            if (isGalleryImagesVisible)
            {
                GalleryWidgetErrorVisibility = Visibility.Collapsed;
                GalleryWidgetVisibility = Visibility.Visible;
            }
            else
            {
                GalleryWidgetErrorVisibility = Visibility.Visible;
                GalleryWidgetVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Get a wallpaper from the database, with a specified time range, attempting the <see cref="MAX_ATTEMPTS"/> times.
        /// </summary>
        /// <param name="section">the ID of the section inside database for locating </param>
        /// <param name="timeSpan">the period between the most recent to the most remote targeted time </param>
        /// <param name="wallpaper">a generated but unique wallpaper whose time is added by the targeted</param>
        /// <returns>whether the wallpaper can ever be found</returns>
        private bool TryGetLastWallPaperByTimeSpan(string section, TimeSpan timeSpan, out Wallpaper wallpaper)
        {
            // Returns true whenever the section has data, even if no wallpaper was found.
            wallpaper = null;
            if (!_wallpapersRepository.Value.IsDataAvailable(section))
            {
                return false;
            }

            // Each attempt moves the cutoff back by one more span. For 7 days the cutoffs are
            // now-7d, now-14d, now-21d, with at most MAX_ATTEMPTS (3) queries.
            var dateTimeToTarget = DateTime.Now - timeSpan;
            for (int i = 0; wallpaper == null && i < MAX_ATTEMPTS; i++)
            {
                wallpaper = _wallpapersRepository.Value.GetRandomWallpaperBeforeTargetTime(section, dateTimeToTarget);
                dateTimeToTarget -= timeSpan;
            }

            return true;
        }

        /// <summary>
        /// Open a details page for the clicked image
        /// </summary>
        private void ImageClickedExecute()
        {
            // The index is shared with the timer thread, and the list is assumed non-empty while
            // the image is visible.
            var galleryCategory = WidgetImages[CurrentImageIndex].GalleryCategory;
            var imageTitle = WidgetImages[CurrentImageIndex].ImageName;
            var id = WidgetImages[CurrentImageIndex].Id;
            GalleryModuleAnalytics.TrackGalleryWidgetEvent(Constants.GalleryWidgetNavigateAction, galleryCategory + "_" + imageTitle);
            GalleryCommon.NavigateToWallaper(id);
        }

        /// <summary>
        /// Periodically load the image from cache.
        /// Started the pipeline which waiting for the image finish caching notification
        /// </summary>
        private void LoadedExecute()
        {
            // The pipe server is created only once; later loads reuse it.
            if (_isFirstLoad)
            {
                InitializeGalleryPipeServer();
                _isFirstLoad = false;
            }

            GalleryModuleAnalytics.TrackGalleryWidgetScreenEvent();
            _windowActiveStateChange.Subscribe(HandleWindowStateChange);
            LoadGalleryData();
            // Applies the current window state straight away so the timer matches it without
            // waiting for the next change event.
            HandleWindowStateChange(IsWindowActive);
        }

        /// <summary>
        /// Stop the timer upon unloaded this widget
        /// </summary>
        private void UnloadedExecute()
        {
            _windowActiveStateChange.Unsubscribe(HandleWindowStateChange);
            ChangeImageTimer.Stop();
        }

        /// <summary>
        /// Change the image at every timer expired
        /// </summary>
        /// <param name="sender">no use</param>
        /// <param name="e">no use</param>
        private void UpdateImageHandler(object sender, ElapsedEventArgs e)
        {
            // Runs on a timer thread; the timer is only started when WidgetImages.Count is above
            // zero, which avoids a divide by zero. With 3 images the index cycles 0,1,2,0.
            CurrentImageIndex = (CurrentImageIndex + 1) % WidgetImages.Count;
            UpdateGalleryImageAsync();
        }

        /// <summary>
        /// Begin caching all of the images from the wallpaper database to the local disk.
        /// Report done via the pipeline <see cref="_pipeGalleryServer"/>
        /// upon caching completes.
        /// </summary>
        /// <returns>The async task function</returns>
        private async Task UpdateGalleryImageAsync()
        {
            // An empty path covers both "no images yet" and a failed download, and both show the
            // error view.
            string imagePath = string.Empty;
            if (IsGalleryImagesLoaded())
            {
                imagePath = await _imageCacheService.DownloadImageAsync(WidgetImages[CurrentImageIndex].Source, false).ConfigureAwait(false);
            }

            if (string.IsNullOrEmpty(imagePath))
            {
                // IsServiceFailure is true when the network is up, so the view can tell a service
                // failure apart from being offline.
                ShowError(IsInternetAvailable());
                return;
            }

            // The content is shown, and the timer restarted, only when the widget is leaving the
            // hidden state.
            if (GalleryWidgetVisibility == Visibility.Collapsed)
            {
                ShowContent();
            }

            ImageSource = imagePath;
            ImageGameTitle = WidgetImages[CurrentImageIndex].GameName;
            ImageCategory = WidgetImages[CurrentImageIndex].GalleryCategory;
        }

        /// <summary>
        /// Stop the rotating timer and show the error page upon the networking condition
        /// </summary>
        /// <param name="isNetworkingAvailable"></param>
        private void ShowError(bool isNetworkingAvailable)
        {
            ShouldShowGalleryImageContent(false);
            ChangeImageTimer.Stop();
            IsServiceFailure = isNetworkingAvailable;
        }

        /// <summary>
        /// Show the gallery and start the timer
        /// </summary>
        private void ShowContent()
        {
            ShouldShowGalleryImageContent(true);
            ChangeImageTimer.Start();
        }

        /// <summary>
        /// Add one refreshed wallpaper to the image client list
        /// </summary>
        /// <param name="wallpaper"> the target wallpaper</param>
        /// <param name="galleryCategory">the category whether it's valid, confirmed by customers</param>
        private void AddWallpaperToImageList(Wallpaper wallpaper, string galleryCategory)
        {
            // The source URL is GlobalHost and ThumbnailUrl joined with one "/".
            WidgetImages.Add(new WidgetImageData($"{wallpaper.GlobalHost}/{wallpaper.ThumbnailUrl}", GetGameFromWallpaper(wallpaper), wallpaper.Title, wallpaper.ID, galleryCategory));
        }

        private string GetGameFromWallpaper(Wallpaper wallpaper)
        {
            // The game name comes first from GameNameKey, then from the OMEN author, then from the
            // first tag other than the author.
            if (!string.IsNullOrEmpty(wallpaper.GameNameKey))
            {
                return wallpaper.GameNameKey;
            }
            else if (wallpaper.Author.ToUpper().Contains(OMEN))
            {
                return OMEN;
            }
            else
            {
                // This takes the first tag other than the author without changing the wallpaper's
                // Tags list, and gives an empty name if no other tag remains.
                foreach (string tag in wallpaper.Tags)
                {
                    if (tag != wallpaper.Author)
                    {
                        return tag;
                    }
                }

                return string.Empty;
            }
        }

        private void InitializeGalleryPipeServer()
        {
            // Listens for the background notification that caching has finished, which then
            // triggers a reload.
            _pipeGalleryServer = new SecurePipeServer("IXVEVO.Omen.Background.FinishCachingGallery", HandleGalleryUpdated, false, null, 3);
            _pipeGalleryServer.StartServer();
        }

        private void HandleGalleryUpdated(object msg)
        {
            // The flag is cleared before reloading, so a section that is still missing can call
            // SetUp again.
            _updatingGallery = false;

            LoadGalleryData();
        }

        private static readonly object _loadGalleryData = new object();
    }
}
