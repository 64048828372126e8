namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
    using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
    using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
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
    using System.Windows;

    /// <summary>
    /// Common Wallpaper ViewModel class
    /// </summary>
    public class CommonWallpapersViewModel : BindableBase
    {
        #region MemberFields...
        /// <summary>
        /// This field stores browse loader visibility
        /// </summary>
        private Visibility _browseLoaderVisibility = Visibility.Collapsed;

        /// <summary>
        /// This field stores Featured Collection Title Visibility.
        /// </summary>
        private Visibility _featuredCollectionTitleVisibility = Visibility.Collapsed;

        private string _wallpaperTitle;

        private string _backToUpperLevelText;

        private readonly IEventAggregator _eventAggregator;

        private readonly BackgroundWorker _bgWork = new System.ComponentModel.BackgroundWorker();

        private bool _loadPending;

        private ObservableCollection<WallpaperViewModel> _wallpapersList;

        internal WallpapersRepository _wallpapersRepository;

        /// <summary>
        /// Null, true and false are all kept; LoadedExecute applies the default sort only when the
        /// value is true, then resets it to false so later loads keep the user's sort.
        /// </summary>
        public Boolean? _isDefaultSort = false;

        private ImageGalleryStore _imageGalleryStore;

        /// <summary>
        /// This will track the maximum image height being calculated.
        /// </summary>
        private double _maxWallpaperHeight;

        /// <summary>
        /// This will store the wallpaper Collection Model.
        /// </summary>
        private WallpaperCollectionModel _wallpaperCollectionModel;

        /// <summary>
        /// Picks where the back buttons lead: search results when true, featured collections or the
        /// main grid when false.
        /// </summary>
        public bool FromGallerySearch;

        /// <summary>
        /// These four label fields hold the text of the sort options, and WallpaperSortOrder
        /// rewrites three of them whenever the direction changes.
        /// </summary>
        private string _commonWallpapersSortByGame = Resources.GameNameSortAZ;
        private string _commonWallpapersSortByImageTitle = Resources.ImageTitleSortAZ;
        private string _commonWallpapersSortLikes = Resources.SortByLikeCount;
        private string _commonWallpapersDateAdded = Resources.NewestToOldest;
        private int _wallpapersListCount;
        private int _wallpaperSortOrder;
        private int _wallpaperSortColumn;
        #endregion

        #region Events
        public event EventHandler ResetScrollViewToHomeEvent;

        /// <summary>
        /// Unsorted working copy filled by the background loaders; UpdateWallpaperList sorts it
        /// into WallpapersList, so re-sorting never reloads from the repository.
        /// </summary>
        public List<WallpaperViewModel> WallpapersListTemp { get; set; }

        public int WallpapersListCount
        {
            get => _wallpapersListCount;
            set => SetProperty(ref _wallpapersListCount, value);
        }

        /// <summary>
        /// Gets or sets a flag which would define whether the browse loader should be shown or not.
        /// </summary>
        public Visibility BrowseLoaderVisibility {
            get {
                return _browseLoaderVisibility;
            }

            set {
                _browseLoaderVisibility = value;
                RaisePropertyChanged(nameof(BrowseLoaderVisibility));
            }
        }

        /// <summary>
        /// Gets or sets a flag which would define whether the wallpaper collection title should be shown or not.
        /// </summary>
        public Visibility FeaturedCollectionTitleVisibility {
            get {
                return _featuredCollectionTitleVisibility;
            }

            set {
                _featuredCollectionTitleVisibility = value;
                RaisePropertyChanged(nameof(FeaturedCollectionTitleVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the section name.
        /// </summary>
        public virtual String SectionName { get; set; }

        /// <summary>
        /// Gets or sets <![CDATA[Wallpaper collection model]]>.
        /// </summary>
        public WallpaperCollectionModel WallpaperCollectionModel
        {
            get => _wallpaperCollectionModel;

            set
            {
                SetProperty(ref _wallpaperCollectionModel, value);
                if (WallpaperCollectionModel != null)
                {
                    WallpaperTitle = WallpaperCollectionModel.Name;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsUserLoggedIn or not.
        /// </summary>
        public virtual bool IsUserLoggedIn { get; set; }

        public String WallpaperTitle
        {
            get => _wallpaperTitle;

            set
            {
                _wallpaperTitle = value;
                RaisePropertyChanged(nameof(WallpaperTitle));
            }
        }

        public String BackToUpperLevelText
        {
            get => _backToUpperLevelText;

            set
            {
                _backToUpperLevelText = value;
                RaisePropertyChanged(nameof(BackToUpperLevelText));
            }
        }
        /// <summary>
        /// Gets or sets the wallpaper list.
        /// </summary>
        public virtual ObservableCollection<WallpaperViewModel> WallpapersList
        {
            // Lazily created so bindings and Clear calls never see null before the first load.
            get
            {
                if (_wallpapersList == null)
                {
                    _wallpapersList = new ObservableCollection<WallpaperViewModel>();
                }

                return _wallpapersList;
            }

            set
            {
                _wallpapersList = value;
                RaisePropertyChanged(nameof(WallpapersList));
            }
        }

        /// <summary>
        /// Gets or sets ImgGalleryStore.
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
        /// This property loads the wallpaper repository class.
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

        /// <summary>
        /// This property returns ascending or descending description text
        /// </summary>
        public virtual int WallpaperSortOrder
        {
            get => _wallpaperSortOrder;

            set
            {
                _wallpaperSortOrder = value;
                // Order 1 is the reverse direction, oldest first or Z to A; any other value gives
                // the default labels.
                DateAdded = WallpaperSortOrder == 1 ? Resources.OldestToNewest : Resources.NewestToOldest;
                SortByGame = WallpaperSortOrder == 1 ? Resources.GameNameSortZA : Resources.GameNameSortAZ;
                SortByIamgeTitle = WallpaperSortOrder == 1 ? Resources.ImageTitleSortZA : Resources.ImageTitleSortAZ;

                // Re-sorts the list already held rather than reloading; this does nothing while
                // WallpapersListTemp is null, as before the first load.
                UpdateWallpaperList();

                RaisePropertyChanged(nameof(WallpaperSortOrder));
            }
        }

        /// <summary>
        /// This property returns sorted wallpaperOrder
        /// </summary>
        public virtual int WallpaperSortColumn
        {
            get => _wallpaperSortColumn;

            set
            {
                _wallpaperSortColumn = value;
                // Column 0 is date added, 1 is likes, 2 is game name and 3 is image title,
                // matching GetSelectedWallpaperSortOrder.
                UpdateWallpaperList();
                RaisePropertyChanged(nameof(WallpaperSortColumn));
            }
        }

        /// <summary>
        /// Gets or sets a property that defines how much would be the maximum height to be calculated
        /// while resizing the wallpaper view.
        /// </summary>
        public double MaxWallpaperHeight
        {
            get => _maxWallpaperHeight;

            set
            {
                _maxWallpaperHeight = value;
                RaisePropertyChanged(nameof(MaxWallpaperHeight));
            }
        }

        /// <summary>
        /// Gets or sets SortByGame
        /// </summary>
        public String SortByGame
        {
            get => _commonWallpapersSortByGame;

            set
            {
                _commonWallpapersSortByGame = value;
                RaisePropertyChanged(nameof(SortByGame));

            }
        }

        /// <summary>
        /// Gets or sets SortByIamgeTitle
        /// </summary>
        public String SortByIamgeTitle
        {
            get => _commonWallpapersSortByImageTitle;

            set
            {
                _commonWallpapersSortByImageTitle = value;
                RaisePropertyChanged(nameof(SortByIamgeTitle));

            }
        }

        /// <summary>
        /// Gets or sets SortLikes
        /// </summary>
        public String SortLikes
        {
            get => _commonWallpapersSortLikes;

            set
            {
                _commonWallpapersSortLikes = value;
                RaisePropertyChanged(nameof(SortLikes));

            }
        }

        /// <summary>
        /// Gets or sets the Date Added sort.
        /// </summary>
        public String DateAdded
        {
            get => _commonWallpapersDateAdded;

            set
            {
                _commonWallpapersDateAdded = value;
                RaisePropertyChanged(nameof(DateAdded));
            }
        }

        #endregion

        #region Command Bindings...

        /// <summary>
        /// This command is handler for the common wallpaper loaded event.
        /// </summary>
        public DelegateCommand LoadedCommand { get; set; }

        /// <summary>
        /// This command is handler for the common wallpaper unloaded event.
        /// </summary>
        public DelegateCommand UnloadedCommand { get; set; }

        /// <summary>
        /// This command is handler for the common wallpaper sorting event.
        /// </summary>
        public DelegateCommand WallpaperSortCommand { get; set; }

        /// <summary>
        /// This command is handler for back navigation click event.
        /// </summary>
        public DelegateCommand BackToGalleryCommand { get; set; }

        /// <summary>
        /// This command is handler for back navigation click event.
        /// </summary>
        public DelegateCommand BackToSpotLightCollectionCommand { get; set; }
        #endregion

        #region ctor...
        /// <summary>
        /// initializes a new instance of the CommonWallpapersViewModel class.
        /// </summary>
        public CommonWallpapersViewModel(bool fromGallerySearch = false)
        {
            FromGallerySearch = fromGallerySearch;
            _eventAggregator = Mediator.EventAggregator;
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            BackToGalleryCommand = new DelegateCommand(BackToGalleryCommandExecute);
            WallpaperSortCommand = new DelegateCommand(WallpaperSortCommandExecute);
            BackToSpotLightCollectionCommand = new DelegateCommand(BackToSpotLightCollectionCommandExecute);
            IsUserLoggedIn = ImgGalleryStore.IsUserLoggedIn();
            this._bgWork.DoWork += this.BgWork_DoWork;
            this._bgWork.RunWorkerCompleted += this.BgWork_RunWorkerCompleted;
        }
        #endregion

        #region Methods...

        /// <summary>
        /// Handler function for the common wallpapers loaded event which gets fired whenever the window gets refreshed.
        /// </summary>
        internal virtual void LoadedExecute()
        {
            // The list is cleared at once so items from the previous section are not shown while
            // the background worker runs.
            WallpapersList.Clear();
            switch (SectionName)
            {
                case "COMMUNITY_ARTWORK":
                    TrackAnalyticEvent(AnalyticsConstantsImageGalleryModule.GalleryCommunityWallpaperView);
                    break;
                case "GLOBAL":
                    TrackAnalyticEvent(AnalyticsConstantsImageGalleryModule.GalleryGlobalWallpaperView);
                    break;
                case "FEATURE_COLLECTION":
                    TrackAnalyticEvent(AnalyticsConstantsImageGalleryModule.GalleryFeaturedCollectionView);
                    break;
            }

            if (!FromGallerySearch)
            {
                BackToUpperLevelText = Resources.FeaturedCollections;
            }
            else
            {
                BackToUpperLevelText = Resources.SearchResults;
            }

            // This must run before RunWorkerAsync, because the worker reads WallpaperSortColumn
            // and WallpaperSortOrder to query the repository.
            if (_isDefaultSort != null && (bool)_isDefaultSort)
            {
                LoadDefaultSort();
                _isDefaultSort = false;
            }

            // RunWorkerAsync throws InvalidOperationException if the worker is still busy, for
            // example when the view loads again before the previous load has finished, so such a
            // load is queued and started when the current one completes.
            if (this._bgWork.IsBusy)
            {
                _loadPending = true;
                return;
            }

            this._bgWork.RunWorkerAsync();
        }

        public void LoadDefaultSort()
        {
            WallpaperSortColumn = 0;
            WallpaperSortOrder = 0;
        }

        private void TrackAnalyticEvent(string view)
        {
            // The call is fire-and-forget; when AnaLibTrackEvent is null, the null-conditional
            // skips it and nothing is tracked.
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, view).ConfigureAwait(false);
        }

        /// <summary>
        /// Unloaded function to handle the cleanup which could take place when the window is moving away.
        /// </summary>
        internal virtual void UnloadedExecute()
        {
            // Nothing is cleared if the view unloads before any load has created WallpapersListTemp.
            WallpapersListTemp?.Clear();

            // Publishes the section name keyed by the view name so that subscribers can save the
            // sort UI state for this section.
            this._eventAggregator.GetEvent<SaveSortingUIChangesEvent>()
                .Publish(new Dictionary<string, string>
            {
                { "CommonWallpapersView", this.SectionName },
            });
        }

        /// <summary>
        /// Handler to go back to the featured collections.
        /// </summary>
        public void BackToGalleryCommandExecute()
        {
            // The scroll position is reset before navigating, so the view is back at the top if it
            // is shown again.
            ResetScrollViewToHomeEvent?.Invoke(this, null);

            if (FromGallerySearch)
            {
                _eventAggregator.GetEvent<GalleryQuitSearchEvent>().Publish();
            }
            else
            {
                _eventAggregator.GetEvent<WallpaperBackToMainGrid>().Publish("CommonWallpapersView");
            }
        }

        /// <summary>
        /// Handler to comeback to the spotlight collection for the wallpaper when the user clicks the back button on the top.
        /// </summary>
        public void BackToSpotLightCollectionCommandExecute()
        {
            if (FromGallerySearch)
            {
                _eventAggregator.GetEvent<GalleryBackToSearchResultEvent>().Publish();
            }
            else
            {
                _eventAggregator.GetEvent<BackToWallpaperSectionEvent>().Publish("FEATURE_COLLECTION");
            }
        }

        /// <summary>
        /// Handler to sort the wallpapers when the user clicks the sort button on the top.
        /// </summary>
        internal virtual void WallpaperSortCommandExecute()
        {
            this.LogInfo($"Set sort order on to SortSelectedItem = {this.WallpaperSortOrder} on up/down.");
            this.UpdateWallpaperList();
        }

        /// <summary>
        /// utility funciton to handle the sort order cycling while applying the sorting order to the wallpaper list.
        /// </summary>        
        public List<WallpaperViewModel> ApplySortWallpaperCollection(int sortColumnWallpaperCollection, int sortOrderWallpaperCollection)
        {
            // Returns null before the first load, and callers take null to mean leave the list
            // unchanged. Any unknown column or order gives an empty list.
            if (this.WallpapersListTemp!=null)
            {
                List<WallpaperViewModel> _listWallpaperViewModelNotNull = new List<WallpaperViewModel>();
                switch (sortOrderWallpaperCollection)
                {
                    case 0:
                        switch (sortColumnWallpaperCollection)
                        {
                            case 0:
                                _listWallpaperViewModelNotNull.AddRange(WallpapersListTemp.OrderByDescending(o => o.CreatedAt));
                                break;
                            case 1:
                                // Likes are sorted descending, and ties show the newest first.
                                _listWallpaperViewModelNotNull.AddRange(WallpapersListTemp.OrderByDescending(o => o.LikeCount).ThenByDescending(o => o.CreatedAt));
                                break;
                            case 2:
                                // Game and title ordering is delegated to Regroup with the raw
                                // column and order values, unlike date and likes, which use LINQ
                                // here.
                                _listWallpaperViewModelNotNull.AddRange(ImageGalleryUtility.Regroup(WallpapersListTemp, sortColumnWallpaperCollection, sortOrderWallpaperCollection));
                                break;
                            case 3:
                                _listWallpaperViewModelNotNull.AddRange(ImageGalleryUtility.Regroup(WallpapersListTemp, sortColumnWallpaperCollection, sortOrderWallpaperCollection));
                                break;
                        }
                        break;
                    case 1:
                        switch (sortColumnWallpaperCollection)
                        {
                            case 0:
                                _listWallpaperViewModelNotNull.AddRange(this.WallpapersListTemp.OrderBy(o => o.CreatedAt));
                                break;
                            case 1:
                                // Only the likes run in ascending order; ties still show the
                                // newest first in both directions.
                                _listWallpaperViewModelNotNull.AddRange(this.WallpapersListTemp.OrderBy(o => o.LikeCount).ThenByDescending(o => o.CreatedAt));
                                break;
                            case 2:
                                _listWallpaperViewModelNotNull.AddRange(ImageGalleryUtility.Regroup(this.WallpapersListTemp, sortColumnWallpaperCollection, sortOrderWallpaperCollection));
                                break;
                            case 3:
                                _listWallpaperViewModelNotNull.AddRange(ImageGalleryUtility.Regroup(this.WallpapersListTemp, sortColumnWallpaperCollection, sortOrderWallpaperCollection));
                                break;
                        }
                        break;
                }
                return _listWallpaperViewModelNotNull;                
            }
            return null;
        }

        /// <summary>
        /// utility function to set the wallpapper title based on whether it is community artwork or global.
        /// </summary>
        public void SetWallpapersTitle()
        {
            if (this.SectionName == "COMMUNITY_ARTWORK")
            {
                WallpaperTitle = Resources.CommunityArtwork;
            }
            else if (this.SectionName == "GLOBAL")
            {
                WallpaperTitle = Resources.ChooseWallpaperImage;
            }
        }

        /// <summary>
        /// Utility funciton to load the wallpapers into the sorted wallpaper list.
        /// </summary>
        public void LoadWallpapers(bool isDefaultSort = false)
        {
            if (isDefaultSort)
            {
                LoadDefaultSort();
            }

            if (WallpapersListTemp == null)
            {
                WallpapersListTemp = new List<WallpaperViewModel>();
            }

            WallpapersListTemp.Clear();

            // The tuple gives the column name, the direction and a flag from
            // GetSelectedWallpaperSortOrder. It is rebuilt for each argument, and the three copies
            // match because nothing changes the sort state in between.
            List<Wallpaper> allPaperByCollectionIdFromDB = WallpapersRepository.GetAllWallpapersBySection(
                GetSelectedWallpaperSortOrder().Item1,
                GetSelectedWallpaperSortOrder().Item2,
                this.SectionName,
                GetSelectedWallpaperSortOrder().Item3);

            for (int i = 0; i < allPaperByCollectionIdFromDB.Count; i++)
            {
                WallpapersListTemp.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(allPaperByCollectionIdFromDB[i], this.IsUserLoggedIn, this.SectionName, RelatedkeywordType.None, string.Empty, true));
            }
            // WallpapersListTemp is replaced by a regrouped list, so any code still holding the
            // old list reference will not see the new order.
            this.WallpapersListTemp = ImageGalleryUtility.Regroup(this.WallpapersListTemp, WallpaperSortColumn, WallpaperSortOrder);
        }

        /// <summary>
        /// Gets the selected column and corresponding sort order.
        /// </summary>
        /// <returns>Column and sort order .</returns>
        public virtual Tuple<string, string, bool> GetSelectedWallpaperSortOrder()
        {
            string selectedColumn = string.Empty;
            bool isSortByWiki = false;
            // Order 0 is descending for date and likes. For game and title it is flipped below, so
            // order 0 means A to Z.
            string sortOrder = WallpaperSortOrder == 0 ? Wallpaper.SORT_DESC : Wallpaper.SORT_ASC;
            switch (this.WallpaperSortColumn)
            {
                case 0:
                    selectedColumn = "CreatedAt";
                    break;
                case 1:
                    selectedColumn = "LikeCount";
                    // For example, column 1 with order 0 gives ("LikeCount", SORT_DESC, true).
                    isSortByWiki = true;
                    break;
                case 2:
                    selectedColumn = "GameNameKey";
                    sortOrder = WallpaperSortOrder == 0 ? Wallpaper.SORT_ASC : Wallpaper.SORT_DESC;
                    isSortByWiki = true;
                    break;
                case 3:
                    selectedColumn = "Title";
                    sortOrder = WallpaperSortOrder == 0 ? Wallpaper.SORT_ASC : Wallpaper.SORT_DESC;
                    isSortByWiki = true;
                    break;
            }

            return new Tuple<string, string, bool>(selectedColumn, sortOrder, isSortByWiki);
        }


        /// <summary>
        /// Handler for the Background loader call.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">DoWork event arguemnts</param>
        private void BgWork_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on the worker thread, and the UI is notified through PropertyChanged.
            this.BrowseLoaderVisibility = Visibility.Visible;

            this.SetWallpapersTitle();

            // Only featured collections pass their list through e.Result. The other sections leave
            // Result null and fill WallpapersListTemp, and the completed handler tells the two
            // cases apart by that.
            if (this.SectionName == "FEATURE_COLLECTION")
            {
                var featuredCollection = this.LoadFeaturedCollection();
                e.Result = featuredCollection;
            }
            else
            {
                this.LoadWallpapers();
            }
        }

        /// <summary>
        /// handler after the background work is completed to load the wallpapers Aysnc.
        /// </summary>
        private void BgWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_loadPending)
            {
                _loadPending = false;
                this._bgWork.RunWorkerAsync();
                return;
            }

            if (e.Error != null)
            {
                this.LogInfo($"Wallpaper load failed: {e.Error.Message}");
                this.BrowseLoaderVisibility = Visibility.Collapsed;
                return;
            }
            // This runs on the UI thread, so the bound collection is only changed here. A null
            // result, as when a featured section has no collection model, falls through to the
            // WallpapersListTemp branch.
            if (e.Result is List<WallpaperViewModel> featuredCollection)
            {
                this.WallpapersList.Clear();
                this.WallpapersList.AddRange(featuredCollection);
            }
            else
            {
                // A new collection is assigned instead of cleared, which raises a change for
                // WallpapersList so bindings switch to the fresh instance.
                this.WallpapersList = new ObservableCollection<WallpaperViewModel>();
                this.WallpapersList.AddRange(this.WallpapersListTemp);
            }

            // The count is taken after filling, so an empty section shows 0.
            this.WallpapersListCount = WallpapersList.Count;
            this.BrowseLoaderVisibility = Visibility.Collapsed;
        }

        private void UpdateWallpaperList()
        {
            if (this._bgWork.IsBusy)
            {
                _loadPending = true;
                return;
            }

            List<WallpaperViewModel> temp = ApplySortWallpaperCollection(WallpaperSortColumn, WallpaperSortOrder);
            if (temp != null)
            {
                WallpapersList.Clear();
                WallpapersList.AddRange(temp);
            }
        }

        /// <summary>
        /// This method loads the featured collection from storage.
        /// </summary>
        public List<WallpaperViewModel> LoadFeaturedCollection()
        {
            // Returns null when no collection is selected, and the completed handler then shows
            // WallpapersListTemp.
            if (this.WallpaperCollectionModel != null)
            {
                List<Wallpaper> wallpaperMetadata = this.WallpapersRepository.GetAllWallpapersByImageCollectionID(
                    this.WallpaperCollectionModel.ImageCollectionID,
                    GetSelectedWallpaperSortOrder().Item1,
                    GetSelectedWallpaperSortOrder().Item2,
                    GetSelectedWallpaperSortOrder().Item3);
                return LoadFeaturedCollectionWallpapers(wallpaperMetadata);
            }

            return null;
        }

        /// <summary>
        /// This method loads the featured collection wallpapers as selected by the user.
        /// </summary>
        /// <param name="wallpaperMetadata">Wallpaper Metadata.</param>
        internal virtual List<WallpaperViewModel> LoadFeaturedCollectionWallpapers(List<Wallpaper> wallpaperMetadata)
        {
            if (WallpapersListTemp == null)
            {
                WallpapersListTemp = new List<WallpaperViewModel>();
            }

            WallpapersListTemp.Clear();

            // When opened from search, each item is tagged with its collection name and collection
            // ID so that related keywords can point back to it.
            if (this.FromGallerySearch)
            {
                for (int i = 0; i < wallpaperMetadata.Count; i++)
                {
                    this.WallpapersListTemp.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(wallpaperMetadata[i], this.IsUserLoggedIn, this.WallpaperTitle, RelatedkeywordType.CollectionName, wallpaperMetadata[i].ImageCollectionId, true));
                }
            }
            else
            {
                for (int i = 0; i < wallpaperMetadata.Count; i++)
                {
                    this.WallpapersListTemp.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(wallpaperMetadata[i], this.IsUserLoggedIn, this.WallpaperTitle, RelatedkeywordType.None, string.Empty, true));
                }
            }
            // The result goes through Regroup and then through ApplySortWallpaperCollection, so
            // the returned list is in the currently selected order.
            this.WallpapersListTemp = ImageGalleryUtility.Regroup(this.WallpapersListTemp, WallpaperSortColumn, WallpaperSortOrder);

            return ApplySortWallpaperCollection(WallpaperSortColumn, WallpaperSortOrder);
        }

        #endregion
    }
}
