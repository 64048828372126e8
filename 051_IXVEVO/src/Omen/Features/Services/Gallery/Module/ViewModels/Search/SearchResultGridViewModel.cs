/*
 * Drives the gallery search results view. A keyword search runs collection, tag, game-name, title
 * and author lookups on a worker thread, then caches the results under that keyword and pushes
 * them into bindable collections on the UI dispatcher. The cache keeps one keyword at a time, so
 * repeating the last search reuses its lists, and changing WallpaperSortColumn or
 * WallpaperSortOrder re-sorts those cached lists without querying again. After every fill or
 * re-sort, the per-category collections are flattened into GallerySearchResult as header rows
 * followed by their items. LoadedExecute starts a named-pipe listener whose notifications add
 * wallpapers to the repository or drop them from the visible results.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Models;
using IXVEVO.Omen.Features.Services.Gallery.Module.Properties;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Windows.UI.ViewManagement;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Search
{
    /// <summary>
    /// Every collection setter publishes an event through _eventAggregator. The aggregator set in
    /// the constructor, or replaced by SetEventAgg, must therefore be non-null before any results
    /// are assigned.
    /// </summary>
    public class SearchResultGridViewModel : BindableBase
    {
        ImageGalleryStore _imageGalleryStore;
        IEventAggregator _eventAggregator;

        /// <summary>
        /// LoadSearchResults sets this to Visible when a search starts, and only ShowSearchResult
        /// sets it back to Collapsed. An empty keyword returns before ShowSearchResult runs, so in
        /// that case it keeps the value set at the start.
        /// </summary>
        public Visibility SearchResultLoadingVisibility
        {
            get { return _searchResultLoadingVisibility; }
            set
            {
                _searchResultLoadingVisibility = value;
                RaisePropertyChanged("SearchResultLoadingVisibility");
            }
        }
        public string ResultsCountText
        {
            get
            {
                return _resultsCountText;
            }
            set
            {
                _resultsCountText = value;
                RaisePropertyChanged("ResultsCountText");
            }
        }
        public string SearchResultText
        {
            get
            {
                return Resources.SearchResults;
            }
        }

        /// <summary>
        /// Label for the game-name sort option; the WallpaperSortOrder setter switches it between
        /// the A–Z and Z–A resource texts.
        /// </summary>
        public string SortByGame
        {
            get { return _searchResultSortByGame; }
            set
            {
                _searchResultSortByGame = value;
                RaisePropertyChanged("SortByGame");
            }
        }
        public string SortByIamgeTitle
        {
            get { return _searchResultSortByImageTitle; }
            set
            {
                _searchResultSortByImageTitle = value;
                RaisePropertyChanged("SortByIamgeTitle");
            }
        }
        public string SortLikes
        {
            get { return _searchResultSortLikes; }
            set
            {
                _searchResultSortLikes = value;
                RaisePropertyChanged("SortLikes");
            }
        }
        /// <summary>
        /// Label for the date sort option; the WallpaperSortOrder setter picks the oldest-to-newest
        /// text when the order is 1 and newest-to-oldest otherwise.
        /// </summary>
        public string DateAdded
        {
            get { return _searchResultDateAdded; }
            set
            {
                _searchResultDateAdded = value;
                RaisePropertyChanged("DateAdded");
            }
        }
        /// <summary>
        /// LoadSearchResults fills this by inserting the keyword into the NoSearchResultFoundText
        /// resource, before any result is known.
        /// </summary>
        public string NoSearchResultFoundHintText
        {
            get { return _noSearchResultFoundHintText; }
            set
            {
                _noSearchResultFoundHintText = value;
                RaisePropertyChanged("NoSearchResultFoundHintText");
            }
        }
        /// <summary>
        /// Reset to false when a search starts. ShowSearchResult sets it to true only when all five
        /// category totals add up to zero.
        /// </summary>
        public bool NoResultsFound
        {
            get { return _noResultsFound; }
            set
            {
                _noResultsFound = value;
                RaisePropertyChanged("NoResultsFound");
            }
        }
        /// <summary>
        /// Raised with null event args at the end of every GetGallerySearchResult call, that is
        /// after each fill, re-sort or removal of results.
        /// </summary>
        public event EventHandler ResetContentScrollViewerEvent;
        public DelegateCommand BackToGalleryCommand { get; set; }
        /// <summary>
        /// The five per-category loader flags start Collapsed. A cache miss in LoadSearchResults
        /// sets all of them Visible, and ShowSearchResult collapses each one after its category is
        /// filled. A cache hit never shows them.
        /// </summary>
        public Visibility BrowseTagsSearchWallpaperLoaderVisibility
        {
            get
            {
                return _browseTagsSearchWallpaperLoaderVisibility;
            }
            set
            {
                _browseTagsSearchWallpaperLoaderVisibility = value;
                RaisePropertyChanged("BrowseTagsSearchWallpaperLoaderVisibility");
            }
        }

        public Visibility BrowseGameNameSearchWallpaperLoaderVisibility
        {
            get
            {
                return _browseGameNameSearchWallpaperLoaderVisibility;
            }
            set
            {
                _browseGameNameSearchWallpaperLoaderVisibility = value;
                RaisePropertyChanged("BrowseGameNameSearchWallpaperLoaderVisibility");
            }
        }

        public Visibility BrowseWallpaperTitleSearchWallpaperLoaderVisibility
        {
            get
            {
                return _browseWallpaperTitleSearchWallpaperLoaderVisibility;
            }
            set
            {
                _browseWallpaperTitleSearchWallpaperLoaderVisibility = value;
                RaisePropertyChanged("BrowseWallpaperTitleSearchWallpaperLoaderVisibility");
            }
        }


        public Visibility BrowseAuthorSearchLoaderVisibility
        {
            get
            {
                return _browseAuthorSearchLoaderVisibility;
            }
            set
            {
                _browseAuthorSearchLoaderVisibility = value;
                RaisePropertyChanged("BrowseAuthorSearchLoaderVisibility");
            }
        }

        public Visibility BrowseFeaturedCollectionSearchLoaderVisibility
        {
            get
            {
                return _browseFeaturedCollectionSearchLoaderVisibility;
            }
            set
            {
                _browseFeaturedCollectionSearchLoaderVisibility = value;
                RaisePropertyChanged("BrowseFeaturedCollectionSearchLoaderVisibility");
            }
        }
        
        /// <summary>
        /// LoadedExecute computes this as RowsPerSection times MaxItems, or times 5 when MaxItems
        /// is 0. The setter raises no change notification.
        /// </summary>
        public int RowItemsCount
        {
            get { return _rowItemsCount; }
            set { _rowItemsCount = value; }
        }
        public int MaxItems { get; set; }

        /// <summary>
        /// Created on first read. LoadSearchResults uses it to read the login state, which is then
        /// passed into every wallpaper conversion.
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
        /// Header captions for GallerySearchResult; each one inserts a category name into the
        /// ResultAmongText format resource.
        /// </summary>
        public string SearchByTags => string.Format(Resources.ResultAmongText, Resources.TagsText);

        public string SearchByCollectionName => string.Format(Resources.ResultAmongText, Resources.FeaturedCollections);

        public string SearchByGameName => string.Format(Resources.ResultAmongText, Resources.GameNameText);
        public string SearchByImageTitle => string.Format(Resources.ResultAmongText, Resources.ImageTitleText);

        public string SearchAuthorTitle => string.Format(Resources.ResultAmongText, Resources.SearchTitleCreators);

        /// <summary>
        /// The constructor already assigns this field with its testMode argument. The lazy branch
        /// builds a repository with a single argument only if the field is null when read.
        /// </summary>
        public virtual WallpapersRepository SearchWallpapersRepository
        {
            get
            {
                if (_searchWallpapersRepository == null)
                {
                    _searchWallpapersRepository = new WallpapersRepository(true);
                }
                return _searchWallpapersRepository;
            }
        }
        /// <summary>
        /// Same lazy fallback as SearchWallpapersRepository. Used for the collection-name search
        /// and for resolving the collection names of FEATURE_COLLECTION wallpapers.
        /// </summary>
        public virtual WallpapersCollectionRepository SearchWallpapersCollectionRepository
        {
            get
            {
                if (_searchWallpapersCollectionRepository == null)
                {
                    _searchWallpapersCollectionRepository = new WallpapersCollectionRepository(true);
                }
                return _searchWallpapersCollectionRepository;
            }
        }
        /// <summary>
        /// Reading never returns null, because a missing collection is created and stored.
        /// Assigning publishes WallpapersGridRefreshedEvent before PropertyChanged.
        /// ShowSearchResult and ApplySortWallpaperCollection assign an empty collection and fill it
        /// afterwards, so subscribers are notified before items arrive.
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
                _eventAggregator.GetEvent<WallpapersGridRefreshedEvent>().Publish();
                RaisePropertyChanged("WallpaperCollections");
            }
        }
        /// <summary>
        /// Assigning a column immediately re-sorts the cached results with the current order. In
        /// GetSelectedWallpaperSortOrder, values 0 to 3 map to date, likes, game name and title.
        /// The setter does not check the range.
        /// </summary>
        public virtual int WallpaperSortColumn
        {
            get
            {
                return this._wallpaperSortColumn;
            }

            set
            {
                _wallpaperSortColumn = value;
                ApplySortWallpaperCollection(WallpaperSortColumn, WallpaperSortOrder);
                RaisePropertyChanged("WallpaperSortColumn");
            }
        }
        /// <summary>
        /// Updates the three sort labels before re-sorting, so they already match the new order
        /// when the grid refreshes. Any value other than 1 selects the newest-to-oldest and A–Z
        /// labels. ApplySortWallpaperCollection acts only on 0 and 1 for the date and like columns.
        /// </summary>
        public virtual int WallpaperSortOrder
        {
            get
            {
                return this._wallpaperSortOrder;
            }

            set
            {
                _wallpaperSortOrder = value;
                DateAdded = WallpaperSortOrder == 1 ? Resources.OldestToNewest : Resources.NewestToOldest;
                SortByGame = WallpaperSortOrder == 1 ? Resources.GameNameSortZA : Resources.GameNameSortAZ;
                SortByIamgeTitle = WallpaperSortOrder == 1 ? Resources.ImageTitleSortZA : Resources.ImageTitleSortAZ;
                ApplySortWallpaperCollection(WallpaperSortColumn, WallpaperSortOrder);
                RaisePropertyChanged("WallpaperSortOrder");
            }
        }

        /// <summary>
        /// Re-sorts the cached search results.
        /// </summary>
        /// <param name="sortColumnWallpaperCollection">corresponde to the dropdown 0, 1 ,2,3</param>
        /// <param name="sortOrderWallpaperCollection">correspond to the click on up-down arrow 0 :desc 1 :asc</param>
        public void ApplySortWallpaperCollection(int sortColumnWallpaperCollection, int sortOrderWallpaperCollection)
        {
            // Works only on the first cached entry. LoadSearchResults clears the cache before
            // adding, so this is the last searched keyword. With an empty cache nothing changes
            // and the flat list is not rebuilt.
            if (_searchCache.Count > 0)
            {
                var query = _searchCache.Keys.First();

                if (_searchCache.TryGetValue(query, out var tupleCache))
                {
                    // The tuple slots are fixed: Item1 holds collections, Item2 tag hits, Item3
                    // game-name hits and Item4 title hits. Authors are not taken from the cache
                    // here; the current AuthorList is re-ordered instead.
                    List<WallpaperCollectionModel> featureCollectionResults = tupleCache.Item1;
                    List<WallpaperViewModel> tagResults = tupleCache.Item2;
                    List<WallpaperViewModel> gameNameResults = tupleCache.Item3;
                    List<WallpaperViewModel> wallpaperTitleSearchResults = tupleCache.Item4;

                    // Order 1 sorts the date and like columns ascending with OrderBy, while order
                    // 0 below uses OrderByDescending. For likes, ties are broken by newest
                    // CreatedAt in both directions.
                    if (sortOrderWallpaperCollection == 1)
                    {

                        switch (sortColumnWallpaperCollection)
                        {
                            // Column 0 (date) rebuilds all four categories plus the author list,
                            // ordering the authors by LastCreateAt.
                            case 0:
                                WallpaperCollections = new ObservableCollection<WallpaperCollectionModel>();
                                TagWallpapers = new ObservableCollection<WallpaperViewModel>();
                                GameNameWallpapers = new ObservableCollection<WallpaperViewModel>();
                                WallpaperTitleWallpapers = new ObservableCollection<WallpaperViewModel>();

                                // Each Load call receives a sorted copy made by ToList, so the
                                // cached lists themselves keep their original order for later
                                // re-sorts.
                                ObservableCollectionAsyncLoad.Load(WallpaperCollections, featureCollectionResults.OrderBy(o => o.CreatedAt).ToList());
                                ObservableCollectionAsyncLoad.Load(TagWallpapers, tagResults.OrderBy(o => o.CreatedAt).ToList());
                                ObservableCollectionAsyncLoad.Load(GameNameWallpapers, gameNameResults.OrderBy(o => o.CreatedAt).ToList());
                                ObservableCollectionAsyncLoad.Load(WallpaperTitleWallpapers, wallpaperTitleSearchResults.OrderBy(o => o.CreatedAt).ToList());
                                // Sorts the authors currently shown, not cached Item5. After a
                                // cache hit these are the freshly searched authors.
                                AuthorList = new ObservableCollection<AuthorInfoViewModel>(AuthorList.OrderBy(a => a.LastCreateAt));
                                break;
                            // Column 1 (likes) leaves WallpaperCollections as it is; only
                            // wallpapers and authors are re-ordered by LikeCount. Example: likes
                            // 5, 2 and 2, with the two 2s created on different days, become 2
                            // (newer), 2 (older), 5.
                            case 1:
                                TagWallpapers = new ObservableCollection<WallpaperViewModel>();
                                GameNameWallpapers = new ObservableCollection<WallpaperViewModel>();
                                WallpaperTitleWallpapers = new ObservableCollection<WallpaperViewModel>();

                                ObservableCollectionAsyncLoad.Load(TagWallpapers, tagResults.OrderBy(o => o.LikeCount).ThenByDescending(o => o.CreatedAt).ToList());
                                ObservableCollectionAsyncLoad.Load(GameNameWallpapers, gameNameResults.OrderBy(o => o.LikeCount).ThenByDescending(o => o.CreatedAt).ToList());
                                ObservableCollectionAsyncLoad.Load(WallpaperTitleWallpapers, wallpaperTitleSearchResults.OrderBy(o => o.LikeCount).ThenByDescending(o => o.CreatedAt).ToList());
                                AuthorList = new ObservableCollection<AuthorInfoViewModel>(AuthorList.OrderBy(a => a.LikeCount));
                                break;
                        }
                    }
                    else if (sortOrderWallpaperCollection == 0)
                    {
                        switch (sortColumnWallpaperCollection)
                        {
                            case 0:
                                WallpaperCollections = new ObservableCollection<WallpaperCollectionModel>();
                                TagWallpapers = new ObservableCollection<WallpaperViewModel>();
                                GameNameWallpapers = new ObservableCollection<WallpaperViewModel>();
                                WallpaperTitleWallpapers = new ObservableCollection<WallpaperViewModel>();

                                ObservableCollectionAsyncLoad.Load(WallpaperCollections, featureCollectionResults.OrderByDescending(o => o.CreatedAt).ToList());
                                ObservableCollectionAsyncLoad.Load(TagWallpapers, tagResults.OrderByDescending(o => o.CreatedAt).ToList());
                                ObservableCollectionAsyncLoad.Load(GameNameWallpapers, gameNameResults.OrderByDescending(o => o.CreatedAt).ToList());
                                ObservableCollectionAsyncLoad.Load(WallpaperTitleWallpapers, wallpaperTitleSearchResults.OrderByDescending(o => o.CreatedAt).ToList());
                                AuthorList = new ObservableCollection<AuthorInfoViewModel>(AuthorList.OrderByDescending(a => a.LastCreateAt));
                                break;
                            case 1:
                                TagWallpapers = new ObservableCollection<WallpaperViewModel>();
                                GameNameWallpapers = new ObservableCollection<WallpaperViewModel>();
                                WallpaperTitleWallpapers = new ObservableCollection<WallpaperViewModel>();

                                ObservableCollectionAsyncLoad.Load(TagWallpapers, tagResults.OrderByDescending(o => o.LikeCount).ThenByDescending(o => o.CreatedAt).ToList());
                                ObservableCollectionAsyncLoad.Load(GameNameWallpapers, gameNameResults.OrderByDescending(o => o.LikeCount).ThenByDescending(o => o.CreatedAt).ToList());
                                ObservableCollectionAsyncLoad.Load(WallpaperTitleWallpapers, wallpaperTitleSearchResults.OrderByDescending(o => o.LikeCount).ThenByDescending(o => o.CreatedAt).ToList());
                                AuthorList = new ObservableCollection<AuthorInfoViewModel>(AuthorList.OrderByDescending(a => a.LikeCount));
                                break;
                        }
                    }

                    // Columns 2 (game name) and 3 (title) pass the wallpaper ordering to
                    // ImageGalleryUtility.Regroup with the column and order. Collections are
                    // regrouped only for column 2, so a title sort keeps the collection grid in
                    // its previous order.
                    if (sortColumnWallpaperCollection == 2 || sortColumnWallpaperCollection == 3)
                    {
                        if (sortColumnWallpaperCollection == 2)
                        {
                            WallpaperCollections = new ObservableCollection<WallpaperCollectionModel>();
                            ObservableCollectionAsyncLoad.Load(WallpaperCollections, ImageGalleryUtility.FeaturedCollectionRegroup(featureCollectionResults, sortOrderWallpaperCollection));
                        }
                        TagWallpapers = new ObservableCollection<WallpaperViewModel>();
                        GameNameWallpapers = new ObservableCollection<WallpaperViewModel>();
                        WallpaperTitleWallpapers = new ObservableCollection<WallpaperViewModel>();
                        ObservableCollectionAsyncLoad.Load(TagWallpapers, ImageGalleryUtility.Regroup(tagResults, sortColumnWallpaperCollection, sortOrderWallpaperCollection));
                        ObservableCollectionAsyncLoad.Load(GameNameWallpapers, ImageGalleryUtility.Regroup(gameNameResults, sortColumnWallpaperCollection, sortOrderWallpaperCollection));
                        ObservableCollectionAsyncLoad.Load(WallpaperTitleWallpapers, ImageGalleryUtility.Regroup(wallpaperTitleSearchResults, sortColumnWallpaperCollection, sortOrderWallpaperCollection));

                        // Authors are ordered by name with StringOrderbyCommpare in both cases.
                        // Order 1 reverses that sequence and order 0 keeps it.
                        if (sortOrderWallpaperCollection == 1)
                        {
                            IEnumerable<AuthorInfoViewModel> sortedEnum =
                                AuthorList.OrderBy(a => a.Author, new StringOrderbyCommpare()).Reverse();
                            AuthorList = new ObservableCollection<AuthorInfoViewModel>(sortedEnum);
                        }
                        else if (sortOrderWallpaperCollection == 0)
                        {
                            IOrderedEnumerable<AuthorInfoViewModel> sortedEnum =
                                AuthorList.OrderBy(a => a.Author, new StringOrderbyCommpare());
                            AuthorList = new ObservableCollection<AuthorInfoViewModel>(sortedEnum);
                        }
                    }

                    // Rebuilds the flat GallerySearchResult from the collections just assigned,
                    // which also raises ResetContentScrollViewerEvent.
                    GetGallerySearchResult();
                }
            }
        }
        /// <summary>
        /// Flattens the categories in a fixed order: tags, game names, titles, collections,
        /// authors. Each non-empty category adds one WallpaperTitleModel header with the item count
        /// and caption, followed by its items. Empty categories get no header. Example: 2 tag hits
        /// and 1 author give five rows: tag header, two wallpapers, author header, one author.
        /// </summary>
        private void GetGallerySearchResult()
        {
            // A fresh collection is assigned each time, so rows from an earlier result never mix
            // with the new ones.
            GallerySearchResult = new ObservableCollection<BindableBase>();

            if (TagWallpapers.Count > 0)
            {
                GallerySearchResult.Add(new WallpaperTitleModel(TagWallpapers.Count, SearchByTags, SearchGroupType.TagHeader));
                for (int i = 0; i < TagWallpapers.Count; i++)
                {
                    var tagwallpaper = TagWallpapers[i];
                    // GroupType is written onto the shared item objects themselves, so the
                    // instance held in TagWallpapers also carries the tag marker.
                    tagwallpaper.GroupType = SearchGroupType.Tag;
                    GallerySearchResult.Add(tagwallpaper);
                }
            }

            if (GameNameWallpapers.Count > 0)
            {
                GallerySearchResult.Add(new WallpaperTitleModel(GameNameWallpapers.Count, SearchByGameName, SearchGroupType.GameNameHeader));
                for (int i = 0; i < GameNameWallpapers.Count; i++)
                {
                    var gameNameWallpaper = GameNameWallpapers[i];
                    gameNameWallpaper.GroupType = SearchGroupType.GameName;
                    GallerySearchResult.Add(gameNameWallpaper);
                }
            }

            if (WallpaperTitleWallpapers.Count > 0)
            {
                GallerySearchResult.Add(new WallpaperTitleModel(WallpaperTitleWallpapers.Count, SearchByImageTitle, SearchGroupType.WallpaperTitleHeader));
                for (int i = 0; i < WallpaperTitleWallpapers.Count; i++)
                {
                    var wallpaperTitleWallpaper = WallpaperTitleWallpapers[i];
                    wallpaperTitleWallpaper.GroupType = SearchGroupType.WallpaperTitle;
                    GallerySearchResult.Add(wallpaperTitleWallpaper);
                }
            }

            if (WallpaperCollections.Count > 0)
            {
                GallerySearchResult.Add(new WallpaperTitleModel(WallpaperCollections.Count, SearchByCollectionName, SearchGroupType.CollectionHeader));
                for (int i = 0; i < WallpaperCollections.Count; i++)
                {
                    var wallpaperCollection = WallpaperCollections[i];
                    wallpaperCollection.GroupType = SearchGroupType.Collection;
                    GallerySearchResult.Add(wallpaperCollection);
                }
            }

            if (AuthorList.Count > 0)
            {
                GallerySearchResult.Add(new WallpaperTitleModel(AuthorList.Count, SearchAuthorTitle, SearchGroupType.AuthorHeader));
                for (int i = 0; i < AuthorList.Count; i++)
                {
                    var author = AuthorList[i];
                    author.GroupType = SearchGroupType.Author;
                    GallerySearchResult.Add(author);
                }
            }

            if (ResetContentScrollViewerEvent != null)
            {
                ResetContentScrollViewerEvent(this, null);
            }
        }
        /// <summary>
        /// Created lazily like WallpaperCollections. Assignment publishes
        /// WallpapersGridRefreshedEvent, then PropertyChanged.
        /// </summary>
        public virtual ObservableCollection<WallpaperViewModel> TagWallpapers
        {
            get
            {
                if (_tagWallpapers == null)
                {
                    _tagWallpapers = new ObservableCollection<WallpaperViewModel>();
                }
                return _tagWallpapers;
            }
            set
            {
                _tagWallpapers = value;
                _eventAggregator.GetEvent<WallpapersGridRefreshedEvent>().Publish();
                RaisePropertyChanged("TagWallpapers");
            }
        }
        public virtual ObservableCollection<WallpaperViewModel> GameNameWallpapers
        {
            get
            {
                if (_gameNameWallpapers == null)
                {
                    _gameNameWallpapers = new ObservableCollection<WallpaperViewModel>();
                }
                return _gameNameWallpapers;
            }
            set
            {
                _gameNameWallpapers = value;
                _eventAggregator.GetEvent<WallpapersGridRefreshedEvent>().Publish();
                RaisePropertyChanged("GameNameWallpapers");
            }
        }
        public virtual ObservableCollection<WallpaperViewModel> WallpaperTitleWallpapers
        {
            get
            {
                if (_wallpaperTitleWallpapers == null)
                {
                    _wallpaperTitleWallpapers = new ObservableCollection<WallpaperViewModel>();
                }
                return _wallpaperTitleWallpapers;
            }
            set
            {
                _wallpaperTitleWallpapers = value;
                _eventAggregator.GetEvent<WallpapersGridRefreshedEvent>().Publish();
                RaisePropertyChanged("WallpaperTitleWallpapers");
            }
        }

        /// <summary>
        /// Unlike the other lists, a null field is not stored on read. Each read returns a new
        /// empty collection, so Clear or Add on it has no lasting effect until a collection is
        /// assigned. Assigning publishes AuthorListRefreshedEvent rather than the grid event.
        /// </summary>
        public virtual ObservableCollection<AuthorInfoViewModel> AuthorList
        {
            get
            {
                return _authorList ?? (new ObservableCollection<AuthorInfoViewModel>());
            }
            set
            {
                _authorList = value;
                _eventAggregator.GetEvent<AuthorListRefreshedEvent>().Publish();
                RaisePropertyChanged("AuthorList");
            }
        }
        /// <summary>
        /// Mixed list of WallpaperTitleModel headers and items, typed only as BindableBase. It is
        /// filled only by GetGallerySearchResult and emptied by ClearWallPaperCache.
        /// </summary>
        public virtual ObservableCollection<BindableBase> GallerySearchResult
        {
            get
            {
                if (_gallerySearchResult == null)
                {
                    _gallerySearchResult = new ObservableCollection<BindableBase>();
                }
                return _gallerySearchResult;
            }
            set
            {
                _gallerySearchResult = value;
                RaisePropertyChanged("GallerySearchResult");
            }
        }
        /// <summary>
        /// Refreshed from ImgGalleryStore at the start of each search and passed into every
        /// wallpaper conversion, including those in AuthorDetailsCommandExecute.
        /// </summary>
        public virtual bool IsUserLoggedIn { get; set; }

        public double MaxArtworkWallpaperHeight
        {
            get
            {
                return this._maxArtworkWallpaperHeight;
            }
            set
            {
                this._maxArtworkWallpaperHeight = value;
                RaisePropertyChanged("MaxArtworkWallpaperHeight");
            }
        }

        public double MaxFeaturedCollectionHeight
        {
            get { return _maxFeaturedCollectionHeight; }
            set
            {
                _maxFeaturedCollectionHeight = value;
                RaisePropertyChanged("MaxFeaturedCollectionHeight");
            }
        }
        /// <summary>
        /// The totals are the sizes of the lists handed to ShowSearchResult, before any regrouping.
        /// NoResultsFound is derived from their sum.
        /// </summary>
        public virtual int TotalFeatureCollectionCount
        {
            get
            {
                return _globalFeaturedCollectionCount;
            }
            set
            {
                _globalFeaturedCollectionCount = value;
                RaisePropertyChanged("TotalFeatureCollectionCount");
            }
        }
        public virtual int TotalTagWallpapersCount
        {
            get
            {
                return _totalTagWallpaperCount;
            }
            set
            {
                _totalTagWallpaperCount = value;
                RaisePropertyChanged("TotalTagWallpapersCount");
            }
        }
        public virtual int TotalGameNameWallpapersCount
        {
            get
            {
                return _totalGameNameWallpapersCount;
            }
            set
            {
                _totalGameNameWallpapersCount = value;
                RaisePropertyChanged("TotalGameNameWallpapersCount");
            }
        }
        public virtual int TotalWallpaperTitleWallpapersCount
        {
            get
            {
                return _totalWallpaperTitleWallpapersCount;
            }
            set
            {
                _totalWallpaperTitleWallpapersCount = value;
                RaisePropertyChanged("TotalWallpaperTitleWallpapersCount");
            }
        }
        public virtual int TotalAuthorListCount
        {
            get
            {
                return _totalAuthorListCount;
            }
            set
            {
                _totalAuthorListCount = value;
                RaisePropertyChanged("TotalAuthorListCount");
            }
        }

        /// <summary>
        /// Read from FeatureToggle on every access. When true, wallpaper searches include the
        /// COMMUNITY_ARTWORK section and the author search queries the repository.
        /// </summary>
        public virtual bool UploadFeatureFlag
        {
            get
            {
                return FeatureToggle.Instance.ShouldEnableGalleryUserUploads();
            }
        }
        public virtual bool SeeMoreFeatureFlag
        {
            get
            {
                return FeatureToggle.Instance.ShouldEnableSeeMoreFeature();
            }
        }

        public virtual bool SearchByAuthorFlag
        {
            get
            {
                return FeatureToggle.Instance.ShouldEnableSearchByAuthorFeature();
            }
        }

        /// <summary>
        /// Two rows per section when uploads are disabled and one when enabled. LoadedExecute
        /// multiplies this into RowItemsCount.
        /// </summary>
        public int RowsPerSection
        {
            get
            {
                if (!UploadFeatureFlag)
                    return 2;
                return 1;
            }
        }

        public DelegateCommand LoadedCommand
        {
            get; set;
        }

        public DelegateCommand UnloadedCommand
        {
            get; set;
        }
        public DelegateCommand UploadWallpaperCommand
        {
            get; set;
        }
        public DelegateCommand<string> LaunchCommand
        {
            get; set;
        }
        public DelegateCommand<AuthorInfoViewModel> AuthorDetailsCommand
        {
            get; set;
        }

        /// <summary>
        /// Holds the raw wallpapers from the last author query. AuthorInfoSearch_DoWork overwrites
        /// it and groups it into author entries, and AuthorDetailsCommandExecute later filters it
        /// by author, so both work from the same search.
        /// </summary>
        public List<Wallpaper> AuthorWallpapers { get; set; } = new List<Wallpaper>();

        private Visibility _browseTagsSearchWallpaperLoaderVisibility = Visibility.Collapsed;
        private Visibility _browseFeaturedCollectionSearchLoaderVisibility = Visibility.Collapsed;
        private Visibility _browseGameNameSearchWallpaperLoaderVisibility = Visibility.Collapsed;
        private Visibility _browseWallpaperTitleSearchWallpaperLoaderVisibility = Visibility.Collapsed;
        private Visibility _browseAuthorSearchLoaderVisibility = Visibility.Collapsed;
        private Visibility _searchResultLoadingVisibility = Visibility.Collapsed;
        private ObservableCollection<WallpaperCollectionModel> _wallpaperCollectionsModel;
        internal WallpapersRepository _searchWallpapersRepository;
        internal WallpapersCollectionRepository _searchWallpapersCollectionRepository;
        private SecurePipeServerV2 _pipeForGalleryPublished;
        private ObservableCollection<WallpaperViewModel> _tagWallpapers;
        private ObservableCollection<WallpaperViewModel> _gameNameWallpapers;
        private ObservableCollection<WallpaperViewModel> _wallpaperTitleWallpapers;
        private ObservableCollection<AuthorInfoViewModel> _authorList;
        private ObservableCollection<BindableBase> _gallerySearchResult;
        private bool _noResultsFound = false;
        private const string RESULTS_COUNT_TEXT = "result(s)";
        private const string IMAGE_TITLE_TEXT = "Image Title";
        private const int CACHE_COLLECTION_COUNT = 3;
        private string _noSearchResultFoundHintText = string.Empty;
        private int _rowItemsCount;
        private double _maxArtworkWallpaperHeight = 170;
        private double _maxFeaturedCollectionHeight = 190;
        /// <summary>
        /// Keyed by the raw keyword, with the five category lists in a tuple. LoadSearchResults
        /// clears it before adding, so it holds at most one keyword. ClearWallPaperCache does not
        /// touch it, so repeating the last keyword after Unload still hits.
        /// </summary>
        internal ConcurrentDictionary<string, Tuple<List<WallpaperCollectionModel>, List<WallpaperViewModel>, List<WallpaperViewModel>, List<WallpaperViewModel>, List<AuthorInfoViewModel>>> _searchCache = new ConcurrentDictionary<string, Tuple<List<WallpaperCollectionModel>, List<WallpaperViewModel>, List<WallpaperViewModel>, List<WallpaperViewModel>, List<AuthorInfoViewModel>>>();
        private int _wallpaperSortColumn;
        private int _wallpaperSortOrder;
        private string _resultsCountText = Resources.ResultsCountText;
        private string _searchResultSortByGame = Resources.GameNameSortAZ;
        private string _searchResultSortByImageTitle = Resources.ImageTitleSortAZ;
        private string _searchResultSortLikes = Resources.SortByLikeCount;
        private string _searchResultDateAdded = Resources.NewestToOldest;
        private int _globalFeaturedCollectionCount;
        private int _totalTagWallpaperCount;
        private int _totalGameNameWallpapersCount;
        private int _totalWallpaperTitleWallpapersCount;
        private int _totalAuthorListCount;
        /// <summary>
        /// When true, the next LoadSearchResults resets the sort to column 0, order 0 and sets this
        /// back to false. Null or false leaves the current sort.
        /// </summary>
        public bool? _isDefaultSort = false;
        /// <summary>
        /// Re-entry guard for LoadSearchResults. It is set when a search starts and cleared once
        /// results are shown on the dispatcher, or when the keyword is empty. A call made while it
        /// is set is dropped, not queued.
        /// </summary>
        private bool isSearchLoading;

        /// <summary>
        /// Both repositories are built here with the testMode argument, which the lazy getters
        /// would not pass. The event aggregator comes from Mediator and can be swapped with
        /// SetEventAgg.
        /// </summary>
        public SearchResultGridViewModel(bool testMode = false)
        {
            _searchWallpapersCollectionRepository = new WallpapersCollectionRepository(true, testMode);
            _searchWallpapersRepository = new WallpapersRepository(true, testMode);
            _eventAggregator = Mediator.EventAggregator;
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedCommandExecute);
            AuthorDetailsCommand = new DelegateCommand<AuthorInfoViewModel>(AuthorDetailsCommandExecute);
            BackToGalleryCommand = new DelegateCommand(BackToGalleryCommandExecute);
            MaxItems = 0;

        }

        /// <summary>
        /// Replaces the aggregator used by every collection setter and by the command handlers. It
        /// must be set before results are assigned for those events to reach it.
        /// </summary>
        internal virtual void SetEventAgg(IEventAggregator eventaggregator)
        {
            _eventAggregator = eventaggregator;
        }
        /// <summary>
        /// Clears the displayed collections but keeps _searchCache, so a later search for the same
        /// keyword is served from it.
        /// </summary>
        public void Unload()
        {
            ClearWallPaperCache();
        }
        /// <summary>
        /// Bound through BackToGalleryCommand; it only publishes GalleryQuitSearchEvent with no
        /// payload.
        /// </summary>
        public void BackToGalleryCommandExecute()
        {
            _eventAggregator.GetEvent<GalleryQuitSearchEvent>().Publish();
        }

        /// <summary>
        /// Callback of the pipe server started in LoadedExecute. msg must be a JSON string for a
        /// Wallpaper, since it is cast to string before deserializing. Dispatcher.Invoke blocks the
        /// calling thread until the UI work finishes.
        /// </summary>
        internal virtual void UpdateGalleryOnNoShowNotificationHandler(object msg)
        {
            // This runs on the UI thread's dispatcher.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Wallpaper wallpaper = JsonConvert.DeserializeObject<Wallpaper>((string)msg);

                this.LogInfo("Inside NoShowNotificationHandler", nameof(UpdateGalleryOnNoShowNotificationHandler));

                // An APPROVED or ACTIVE wallpaper is only stored in the repository. The visible
                // results and the search cache are not changed here.
                if (wallpaper.Status == "APPROVED" || wallpaper.Status == "ACTIVE")
                {
                    SearchWallpapersRepository.AddWallpaper(wallpaper);

                    this.LogInfo($"{wallpaper.ID} : added", nameof(UpdateGalleryOnNoShowNotificationHandler));
                }
                else
                {
                    // Any other status removes the wallpaper by ID from the three wallpaper
                    // categories. Walking each list from the end keeps the remaining indexes valid
                    // while items are removed. Collections, authors and the search cache are left
                    // as they are.
                    for (int i = TagWallpapers.Count - 1; i >= 0; i--)
                    {
                        if (TagWallpapers[i].ID == wallpaper.ID)
                            TagWallpapers.Remove(TagWallpapers[i]);
                    }

                    for (int i = GameNameWallpapers.Count - 1; i >= 0; i--)
                    {
                        if (GameNameWallpapers[i].ID == wallpaper.ID)
                            GameNameWallpapers.Remove(GameNameWallpapers[i]);
                    }

                    for (int i = WallpaperTitleWallpapers.Count - 1; i >= 0; i--)
                    {
                        if (WallpaperTitleWallpapers[i].ID == wallpaper.ID)
                            WallpaperTitleWallpapers.Remove(WallpaperTitleWallpapers[i]);
                    }

                    // The flat list is rebuilt from the trimmed categories first, then the
                    // wallpaper is deleted from the repository by ID.
                    GetGallerySearchResult();
                    SearchWallpapersRepository.Delete(new List<string>
                    {
                       wallpaper.ID
                    });

                    this.LogInfo($"{wallpaper.ID} : deleted", nameof(UpdateGalleryOnNoShowNotificationHandler));
                }
            });
        }
        internal virtual void UnloadedCommandExecute()
        {

        }

        /// <summary>
        /// Runs on every load, but the pipe server is created only on the first one and kept
        /// afterwards.
        /// </summary>
        internal virtual void LoadedExecute()
        {
            // The pipe server is created and started the first time the view is loaded.
            if (_pipeForGalleryPublished == null)
            {
                // Messages on this pipe are routed to UpdateGalleryOnNoShowNotificationHandler.
                _pipeForGalleryPublished = new SecurePipeServerV2("IXVEVO.Omen.NoShow.Gallery", UpdateGalleryOnNoShowNotificationHandler, false, 3);
                _pipeForGalleryPublished.StartServer();
            }

            // Written to the field directly, so no PropertyChanged is raised. LoadSearchResults
            // later sets the value through the property.
            this._maxFeaturedCollectionHeight = 188;
            // Example: with uploads disabled RowsPerSection is 2, so MaxItems 0 yields 2 × 5 = 10
            // and MaxItems 4 yields 8.
            if (MaxItems != 0)
            {
                _rowItemsCount = RowsPerSection * MaxItems;
            }
            else
            {
                _rowItemsCount = RowsPerSection * 5;
            }
        }
        /// <summary>
        /// Empties the lists in place instead of replacing them. No refresh events are published
        /// and no PropertyChanged is raised for the collection properties.
        /// </summary>
        public void ClearWallPaperCache()
        {
            WallpaperCollections.Clear();
            TagWallpapers.Clear();
            GameNameWallpapers.Clear();
            WallpaperTitleWallpapers.Clear();
            GallerySearchResult.Clear();
            AuthorList.Clear();
            AuthorWallpapers.Clear();
        }

        /// <summary>
        /// The column is set before the order, and each setter re-sorts the cache. This re-sorts
        /// twice, and the second pass uses date with order 0.
        /// </summary>
        public void LoadDefaultSort()
        {
            WallpaperSortColumn = 0;
            WallpaperSortOrder = 0;
        }
        /// <summary>
        /// Drops the call if a search is running, applies a pending default sort and resets the
        /// hint and loading state. It then replays the cached lists for the same keyword, or runs
        /// all searches on a worker thread. In both paths the results reach ShowSearchResult on the
        /// UI dispatcher.
        /// </summary>
        public void LoadSearchResults(string keyword)
        {
            if (isSearchLoading)
            {
                return;
            }
            isSearchLoading = true;

            if (_isDefaultSort.HasValue && _isDefaultSort.Value)
            {
                LoadDefaultSort();
                _isDefaultSort = false;
            }

            // The hint text and loading state are set before the empty-keyword check, so they
            // change even when no search runs.
            NoSearchResultFoundHintText = string.Format(Resources.NoSearchResultFoundText, keyword);
            NoResultsFound = false;
            SearchResultLoadingVisibility = Visibility.Visible;
            // Login state and item heights are fixed once per search. MaxFeaturedCollectionHeight
            // is 190 with see-more enabled and 170 without.
            IsUserLoggedIn = ImgGalleryStore.IsUserLoggedIn();
            MaxArtworkWallpaperHeight = 150;
            this.MaxFeaturedCollectionHeight = this.SeeMoreFeatureFlag ? 190 : 170;

            if (string.IsNullOrEmpty(keyword))
            {
                isSearchLoading = false;
                return;
            }

            // A hit needs the keyword to equal the sole cached key exactly, including case and
            // surrounding spaces.
            if (_searchCache.Count != 0)
            {
                if (keyword == _searchCache.First().Key)
                {
                    // On a cache hit, the author search, when enabled, runs again instead of using the
                    // cached author list (Item5). That call also refreshes AuthorWallpapers, which
                    // AuthorDetailsCommandExecute reads.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // With the author flag off, an empty author list is shown regardless of
                        // what Item5 holds.
                        List<AuthorInfoViewModel> authorSearchResults = new List<AuthorInfoViewModel>();
                        if (this.SearchByAuthorFlag)
                        {
                            authorSearchResults = AuthorInfoSearch_DoWork(keyword);
                        }
                        ShowSearchResult(_searchCache[keyword].Item1, _searchCache[keyword].Item2, _searchCache[keyword].Item3, _searchCache[keyword].Item4, authorSearchResults);
                        isSearchLoading = false;
                    }));

                    return;
                }
            }
            // Cache miss: every category loader stays visible until ShowSearchResult collapses it.
            BrowseTagsSearchWallpaperLoaderVisibility = Visibility.Visible;
            BrowseFeaturedCollectionSearchLoaderVisibility = Visibility.Visible;
            BrowseGameNameSearchWallpaperLoaderVisibility = Visibility.Visible;
            BrowseWallpaperTitleSearchWallpaperLoaderVisibility = Visibility.Visible;
            BrowseAuthorSearchLoaderVisibility = Visibility.Visible;
            // The searches run in sequence on one worker thread because they share the two filter
            // lists. The collection search records collection IDs, and the tag search drops
            // members of those collections and records its own wallpaper IDs. The game-name and
            // title searches drop wallpapers found in either list. Changing this order changes
            // which category a wallpaper is listed under.
            Task.Run(() =>
            {
                List<string> filteredCollectionId = new List<string>();
                List<string> filteredId = new List<string>();

                List<WallpaperCollectionModel> featureCollectionResults = FeaturedCollectionSearch_DoWork(keyword, filteredCollectionId, filteredId);

                List<WallpaperViewModel> tagResults = TagsSearch_DoWork(keyword, filteredCollectionId, filteredId);

                List<WallpaperViewModel> gameNameResults = GameNameSearch_DoWork(keyword, filteredCollectionId, filteredId);

                List<WallpaperViewModel> wallpaperTitleSearchResults = WallpaperTitleSearch_DoWork(keyword, filteredCollectionId, filteredId);

                List<AuthorInfoViewModel> authorSearchResults = new List<AuthorInfoViewModel>();
                if (this.SearchByAuthorFlag)
                {
                    authorSearchResults = AuthorInfoSearch_DoWork(keyword);
                }

                // Replacing the cache and showing the results happen in one dispatcher action,
                // after all searches have finished.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _searchCache.Clear();
                    // Clearing first leaves only this keyword in the cache.
                    _searchCache.AddOrUpdate(keyword, new Tuple<List<WallpaperCollectionModel>, List<WallpaperViewModel>, List<WallpaperViewModel>, List<WallpaperViewModel>, List<AuthorInfoViewModel>>(featureCollectionResults, tagResults, gameNameResults, wallpaperTitleSearchResults, authorSearchResults), (k, v) => v);

                    ShowSearchResult(featureCollectionResults, tagResults, gameNameResults, wallpaperTitleSearchResults, authorSearchResults);
                    isSearchLoading = false;
                }));
            });
        }

        /// <summary>
        /// Fills collections, tags, game names, titles and authors in that sequence, collapsing
        /// each loader and storing each total. Wallpaper lists are regrouped with the current
        /// column and order, while authors are added in the order given. Both the fresh-search path
        /// and the cache-hit path end here.
        /// </summary>
        internal virtual void ShowSearchResult(List<WallpaperCollectionModel> featureCollectionResults,
            List<WallpaperViewModel> tagResults,
            List<WallpaperViewModel> gameNameResults,
            List<WallpaperViewModel> wallpaperTitleSearchResults,
            List<AuthorInfoViewModel> authorListSearchResults)
        {
            // Collections are regrouped only for the like column. For other columns they keep the
            // order in which the list arrived.
            if (1 == WallpaperSortColumn)
            {
                featureCollectionResults = ImageGalleryUtility.FeaturedCollectionRegroup(featureCollectionResults, WallpaperSortOrder);
            }

            // Attaches preview thumbnails to each collection before it is shown. Collections
            // already marked as cached are skipped, so replaying cached lists makes no extra
            // queries.
            foreach (var collection in featureCollectionResults)
            {
                AddWallPaperForCollection(collection);
            }

            WallpaperCollections = new ObservableCollection<WallpaperCollectionModel>();
            WallpaperCollections.AddRange(featureCollectionResults);

            BrowseFeaturedCollectionSearchLoaderVisibility = Visibility.Collapsed;
            TotalFeatureCollectionCount = featureCollectionResults.Count;


            TagWallpapers = new ObservableCollection<WallpaperViewModel>();
            TagWallpapers.AddRange(ImageGalleryUtility.Regroup(tagResults, WallpaperSortColumn, WallpaperSortOrder));
            BrowseTagsSearchWallpaperLoaderVisibility = Visibility.Collapsed;
            TotalTagWallpapersCount = tagResults.Count;

            GameNameWallpapers = new ObservableCollection<WallpaperViewModel>();
            GameNameWallpapers.AddRange(ImageGalleryUtility.Regroup(gameNameResults, WallpaperSortColumn, WallpaperSortOrder));
            BrowseGameNameSearchWallpaperLoaderVisibility = Visibility.Collapsed;
            TotalGameNameWallpapersCount = gameNameResults.Count;

            WallpaperTitleWallpapers = new ObservableCollection<WallpaperViewModel>();
            WallpaperTitleWallpapers.AddRange(ImageGalleryUtility.Regroup(wallpaperTitleSearchResults, WallpaperSortColumn, WallpaperSortOrder));
            BrowseWallpaperTitleSearchWallpaperLoaderVisibility = Visibility.Collapsed;
            TotalWallpaperTitleWallpapersCount = wallpaperTitleSearchResults.Count;

            AuthorList = new ObservableCollection<AuthorInfoViewModel>();
            AuthorList.AddRange(authorListSearchResults);
            BrowseAuthorSearchLoaderVisibility = Visibility.Collapsed;
            TotalAuthorListCount = authorListSearchResults.Count;

            // Example: 0 collections, 3 tag hits and nothing else sum to 3, so NoResultsFound is
            // false.
            NoResultsFound = TotalFeatureCollectionCount + TotalTagWallpapersCount + TotalGameNameWallpapersCount + TotalWallpaperTitleWallpapersCount + TotalAuthorListCount == 0;

            SearchResultLoadingVisibility = Visibility.Collapsed;

            GetGallerySearchResult();
        }

        /// <summary>
        /// Runs on the worker thread. It calls GetSelectedWallpaperSortOrder with isCollection
        /// true, which gives an empty sort field for the like and game-name columns and maps the
        /// title column to Name.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private List<WallpaperCollectionModel> FeaturedCollectionSearch_DoWork(string keyword, List<string> filteredCollectionId, List<string> filteredId)
        {
            List<WallpaperCollectionModel> featureCollectionResults = new List<WallpaperCollectionModel>();
            List<WallpaperCollection> wallpaperCollections = new List<WallpaperCollection>();
            // The query runs only when the order string is non-empty. Otherwise the list stays
            // empty and no collection IDs are recorded for the later searches.
            if (!string.IsNullOrEmpty(GetSelectedWallpaperSortOrder(true).Item2))
            {

                wallpaperCollections = SearchWallpapersCollectionRepository.FindWallpaperCollectionByCollectionName(
                        EscapeSequence(keyword),
                        GetSelectedWallpaperSortOrder(true).Item1,
                        GetSelectedWallpaperSortOrder(true).Item2,
                        GetSelectedWallpaperSortOrder(true).Item3);
            }
            foreach (WallpaperCollection item in wallpaperCollections)
            {
                // Each found collection's ID is recorded so the later searches exclude its member
                // wallpapers.
                filteredCollectionId.Add(item.ID);
            }

            if (wallpaperCollections != null && wallpaperCollections.Count > 0)
            {
                // The current Windows high-contrast setting is passed into the conversion.
                AccessibilitySettings settings = new AccessibilitySettings();
                var results = ImageGalleryUtility.WallpaperCollectionModelConvertor(wallpaperCollections, settings.HighContrast, RelatedkeywordType.CollectionName);
                featureCollectionResults.AddRange(results);
            }
            wallpaperCollections.Clear();

            // ordering by likes is not done in the repository layer
            if (1 == WallpaperSortColumn)
            {
                featureCollectionResults = ImageGalleryUtility.FeaturedCollectionRegroup(featureCollectionResults, WallpaperSortOrder);
            }

            return featureCollectionResults;
        }

        /// <summary>
        /// Skipped when the see-more feature is off or the model is already marked. The mark is set
        /// before querying, so a collection with no wallpapers is not queried again.
        /// </summary>
        private void AddWallPaperForCollection(WallpaperCollectionModel collectionModel)
        {
            if (collectionModel.WallPaperInCollectionCached || !SeeMoreFeatureFlag)
            {
                return;
            }
            collectionModel.WallPaperInCollectionCached = true;
            // Wallpapers are requested sorted by CreatedAt ascending, so reading from the end of
            // the list takes the newest first.
            List<Wallpaper> wallpapers = SearchWallpapersRepository.GetAllWallpapersByImageCollectionID(
                   collectionModel.ImageCollectionID,
                 "CreatedAt",
                 Wallpaper.SORT_ASC);
            if (wallpapers == null || wallpapers.Count == 0)
            {
                return;
            }

            // The loop always yields three entries. Example: 5 wallpapers give indexes 4, 3 and 2,
            // while 1 wallpaper gives wallpaper 0 followed by the collection thumbnail twice.
            int thumbnails = 3;
            int count = wallpapers.Count();
            ObservableCollection<ThumbnailInfo> thumbnailURLs = new ObservableCollection<ThumbnailInfo>();
            do
            {
                //take the wallpapers from the end of the list first
                if (--count >= 0)
                {
                    var x = wallpapers[count];
                    // The URL joins the wallpaper's GlobalHost and ThumbnailUrl with a single
                    // slash.
                    string imageUrl = string.Format("{0}/{1}", x.GlobalHost, x.ThumbnailUrl);
                    thumbnailURLs.Add(new ThumbnailInfo(imageUrl));
                }
                else //if still has space, fill it by collection thumbnail
                {
                    thumbnailURLs.Add(new ThumbnailInfo(collectionModel.ThumbnailUrl));
                }

            } while (--thumbnails > 0);
            collectionModel.WallpaperMetadatas = thumbnailURLs;

        }

        /// <summary>
        /// Runs on the worker thread after the collection search. The section filter always
        /// includes GLOBAL and FEATURE_COLLECTION, plus COMMUNITY_ARTWORK when uploads are enabled.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private List<WallpaperViewModel> TagsSearch_DoWork(string searchKeyword, List<string> filterCollectionId, List<string> filteredId)
        {
            List<WallpaperViewModel> tagResultList = new List<WallpaperViewModel>();
            List<Wallpaper> results = new List<Wallpaper>();
            if (UploadFeatureFlag)
            {
                results = SearchWallpapersRepository.FindWallpapersByTagKey(EscapeSequence(searchKeyword),
                      GetSelectedWallpaperSortOrder().Item1,
                      GetSelectedWallpaperSortOrder().Item2,
                      0, true,
                      GetSelectedWallpaperSortOrder().Item3,
                      new string[] {
                        "COMMUNITY_ARTWORK",
                        "GLOBAL",
                        "FEATURE_COLLECTION"
                      });

            }
            else
            {
                results = SearchWallpapersRepository.FindWallpapersByTagKey(EscapeSequence(searchKeyword),
                  GetSelectedWallpaperSortOrder().Item1,
                  GetSelectedWallpaperSortOrder().Item2,
                  0, true,
                  GetSelectedWallpaperSortOrder().Item3,
                  new string[] {
                        "GLOBAL",
                        "FEATURE_COLLECTION"});
            }
            // Wallpapers that belong to a collection already found are dropped, so they appear
            // only through that collection. Only this search records its remaining IDs in
            // filteredId, which the game-name and title searches then exclude.
            results.RemoveAll(x => filterCollectionId.Contains(x.ImageCollectionId));
            //fetch collection infos by ID, filter the images from the collections that are already in the result
            for (int i = 0; i < results.Count; i++)
            {
                if (results[i].Section == "FEATURE_COLLECTION")
                {
                    // A FEATURE_COLLECTION wallpaper has its Section replaced by the collection
                    // name, using one repository lookup per such wallpaper. The replaced value is
                    // what is passed into the conversion.
                    results[i].Section = SearchWallpapersCollectionRepository.GetCollectionNameByID(results[i].ImageCollectionId);
                }
                tagResultList.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(results[i],
                       IsUserLoggedIn,
                       results[i].Section,
                       RelatedkeywordType.Tag,
                       searchKeyword));
                filteredId.Add(results[i].ID);
            }
            results.Clear();
            return tagResultList;
        }

        /// <summary>
        /// Same shape as the tag search but converts with RelatedkeywordType.GameName. It filters
        /// out collection members and tag hits but records nothing, so a wallpaper matching both
        /// game name and title can be listed in both categories.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private List<WallpaperViewModel> GameNameSearch_DoWork(string searchKeyword, List<string> filteredCollectionId, List<string> filteredId)
        {
            List<WallpaperViewModel> gameSearchResultList = new List<WallpaperViewModel>();
            List<Wallpaper> results = new List<Wallpaper>();
            if (UploadFeatureFlag)
            {
                results = SearchWallpapersRepository.FindWallpapersByGameNameKey(EscapeSequence(searchKeyword),
                    GetSelectedWallpaperSortOrder().Item1,
                    GetSelectedWallpaperSortOrder().Item2,
                    0,
                    GetSelectedWallpaperSortOrder().Item3,
                    new string[] {
                        "COMMUNITY_ARTWORK",
                        "GLOBAL",
                        "FEATURE_COLLECTION"});
            }
            else
            {
                results = SearchWallpapersRepository.FindWallpapersByGameNameKey(EscapeSequence(searchKeyword),
                     GetSelectedWallpaperSortOrder().Item1,
                     GetSelectedWallpaperSortOrder().Item2,
                     0,
                     GetSelectedWallpaperSortOrder().Item3,
                     new string[] {
                        "GLOBAL",
                        "FEATURE_COLLECTION"});
            }
            // Both filters use the lists filled by the earlier searches in this run, so they are
            // empty if those searches found nothing.
            results.RemoveAll(x => filteredCollectionId.Contains(x.ImageCollectionId));
            results.RemoveAll(x => filteredId.Contains(x.ID));

            //fetch collection infos by ID, filter the images from the collections that are already in the result
            for (int i = 0; i < results.Count; i++)
            {
                if (results[i].Section == "FEATURE_COLLECTION")
                {
                    results[i].Section = SearchWallpapersCollectionRepository.GetCollectionNameByID(results[i].ImageCollectionId);
                }
                gameSearchResultList.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(results[i],
                       IsUserLoggedIn,
                       results[i].Section,
                       RelatedkeywordType.GameName,
                       searchKeyword));
            }
            results.Clear();
            return gameSearchResultList;
        }

        /// <summary>
        /// Internal; it is also called from the cache-hit path of LoadSearchResults on the UI
        /// dispatcher. Only community artwork is queried. With uploads disabled the repository is
        /// not called, and the grouping runs over the current AuthorWallpapers.
        /// </summary>
        [ExcludeFromCodeCoverage]
        internal List<AuthorInfoViewModel> AuthorInfoSearch_DoWork(string searchKeyword)
        {
            var searchResults = new List<AuthorInfoViewModel>();
            if (UploadFeatureFlag)
            {
                var sortTuple = GetSelectedWallpaperSortOrder();
                AuthorWallpapers = SearchWallpapersRepository.FindWallpapersByAuthor(EscapeSequence(searchKeyword),
                      sortTuple.Item1,
                      sortTuple.Item2,
                      0,
                      sortTuple.Item3,
                      new string[] { "COMMUNITY_ARTWORK" });
            }

            // Produces one entry per distinct Author value, passing the author, the LikeCount sum,
            // the wallpaper count, the first AvatarName and the latest CreatedAt. Example: two
            // wallpapers by one author with 3 and 5 likes give a sum of 8 and a count of 2.
            foreach (var authorGroup in AuthorWallpapers.GroupBy(a => a.Author))
            {
                searchResults.Add(new AuthorInfoViewModel(authorGroup.Key, authorGroup.Sum(a => a.LikeCount), authorGroup.Count(), authorGroup.Select(c => c.AvatarName).FirstOrDefault(),
                    authorGroup.Max(c => c.CreatedAt), "", null));
            }

            return searchResults;
        }

        /// <summary>
        /// Last of the worker-thread searches. It filters against collection members and tag hits,
        /// converts with RelatedkeywordType.WallpaperTitle and resolves collection names the same
        /// way as the tag search.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private List<WallpaperViewModel> WallpaperTitleSearch_DoWork(string searchKeyword, List<string> filteredCollectionId, List<string> filteredId)
        {
            List<WallpaperViewModel> WallpaperTitleSearchResultList = new List<WallpaperViewModel>();
            List<Wallpaper> results = new List<Wallpaper>();
            if (UploadFeatureFlag)
            {
                results = SearchWallpapersRepository.FindWallpapersByTitle(EscapeSequence(searchKeyword),
                    GetSelectedWallpaperSortOrder().Item1,
                    GetSelectedWallpaperSortOrder().Item2,
                    0,
                    GetSelectedWallpaperSortOrder().Item3,
                    new string[] {
                         "COMMUNITY_ARTWORK",
                        "GLOBAL",
                        "FEATURE_COLLECTION"});
            }
            else
            {
                results = SearchWallpapersRepository.FindWallpapersByTitle(EscapeSequence(searchKeyword),
                     GetSelectedWallpaperSortOrder().Item1,
                         GetSelectedWallpaperSortOrder().Item2,
                         0,
                         GetSelectedWallpaperSortOrder().Item3,
                     new string[] {
                        "GLOBAL",
                        "FEATURE_COLLECTION"});
            }
            results.RemoveAll(x => filteredCollectionId.Contains(x.ImageCollectionId));
            results.RemoveAll(x => filteredId.Contains(x.ID));

            //fetch collection infos by ID, filter the images from the collections that are already in the result
            for (int i = 0; i < results.Count; i++)
            {
                if (results[i].Section == "FEATURE_COLLECTION")
                {
                    results[i].Section = SearchWallpapersCollectionRepository.GetCollectionNameByID(results[i].ImageCollectionId);
                }
                WallpaperTitleSearchResultList.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(results[i],
                       IsUserLoggedIn,
                       results[i].Section,
                       RelatedkeywordType.WallpaperTitle,
                       searchKeyword));
            }
            results.Clear();
            return WallpaperTitleSearchResultList;
        }



        /// <summary>
        /// Turns the sort properties into repository arguments: field name, direction, and whether
        /// the field is compared as a string. Order 0 maps to SORT_DESC and any other value to
        /// SORT_ASC. Example: column 2 with order 1 gives (GameNameKey, SORT_ASC, true) for
        /// wallpapers, and an empty field with the same flags for collections. A column outside 0–3
        /// gives an empty field and false.
        /// </summary>
        private Tuple<string, string, bool> GetSelectedWallpaperSortOrder(bool isCollection = false)
        {

            string sortBy = string.Empty;
            string sortOrder = WallpaperSortOrder == 0 ? Wallpaper.SORT_DESC : Wallpaper.SORT_ASC;
            bool isString = false;
            switch (WallpaperSortColumn)
            {
                case 0:
                    sortBy = "CreatedAt";
                    break;
                case 1:
                    sortBy = isCollection ? string.Empty : "LikeCount";
                    break;
                case 2:
                    sortBy = isCollection ? string.Empty : "GameNameKey";
                    // so the sorting is case inseneisitive
                    isString = true;
                    break;
                case 3:
                    sortBy = isCollection ? "Name" : "Title";
                    isString = true;
                    break;

            }

            return Tuple.Create(sortBy, sortOrder, isString);
        }

        /// <summary>
        /// Builds the author's wallpaper list from AuthorWallpapers, matched on the exact Author
        /// string, then publishes the updated view model through ToAuthorInfoEvent.
        /// </summary>
        public void AuthorDetailsCommandExecute(AuthorInfoViewModel viewModel)
        {
            var somelist = AuthorWallpapers.Where(a => a.Author == viewModel.Author).Select(a => ImageGalleryUtility.ConvertToWallpaperViewModel(a, IsUserLoggedIn, a.Section, RelatedkeywordType.None, string.Empty)).ToList();
            // When the author has likes and a list from an earlier visit, like counts and liked
            // flags are copied onto the new items by ID, so changes made there are kept. Earlier
            // items whose ID is not in the new list are skipped.
            if (viewModel.LikeCount > 0 && viewModel.WallpapersListTemp != null)
            {
                foreach (var item in viewModel.WallpapersListTemp)
                {
                    var wallpaper = somelist.FirstOrDefault(a => a.ID == item.ID);
                    if (wallpaper == null)
                        continue;
                    wallpaper.LikeCount = item.LikeCount;
                    wallpaper.IsUserLiked = item.IsUserLiked;
                }
            }
            // The stored list is replaced only after the copy, and the model is marked as coming
            // from search before it is published.
            viewModel.WallpapersListTemp = somelist;
            viewModel.FromGallerySearch = true;
            viewModel.WallpaperSectionTitle = Resources.SearchResults;
            _eventAggregator.GetEvent<ToAuthorInfoEvent>().Publish(viewModel);
        }

        /// <summary>
        /// Doubles single quotes and slashes, then prefixes a slash to '[', ']', '%', '_', '(' and
        /// ')', and trims spaces. Slashes are doubled first so the added escape slashes are not
        /// doubled again. Example: ' 50%_a/b ' becomes '50/%/_a//b'. The keyword must not be null;
        /// LoadSearchResults returns before searching on null or empty input.
        /// </summary>
        private string EscapeSequence(string keyword)
        {
            return keyword.Replace("'", "''").Replace("/", "//").Replace("[", "/[").Replace("]", "/]").Replace("%", "/%").Replace("_", "/_").Replace("(", "/(").Replace(")", "/)").Trim();
        }
    }
}
