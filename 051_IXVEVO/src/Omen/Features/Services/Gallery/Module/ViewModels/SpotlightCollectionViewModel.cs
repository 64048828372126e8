/*
 * Backs a spotlight page that lists featured wallpaper collections and lets the user sort them by
 * date added or by game name. Loading starts a BackgroundWorker: its DoWork handler fetches
 * collections from the collection repository into WallpaperCollectionsTemp. Its completion handler
 * then attaches preview thumbnails and fresh counts and publishes a copy as WallpaperCollections.
 * WallpaperCollectionsTemp stays the source for each later re-sort, which runs when either sort
 * property is set or the sort command executes. Unloading clears the shown list and publishes the
 * sort state, and the back command publishes one of two navigation events depending on
 * FromGallerySearch.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Models;
using IXVEVO.Omen.Features.Services.Gallery.Module.Properties;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using IXVEVO.Omen.ReleaseNotes.Prism;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Windows.UI.ViewManagement;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    public class SpotlightCollectionViewModel : BindableBase
    {
        #region Variables

        /// <summary>
        /// Runs LoadFeaturedCollection in BgWork_DoWork, and BgWork_RunWorkerCompleted then builds
        /// the bound list from its results.
        /// </summary>
        private readonly BackgroundWorker _bgWork = new BackgroundWorker();

        /// <summary>
        /// LoadedExecute treats null the same as false and resets the flag to false after applying
        /// the default sort once.
        /// </summary>
        public bool? _isDefaultSort = false; //This flag to check whether sort order need to set back to Default(0) when we enter the feature collection page again
        private int _wallpaperCollectionsCount;
        /// <summary>
        /// Number of preview thumbnails AddWallPaperForCollection builds for each collection; the
        /// collection's own thumbnail fills any slots that wallpapers cannot.
        /// </summary>
        private const int CACHE_COLLECTION_COUNT = 3;

        private Visibility _browseLoaderVisibility = Visibility.Collapsed;

        private string _featuredCollectionDateAdded = Resources.NewestToOldest;
        private string _featuredCollectionSortByGame = Resources.GameNameSortAZ;
        private int _featuredCollectionSortColumn;
        private int _featuredCollectionSortOrder;
        private double _maxFeaturedCollectionHeight;
        private readonly IEventAggregator _eventAggregator;
        private ImageGalleryStore _imageGalleryStore;
        internal WallpapersRepository _wallpapersRepository;
        internal WallpapersCollectionRepository _wallpapersCollectionRepository;
        public bool FromGallerySearch;
        private ObservableCollection<WallpaperCollectionModel> _wallpaperCollectionsModel;

        public event EventHandler ResetScrollViewToHomeEvent;

        #endregion
        #region Properties 

        public string DateAdded
        {
            get => _featuredCollectionDateAdded;
            set
            {
                _featuredCollectionDateAdded = value;
                RaisePropertyChanged(nameof(DateAdded));
            }
        }
        public string SortByGame
        {
            get => _featuredCollectionSortByGame;
            set
            {
                _featuredCollectionSortByGame = value;
                RaisePropertyChanged(nameof(SortByGame));
            }
        }

        /// <summary>
        /// Read on every call; while it returns false, AddWallPaperForCollection adds no previews
        /// or fresh count.
        /// </summary>
        public virtual bool SeeMoreFeatureFlag => FeatureToggle.Instance.ShouldEnableSeeMoreFeature();

        /// <summary>
        /// Source list filled by LoadFeaturedCollection; ApplySortFeaturedCollection reads it
        /// without changing it and does nothing while it is null.
        /// </summary>
        public List<WallpaperCollectionModel> WallpaperCollectionsTemp { get; set; }

        public int WallpaperCollectionsCount
        {
            get => _wallpaperCollectionsCount;
            set => SetProperty(ref _wallpaperCollectionsCount, value);
        }

        /// <summary>
        /// Created lazily on first access; the completion handler uses it to fetch the collection
        /// wallpapers.
        /// </summary>
        public virtual WallpapersRepository WallpapersRepository => _wallpapersRepository ?? (_wallpapersRepository = new WallpapersRepository(true));
        public Visibility BrowseLoaderVisibility
        {
            get => _browseLoaderVisibility;
            set
            {
                _browseLoaderVisibility = value;
                RaisePropertyChanged(nameof(BrowseLoaderVisibility));
            }
        }

        public virtual bool IsUserLoggedIn { get; set; }

        /// <summary>
        /// The getter creates an empty collection on first read, so Clear never meets null. The
        /// setter replaces the instance, which ApplySortFeaturedCollection relies on to detect a
        /// newer sort.
        /// </summary>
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
            set
            {
                _wallpaperCollectionsModel = value;
                RaisePropertyChanged(nameof(WallpaperCollections));
            }
        }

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
            set => _imageGalleryStore = value;
        }

        /// <summary>
        /// Created lazily on first access and queried by LoadFeaturedCollection.
        /// </summary>
        public virtual WallpapersCollectionRepository WallpapersCollectionRepository => _wallpapersCollectionRepository
                                                                                        ?? (_wallpapersCollectionRepository =
                                                                                            new WallpapersCollectionRepository(true, false));
        /// <summary>
        /// Every set, even to the same value, starts a re-sort; GetAwaiter does not wait for it to
        /// finish.
        /// </summary>
        public virtual int FeaturedCollectionSortColumn
        {
            get => _featuredCollectionSortColumn;
            set
            {
                _featuredCollectionSortColumn = value;
                ApplySortFeaturedCollection(FeaturedCollectionSortColumn, FeaturedCollectionSortOrder).GetAwaiter();
                RaisePropertyChanged(nameof(FeaturedCollectionSortColumn));
            }
        }

        /// <summary>
        /// Value 1 means ascending and switches both labels to their reversed text (OldestToNewest,
        /// GameNameSortZA), while any other value uses the default labels. Like the column setter,
        /// it starts a re-sort without waiting.
        /// </summary>
        public virtual int FeaturedCollectionSortOrder
        {
            get => _featuredCollectionSortOrder;
            set
            {
                _featuredCollectionSortOrder = value;
                DateAdded = FeaturedCollectionSortOrder == 1 ? Resources.OldestToNewest : Resources.NewestToOldest;
                SortByGame = FeaturedCollectionSortOrder == 1 ? Resources.GameNameSortZA : Resources.GameNameSortAZ;

                ApplySortFeaturedCollection(FeaturedCollectionSortColumn, FeaturedCollectionSortOrder).GetAwaiter();
                RaisePropertyChanged(nameof(FeaturedCollectionSortOrder));
            }
        }

        public double MaxFeaturedCollectionHeight
        {
            get => _maxFeaturedCollectionHeight;
            set
            {
                _maxFeaturedCollectionHeight = value;
                RaisePropertyChanged(nameof(MaxFeaturedCollectionHeight));
            }
        }
        #endregion

        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }
        public DelegateCommand FeaturedCollectionSortCommand { get; set; }
        public DelegateCommand BackToGalleryCommand { get; set; }

        public SpotlightCollectionViewModel(bool fromGallerySearch = false)
        {
            FromGallerySearch = fromGallerySearch;
            _eventAggregator = global::IXVEVO.Omen.Core.Common.Events.Mediator.EventAggregator;

            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            BackToGalleryCommand = new DelegateCommand(BackToGalleryCommandExecute);
            FeaturedCollectionSortCommand = new DelegateCommand(FeaturedCollectionSortCommandExecute);

            _bgWork.DoWork += BgWork_DoWork;
            _bgWork.RunWorkerCompleted += BgWork_RunWorkerCompleted;
        }

        /// <summary>
        /// Applies the default sort first when flagged and records the view for analytics without
        /// waiting (skipped if the tracker is null). It then starts the background load unless one
        /// is still running, so a Loaded event during a load starts no second fetch.
        /// </summary>
        internal virtual void LoadedExecute()
        {
            if (_isDefaultSort ?? false)
            {
                LoadDefaultSort();
                _isDefaultSort = false;
            }
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(
                AnalyticsConstantsImageGalleryModule.GalleryModule,
                AnalyticsConstantsImageGalleryModule.GallerySpotLightView).ConfigureAwait(false);

            if (!_bgWork.IsBusy)
            {
                _bgWork.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Empties the shown list but keeps WallpaperCollectionsTemp, then publishes a map from
        /// this view's name to its sort key to SaveSortingUIChangesEvent subscribers.
        /// </summary>
        internal virtual void UnloadedExecute()
        {
            WallpaperCollections.Clear();

            Dictionary<string, string> sortOrders = new Dictionary<string, string>
            {
                {"SpotlightCollectionView", "FEATURE_COLLECTION" }
            };
            _eventAggregator.GetEvent<SaveSortingUIChangesEvent>().Publish(sortOrders);
        }

        /// <summary>
        /// Raises ResetScrollViewToHomeEvent with null event args before navigating.
        /// </summary>
        public void BackToGalleryCommandExecute()
        {
            ResetScrollViewToHomeEvent?.Invoke(this, null);

            // Publishes GalleryQuitSearchEvent when opened from search, otherwise
            // WallpaperBackToMainGrid with this view's name.
            if (FromGallerySearch)
            {
                _eventAggregator.GetEvent<GalleryQuitSearchEvent>().Publish();
            }
            else
            {
                _eventAggregator.GetEvent<WallpaperBackToMainGrid>().Publish("SpotlightCollectionView");
            }
        }

        /// <summary>
        /// Re-runs the sort with the current column and order; no property changes, so the setters'
        /// label updates do not happen here.
        /// </summary>
        internal virtual void FeaturedCollectionSortCommandExecute()
        {
            this.LogInfo($"Set sort order on to SortSelectedItem = {FeaturedCollectionSortOrder} on up/down.");
            ApplySortFeaturedCollection(FeaturedCollectionSortColumn, FeaturedCollectionSortOrder).GetAwaiter();

        }

        //Apply sort function
        public async Task ApplySortFeaturedCollection(int sortColumn, int sortOrder)
        {
            // Does nothing before the first load. Otherwise the bound list is swapped at once for
            // a new empty collection, which is then filled from WallpaperCollectionsTemp.
            if (WallpaperCollectionsTemp != null)
            {
                var wallpaperCollectionsList = WallpaperCollectionsTemp;
                var sortedCollections = new ObservableCollection<WallpaperCollectionModel>();
                WallpaperCollections = sortedCollections;
                // Yields so that a call started in the meantime can replace WallpaperCollections,
                // and this run then sees a different instance and stops. For example,
                // LoadDefaultSort sets the column and then the order, which starts two sorts; the
                // first normally stops and the second fills the list.
                await Task.Delay(1);
                if (!ReferenceEquals(WallpaperCollections, sortedCollections))
                {
                    return;
                }

                // Order 0 puts the newest UpdatedAt first and order 1 the oldest first, and the
                // game-name column passes the current order to FeaturedCollectionRegroup in both
                // branches. Any other order or column value leaves the bound list empty.
                switch (sortOrder)
                {
                    case 0: // Descending
                        switch (sortColumn)
                        {
                            case 0: // Date added
                                ObservableCollectionAsyncLoad.Load(WallpaperCollections,
                                    wallpaperCollectionsList.OrderByDescending(o => o.UpdatedAt).ToList());
                                break;
                            case 1: // Game name
                                ObservableCollectionAsyncLoad.Load(WallpaperCollections,
                                    ImageGalleryUtility.FeaturedCollectionRegroup(wallpaperCollectionsList, FeaturedCollectionSortOrder));
                                break;
                        }
                        break;
                    case 1: // Ascending
                        switch (sortColumn)
                        {
                            case 0: // Date added
                                ObservableCollectionAsyncLoad.Load(WallpaperCollections,
                                    wallpaperCollectionsList.OrderBy(o => o.UpdatedAt).ToList());
                                break;
                            case 1: // Game name
                                ObservableCollectionAsyncLoad.Load(WallpaperCollections,
                                    ImageGalleryUtility.FeaturedCollectionRegroup(wallpaperCollectionsList, FeaturedCollectionSortOrder));
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Rebuilds WallpaperCollectionsTemp from the repository in the order given by
        /// GetSelectedWallpaperSortOrder and converts it using the current high-contrast setting.
        /// Entries get the collection-name keyword type only when the page was opened from gallery
        /// search.
        /// </summary>
        public void LoadFeaturedCollection()
        {
            if (WallpaperCollectionsTemp == null)
            {
                WallpaperCollectionsTemp = new List<WallpaperCollectionModel>();
            }
            WallpaperCollectionsTemp.Clear();

            List<WallpaperCollection> result = WallpapersCollectionRepository.GetAllWallpaperCollections(
                             GetSelectedWallpaperSortOrder().Item1,
                             GetSelectedWallpaperSortOrder().Item2,
                             GetSelectedWallpaperSortOrder().Item3);

            // A null or empty result leaves the list empty.
            if (result != null && result.Count > 0)
            {
                AccessibilitySettings accessibility = new AccessibilitySettings();
                WallpaperCollectionsTemp.AddRange(ImageGalleryUtility.WallpaperCollectionModelConvertor(
                    result,
                    accessibility.HighContrast,
                    FromGallerySearch ? RelatedkeywordType.CollectionName : RelatedkeywordType.None));
            }
            // For the game-name column, the regrouped list replaces the old one, so
            // WallpaperCollectionsTemp may be a new instance after this call.
            if (FeaturedCollectionSortColumn == 1)  // Game name column
            {
                WallpaperCollectionsTemp = ImageGalleryUtility.FeaturedCollectionRegroup(WallpaperCollectionsTemp, FeaturedCollectionSortOrder);
            }
        }

        /// <summary>
        /// Shows the loader, caches the login state, then loads the collections.
        /// </summary>
        void BgWork_DoWork(object sender, DoWorkEventArgs e)
        {
            BrowseLoaderVisibility = Visibility.Visible;
            IsUserLoggedIn = ImgGalleryStore.IsUserLoggedIn();
            LoadFeaturedCollection();
        }

        void BgWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Groups all collection wallpapers by ImageCollectionId once, so each collection finds
            // its wallpapers by key; collections with no entry get no previews or fresh count.
            var walls = WallpapersRepository.GetCollectionWallpapers().GroupBy(o => o.ImageCollectionId).ToDictionary(g => g.Key, g => g.ToList());
            foreach (var item in WallpaperCollectionsTemp)
            {
                if (walls.TryGetValue(item.ImageCollectionID, out var data))
                {
                    AddWallPaperForCollection(item, data);
                }
            }

            WallpaperCollectionsCount = WallpaperCollectionsTemp.Count;

            // Built as a new collection from the temp list, so clearing it on unload leaves
            // WallpaperCollectionsTemp intact for re-sorting.
            WallpaperCollections = new ObservableCollection<WallpaperCollectionModel>(WallpaperCollectionsTemp);
            BrowseLoaderVisibility = Visibility.Collapsed;
        }

        private void AddWallPaperForCollection(WallpaperCollectionModel collectionModel, List<Wallpaper> wallpapers)
        {
            // Skips models already processed. While the see-more flag is off, it skips every model
            // without marking it.
            if (collectionModel.WallPaperInCollectionCached || !SeeMoreFeatureFlag)
            {
                return;
            }

            // Marked before the empty check, so a collection with no wallpapers also counts as
            // done.
            collectionModel.WallPaperInCollectionCached = true;

            if (wallpapers == null || wallpapers.Count == 0)
            {
                return;
            }

            // number of non-visited
            int unread = wallpapers.Count - wallpapers.Where(x => ((DateTimeOffset)DateTime.Now).ToUnixTimeSeconds() - x.CreatedAt >= 604800L || x.IsUserClicked).ToList().Count();

            #region Heroic Effects Require preview image - 3 max
            // Walks wallpapers from index 0 forward (index is Count - wallpaperCount - 1) and
            // skips the cover. Because count drops only when an entry is added, the loop always
            // ends with exactly three thumbnails. For example, with two wallpapers where the first
            // is the cover, index 0 is skipped, index 1 is added, and two copies of the collection
            // thumbnail fill the rest.
            int count = CACHE_COLLECTION_COUNT;
            int wallpaperCount = wallpapers.Count();
            var metadatas = new ObservableCollection<ThumbnailInfo>();
            do
            {
                wallpaperCount--;
                if (wallpaperCount >= 0)
                {
                    var wp = wallpapers[wallpapers.Count() - wallpaperCount - 1];
                    var path = $"{wp.GlobalHost}/{wp.ThumbnailUrl}";
                    if (wp.ID == collectionModel.CoverID)
                    {
                        continue;
                    }
                    else
                    {
                        metadatas.Add(new ThumbnailInfo(path));
                    }
                }
                else
                {
                    metadatas.Add(new ThumbnailInfo(collectionModel.ThumbnailUrl));
                }
                count--;
            } while (count > 0);
            #endregion

            // The fresh count covers wallpapers that are not clicked and whose CreatedAt is less
            // than 604800 Unix seconds before now.
            collectionModel.FreshWallpapersCount = unread;
            collectionModel.WallpaperMetadatas = metadatas;
        }

        #region Common Function
        /// <summary>
        /// Maps the sort properties to the repository's column, direction and parse flag. Date
        /// added uses UpdatedAt, with 0 giving SORT_DESC and 1 SORT_ASC. Game name uses Name with
        /// the direction inverted, so 0 gives SORT_ASC to match the A-Z label, and sets the flag to
        /// true. Any other column yields an empty column name.
        /// </summary>
        internal Tuple<string, string, bool> GetSelectedWallpaperSortOrder()
        {
            string sortColumn = string.Empty;
            bool isParseInt = false;
            string sortOrder = FeaturedCollectionSortOrder == 0 ? Wallpaper.SORT_DESC : Wallpaper.SORT_ASC;

            switch (FeaturedCollectionSortColumn)
            {
                case 0:
                    sortColumn = nameof(Wallpaper.UpdatedAt);
                    break;
                case 1:
                    sortColumn = nameof(Wallpaper.Name);
                    sortOrder = FeaturedCollectionSortOrder == 0 ? Wallpaper.SORT_ASC : Wallpaper.SORT_DESC;
                    isParseInt = true;
                    break;
                default:
                    break;
            }
            return new Tuple<string, string, bool>(sortColumn, sortOrder, isParseInt);
        }

        /// <summary>
        /// Setting the column and then the order starts two re-sorts and resets both labels to
        /// their defaults.
        /// </summary>
        public void LoadDefaultSort()
        {
            FeaturedCollectionSortColumn = 0;
            FeaturedCollectionSortOrder = 0;
        }
        #endregion
    }
}
