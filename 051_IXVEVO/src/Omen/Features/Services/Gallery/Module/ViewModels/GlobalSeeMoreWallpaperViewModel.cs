/*
 * Builds the preview for the global wallpaper section: on the caching event it reads that
 * section's wallpapers from the repository, sets a "+N" count label and adds four thumbnail
 * entries to a bound collection. The first event that finds wallpapers fills the collection and
 * sets a flag, and later events only refresh the label from the count they carry. The "See More"
 * command publishes a navigation event for the global section. The subscription is made on the
 * mediator's aggregator at construction, so SetEventAgg changes only where later publishes go.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
    using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
    using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// Global See More WallpaperViewModel class
    /// </summary>
    public class GlobalSeeMoreWallpaperViewModel : BindableBase
    {
        /// <summary>
        /// Each thumbnail after the first gets 16 more right margin and 16 less width than the one
        /// before it.
        /// </summary>
        private const int CACHE_WALLPAPER_MARGIN = 16;
        private const int CACHE_IMAGE_WIDTH = 192;
        private const int CACHE_WALLPAPER_COUNT = 4;
        /// <summary>
        /// Set only after thumbnails have been added, so a repeat event cannot add a second set to
        /// WallpaperCollections.
        /// </summary>
        internal Boolean _isCacheDone = false;

        internal IEventAggregator _eventAggregator;

        private WallpapersRepository _wallpapersRepository;
        private String _wallpapersCount = String.Empty;
        private ObservableCollection<ThumbnailInfo> _wallpaperCollections = new ObservableCollection<ThumbnailInfo>();

        /// <summary>
        /// Gets or sets WallpapersCount
        /// </summary>
        public String WallpapersCount
        {
            get
            {
                return _wallpapersCount;
            }

            set
            {
                _wallpapersCount = value;
                RaisePropertyChanged(nameof(WallpapersCount));
            }
        }

        /// <summary>
        /// Gets or sets the wallpaper collection list.
        /// </summary>
        public ObservableCollection<ThumbnailInfo> WallpaperCollections
        {
            get
            {
                return _wallpaperCollections;
            }

            set
            {
                _wallpaperCollections = value;
                RaisePropertyChanged(nameof(WallpaperCollections));
            }
        }

        /// <summary>
        /// This property loads the wallpaper repository class.
        /// </summary>
        public WallpapersRepository WallpapersRepo
        {
            get
            {
                if (_wallpapersRepository == null)
                {
                    _wallpapersRepository = new WallpapersRepository(false);
                }

                return _wallpapersRepository;
            }
            set
            {
                _wallpapersRepository = value;
            }
        }

        /// <summary>
        /// Gets or sets a command which handles the "See More" interaction.
        /// </summary>
        public DelegateCommand SeeMoreCommand { get; set; }

        /// <summary>
        /// initializes a new instance of the <see cref="GlobalSeeMoreWallpaperViewModel"/> class.
        /// </summary>
        public GlobalSeeMoreWallpaperViewModel()
        {
            _eventAggregator = Mediator.EventAggregator;
            _eventAggregator.GetEvent<GlobalpaperSeeMoreFolderedCachingEvent>().Subscribe(OnGlobalpaperSeeMoreFolderedCachingEvent);
            SeeMoreCommand = new DelegateCommand(SeeAllGlobalCommandExecute);
        }

        /// <summary>
        /// Handler for the see more events which would take care of the navigation.
        /// </summary>
        internal void SeeAllGlobalCommandExecute()
        {
            _eventAggregator.GetEvent<SeeAllWallpapersEvent>().Publish("GLOBAL");
        }

        /// <summary>
        /// Utility funciton to cache global "See More" wallpaper interactions.
        /// </summary>
        internal void OnGlobalpaperSeeMoreFolderedCachingEvent(int wallpaperCount = 0)
        {
            // Later events only pass their count on; with the default of 0 the label keeps its
            // current text.
            if (_isCacheDone)
            {
                UpdateWallpapersCount(wallpaperCount);
                return;
            }

            List<Wallpaper> recentWallpapers = WallpapersRepo.GetAllWallpapersBySection("CreatedAt",
                                                                                        Wallpaper.SORT_ASC,
                                                                                        "GLOBAL",
                                                                                        false);
            // The flag stays false here, so a later event runs the query again instead of being
            // skipped.
            if (recentWallpapers == null || recentWallpapers.Count == 0) return;

            UpdateWallpapersCount(recentWallpapers.Count);
            
            int count = CACHE_WALLPAPER_COUNT;

            // The query asks for CreatedAt ascending, so walking back from the end visits the last
            // entries of that order first.
            int index = recentWallpapers.Count();

            int margin = 0;

            while (count > 0)
            {
                // The index is clamped at 0 once it goes negative, so fewer than four wallpapers
                // still give four entries; with two, the indices are 1, 0, 0, 0 and the first
                // wallpaper repeats.
                Wallpaper wallpaper = recentWallpapers[(--index) >= 0 ? index : 0];
                String _imageSource = string.Format("{0}/{1}", wallpaper.GlobalHost, wallpaper.ThumbnailUrl);
                // Margins run 0, 16, 32, 48 and widths 192, 176, 160, 144 across the four entries.
                WallpaperCollections.Add(new ThumbnailInfo(new Thickness(0, 0, margin, 0), new Thickness(0, 0, margin, 0), _imageSource, CACHE_IMAGE_WIDTH - margin)); 
                margin = margin + CACHE_WALLPAPER_MARGIN;
                --count;
            }
            _isCacheDone = true;
        }

        internal void UpdateWallpapersCount(int count)
        {
            // Counts of four or fewer leave the label untouched, empty by default; 7 gives "+7",
            // the full count and not the number beyond the four shown.
            if (count > 4)
            {
                WallpapersCount = "+" + count.ToString();
            }
        }

        internal void SetEventAgg(IEventAggregator eventaggregator)
        {
            _eventAggregator = eventaggregator;
        }
    }
}
