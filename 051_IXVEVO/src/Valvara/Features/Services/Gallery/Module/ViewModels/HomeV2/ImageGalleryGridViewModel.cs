/*
 * Backs the gallery home grid by filling three sections from the local repositories: community
 * artwork, global wallpapers and featured collections. Loading the view starts a named pipe server
 * once, works out how many items a section shows, and runs one BackgroundWorker per section. Each
 * DoWork builds view models into a temp list off the UI thread. Each completion swaps that list
 * into the bound collection only when its JSON differs, sets the section total, hides the loader
 * and opens any pending widget wallpaper. Pipe messages add or remove single artwork wallpapers,
 * UpdateCollectionEvent rebuilds the featured collections, and unloading clears the metadata and
 * bound collections.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.HomeV2
{
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Common.PipeUtility;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
    using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
    using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
    using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
    using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
    using IXVEVO.Omen.Features.Services.Gallery.Module.Models;
    using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
    using Newtonsoft.Json;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Threading;
    using Windows.UI.ViewManagement;

    /// <summary>
    /// Shares its metadata lists between the worker threads and the UI-thread load methods as
    /// scratch space. Each load fills a list, converts it and clears it again.
    /// </summary>
    public class ImageGalleryGridViewModel : BindableBase
    {
        /// <summary>
        /// There is one worker per section, so the sections load in parallel. A worker that is
        /// still busy causes a new load request for its section to be skipped rather than queued.
        /// </summary>
        private readonly BackgroundWorker _bgWorkArtWorkWallpaper = new BackgroundWorker();
        private readonly BackgroundWorker _bgWorkGlobalWallpaper = new BackgroundWorker();
        private readonly BackgroundWorker _bgWorkFeaturedCollection = new BackgroundWorker();

        /// <summary>
        /// Created lazily by ImgGalleryStore when null; tests may replace it through the internal
        /// field or the setter.
        /// </summary>
        internal ImageGalleryStore _imageGalleryStore;
        private Prism.Events.IEventAggregator _eventAggregator;
        private SecurePipeServerV2 _pipeForGalleryPublished;
        private Visibility _browseArtWorkWallpaperLoaderVisibility = Visibility.Collapsed;
        private Visibility _browseGlobalWallpaperLoaderVisibility = Visibility.Collapsed;
        private Visibility _browseFeaturedCollectionLoaderVisibility = Visibility.Collapsed;
        private Visibility _seeMoreFolderedVisibility = Visibility.Collapsed;
        private ObservableCollection<WallpaperCollectionModel> _wallpaperCollectionsModel;
        internal WallpapersRepository _wallpapersRepository;
        internal WallpapersCollectionRepository _wallpapersCollectionRepository;
        private ObservableCollection<WallpaperViewModel> _wallpapers;
        private ObservableCollection<WallpaperViewModel> _artworkWallpapers;
        private string _imageUrl = string.Empty;
        private string _commandParameter = string.Empty;
        private List<Wallpaper> _wallpaperMetadata;
        private List<Wallpaper> _artWorkWallpaperMetadata;
        private List<WallpaperCollection> _wallpaperColMetadata;
        private double _maxArtworkWallpaperHeight = 170;
        private double _maxFeaturedCollectionHeight = 190;
        private double _maxGlobalWallpaperHeight = 170;
        /// <summary>
        /// Number of items a home section asks the repositories for. It is recomputed on every load
        /// from RowsPerSection and MaxItems, and it is read by the worker threads.
        /// </summary>
        private int _rowItemsCount;
        private int _globalFeaturedCollectionCount;
        private int _totalGlobalWallpaperCount;
        private int _totalArtworkWallpaperCount;
        /// <summary>
        /// Number of thumbnails AddWallPaperForCollection puts on every featured collection.
        /// </summary>
        private const int CACHE_COLLECTION_COUNT = 3;

        /// <summary>
        /// Filled by the artwork worker's DoWork off the UI thread. It is copied into
        /// ArtworkWallpapers only on completion, so the bound collection is never touched from the
        /// worker.
        /// </summary>
        public List<WallpaperViewModel> ArtWorkWallpapersListTemp { get; set; }

        public List<WallpaperViewModel> GlobalWallpaperssListTemp { get; set; }

        public List<WallpaperCollectionModel> FeaturedCollectionListTemp { get; set; }

        public Visibility BrowseArtWorkWallpaperLoaderVisibility
        {
            get => _browseArtWorkWallpaperLoaderVisibility;
            set { _browseArtWorkWallpaperLoaderVisibility = value; RaisePropertyChanged(nameof(BrowseArtWorkWallpaperLoaderVisibility)); }
        }

        public Visibility BrowseGlobalWallpaperLoaderVisibility
        {
            get => _browseGlobalWallpaperLoaderVisibility;
            set { _browseGlobalWallpaperLoaderVisibility = value; RaisePropertyChanged(nameof(BrowseGlobalWallpaperLoaderVisibility)); }
        }

        public Visibility BrowseFeaturedCollectionLoaderVisibility
        {
            get => _browseFeaturedCollectionLoaderVisibility;
            set { _browseFeaturedCollectionLoaderVisibility = value; RaisePropertyChanged(nameof(BrowseFeaturedCollectionLoaderVisibility)); }
        }

        public Visibility SeeMoreFolderedVisibility
        {
            get => _seeMoreFolderedVisibility;
            set { _seeMoreFolderedVisibility = value; this.RaisePropertyChanged(nameof(SeeMoreFolderedVisibility)); }
        }

        /// <summary>
        /// The setter raises no change notification; LoadedExecute overwrites the backing field on
        /// each load.
        /// </summary>
        public int RowItemsCount { get => _rowItemsCount; set => _rowItemsCount = value; }

        /// <summary>
        /// Items per row; zero makes LoadedExecute fall back to five items per row.
        /// </summary>
        public int MaxItems { get; set; }

        /// <summary>
        /// Creates a store on first read if none was injected, so callers never see null.
        /// </summary>
        internal virtual ImageGalleryStore ImgGalleryStore
        {
            get
            {
                if (_imageGalleryStore == null)
                {
                    _imageGalleryStore = new ImageGalleryStore();
                }

                return _imageGalleryStore;
            }

            set
            {
                _imageGalleryStore = value;
            }
        }

        /// <summary>
        /// Any null or empty value, including one set by LoadBannerValues, reads back as the
        /// built-in default banner image rather than empty.
        /// </summary>
        public string ImageUrl
        {
            get
            {
                if (string.IsNullOrEmpty(_imageUrl))
                {
                    _imageUrl = "https://content.gamestream.example/gallery/images/gallery-carousel/v4.png";
                }

                return _imageUrl;
            }

            set
            {
                _imageUrl = value;
                RaisePropertyChanged(nameof(ImageUrl));
            }
        }

        /// <summary>
        /// As with ImageUrl, a null or empty value reads back as "GalleryUpload", so the banner
        /// button always has a parameter.
        /// </summary>
        public string CommandParameter
        {
            get
            {
                if (string.IsNullOrEmpty(_commandParameter))
                {
                    _commandParameter = "GalleryUpload";
                }

                return _commandParameter;
            }

            set
            {
                _commandParameter = value;
                RaisePropertyChanged(nameof(CommandParameter));
            }
        }

        /// <summary>
        /// The constructor already creates this repository with the test-mode flag, so the lazy
        /// branch runs only if the field has been reset to null.
        /// </summary>
        public virtual WallpapersRepository WallpapersRepository
        {
            get
            {
                if (_wallpapersRepository == null)
                {
                    _wallpapersRepository = new WallpapersRepository(true);
                }

                return _wallpapersRepository;
            }
        }

        public virtual WallpapersCollectionRepository WallpapersCollectionRepository
        {
            get
            {
                if (_wallpapersCollectionRepository == null)
                {
                    _wallpapersCollectionRepository = new WallpapersCollectionRepository(true, false);
                }

                return _wallpapersCollectionRepository;
            }
        }

        public ObservableCollection<WallpaperCollectionModel> WallpaperCollections
        {
            get
            {
                if (_wallpaperCollectionsModel == null)
                {
                    _wallpaperCollectionsModel = new ObservableCollection<WallpaperCollectionModel>();
                }

                return _wallpaperCollectionsModel;
            }

            // Publishes WallpapersGridRefreshedEvent before raising PropertyChanged. Subscribers
            // therefore run while the binding still shows the old collection, and every
            // replacement, even an equal one, notifies them.
            set
            {
                _wallpaperCollectionsModel = value;
                _eventAggregator.GetEvent<WallpapersGridRefreshedEvent>().Publish();
                RaisePropertyChanged(nameof(WallpaperCollections));
            }
        }

        public virtual ObservableCollection<WallpaperViewModel> Wallpapers
        {
            get
            {
                if (_wallpapers == null)
                {
                    _wallpapers = new ObservableCollection<WallpaperViewModel>();
                }

                return _wallpapers;
            }

            set
            {
                _wallpapers = value;
                _eventAggregator.GetEvent<WallpapersGridRefreshedEvent>().Publish();
                RaisePropertyChanged(nameof(Wallpapers));
            }
        }

        public virtual ObservableCollection<WallpaperViewModel> ArtworkWallpapers
        {
            get
            {
                if (_artworkWallpapers == null)
                {
                    _artworkWallpapers = new ObservableCollection<WallpaperViewModel>();
                }

                return _artworkWallpapers;
            }

            set
            {
                _artworkWallpapers = value;
                _eventAggregator.GetEvent<WallpapersGridRefreshedEvent>().Publish();
                RaisePropertyChanged(nameof(ArtworkWallpapers));
            }
        }

        /// <summary>
        /// Scratch list for the global section, also used by LoadHomePageArtworkWallpapers. The
        /// setter raises PropertyChanged from whichever thread assigns it.
        /// </summary>
        public List<Wallpaper> WallpaperMetadata
        {
            get
            {
                if (_wallpaperMetadata == null)
                {
                    _wallpaperMetadata = new List<Wallpaper>();
                }

                return _wallpaperMetadata;
            }

            set
            {
                _wallpaperMetadata = value;
                RaisePropertyChanged(nameof(WallpaperMetadata));
            }
        }

        /// <summary>
        /// Scratch list for the artwork worker. DoWork assigns its backing field directly instead
        /// of this setter.
        /// </summary>
        public List<Wallpaper> ArtWorkWallpaperMetadata
        {
            get
            {
                if (_artWorkWallpaperMetadata == null)
                {
                    _artWorkWallpaperMetadata = new List<Wallpaper>();
                }

                return _artWorkWallpaperMetadata;
            }

            set
            {
                _artWorkWallpaperMetadata = value;
                RaisePropertyChanged(nameof(ArtWorkWallpaperMetadata));
            }
        }

        public List<WallpaperCollection> WallpapperColMetadata
        {
            get
            {
                if (_wallpaperColMetadata == null)
                {
                    _wallpaperColMetadata = new List<WallpaperCollection>();
                }

                return _wallpaperColMetadata;
            }

            set
            {
                _wallpaperColMetadata = value;
                RaisePropertyChanged(nameof(WallpapperColMetadata));
            }
        }

        public virtual bool IsUserLoggedIn
        {
            get;
            set;
        }

        public double MaxArtworkWallpaperHeight
        {
            get => _maxArtworkWallpaperHeight;
            set { _maxArtworkWallpaperHeight = value; RaisePropertyChanged(nameof(MaxArtworkWallpaperHeight)); }
        }

        public double MaxFeaturedCollectionHeight
        {
            get => _maxFeaturedCollectionHeight;
            set { _maxFeaturedCollectionHeight = value; RaisePropertyChanged(nameof(MaxFeaturedCollectionHeight)); }
        }

        public double MaxGlobalWallpaperHeight
        {
            get => _maxGlobalWallpaperHeight;
            set { _maxGlobalWallpaperHeight = value; RaisePropertyChanged(nameof(MaxGlobalWallpaperHeight)); }
        }

        public virtual int TotalFeatureCollectionCount
        {
            get => _globalFeaturedCollectionCount;
            set
            {
                _globalFeaturedCollectionCount = value;
                RaisePropertyChanged(nameof(TotalFeatureCollectionCount));
            }
        }

        /// <summary>
        /// Every assignment publishes the new total on GlobalpaperSeeMoreFolderedCachingEvent
        /// before the property change is raised.
        /// </summary>
        public virtual int TotalGlobalWallpapersCount
        {
            get => _totalGlobalWallpaperCount;
            set
            {
                _totalGlobalWallpaperCount = value;
                _eventAggregator.GetEvent<GlobalpaperSeeMoreFolderedCachingEvent>().Publish(_totalGlobalWallpaperCount);
                RaisePropertyChanged(nameof(TotalGlobalWallpapersCount));
            }
        }

        /// <summary>
        /// Every assignment publishes the new total on ArtWorkWallpaperSeeMoreFolderedCachingEvent
        /// before the property change is raised.
        /// </summary>
        public virtual int TotalArtworkWallpapersCount
        {
            get => _totalArtworkWallpaperCount;
            set
            {
                _totalArtworkWallpaperCount = value;
                _eventAggregator.GetEvent<ArtWorkWallpaperSeeMoreFolderedCachingEvent>().Publish(_totalArtworkWallpaperCount);
                RaisePropertyChanged(nameof(TotalArtworkWallpapersCount));
            }
        }

        public virtual bool UploadFeatureFlag => FeatureToggle.Instance.ShouldEnableGalleryUserUploads();

        public virtual bool SeeMoreFeatureFlag => FeatureToggle.Instance.ShouldEnableSeeMoreFeature();

        /// <summary>
        /// With user uploads enabled a section shows one row, otherwise two. For example, with
        /// MaxItems left at 0, a section gets 1 × 5 = 5 or 2 × 5 = 10 items.
        /// </summary>
        public int RowsPerSection => UploadFeatureFlag ? 1 : 2;

        public DelegateCommand LoadedCommand { get; set; }

        public DelegateCommand UnloadedCommand { get; set; }

        public DelegateCommand UploadWallpaperCommand { get; set; }

        public DelegateCommand<string> LaunchCommand { get; set; }

        public DelegateCommand SeeAllArtworkWallpapersCommand { get; set; }

        public DelegateCommand SeeAllGlobalWallpapersCommand { get; set; }

        public DelegateCommand SeeAllSpotLightCollectionCommand { get; set; }

        public event EventHandler ResetScrollViewToHomeEvent;

        /// <summary>
        /// testMode is passed only to the two repositories. The event aggregator comes from the
        /// shared Mediator, and SetEventAgg can replace it afterwards.
        /// </summary>
        public ImageGalleryGridViewModel(bool testMode = false)
        {
            _wallpapersCollectionRepository = new WallpapersCollectionRepository(true, testMode);
            _wallpapersRepository = new WallpapersRepository(true, testMode);
            _eventAggregator = Mediator.EventAggregator;
            SeeAllArtworkWallpapersCommand = new DelegateCommand(LaunchSeeAllArtworkWallpaperView);
            SeeAllGlobalWallpapersCommand = new DelegateCommand(LaunchSeeAllGlobalWallpaperView);
            SeeAllSpotLightCollectionCommand = new DelegateCommand(LaunchSeeAllSpotLightCollectionView);
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedCommandExecute);
            UploadWallpaperCommand = new DelegateCommand(UploadWallpaperCommandExecute);
            LaunchCommand = new DelegateCommand<string>(LaunchExecute);

            // Zero makes LoadedExecute use the five-per-row default until a caller sets MaxItems.
            MaxItems = 0;
            _bgWorkArtWorkWallpaper.DoWork += BgWorkArtWorkWallpaper_DoWork;
            _bgWorkArtWorkWallpaper.RunWorkerCompleted += BgWorkArtWorkWallpaper_RunWorkerCompleted;
            _bgWorkGlobalWallpaper.DoWork += BgWorkGlobalWallpaper_DoWork;
            _bgWorkGlobalWallpaper.RunWorkerCompleted += BgWorkGlobalWallpaper_RunWorkerCompleted;
            _bgWorkFeaturedCollection.DoWork += BgWorkFeaturedCollection_DoWork;
            _bgWorkFeaturedCollection.RunWorkerCompleted += BgWorkFeaturedCollection_RunWorkerCompleted;

            // Unsubscribing this instance's handler first keeps it subscribed just once on this
            // aggregator. OnUpdateCollectionEvent therefore does not run twice for one publish.
            _eventAggregator.GetEvent<UpdateCollectionEvent>().Unsubscribe(OnUpdateCollectionEvent);
            _eventAggregator.GetEvent<UpdateCollectionEvent>().Subscribe(OnUpdateCollectionEvent);
        }

        /// <summary>
        /// Swaps the aggregator used by the setters and by the See All and upload commands;
        /// LaunchExecute still publishes through Mediator.EventAggregator.
        /// </summary>
        internal virtual void SetEventAgg(Prism.Events.IEventAggregator eventaggregator)
        {
            _eventAggregator = eventaggregator;
        }

        /// <summary>
        /// Clears the metadata lists and the three bound collections, but not the temp lists. A
        /// following load will still compare against the previous temp contents.
        /// </summary>
        public void Unload()
        {
            ClearWallPaperCollections(true);
            ArtworkWallpapers.Clear();
            ClearFeaturedCollections(true);
        }

        private void UploadWallpaperCommandExecute()
        {
            _eventAggregator.GetEvent<WallpaperUploadEvent>().Publish();
        }

        /// <summary>
        /// Handler for messages arriving on the gallery pipe. msg must be a JSON string of a
        /// Wallpaper; the cast throws for any other type. The work runs synchronously on the
        /// UI thread's dispatcher.
        /// </summary>
        internal virtual void UpdateGalleryOnNoShowNotificationHandler(object msg)
        {
            // Invoke blocks the pipe's calling thread until the collection and repository changes
            // have been applied on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var sub = JsonConvert.DeserializeObject<Wallpaper>((string)msg);

                LoggingExtensions.LogInfo(this, "Inside NoShowNotificationHandler", nameof(UpdateGalleryOnNoShowNotificationHandler));

                // Only these two statuses add the wallpaper. Any other status, including null,
                // removes every artwork entry with that ID and deletes it from the repository.
                if (sub.Status == "APPROVED" || sub.Status == "ACTIVE")
                {
                    // The view model is appended without checking for an existing entry with the
                    // same ID.
                    ArtworkWallpapers.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(sub, IsUserLoggedIn, "COMMUNITY_ARTWORK", RelatedkeywordType.None));

                    WallpapersRepository.AddWallpaper(sub);

                    LoggingExtensions.LogInfo(this, sub.ID + " : added", nameof(UpdateGalleryOnNoShowNotificationHandler));
                }
                else
                {
                    // Iterates a ToList snapshot, because removing from the ObservableCollection
                    // while enumerating it directly would throw.
                    foreach (WallpaperViewModel wallpaperViewModel in ArtworkWallpapers.ToList())
                    {
                        if (wallpaperViewModel.ID == sub.ID)
                        {
                            ArtworkWallpapers.Remove(wallpaperViewModel);
                        }
                    }

                    WallpapersRepository.Delete(new List<string>() { sub.ID });
                    LoggingExtensions.LogInfo(this, sub.ID + " : deleted", nameof(UpdateGalleryOnNoShowNotificationHandler));
                }
            });
        }

        internal void LaunchSeeAllArtworkWallpaperView()
        {
            _eventAggregator.GetEvent<SeeAllWallpapersEvent>().Publish("COMMUNITY_ARTWORK");
        }

        internal void LaunchSeeAllGlobalWallpaperView()
        {
            _eventAggregator.GetEvent<SeeAllWallpapersEvent>().Publish("GLOBAL");
        }

        internal void LaunchSeeAllSpotLightCollectionView()
        {
            _eventAggregator.GetEvent<SeeAllWallpapersEvent>().Publish("FEATURE_COLLECTION");
        }

        /// <summary>
        /// Clears the grid through Unload and then forces a garbage collection, so the released
        /// view models and images can be reclaimed right away.
        /// </summary>
        internal virtual void UnloadedCommandExecute()
        {
            Unload();
            GC.Collect();
        }

        /// <summary>
        /// Runs on each Loaded of the view. It resets scrolling, computes _rowItemsCount, shows all
        /// three loaders and starts the section workers, then fetches the banner values on a
        /// separate task.
        /// </summary>
        internal virtual void LoadedExecute()
        {
            GC.Collect();
            // The pipe server is created and started the first time the view is loaded. Messages
            // received on it go to UpdateGalleryOnNoShowNotificationHandler.
            if (_pipeForGalleryPublished == null)
            {
                _pipeForGalleryPublished = new SecurePipeServerV2("IXVEVO.Omen.NoShow.Gallery", UpdateGalleryOnNoShowNotificationHandler, false, 3);
                _pipeForGalleryPublished.StartServer();
            }

            // These writes go to the fields without notification, and LoadHomePageItems below sets
            // all three heights again through the properties.
            _maxFeaturedCollectionHeight = 188;
            _maxGlobalWallpaperHeight = 168;

            ResetScrollViewToHomeEvent?.Invoke(this, null);
            // Examples: MaxItems 4 with uploads off gives 2 × 4 = 8 items. MaxItems 0 with uploads
            // on gives 1 × 5 = 5.
            if (MaxItems != 0)
            {
                _rowItemsCount = RowsPerSection * MaxItems;
            }
            else
            {
                _rowItemsCount =
                    (RowsPerSection * 5);
            }

            // The loaders are shown before the workers start, and each one is hidden by its own
            // section's completion handler.
            BrowseArtWorkWallpaperLoaderVisibility = Visibility.Visible;
            BrowseFeaturedCollectionLoaderVisibility = Visibility.Visible;
            BrowseGlobalWallpaperLoaderVisibility = Visibility.Visible;
            LoadHomePageItems();
            // The banner configuration is read off the UI thread. The property setters then raise
            // their change notifications from that task's thread.
            _ = System.Threading.Tasks.Task.Factory.StartNew(() =>
           {
               LoadBannerValues();
           });
        }

        internal virtual void LoadBannerValues()
        {
            ImageUrl = ImageGalleryConfig.GetUploadBannerURL();
            CommandParameter = ImageGalleryConfig.GetUploadBannerButtonParameter();
        }

        /// <summary>
        /// The control string is only checked for content; the analytics label and the published
        /// upload event are the same for any non-empty value.
        /// </summary>
        internal virtual void LaunchExecute(string control)
        {
            string source = control;

            // Returns without tracking or publishing when the string is empty or made only of
            // underscores, because RemoveEmptyEntries leaves no parts then.
            if (!source.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries).Any())
            {
                return;
            }

            AnalyticsLocator.AnalyticsService.TrackEvent(
              Guid.NewGuid().ToString(),
              AnalyticsEventCategoryNames.Gallery.ToString(),
              AnalyticsEventActionNames.Banner.ToString(),
              "GalleryBanner_GalleryUpload",
              0L,
              false);

            Mediator.EventAggregator.GetEvent<WallpaperUploadEvent>().Publish();
        }

        /// <summary>
        /// With cleanAll false, only the scratch metadata is cleared and the bound Wallpapers
        /// collection keeps its items; the load methods call it this way at their end.
        /// </summary>
        public void ClearWallPaperCollections(bool cleanAll = false)
        {
            WallpaperMetadata.Clear();

            if (cleanAll)
            {
                Wallpapers.Clear();
            }
        }

        public void ClearFeaturedCollections(bool cleanAll = false)
        {
            WallpapperColMetadata.Clear();

            if (cleanAll)
            {
                WallpaperCollections.Clear();
            }
        }

        /// <summary>
        /// Refreshes the login state and section heights, then starts each worker that is idle.
        /// Completions arrive through the synchronization context current when RunWorkerAsync is
        /// called, which is the dispatcher when this runs on the UI thread.
        /// </summary>
        public void LoadHomePageItems()
        {
            IsUserLoggedIn = ImgGalleryStore.IsUserLoggedIn();
            MaxArtworkWallpaperHeight = 150;
            MaxFeaturedCollectionHeight = SeeMoreFeatureFlag ? 190 : 170;
            MaxGlobalWallpaperHeight = 150;

            // A busy worker is left to finish. It then reports data built with the _rowItemsCount
            // it read when it started.
            if (!_bgWorkArtWorkWallpaper.IsBusy)
            {
                _bgWorkArtWorkWallpaper.RunWorkerAsync();
            }

            if (!_bgWorkGlobalWallpaper.IsBusy)
            {
                _bgWorkGlobalWallpaper.RunWorkerAsync();
            }

            if (!_bgWorkFeaturedCollection.IsBusy)
            {
                _bgWorkFeaturedCollection.RunWorkerAsync();
            }
        }

        public void LoadArtWorkWallpaperSectionData()
        {
            if (!_bgWorkArtWorkWallpaper.IsBusy)
            {
                _bgWorkArtWorkWallpaper.RunWorkerAsync();
            }
        }

        public void LoadGlobalWallpaperSectionData()
        {
            if (!_bgWorkGlobalWallpaper.IsBusy)
            {
                _bgWorkGlobalWallpaper.RunWorkerAsync();
            }
        }

        public void LoadFeaturedCollectionSectionData()
        {
            if (!_bgWorkFeaturedCollection.IsBusy)
            {
                _bgWorkFeaturedCollection.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Loads the featured collections synchronously on the caller's thread straight into the
        /// bound collection, bypassing the worker and the temp list.
        /// </summary>
        public void LoadHomePageFeaturedCollections()
        {
            ClearFeaturedCollections(true);
            // The store's sort setting picks descending or ascending by UpdatedAt; any value other
            // than DESC gives ascending.
            WallpapperColMetadata = WallpapersCollectionRepository.GetXWallpaperCollections("UpdatedAt", ImgGalleryStore.FeaturedCollectionSortOrder == (int)Common.ImageGallerySortUtils.FeaturedCollectionsSortOrder.DESC ? Wallpaper.SORT_DESC : Wallpaper.SORT_ASC, _rowItemsCount);

            if (WallpapperColMetadata != null && WallpapperColMetadata.Count > 0)
            {
                AccessibilitySettings uiSetting = new AccessibilitySettings();

                WallpaperCollections.AddRange(ImageGalleryUtility.WallpaperCollectionModelConvertor(WallpapperColMetadata, uiSetting.HighContrast, RelatedkeywordType.None));
            }

            // Clears only the metadata, leaving the collections just added to WallpaperCollections
            // in place.
            ClearFeaturedCollections();
        }

        /// <summary>
        /// Fills Wallpapers directly on the caller's thread, asking for one item fewer than
        /// _rowItemsCount; for example 9 when _rowItemsCount is 10.
        /// </summary>
        public void LoadHomePageGlobalWallpapers()
        {
            ClearWallPaperCollections(true);
            WallpaperMetadata = WallpapersRepository.GetXWallpapersBySection("CreatedAt", Wallpaper.SORT_DESC, _rowItemsCount - 1, "GLOBAL");

            for (int i = 0; i < WallpaperMetadata.Count; i++)
            {
                Wallpapers.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(WallpaperMetadata[i], IsUserLoggedIn, "GLOBAL", RelatedkeywordType.None));
            }

            ClearWallPaperCollections();
        }

        /// <summary>
        /// Uses WallpaperMetadata, the global section's scratch list, to stage the artwork data,
        /// and empties it again at the end.
        /// </summary>
        public void LoadHomePageArtworkWallpapers()
        {
            ArtworkWallpapers.Clear();
            WallpaperMetadata.Clear();
            WallpaperMetadata = WallpapersRepository.GetXWallpapersBySection("CreatedAt", Wallpaper.SORT_DESC, _rowItemsCount - 1, "COMMUNITY_ARTWORK");

            for (int i = 0; i < WallpaperMetadata.Count; i++)
            {
                ArtworkWallpapers.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(WallpaperMetadata[i], IsUserLoggedIn, "COMMUNITY_ARTWORK", RelatedkeywordType.None));
            }

            ClearWallPaperCollections();
        }

        /// <summary>
        /// Runs on a worker thread and only builds GlobalWallpaperssListTemp. The bound Wallpapers
        /// collection is replaced later in the completion handler.
        /// </summary>
        internal void BgWorkGlobalWallpaper_DoWork(object sender, DoWorkEventArgs e)
        {
            if (this.GlobalWallpaperssListTemp == null)
            {
                this.GlobalWallpaperssListTemp = new List<WallpaperViewModel>();
            }

            // The temp list is cleared first, so a run that finds no wallpapers leaves it empty.
            // The completion handler then treats it as different from the bound list.
            this.GlobalWallpaperssListTemp.Clear();
            WallpaperMetadata.Clear();
            // Fetches the section once, so the worker finishes even when no global wallpaper is
            // returned. With see-more on, one fewer item than _rowItemsCount is requested.
            if (WallpaperMetadata == null || WallpaperMetadata.Count == 0)
            {
                if (SeeMoreFeatureFlag)
                {
                    // One slot is held back when see-more is on. For example, a row count of 10
                    // fetches 9 wallpapers.
                    WallpaperMetadata = WallpapersRepository.GetXWallpapersBySection("CreatedAt", Wallpaper.SORT_DESC, _rowItemsCount - 1, "GLOBAL");
                }
                else
                {
                    WallpaperMetadata = WallpapersRepository.GetXWallpapersBySection("CreatedAt", Wallpaper.SORT_DESC, _rowItemsCount, "GLOBAL");
                }

                System.Threading.Thread.Sleep(100);
            }

            for (int i = 0; i < WallpaperMetadata.Count; i++)
            {
                this.GlobalWallpaperssListTemp.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(WallpaperMetadata[i], IsUserLoggedIn, "GLOBAL", RelatedkeywordType.None));
            }

            // Empties the scratch list so it holds no data between loads; the converted view
            // models stay in the temp list.
            WallpaperMetadata.Clear();
        }

        /// <summary>
        /// Runs on the thread that started the worker. The count query runs on the thread pool, and
        /// the code after the await resumes through the captured synchronization context.
        /// </summary>
        internal async void BgWorkGlobalWallpaper_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Replaces the collection only when the contents differ. That avoids a rebind and a
            // WallpapersGridRefreshedEvent when the data is unchanged.
            if (!EqualList(Wallpapers, GlobalWallpaperssListTemp))
            {
                Wallpapers = new ObservableCollection<WallpaperViewModel>(this.GlobalWallpaperssListTemp);
            }

            TotalGlobalWallpapersCount = await System.Threading.Tasks.Task.Run<int>(() => { return WallpapersRepository.GetWallpapersCountBySection("GLOBAL"); });
            BrowseGlobalWallpaperLoaderVisibility = Visibility.Collapsed;
            // The setter above has already published this count, so subscribers receive it twice
            // for each completed load.
            this._eventAggregator.GetEvent<GlobalpaperSeeMoreFolderedCachingEvent>().Publish(_totalGlobalWallpaperCount);
            // Called at the end of every section's completion; whichever runs first consumes the
            // pending widget wallpaper ID.
            this.GetWidgetWallpaper();
        }

        internal void BgWorkFeaturedCollection_DoWork(object sender, DoWorkEventArgs e)
        {
            GetFeaturedCollectionListTemp();
        }

        /// <summary>
        /// Builds FeaturedCollectionListTemp from the repository. It is called on the worker thread
        /// from DoWork and on the event's thread from OnUpdateCollectionEvent.
        /// </summary>
        private void GetFeaturedCollectionListTemp()
        {
            // While the metadata list still holds items, it returns at once and leaves
            // FeaturedCollectionListTemp as it was, so the caller reuses the previous temp
            // contents.
            if (this.WallpapperColMetadata.Count > 0)
            {
                return;
            }

            if (this.FeaturedCollectionListTemp == null)
            {
                this.FeaturedCollectionListTemp = new List<WallpaperCollectionModel>();
            }

            this.FeaturedCollectionListTemp.Clear();
            this.WallpapperColMetadata.Clear();
            // Fetches the collections once, so this finishes even when none comes back.
            if (this.WallpapperColMetadata == null || this.WallpapperColMetadata.Count == 0)
            {
                this.WallpapperColMetadata = WallpapersCollectionRepository.GetXWallpaperCollections("UpdatedAt", Wallpaper.SORT_DESC, _rowItemsCount);
                System.Threading.Thread.Sleep(100);
            }

            LoggingExtensions.LogInfo(this, $"GetXWallpaperCollections,_rowItemsCount:{_rowItemsCount}", nameof(GetFeaturedCollectionListTemp));

            // The high-contrast system setting is passed to the converter, so the models are built
            // for the current contrast mode.
            if (this.WallpapperColMetadata != null && WallpapperColMetadata.Count > 0)
            {
                AccessibilitySettings uiSetting = new AccessibilitySettings();
                var data = ImageGalleryUtility.WallpaperCollectionModelConvertor(this.WallpapperColMetadata, uiSetting.HighContrast, RelatedkeywordType.None);

                this.FeaturedCollectionListTemp.AddRange(data);
            }

            // Emptying the metadata lets the next call pass the early return above.
            this.WallpapperColMetadata.Clear();
        }

        /// <summary>
        /// Runs on the thread of its caller: the UI thread for a worker completion, or the event's
        /// thread for OnUpdateCollectionEvent. Thumbnails are attached before the comparison so
        /// that they are part of the JSON compared.
        /// </summary>
        private void SetFeaturedCollectionListTempToWallpaperCollections()
        {
            // This queries the repository once per collection that has not been cached yet, on the
            // current thread.
            foreach (var item in this.FeaturedCollectionListTemp)
            {
                AddWallPaperForCollection(item);
            }

            if (!EqualList(this.WallpaperCollections, this.FeaturedCollectionListTemp))
            {
                this.WallpaperCollections = new ObservableCollection<WallpaperCollectionModel>(this.FeaturedCollectionListTemp);
            }

            // The total comes from the repository rather than from the loaded list, which holds at
            // most _rowItemsCount collections.
            TotalFeatureCollectionCount = WallpapersCollectionRepository.GetAllFeaturedCollectionCount();
            LoggingExtensions.LogInfo(this, $"UpdateGalleryCacheFeaturedCollection:{BrowseFeaturedCollectionLoaderVisibility}", nameof(SetFeaturedCollectionListTempToWallpaperCollections));

            BrowseFeaturedCollectionLoaderVisibility = Visibility.Collapsed;
            this.GetWidgetWallpaper();
        }

        /// <summary>
        /// Gives a collection model exactly three thumbnails and its count of fresh wallpapers. It
        /// runs once per model and only when the see-more feature is on.
        /// </summary>
        private void AddWallPaperForCollection(WallpaperCollectionModel collectionModel)
        {
            if (collectionModel.WallPaperInCollectionCached || !SeeMoreFeatureFlag)
            {
                return;
            }

            // Marked before the query, so a collection with no wallpapers is not queried again and
            // keeps its previous thumbnails and fresh count.
            collectionModel.WallPaperInCollectionCached = true;

            var wallpapers = WallpapersRepository.GetAllWallpapersByImageCollectionID(collectionModel.ImageCollectionID, "CreatedAt", "ASC", false);
            if (wallpapers == null || wallpapers.Count == 0)
            {
                return;
            }

            // Fresh means neither clicked nor older than ONE_WEEK in Unix seconds. For example, 5
            // wallpapers with 2 old ones and 1 recent clicked one give 5 − 3 = 2.
            var freshCount = wallpapers.Count - wallpapers.Where(x => (DateTimeOffset.Now.ToUnixTimeSeconds() - x.CreatedAt) >= WallpaperViewModel.ONE_WEEK || x.IsUserClicked).ToList().Count;

            var wallpaperCount = CACHE_COLLECTION_COUNT;
            var count = wallpapers.Count;

            var thumbnailInfoList = new ObservableCollection<ThumbnailInfo>();

            // Walks the wallpapers oldest first by CreatedAt and skips the cover without counting
            // it. Once the list runs out, it pads with the collection's own thumbnail until three
            // entries exist.
            while (true)
            {
                count--;
                if (count >= 0)
                {
                    // count counts down from Count − 1, so Count − count − 1 runs from index 0
                    // upward. For example, 5 wallpapers with the cover at index 1 yield indexes 0,
                    // 2 and 3.
                    var wallpaper = wallpapers[wallpapers.Count - count - 1];
                    var thumbnailUrl = $"{wallpaper.GlobalHost}/{wallpaper.ThumbnailUrl}";

                    // continue skips the wallpaperCount decrement, so the cover does not use up
                    // one of the three slots.
                    if (wallpaper.ID == collectionModel.CoverID)
                    {
                        continue;
                    }

                    thumbnailInfoList.Add(new ThumbnailInfo(thumbnailUrl));
                }
                else
                {
                    // Example: a collection with 2 wallpapers, none the cover, gets both
                    // thumbnails plus the collection thumbnail as the third entry.
                    thumbnailInfoList.Add(new ThumbnailInfo(collectionModel.ThumbnailUrl));
                }

                wallpaperCount--;
                if (wallpaperCount <= 0)
                {
                    break;
                }
            }

            collectionModel.FreshWallpapersCount = freshCount;

            collectionModel.WallpaperMetadatas = thumbnailInfoList;
        }

        /// <summary>
        /// Hands the temp list built by DoWork to the bound collection on the thread that started
        /// the worker.
        /// </summary>
        internal void BgWorkFeaturedCollection_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SetFeaturedCollectionListTempToWallpaperCollections();
        }
        /// <summary>
        /// Builds ArtWorkWallpapersListTemp on a worker thread. The bound ArtworkWallpapers
        /// collection is only replaced in the completion handler.
        /// </summary>
        internal void BgWorkArtWorkWallpaper_DoWork(object sender, DoWorkEventArgs e)
        {
            if (this.ArtWorkWallpapersListTemp == null)
            {
                this.ArtWorkWallpapersListTemp = new List<WallpaperViewModel>();
            }

            this.ArtWorkWallpapersListTemp.Clear();
            ArtWorkWallpaperMetadata.Clear();
            // Fetches the section once, as the global section does, so the worker finishes even when
            // no artwork is returned. It writes the backing field directly so the property setter's
            // change notification is not raised from the worker thread.
            if (_artWorkWallpaperMetadata == null || _artWorkWallpaperMetadata.Count == 0)
            {
                if (SeeMoreFeatureFlag)
                {
                    _artWorkWallpaperMetadata = WallpapersRepository.GetXWallpapersBySection("CreatedAt", Wallpaper.SORT_DESC, _rowItemsCount - 1, "COMMUNITY_ARTWORK");
                }
                else
                {
                    _artWorkWallpaperMetadata = WallpapersRepository.GetXWallpapersBySection("CreatedAt", Wallpaper.SORT_DESC, _rowItemsCount, "COMMUNITY_ARTWORK");
                }

                System.Threading.Thread.Sleep(100);
            }

            // Reads the backing field directly, so the lazy getter is bypassed while the list is
            // converted.
            for (int i = 0; i < _artWorkWallpaperMetadata.Count; i++)
            {
                this.ArtWorkWallpapersListTemp.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(_artWorkWallpaperMetadata[i], IsUserLoggedIn, "COMMUNITY_ARTWORK", RelatedkeywordType.None));
            }

            ArtWorkWallpaperMetadata.Clear();
        }
        /// <summary>
        /// Unlike the global handler, this fetches the section total synchronously on the thread
        /// that started the worker.
        /// </summary>
        internal void BgWorkArtWorkWallpaper_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!EqualList(this.ArtworkWallpapers, this.ArtWorkWallpapersListTemp))
            {
                ArtworkWallpapers = new ObservableCollection<WallpaperViewModel>(this.ArtWorkWallpapersListTemp);
            }

            TotalArtworkWallpapersCount = WallpapersRepository.GetWallpapersCountBySection("COMMUNITY_ARTWORK");
            if (SeeMoreFeatureFlag)
            {
                // The folder button appears only when more artwork exists than a section shows.
                // For example, a total of 12 with RowItemsCount 10 makes it visible, and a total
                // of 10 keeps it collapsed.
                SeeMoreFolderedVisibility = TotalArtworkWallpapersCount > RowItemsCount ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                SeeMoreFolderedVisibility = Visibility.Collapsed;
            }

            BrowseArtWorkWallpaperLoaderVisibility = Visibility.Collapsed;
            // The count was already published by the TotalArtworkWallpapersCount setter, so
            // subscribers receive it twice.
            _eventAggregator.GetEvent<ArtWorkWallpaperSeeMoreFolderedCachingEvent>().Publish(_totalArtworkWallpaperCount);
            this.GetWidgetWallpaper();
        }

        /// <summary>
        /// Compares two lists by the hash of their JSON serialization. A null or empty list on
        /// either side always counts as different, so two empty lists still cause a replacement.
        /// </summary>
        private bool EqualList<T>(IList<T> list, IList<T> listTemp)
        where T : class
        {
            if (list == null ||
                listTemp == null ||
                list.Count == 0 ||
                listTemp.Count == 0 ||
                JsonConvert.SerializeObject(list).GetHashCode() != JsonConvert.SerializeObject(listTemp).GetHashCode())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens the details of a wallpaper whose ID was left by the widget. It is called after
        /// each section finishes loading.
        /// </summary>
        internal void GetWidgetWallpaper()
        {
            var wallPaperId = GalleryCommon.GetWallpaperId();
            if (!string.IsNullOrEmpty(wallPaperId))
            {
                // The ID is cleared before the lookup. Only the first caller acts on it, and an ID
                // with no matching wallpaper is dropped without opening anything.
                GalleryCommon.ClearWallPaperId();
                Wallpaper wallpaper = WallpapersRepository.GetWallpaperByID(wallPaperId);
                var section = string.Empty;
                if (wallpaper != null)
                {
                    switch (wallpaper.Section)
                    {
                        case "COMMUNITY_ARTWORK":
                            section = "COMMUNITY_ARTWORK";
                            break;
                        case "GLOBAL":
                            section = "GLOBAL";
                            break;
                        // For collection wallpapers, the section passed on is the collection's
                        // name, looked up through a new repository instance.
                        case "FEATURE_COLLECTION":
                            string imageCollectionID = wallpaper.ImageCollectionId;
                            WallpapersCollectionRepository collectionRepository = new WallpapersCollectionRepository(true, false);
                            section = collectionRepository.GetCollectionNameByID(imageCollectionID);
                            break;
                        // An unrecognised section leaves the section as an empty string, and the
                        // details are still opened.
                        default:
                            break;
                    }

                    var model = ImageGalleryUtility.ConvertToWallpaperViewModel(
                        wallpaper,
                        IsUserLoggedIn,
                        section,
                        RelatedkeywordType.None);
                    // Executing the model's command opens the details the same way a click on the
                    // grid item would.
                    model.ImageDetailsCommand.Execute();
                }
            }
        }

        /// <summary>
        /// Rebuilds and applies the featured collections synchronously on the thread the event is
        /// delivered on, without the background worker or the loader.
        /// </summary>
        private void OnUpdateCollectionEvent()
        {
            this.GetFeaturedCollectionListTemp();
            this.SetFeaturedCollectionListTempToWallpaperCollections();
        }
    }
}
