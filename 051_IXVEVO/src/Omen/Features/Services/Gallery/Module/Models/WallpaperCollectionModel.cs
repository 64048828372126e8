/*
 * Bindable model of one wallpaper collection: identifiers, timestamps, image count, thumbnails and
 * the state of its fresh-wallpaper badge. Running WallpaperCollectionCommand clears keyboard focus
 * and then publishes WallpaperCollectionClickEvent with this instance, through the aggregator
 * taken from Mediator at construction or later set by SetEventAgg. Setting FreshWallpapersCount
 * also recomputes FreshWallpaperCountVisibility from the count and the NewWallpaperTag feature
 * toggle. WallpaperMetadatas holds the ThumbnailInfo items shown for the collection.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Models
{
    public class WallpaperCollectionModel : BindableBase
    {
        public string ID { get; set; } = string.Empty;
        public string CoverID { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public string Relatedkeyword { get; set; } = string.Empty;
        public string Author { get; set; } = string.Empty;
        public string ImageCollectionID { get; set; } = string.Empty;
        public string ImageAutomationId { get; set; } = string.Empty;
        public SearchGroupType GroupType { get; set; }
        public string ThumbnailUrl { get; set; }
        public string TitleTileColor { get; set; }
        /// <summary>
        /// The timestamps start at -1 and keep it until assigned, so an unset value can be told
        /// apart from a real zero.
        /// </summary>
        public long VisibilityStartDate { get; set; } = -1;
        public long VisibilityEndDate { get; set; } = -1;
        public long DeleteDate { get; set; } = -1;
        public long CreatedAt { get; set; } = -1;
        public long UpdatedAt { get; set; } = -1;
        public long ImageCount { get; set; }
        /// <summary>
        /// Always prefixed with a plus sign, with no special case: ImageCount 12 gives "+12" and 0
        /// gives "+0".
        /// </summary>
        public string ImageCountUI => "+" + ImageCount.ToString();
        public virtual string Name { get; set; }

        /// <summary>
        /// Joins three parts with a bar, e.g. Name "Neon" and UpdatedAt 1700 give
        /// "FEATURE_COLLECTION|Neon|1700"; a null Name leaves an empty middle part,
        /// "FEATURE_COLLECTION||1700".
        /// </summary>
        public string CollectionAutomationId
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("FEATURE_COLLECTION");
                builder.Append("|");
                builder.Append(Name);
                builder.Append("|");
                builder.Append(UpdatedAt);
                return builder.ToString();
            }
        }

        private int _freshWallpapersCount = 0;
        private Visibility _freshWallpaperCountVisibility = Visibility.Collapsed;
        private IEventAggregator _eventAggregator;

        public int FreshWallpapersCount
        {
            get { return _freshWallpapersCount; }
            set
            {
                _freshWallpapersCount = value;
                // Visibility is derived only here, e.g. count 3 with the toggle on gives Visible,
                // while count 0 or the toggle off gives Collapsed; a later toggle change shows
                // only after the count is set again.
                FreshWallpaperCountVisibility = (FreshWallpapersCount > 0 && NewWallpaperTag) ? Visibility.Visible : Visibility.Collapsed;
                RaisePropertyChanged(nameof(FreshWallpapersCount));
            }
        }

        /// <summary>
        /// Read from the FeatureToggle singleton on every access; virtual so a subclass can supply
        /// its own value.
        /// </summary>
        public virtual bool NewWallpaperTag => FeatureToggle.Instance.ShouldEnableNewWallpaperTag();

        public Visibility FreshWallpaperCountVisibility
        {
            get { return _freshWallpaperCountVisibility; }
            set
            {
                _freshWallpaperCountVisibility = value;
                RaisePropertyChanged(nameof(FreshWallpaperCountVisibility));
            }
        }

        public DelegateCommand WallpaperCollectionCommand { get; set; }

        public WallpaperCollectionModel()
        {
            // The aggregator comes from the static Mediator, so a collection built before Mediator
            // holds one would publish through null unless SetEventAgg is called.
            _eventAggregator = Mediator.EventAggregator;
            WallpaperCollectionCommand = new DelegateCommand(WallpaperCollectionCommandExecute);
        }

        /// <summary>
        /// Replaces the aggregator used by WallpaperCollectionCommand, so clicks publish to the
        /// given instance from then on.
        /// </summary>
        internal virtual void SetEventAgg(IEventAggregator eventaggregator)
        {
            _eventAggregator = eventaggregator;
        }

        private void WallpaperCollectionCommandExecute()
        {
            // Focus is cleared before the click event is published, so no input element keeps
            // keyboard focus while subscribers react.
            Keyboard.ClearFocus();
            _eventAggregator.GetEvent<WallpaperCollectionClickEvent>().Publish(this);
        }

        private bool _wallPaperInCollectionCached = false;
        /// <summary>
        /// A plain flag: unlike the other settable properties, its setter raises no change
        /// notification, so bindings do not see updates.
        /// </summary>
        public bool WallPaperInCollectionCached
        {
            get { return _wallPaperInCollectionCached; }
            set
            {
                _wallPaperInCollectionCached = value;
            }
        }

        /// <summary>
        /// Starts as an empty collection, so readers get a list before any assignment; the setter
        /// accepts null unchecked.
        /// </summary>
        private ObservableCollection<ThumbnailInfo> _wallpaperMetadatas = new ObservableCollection<ThumbnailInfo>();
        public ObservableCollection<ThumbnailInfo> WallpaperMetadatas
        {
            get => _wallpaperMetadatas;
            set
            {
                _wallpaperMetadatas = value;
                RaisePropertyChanged(nameof(WallpaperMetadatas));
            }
        }
    }
}
