/*
 * Represents one uploaded wallpaper in the gallery views. It holds the service's metadata for that
 * image and turns the State string into the approval flags the view binds to. Through the common
 * store's access token it chooses between signed-in and anonymous like status. Its commands
 * publish events carrying this item through the event aggregator for details, edit, delete and
 * like handling. The three-dot menu's visibility is toggled locally.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public class GalleryUploadData : BindableBase
    {
        #region Private Variables

        private readonly IOCCCommonStore _commonStore;
        private IEventAggregator _eventAggregator;
        private long _likeCount;
        private bool _isPending;
        private bool _isActionRequired;
        private bool _isApproved;
        private string _isVirusInfec;
        private bool _isUnapproved;
        private bool _isUserLiked;
        private string _id;
        private string _likeCountTextReader;
        private string _likeIconTextReader;
        private Visibility _threeDotSecondLevelMenuVisibility;
        private bool _isAVCheckTrue;
        private Uri _thumbnail;
        private Uri _preview;
        private long _size;
        internal ImageGalleryStore _imageGalleryStore;
        private string _state;
        private bool _isAnonymousUserLiked;

        #endregion Private Variables

        #region CTOR

        /// <summary>
        /// Creates its own OCCCommonStore, which IsHighlightLike reads on every access, and starts
        /// with the second-level menu collapsed.
        /// </summary>
        public GalleryUploadData()
        {
            _commonStore = new OCCCommonStore();
            // Commands publish through Mediator.EventAggregator unless SetEventAgg replaces it.
            _eventAggregator = Mediator.EventAggregator;
            PopupDetailsCommand = new DelegateCommand(UploadImageDetailsExecute);
            LikeCommand = new DelegateCommand(LikeCommandExecute);
            DeleteConfirmationShowCommand = new DelegateCommand(DeleteConfirmationShowCommandExecute);
            ThreeDotMenuCommand = new DelegateCommand(ThreeDotMenuCommandExecute);
            SecondLevelMenuMouseLeaveCommand = new DelegateCommand(SecondLevelMenuMouseLeaveCommandExecute);
            ThreeDotSecondLevelMenuVisibility = Visibility.Collapsed;
        }

        #endregion CTOR

        #region Public Properties

        public virtual long Size
        {
            get => _size;
            set
            {
                _size = value;
                RaisePropertyChanged(nameof(Size));
            }
        }

        public virtual Visibility ThreeDotSecondLevelMenuVisibility
        {
            get => _threeDotSecondLevelMenuVisibility;
            set
            {
                _threeDotSecondLevelMenuVisibility = value;
                RaisePropertyChanged(nameof(ThreeDotSecondLevelMenuVisibility));
            }
        }

        public virtual string ID
        {
            get => _id;
            set
            {
                _id = value;
                RaisePropertyChanged(nameof(ID));
            }
        }

        public bool IsUnapproved
        {
            get => _isUnapproved;
            set
            {
                _isUnapproved = value;
                RaisePropertyChanged(nameof(IsUnapproved));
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

        /// <summary>
        /// Plain auto-property with no change notification. EditUploadViewModel compares the user's
        /// edited title against this value.
        /// </summary>
        public string Title { get; set; }
        public string Name { get; set; }

        public long LikeCount
        {
            get => _likeCount;
            set
            {
                _likeCount = value;
                RaisePropertyChanged(nameof(LikeCount));
            }
        }

        public bool IsUserLiked
        {
            get => _isUserLiked;
            set
            {
                _isUserLiked = value;
                RaisePropertyChanged(nameof(IsUserLiked));
                RaisePropertyChanged(nameof(IsHighlightLike));
            }
        }

        /// <summary>
        /// SetProperty raises the notification for IsAnonymousUserLiked only when the value
        /// changes, but IsHighlightLike is raised on every set.
        /// </summary>
        public bool IsAnonymousUserLiked
        {
            get => _isAnonymousUserLiked;
            set
            {
                SetProperty(ref _isAnonymousUserLiked, value);
                RaisePropertyChanged(nameof(IsHighlightLike));
            }
        }

        /// <summary>
        /// Uses the anonymous flag when the access token is null or empty, and the signed-in flag
        /// otherwise. For example, a signed-out user who liked anonymously sees the highlight even
        /// when IsUserLiked is false.
        /// </summary>
        public bool IsHighlightLike
        {
            get => string.IsNullOrEmpty(_commonStore.AccessToken) ? IsAnonymousUserLiked : IsUserLiked;
        }

        public bool IsPending
        {
            get => _isPending;
            set
            {
                _isPending = value;
                RaisePropertyChanged(nameof(IsPending));
            }
        }

        public bool IsActionRequired
        {
            get => _isActionRequired;
            set
            {
                _isActionRequired = value;
                RaisePropertyChanged(nameof(IsActionRequired));
            }
        }

        public bool IsApproved
        {
            get => _isApproved;
            set
            {
                _isApproved = value;
                RaisePropertyChanged(nameof(IsApproved));
            }
        }

        public string IsVirusInfect
        {
            get => _isVirusInfec;
            set
            {
                _isVirusInfec = value;
                RaisePropertyChanged(nameof(IsVirusInfect));
            }
        }

        public string Author { get; set; }
        public string UploadWallpaperTitle { get; set; }
        public string GameName { get; set; }
        public string Resolution { get; set; }

        /// <summary>
        /// APPROVED and ACTIVE set IsApproved; PENDING and MANUAL_APPROVAL_NEEDED set IsPending;
        /// ACTION_REQUIRED sets IsActionRequired and clears IsPending; REJECTED and DEACTIVATED set
        /// IsUnapproved. Each case touches only the flags it names, so flags set by an earlier
        /// state keep their values. Matching is case-sensitive, and any other value, including
        /// null, changes no flag.
        /// </summary>
        public string State
        {
            get => _state;
            set
            {
                _state = value;
                switch (value)
                {
                    case "APPROVED":
                    case "ACTIVE":
                        IsApproved = true;
                        IsActionRequired = false;
                        break;

                    case "PENDING":
                    case "MANUAL_APPROVAL_NEEDED":
                        IsPending = true;
                        IsActionRequired = false;
                        break;

                    case "ACTION_REQUIRED":
                        IsPending = false;
                        IsActionRequired = true;
                        break;

                    case "REJECTED":
                    case "DEACTIVATED":
                        IsUnapproved = true;
                        IsActionRequired = false;
                        break;
                }
                // Raised after the flag notifications from the matching case.
                RaisePropertyChanged(nameof(State));
            }
        }

        public long CreatedAt { get; set; }
        /// <summary>
        /// Starts at -1 until a value is assigned, unlike CreatedAt, which starts at 0.
        /// </summary>
        public long UpdatedAt { get; set; } = -1L;

        public ObservableCollection<string> UploadWallpaperTags { get; set; }

        public Uri PreviewKey
        {
            get => _preview;
            set
            {
                _preview = value;
                RaisePropertyChanged(nameof(PreviewKey));
            }
        }

        public Uri ThumbnailKey
        {
            get => _thumbnail;
            set
            {
                _thumbnail = value;
                RaisePropertyChanged(nameof(ThumbnailKey));
            }
        }

        public bool IsAvCheckInfect
        {
            get => _isAVCheckTrue;
            set
            {
                _isAVCheckTrue = value;
                RaisePropertyChanged(nameof(IsAvCheckInfect));
            }
        }

        public DelegateCommand PopupDetailsCommand { get; set; }
        public DelegateCommand DeleteConfirmationShowCommand { get; set; }
        public DelegateCommand ThreeDotMenuCommand { get; set; }

        public DelegateCommand LikeCommand { get; set; }

        public DelegateCommand SecondLevelMenuMouseLeaveCommand { get; set; }
        #endregion Public Properties

        #region Local Methods

        /// <summary>
        /// Commands run after this call publish through the given aggregator instead of the one
        /// taken in the constructor.
        /// </summary>
        internal virtual void SetEventAgg(IEventAggregator eventaggregator)
        {
            _eventAggregator = eventaggregator;
        }

        /// <summary>
        /// Items in the action-required state publish EditImageDetailsEvent, and all others publish
        /// UploadImageDetailsEvent; the item itself is the payload either way.
        /// </summary>
        private void UploadImageDetailsExecute()
        {
            if (IsActionRequired)
                _eventAggregator.GetEvent<EditImageDetailsEvent>().Publish(this);
            else
                _eventAggregator.GetEvent<UploadImageDetailsEvent>().Publish(this);
        }

        private void DeleteConfirmationShowCommandExecute()
        {
            _eventAggregator.GetEvent<ShowDeleteConfirmationDialogEvent>().Publish(this);
        }

        /// <summary>
        /// The like itself is left to subscribers of LikeUserImageEvent. The two notifications
        /// after Publish make the view re-read IsHighlightLike and LikeCount, so changes made by
        /// subscribers that ran during Publish are shown.
        /// </summary>
        private void LikeCommandExecute()
        {
            _eventAggregator.GetEvent<LikeUserImageEvent>().Publish(this);
            RaisePropertyChanged(nameof(IsHighlightLike));
            RaisePropertyChanged(nameof(LikeCount));
        }

        /// <summary>
        /// Shown by the three-dot command and hidden again by the mouse-leave command; nothing else
        /// changes it after the constructor.
        /// </summary>
        internal virtual void ThreeDotMenuCommandExecute()
        {
            ThreeDotSecondLevelMenuVisibility = Visibility.Visible;
        }

        internal virtual void SecondLevelMenuMouseLeaveCommandExecute()
        {
            ThreeDotSecondLevelMenuVisibility = Visibility.Collapsed;
        }

        #endregion Local Methods
    }
}
