/*
 * Wraps one gallery wallpaper for binding: it holds the wallpaper's display data and turns user
 * actions into event-aggregator messages instead of doing the work itself. LikeCommand turns off
 * further likes and publishes WallpaperLikeEvent with this instance. ImageDetailsCommand publishes
 * ImageDetailsEvent with it. Whether the common store holds an access token decides which like
 * flag drives the highlight, and login changes re-raise that property. Setters that feed derived
 * properties also raise those properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using Clipboard = System.Windows.Clipboard;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    /// <summary>
    /// The view model for which bind to the wallpaper image element which also enables the
    /// ability to like and copy the url from the context menu
    /// </summary>
    public class WallpaperViewModel : BindableBase, IRegionMemberLifetime
    {
        /// <summary>
        /// Seven days in seconds (7 × 24 × 3600), compared with Unix-second timestamps in
        /// IsOldWallpaper.
        /// </summary>
        public const long ONE_WEEK = 604800;
        private IEventAggregator _eventAggregator;
        internal readonly IOCCCommonStore _commonStore;

        private bool _isAnonymousUserLiked;

        private long _likeCount;
        private string _likeCountTextReader;
        private string _likeIconTextReader;
        private string _downloadPath;

        private bool _downloadButtonEnableStatus = true;
        public bool SearchedInCollection { get; set; } = true;
        internal bool _canLike = true;
        internal string _relatedKeyword = string.Empty;

        public SearchGroupType GroupType { get; set; }
        internal ObservableCollection<WallpaperViewModel> _wallpapers;

        /// <summary>
        /// Indicates if the user has given a like for the current wallpaper
        /// </summary>
        public bool _isUserLiked { get; set; }
        private bool _isUserClicked { get; set; }

        /// <summary>
        /// Contains the wallpaper that populates this viewmodel
        /// </summary>
        public Wallpaper Wallpaper { get; set; }

        /// <summary>
        /// Returns Visible only when three things hold: the feature toggle is on, CreatedAt lies
        /// less than ONE_WEEK seconds before now, and the item is unclicked. For example, an
        /// unclicked wallpaper created 3600 seconds ago is Visible, and one created 700000 seconds
        /// ago is Collapsed.
        /// </summary>
        public Visibility IsOldWallpaper
        {
            get
            {
                if (!FeatureToggle.Instance.ShouldEnableNewWallpaperTag())
                {
                    return Visibility.Collapsed;
                }
                else if (((DateTimeOffset)DateTime.Now).ToUnixTimeSeconds() - CreatedAt < ONE_WEEK
                    && !IsUserClicked)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Contains the command to like a wallpapers
        /// </summary>
        public DelegateCommand LikeCommand { get; set; }

        public DelegateCommand ImageDetailsCommand { get; set; }

        /// <summary>
        /// Event emitted when the number of likes is changed
        /// </summary>
        public Action<long, long> LikeCountChanged { get; set; }

        /// <summary>
        /// Returning false tells Prism's region handling not to keep this object alive on
        /// deactivation, so it is removed from its region.
        /// </summary>
        public bool KeepAlive => false;

        #region Wallpaper Info

        public virtual string ID { get; set; }
        public virtual string Name { get; set; }
        public virtual string Title { get; set; }
        public virtual string Extension { get; set; }
        public virtual string ThumbnailUrl { get; set; }
        public string ThumbnailFileHash { get; set; } = string.Empty;
        public string WallpaperFileHash { get; set; } = string.Empty;
        public Uri WallpaperUrl { get; set; }
        public long Size { get; set; }
        public virtual string Author { get; set; }
        public string Resolution { get; set; }
        public virtual long CreatedAt { get; set; }
        public virtual long UpdatedAt { get; set; }
        public virtual string Section { get; set; } = string.Empty;
        public virtual string ImageCollectionId { get; set; }
        public string ImageCollectionName { get; set; }
        public string PreviewUrl { get; set; } = string.Empty;

        public Uri PreviewKey { get; set; }

        public ObservableCollection<string> Tags { get; set; }

        public string GameNameKey { get; set; }

        public string AvatarName { get; set; }

        /// <summary>
        /// The setter always calls LikeCountChanged with the old and new counts before raising
        /// PropertyChanged, even when the value is unchanged, so a handler may receive equal
        /// arguments.
        /// </summary>
        public virtual long LikeCount
        {
            get => _likeCount;
            set
            {
                long oldValue = _likeCount;
                _likeCount = value;
                LikeCountChanged?.Invoke(oldValue, _likeCount);

                RaisePropertyChanged(nameof(LikeCount));
            }
        }

        /// <summary>
        /// Joins Section, Title and UpdatedAt with pipes; Section "GLOBAL", Title "Sky" and
        /// UpdatedAt 42 give "GLOBAL|Sky|42".
        /// </summary>
        public string ImageAutomationId
        {
            get
            {
                var sb = new System.Text.StringBuilder();
                sb.Append(Section);
                sb.Append("|");
                sb.Append(Title);
                sb.Append("|");
                sb.Append(UpdatedAt);
                return sb.ToString();
            }
        }

        public string LikeCountTextReader
        {
            get => _likeCountTextReader;
            set
            {
                _likeCountTextReader = value;

                RaisePropertyChanged(nameof(LikeCountTextReader));
            }
        }

        public string LikeIconTextReader
        {
            get => _likeIconTextReader;
            set
            {
                _likeIconTextReader = value;

                RaisePropertyChanged(nameof(LikeIconTextReader));
            }
        }

        public virtual string DownloadPath
        {
            get => _downloadPath;
            set
            {
                _downloadPath = value;

                RaisePropertyChanged(nameof(DownloadPath));
            }
        }

        /// <summary>
        /// IsHighlightLike reads this flag for signed-in users, so its change is raised here as
        /// well.
        /// </summary>
        public virtual bool IsUserLiked
        {
            get => _isUserLiked;
            set
            {
                _isUserLiked = value;

                RaisePropertyChanged(nameof(IsUserLiked));
                RaisePropertyChanged(nameof(IsHighlightLike));
            }
        }

        public bool IsAnonymousUserLiked
        {
            get => _isAnonymousUserLiked;
            set
            {
                // SetProperty raises IsAnonymousUserLiked only when the value changes, yet
                // IsHighlightLike is raised on every set.
                SetProperty(ref _isAnonymousUserLiked, value);
                RaisePropertyChanged(nameof(IsHighlightLike));
            }
        }

        public bool IsHighlightLike
        {
            // A null or empty access token counts as anonymous, so the anonymous flag decides the
            // highlight; with a token, the signed-in flag does.
            get => string.IsNullOrEmpty(_commonStore.AccessToken) ? IsAnonymousUserLiked : IsUserLiked;
        }

        public virtual bool IsUserClicked
        {
            get => _isUserClicked;
            set
            {
                _isUserClicked = value;

                RaisePropertyChanged(nameof(IsUserClicked));
                // Clicking hides the new-wallpaper tag, so IsOldWallpaper is re-raised for the
                // view to read its new value.
                RaisePropertyChanged(nameof(IsOldWallpaper));
            }
        }

        public virtual bool IsDownloadButtonEnabled
        {
            get => _downloadButtonEnableStatus;
            set
            {
                _downloadButtonEnableStatus = value;

                RaisePropertyChanged(nameof(IsDownloadButtonEnabled));
            }
        }

        public virtual string DownloadPathTemp { get; set; } = string.Empty;

        public virtual bool CanLike
        {
            get => _canLike;
            set
            {
                _canLike = value;
                RaisePropertyChanged(nameof(CanLike));
            }
        }

        /// <summary>
        /// Contains all wallpapers that were retreived from the API
        /// </summary>
        public ObservableCollection<WallpaperViewModel> Wallpapers
        {
            get
            {
                // The getter creates an empty collection whenever the field is null, so readers
                // never get null from it.
                if (_wallpapers == null)
                {
                    _wallpapers = new ObservableCollection<WallpaperViewModel>();
                }

                return _wallpapers;
            }

            internal set
            {
                _wallpapers = value;
                // Every assignment publishes WallpapersGridRefreshedEvent through the current
                // aggregator before raising PropertyChanged.
                _eventAggregator.GetEvent<WallpapersGridRefreshedEvent>().Publish();
                RaisePropertyChanged(nameof(Wallpapers));
            }
        }

        public virtual string RelatedKeyword
        {
            get => _relatedKeyword;
            set
            {
                _relatedKeyword = value;

                RaisePropertyChanged(nameof(RelatedKeyword));
            }
        }
        #endregion

        #region Logic

        /// <summary>
        /// Parameterless construction takes the shared aggregator from Mediator and a new
        /// OCCCommonStore; the internal overload lets both be supplied instead.
        /// </summary>
        public WallpaperViewModel() 
            : this(Mediator.EventAggregator, new OCCCommonStore())
        {
        }

        internal WallpaperViewModel(IEventAggregator eventAggregator, IOCCCommonStore store)
        {
            _eventAggregator = eventAggregator;
            // LikeCommand can run only while CanLikeExecute, which returns CanLike, is true.
            LikeCommand = new DelegateCommand(LikeExecute, CanLikeExecute);
            ImageDetailsCommand = new DelegateCommand(ImageDetailsExecute);
            _commonStore = store;
            // Login changes alter which flag IsHighlightLike uses, so the handler only re-raises
            // that property.
            _eventAggregator.GetEvent<UserLoginChangeEvent>().Subscribe(UserLoginChangeEventExecute);
        }

        /// <summary>
        /// Replaces the aggregator used by later publishes; the login subscription made in the
        /// constructor stays on the earlier one.
        /// </summary>
        internal virtual void SetEventAgg(IEventAggregator eventaggregator)
        {
            _eventAggregator = eventaggregator;
        }

        internal virtual bool CanLikeExecute()
        {
            return CanLike;
        }

        internal virtual void UserLoginChangeEventExecute(bool obj)
        {
            RaisePropertyChanged(nameof(IsHighlightLike));
        }

        internal virtual void LikeExecute()
        {
            // CanLike is set to false before the event is published. From then on, CanLikeExecute
            // reports false until other code sets CanLike back to true.
            CanLike = false;
            _eventAggregator.GetEvent<WallpaperLikeEvent>().Publish(this);
        }

        private void ImageDetailsExecute()
        {
            // Keyboard focus is cleared before ImageDetailsEvent carries this instance to its
            // handlers.
            Keyboard.ClearFocus();
            _eventAggregator.GetEvent<ImageDetailsEvent>().Publish(this);
        }

        internal string LabelForGAAnalytics()
        {
            // Size 2048, Resolution "1920x1080", Title "Sky", Author "A", ImageCollectionName "C"
            // and ID "7" yield "2048|1920x1080|Sky|A|C|7"; a null string part becomes empty.
            return Size.ToString() + "|" + Resolution + "|" + Title + "|" + Author + "|" + ImageCollectionName + "|" + ID;
        }

        internal void RefreshTag(WallpapersRepository repo)
        {
            // With no Wallpaper model there is nothing to fill, so Tags is left as it was.
            // Otherwise the repository fills the model's tags, and Tags gets a fresh collection
            // copied from them.
            if (Wallpaper != null)
            {
                repo.TagInfoRepository.FillTagInfo(Wallpaper);
                Tags = new ObservableCollection<string>(Wallpaper.Tags);
            }
        }
        #endregion
    }
}
