/*
 * Backs a wallpaper preview screen by wrapping one WallpaperViewModel, exposing its fields for
 * binding and turning user actions into Prism events on the shared aggregator; saving, applying,
 * liking and navigating are left to whoever subscribes to those events. Most properties read and
 * write straight through to the wrapped model, so their changes are seen by any other holder of
 * the same model instance. The constructor resolves the preview image, subscribes to login and
 * like-count events, builds the commands, seeds the like state and the game-info list, and only
 * then marks the model clicked and publishes it. The author link builds an AuthorInfoViewModel
 * from repository data and hands it over through an event.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.NetworkImage;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Properties;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    public class PreviewViewModel : BindableBase
    {
        #region Properties
        /// <summary>
        /// Taken from the mediator in the constructor and replaceable through SetEventAgg; every
        /// command publishes through whichever aggregator is current at the time.
        /// </summary>
        private IEventAggregator _eventAggregator;
        private bool _downloadButtonEnableStatus;
        /// <summary>
        /// Never read here except to pass through unchanged to AuthorInfoViewModel.
        /// </summary>
        private readonly Tuple<int, int> _sortInfo;

        private string _backToUpperLevelText;

        /// <summary>
        /// The model behind most properties below; SetEventAgg can swap it after construction.
        /// </summary>
        internal WallpaperViewModel _wallpaperModel;

        /// <summary>
        /// Only its AccessToken is read, to decide which liked flag IsHighlightLike reports.
        /// </summary>
        private readonly IOCCCommonStore _commonStore;

        private Visibility _detailImproveFeatureVisibility;

        /// <summary>
        /// Created on first access with the argument true; because the backing field is internal,
        /// an instance can be placed there before that first access.
        /// </summary>
        public virtual WallpapersRepository WallpapersRepository =>
            _wallpapersRepository ?? (_wallpapersRepository = new WallpapersRepository(true));
        internal WallpapersRepository _wallpapersRepository;

        internal virtual ImageGalleryStore ImgGalleryStore
        {
            get => _imageGalleryStore ?? (_imageGalleryStore = new ImageGalleryStore());
            set => _imageGalleryStore = value;
        }
        internal ImageGalleryStore _imageGalleryStore;

        private string _previewUrl;
        /// <summary>
        /// A plain field, so changing it raises no notification; it decides which back-navigation
        /// events the commands publish.
        /// </summary>
        public bool FromGallerySearch;
        /// <summary>
        /// Stored as booleans rather than Visibility values; both start true, so both arrows are
        /// shown until set otherwise.
        /// </summary>
        private bool _rightNavigationVisibilty = true;
        private bool _leftNavigationVisibilty = true;
        private Visibility _featuredCollectionTitleVisibility = Visibility.Collapsed;
        private Visibility _authorNameVisibility = Visibility.Collapsed;
        private Visibility _myPageVisibility = Visibility.Collapsed;
        private string _wallpaperSectionTitle = string.Empty;
        /// <summary>
        /// Replaced with a new collection on every FillGameInfo call.
        /// </summary>
        private ObservableCollection<string> _gameInfos = new ObservableCollection<string>();
        private readonly ImageTagsUtils _imageTagsUtils = new ImageTagsUtils();
        private bool _isApplyProgress = false;
        private bool _isDownloadProgress = false;
        /// <summary>
        /// Copied from the model in the constructor, but the setter writes only this field, not the
        /// model.
        /// </summary>
        private bool _isAnonymousUserLiked;

        #endregion

        #region Constructor
        public PreviewViewModel(WallpaperViewModel wallpaperModel, bool fromGallerySearch = false,
            Tuple<int, int> sortInfo = null)
        {
            FromGallerySearch = fromGallerySearch;
            _sortInfo = sortInfo;
            _eventAggregator = Core.Common.Events.Mediator.EventAggregator;
            _wallpaperModel = wallpaperModel;

            _commonStore = new OCCCommonStore();
            // Async void: it runs synchronously up to its first await, so PreviewUrl may still
            // change after the constructor returns.
            UpdatePreviewUrl();
            _eventAggregator.GetEvent<UserLoginChangeEvent>().Subscribe(UserLoginChangeEventExecute);
            _eventAggregator.GetEvent<WallpaperPreviewLikeCount>().Subscribe(WallpaperPreviewLikeCountExecute);

            SaveImageCommand = new DelegateCommand(SaveWallpaperCommand);
            ApplyImageCommand = new DelegateCommand(ApplyWallpaperCommandExecute);

            RightCommand = new DelegateCommand(RightScrollCommandExecute);
            LeftCommand = new DelegateCommand(LeftScrollCommandExecute);

            LikeCommand = new DelegateCommand(LikeCommandExecute, CanLikeExecute);
            BackToGalleryCommand = new DelegateCommand(BackToGalleryCommandExecute);
            BackToWallpaperSectionCommand = new DelegateCommand(BackToWallpaperSectionCommandExecute);
            BackToFeatureCollectionCommand = new DelegateCommand(BackToFeatureCollectionCommandExecute);
            BackToAuthorInfoCommand = new DelegateCommand(BackToAuthorInfoCommandExecute);
            AuthorInfoCommand = new DelegateCommand(AuthorInfoCommandExecute);
            BackToMyPageCommand = new DelegateCommand(BackToMyPageExecute);

            // The flag is read once here, so a later toggle change does not update this
            // visibility, while RowHeightDetail reads the flag on every get.
            DetailImproveFeatureVisibility = GalleryDetailImproveFeatureFlag ? Visibility.Visible : Visibility.Collapsed;

            // Writes the model's own value back to it; the point is the change notifications for
            // IsUserLiked and IsHighlightLike.
            IsUserLiked = _wallpaperModel.IsUserLiked;
            IsAnonymousUserLiked = _wallpaperModel.IsAnonymousUserLiked;
            FillGameInfo();

            // The model is marked clicked before it is published, so subscribers receive it
            // already flagged.
            _wallpaperModel.IsUserClicked = true;
            _eventAggregator.GetEvent<WallpaperClickedEvent>().Publish(_wallpaperModel);
        }

        #endregion

        #region Feature Flag
        public virtual bool GalleryDetailImproveFeatureFlag =>
                FeatureToggle.Instance.ShouldEnableGalleryDetailImprove();

        public Visibility DetailImproveFeatureVisibility
        {
            get
            {
                return _detailImproveFeatureVisibility;
            }
            set
            {
                _detailImproveFeatureVisibility = value;
                RaisePropertyChanged(nameof(DetailImproveFeatureVisibility));
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed, so the arrow keeps its layout space. The setter stores
        /// false for anything other than Visible, so setting Collapsed later reads back as Hidden.
        /// The getter also checks AuthorNameVisibility as it stands at the moment of the get.
        /// </summary>
        public Visibility RightNavigationVisibility
        {
            get
            {
                if (!_rightNavigationVisibilty || AuthorNameVisibility == Visibility.Visible)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }

            set
            {
                _rightNavigationVisibilty = value == Visibility.Visible;
                RaisePropertyChanged(nameof(RightNavigationVisibility));
            }
        }

        /// <summary>
        /// Same rules as RightNavigationVisibility: hidden when the stored flag is false or the
        /// author name is visible.
        /// </summary>
        public Visibility LeftNavigationVisibility
        {
            get
            {
                if (!_leftNavigationVisibilty || AuthorNameVisibility == Visibility.Visible)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
            set
            {
                _leftNavigationVisibilty = value == Visibility.Visible;
                RaisePropertyChanged(nameof(LeftNavigationVisibility));
            }
        }

        public Visibility FeaturedCollectionTitleVisibility
        {
            get
            {
                return _featuredCollectionTitleVisibility;
            }
            set
            {
                _featuredCollectionTitleVisibility = value;
                RaisePropertyChanged(nameof(FeaturedCollectionTitleVisibility));
            }
        }

        public Visibility AuthorNameVisibility
        {
            get
            {
                return _authorNameVisibility;
            }
            set
            {
                _authorNameVisibility = value;
                RaisePropertyChanged(nameof(AuthorNameVisibility));
            }
        }

        public Visibility MyPageVisibility
        {
            get
            {
                return _myPageVisibility;
            }
            set
            {
                _myPageVisibility = value;
                RaisePropertyChanged(nameof(MyPageVisibility));
            }
        }

        #endregion

        #region Delegate Commands
        public DelegateCommand ApplyImageCommand { get; set; }
        public DelegateCommand SaveImageCommand { get; set; }
        public DelegateCommand RightCommand { get; set; }
        public DelegateCommand LeftCommand { get; set; }
        public DelegateCommand LikeCommand { get; set; }
        public DelegateCommand BackToGalleryCommand { get; set; }
        public DelegateCommand BackToWallpaperSectionCommand { get; set; }
        public DelegateCommand BackToFeatureCollectionCommand { get; set; }
        public DelegateCommand BackToAuthorInfoCommand { get; set; }
        public DelegateCommand AuthorInfoCommand { get; set; }
        public DelegateCommand BackToMyPageCommand { get; set; }

        #endregion

        #region ViewModel Properties

        public string Id => _wallpaperModel.ID;
        public string Author => _wallpaperModel.Author;
        /// <summary>
        /// CreatedAt is Unix seconds and FromUnixTimeSeconds gives the UTC date, so 0 becomes
        /// 1970/01/01. The "/" in the format is the culture's date separator, so some cultures
        /// render dots or dashes instead.
        /// </summary>
        public string PublishedOn => string.Format(CultureInfo.CurrentCulture, "{0:yyyy/MM/dd}",
            DateTimeOffset.FromUnixTimeSeconds(_wallpaperModel.CreatedAt).DateTime);

        public string Resolution => _wallpaperModel.Resolution;
        public string Size => Core.Common.Utilities.Utility.ConvertBytes(_wallpaperModel.Size);
        public string Title => _wallpaperModel.Title;
        public Uri PreviewKey => _wallpaperModel.PreviewKey;

        public string PreviewUrl
        {
            get => _previewUrl;
            set => SetProperty(ref _previewUrl, value);
        }

        /// <summary>
        /// Height is 120 with the detail-improve flag on and 74 with it off, re-evaluated on each
        /// read.
        /// </summary>
        public double RowHeightDetail => GalleryDetailImproveFeatureFlag ? 120 : 74;

        /// <summary>
        /// Only the COMMUNITY_ARTWORK section gets the posted-by wording; every other section,
        /// including an empty one, gets published-by.
        /// </summary>
        public string PublishedByText =>
            _wallpaperModel.Section == "COMMUNITY_ARTWORK"
                ? Resources.WallpaperDetailPostedByText
                : Resources.WallpaperDetailPublishedByText;

        /// <summary>
        /// The GLOBAL and COMMUNITY_ARTWORK sections show a generic gallery label; any other
        /// section shows the model's own collection name.
        /// </summary>
        public string ImageCollectionName
        {
            get
            {
                switch (_wallpaperModel.Section)
                {
                    case "GLOBAL":
                    case "COMMUNITY_ARTWORK":
                        return Resources.Text_SubImageGallery;
                    default:
                        return _wallpaperModel.ImageCollectionName;
                }
            }
        }

        public string Extension
        {
            get => _wallpaperModel.Extension;
            set => _wallpaperModel.Extension = value;
        }

        public string WallpaperSectionTitle
        {
            get => _wallpaperSectionTitle;
            set
            {
                _wallpaperSectionTitle = value;
                RaisePropertyChanged(nameof(WallpaperSectionTitle));
            }
        }

        public string FeatureCollectionTitle => _wallpaperModel.ImageCollectionName;

        public string AuthorName => _wallpaperModel.Author;

        /// <summary>
        /// Falls back to a fixed file name when the avatar name is null or empty; this value is
        /// also what AuthorInfoViewModel receives.
        /// </summary>
        public string AvataUrl => string.IsNullOrEmpty(_wallpaperModel.AvatarName)
            ? "default_avatar.png"
            : _wallpaperModel.AvatarName;

        public bool IsDownloadButtonEnabled
        {
            get => _downloadButtonEnableStatus;
            set
            {
                _downloadButtonEnableStatus = value;
                RaisePropertyChanged(nameof(IsDownloadButtonEnabled));
            }
        }

        public string BackToUpperLevelText
        {
            get => _backToUpperLevelText;
            set
            {
                _backToUpperLevelText = value;
                RaisePropertyChanged(nameof(BackToUpperLevelText));
            }
        }

        public string DownloadPath
        {
            get => _wallpaperModel.DownloadPath;
            set
            {
                _wallpaperModel.DownloadPath = value;
                RaisePropertyChanged(nameof(DownloadPath));
            }
        }

        public bool IsApplyProgress
        {
            get => _isApplyProgress;
            set
            {
                _isApplyProgress = value;
                RaisePropertyChanged(nameof(IsApplyProgress));
            }
        }

        public bool IsDownloadProgress
        {
            get => _isDownloadProgress;
            set
            {
                _isDownloadProgress = value;
                RaisePropertyChanged(nameof(IsDownloadProgress));
            }
        }

        /// <summary>
        /// LikeCommand's can-execute check reads this value through CanLikeExecute.
        /// </summary>
        public virtual bool CanLike
        {
            get => _wallpaperModel.CanLike;
            set
            {
                _wallpaperModel.CanLike = value;
                RaisePropertyChanged(nameof(CanLike));
            }
        }

        public long LikeCount
        {
            get => _wallpaperModel.LikeCount;
            set
            {
                _wallpaperModel.LikeCount = value;
                RaisePropertyChanged(nameof(LikeCount));
            }
        }

        public bool IsUserLiked
        {
            get => _wallpaperModel.IsUserLiked;
            set
            {
                _wallpaperModel.IsUserLiked = value;
                RaisePropertyChanged(nameof(IsUserLiked));
                RaisePropertyChanged(nameof(IsHighlightLike));
            }
        }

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
        /// An empty or null access token counts as anonymous. Token absent and IsAnonymousUserLiked
        /// true gives true even when IsUserLiked is false; token present reports IsUserLiked only.
        /// </summary>
        public bool IsHighlightLike => string.IsNullOrEmpty(_commonStore.AccessToken) ? IsAnonymousUserLiked : IsUserLiked;

        public string LikeCountTextReader
        {
            get => _wallpaperModel.LikeCountTextReader;
            set
            {
                _wallpaperModel.LikeCountTextReader = value;
                RaisePropertyChanged(nameof(LikeCountTextReader));
            }
        }

        public string GameName
        {
            get => _wallpaperModel.GameNameKey;
            set
            {
                _wallpaperModel.GameNameKey = value;
                RaisePropertyChanged(nameof(GameName));
            }
        }

        public ObservableCollection<string> GameInfos
        {
            get => _gameInfos;
            set
            {
                _gameInfos = value;
                RaisePropertyChanged(nameof(GameInfos));
            }
        }

        /// <summary>
        /// The model's own collection, read on each access; it may be null, which FillGameInfo
        /// checks.
        /// </summary>
        public ObservableCollection<string> Tags => _wallpaperModel.Tags;

        public string LikeIconTextReader
        {
            get => _wallpaperModel.LikeIconTextReader;
            set
            {
                _wallpaperModel.LikeIconTextReader = value;
                RaisePropertyChanged(nameof(LikeIconTextReader));
            }
        }

        #endregion

        #region ViewModel Functions

        #region Private Methods
        internal virtual bool CanLikeExecute() => CanLike;

        private void LeftScrollCommandExecute()
        {
            _eventAggregator.GetEvent<WallpaperPreviewLeftScrollClick>().Publish(_wallpaperModel);
        }

        private void RightScrollCommandExecute()
        {
            _eventAggregator.GetEvent<WallpaperPreviewRightScrollClick>().Publish(_wallpaperModel);
        }

        private void SaveWallpaperCommand()
        {
            _eventAggregator.GetEvent<WallpaperSaveEvent>().Publish(_wallpaperModel);
        }

        private void ApplyWallpaperCommandExecute()
        {
            _eventAggregator.GetEvent<WallpaperApplyEvent>().Publish(_wallpaperModel);
        }

        /// <summary>
        /// CanLike is cleared first so that the model handed to subscribers already carries false.
        /// The notifications afterwards make bindings re-read the highlight and count, so any model
        /// changes a handler made during Publish show up.
        /// </summary>
        internal virtual void LikeCommandExecute()
        {
            CanLike = false;
            _eventAggregator.GetEvent<WallpaperLikeEvent>().Publish(_wallpaperModel);

            RaisePropertyChanged(nameof(IsHighlightLike));
            RaisePropertyChanged(nameof(LikeCount));
        }

        /// <summary>
        /// The payload is ignored; a login change can change the access token, which is the only
        /// input IsHighlightLike needs re-read.
        /// </summary>
        internal virtual void UserLoginChangeEventExecute(bool obj)
        {
            RaisePropertyChanged(nameof(IsHighlightLike));
        }

        /// <summary>
        /// Copies only the two liked flags from the published model; LikeCount is re-raised but
        /// still read from this view model's own model.
        /// </summary>
        internal virtual void WallpaperPreviewLikeCountExecute(WallpaperViewModel obj)
        {
            IsUserLiked = obj.IsUserLiked;
            IsAnonymousUserLiked = obj.IsAnonymousUserLiked;
            RaisePropertyChanged(nameof(IsHighlightLike));
            RaisePropertyChanged(nameof(LikeCount));
        }

        /// <summary>
        /// From search, leaving goes back out of search; otherwise the main grid is told the
        /// request came from "PreviewView".
        /// </summary>
        public virtual void BackToGalleryCommandExecute()
        {
            if (FromGallerySearch)
            {
                _eventAggregator.GetEvent<GalleryQuitSearchEvent>().Publish();
            }
            else
            {
                _eventAggregator.GetEvent<WallpaperBackToMainGrid>().Publish("PreviewView");
            }
        }

        /// <summary>
        /// Outside search, the event carries the model's section so the receiver knows which
        /// section to return to.
        /// </summary>
        public void BackToWallpaperSectionCommandExecute()
        {
            if (!FromGallerySearch)
            {
                _eventAggregator.GetEvent<BackToWallpaperSectionEvent>().Publish(_wallpaperModel.Section);
            }
            else
            {
                _eventAggregator.GetEvent<GalleryBackToSearchResultEvent>().Publish();
            }
        }

        public void BackToFeatureCollectionCommandExecute()
        {
            if (!FromGallerySearch)
            {
                _eventAggregator.GetEvent<BackToFeaturedCollectionEvent>().Publish();
            }
            else
            {
                _eventAggregator.GetEvent<GalleryBackToFeatureCollectionSearchResultEvent>().Publish();
            }
        }

        /// <summary>
        /// Same behaviour as the author link, including the switch to My Page when that is visible.
        /// </summary>
        public void BackToAuthorInfoCommandExecute()
        {
            AuthorInfoCommandExecute();
        }

        public void AuthorInfoCommandExecute()
        {
            // When My Page is showing, the author link goes back to My Page instead of building a
            // new author view.
            if (MyPageVisibility != Visibility.Visible)
            {
                var wallpapers = WallpapersRepository.GetWallpapersAuthor(Author).Select(a =>
                        ImageGalleryUtility.ConvertToWallpaperViewModel(a, ImgGalleryStore.IsUserLoggedIn(), a.Section,
                            RelatedkeywordType.None, string.Empty, true))
                    .ToList();

                // Max throws on an empty sequence, so an author with no wallpapers keeps 0. With
                // CreatedAt values 100 and 250 this becomes 250; like counts 3 and 4 give a total
                // of 7 over a count of 2.
                var maxCreatedAt = 0L;
                if (wallpapers.Count > 0)
                {
                    maxCreatedAt = wallpapers.Max(a => a.CreatedAt);
                }

                var vm = new AuthorInfoViewModel(Author, wallpapers.Sum(a => a.LikeCount), wallpapers.Count, AvataUrl,
                    maxCreatedAt, _wallpaperModel.Section, _sortInfo);
                // ToList gives the new view model its own list, separate from the one used for the
                // totals.
                vm.WallpapersListTemp = wallpapers.ToList();
                vm.FromGallerySearch = FromGallerySearch;
                // Search Results is the default title; outside search it is replaced per section,
                // and an unlisted section keeps it.
                vm.WallpaperSectionTitle = Resources.SearchResults;
                if (!FromGallerySearch)
                {
                    switch (_wallpaperModel.Section)
                    {
                        case "GLOBAL":
                            vm.WallpaperSectionTitle = Resources.ChooseWallpaperImage;
                            break;
                        case "FEATURE_COLLECTION":
                            vm.WallpaperSectionTitle = Resources.FeaturedCollections;
                            break;
                        case "COMMUNITY_ARTWORK":
                            vm.WallpaperSectionTitle = Resources.CommunityArtwork;
                            break;
                        default:
                            break;
                    }
                }

                _eventAggregator.GetEvent<ToAuthorInfoEvent>().Publish(vm);
            }
            else
            {
                BackToMyPageExecute();
            }
        }

        private void BackToMyPageExecute()
        {
            _eventAggregator.GetEvent<GalleryBackToMyPageEvent>().Publish();
        }

        /// <summary>
        /// Only replaces the aggregator used for publishing; the subscriptions made in the
        /// constructor stay on the original one.
        /// </summary>
        internal virtual void SetEventAgg(IEventAggregator eventaggregator)
        {
            _eventAggregator = eventaggregator;
        }

        /// <summary>
        /// Also swaps the model, but raises no notifications and does not rebuild PreviewUrl or
        /// GameInfos, so those still reflect the previous model.
        /// </summary>
        internal virtual void SetEventAgg(IEventAggregator eventaggregator, WallpaperViewModel wallpaperModel)
        {
            _eventAggregator = eventaggregator;
            _wallpaperModel = wallpaperModel;
        }
        
        /// <summary>
        /// Builds the chip list: at most one leading entry, then standard tags, then the remaining
        /// tags. For tags "a" and "zz" with stored metadata mapping "a" to "Alpha", the result is
        /// "#Alpha" followed by "#zz".
        /// </summary>
        public void FillGameInfo()
        {
            GameInfos = new ObservableCollection<string>();

            // The collection name is used unless it is empty or one of the two section names; only
            // otherwise does the game name become the leading entry.
            if (!string.IsNullOrEmpty(FeatureCollectionTitle) &&
                FeatureCollectionTitle != "GLOBAL" &&
                FeatureCollectionTitle != "COMMUNITY_ARTWORK")
            {
                GameInfos.Add(FeatureCollectionTitle);
            }
            else if (!string.IsNullOrEmpty(GameName))
            {
                GameInfos.Add(GameName);
            }

            if (Tags != null)
            {
                if (Tags.Count == 0)
                {
                    // Tags is re-read from the model on each access, so the matching below sees
                    // whatever collection the model holds after this refresh.
                    _wallpaperModel.RefreshTag(WallpapersRepository);
                }

                // Pairs every stored metadata entry with every local tag and keeps the entries
                // whose Key equals a tag, so the order follows the stored metadata, not the tag
                // list, and a repeated tag yields its entry twice.
                var imageTags = _imageTagsUtils.GetImgTagsMetadataFromDB()
                    .SelectMany(dbTag => Tags, (dbTag, localTag) => new { dbTag, localTag })
                    .Where(a => a.dbTag.Key == a.localTag).Select(a => a.dbTag).ToList();

                foreach (var imageTag in imageTags)
                {
                    GameInfos.Add("#" + imageTag.Value);
                }

                // Except yields distinct values only, so a repeated unmatched tag is added once.
                var notStandardTags = Tags.Except(imageTags.Select(x => x.Key));
                foreach (var tag in notStandardTags)
                {
                    GameInfos.Add("#" + tag);

                }
            }
        }

        /// <summary>
        /// A cached file is used directly. Otherwise the thumbnail is shown first and the full URL
        /// is switched in only when the download returns at least one byte; a null result makes the
        /// comparison false, so the thumbnail stays.
        /// </summary>
        private async void UpdatePreviewUrl()
        {
            string previewUrl = _wallpaperModel.PreviewUrl;
            // No file at the cached name means nothing is cached yet for this URL.
            var imageCache = CommonServiceLocator.ServiceLocator.Current.GetInstance<IImageCacheService>();
            var cachedFile = imageCache.GetCachedFileName(previewUrl);
            if (System.IO.File.Exists(cachedFile))
            {
                PreviewUrl = cachedFile;
                return;
            }

            PreviewUrl = _wallpaperModel.ThumbnailUrl;

            if ((await imageCache.DownloadImageAsync(previewUrl))?.Length > 0)
            {
                PreviewUrl = previewUrl;
            }
        }
        
        #endregion

        #endregion
    }
}
