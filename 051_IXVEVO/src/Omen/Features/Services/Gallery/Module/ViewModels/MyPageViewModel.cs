/*
 * Drives the creator page shown in the GALLERY_MYPAGE region. When loaded, it subscribes to the
 * gallery events, hands its navigation and refresh callbacks to DownLoadModel, adds the preview
 * and creator detail views to the region and shows the author info. Preview, left/right scroll and
 * back events navigate inside the region. Like events update the wallpaper at once and then
 * reconcile with the service, while save, apply and network retry go to DownLoadModel.
 * _lastNavigationView and _lastNavigationParameters record the latest navigation so DownLoadModel
 * can restore it. UnloadedExecute undoes every subscription and callback that LoadedExecute sets
 * up.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Models;
using IXVEVO.Omen.Features.Services.Gallery.Module.Properties;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Linq;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using static IXVEVO.Omen.Features.Services.Gallery.Module.Models.DownloadProgressModel;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    /// <summary>
    /// View model of the creator's my page.
    /// </summary>
    /// <seealso cref="Prism.Mvvm.BindableBase" />
    public class MyPageViewModel : BindableBase
    {
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Name of the view most recently requested in the region. RequestNavigateAction replays
        /// it, with _lastNavigationParameters, when it is called without a view name.
        /// </summary>
        internal string _lastNavigationView;
        private NavigationParameters _lastNavigationParameters;
        /// <summary>
        /// Created lazily by ImageGalleryLastUpdatedUtil on first read.
        /// </summary>
        private ImageLastUpdatedUtil _imageLastUpdatedUtil;
        /// <summary>
        /// Set to 0 while the author info is shown and to 100 when a preview or a
        /// DownLoadModel-driven navigation with needModifyExpander is shown.
        /// </summary>
        private int _contentControlZIndex;
        /// <summary>
        /// Replaced by SetPropertyChanged with DownLoadModel's own collection, so the bound list is
        /// the one DownLoadModel updates.
        /// </summary>
        private ObservableCollection<DownloadProgressViewModel> _imageProgressBars = new ObservableCollection<DownloadProgressViewModel>();
        private double _downloadWallpaperCollectionProgress;
        private bool _showProgressBar;
        private bool _downloadProgressExpander;
        private AuthorInfoViewModel _myPageControlViewModel;

        /// <summary>
        /// Gets or sets the image gallery last updated util.
        /// </summary>
        /// <value>
        /// The image gallery last updated util.
        /// </value>
        public ImageLastUpdatedUtil ImageGalleryLastUpdatedUtil
        {
            get
            {
                // Assigning null through the setter makes the next read build a fresh instance, so
                // this getter never returns null.
                if (_imageLastUpdatedUtil == null)
                {
                    _imageLastUpdatedUtil = new ImageLastUpdatedUtil(true);
                }
                return _imageLastUpdatedUtil;
            }
            set => _imageLastUpdatedUtil = value;
        }

        /// <summary>
        /// Gets or sets the content control z index.
        /// </summary>
        /// <value>
        /// The content control z index.
        /// </value>
        public int ContentControlZIndex
        {
            get => _contentControlZIndex;
            set
            {
                _contentControlZIndex = value;
                RaisePropertyChanged(nameof(ContentControlZIndex));
            }
        }

        /// <summary>
        /// Gets or sets the image progress bars.
        /// </summary>
        /// <value>
        /// The image progress bars.
        /// </value>
        public ObservableCollection<DownloadProgressViewModel> ImageProgressBars
        {
            get => _imageProgressBars;
            set
            {
                _imageProgressBars = value;
                RaisePropertyChanged(nameof(ImageProgressBars));
            }
        }

        /// <summary>
        /// Gets or sets the download wallpaper collection progress.
        /// </summary>
        /// <value>
        /// The download wallpaper collection progress.
        /// </value>
        public double DownloadWallpaperCollectionProgress
        {
            get => _downloadWallpaperCollectionProgress;
            set
            {
                _downloadWallpaperCollectionProgress = value;
                RaisePropertyChanged(nameof(DownloadWallpaperCollectionProgress));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show progress bar].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show progress bar]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowProgressBar
        {
            get => _showProgressBar;
            set
            {
                _showProgressBar = value;
                RaisePropertyChanged(nameof(ShowProgressBar));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [download progress expander].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [download progress expander]; otherwise, <c>false</c>.
        /// </value>
        public virtual bool DownloadProgressExpander
        {
            get => _downloadProgressExpander;
            set
            {
                _downloadProgressExpander = value;
                RaisePropertyChanged(nameof(DownloadProgressExpander));
            }
        }

        /// <summary>
        /// Gets or sets the author information ViewModel.
        /// </summary>
        /// <value>
        /// The author information ViewModel.
        /// </value>
        public AuthorInfoViewModel MyPageControlViewModel
        {
            get => _myPageControlViewModel;
            set
            {
                _myPageControlViewModel = value;
                RaisePropertyChanged(nameof(MyPageControlViewModel));
            }
        }

        /// <summary>
        /// Gates LoadedExecute. It defaults to false, so loading does nothing until this is set.
        /// </summary>
        internal bool NeedLoaded { get; set; }

        /// <summary>
        /// Gets or sets the loaded command.
        /// </summary>
        /// <value>
        /// The loaded command.
        /// </value>
        public DelegateCommand LoadedCommand { get; set; }

        /// <summary>
        /// Gets or sets the unloaded command.
        /// </summary>
        /// <value>
        /// The unloaded command.
        /// </value>
        public DelegateCommand UnloadedCommand { get; set; }

        /// <summary>
        /// Gets or sets the cancel progress pane command.
        /// </summary>
        /// <value>
        /// The cancel progress pane command.
        /// </value>
        public DelegateCommand CancelProgressPaneCommand { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MyPageViewModel" /> class.
        /// </summary>
        /// <param name="regionManager">The region manager.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="dialogService">The dialog service.</param>
        public MyPageViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IDialogService dialogService, IAnalyticsService analyticsService, bool setupEvents = true)
        {
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _analyticsService = analyticsService;

            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            CancelProgressPaneCommand = new DelegateCommand(CancelProgressPaneCommandExecute);
            // DownLoadModel receives the analytics service at construction, before LoadedExecute
            // can hand it any callbacks.
            DownLoadModel.SetAnalyticsService(analyticsService);
        }

        /// <summary>
        /// Installed as DownLoadModel.RequestNavigateAction while the page is loaded. Passing
        /// needModifyExpander raises the content (z-index 100) and collapses the expander. An empty
        /// viewName replays the last recorded navigation, or falls back to the author info if none
        /// is recorded. A named view is navigated to without parameters and is not recorded.
        /// </summary>
        private void RequestNavigateAction(bool needModifyExpander, string viewName)
        {
            if (needModifyExpander)
            {
                ContentControlZIndex = 100;
                DownloadProgressExpander = false;
            }
            if (string.IsNullOrEmpty(viewName))
            {
                if (!string.IsNullOrEmpty(_lastNavigationView))
                {
                    _regionManager.RequestNavigate(ImageGalleryModule.GALLERY_MYPAGE, _lastNavigationView, _lastNavigationParameters);
                    return;
                }

                NavigateToAuthorInfo();
                return;
            }
            _regionManager.RequestNavigate(ImageGalleryModule.GALLERY_MYPAGE, viewName);
        }

        /// <summary>
        /// Copies DownLoadModel's download state into the bindable properties so each raises
        /// PropertyChanged. DownLoadModel calls this through SetPropertyChangedAction, and
        /// LoadedExecute calls it once directly.
        /// </summary>
        private void SetPropertyChanged()
        {
            ImageProgressBars = DownLoadModel.ImageProgressBars;
            DownloadWallpaperCollectionProgress = DownLoadModel.DownloadWallpaperCollectionProgress;
            ShowProgressBar = DownLoadModel.ShowProgressBar;
        }

        private void CancelProgressPaneCommandExecute()
        {
            DownLoadModel.CancelProgressPaneCommandExecute();
        }

        private WallpapersCollectionRepository WallpapersCollectionRepository { get; set; }

        /// <summary>
        /// Only the first load with a null repository creates the repository and refreshes the
        /// gallery cache with the login status. Every load creates a new AuthorInfoViewModel,
        /// because UnloadedExecute sets it to null. It must exist before NavigateToAuthorInfo,
        /// which passes it as DATA_CONTEXT, and before any like or scroll handler reads it.
        /// </summary>
        internal void LoadedExecute()
        {
            if (!NeedLoaded)
            {
                return;
            }

            if (WallpapersCollectionRepository == null)
            {
                this.LogInfo("WallpapersCollectionRepository is null.");
                WallpapersCollectionRepository = new WallpapersCollectionRepository(true);
                MyPageControlViewModel = new AuthorInfoViewModel();
                // Reads IsUserLogin from the author info view model just created above, so the
                // cache refresh follows the current login state.
                ImageGalleryLastUpdatedUtil.UpdateGalleryCacheFromUI(MyPageControlViewModel.IsUserLogin);
            }
            else
            {
                this.LogInfo("WallpapersCollectionRepository is not null.");
                MyPageControlViewModel = new AuthorInfoViewModel();
            }

            // Each subscription here has a matching Unsubscribe in UnloadedExecute. Loads and
            // unloads therefore have to alternate to keep each handler subscribed once.
            _eventAggregator.GetEvent<ImageDetailsEvent>().Subscribe(ShowPreviewImageExecute);
            _eventAggregator.GetEvent<GalleryBackToMyPageEvent>().Subscribe(ToMyPageExecute);
            _eventAggregator.GetEvent<WallpaperSaveEvent>().Subscribe(SaveWallpaperExecute);

            _eventAggregator.GetEvent<NetworkRetryEvent>().Subscribe(NetworkStatusChangedExecute);

            _eventAggregator.GetEvent<WallpaperLikeEvent>().Subscribe(LikeCommandExecute);

            _eventAggregator.GetEvent<WallpaperApplyEvent>().Subscribe(ApplyWallpaperExecute);

            _eventAggregator.GetEvent<WallpaperPreviewLeftScrollClick>().Subscribe(WallpaperPreviewLeftScrollClickExecute);
            _eventAggregator.GetEvent<WallpaperPreviewRightScrollClick>().Subscribe(WallpaperPreviewRightScrollClickExecute);
            _eventAggregator.GetEvent<LogoutUtilEvent>().Subscribe(LogoutUtilEventExecute);

            // DownLoadModel can now navigate this region and push its state into this view model.
            // Both callbacks are cleared again on unload.
            DownLoadModel.RequestNavigateAction = RequestNavigateAction;
            DownLoadModel.SetPropertyChangedAction = SetPropertyChanged;

            // Pulls the current download state at once instead of waiting for DownLoadModel's next
            // callback.
            SetPropertyChanged();

            // New view instances are added to the region on every load. Navigation by view name
            // then selects among them.
            _regionManager.AddToRegion(ImageGalleryModule.GALLERY_MYPAGE, new PreviewView());
            _regionManager.AddToRegion(ImageGalleryModule.GALLERY_MYPAGE, new CreatorDetailView());

            // Each load starts on the author info view.
            NavigateToAuthorInfo();
        }

        /// <summary>
        /// Reverses LoadedExecute: it drops the author info view model, unsubscribes the same
        /// handlers and detaches the DownLoadModel callbacks.
        /// </summary>
        internal void UnloadedExecute()
        {
            MyPageControlViewModel = null;
            // unsubscribe
            _eventAggregator.GetEvent<ImageDetailsEvent>().Unsubscribe(ShowPreviewImageExecute);
            _eventAggregator.GetEvent<GalleryBackToMyPageEvent>().Unsubscribe(ToMyPageExecute);
            _eventAggregator.GetEvent<WallpaperSaveEvent>().Unsubscribe(SaveWallpaperExecute);

            _eventAggregator.GetEvent<NetworkRetryEvent>().Unsubscribe(NetworkStatusChangedExecute);

            _eventAggregator.GetEvent<WallpaperLikeEvent>().Unsubscribe(LikeCommandExecute);

            _eventAggregator.GetEvent<WallpaperApplyEvent>().Unsubscribe(ApplyWallpaperExecute);

            _eventAggregator.GetEvent<WallpaperPreviewLeftScrollClick>().Unsubscribe(WallpaperPreviewLeftScrollClickExecute);
            _eventAggregator.GetEvent<WallpaperPreviewRightScrollClick>().Unsubscribe(WallpaperPreviewRightScrollClickExecute);
            _eventAggregator.GetEvent<LogoutUtilEvent>().Unsubscribe(LogoutUtilEventExecute);

            // With the callbacks null, DownLoadModel no longer holds references into this view
            // model after unload.
            DownLoadModel.RequestNavigateAction = null;
            DownLoadModel.SetPropertyChangedAction = null;
        }

        private void NetworkStatusChangedExecute()
        {
            DownLoadModel.NetworkStatusChanged();
        }

        private void LogoutUtilEventExecute()
        {
        }

        private void ToMyPageExecute()
        {
            NavigateToAuthorInfo();
        }

        /// <summary>
        /// Shows the author info at z-index 0, with the current MyPageControlViewModel as
        /// DATA_CONTEXT. It records that as the last navigation, so a later empty-name
        /// RequestNavigateAction returns here.
        /// </summary>
        private void NavigateToAuthorInfo()
        {
            ContentControlZIndex = 0;
            var navigationParameters = new NavigationParameters
            {
                { "DATA_CONTEXT", MyPageControlViewModel}
            };
            _lastNavigationView = nameof(CreatorDetailView);
            _lastNavigationParameters = navigationParameters;
            _regionManager.RequestNavigate(ImageGalleryModule.GALLERY_MYPAGE, _lastNavigationView, _lastNavigationParameters);
        }

        /// <summary>
        /// Handles ImageDetailsEvent. It raises the content, collapses the download expander,
        /// builds preview parameters and records them before navigating, so DownLoadModel can
        /// restore this preview later.
        /// </summary>
        private void ShowPreviewImageExecute(WallpaperViewModel wallpaper)
        {
            ContentControlZIndex = 100;
            DownloadProgressExpander = false;

            _lastNavigationView = nameof(PreviewView);
            // Arguments: section title CommunityArtwork, featured title hidden, author name
            // hidden, my-page elements visible.
            _lastNavigationParameters = ImageDetailsExecute(wallpaper, false, Resources.CommunityArtwork, Visibility.Collapsed, Visibility.Collapsed, Visibility.Visible);
            _regionManager.RequestNavigate(ImageGalleryModule.GALLERY_MYPAGE, _lastNavigationView, _lastNavigationParameters);
        }

        /// <summary>
        /// Builds a PreviewViewModel for the wallpaper and hands it to DownLoadModel. It returns
        /// navigation parameters holding it under DATA_CONTEXT. noNavigation only changes the log
        /// line, because both branches add the same entry and the method never navigates itself.
        /// </summary>
        internal NavigationParameters ImageDetailsExecute(WallpaperViewModel wallpaperObj, bool noNavigation = false, string sectionTitleName = "", Visibility featuredCollectionTitleVisibility = Visibility.Collapsed, Visibility authorNameVisibility = Visibility.Collapsed, Visibility myPageVisibility = Visibility.Collapsed)
        {
            this.LogInfo($"Load image {wallpaperObj.Name} details with navigation = {noNavigation}");
          
            // Packs the author's sort order first and the sort column second, the order
            // PreviewViewModel receives them in.
            Tuple<int, int> sortOrderColumn = new Tuple<int, int>(MyPageControlViewModel.AuthorImageSortOrder, MyPageControlViewModel.AuthorImageSortColumn);
            NavigationParameters navigationParameters = new NavigationParameters();
            int wallpapersTotalCount = 0;
            // total stays 0 when the wallpaper has no Section, which hides both arrows below
            // (index 0 <= 0, and 0 >= -1).
            int currentWallpaperIndex = this.GetWallpaperIndex(wallpaperObj, ref wallpapersTotalCount);
          
            // Arrows come from the wallpaper's position in the author's list. For index 0 of 5,
            // left is Hidden and right is Visible. For index 4 of 5, right is Hidden. A wallpaper
            // missing from the list gets index -1, which hides left and, for 3 items, shows right
            // (-1 >= 2 is false).
            PreviewViewModel previewViewModel = new PreviewViewModel(wallpaperObj, false, sortOrderColumn)
            {
                RightNavigationVisibility = (currentWallpaperIndex >= (wallpapersTotalCount - 1)) ? Visibility.Hidden : Visibility.Visible,
                LeftNavigationVisibility = (currentWallpaperIndex <= 0) ? Visibility.Hidden : Visibility.Visible,
                FeaturedCollectionTitleVisibility = featuredCollectionTitleVisibility,
                AuthorNameVisibility = authorNameVisibility,
                MyPageVisibility = myPageVisibility,
                WallpaperSectionTitle = sectionTitleName
            };
            previewViewModel.IsDownloadButtonEnabled = wallpaperObj.IsDownloadButtonEnabled;
            // DownLoadModel keeps this preview so later download or apply work can update it.
            DownLoadModel.SetPreviewViewModel(previewViewModel);
            if (noNavigation)
            {
                navigationParameters.Add("DATA_CONTEXT", previewViewModel);
                return navigationParameters;
            }
            else
            {
                navigationParameters.Add("DATA_CONTEXT", previewViewModel);
            }
            
            return navigationParameters;
        }

        /// <summary>
        /// Position of the wallpaper by ID in MyPageControlViewModel.WallpapersList, with the list
        /// size written to wallpapersTotalCount. If Section is null or empty, it returns 0 and
        /// leaves the count as the caller set it. If the ID is not found, FindIndex gives -1.
        /// </summary>
        public int GetWallpaperIndex(WallpaperViewModel wallpaperObj, ref int wallpapersTotalCount)
        {
            int wallpaperIndex = 0;
            if (!string.IsNullOrEmpty(wallpaperObj.Section))
            {
                wallpapersTotalCount = MyPageControlViewModel.WallpapersList.Count();
                wallpaperIndex = (MyPageControlViewModel.WallpapersList.ToList()).FindIndex(x => x.ID == wallpaperObj.ID);
            }

            return wallpaperIndex;

        }

        /// <summary>
        /// Moves the preview to the next wallpaper. Analytics are sent first without awaiting, and
        /// `?.` skips the whole chain when AnaLibTrackEvent is null. The move needs at least 2
        /// wallpapers and a current index below the last. With 5 items, index 4 does nothing, and
        /// index -1 (not found) moves to item 0.
        /// </summary>
        internal void WallpaperPreviewRightScrollClickExecute(WallpaperViewModel obj)
        {
            _analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.IMAGE_GALLERY.ToString(), AnalyticsEventActionNames.AUTHOR_RIGHT_ARROW_CLICK.ToString(), obj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(false);

            int wallpaperscount = 0, currentWallpaper = this.GetWallpaperIndex(obj, ref wallpaperscount);

            // Same navigation sequence as ShowPreviewImageExecute but for the neighbour. It also
            // records the preview so DownLoadModel can replay it.
            if (wallpaperscount > 1 && (currentWallpaper < wallpaperscount - 1))
            {
                var newWallpaper = MyPageControlViewModel.WallpapersList[currentWallpaper + 1];
                ContentControlZIndex = 100;
                DownloadProgressExpander = false;

                _lastNavigationView = nameof(PreviewView);
                _lastNavigationParameters = ImageDetailsExecute(newWallpaper, false, Resources.CommunityArtwork, Visibility.Collapsed, Visibility.Collapsed, Visibility.Visible);
                _regionManager.RequestNavigate(ImageGalleryModule.GALLERY_MYPAGE, _lastNavigationView, _lastNavigationParameters);

                //on change of image reset the process bar 
                DownLoadModel.ClearProcessBar(newWallpaper);
            }
        }

        /// <summary>
        /// Mirror of the right scroll. It needs at least 2 wallpapers and an index above 0, so the
        /// first item, or one not found (-1), does nothing.
        /// </summary>
        internal void WallpaperPreviewLeftScrollClickExecute(WallpaperViewModel obj)
        {
            _analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.IMAGE_GALLERY.ToString(), AnalyticsEventActionNames.AUTHOR_LEFT_ARROW_CLICK.ToString(), obj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(false);

            int wallpaperscount = 0, currentWallpaper = this.GetWallpaperIndex(obj, ref wallpaperscount);

            if (wallpaperscount > 1 && currentWallpaper > 0)
            {
                var newWallpaper = MyPageControlViewModel.WallpapersList[currentWallpaper - 1];
                ContentControlZIndex = 100;
                DownloadProgressExpander = false;

                _lastNavigationView = nameof(PreviewView);
                _lastNavigationParameters = ImageDetailsExecute(newWallpaper, false, Resources.CommunityArtwork, Visibility.Collapsed, Visibility.Collapsed, Visibility.Visible);
                _regionManager.RequestNavigate(ImageGalleryModule.GALLERY_MYPAGE, _lastNavigationView, _lastNavigationParameters);
                //on change of image reset the process bar 
                DownLoadModel.ClearProcessBar(newWallpaper);
            }
        }

        /// <summary>
        /// Saving is done entirely by DownLoadModel.
        /// </summary>
        internal void SaveWallpaperExecute(WallpaperViewModel wallpaperViewModel)
        {
            DownLoadModel.SaveWallpaperExecute(wallpaperViewModel);
        }

        /// <summary>
        /// A logged-out user only triggers a login request and the method returns. Otherwise the
        /// like is toggled locally at once and the service is called on a background thread. Its
        /// answer replaces the local values on success; on a fault, a null answer or a start-up
        /// exception, the saved originals are put back.
        /// </summary>
        internal void LikeCommandExecute(WallpaperViewModel wallpaperObj)
        {
            this.LogInfo($"LikeLog LikeCommandExecute: Start");

            try
            {
                if (!MyPageControlViewModel.IsUserLogin)
                {
                    OCCLoginSelectedEvent.Instance.Publish("NA");
                    this.LogInfo($"LikeLog LikeCommandExecute: User is not logged-in to OGH.");
                    return;
                }

                // Snapshot taken before the toggle, used by every rollback path below.
                var originalLikeCount = wallpaperObj.LikeCount;
                var orginalUserLike = wallpaperObj.IsUserLiked;

                wallpaperObj.IsUserLiked = !wallpaperObj.IsUserLiked;
                // Unliking only decrements a positive count. A wallpaper shown as liked with count
                // 0 goes to unliked and stays at 0.
                if (wallpaperObj.IsUserLiked)
                {
                    wallpaperObj.LikeCount++;
                    this.LogInfo($"LikeLog {nameof(LikeCommandExecute)}: Liked image {wallpaperObj.ID}, total like count is {wallpaperObj.LikeCount}.");                   
                }
                else if (wallpaperObj.LikeCount > 0)
                {
                    wallpaperObj.LikeCount--;
                    this.LogInfo($"LikeLog {nameof(LikeCommandExecute)}: Unliked image {wallpaperObj.ID}, total like count is {wallpaperObj.LikeCount}.");
                }

                // Restores the snapshot and republishes the wallpaper so the preview shows the
                // reverted count.
                Action faultedAction = () =>
                {
                    wallpaperObj.LikeCount = originalLikeCount;
                    wallpaperObj.IsUserLiked = orginalUserLike;
                    _eventAggregator.GetEvent<WallpaperPreviewLikeCount>().Publish(wallpaperObj);
                };

                // Runs on the UI thread and adopts the service's count and status rather than the
                // optimistic ones. It rebuilds the screen-reader text, republishes the wallpaper
                // and records like or unlike analytics plus an account-status event on every
                // success.
                Action<ImageLikeCountMetadata> successAction = (imageLikes) =>
                {
                    if (imageLikes == null)
                    {
                        faultedAction();
                        return;
                    }

                    wallpaperObj.LikeCount = imageLikes.LikeCount;
                    wallpaperObj.IsUserLiked = imageLikes.LikeStatus;
                    wallpaperObj.LikeCountTextReader = string.Format(Resources.LikeCountTextReader, wallpaperObj.Title, wallpaperObj.LikeCount);
                    _eventAggregator.GetEvent<WallpaperPreviewLikeCount>().Publish(wallpaperObj);

                    if (!wallpaperObj.IsUserLiked)
                    {
                        _analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.IMAGE_GALLERY.ToString(), AnalyticsEventActionNames.AUTHOR_IMAGEUNLIKE.ToString(), wallpaperObj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(false);
                    }
                    else
                    {
                        _analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.IMAGE_GALLERY.ToString(), AnalyticsEventActionNames.AUTHOR_IMAGELIKE.ToString(), wallpaperObj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(false);
                    }

                    _analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.IMAGE_GALLERY.ToString(), AnalyticsEventActionNames.AUTHOR_MYPAGE_IMAGELIKE_ACCOUNTSTATUS.ToString(), wallpaperObj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(false);
                };

                try
                {
                    // Sends the toggled state as text from bool.ToString ("True" or "False"). The
                    // continuations cast the task back to Task<ImageLikeCountMetadata> to read the
                    // result.
                    Task task = Task.Run(() => MyPageControlViewModel.LoginUtil.ImageGalleryServiceControl.ImageLikeCount(wallpaperObj.ID, wallpaperObj.IsUserLiked.ToString()));

                    // Run only if task completed successfully
                    task.ContinueWith((t) =>
                    {
                        // Reading Result does not block, since this continuation only runs after
                        // the task ran to completion.
                        var imageLikes = ((Task<ImageLikeCountMetadata>)t).Result;

                        if (imageLikes != null)
                        {
                            // The UI update is queued on the dispatcher, while the repository is
                            // updated right away on this background thread with the service's
                            // status and count.
                            Application.Current.Dispatcher.BeginInvoke(successAction, imageLikes);
                            MyPageControlViewModel.LoginUtil.WallpapersRepository.HasUserLikedAndUpdateCount(wallpaperObj.ID, imageLikes.LikeStatus, imageLikes.LikeCount);

                            this.LogInfo($"LikeLog {nameof(LikeCommandExecute)}: OnlyOnRanToCompletion, updated total like count is {imageLikes.LikeCount}.");
                        }
                        else
                        {
                            // A null answer reverts the wallpaper here on the background thread
                            // without republishing it.
                            wallpaperObj.LikeCount = originalLikeCount;
                            wallpaperObj.IsUserLiked = orginalUserLike;

                            this.LogInfo($"LikeLog LikeCommandExecute: imageLikes is null hence like count and like status not incremented.");
                        }

                        // Re-enables liking after the success path; the faulted continuation does
                        // the same.
                        wallpaperObj.CanLike = true;
                    }, TaskContinuationOptions.OnlyOnRanToCompletion);

                    // Run only if task failed
                    task.ContinueWith((a) =>
                    {
                        // Reverts the wallpaper on the UI thread and rewrites the repository with
                        // the original status and count.
                        Application.Current.Dispatcher.BeginInvoke(faultedAction);
                        MyPageControlViewModel.LoginUtil.WallpapersRepository.HasUserLikedAndUpdateCount(wallpaperObj.ID, orginalUserLike, originalLikeCount);

                        this.LogInfo($"LikeLog {nameof(LikeCommandExecute)}: OnlyOnFaulted, updated total like count is {wallpaperObj.LikeCount}.");

                        wallpaperObj.CanLike = true;
                    }, TaskContinuationOptions.OnlyOnFaulted);
                }
                catch (Exception e)
                {
                    // Reached only if starting the task or attaching the continuations throws. It
                    // reverts the wallpaper without republishing it.
                    Console.WriteLine("LikeLog LikeCommandExecute:Image like failed with the exception " + e.Message);
                    wallpaperObj.LikeCount = originalLikeCount;
                    wallpaperObj.IsUserLiked = orginalUserLike;
                }
            }
            catch (Exception ex)
            {
                // Logs any other failure, such as MyPageControlViewModel being null after unload,
                // instead of letting it reach the event publisher.
                this.LogInfo($"Exception Occurred in LikeWallpaperExecute - " + ex.StackTrace);
            }
        }

        

        #region Apply Wallpaper

        /// <summary>
        /// Applying the wallpaper is handled entirely by DownLoadModel.
        /// </summary>
        private void ApplyWallpaperExecute(WallpaperViewModel wallpaperObj)
        {
            DownLoadModel.ApplyWallpaperExecute(wallpaperObj);
        }

        #endregion
    }
}
