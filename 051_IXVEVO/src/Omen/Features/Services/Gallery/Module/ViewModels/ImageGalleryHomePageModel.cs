/*
 * Drives the image gallery home page. It loads a "global" wallpaper row and a row of featured
 * collections on two BackgroundWorkers: each DoWork queries its repository and fills a temporary
 * list, and the matching RunWorkerCompleted swaps that list into the bound ObservableCollection
 * only when its JSON differs from what is shown. Each completion handler then hides its loader and
 * refreshes the totals. Both completion handlers finish by opening any wallpaper that a widget
 * asked to show. LoadedExecute must run before the workers start, because it sets the row size and
 * shows the loaders; Unload empties everything again.
 */
#define TRACE
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Models;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Windows.UI.ViewManagement;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    /// <summary>
    /// v1.1 version InmageGallery and Hompage view model.
    /// </summary>
    public class ImageGalleryHomePageModel : BindableBase
    {
        #region field

        /// <summary>
        /// Number of preview thumbnails AddWallPaperForCollection builds for each featured
        /// collection; short collections are padded up to this count.
        /// </summary>
        private const int CACHE_COLLECTION_COUNT = 3;

        internal WallpapersCollectionRepository _wallpapersCollectionRepository_v1;
        /// <summary>
        /// Lazily recreates the repository only if the field was set to null; the constructor
        /// normally fills it with the testMode value.
        /// </summary>
        public virtual WallpapersRepository WallpapersRepository_v1
        {
            get
            {
                if (_wallpapersRepository_v1 == null)
                {
                    _wallpapersRepository_v1 = new WallpapersRepository(true);
                }

                return _wallpapersRepository_v1;
            }
        }

        #region InmageGallery

        internal WallpapersRepository _wallpapersRepository_v1;
        /// <summary>
        /// The fallback passes false where the constructor passes testMode, so a recreated
        /// repository never uses the mock API.
        /// </summary>
        public virtual WallpapersCollectionRepository WallpapersCollectionRepository_v1
        {
            get
            {
                if (_wallpapersCollectionRepository_v1 == null)
                {
                    _wallpapersCollectionRepository_v1 = new WallpapersCollectionRepository(true, false);
                }

                return _wallpapersCollectionRepository_v1;
            }
        }

        private ObservableCollection<WallpaperCollectionModel> _wallpaperCollectionsModel_v1;
        public ObservableCollection<WallpaperCollectionModel> WallpaperCollections_v1
        {
            get
            {
                if(_wallpaperCollectionsModel_v1 == null)
                {
                    _wallpaperCollectionsModel_v1 = new ObservableCollection<WallpaperCollectionModel>();
                }
                return _wallpaperCollectionsModel_v1;
            }
            set
            {
                _wallpaperCollectionsModel_v1 = value;
                // The replaced collection is announced through WallpapersGridRefreshedEvent.
                // Clear() or Add() on the existing collection does not pass through this setter.
                _eventAggregator_v1.GetEvent<WallpapersGridRefreshedEvent>().Publish();
                RaisePropertyChanged("WallpaperCollections_v1");
            }
        }

        private ObservableCollection<WallpaperViewModel> _wallpapers_v1;
        public virtual ObservableCollection<WallpaperViewModel> Wallpapers_v1
        {
            get
            {
                if (_wallpapers_v1 == null)
                {
                    _wallpapers_v1 = new ObservableCollection<WallpaperViewModel>();
                }
                return _wallpapers_v1;
            }
            set
            {
                _wallpapers_v1 = value;
                _eventAggregator_v1.GetEvent<WallpapersGridRefreshedEvent>().Publish();
                RaisePropertyChanged("Wallpapers_v1");
            }
        }

        /// <summary>
        /// Filled by the global worker's DoWork and read by its RunWorkerCompleted handler, so it
        /// holds only the latest batch.
        /// </summary>
        public List<WallpaperViewModel> GlobalWallpaperssListTemp_v1 { get; set; }

        /// <summary>
        /// Featured-collection counterpart of GlobalWallpaperssListTemp_v1, written in DoWork and
        /// consumed in RunWorkerCompleted.
        /// </summary>
        public List<WallpaperCollectionModel> FeaturedCollectionListTemp_v1 { get; set; }

        public Visibility BrowseGlobalWallpaperLoaderVisibility_v1
        {
            get => _browseGlobalWallpaperLoaderVisibility_v1;
            set
            {
                _browseGlobalWallpaperLoaderVisibility_v1 = value;
                RaisePropertyChanged("BrowseGlobalWallpaperLoaderVisibility_v1");
            }
        }

        public Visibility BrowseFeaturedCollectionLoaderVisibility_v1
        {
            get => _browseFeaturedCollectionLoaderVisibility_v1;
            set
            {
                _browseFeaturedCollectionLoaderVisibility_v1 = value;
                RaisePropertyChanged("BrowseFeaturedCollectionLoaderVisibility_v1");
            }
        }

        public Visibility SeeMoreFolderedVisibility_v1
        {
            get => _seeMoreFolderedVisibility_v1;
            set
            {
                _seeMoreFolderedVisibility_v1 = value;
                RaisePropertyChanged("SeeMoreFolderedVisibility_v1");
            }
        }

        private double _maxFeaturedCollectionHeight = 340;
        private double _maxFeaturedWallpaperHeight = 580;
        private double _maxGlobalWallpaperHeight = 290;

        /// <summary>
        /// The getter replaces a null list with an empty one, so a repository call that returns
        /// null still leaves a list the loops can use.
        /// </summary>
        public List<Wallpaper> WallpaperMetadata_v1
        {
            get
            {
                if (_wallpaperMetadata_v1 == null)
                {
                    _wallpaperMetadata_v1 = new List<Wallpaper>();
                }

                return _wallpaperMetadata_v1;
            }
            set
            {
                _wallpaperMetadata_v1 = value;
                RaisePropertyChanged("WallpaperMetadata_v1");
            }
        }


        public List<WallpaperCollection> WallpapperColMetadata_v1
        {
            get
            {
                if (_wallpaperColMetadata_v1 == null)
                {
                    _wallpaperColMetadata_v1 = new List<WallpaperCollection>();
                }

                return _wallpaperColMetadata_v1;
            }
            set
            {
                _wallpaperColMetadata_v1 = value;
                RaisePropertyChanged("WallpapperColMetadata_v1");
            }
        }

        public double MaxFeaturedCollectionHeight_v1
        {
            get => _maxFeaturedCollectionHeight;
            set
            {
                _maxFeaturedCollectionHeight = value;
                RaisePropertyChanged("MaxFeaturedCollectionHeight_v1");
            }
        }

        public double MaxGlobalWallpaperHeight_v1
        {
            get => _maxGlobalWallpaperHeight;
            set
            {
                _maxGlobalWallpaperHeight = value;
                RaisePropertyChanged("MaxGlobalWallpaperHeight_v1");
            }
        }

        public double MaxFeaturedWallpaperHeight_v1
        {
            get => _maxFeaturedWallpaperHeight;
            set
            {
                _maxFeaturedWallpaperHeight = value;
                RaisePropertyChanged("MaxFeaturedWallpaperHeight_v1");
            }
        }

        /// <summary>
        /// One worker per section, so the two sections load in parallel. A section whose worker is
        /// still busy ignores new load requests.
        /// </summary>
        private readonly BackgroundWorker _bgWorkGlobalWallpaper_v1 = new BackgroundWorker();
        private readonly BackgroundWorker _bgWorkFeaturedCollection_v1 = new BackgroundWorker();


        private int _globalFeaturedCollectionCount = 0;
        public virtual int TotalFeatureCollectionCount_v1
        {
            get => _globalFeaturedCollectionCount;
            set
            {
                _globalFeaturedCollectionCount = value;
                RaisePropertyChanged("TotalFeatureCollectionCount_v1");
            }
        }

        private int _totalGlobalWallpaperCount = 0;
        public virtual int TotalGlobalWallpapersCount_v1
        {
            get => _totalGlobalWallpaperCount;
            set
            {
                _totalGlobalWallpaperCount = value;
                // Each change of the total is also published, carrying the new count, for see-more
                // caching.
                _eventAggregator_v1.GetEvent<GlobalpaperSeeMoreFolderedCachingEvent>().Publish(this._totalGlobalWallpaperCount);
                RaisePropertyChanged("TotalGlobalWallpapersCount_v1");
            }
        }

        private List<Wallpaper> _wallpaperMetadata_v1;

        private List<WallpaperCollection> _wallpaperColMetadata_v1;

        private IEventAggregator _eventAggregator_v1;

        /// <summary>
        /// Cached from ImageGalleryStore_v1 on load and passed into every WallpaperViewModel built
        /// here, including the ones built on the worker thread.
        /// </summary>
        public virtual bool IsUserLoggedIn { get; set; }

        private LoginUtil _loginUtil_v1;

        internal virtual LoginUtil LoginUtil_v1
        {
            get
            {
                if (this._loginUtil_v1 == null)
                {
                   this._loginUtil_v1 = new LoginUtil();
                }

                return this._loginUtil_v1;
            }
        }

        private ImageGalleryStore _imageGalleryStore_v1;


        private Visibility _browseGlobalWallpaperLoaderVisibility_v1 = Visibility.Collapsed;
        private Visibility _browseFeaturedCollectionLoaderVisibility_v1 = Visibility.Collapsed;
        private Visibility _seeMoreFolderedVisibility_v1 = Visibility.Collapsed;

        /// <summary>
        /// How many items each section requests; LoadedExecute resets it from MaxItems_v1.
        /// </summary>
        public int RowItemsCount_v1 { get; set; } = 10;

        /// <summary>
        /// Zero means the view has not reported a per-row capacity, and LoadedExecute then falls
        /// back to 10 items.
        /// </summary>
        public int MaxItems_v1 { get; set; }

        public event EventHandler ResetScrollViewToHomeEvent;

        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }

        public DelegateCommand SeeAllGlobalWallpapersCommand { get; set; }
        public DelegateCommand SeeAllSpotLightCollectionCommand { get; set; }

        /// <summary>
        /// Evaluated on every read, so a toggle change affects the next load without rebuilding the
        /// view model.
        /// </summary>
        public virtual bool SeeMoreFeatureFlag_v1 => FeatureToggle.Instance.ShouldEnableSeeMoreFeature();

        #endregion InmageGallery
        #endregion field

        #region constructor
        /// <summary>
        /// Constructor takes bool testMode to decide whether the request should be directed to mock API or not.
        /// </summary>
        /// <param name="testMode">bool, true if mock API is to be used, else false</param>
        public ImageGalleryHomePageModel(bool testMode = false)
        {
            // Both repositories get the same testMode, so the mock or real API is chosen once for
            // the whole page.
            this._wallpapersCollectionRepository_v1 = new WallpapersCollectionRepository(true, testMode);
            this._wallpapersRepository_v1 = new WallpapersRepository(true, testMode);
            
            // Taken from the shared Mediator by default; SetEventAgg can replace it before any
            // setter or command publishes.
            _eventAggregator_v1           = Mediator.EventAggregator;
            this.LoadedCommand            = new DelegateCommand(this.LoadedExecute);
            this.UnloadedCommand          = new DelegateCommand(this.UnloadedCommandExecute);
            this.SeeAllGlobalWallpapersCommand = new DelegateCommand(this.LaunchSeeAllGlobalWallpaperView);
            this.SeeAllSpotLightCollectionCommand = new DelegateCommand(this.LaunchSeeAllSpotLightCollectionView);

            // Keeps the default of 10 items until the view supplies a real row capacity.
            this.MaxItems_v1 = 0; 

            // RunWorkerCompleted is raised after DoWork returns. With a WPF synchronization
            // context it runs on the thread that called RunWorkerAsync, which is why the bound
            // collections are replaced there and not in DoWork.
            this._bgWorkGlobalWallpaper_v1.DoWork += BgWorkGlobalWallpaper_DoWork;
            this._bgWorkGlobalWallpaper_v1.RunWorkerCompleted += BgWorkGlobalWallpaper_RunWorkerCompleted;

            this._bgWorkFeaturedCollection_v1.DoWork += BgWorkFeaturedCollection_DoWork;
            this._bgWorkFeaturedCollection_v1.RunWorkerCompleted += BgWorkFeaturedCollection_RunWorkerCompleted;
        }

        internal virtual ImageGalleryStore ImageGalleryStore_v1
        {
            get
            {
                if (this._imageGalleryStore_v1 == null)
                {
                    this._imageGalleryStore_v1 = new ImageGalleryStore();
                }
                return this._imageGalleryStore_v1;
            }
            set => this._imageGalleryStore_v1 = value;
        }

        #endregion

        #region function

        #region default

        /// <summary>
        /// LoadedCommand, function will be execute when control load in UI
        /// </summary>
        internal void LoadedExecute()
        {
            // Handlers receive null event args; the event only signals that the view should scroll
            // back to its start.
            this.ResetScrollViewToHomeEvent?.Invoke(this, null);
            this.IsUserLoggedIn = this.ImageGalleryStore_v1.IsUserLoggedIn();

            // Two rows' worth of items are requested. For example, MaxItems_v1 = 6 gives
            // RowItemsCount_v1 = 12, and 0 gives 10.
            if (this.MaxItems_v1 != 0)
            {
                this.RowItemsCount_v1 = 2 * this.MaxItems_v1;
            }
            else
            {
                this.RowItemsCount_v1 = 10;
            }

            // Loaders are shown here and hidden by each worker's completion handler, so every call
            // must be followed by a load that completes.
            this.BrowseFeaturedCollectionLoaderVisibility_v1 = Visibility.Visible;
            this.BrowseGlobalWallpaperLoaderVisibility_v1 = Visibility.Visible;
            this.LoadHomePageItems();
        }

        internal virtual void UnloadedCommandExecute()
        {
            this.Unload();
        }

        /// <summary>
        /// In WallpaperCollectionModel, this is for foldered wallpaper cached 3 group.
        /// </summary>
        private void AddWallPaperForCollection(WallpaperCollectionModel collectionModel)
        {
            // Returns early for collections already processed, or when the see-more feature is
            // off; the metadata is then left as the converter produced it.
            if (collectionModel.WallPaperInCollectionCached || !this.SeeMoreFeatureFlag_v1)
            {
                return;
            }

            // Marked before the fetch, so a collection whose fetch returns nothing is not fetched
            // again.
            collectionModel.WallPaperInCollectionCached = true;

            // Wallpapers are sorted by CreatedAt ascending, so the thumbnails taken below are the
            // oldest ones in the collection.
            List<Wallpaper> wallpapers = this.WallpapersRepository_v1.GetAllWallpapersByImageCollectionID(collectionModel.ImageCollectionID, "CreatedAt", "ASC", false);
            if (wallpapers == null || wallpapers.Count == 0)
            {
                return;
            }

            // Fresh means created less than 7 * 24 * 3600 = 604800 seconds ago and not yet
            // clicked. For example, 10 wallpapers of which 4 are older or clicked gives 6.
            var fresWallpapersCountInGroup = wallpapers.Count - wallpapers.Where(x => (DateTimeOffset.Now.ToUnixTimeSeconds() - x.CreatedAt) >= 7 * 24 * 3600 || x.IsUserClicked).ToList().Count;

            int subWallpaperCount = CACHE_COLLECTION_COUNT;

            var len = wallpapers.Count();

            var collectionMetaData = new ObservableCollection<ThumbnailInfo>();

            // Each pass picks the next wallpaper from the front of the list. With 5 wallpapers,
            // len goes 4, 3, 2 and the indexes taken are 0, 1, 2.
            do
            {
                // Once the collection has run out of wallpapers, len goes negative and the
                // collection's own thumbnail fills the slot. With 2 wallpapers the result is
                // wallpaper 0, wallpaper 1, then the collection thumbnail.
                if (--len >= 0)
                {
                    // Count - len - 1 turns the decreasing len into an increasing index from 0.
                    var wallpaper = wallpapers[wallpapers.Count() - len - 1];

                    string tempWallpaperThumbnailUrl = $"{wallpapers[wallpapers.Count() - len - 1].GlobalHost}/{wallpapers[wallpapers.Count() - len - 1].ThumbnailUrl}";

                    //Skip the wallpaper used as the collection cover.
                    if (wallpaper.ID == collectionModel.CoverID)
                        continue;

                    // The URL is built from the wallpaper's GlobalHost and ThumbnailUrl joined by
                    // a slash.
                    collectionMetaData.Add(new ThumbnailInfo(tempWallpaperThumbnailUrl));
                }
                else
                {
                    collectionMetaData.Add(new ThumbnailInfo(collectionModel.ThumbnailUrl));
                }
                // Skipping the cover uses continue, which jumps to the while test without this
                // decrement, so the cover does not use up a slot and the result still has exactly
                // three entries.
                subWallpaperCount--;
            } while (subWallpaperCount > 0);


            // Both values are set only after the loop, so the model never exposes a half-filled
            // thumbnail list.
            collectionModel.FreshWallpapersCount = fresWallpapersCountInGroup;
            collectionModel.WallpaperMetadatas = collectionMetaData;
        }

        internal virtual void SetEventAgg(IEventAggregator eventaggregator)
        {
            // Replaces the aggregator used by every later publish in this class, including the
            // collection setters.
            this._eventAggregator_v1 = eventaggregator;
        }

        public void Unload()
        {
            // Passing true also empties the bound collections; Clear() bypasses the setters, so no
            // WallpapersGridRefreshedEvent is published on unload.
            ClearWallPaperCollections(true);
            ClearFeaturedCollections(true);
        }

        #endregion default

        #region InmageGallery

        /// <summary>
        /// LaunchSeeAllGlobalWallpaperView, Publish SeeAllWallpapersEvent to image gallery view.
        /// </summary>
        internal void LaunchSeeAllGlobalWallpaperView()
        {
            // The section is sent as the enum member's name string, not as the enum value.
            this._eventAggregator_v1.GetEvent<SeeAllWallpapersEvent>().Publish(nameof(SeeAllWallpapersEvent.WallpaperSection.GLOBAL));
        }

        internal void LaunchSeeAllSpotLightCollectionView()
        {
            this._eventAggregator_v1.GetEvent<SeeAllWallpapersEvent>().Publish(nameof(SeeAllWallpapersEvent.WallpaperSection.FEATURE_COLLECTION));
        }

        public void ClearWallPaperCollections(bool cleanAll = false)
        {
            // The raw metadata is always dropped; the view models shown in the UI are kept unless
            // cleanAll is true.
            this.WallpaperMetadata_v1.Clear();
            if (cleanAll)
                this.Wallpapers_v1.Clear();
        }

        public void ClearFeaturedCollections(bool cleanAll = false)
        {
            this.WallpapperColMetadata_v1.Clear();
            if (cleanAll)
                this.WallpaperCollections_v1.Clear();
        }

        public void LoadHomePageItems()
        {
            this.IsUserLoggedIn = this.ImageGalleryStore_v1.IsUserLoggedIn();
            // RunWorkerAsync throws if the worker is still running, so a load requested during a
            // running load is skipped, not queued.
            if (!this._bgWorkGlobalWallpaper_v1.IsBusy)
            {
                this._bgWorkGlobalWallpaper_v1.RunWorkerAsync();
            }
            if (!this._bgWorkFeaturedCollection_v1.IsBusy)
            {
                this._bgWorkFeaturedCollection_v1.RunWorkerAsync();
            }
        }

        public void LoadGlobalWallpaperSectionData()
        {
            if (!this._bgWorkGlobalWallpaper_v1.IsBusy)
            {
                this._bgWorkGlobalWallpaper_v1.RunWorkerAsync();
            }
        }

        public void LoadFeaturedCollectionSectionData()
        {
            if (!this._bgWorkFeaturedCollection_v1.IsBusy)
            {
                this._bgWorkFeaturedCollection_v1.RunWorkerAsync();
            }
        }

        /// <summary>
        /// LoadHomePageFeaturedCollections, get Homepage featured collection data.
        /// </summary>
        public void LoadHomePageFeaturedCollections()
        {
            // Synchronous counterpart of the featured worker. Unlike the worker, it uses the
            // user's sort order from the store and appends to the existing collection instead of
            // replacing it.
            this.ClearFeaturedCollections(true);
            // Collections are sorted by UpdatedAt; the store's order value picks DESC when it
            // equals the DESC enum member, and ASC otherwise.
            this.WallpapperColMetadata_v1 = this.WallpapersCollectionRepository_v1.GetXWallpaperCollections("UpdatedAt", this.ImageGalleryStore_v1.FeaturedCollectionSortOrder == (int)Common.ImageGallerySortUtils.FeaturedCollectionsSortOrder.DESC ? Wallpaper.SORT_DESC : Wallpaper.SORT_ASC, RowItemsCount_v1);
            // Re-assigning the current values raises PropertyChanged, so the view re-reads both
            // height limits.
            this.MaxFeaturedCollectionHeight_v1 = this._maxFeaturedCollectionHeight;
            this.MaxGlobalWallpaperHeight_v1 = this._maxGlobalWallpaperHeight;
            if (WallpapperColMetadata_v1 != null && WallpapperColMetadata_v1.Count > 0)
            {
                AccessibilitySettings accessibilitySettings = new AccessibilitySettings();
                // The converter receives the system high-contrast flag, which is read fresh on
                // every load.
                WallpaperCollections_v1.AddRange(ImageGalleryUtility.WallpaperCollectionModelConvertor(WallpapperColMetadata_v1, accessibilitySettings.HighContrast));
            }
            // Drops only the raw metadata and keeps the collection just filled.
            this.ClearFeaturedCollections();
        }

        /// <summary>
        /// LoadHomePageGlobalWallpapers, get Homepage global wallpapers data.
        /// </summary>
        public void LoadHomePageGlobalWallpapers()
        {
            this.ClearWallPaperCollections(true);
            // Any sort column other than CREATED_AT falls back to LikeCount; the order falls back
            // to ASC unless DESC is stored.
            this.WallpaperMetadata_v1 = WallpapersRepository_v1.GetXWallpapersBySection(
                           this.ImageGalleryStore_v1.GlobalCollectionSortColumn == (int)Common.ImageGallerySortUtils.GlobalWallpapersSortColumn.CREATED_AT ? "CreatedAt" : "LikeCount",
                           this.ImageGalleryStore_v1.GlobalCollectionSortOrder == (int) Common.ImageGallerySortUtils.GlobalWallpapersSortOrder.DESC ? Wallpaper.SORT_DESC : Wallpaper.SORT_ASC,
                           this.RowItemsCount_v1,
                           nameof(SeeAllWallpapersEvent.WallpaperSection.GLOBAL));
            this.MaxFeaturedCollectionHeight_v1 = this._maxFeaturedCollectionHeight;
            this.MaxGlobalWallpaperHeight_v1 = this._maxGlobalWallpaperHeight;
            // Items are added one by one to the existing collection, so the setter's
            // WallpapersGridRefreshedEvent is not published here.
            for (int i = 0; i < this.WallpaperMetadata_v1.Count; i++)
            {
                Wallpapers_v1.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(this.WallpaperMetadata_v1[i], IsUserLoggedIn, nameof(SeeAllWallpapersEvent.WallpaperSection.GLOBAL)));
            }
            // Leaves Wallpapers_v1 filled and drops only the metadata list.
            this.ClearWallPaperCollections();
        }

        internal void BgWorkGlobalWallpaper_DoWork(object sender, DoWorkEventArgs e)
        {
            // Created on first use by the worker, since nothing else initialises it.
            if (this.GlobalWallpaperssListTemp_v1 == null)
            {
                this.GlobalWallpaperssListTemp_v1 = new List<WallpaperViewModel>();
            }

            // Clearing first means the check below is always true after this, so every run queries
            // the repository.
            this.GlobalWallpaperssListTemp_v1.Clear();
            this.WallpaperMetadata_v1.Clear();

            // Fetches the section once. RunWorkerCompleted, and with it the loader hiding and the
            // widget request, follows even when no wallpaper is returned.
            if (WallpaperMetadata_v1 == null || WallpaperMetadata_v1.Count == 0)
            {
                if (this.SeeMoreFeatureFlag_v1)
                {
                    // With see-more on, the newest wallpapers come first and one fewer item is
                    // requested. For example, RowItemsCount_v1 = 10 requests 9.
                    WallpaperMetadata_v1 = WallpapersRepository_v1.GetXWallpapersBySection("CreatedAt", Wallpaper.SORT_DESC, RowItemsCount_v1 - 1, nameof(SeeAllWallpapersEvent.WallpaperSection.GLOBAL));
                }
                else
                {
                    // With see-more off, the oldest wallpapers come first and a full
                    // RowItemsCount_v1 items are requested.
                    WallpaperMetadata_v1 = WallpapersRepository_v1.GetXWallpapersBySection("CreatedAt", Wallpaper.SORT_ASC, RowItemsCount_v1, nameof(SeeAllWallpapersEvent.WallpaperSection.GLOBAL));
                }
                // The worker thread pauses 100 ms after the query and before converting the
                // results.
                System.Threading.Thread.Sleep(100);
            }

            // Runs on the worker thread and reads IsUserLoggedIn as set by the last load call.
            for (int i = 0; i < this.WallpaperMetadata_v1.Count; i++)
            {
                GlobalWallpaperssListTemp_v1.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(this.WallpaperMetadata_v1[i], IsUserLoggedIn, nameof(SeeAllWallpapersEvent.WallpaperSection.GLOBAL)));
            }

            // The metadata is only a staging list; the converted view models in
            // GlobalWallpaperssListTemp_v1 carry the result to the completion handler.
            this.WallpaperMetadata_v1.Clear();
        }

        internal void BgWorkGlobalWallpaper_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Replacing the collection only on change avoids a grid refresh and PropertyChanged
            // when a reload returns the same wallpapers. An empty list on either side always
            // counts as a change.
            if (!EqualList_v1<WallpaperViewModel>(this.Wallpapers_v1, this.GlobalWallpaperssListTemp_v1))
            {
                Wallpapers_v1 = new ObservableCollection<WallpaperViewModel>(this.GlobalWallpaperssListTemp_v1);
            }

            this.BrowseGlobalWallpaperLoaderVisibility_v1 = Visibility.Collapsed;
            // The section total is queried on the completion thread, after the loader is hidden.
            TotalGlobalWallpapersCount_v1 = WallpapersRepository_v1.GetWallpapersCountBySection(nameof(SeeAllWallpapersEvent.WallpaperSection.GLOBAL));
            if (this.SeeMoreFeatureFlag_v1)
            {
                // The see-more entry appears only when more wallpapers exist than were requested.
                // For example, total 25 with RowItemsCount_v1 = 10 shows it; a total of 10 hides
                // it.
                this.SeeMoreFolderedVisibility_v1 = TotalGlobalWallpapersCount_v1 > RowItemsCount_v1 ? Visibility.Visible : Visibility.Collapsed;
            } else
            {
                this.SeeMoreFolderedVisibility_v1 = Visibility.Collapsed;
            }
            // Published after SeeMoreFolderedVisibility_v1 is set, in addition to the publish done
            // by the TotalGlobalWallpapersCount_v1 setter.
            _eventAggregator_v1.GetEvent<GlobalpaperSeeMoreFolderedCachingEvent>().Publish(TotalGlobalWallpapersCount_v1);

            // Both completion handlers call this, so a widget-requested wallpaper opens as soon as
            // either section finishes loading.
            GetWidgetWallpaper();
        }

        internal void BgWorkFeaturedCollection_DoWork(object sender, DoWorkEventArgs e)
        {
            if (this.FeaturedCollectionListTemp_v1 == null)
            {
                this.FeaturedCollectionListTemp_v1 = new List<WallpaperCollectionModel>();
            }
            this.FeaturedCollectionListTemp_v1.Clear();
            // Cleared so that the check below always triggers a fresh query.
            WallpapperColMetadata_v1.Clear();

            // Same rule as the global section: the collections are fetched once and the worker
            // finishes even when none is returned.
            if (WallpapperColMetadata_v1 == null || WallpapperColMetadata_v1.Count == 0)
            {
                // The worker always uses UpdatedAt descending, whatever sort order the store
                // holds.
                WallpapperColMetadata_v1 = WallpapersCollectionRepository_v1.GetXWallpaperCollections("UpdatedAt", Wallpaper.SORT_DESC, this.RowItemsCount_v1);
                System.Threading.Thread.Sleep(100);
            }
            // The high-contrast flag is read on the worker thread for each load.
            AccessibilitySettings accessibilitySettings = new AccessibilitySettings();
            this.FeaturedCollectionListTemp_v1.AddRange(ImageGalleryUtility.WallpaperCollectionModelConvertor(WallpapperColMetadata_v1, accessibilitySettings.HighContrast));
            // The same staging pattern as the global worker: only the converted models survive in
            // FeaturedCollectionListTemp_v1.
            WallpapperColMetadata_v1.Clear();
        }

        internal void BgWorkFeaturedCollection_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Thumbnail caching runs here, on the completion thread, and performs a repository
            // query for each collection not yet cached.
            foreach (var collectionModel in this.FeaturedCollectionListTemp_v1)
            {
                this.AddWallPaperForCollection(collectionModel);
            }
            
            // The same change test as the global section, so an unchanged result leaves the bound
            // collection and its event untouched.
            if (!EqualList_v1<WallpaperCollectionModel>(this.WallpaperCollections_v1, this.FeaturedCollectionListTemp_v1))
            {
                WallpaperCollections_v1 = new ObservableCollection<WallpaperCollectionModel>(this.FeaturedCollectionListTemp_v1);
            }

            // The featured total is refreshed before the loader is hidden.
            TotalFeatureCollectionCount_v1 = WallpapersCollectionRepository_v1.GetAllFeaturedCollectionCount();
            BrowseFeaturedCollectionLoaderVisibility_v1 = Visibility.Collapsed;

            // Whichever section finishes first gets to handle the pending widget request.
            GetWidgetWallpaper();
        }

        #endregion InmageGallery

        /// <summary>
        /// Treats the lists as equal only when both are non-null and non-empty and their JSON
        /// serializations produce the same string hash code.
        /// </summary>
        private bool EqualList_v1<T>(IList<T> list_v1, IList<T> listTemp_v1) where T : class
        {
            // Two empty lists compare as different, so an empty result still replaces the bound
            // collection and publishes the refresh event.
            if(list_v1 == null || listTemp_v1 == null || list_v1.Count == 0 || listTemp_v1.Count == 0 || Newtonsoft.Json.JsonConvert.SerializeObject(list_v1).GetHashCode() != Newtonsoft.Json.JsonConvert.SerializeObject(listTemp_v1).GetHashCode())
            {
                return false;
            }
            return true;
        }

        internal void GetWidgetWallpaper()
        {
            // A non-empty id means a widget asked for a specific wallpaper to be opened.
            string wallpaperId = GalleryCommon.GetWallpaperId();
            if (!string.IsNullOrEmpty(wallpaperId))
            {
                // The id is cleared before the lookup, so a failed lookup does not leave the
                // request pending.
                GalleryCommon.ClearWallPaperId();
                Wallpaper xWallpaper = WallpapersRepository_v1.GetWallpaperByID(wallpaperId);
                string clickWallpaperSection = string.Empty;
                if (xWallpaper != null)
                {
                    // Only the three known section names are passed on; any other section leaves
                    // the section string empty.
                    switch (xWallpaper.Section)
                    {
                        case nameof(SeeAllWallpapersEvent.WallpaperSection.COMMUNITY_ARTWORK):
                            clickWallpaperSection = nameof(SeeAllWallpapersEvent.WallpaperSection.COMMUNITY_ARTWORK);
                            break;
                        case nameof(SeeAllWallpapersEvent.WallpaperSection.GLOBAL):
                            clickWallpaperSection = nameof(SeeAllWallpapersEvent.WallpaperSection.GLOBAL);
                            break;
                        case nameof(SeeAllWallpapersEvent.WallpaperSection.FEATURE_COLLECTION):
                            clickWallpaperSection = nameof(SeeAllWallpapersEvent.WallpaperSection.FEATURE_COLLECTION);
                            break;
                        default:
                            break;
                    }
                    // A fresh view model is built just to run its details command, which opens the
                    // requested wallpaper.
                    ImageGalleryUtility.ConvertToWallpaperViewModel(xWallpaper, IsUserLoggedIn, clickWallpaperSection).ImageDetailsCommand.Execute();
                }
            }
        }

        #endregion
    }
}
