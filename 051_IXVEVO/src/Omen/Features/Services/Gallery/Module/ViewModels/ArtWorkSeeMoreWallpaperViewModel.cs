/*
 * Builds the community artwork "see more" preview. When a caching event arrives, it loads the
 * section's wallpapers once, fills WallpaperCollections with four staggered thumbnails and sets a
 * "+N" count label. Later events only refresh the label from the count they carry, because
 * _isCacheDone skips the load. The see-more command publishes SeeAllWallpapersEvent with the same
 * section key. ThumbnailInfo carries the margins, URL and width that each thumbnail is bound with.
 */
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    public class ArtWorkSeeMoreWallpaperViewModel : BindableBase
    {
        /// <summary>
        /// Set after the first successful build. Once it is true, caching events skip the
        /// repository call and the thumbnail list is never rebuilt.
        /// </summary>
        internal bool _isCacheDone;

        internal IEventAggregator _eventAggregator;

        string _wallpapersCount = string.Empty;

        ObservableCollection<ThumbnailInfo> _wallpaperCollections = new ObservableCollection<ThumbnailInfo>();
        public string WallpapersCount
        {
            get { return _wallpapersCount; }
            set
            {
                _wallpapersCount = value;
                RaisePropertyChanged("WallpapersCount");

            }
        }
        public ObservableCollection<ThumbnailInfo> WallpaperCollections
        {
            get { return _wallpaperCollections; }
            set
            {
                _wallpaperCollections = value;
                RaisePropertyChanged("WallpaperCollections");
            }
        }

        private WallpapersRepository _wallpapersRepository;
        public WallpapersRepository WallpapersRepo
        {
            get
            {
                if (_wallpapersRepository == null)
                {
                    _wallpapersRepository = new WallpapersRepository();
                }

                return _wallpapersRepository;
            }
            set
            {
                _wallpapersRepository = value;
            }
        }

        /// <summary>
        /// Each preview step adds 16 to the right margin and takes 16 off the 192 width, over 4
        /// thumbnails.
        /// </summary>
        const int CACHE_WALLPAPER_MARGIN = 16;
        const int CACHE_IMAGE_WIDTH = 192;
        const int CACHE_WALLPAPER_COUNT = 4;

        public DelegateCommand SeeMoreCommand { get; set; }
        public ArtWorkSeeMoreWallpaperViewModel()
        {
            _eventAggregator = IXVEVO.Omen.Core.Common.Events.Mediator.EventAggregator;
            // The subscription is made on the mediator's aggregator. Replacing the aggregator
            // later through SetEventAgg does not move this subscription; it only changes where
            // SeeAllArtworkCommandExecute publishes.
            _eventAggregator.GetEvent<ArtWorkWallpaperSeeMoreFolderedCachingEvent>().Subscribe(OnArtWorkWallpaperSeeMoreFolderedCachingEvent);

            SeeMoreCommand = new DelegateCommand(SeeAllArtworkCommandExecute);
        }

        internal void SeeAllArtworkCommandExecute()
        {
            // Publishes the same section key that the preview loads from.
            _eventAggregator.GetEvent<SeeAllWallpapersEvent>().Publish("COMMUNITY_ARTWORK");
        }

        internal async void OnArtWorkWallpaperSeeMoreFolderedCachingEvent(int wallpaperCount = 0)
        {
            if (_isCacheDone == true)
            {
                // Uses the count carried by the event, which is 0 if omitted. Values of 4 or less
                // leave the previous label untouched.
                UpdateWallpapersCount(wallpaperCount);
                return;
            }

            var wallpapers = await WallpapersRepo.GetAllWallpapersBySectionAsync("CreatedAt", Wallpaper.SORT_ASC, "COMMUNITY_ARTWORK");

            // An empty or null result leaves _isCacheDone false, so the next event tries the
            // repository again.
            if (wallpapers == null || wallpapers.Count == 0)
            {
                return;
            }

            UpdateWallpapersCount(wallpapers.Count);

            int leftWallpapersForCaching = CACHE_WALLPAPER_COUNT;
            int i = CACHE_WALLPAPER_COUNT;
            int margin = 0;

            WallpaperCollections.Clear();

            while (leftWallpapersForCaching > 0)
            {
                // i counts down 3, 2, 1, 0 and is clamped to the last index. With 10 wallpapers
                // the picks are 3, 2, 1, 0; with 2 they are 1, 1, 1, 0, so short lists repeat
                // items.
                var wallpaper = wallpapers[Math.Min(--i >= 0 ? i : 0, wallpapers.Count - 1)];
                var wallpaperPath = string.Format("{0}/{1}", wallpaper.GlobalHost, wallpaper.ThumbnailUrl);

                // Margin and width shift together: 0/192, 16/176, 32/160, 48/144.
                WallpaperCollections.Add(new ThumbnailInfo(new System.Windows.Thickness(0, 0, margin, 0),
                    new System.Windows.Thickness(0, 0, margin, 0),
                    wallpaperPath,
                    CACHE_IMAGE_WIDTH - margin));

                margin += CACHE_WALLPAPER_MARGIN;
                leftWallpapersForCaching--;
            }

            _isCacheDone = true;
        }

        /// <summary>
        /// Only counts above the preview size produce a label, e.g. 10 gives "+10". A count of 4 or
        /// fewer leaves WallpapersCount unchanged, so it stays empty if never set.
        /// </summary>
        internal void UpdateWallpapersCount(int count)
        {
            if (count > CACHE_WALLPAPER_COUNT)
            {
                WallpapersCount = "+" + count.ToString();
            }
        }

        internal void SetEventAgg(IEventAggregator eventaggregator)
        {
            _eventAggregator = eventaggregator;
        }
    }

    /// <summary>
    /// Plain data holder for one thumbnail binding. The one-argument constructor leaves both
    /// margins at a zero Thickness and ImageWidth at 0.
    /// </summary>
    public class ThumbnailInfo
    {
        public Thickness ImageMargin { get; set; }
        public Thickness BorderMargin { get; set; }
        public string ThumbnailUrl { get; set; }
        public double ImageWidth { get; set; }
        public string ImageAutomationId { get; set; } = string.Empty;

        /// <summary>
        /// ThumbnailInfo
        /// </summary>
        /// <param name="thumbnailUrl">thumbnail url</param>
        public ThumbnailInfo(string thumbnailUrl)
        {
            ThumbnailUrl = thumbnailUrl;
        }

        /// <summary>
        /// ThumbnailInfo
        /// </summary>
        /// <param name="imageMargin"> image margin </param>
        /// <param name="borderMargin"> border margin </param>
        /// <param name="thumbnailUrl"> thumbnail url </param>
        /// <param name="imageWidth"> image width </param>
        public ThumbnailInfo(Thickness imageMargin, Thickness borderMargin, string thumbnailUrl, double imageWidth)
        {
            ImageMargin = imageMargin;
            BorderMargin = borderMargin;
            ThumbnailUrl = thumbnailUrl;
            ImageWidth = imageWidth;
        }


    }
}
