/*
 * Drives the wallpaper gallery screen. It builds the gallery views in one shared Prism region and
 * moves between the home grid, search results, collection lists, the creator page and the image
 * preview, and it saves, applies and likes wallpapers. LoadedExecute_v1 wires event-aggregator
 * subscriptions and named-pipe listeners, and UnloadedExecute_v1 removes the subscriptions, so the
 * two run as a pair. Navigation is recorded through TrackLastNavigatedView, and network recovery,
 * apply completion and several back events replay that stored view and its parameters. Save
 * downloads are tracked per wallpaper ID in two dictionaries and a bound progress list, and their
 * status is mirrored in the wallpapers repository so paused or interrupted downloads can be
 * restarted.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Services;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Models;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Search;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views.HomeV1;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views.Search;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events;
using IXVEVO.Omen.Logger;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Windows.System.UserProfile;
using Windows.UI.StartScreen;
using Module = IXVEVO.Omen.Features.Services.Gallery.Module;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using CommonUtility = IXVEVO.Omen.Core.Common.Utilities.Utility;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    /// <summary>
    /// The region flag is static and shared by all instances. Only the first instance ever loaded
    /// creates the region views and the home page model; later instances reuse the views already in
    /// the region.
    /// </summary>
    public class ImageGalleryControlViewModel : BindableBase, IDisposable
    {
        /// <summary>
        /// Reference point for the seconds count written into download log lines, taken as whole
        /// seconds between this value and the current UTC time.
        /// </summary>
        private static readonly DateTime Epoch_v1 = ImageGalleryConstants.Epoch;
        /// <summary>
        /// The save dialog offers every extension; the file type is checked only after the dialog
        /// closes.
        /// </summary>
        private readonly string _filter_v1 = "All files (*.*)|*.*";
        /// <summary>
        /// Resolved once per instance; the token kept in _subTokenForNetWorkStatusChange_v1 is
        /// released against this same event object on unload.
        /// </summary>
        private readonly NetworkStatusChangedEvent _statusChangedEvent_v1 = Mediator.EventAggregator.GetEvent<NetworkStatusChangedEvent>();
        private readonly ILogoutUtilities _logoutUtilities_v1 = LogoutUtilitiesHolder.Instance;
        private readonly IRegionManager _regionManager;
        private readonly IAnalyticsService _analyticsService;
        private readonly IEventAggregator _eventAggregator_v1;
        private LoginUtil _loginUtil_v1;
        private WallpapersRepository _wallpapersRepository_v1;
        private WallpapersCollectionRepository _wallpapersCollectionRepository_v1;
        private bool _downloadProgressExpander_v1;
        private bool _isTranscodedWallpaperValid_v1;
        private ImageGalleryServiceControl _imageGalleryHttpService_v1;
        private PreviewViewModel _previewViewModel_v1;
        private SubscriptionToken _subTokenForNetWorkStatusChange_v1;
        /// <summary>
        /// Z-order of the gallery content: 1 while a grid view is shown, 100 while a preview or the
        /// apply overlay is shown.
        /// </summary>
        private int _contentControlZIndex_v1 = 1;
        private ObservableCollection<DownloadProgressViewModel> _imageProgressBars_v1;
        private double _downloadWallpaperCollectionProgress_v1;
        /// <summary>
        /// Last connectivity state seen by NetworkStatusChangedExecute_v1; a failed save download
        /// raises a toast only while this is true.
        /// </summary>
        private bool _isInternetON_v1 = true;
        private ImageLastUpdatedUtil _imageLastUpdatedUtil;
        private readonly IFeatureToggle _featureToggle;
        /// <summary>
        /// Replay state: the view name and parameters last recorded by TrackLastNavigatedView, used
        /// to return to the same view after reconnection, after applying a wallpaper, and from
        /// several back events.
        /// </summary>
        internal string _lastNavigationView;
        private NavigationParameters _lastNavigationParameters;
        /// <summary>
        /// Collection last opened, replayed by the back-to-collection events; null until a
        /// collection has been clicked.
        /// </summary>
        private WallpaperCollectionModel _lastCollectionModel;
        /// <summary>
        /// Creator page model last shown; its sort order and column are passed to every preview
        /// built afterwards.
        /// </summary>
        internal AuthorInfoViewModel _authorInfoViewModel_v1;

        /// <summary>
        /// In-flight save downloads keyed by wallpaper ID, each holding its client and progress
        /// entry; recreated on every load, with entries removed on success or cancel.
        /// </summary>
        internal Dictionary<string, (WebClient, DownloadProgressViewModel)> _wClient_v1;
        /// <summary>
        /// Target path of each tracked download under the same key, used to delete partial files
        /// when downloads are cancelled.
        /// </summary>
        internal Dictionary<string, string> _downloadPathWithId_v1;
        /// <summary>
        /// Client and wallpaper of the current apply download, shared by the download, its
        /// completion handler, the cancel handler and SetWallpaper_v1.
        /// </summary>
        internal WebClient _wClientForApplyWallpaper_v1;
        internal WallpaperViewModel _wallpaperModelApplyWallpaper_v1;
        /// <summary>
        /// Wallpaper whose like was last requested; the login-dismissal handler re-enables its like
        /// button.
        /// </summary>
        internal WallpaperViewModel _wallpaperViewModel_v1;
        internal ImageGalleryStore _imageGalleryStore_v1;
        internal CommonWallpapersViewModel _commonWallpaperViewModel_v1;
        internal SpotlightCollectionViewModel _spotlightCollectionViewModel_v1;
        /// <summary>
        /// Static, so it spans all instances: true until the first AddRegionsToView call adds the
        /// views.
        /// </summary>
        internal static bool Add_regions_first_time_v1 = true;
        /// <summary>
        /// Re-entrancy guard for LoadImageGrid_v1.
        /// </summary>
        internal bool _inLoadingImageGrid = false;
        internal bool _disposedValue = false;
        private string _searchKeyword = string.Empty;
        private bool _galleryInSearch = false;

        public DelegateCommand LoadedCommand_v1 { get; set; }
        public DelegateCommand UnloadedCommand_v1 { get; set; }

        public DelegateCommand CancelProgressPaneCommand_v1 { get; set; }

        /// <summary>
        /// Lazily created list bound to the download pane; new entries go in at index 0 and
        /// finished ones move to the end.
        /// </summary>
        public virtual ObservableCollection<DownloadProgressViewModel> ImageProgressBars_v1
        {
            get
            {
                if (_imageProgressBars_v1 == null)
                {
                    _imageProgressBars_v1 = new ObservableCollection<DownloadProgressViewModel>();
                }
                return _imageProgressBars_v1;
            }
        }


        internal virtual ImageGalleryStore ImageGalleryStore_v1
        {
            get
            {
                return _imageGalleryStore_v1 ?? ( _imageGalleryStore_v1 = new ImageGalleryStore());
            }
        }

        internal virtual LoginUtil LoginUtil_v1
        {
            get
            {
                return _loginUtil_v1 ?? (_loginUtil_v1 = new LoginUtil());
            }
        }


        internal virtual ImageGalleryServiceControl ImageGalleryService_v1
        {
            get
            {
                return _imageGalleryHttpService_v1 ?? (_imageGalleryHttpService_v1 = new ImageGalleryServiceControl());
            }
        }

        internal virtual WallpapersRepository WallpapersRepository_v1
        {
            get
            {
                return _wallpapersRepository_v1 ?? (_wallpapersRepository_v1 = new WallpapersRepository(true));
            }
        }

        internal virtual WallpapersCollectionRepository WallpapersCollectionRepository_v1
        {
            get
            {
                return _wallpapersCollectionRepository_v1 ?? (_wallpapersCollectionRepository_v1 = new WallpapersCollectionRepository(true));
            }
        }

        internal virtual Dictionary<string, string> DownloadPathWithId_v1
        {
            get
            {
                return _downloadPathWithId_v1;
            }
        }

        /// <summary>
        /// Set only by the instance that adds the region views. It is null in any later instance,
        /// so the pipe handlers and the unload step skip their work there.
        /// </summary>
        internal virtual ImageGalleryHomePageModel ImageGalleryHomePage
        {
            get; set;
        }

        /// <summary>
        /// Data context passed when LoadImageGrid_v1 is called with loadCollection true.
        /// </summary>
        internal virtual ImageGalleryHomePageModel ImageGalleryCollectionGridViewModel_v1
        {
            get; set;
        }

        /// <summary>
        /// Created on first read; LoadedExecute_v1 uses it to refresh the gallery cache for the
        /// current login state.
        /// </summary>
        public ImageLastUpdatedUtil ImageGalleryLastUpdatedUtil
        {
            get
            {
                if (_imageLastUpdatedUtil == null)
                {
                    _imageLastUpdatedUtil = new ImageLastUpdatedUtil(true);
                }
                return _imageLastUpdatedUtil;
            }
            set
            {
                _imageLastUpdatedUtil = value;
            }
        }
        /// <summary>
        /// Refreshed from the store on every load and updated by the login and logout handlers. It
        /// picks the like endpoint and sets the login state of converted wallpaper view models.
        /// </summary>
        public virtual bool IsUserLoggedIn
        {
            get; set;
        }

        /// <summary>
        /// Analytics is the only argument checked for null. The event aggregator comes from the
        /// static Mediator rather than the container, and the three commands bind view load, view
        /// unload and progress-pane cancel to their handlers.
        /// </summary>
        public ImageGalleryControlViewModel(IRegionManager regionManager, IDialogService dialogService, IAnalyticsService analyticsService, IFeatureToggle featureToggle, bool setupEvents = true)
        {
            _regionManager = regionManager;
            _analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
            _eventAggregator_v1 = Mediator.EventAggregator;
            _featureToggle = featureToggle;

            LoadedCommand_v1 = new DelegateCommand(LoadedExecute_v1);
            UnloadedCommand_v1 = new DelegateCommand(UnloadedExecute_v1);
            CancelProgressPaneCommand_v1 = new DelegateCommand(CancelProgressPaneCommandExecute_v1);
        }

        /// <summary>
        /// Read fresh from the FeatureToggle singleton on every access, not from the injected
        /// toggle; its value is pushed to the search bar on load.
        /// </summary>
        public virtual bool SearchFeatureFlag
        {
            get
            {
                var registeredGallerySearch = FeatureToggle.Instance.ShouldEnableGallerySearch();
                return registeredGallerySearch;
            }
        }
        /// <summary>
        /// Pipe callback that reloads the home page items on the UI dispatcher; ignored when this
        /// instance has no home page model.
        /// </summary>
        internal virtual void ReceiveMessage_v1(object msg)
        {
            if (ImageGalleryHomePage != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(ImageGalleryHomePage.LoadHomePageItems));
            }
        }

        /// <summary>
        /// Created together with the home page in AddRegionsToView, or lazily by LoadImageGrid_v1.
        /// </summary>
        internal virtual SearchResultGridViewModel SearchResultGridView { get; set; }

        public string SearchKeyword
        {
            get
            {
                return _searchKeyword;
            }
            set
            {
                _searchKeyword = value;
                // Setting the keyword reloads the grid at once, so search mode must already be on
                // for the search view to be chosen.
                LoadImageGrid_v1();
            }
        }

        /// <summary>
        /// Trigger when current view is unloaded.
        /// </summary>
        internal virtual void UnloadedExecute_v1()
        {
            // get back to OMEN gallery homepage and quit search mode
            _eventAggregator_v1.GetEvent<GalleryQuitSearchEvent>().Publish();
            // The quit-search publish above reaches this instance's GalleryQuitSearchEventExecute,
            // which is still subscribed at that point, so the gallery leaves search mode before
            // the handlers are removed. Clearing this static flag makes the next load show the
            // grid instead of a single wallpaper.
            ImageGalleryStore.GalleryShowWallpaperDetails = false;

            // Each subscription made in LoadedExecute_v1 is removed here with the same handler; a
            // handler left subscribed would keep firing for an unloaded view while this instance
            // lives.
            _eventAggregator_v1.GetEvent<WallpaperPreviewLeftScrollClick>().Unsubscribe(WallpaperPreviewLeftScrollClickExecute_v1);
            _eventAggregator_v1.GetEvent<WallpaperPreviewRightScrollClick>().Unsubscribe(WallpaperPreviewRightScrollClickExecute_v1);
            _eventAggregator_v1.GetEvent<WallpaperBackToMainGrid>().Unsubscribe(BackToGalleryCommandExecute_v1);
            _eventAggregator_v1.GetEvent<BackToWallpaperSectionEvent>().Unsubscribe(BackToWallpaperSectionEventExecute_v1);
            _eventAggregator_v1.GetEvent<BackToFeaturedCollectionEvent>().Unsubscribe(BackToFeaturedCollectionEventExecute_v1);
            _eventAggregator_v1.GetEvent<WallpaperSaveEvent>().Unsubscribe(SaveWallpaperExecute_v1);
            _eventAggregator_v1.GetEvent<WallpaperApplyEvent>().Unsubscribe(ApplyWallpaperExecute_v1);
            _eventAggregator_v1.GetEvent<WallpaperLikeEvent>().Unsubscribe(LikeCommandExecute_V1);
            _eventAggregator_v1.GetEvent<OCCLoginCompletedEvent>().Unsubscribe(LoginCompleted_v1);
            _eventAggregator_v1.GetEvent<ImageDetailsEvent>().Unsubscribe(ImagePreviewExecute_v1);
            _eventAggregator_v1.GetEvent<GoToFolderEvent>().Unsubscribe(GoToFolderCommandExecute_v1);
            _eventAggregator_v1.GetEvent<CancelDownloadEvent>().Unsubscribe(CancelDownloadCommandExecute_v1);
            _eventAggregator_v1.GetEvent<RemoveDownloadEntryEvent>().Unsubscribe(RemoveDownloadEntryCommandExecute_v1);
            _eventAggregator_v1.GetEvent<WallpaperCollectionClickEvent>().Unsubscribe(WallpaperCollectionCommandExecute_v1);
            _eventAggregator_v1.GetEvent<NetworkRetryEvent>().Unsubscribe(NetworkStatusChangedExecute_v1);
            _eventAggregator_v1.GetEvent<WallpaperApplyCancelEvent>().Unsubscribe(CancelApplyWallpaperDownloadExecute_v1);
            _eventAggregator_v1.GetEvent<DismissLoginPopUp>().Unsubscribe(CloseLoginDiaglogExecute_v1);
            _eventAggregator_v1.GetEvent<SeeAllWallpapersEvent>().Unsubscribe(SeeAllWallpapersExecute_v1);
            _eventAggregator_v1.GetEvent<SaveSortingUIChangesEvent>().Unsubscribe(SaveSortingUIChangesEventExecute_v1);
            _eventAggregator_v1.GetEvent<GalleryKeywordSearchEvent>().Unsubscribe(GalleryKeywordSearchEventExecute);
            _eventAggregator_v1.GetEvent<GalleryQuitSearchEvent>().Unsubscribe(GalleryQuitSearchEventExecute);
            _eventAggregator_v1.GetEvent<GalleryBackToSearchResultEvent>().Unsubscribe(GalleryBackToSearchResultEventExecute);
            _eventAggregator_v1.GetEvent<GalleryBackToFeatureCollectionSearchResultEvent>().Unsubscribe(GalleryBackToFeatureCollectionSearchResultEventExecute);
            _eventAggregator_v1.GetEvent<WallpaperClickedEvent>().Unsubscribe(WallpaperClickedCommandExecute_v1);
            // Hides the search bar; the load step publishes SearchFeatureFlag on the same event.
            _eventAggregator_v1.GetEvent<ShowGallerySearchBarEvent>().Publish(false);
            _eventAggregator_v1.GetEvent<ToAuthorInfoEvent>().Unsubscribe(ToAuthorInfoCommandExecute_v1);
            _eventAggregator_v1.GetEvent<GalleryBackToAuthorInfoEvent>().Unsubscribe(GalleryBackToAuthorInfoEventExecute_v1);
            // The network subscription was taken with a token, so it is released by token rather
            // than by handler.
            _statusChangedEvent_v1.Unsubscribe(_subTokenForNetWorkStatusChange_v1);
            _logoutUtilities_v1.UserLoggedOutEvent -= LogoutUtilities_UserLoggedOutEvent_v1;
            // The home page model exists only if this instance added the regions.
            ImageGalleryHomePage?.Unload();
            this.LogInfo("OmenGallery Unloaded");
        }

        /// <summary>
        /// Records a click for the wallpaper's ID in the repository.
        /// </summary>
        internal virtual void WallpaperClickedCommandExecute_v1(WallpaperViewModel wallpaperObj)
        {
            WallpapersRepository_v1.UserClickedUpdate(wallpaperObj.ID);
        }

        /// <summary>
        /// Moves the preview to the next wallpaper in the common wallpapers list that
        /// ImagePreviewExecute_v1 filled. For example, at index 3 of 10 the preview switches to
        /// index 4.
        /// </summary>
        internal virtual void WallpaperPreviewRightScrollClickExecute_v1(WallpaperViewModel obj)
        {
            this.LogInfo("Click on right arrow of image " + obj.Name + ".");

            _analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.GalleryModuleEvents.ToString(),
                AnalyticsEventActionNames.OMENGalleryNavigateForwardClick.ToString(), obj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(false);

            // The total is filled through the ref argument; it stays 0 when the wallpaper has no
            // section, and then no navigation happens.
            int wallpapersTotalCount_v1 = 0;
            var wldIndex = GetWallpaperIndex_v1(obj, ref wallpapersTotalCount_v1);
            if (wallpapersTotalCount_v1 > 1 && wldIndex < wallpapersTotalCount_v1)
            {
                // The section picks the preview header: GLOBAL gets the choose-wallpaper title,
                // and FEATURE_COLLECTION gets the featured collections title with the collection
                // title shown. Any other section is only logged.
                switch (obj.Section)
                {
                    case "GLOBAL":
                        _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, "PreviewView", ImageDetailsExecute_v1(_commonWallpaperViewModel_v1.WallpapersList[wldIndex + 1], false, Properties.Resources.ChooseWallpaperImage, Visibility.Collapsed, Visibility.Collapsed));
                        break;
                    case "FEATURE_COLLECTION":
                        _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, "PreviewView",
                            ImageDetailsExecute_v1(_commonWallpaperViewModel_v1.WallpapersList[wldIndex + 1], false,
                            Properties.Resources.FeaturedCollections, Visibility.Visible, Visibility.Collapsed));
                        break;
                    default:
                        this.LogError("WallpaperPreviewRightScrollClickExecute_v1 ID = " + obj.ID + "\t Name = " + obj.Name + "\t Section = " + obj.Section + " FAILED to default case.");
                        break;
                }
            }
        }

        /// <summary>
        /// This is the one place that stores replay state. Callers pass the same parameters they
        /// navigate with, so a later RequestNavigate with the stored pair reproduces that view.
        /// </summary>
        internal void TrackLastNavigatedView(string view, NavigationParameters navigationParameters)
        {
            _lastNavigationView = view;
            _lastNavigationParameters = navigationParameters;
        }

        /// <summary>
        /// Mirror of the right-arrow handler: it moves to the previous index, so index 4 shows
        /// index 3, and it requires only that the list hold more than one wallpaper.
        /// </summary>
        internal virtual void WallpaperPreviewLeftScrollClickExecute_v1(WallpaperViewModel obj)
        {
            this.LogInfo("Click on left arrow of image " + obj.Name + ".");

            _analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.GalleryModuleEvents.ToString(),
                AnalyticsEventActionNames.OMENGalleryNavigateBackwardClick.ToString(), obj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(false);

            int wallpapersTotalCount_v1 = 0;
            var wldIndex = GetWallpaperIndex_v1(obj, ref wallpapersTotalCount_v1);
            if (wallpapersTotalCount_v1 > 1)
            {
                switch (obj.Section)
                {
                    case "GLOBAL":
                        _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, "PreviewView", ImageDetailsExecute_v1(_commonWallpaperViewModel_v1.WallpapersList[wldIndex - 1], false, Properties.Resources.ChooseWallpaperImage, Visibility.Collapsed, Visibility.Collapsed));
                        break;
                    case "FEATURE_COLLECTION":
                        _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, "PreviewView",
                            ImageDetailsExecute_v1(_commonWallpaperViewModel_v1.WallpapersList[wldIndex - 1], false,
                            Properties.Resources.FeaturedCollections, Visibility.Visible, Visibility.Collapsed));
                        break;
                    default:
                        this.LogError("WallpaperPreviewLeftScrollClickExecute_v1 ID = " + obj.ID + "\t Name = " + obj.Name + "\t Section = " + obj.Section + " FAILED to default case.");
                        break;
                }
            }
        }

        /// <summary>
        /// Trigger when view is loaded.
        /// </summary>
        internal virtual void LoadedExecute_v1()
        {
            OMENEventSource.Log.Info("OmenGallery Loaded");
            ImageGalleryUtility.ResetUnseenWallPaperCount();
            _analyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, AnalyticsConstantsImageGalleryModule.GalleryMainView).ConfigureAwait(false);
            // Login state is refreshed first because the cache update and later view-model
            // conversions depend on it.
            IsUserLoggedIn = ImageGalleryStore_v1.IsUserLoggedIn();
            // The tracking dictionaries are replaced on every load, so downloads started during an
            // earlier load are no longer tracked here.
            _wClient_v1 = new Dictionary<string, (WebClient, DownloadProgressViewModel)>();
            _downloadPathWithId_v1 = new Dictionary<string, string>();

            // Four named-pipe listeners let another process ask for a home page reload, a
            // like-count refresh, or a reload of the featured or global section. Each callback
            // only queues work on the UI dispatcher.
            new SecurePipeServerV2("IXVEVO.Omen.Background.ImageGalleryStrFg", ReceiveMessage_v1).StartServer();
            new SecurePipeServerV2("IXVEVO.Omen.Background.UpdateImageLikeCount", ReceiveMsgToUpdateLikeCount_v1).StartServer();
            new SecurePipeServerV2("IXVEVO.Omen.Background.UpdateFeaturedCollectionSection", ReceiveMsgToUpdateFeaturedCollectionSection_v1).StartServer();
            new SecurePipeServerV2("IXVEVO.Omen.Background.UpdateGlobalWallpaperSection", ReceiveMsgToUpdateGlobalWallpaperSection_v1).StartServer();

            ImageGalleryLastUpdatedUtil.UpdateGalleryCacheFromUI(IsUserLoggedIn);

            // The send is not awaited, so loading continues while the message goes out.
            var client = new SecurePipeClient("IXVEVO.Omen.Foreground.OmenPublishedNewWallpaperCount");
            client.SendMsgAsync(new object());
            // A failure while adding region views is logged and loading goes on with whatever
            // views the region already holds.
            try
            {
                AddRegionsToView();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("Exception in AddRegionsToView - \n" + ex.StackTrace);
            }
            // Grid z-order before the first navigation. LoadViewInControl_v1 opens either the grid
            // or a single wallpaper preview, and both paths record replay state.
            ContentControlZIndex_v1 = 1;
            LoadViewInControl_v1();
            this.LogInfo("OmenGallery Loaded");

            OmenPubSubEventBase<FeatureSeenEvent, string>.Instance.Publish("ImageGalleryControl");

            //Attach events
            _eventAggregator_v1.GetEvent<WallpaperPreviewLeftScrollClick>().Subscribe(WallpaperPreviewLeftScrollClickExecute_v1);
            _eventAggregator_v1.GetEvent<WallpaperPreviewRightScrollClick>().Subscribe(WallpaperPreviewRightScrollClickExecute_v1);
            _eventAggregator_v1.GetEvent<WallpaperBackToMainGrid>().Subscribe(BackToGalleryCommandExecute_v1);
            _eventAggregator_v1.GetEvent<BackToWallpaperSectionEvent>().Subscribe(BackToWallpaperSectionEventExecute_v1);
            _eventAggregator_v1.GetEvent<BackToFeaturedCollectionEvent>().Subscribe(BackToFeaturedCollectionEventExecute_v1);
            _eventAggregator_v1.GetEvent<WallpaperSaveEvent>().Subscribe(SaveWallpaperExecute_v1);
            _eventAggregator_v1.GetEvent<WallpaperApplyEvent>().Subscribe(ApplyWallpaperExecute_v1);
            _eventAggregator_v1.GetEvent<WallpaperLikeEvent>().Subscribe(LikeCommandExecute_V1);
            _eventAggregator_v1.GetEvent<ImageDetailsEvent>().Subscribe(ImagePreviewExecute_v1);
            // Unsubscribing first keeps a single login handler even if load runs twice without an
            // unload in between.
            _eventAggregator_v1.GetEvent<OCCLoginCompletedEvent>().Unsubscribe(LoginCompleted_v1);
            _eventAggregator_v1.GetEvent<OCCLoginCompletedEvent>().Subscribe(LoginCompleted_v1);
            _eventAggregator_v1.GetEvent<WallpaperCollectionClickEvent>().Subscribe(WallpaperCollectionCommandExecute_v1);
            _eventAggregator_v1.GetEvent<GoToFolderEvent>().Subscribe(GoToFolderCommandExecute_v1);
            _eventAggregator_v1.GetEvent<CancelDownloadEvent>().Subscribe(CancelDownloadCommandExecute_v1);
            _eventAggregator_v1.GetEvent<RemoveDownloadEntryEvent>().Subscribe(RemoveDownloadEntryCommandExecute_v1);
            _eventAggregator_v1.GetEvent<NetworkRetryEvent>().Subscribe(NetworkStatusChangedExecute_v1);
            _eventAggregator_v1.GetEvent<WallpaperApplyCancelEvent>().Subscribe(CancelApplyWallpaperDownloadExecute_v1);
            _eventAggregator_v1.GetEvent<DismissLoginPopUp>().Subscribe(CloseLoginDiaglogExecute_v1);
            _eventAggregator_v1.GetEvent<SeeAllWallpapersEvent>().Subscribe(SeeAllWallpapersExecute_v1);
            _eventAggregator_v1.GetEvent<SaveSortingUIChangesEvent>().Subscribe(SaveSortingUIChangesEventExecute_v1);
            _eventAggregator_v1.GetEvent<GalleryKeywordSearchEvent>().Subscribe(GalleryKeywordSearchEventExecute);
            _eventAggregator_v1.GetEvent<GalleryQuitSearchEvent>().Subscribe(GalleryQuitSearchEventExecute);
            _eventAggregator_v1.GetEvent<GalleryBackToSearchResultEvent>().Subscribe(GalleryBackToSearchResultEventExecute);
            _eventAggregator_v1.GetEvent<GalleryBackToFeatureCollectionSearchResultEvent>().Subscribe(GalleryBackToFeatureCollectionSearchResultEventExecute);
            _eventAggregator_v1.GetEvent<WallpaperClickedEvent>().Subscribe(WallpaperClickedCommandExecute_v1);
            _eventAggregator_v1.GetEvent<ToAuthorInfoEvent>().Subscribe(ToAuthorInfoCommandExecute_v1);
            _eventAggregator_v1.GetEvent<GalleryBackToAuthorInfoEvent>().Subscribe(GalleryBackToAuthorInfoEventExecute_v1);

            // Status changes are delivered on the UI thread because the handler navigates and
            // resumes downloads that touch bound collections; the token is kept for unload.
            _subTokenForNetWorkStatusChange_v1 = _statusChangedEvent_v1.Subscribe(() =>
            {
                NetworkStatusChangedExecute_v1();
            }, ThreadOption.UIThread);
            _logoutUtilities_v1.UserLoggedOutEvent += LogoutUtilities_UserLoggedOutEvent_v1;

            // The search bar is shown only when the search toggle is on.
            _eventAggregator_v1.GetEvent<ShowGallerySearchBarEvent>().Publish(SearchFeatureFlag);
            // Runs the connectivity check once now. When online, it replays the view just recorded
            // and restarts paused downloads. When offline, it shows the network error view.
            NetworkStatusChangedExecute_v1();
        }
        /// <summary>
        /// Leaves search mode and reloads, which lands on the home page grid.
        /// </summary>
        internal void GalleryQuitSearchEventExecute()
        {
            GalleryInSearch = false;
            LoadImageGrid_v1();
        }

        /// <summary>
        /// GalleryInSearch is set before the keyword because the keyword setter reloads the grid
        /// right away and must see search mode.
        /// </summary>
        internal void GalleryKeywordSearchEventExecute(string keyword)
        {
            GalleryInSearch = true;
            SearchKeyword = keyword;
            LoadImageGrid_v1();
        }

        /// <summary>
        /// Set by the back-to-results event and used once: LoadImageGrid_v1 passes it with the
        /// search parameters and resets it to false.
        /// </summary>
        private bool IsBack { get; set; } = false;
        internal void GalleryBackToSearchResultEventExecute()
        {
            IsBack = true;
            LoadImageGrid_v1();
        }

        /// <summary>
        /// Reopens the last collection if one is known, then navigates to the view recorded after
        /// that. Once a collection has been reopened, that recorded view is the common wallpapers
        /// view of that collection.
        /// </summary>
        internal void GalleryBackToFeatureCollectionSearchResultEventExecute()
        {
            if(_lastCollectionModel != null)
            {
                WallpaperCollectionCommandExecute_v1(_lastCollectionModel);
            }
            _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, _lastNavigationView, _lastNavigationParameters);
        }

        /// <summary>
        /// Adds every gallery view to the main panel region once per process. The first view added
        /// depends on whether search mode is already on, and the static flag is cleared before
        /// adding so later instances skip this step.
        /// </summary>
        private void AddRegionsToView()
        {
            if (Add_regions_first_time_v1)
            {
                ImageGalleryHomePage = new ImageGalleryHomePageModel();
                SearchResultGridView = new SearchResultGridViewModel();
                SetRegionValue();
                if (!GalleryInSearch)
                {
                    _regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, new ImageGalleryHomePage());
                }
                else
                {
                    _regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, new SearchResultGridView());
                }
                _regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, new CreatorDetailView());                
                _regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, new PreviewView());
                _regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, new ApplyProgressView());
                _regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, new NetworkConnectionErrorView());
                _regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, new CommonWallpapersView());
                _regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, new SpotlightCollectionView());
            }
        }

        /// <summary>
        /// When the wallpaper-details flag is set, it opens the configured wallpaper straight into
        /// a preview without arrows. If the wallpaper is not found or any step throws, it falls
        /// back to the grid.
        /// </summary>
        internal void LoadViewInControl_v1()
        {
            this.LogInfo($"LoadViewInControl_v1 - GalleryShowWallpaperDetails = {ImageGalleryStore.GalleryShowWallpaperDetails}");
            if (ImageGalleryStore.GalleryShowWallpaperDetails)
            {
                try
                {
                    this.LogInfo($"LoadViewInControl_v1 - Trying to load wallpaper - {ImageGalleryConfig.GetOasisWallpaperId()}");
                    var wallpaper = WallpapersRepository_v1.GetWallpaperByID(ImageGalleryConfig.GetOasisWallpaperId());
                    if (wallpaper != null)
                    {
                        _analyticsService.AnaLibTrackEvent?.
                            SetEventAnalytics(AnalyticsEventCategoryNames.GalleryModuleEvents.ToString(), AnalyticsEventActionNames.GalleryMainWallpaperView.ToString(), AnalyticsEventLabelNames.OMENMainWallpaperView.ToString()).SendAsync().ConfigureAwait(false);
                        // The wallpaper is placed in the GLOBAL section, so the back and arrow
                        // handlers treat it like a global wallpaper.
                        var obj = ImageGalleryUtility.ConvertToWallpaperViewModel(wallpaper, IsUserLoggedIn, "GLOBAL", RelatedkeywordType.None, "", true);
                        obj.Section = "GLOBAL";
                        // ImageDetailsExecute_v1 with noNavigation true builds the preview model
                        // and records PreviewView itself; the tracking call here stores the same
                        // pair again before navigating.
                        TrackLastNavigatedView("PreviewView", ImageDetailsExecute_v1(obj, true, "OMEN Wallpapers", Visibility.Collapsed, Visibility.Collapsed));
                        _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, _lastNavigationView, _lastNavigationParameters);
                        this.LogInfo($"LoadViewInControl_v1 - Wallpaper Loaded - {obj.ID} -> {obj.Title}");
                    }
                    else
                    {
                        this.LogInfo($"LoadViewInControl_v1 - Wallpaper Not Found - {ImageGalleryConfig.GetOasisWallpaperId()}");
                        LoadImageGrid_v1();
                    }
                }
                catch (Exception ex)
                {
                    this.LogInfo($"LoadViewInControl_v1 - Failed to load wallpaper - {ImageGalleryConfig.GetOasisWallpaperId()}");
                    this.LogInfo($"LoadViewInControl_v1 - Failed - {ex.StackTrace}");
                    LoadImageGrid_v1();
                }
            }
            else
            {
                LoadImageGrid_v1();
            }
        }

        /// <summary>
        /// Picks the grid to show: search results in search mode, the collection grid when asked,
        /// otherwise the home page. Replay state is recorded even offline, and navigation happens
        /// only online; NetworkStatusChangedExecute_v1 replays the state once the connection
        /// returns.
        /// </summary>
        internal void LoadImageGrid_v1(bool loadCollection = false)
        {
            // A call that arrives while an earlier call is still running on the same stack returns
            // at once.
            if (_inLoadingImageGrid)
                return;

            _inLoadingImageGrid = true;

            this.LogInfo($"LoadImageGrid_v1 loadCollection = {loadCollection}");
            ContentControlZIndex_v1 = 1;
            NavigationParameters nav = new NavigationParameters();

            if (SearchResultGridView == null)
            {
                SearchResultGridView = new SearchResultGridViewModel();
            }
            if (GalleryInSearch)
            {
                nav.Add("DC", SearchResultGridView);
                nav.Add("KEYWORD", SearchKeyword);
                nav.Add("IsBack", IsBack);
                IsBack = false;
                // Default sort is requested unless the user comes back from a preview, so
                // returning keeps the sort they chose.
                if (_lastNavigationView != "PreviewView")
                {
                    nav.Add("IS_DEFAULT_SORT", true);
                }
                TrackLastNavigatedView("SearchResultGridView", nav);

                if (Networking.IsInternetAvailable)
                {
                    _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, _lastNavigationView, _lastNavigationParameters);
                }
            }
            else if (loadCollection)
            {
                nav.Add("DC", ImageGalleryCollectionGridViewModel_v1);
                TrackLastNavigatedView("ImageGalleryHomePage", nav);
                if (Networking.IsInternetAvailable)
                {
                    _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, _lastNavigationView, _lastNavigationParameters);
                }
            }
            else
            {
                nav.Add("DC", ImageGalleryHomePage);
                TrackLastNavigatedView("ImageGalleryHomePage", nav);
                if (Networking.IsInternetAvailable)
                {
                    _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, _lastNavigationView, _lastNavigationParameters);
                }
            }

            _inLoadingImageGrid = false;
        }


        /// <summary>
        /// Marks the user as logged in and tells listeners to switch to logged-in mode and refresh
        /// the wallpaper grids.
        /// </summary>
        internal virtual void LoginCompleted_v1(OccLoginCompletedEventyPayload payload)
        {
            this.LogInfo("User successfully logged in.");
            IsUserLoggedIn = true;
            _eventAggregator_v1.GetEvent<UserLoginChangeEvent>().Publish(true);
            _eventAggregator_v1.GetEvent<WallpapersGridRefreshedEvent>().Publish();
        }
        /// <summary>
        /// Logout handler: it publishes the change first, then updates the local login state.
        /// </summary>
        internal void LogoutUtilities_UserLoggedOutEvent_v1(object sender, EventArgs e)
        {
            _eventAggregator_v1.GetEvent<UserLoginChangeEvent>().Publish(false);
            IsUserLoggedIn = false;
        }

        /// <summary>
        /// Static, so clearing the flag affects every instance.
        /// </summary>
        internal static void SetRegionValue()
        {
            Add_regions_first_time_v1 = false;
        }


        /// <summary>
        /// When online, it replays the last recorded view, restarts downloads left in paused status
        /// and resumes an apply download. When offline, it shows the error view without changing
        /// replay state, so the previous view comes back later.
        /// </summary>
        internal virtual void NetworkStatusChangedExecute_v1()
        {
            if (Networking.IsInternetAvailable)
            {
                this.LogInfo("Internet connection is available.");
                _isInternetON_v1 = true;
                _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, _lastNavigationView, _lastNavigationParameters);
                // Paused is the status the download completion handler writes on error, so this
                // call picks up downloads that failed while connectivity was down.
                ResumeWallpapersDownload_v1(resumePausedItems_v1: true);
                ResumeApplyWallpaper_v1();
            }
            else
            {
                this.LogInfo("Internet connection is not available.");
                _isInternetON_v1 = false;
                _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, "NetworkConnectionErrorView");
            }
        }

        /// <summary>
        /// Bound flag for the download pane expander; applying a wallpaper or opening a preview
        /// collapses it.
        /// </summary>
        public virtual bool DownloadProgressExpander_v1
        {
            get
            {
                return _downloadProgressExpander_v1;
            }
            set
            {
                _downloadProgressExpander_v1 = value;
                RaisePropertyChanged(nameof(DownloadProgressExpander_v1));
            }
        }
        /// <summary>
        /// Save flow: ask for a target file, validate the URL and extension, add a progress entry
        /// at the top, and mark the wallpaper as in progress in the repository. It then starts an
        /// asynchronous download tracked by wallpaper ID. Any exception, including one from the
        /// dialog, is logged.
        /// </summary>
        internal virtual void SaveWallpaperExecute_v1(WallpaperViewModel wallpaperObj_v1)
        {
            DownloadProgressViewModel downloadProgressModel_v1 = null;
            try
            {
                this.LogInfo("Save " + wallpaperObj_v1.Name + " wallpaper.");
                var time_v1 = new Stopwatch();
                time_v1.Start();
                var userFolder_v1 = Environment.GetEnvironmentVariable("USERPROFILE");
                var downloadLocation_v1 = Path.Combine(userFolder_v1, "Downloads");
                string lastUsedPath;

                OmenCommandCenterSettingsProvider.TryGetValueFromSettings<string>("LastSavedPath", out lastUsedPath);
                // Starts in the last folder used, or in the user's Downloads folder when no
                // setting exists.
                var initialSaveLocation = string.IsNullOrEmpty(lastUsedPath) ? downloadLocation_v1 : lastUsedPath;

                string filePath = Path.Combine(initialSaveLocation, wallpaperObj_v1.Title + wallpaperObj_v1.Extension);
                // Suggests a name built from the title and extension that does not collide with an
                // existing file.
                filePath = ImageGalleryUtility.CheckAndGetUniqueFileName(filePath);

                SaveFileDialog saveFileDialog = new SaveFileDialog()
                {
                    InitialDirectory = initialSaveLocation,
                    RestoreDirectory = true,
                    DereferenceLinks = false,
                    Filter = _filter_v1,
                    FileName = Path.GetFileName(filePath),
                    DefaultExt = wallpaperObj_v1.Extension,
                    OverwritePrompt = true
                };

                var dialogShowResult = saveFileDialog.ShowDialog();

                // ShowDialog returns a nullable bool; cancelling or closing the dialog gives false
                // and nothing is saved.
                if (dialogShowResult == true)
                {
                    filePath = saveFileDialog.FileName;

                    // The URL must belong to the gallery base URL and the chosen file must have a
                    // supported type; otherwise only an error is logged.
                    if (ImageGalleryUtility.UrlValidation(wallpaperObj_v1.WallpaperUrl, ImageGalleryStore_v1.ImageGalleryBaseUrl) && ImageGalleryUtility.IsFileTypeSupported(filePath))
                    {
                        downloadProgressModel_v1 = PopulateDownloadProgressModel_v1(wallpaperObj_v1, filePath);
                        ImageProgressBars_v1.Insert(0, downloadProgressModel_v1);
                        WallpapersRepository_v1.UpdateStatus(downloadProgressModel_v1.ID, Wallpaper.WALLPAPER_STATUS_IN_PROGRESS, filePath);
                        Console.WriteLine("\n\n\n #@# Writing to: " + filePath);

                        using (WebClient wc = new WebClient())
                        {
                            // Each progress event updates this entry's percentage and recomputes
                            // the pane average.
                            wc.DownloadProgressChanged += (sender, args) =>
                            {
                                downloadProgressModel_v1.CurrentProgress = (double)args.ProgressPercentage;
                                WallpaperDownloadProgressChanged_v1(sender, args);
                            };
                            // The completion handler is built per download, so it captures this
                            // file, wallpaper, entry and stopwatch.
                            wc.DownloadFileCompleted += WallpaperDownloadFileCompleted_v1(filePath, wallpaperObj_v1, downloadProgressModel_v1, time_v1);
                            wc.DownloadFileAsync(wallpaperObj_v1.WallpaperUrl, SecurityUtil.GetSafeFileName(filePath));
                            _wClient_v1[downloadProgressModel_v1.ID] = (wc, downloadProgressModel_v1);
                        }
                        _downloadPathWithId_v1.Add(downloadProgressModel_v1.ID, saveFileDialog.FileName);
                        // The download button stays disabled until the success handler enables it
                        // again. This relies on a preview having been opened, because
                        // _previewViewModel_v1 is assigned only by ImageDetailsExecute_v1.
                        wallpaperObj_v1.IsDownloadButtonEnabled = false;                        
                        _previewViewModel_v1.IsDownloadButtonEnabled = wallpaperObj_v1.IsDownloadButtonEnabled;                       

                        var saveLocation = Path.GetDirectoryName(saveFileDialog.FileName);
                        // The chosen folder becomes the next initial folder only when it differs
                        // from the stored one.
                        if (lastUsedPath != saveLocation)
                        {
                            OmenCommandCenterSettingsProvider.TrySetValueToSettings("LastSavedPath", saveLocation);
                        }
                    }
                    else
                    {
                        this.LogError("Error while saving wallpaper: File type not supported. File extension: " + wallpaperObj_v1.Extension);
                    }
                }
            }
            catch (Exception ex)
            {

                this.LogError($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while saving wallpaper in local folder. Exception: " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns a handler closed over one download. On cancel it clears the repository status
        /// and leaves the progress list to the cancel handlers. On error it marks the wallpaper
        /// paused with its file path so reconnection can restart it. On success it hands over to
        /// WallpaperDownloadSuccessHandler.
        /// </summary>
        internal virtual AsyncCompletedEventHandler WallpaperDownloadFileCompleted_v1(string fileName_v1, WallpaperViewModel wallpaperModel_v1, DownloadProgressViewModel downloadProgressModelObj_v1, Stopwatch time_v1)
        {
            return (sender, e) =>
            {
                string toastMsg_v1 = string.Empty;
                if (e.Cancelled)
                {
                    Console.WriteLine("\n\n\n #@# Download Cancelled");
                    this.LogInfo($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t {(int)(DateTime.UtcNow - Epoch_v1).TotalSeconds} \t Cancelled downloading image - {wallpaperModel_v1.Title} \t Bytes = {wallpaperModel_v1.Size}");
                    WallpapersRepository_v1.UpdateStatus(downloadProgressModelObj_v1.ID, string.Empty, string.Empty);
                    return;
                }
                if (e.Error != null)
                {
                    this.LogInfo($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t {(int)(DateTime.UtcNow - Epoch_v1).TotalSeconds} \t Failed downloading image - {wallpaperModel_v1.Title} \t Bytes = {wallpaperModel_v1.Size}");
                    WallpapersRepository_v1.UpdateStatus(downloadProgressModelObj_v1.ID, Wallpaper.WALLPAPER_STATUS_PAUSE, downloadProgressModelObj_v1.FilePath);
                    DownloadWallpaperCollectionProgressCommandExecute_v1();
                    // Failures while offline raise no toast; NetworkStatusChangedExecute_v1
                    // restarts paused downloads when connectivity returns.
                    if (_isInternetON_v1)
                    {
                        toastMsg_v1 = Properties.Resources.DownloadFailMsg + " " + wallpaperModel_v1.Title;
                        CommonUtility.SendToast("OMEN Gaming Hub", toastMsg_v1, null, fileName_v1);
                    }
                    return;
                }
                WallpaperDownloadSuccessHandler(fileName_v1, wallpaperModel_v1, downloadProgressModelObj_v1, time_v1);
            };
        }

        /// <summary>
        /// Finishes a save: it reports the elapsed milliseconds to analytics, sets the entry to 100
        /// percent, moves it to the end of the pane list and drops it from tracking. It then stores
        /// the download path, clears the status in the repository, re-enables the preview download
        /// button and shows a toast.
        /// </summary>
        internal virtual void WallpaperDownloadSuccessHandler(string fileName_v1, WallpaperViewModel wallpaperModel_v1, DownloadProgressViewModel downloadProgressModelObj_v1, Stopwatch time_v1)
        {
            string toastMsg_v1 = string.Empty;
            time_v1.Stop();
            var elapsed = time_v1.ElapsedMilliseconds;

            _analyticsService.TrackEvent(Guid.NewGuid().ToString(),
                    AnalyticsEventCategoryNames.GalleryModuleEvents.ToString(),
                    AnalyticsEventActionNames.GalleryImageDownloadSuccessView.ToString(),
                    wallpaperModel_v1.LabelForGAAnalytics(), elapsed, false);

            Console.WriteLine("\n\n\n #@# Download Complete");
            this.LogInfo($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t {(int)(DateTime.UtcNow - Epoch_v1).TotalSeconds} \t Completed downloading image - {wallpaperModel_v1.Title} \t Bytes = {wallpaperModel_v1.Size}");
            toastMsg_v1 = wallpaperModel_v1.Title + " " + Properties.Resources.DownloadSuccessMsg;
            downloadProgressModelObj_v1.CurrentProgress = 100;
            DownloadWallpaperCollectionProgressCommandExecute_v1();
            try
            {
                int index_v1 = ImageProgressBars_v1.IndexOf(downloadProgressModelObj_v1);
                // Moving finished entries to the end keeps running downloads at the top, where new
                // ones are inserted.
                ImageProgressBars_v1.Move(index_v1, ImageProgressBars_v1.Count - 1);                
                wallpaperModel_v1.DownloadPath = fileName_v1;                
            }
            catch (Exception ex)
            {
                this.LogInfo("Exception while working with collections indexes. Exception: " + ex.ToString());
            }
            finally
            {                
                // Tracking is removed in finally so that a failed list move cannot leave a
                // finished download tracked, where cancel-all would later delete the saved file.
                if (_wClient_v1.ContainsKey(downloadProgressModelObj_v1.ID))
                {
                    _wClient_v1.Remove(downloadProgressModelObj_v1.ID);
                    _downloadPathWithId_v1.Remove(downloadProgressModelObj_v1.ID);
                }                
            }

            WallpapersRepository_v1.UpdateDownloadPathByWallpaperId(wallpaperModel_v1.ID, fileName_v1);
            WallpapersRepository_v1.UpdateStatus(downloadProgressModelObj_v1.ID, string.Empty, string.Empty);
			// When no preview model exists at completion, the wallpaper's own button flag is also
			// left as it was.
			if (_previewViewModel_v1 != null)
			{                
				wallpaperModel_v1.IsDownloadButtonEnabled = true;                
				_previewViewModel_v1.IsDownloadButtonEnabled = wallpaperModel_v1.IsDownloadButtonEnabled;  	
			}
			CommonUtility.SendToast("OMEN Gaming Hub", toastMsg_v1, null, fileName_v1);
        }

        /// <summary>
        /// Per-download progress events only trigger a recompute of the pane average; the caller's
        /// lambda has already updated the entry itself.
        /// </summary>
        internal virtual void WallpaperDownloadProgressChanged_v1(object sender, DownloadProgressChangedEventArgs e)
        {            
            DownloadWallpaperCollectionProgressCommandExecute_v1();
        }
        /// <summary>
        /// Opens Explorer with the file selected through the /select switch; paths with an
        /// unsupported type are ignored.
        /// </summary>
        internal void GoToFolderCommandExecute_v1(DownloadProgressViewModel downloadProgressModelObj_v1)
        {
            if (!ImageGalleryUtility.IsFileTypeSupported(downloadProgressModelObj_v1.FilePath))
                return;

            var arg = "/select, " + SecurityUtil.GetSafeFileName(downloadProgressModelObj_v1.FilePath);
            Process.Start(new ProcessStartInfo
            {
                FileName = "explorer.exe",
                Arguments = arg
            });
        }
        /// <summary>
        /// For every tracked download it cancels and disposes the client and deletes the partial
        /// file. It then clears path and status in the repository for all tracked IDs with one call
        /// each, and empties both dictionaries and the whole progress list, completed entries
        /// included.
        /// </summary>
        internal virtual void CancelProgressPaneCommandExecute_v1()
        {
            this.LogInfo("Cancelled progress pane of downloading wallpapers.");
            try
            {
                foreach (var key in _wClient_v1)
                {
                    key.Value.Item1.CancelAsync();
                    key.Value.Item1.Dispose();
                    if (_downloadPathWithId_v1.TryGetValue(key.Key, out string downloadPath_v1) && ImageGalleryUtility.IsFileTypeSupported(downloadPath_v1))
                    {
                        File.Delete(SecurityUtil.GetSafeFileName(downloadPath_v1));
                    }
                }
                // The bulk repository updates run only when at least one download was tracked.
                if (_wClient_v1.Count > 0)
                {
                    WallpapersRepository_v1.UpdateDownloadPathByWallpaperIdList(_wClient_v1.Keys.ToList(), string.Empty);
                    WallpapersRepository_v1.UpdateStatusForIDList(_wClient_v1.Keys.ToList(), string.Empty, string.Empty);
                }
                _wClient_v1.Clear();
                _downloadPathWithId_v1.Clear();
                ImageProgressBars_v1.Clear();
            }
            catch (Exception ex)
            {
                this.LogError($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while Cancelling progress pane of downloading wallpapers. Exception: " + ex.ToString());
            }
        }

        /// <summary>
        /// Acts only on downloads that are still tracked; a finished entry is no longer in
        /// _wClient_v1, so cancelling it changes nothing. The partial file is deleted after the
        /// repository and list are updated.
        /// </summary>
        internal virtual void CancelDownloadCommandExecute_v1(DownloadProgressViewModel downloadProgressModelObj_v1)
        {
            this.LogInfo("Cancelled downloading of in-progress wallpaper " + downloadProgressModelObj_v1.DownloadImageTitle + ".");
            try
            {
                if (_wClient_v1.TryGetValue(downloadProgressModelObj_v1.ID, out (WebClient, DownloadProgressViewModel) wc_v1))
                {
                    wc_v1.Item1.CancelAsync();
                    wc_v1.Item1.Dispose();
                    _wClient_v1.Remove(downloadProgressModelObj_v1.ID);
                    _downloadPathWithId_v1.Remove(downloadProgressModelObj_v1.ID);
                    WallpapersRepository_v1.UpdateDownloadPathByWallpaperId(downloadProgressModelObj_v1.ID, string.Empty);
                    WallpapersRepository_v1.UpdateStatus(downloadProgressModelObj_v1.ID, string.Empty, string.Empty);
                    int index = ImageProgressBars_v1.IndexOf(downloadProgressModelObj_v1);
                    ImageProgressBars_v1.RemoveAt(index);
                    DownloadWallpaperCollectionProgressCommandExecute_v1();

                    if (ImageGalleryUtility.IsFileTypeSupported(SecurityUtil.GetSafeFileName(downloadProgressModelObj_v1.FilePath)))
                    {
                        File.Delete(SecurityUtil.GetSafeFileName(downloadProgressModelObj_v1.FilePath));
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while Cancelling downloading of in-progress wallpaper {downloadProgressModelObj_v1.DownloadImageTitle}. Exception: " + ex.ToString());
            }
        }
        /// <summary>
        /// Removes the entry from the pane only; the file and the repository status are left as
        /// they are.
        /// </summary>
        internal virtual void RemoveDownloadEntryCommandExecute_v1(DownloadProgressViewModel downloadProgressModelObj_v1)
        {
            this.LogInfo("Removed image " + downloadProgressModelObj_v1.DownloadImageTitle + " entry from downloaded image list.");
            try
            {
                int index = ImageProgressBars_v1.IndexOf(downloadProgressModelObj_v1);
                ImageProgressBars_v1.RemoveAt(index);
                DownloadWallpaperCollectionProgressCommandExecute_v1();
            }
            catch (Exception ex)
            {
                this.LogError($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while Removed image {downloadProgressModelObj_v1.DownloadImageTitle} entry from downloaded image list. Exception: " + ex.ToString());
            }
        }

        public virtual double DownloadWallpaperCollectionProgress_v1
        {
            get
            {
                return _downloadWallpaperCollectionProgress_v1;
            }
            set
            {
                _downloadWallpaperCollectionProgress_v1 = value;
                RaisePropertyChanged(nameof(DownloadWallpaperCollectionProgress_v1));
            }
        }
        /// <summary>
        /// Pane progress is the plain mean of the entries' percentages: entries at 100, 50 and 0
        /// give 50. Finished entries count at 100 until they are dismissed.
        /// </summary>
        internal virtual void DownloadWallpaperCollectionProgressCommandExecute_v1()
        {
            var currentProgress_v1 = 0.0;
            for (int i = 0; i < ImageProgressBars_v1.Count; i++)
            {
                DownloadProgressViewModel downloadProgressModel_v1 = ImageProgressBars_v1[i];
                currentProgress_v1 += downloadProgressModel_v1.CurrentProgress;
            }
            DownloadWallpaperCollectionProgress_v1 = currentProgress_v1 / ImageProgressBars_v1.Count;
        }
        /// <summary>
        /// Restarts downloads recorded with a given status: paused when called with true, as on
        /// reconnection, otherwise in progress. Each wallpaper's temporary file is deleted and the
        /// download starts again from zero into that path.
        /// </summary>
        internal virtual void ResumeWallpapersDownload_v1(bool resumePausedItems_v1 = false)
        {
            this.LogInfo("Resume wallpaper dowmload.");
            string status_v1 = (resumePausedItems_v1) ? Wallpaper.WALLPAPER_STATUS_PAUSE : Wallpaper.WALLPAPER_STATUS_IN_PROGRESS;
            var wallpapers_v1 = WallpapersRepository_v1.GetAllWallpapersByStatus(status_v1);
            if (wallpapers_v1.Count > 0)
            {
                try
                {
                    for (int i = 0; i < wallpapers_v1.Count; i++)
                    {
                        var time_v1 = new Stopwatch();
                        time_v1.Start();
                        WallpaperViewModel wallpaperModel_v1 = ImageGalleryUtility.ConvertToWallpaperViewModel(wallpapers_v1[i], IsUserLoggedIn, WallpapersCollectionRepository_v1.GetCollectionNameByID(wallpapers_v1[i].ImageCollectionId), RelatedkeywordType.None, "", true);

                        // A leftover partial file is removed first; if the delete fails, the
                        // failure is logged and the download still starts.
                        if (File.Exists(wallpaperModel_v1.DownloadPathTemp))
                        {
                            try
                            {
                                File.Delete(wallpaperModel_v1.DownloadPathTemp);
                            }
                            catch (Exception ex)
                            {
                                this.LogInfo($"Failed to delete file {wallpaperModel_v1.DownloadPathTemp} with error {ex.Message}");
                            }
                        }

                        DownloadProgressViewModel downloadProgressModel_v1 = PopulateDownloadProgressModel_v1(wallpaperModel_v1, wallpaperModel_v1.DownloadPathTemp);

                        // Runs synchronously on the UI thread because the progress list is bound
                        // to the view, so the loop moves on only after each download has been set
                        // up.
                        OnUIThreadSync(() =>
                        {
                            if (ImageGalleryUtility.UrlValidation(wallpaperModel_v1.WallpaperUrl, ImageGalleryStore_v1.ImageGalleryBaseUrl) && ImageGalleryUtility.IsFileTypeSupported(downloadProgressModel_v1.FilePath))
                            {
                                WebClient wc_v1 = new WebClient();
                                // An older entry with the same ID is replaced, so each wallpaper
                                // appears once in the pane.
                                var res = ImageProgressBars_v1.FirstOrDefault(d => downloadProgressModel_v1.ID == d.ID);
                                if (res != null)
                                {
                                    ImageProgressBars_v1.Remove(res);
                                }
                                ImageProgressBars_v1.Insert(0, downloadProgressModel_v1);
                                wc_v1.DownloadProgressChanged += (sender, args) =>
                                {
                                    downloadProgressModel_v1.CurrentProgress = (double)args.ProgressPercentage;
                                    WallpaperDownloadProgressChanged_v1(sender, args);
                                };
                                wc_v1.DownloadFileCompleted += WallpaperDownloadFileCompleted_v1(downloadProgressModel_v1.FilePath, wallpaperModel_v1, downloadProgressModel_v1, time_v1);
                                wc_v1.DownloadFileAsync(wallpaperModel_v1.WallpaperUrl, SecurityUtil.GetSafeFileName(downloadProgressModel_v1.FilePath));
                                _wClient_v1[downloadProgressModel_v1.ID] = (wc_v1, downloadProgressModel_v1);
                                // Unlike the save flow, an existing path for this ID is kept
                                // instead of being added a second time.
                                if(!_downloadPathWithId_v1.ContainsKey(downloadProgressModel_v1.ID))
                                {
                                    _downloadPathWithId_v1.Add(downloadProgressModel_v1.ID, downloadProgressModel_v1.FilePath);
                                }
                            }
                            else
                            {
                                this.LogError("Error while Resume wallpaper: File type not supported. File extension: " + wallpaperModel_v1.Extension);
                            }
                        }
                        );
                    }
                }
                catch (Exception ex)
                {
                    this.LogError($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while resuming wallpaper download. Exception: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Resumes only the last wallpaper in apply-in-progress status and clears the status of any
        /// earlier ones. With three pending entries, the first two are reset and the third is
        /// applied again.
        /// </summary>
        internal virtual void ResumeApplyWallpaper_v1()
        {
            this.LogInfo("Resume apply wallpaper.");
            var wallpapers_v1 = WallpapersRepository_v1.GetAllWallpapersByStatus(Wallpaper.WALLPAPER_APPLY_DOWNLOAD_STATUS_IN_PROGRESS);
            if (wallpapers_v1.Count > 0)
            {
                try
                {
                    WallpaperViewModel wallpaperModel_v1 = null;
                    wallpaperModel_v1 = ImageGalleryUtility.ConvertToWallpaperViewModel(wallpapers_v1[wallpapers_v1.Count - 1], IsUserLoggedIn, WallpapersCollectionRepository_v1.GetCollectionNameByID(wallpapers_v1[wallpapers_v1.Count - 1].ImageCollectionId), RelatedkeywordType.None, "", true);
                    if (wallpapers_v1.Count > 1)
                    {
                        var ids_v1 = new List<string>();
                        for (int i = 0; i < wallpapers_v1.Count - 1; i++)
                        {
                            var pendingWallpaperModel_v1 = ImageGalleryUtility.ConvertToWallpaperViewModel(wallpapers_v1[i], IsUserLoggedIn, WallpapersCollectionRepository_v1.GetCollectionNameByID(wallpapers_v1[i].ImageCollectionId), RelatedkeywordType.None, "", true);
                            ids_v1.Add(pendingWallpaperModel_v1.ID);
                        }
                        if (ids_v1.Count > 0)
                        {
                            // IDs are deduplicated before the bulk status reset.
                            WallpapersRepository_v1.UpdateStatusForIDList(ids_v1.Distinct().ToList(), string.Empty, string.Empty);
                        }
                    }
                    ApplyWallpaperExecute_v1(wallpaperModel_v1);
                }
                catch (Exception ex)
                {
                    this.LogError($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while resuming wallpaper download. Exception: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Builds a pane entry at zero progress. Each of the three label texts joins a resource
        /// string, a space and the file name, e.g. the Cancel text followed by "sunset.jpg".
        /// </summary>
        internal virtual DownloadProgressViewModel PopulateDownloadProgressModel_v1(WallpaperViewModel wallpaperModelObj_v1, string filePath)
        {
            return new DownloadProgressViewModel
            {
                ID = wallpaperModelObj_v1.ID,
                DownloadImageTitle = wallpaperModelObj_v1.Title,
                DownloadImageTitleTextReader = Path.GetFileName(filePath),
                CurrentProgress = 0.0,
                FilePath = filePath,
                GoToFolderTextReader = string.Format(Properties.Resources.GoToFolder + " " + Path.GetFileName(filePath)),
                RemoveTextReader = string.Format(Properties.Resources.Dismiss + " " + Path.GetFileName(filePath)),
                CancelTextReader = string.Format(Properties.Resources.Cancel + " " + Path.GetFileName(filePath))
            };
        }

        /// <summary>
        /// Shows the apply overlay, then on a worker thread applies the file already at
        /// DownloadPath if its hash matches, or downloads it to Downloads first and then applies
        /// it. In every case the last recorded view is restored on the UI thread.
        /// </summary>
        internal virtual void ApplyWallpaperExecute_v1(WallpaperViewModel wallpaperObj_v1)
        {
            ContentControlZIndex_v1 = 100;
            DownloadProgressExpander_v1 = false;
            _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, "ApplyProgressView");

            Task.Run(async () =>
            {
                try
                {
                    // The hash check avoids downloading again a file already saved with matching
                    // content.
                    if (!ImageGalleryUtility.CheckExistingImageFile(wallpaperObj_v1.DownloadPath, wallpaperObj_v1.WallpaperFileHash))
                    {
                        await SaveImageToDownloadFolder_v1(wallpaperObj_v1).ConfigureAwait(false);
                        this.LogInfo("Save image " + wallpaperObj_v1.Name + " to download folder.");
                    }
                    else
                    {
                        await SetWallpaper_v1(wallpaperObj_v1, wallpaperObj_v1.DownloadPath).ConfigureAwait(false);
                        this.LogInfo("Set image " + wallpaperObj_v1.Name + " as a background.");
                    }

                    var analytics = _analyticsService.AnaLibTrackEvent;
                    analytics?.SetEventAnalytics(
                        AnalyticsEventCategoryNames.GalleryModuleEvents.ToString(),
                        AnalyticsEventActionNames.WallpaperSetAsBackground.ToString(), 
                        wallpaperObj_v1.LabelForGAAnalytics())
                    .SendAsync().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    this.LogError("Exception while DesktopBackgroudExecute_v1(). Exception: " + ex.ToString());
                }
                finally
                {
                    // The finally block returns to the view recorded before the overlay, which is
                    // why ApplyProgressView is never recorded as a replay target.
                    await OnUIThread(() =>
                   {
                       ContentControlZIndex_v1 = 100;
                       DownloadProgressExpander_v1 = false;
                       _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, _lastNavigationView, _lastNavigationParameters);
                   }
                   ).ConfigureAwait(false);
                }
            });
        }
        /// <summary>
        /// Saves into Downloads under a cleaned, unique name and marks apply-in-progress in the
        /// repository so ResumeApplyWallpaper_v1 can restart it. It then downloads the file and
        /// applies it. Validation failures and exceptions are logged, and the wallpaper is not
        /// applied.
        /// </summary>
        internal virtual async Task SaveImageToDownloadFolder_v1(WallpaperViewModel wallpaperModel_v1)
        {
            try
            {
                var userFolder_v1 = Environment.GetEnvironmentVariable("USERPROFILE");
                var downloadLocation_v1 = Path.Combine(userFolder_v1, "Downloads");
                // Splitting on invalid file-name characters and joining the parts removes those
                // characters, e.g. "a:b?c" becomes "abc".
                var fileName_v1 = string.Concat(wallpaperModel_v1.Title.Split(Path.GetInvalidFileNameChars()));
                var filepath_v1 = Path.Combine(downloadLocation_v1, fileName_v1 + wallpaperModel_v1.Extension);
                filepath_v1 = ImageGalleryUtility.CheckAndGetUniqueFileName(filepath_v1);
                if (ImageGalleryUtility.UrlValidation(wallpaperModel_v1.WallpaperUrl, ImageGalleryStore_v1.ImageGalleryBaseUrl) && ImageGalleryUtility.IsFileTypeSupported(filepath_v1))
                {
                    // filepath_v1 is already absolute, and Path.Combine returns its second
                    // argument when that argument is rooted, so DownloadPath becomes filepath_v1.
                    wallpaperModel_v1.DownloadPath = Path.Combine(downloadLocation_v1, filepath_v1);
                    //Update image status in local db.
                    WallpapersRepository_v1.UpdateStatus(wallpaperModel_v1.ID, Wallpaper.WALLPAPER_APPLY_DOWNLOAD_STATUS_IN_PROGRESS, filepath_v1);
                    // Stored so the completion handler, the cancel handler and SetWallpaper_v1
                    // know which wallpaper the shared client serves.
                    _wallpaperModelApplyWallpaper_v1 = wallpaperModel_v1;
                    this.LogInfo(string.Format("Start downloading image for Apply - {0} \t Bytes = {1}", wallpaperModel_v1.Title, wallpaperModel_v1.Size));

                    _wClientForApplyWallpaper_v1 = new WebClient();
                    _wClientForApplyWallpaper_v1.DownloadProgressChanged += ApplyWallpaperDownloadProgressChanged_v1;
                    _wClientForApplyWallpaper_v1.DownloadFileCompleted += ApplyWallpaperDownloadFileComplete_v1;
                    var safeFilePath_v1 = SecurityUtil.GetSafeFileName(filepath_v1);

                    // Awaited, so the wallpaper is set only after the file is complete; a
                    // cancelled or failed download throws and ends in the catch below.
                    await _wClientForApplyWallpaper_v1.DownloadFileTaskAsync(wallpaperModel_v1.WallpaperUrl, safeFilePath_v1);
                    await SetWallpaper_v1(wallpaperModel_v1, filepath_v1).ConfigureAwait(false);
                }
                else
                {
                    this.LogError("Error while save wallpaper to download folder: File type not supported. File extension: " + wallpaperModel_v1.Extension);
                }
            }
            catch (Exception ex)
            {
                this.LogError("Exception while SaveImageToDownloadFolder_v1(). Exception: " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns true only when the file matches the expected hash, personalization is supported
        /// and the system accepts the image. The file is copied into a freshly recreated
        /// OmenAppBackground folder in the app's local storage, because TrySetWallpaperImageAsync
        /// takes files from the app's local folder.
        /// </summary>
        internal virtual async Task<bool> SetWallpaper_v1(WallpaperViewModel wallpaperModel_v1, string fileName_v1)
        {
            bool result_v1 = false;

            try
            {
                if (ImageGalleryUtility.CompareFileHash(SecurityUtil.GetSafeFileName(wallpaperModel_v1.WallpaperFileHash), SecurityUtil.GetSafeFileName(fileName_v1)) && UserProfilePersonalizationSettings.IsSupported())
                {
                    var localFolder_v1 = Windows.Storage.ApplicationData.Current.LocalFolder;
                    //Delete existing wallpaper image file.
                    if (await localFolder_v1.TryGetItemAsync("OmenAppBackground") != null)
                    {
                        //Delete existing wallpaper image file.
                        var existingWallpaperFolder_v1 = await localFolder_v1.GetFolderAsync("OmenAppBackground");
                        // Deleting the whole folder first leaves only the new image in it and lets
                        // CreateFolderAsync below succeed without a name collision.
                        await existingWallpaperFolder_v1.DeleteAsync(Windows.Storage.StorageDeleteOption.PermanentDelete);
                    }

                    var wallpaperFolder_v1 = await localFolder_v1.CreateFolderAsync("OmenAppBackground");
                    byte[] buffer = File.ReadAllBytes(SecurityUtil.GetSafeFileName(fileName_v1));
                    var appDataFileName_v1 = Path.GetFileName(wallpaperModel_v1.DownloadPath);

                    var savedImageFile_v1 = await wallpaperFolder_v1.CreateFileAsync(appDataFileName_v1);
                    await Windows.Storage.FileIO.WriteBytesAsync(savedImageFile_v1, buffer);
                    result_v1 = await UserProfilePersonalizationSettings.Current.TrySetWallpaperImageAsync(savedImageFile_v1);
                    this.LogInfo(string.Format("Desktop background set Result: - {0}", result_v1));

                    // When the transcoding check fails for a PNG, the image is re-encoded as JPEG
                    // next to the copied file and applied again, and that result replaces the
                    // earlier one.
                    if (!ImageGalleryUtility.VerifyTranscodedWallpaper(_isTranscodedWallpaperValid_v1))
                    {
                        var fullFileName = savedImageFile_v1.Path;
                        var newFile = Path.ChangeExtension(fullFileName, ".jpg");
                        this.LogInfo("##BG## full file path: " + fullFileName);
                        var fileInfo_v1 = new FileInfo(appDataFileName_v1);
                        this.LogInfo("##BG## inside 1st if, app data file name: " + appDataFileName_v1);
                        string downloadedFIleExtention = fileInfo_v1.Extension.ToLower();

                        if (!_isTranscodedWallpaperValid_v1 && downloadedFIleExtention == ".png")
                        {//transcode the file 
                            this.LogInfo("##BG## inside main check condition,  file name: " + newFile);
                            ImageGalleryUtility.JpegEncoder(fullFileName, newFile);
                            var fileData = File.ReadAllBytes(newFile);
                            var imageFile_v2 = await Windows.Storage.StorageFile.GetFileFromPathAsync(newFile);
                            this.LogInfo("##BG##  imageFile_v22 path:  " + imageFile_v2.Path);
                            await Windows.Storage.FileIO.WriteBytesAsync(imageFile_v2, fileData);
                            result_v1 = await UserProfilePersonalizationSettings.Current.TrySetWallpaperImageAsync(imageFile_v2);
                            if (ImageGalleryUtility.VerifyTranscodedWallpaper(_isTranscodedWallpaperValid_v1))
                            {
                                this.LogInfo("##BG## cannot apply wallpaper. Transcoded wallpaper size is>20MB. ");
                            }
                            this.LogInfo($"##BG## wallpaper applied succesfully: {result_v1}");
                        }
                    }
                    // Clears the apply status of the wallpaper held in
                    // _wallpaperModelApplyWallpaper_v1.
                    WallpapersRepository_v1.UpdateStatus(_wallpaperModelApplyWallpaper_v1.ID, string.Empty, string.Empty);
                }
            }
            catch (Exception ex)
            {
                this.LogInfo($"Exception while SetWallpaper_v1(). Exception: - {ex}");
                // Any exception yields false; the callers in this class do not act on the returned
                // value.
                result_v1 = false;
            }

            return result_v1;
        }

        //Apply the desktop wallapper - Downlaod progress changed
        private void ApplyWallpaperDownloadProgressChanged_v1(object sender, DownloadProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// On cancel, it clears the apply status and deletes the partial file when the file type is
        /// supported. Otherwise it announces that the apply download completed.
        /// </summary>
        internal virtual void ApplyWallpaperDownloadFileComplete_v1(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                try
                {
                    //Update image status in local db.
                    WallpapersRepository_v1.UpdateStatus(_wallpaperModelApplyWallpaper_v1.ID, string.Empty, string.Empty);

                    if (File.Exists(_wallpaperModelApplyWallpaper_v1.DownloadPath) && ImageGalleryUtility.IsFileTypeSupported(_wallpaperModelApplyWallpaper_v1.DownloadPath))
                    {
                        File.Delete(SecurityUtil.GetSafeFileName(_wallpaperModelApplyWallpaper_v1.DownloadPath));
                    }
                }
                catch (Exception ex)
                {
                    this.LogError("Exception while ApplyWallpaperDownloadFileComplete_v1(). Exception: " + ex.ToString());
                }
            }
            else
            {
                _eventAggregator_v1.GetEvent<WallpaperApplyDownloadCompleteEvent>().Publish();
            }
        }

        /// <summary>
        /// Restores the like state captured before an optimistic update.
        /// </summary>
        private void ResetOriginalLike(WallpaperViewModel wallpaperObj, long originalLikeCount_v1, bool orginalUserLike_v1, bool orignalAnonymousUserLike_v1)
        {
            wallpaperObj.LikeCount = originalLikeCount_v1;
            wallpaperObj.IsUserLiked = orginalUserLike_v1;
            wallpaperObj.IsAnonymousUserLiked = orignalAnonymousUserLike_v1;
        }

        /// <summary>
        /// Optimistic like toggle: the count and liked flag change at once, and a background
        /// service call then returns the authoritative values. A null result or a faulted call
        /// restores the captured values, and both paths re-enable the like button. Users who are
        /// not logged in get the login prompt instead, unless anonymous likes are enabled.
        /// </summary>
        internal void LikeCommandExecute_V1(WallpaperViewModel wallpaperObj)
        {
            this.LogInfo("LikeLog LikeCommandExecute_V1: Start");
            try
            {
                _wallpaperViewModel_v1 = wallpaperObj;
                var enableGalleryAnonymousLike = _featureToggle.ShouldEnableGalleryAnonymousLike();
                if (IsUserLoggedIn || enableGalleryAnonymousLike)
                {
                    var originalLikeCount_v1 = wallpaperObj.LikeCount;
                    var orginalUserLike_v1 = wallpaperObj.IsUserLiked;
                    var orignalAnonymousUserLike_v1 = wallpaperObj.IsAnonymousUserLiked;
                    // IsHighlightLike tells whether the wallpaper is shown as liked, and its
                    // negation is the requested action. For example, a wallpaper that is not
                    // highlighted with 5 likes goes to 6 and sends True.
                    bool isHighlightLike = !wallpaperObj.IsHighlightLike;
                    if (isHighlightLike)
                    {
                        ++wallpaperObj.LikeCount;
                        this.LogInfo($"LikeLog {nameof(LikeCommandExecute_V1)}: Liked image {wallpaperObj.ID}, total like count is {wallpaperObj.LikeCount}.");
                    }
                    else if (wallpaperObj.LikeCount > 0)
                    {
                        // Unliking never takes the count below zero: at 0 it stays 0, but the
                        // request is still sent.
                        --wallpaperObj.LikeCount;
                        this.LogInfo($"LikeLog {nameof(LikeCommandExecute_V1)}: Unliked image {wallpaperObj.ID}, total like count is {wallpaperObj.LikeCount}.");
                    }
                    // Runs on the UI dispatcher after a successful reply: it refreshes the
                    // like-count reader text, passes the new count to the preview and sends
                    // analytics.
                    Action<ImageLikeCountMetadata> successAction = (imageLikes) =>
                    {
                        wallpaperObj.LikeCountTextReader = string.Format(Properties.Resources.LikeCountTextReader, wallpaperObj.Title, wallpaperObj.LikeCount);
                        _eventAggregator_v1.GetEvent<WallpaperPreviewLikeCount>().Publish(wallpaperObj);
                        AnalyticsHelper.SendLikeOperationAnalytics(IsUserLoggedIn, _analyticsService, wallpaperObj);
                    };
                    try
                    {
                        Action<Task<ImageLikeCountMetadata>> onlyOnRanToCompletionAction = delegate (Task<ImageLikeCountMetadata> t)
                        {
                            // This continuation runs only after the task completes, so Result does
                            // not throw here. The server's count and status replace the optimistic
                            // values and are stored in the repository for the matching kind of
                            // user.
                            ImageLikeCountMetadata imageLikeStats = t.Result;
                            if (imageLikeStats != null)
                            {
                                wallpaperObj.LikeCount = imageLikeStats.LikeCount;
                                if (IsUserLoggedIn)
                                {
                                    wallpaperObj.IsUserLiked = imageLikeStats.LikeStatus;
                                    WallpapersRepository_v1.HasUserLikedAndUpdateCount(wallpaperObj.ID, imageLikeStats.LikeStatus, imageLikeStats.LikeCount);
                                }
                                else
                                {
                                    wallpaperObj.IsAnonymousUserLiked = imageLikeStats.LikeStatus;
                                    WallpapersRepository_v1.HasAnonymousUserLikedAndUpdateCount(wallpaperObj.ID, imageLikeStats.LikeStatus, imageLikeStats.LikeCount);
                                }
                                Application.Current.Dispatcher.BeginInvoke(successAction, imageLikeStats);
                                this.LogInfo($"LikeLog {nameof(LikeCommandExecute_V1)}: OnlyOnRanToCompletion, updated total like count is {imageLikeStats.LikeCount}.");
                            }
                            else
                            {
                                ResetOriginalLike(wallpaperObj, originalLikeCount_v1, orginalUserLike_v1, orignalAnonymousUserLike_v1);
                            }
                            wallpaperObj.CanLike = true;
                        };
                        Action<Task<ImageLikeCountMetadata>> onlyOnFaultedAction = delegate (Task<ImageLikeCountMetadata> t)
                        {
                            ResetOriginalLike(wallpaperObj, originalLikeCount_v1, orginalUserLike_v1, orignalAnonymousUserLike_v1);
                            this.LogInfo($"LikeLog {nameof(LikeCommandExecute_V1)}: OnlyOnFaulted, updated total like count is {wallpaperObj.LikeCount}.");
                            wallpaperObj.CanLike = true;
                        }; 
                        Task<ImageLikeCountMetadata> task = null;
                        // Logged-in users toggle the account like; otherwise the anonymous flag is
                        // toggled and the anonymous endpoint is called.
                        if (IsUserLoggedIn)
                        {
                            wallpaperObj.IsUserLiked = !wallpaperObj.IsUserLiked;
                            task = Task.Run(() => { return ImageGalleryService_v1.ImageLikeCount(wallpaperObj.ID, isHighlightLike.ToString()); });
                        }
                        else
                        {
                            wallpaperObj.IsAnonymousUserLiked = !wallpaperObj.IsAnonymousUserLiked;
                            task = Task.Run(() => { return ImageGalleryService_v1.AnonymousImageLikeCount(wallpaperObj.ID, isHighlightLike.ToString()); });
                        }
                        // The two continuations split success from fault; a cancelled task runs
                        // neither.
                        task.ContinueWith(onlyOnRanToCompletionAction, TaskContinuationOptions.OnlyOnRanToCompletion);
                        task.ContinueWith(onlyOnFaultedAction, TaskContinuationOptions.OnlyOnFaulted);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("LikeLog " + nameof(LikeCommandExecute_V1) + ":Image like failed with the exception " + ex.Message);
                    }
                }
                else
                {
                    OmenPubSubEventBase<OCCLoginSelectedEvent, string>.Instance.Publish("NA");
                    this.LogInfo("LikeLog " + nameof(LikeCommandExecute_V1) + ": User is not logged-in to OGH.");
                }
            }
            catch (Exception ex)
            {
                this.LogInfo("Exception Occurred in LikeWallpaperExecute - " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Runs the action inline on the dispatcher thread; otherwise it queues the action and
        /// awaits its completion.
        /// </summary>
        private async Task OnUIThread(Action action)
        {
            if (Application.Current.Dispatcher.Thread == Thread.CurrentThread)
            {
                action();
                return;
            }
            await Application.Current.Dispatcher.BeginInvoke(action);
            return;
        }

        /// <summary>
        /// Synchronous variant: it blocks the calling thread until the dispatcher has run the
        /// action.
        /// </summary>
        private void OnUIThreadSync(Action action)
        {
            if (Application.Current.Dispatcher.Thread == Thread.CurrentThread)
            {
                action();
                return;
            }
            Application.Current.Dispatcher.Invoke(action);
        }
        /// <summary>
        /// Opens the preview. For sections other than FEATURE_COLLECTION it reloads the common
        /// wallpapers list first, so the arrow handlers index the same list the preview counts. The
        /// author name shows only when the preview is opened from the creator page.
        /// </summary>
        internal virtual void ImagePreviewExecute_v1(WallpaperViewModel wallpaperObj_v1)
        {
            var analytics = _analyticsService.AnaLibTrackEvent;
            analytics?.SetEventAnalytics(
                AnalyticsEventCategoryNames.GalleryModuleEvents.ToString(),
                AnalyticsEventActionNames.GalleryModuleLaunchPreview.ToString(),
                wallpaperObj_v1.LabelForGAAnalytics())
            .SendAsync().ConfigureAwait(false);

            string wallpaperSectionTitle = string.Empty;
            var featuredCollectionTitleVisibility = Visibility.Collapsed;
            var authorNameVisibility = Visibility.Collapsed;
            if (wallpaperObj_v1.Section == "FEATURE_COLLECTION")
            {
                wallpaperSectionTitle = Properties.Resources.FeaturedCollections;
                // The collection title shows only for a wallpaper found through a collection
                // search, and not when coming from the creator page.
                featuredCollectionTitleVisibility = (wallpaperObj_v1.SearchedInCollection && _lastNavigationView != "CreatorDetailView") ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                if (_commonWallpaperViewModel_v1 == null)
                {
                    _commonWallpaperViewModel_v1 = new CommonWallpapersViewModel();
                }
                if (wallpaperObj_v1.Section == "GLOBAL")
                {
                    wallpaperSectionTitle = Properties.Resources.ChooseWallpaperImage;
                    _commonWallpaperViewModel_v1.SectionName = "GLOBAL";
                }
                _commonWallpaperViewModel_v1.FeaturedCollectionTitleVisibility = Visibility.Collapsed;
                // The argument is true when the preview is opened from the home page grid.
                _commonWallpaperViewModel_v1.LoadWallpapers(_lastNavigationView == "ImageGalleryHomePage");
                _commonWallpaperViewModel_v1.WallpapersList = new ObservableCollection<WallpaperViewModel>(_commonWallpaperViewModel_v1.WallpapersListTemp);
            }
            if (_lastNavigationView == "CreatorDetailView")
            {
                authorNameVisibility = Visibility.Visible;
            }
            _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, "PreviewView", ImageDetailsExecute_v1(wallpaperObj_v1, false, wallpaperSectionTitle, featuredCollectionTitleVisibility, authorNameVisibility));
        }
        /// <summary>
        /// Records and opens the spotlight collection view for FEATURE_COLLECTION and the common
        /// wallpapers view for any other section, each with default sort.
        /// </summary>
        internal void SeeAllWallpapersExecute_v1(string sectionName)
        {
            if (sectionName == "FEATURE_COLLECTION")
            {
                var spotlightCollectionParam = LoadSeeAllWallpapersDataExecute(sectionName);
                TrackLastNavigatedView("SpotlightCollectionView", spotlightCollectionParam);
                _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, _lastNavigationView, _lastNavigationParameters);
            }
            else
            {
                var commonWallpapersViewParams = LoadSeeAllWallpapersDataExecute(sectionName);
                TrackLastNavigatedView("CommonWallpapersView", commonWallpapersViewParams);
                _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, _lastNavigationView, _lastNavigationParameters);
            }
        }

        /// <summary>
        /// Copies the sort chosen in a view into the store. Only the first dictionary entry is
        /// read: its key is the view name and its value the section. An empty dictionary yields a
        /// null key, which matches no view.
        /// </summary>
        internal void SaveSortingUIChangesEventExecute_v1(Dictionary<string, string> sortingChanges)
        {
            var viewName = sortingChanges.FirstOrDefault().Key;
            var section = sortingChanges.FirstOrDefault().Value;
            if (viewName == "SpotlightCollectionView" && _spotlightCollectionViewModel_v1 != null)
            {
                //Update sorting to latest sorting changes.
                ImageGalleryStore_v1.FeaturedCollectionSortOrder = _spotlightCollectionViewModel_v1.FeaturedCollectionSortOrder;
                ImageGalleryStore_v1.FeaturedCollectionSortColumn = _spotlightCollectionViewModel_v1.FeaturedCollectionSortColumn;
            }
            else if (viewName == "CommonWallpapersView" && _commonWallpaperViewModel_v1 != null)
            {
                // Sections other than GLOBAL and FEATURE_COLLECTION leave the store unchanged.
                switch (section)
                {
                    case "GLOBAL":
                        {
                            ImageGalleryStore_v1.GlobalCollectionSortOrder = _commonWallpaperViewModel_v1.WallpaperSortOrder;
                            ImageGalleryStore_v1.GlobalCollectionSortColumn = _commonWallpaperViewModel_v1.WallpaperSortColumn;
                            break;
                        }
                    case "FEATURE_COLLECTION":
                        {
                            ImageGalleryStore_v1.FeaturedWallpapersSortOrder = _commonWallpaperViewModel_v1.WallpaperSortOrder;
                            ImageGalleryStore_v1.FeaturedWallpapersSortColumn = _commonWallpaperViewModel_v1.WallpaperSortColumn;
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Finds the wallpaper's position in the common wallpapers list by ID and reports the list
        /// size through the ref argument. Without a section it logs and returns 0, leaving the
        /// total untouched; an ID that is not in the list gives -1.
        /// </summary>
        public virtual int GetWallpaperIndex_v1(WallpaperViewModel wallpaperObj_v1, ref int wallpapersTotalCount_v1)
        {
            int wldIndex = 0;
            if (!string.IsNullOrEmpty(wallpaperObj_v1.Section))
            {
                wallpapersTotalCount_v1 = _commonWallpaperViewModel_v1.WallpapersList.Count();
                wldIndex = _commonWallpaperViewModel_v1.WallpapersList.ToList().FindIndex(x => x.ID == wallpaperObj_v1.ID);
            }
            else
            {
                this.LogError("GetWallpaperIndex ID = " + wallpaperObj_v1.ID + "\t Name = " + wallpaperObj_v1.Name + "\t Section = " + wallpaperObj_v1.Section + " FAILED");
            }
            return wldIndex;
        }
        /// <summary>
        /// Builds the preview model and its navigation parameters, records PreviewView as the last
        /// view and raises the overlay. With noNavigation both arrows are hidden; otherwise each
        /// arrow hides at its end of the list or in search mode, so index 0 of 10 hides left and
        /// index 9 hides right.
        /// </summary>
        internal virtual NavigationParameters ImageDetailsExecute_v1(WallpaperViewModel wallpaperObj_v1, bool noNavigation = false, string sectionTitleName = "", Visibility featuredCollectionTitleVisibility = Visibility.Collapsed, Visibility authorNameVisibility = Visibility.Collapsed)
        {
            this.LogInfo("Load image " + wallpaperObj_v1.Name + " details.");
            NavigationParameters nav = new NavigationParameters();
            Tuple<int, int> authorImageSortValues = null;
            // Creator sort values are passed only after a creator page has been opened.
            if (_authorInfoViewModel_v1 != null)
            {
                authorImageSortValues = new Tuple<int, int>(_authorInfoViewModel_v1.AuthorImageSortOrder, _authorInfoViewModel_v1.AuthorImageSortColumn);
            }
            if (noNavigation)
            {
                _previewViewModel_v1 = new PreviewViewModel(wallpaperObj_v1, GalleryInSearch, authorImageSortValues)
                {
                    RightNavigationVisibility = System.Windows.Visibility.Hidden,
                    LeftNavigationVisibility = System.Windows.Visibility.Hidden,
                    FeaturedCollectionTitleVisibility = featuredCollectionTitleVisibility,
                    WallpaperSectionTitle = GalleryInSearch ? Properties.Resources.SearchResults : sectionTitleName
                };
            }
            else
            {
                int wallpapersTotalCount_v1 = 0;
                var wldIndex = GetWallpaperIndex_v1(wallpaperObj_v1, ref wallpapersTotalCount_v1);
                _previewViewModel_v1 = new PreviewViewModel(wallpaperObj_v1, GalleryInSearch, authorImageSortValues)
                {

                    RightNavigationVisibility = (wldIndex >= wallpapersTotalCount_v1 - 1 || GalleryInSearch) ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible,
                    LeftNavigationVisibility = (wldIndex <= 0 || GalleryInSearch) ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible,
                    FeaturedCollectionTitleVisibility = featuredCollectionTitleVisibility,
                    AuthorNameVisibility = authorNameVisibility,
                    WallpaperSectionTitle = GalleryInSearch ? Properties.Resources.SearchResults : sectionTitleName
                };
            }
            nav.Add("DATA_CONTEXT", _previewViewModel_v1);
            // The download button mirrors the wallpaper's flag, so it stays disabled while that
            // wallpaper is being saved.
            _previewViewModel_v1.IsDownloadButtonEnabled = wallpaperObj_v1.IsDownloadButtonEnabled;
            ContentControlZIndex_v1 = 100;
            DownloadProgressExpander_v1 = false;
            TrackLastNavigatedView("PreviewView", nav);
            return nav;
        }
        /// <summary>
        /// Always requests default sort. FEATURE_COLLECTION gets the spotlight collection model;
        /// any other section gets the common model set to that section.
        /// </summary>
        internal virtual NavigationParameters LoadSeeAllWallpapersDataExecute(string sectionName)
        {
            NavigationParameters nav = new NavigationParameters();
            nav.Add("IS_DEFAULT_SORT", true);
            if (sectionName == "FEATURE_COLLECTION")
            {
                if (_spotlightCollectionViewModel_v1 == null)
                {
                    _spotlightCollectionViewModel_v1 = new SpotlightCollectionViewModel();
                }
                _spotlightCollectionViewModel_v1.FromGallerySearch = GalleryInSearch;
                nav.Add("DATA_CONTEXT", _spotlightCollectionViewModel_v1);
            }
            else
            {
                if (_commonWallpaperViewModel_v1 == null)
                {
                    _commonWallpaperViewModel_v1 = new CommonWallpapersViewModel();
                }
                _commonWallpaperViewModel_v1.FromGallerySearch = GalleryInSearch;
                _commonWallpaperViewModel_v1.SectionName = sectionName;
                _commonWallpaperViewModel_v1.FeaturedCollectionTitleVisibility = Visibility.Collapsed;
                nav.Add("DATA_CONTEXT", _commonWallpaperViewModel_v1);
            }
            return nav;
        }
        /// <summary>
        /// Clears tracking and disposes the apply client. Either may be missing if loading has not
        /// run or no apply download was started, because both fields are only assigned there.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls harmless.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _wClient_v1?.Clear();
                    _downloadPathWithId_v1?.Clear();
                    _wClientForApplyWallpaper_v1?.Dispose();
                }
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);            
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Bound z-order, raised to 100 for the preview and apply overlays and lowered to 1 for
        /// grid views.
        /// </summary>
        public virtual int ContentControlZIndex_v1
        {
            get
            {
                return _contentControlZIndex_v1;
            }
            set
            {
                _contentControlZIndex_v1 = value;
                RaisePropertyChanged(nameof(ContentControlZIndex_v1));
            }
        }
        /// <summary>
        /// Opens a collection's wallpapers in the common view, requesting default sort unless the
        /// user returns from a preview. When not coming from the spotlight view, the spotlight
        /// model is prepared first. The final record is CommonWallpapersView, and that is where
        /// navigation goes.
        /// </summary>
        internal virtual void LoadWallpaperFromSpecificCollection_v1(WallpaperCollectionModel wallpaperCollectionModel_v1)
        {
            this.LogInfo("Clicked on " + wallpaperCollectionModel_v1.Name + " collection.");
            var spotlightCollectionParams = new NavigationParameters();
            var commonWallpaperViewModelParams = new NavigationParameters();

            if (_lastNavigationView != "PreviewView")
            {
                commonWallpaperViewModelParams.Add("IS_DEFAULT_SORT", true);
            }

            if (_lastNavigationView != "SpotlightCollectionView")
            {
                if (_spotlightCollectionViewModel_v1 == null)
                {
                    _spotlightCollectionViewModel_v1 = new SpotlightCollectionViewModel();
                }
                if (_lastNavigationView != "PreviewView")
                {
                    // Resets the spotlight sort unless the user returns from a preview.
                    _spotlightCollectionViewModel_v1.LoadDefaultSort();
                }
                _spotlightCollectionViewModel_v1.FromGallerySearch = GalleryInSearch;
                spotlightCollectionParams.Add("DATA_CONTEXT", _spotlightCollectionViewModel_v1);
                TrackLastNavigatedView("SpotlightCollectionView", spotlightCollectionParams);
            }
            if (_commonWallpaperViewModel_v1 == null)
            {
                _commonWallpaperViewModel_v1 = new CommonWallpapersViewModel();
            }
            _commonWallpaperViewModel_v1.FromGallerySearch = GalleryInSearch;
            _commonWallpaperViewModel_v1.SectionName = "FEATURE_COLLECTION";
            _commonWallpaperViewModel_v1.FeaturedCollectionTitleVisibility = Visibility.Visible;
            _commonWallpaperViewModel_v1.WallpaperCollectionModel = wallpaperCollectionModel_v1;
            commonWallpaperViewModelParams.Add("DATA_CONTEXT", _commonWallpaperViewModel_v1);
            TrackLastNavigatedView("CommonWallpapersView", commonWallpaperViewModelParams);
            _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, _lastNavigationView, _lastNavigationParameters);
        }
        /// <summary>
        /// Rebuilds the replay state for the section's list view and navigates to it. GLOBAL also
        /// resets the common model's section name; other sections besides FEATURE_COLLECTION keep
        /// the name the model already had.
        /// </summary>
        public void BackToWallpaperSectionEventExecute_v1(string sectionName)
        {
            if (sectionName == "FEATURE_COLLECTION")
            {
                if (_spotlightCollectionViewModel_v1 == null)
                {
                    _spotlightCollectionViewModel_v1 = new SpotlightCollectionViewModel();
                }
                _spotlightCollectionViewModel_v1.FromGallerySearch = GalleryInSearch;
                var spotlightCollectionParams = new NavigationParameters();
                spotlightCollectionParams.Add("DATA_CONTEXT", _spotlightCollectionViewModel_v1);
                TrackLastNavigatedView("SpotlightCollectionView", spotlightCollectionParams);
            }
            else
            {
                if (_commonWallpaperViewModel_v1 == null)
                {
                    _commonWallpaperViewModel_v1 = new CommonWallpapersViewModel();
                }
                if (sectionName == "GLOBAL")
                {
                    _commonWallpaperViewModel_v1.SectionName = "GLOBAL";
                }
                _commonWallpaperViewModel_v1.FromGallerySearch = GalleryInSearch;
                _commonWallpaperViewModel_v1.FeaturedCollectionTitleVisibility = Visibility.Collapsed;
                var commonWallpaperViewModelParams = new NavigationParameters();
                commonWallpaperViewModelParams.Add("DATA_CONTEXT", _commonWallpaperViewModel_v1);
                TrackLastNavigatedView("CommonWallpapersView", commonWallpaperViewModelParams);
            }
            _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, _lastNavigationView, _lastNavigationParameters);
        }
        /// <summary>
        /// Does nothing until a collection has been opened.
        /// </summary>
        public void BackToFeaturedCollectionEventExecute_v1()
        {
            if (_lastCollectionModel != null)
            {
                WallpaperCollectionCommandExecute_v1(_lastCollectionModel);
            }
        }
        /// <summary>
        /// The collection is remembered after it is opened so the back events can reopen it.
        /// </summary>
        internal virtual void WallpaperCollectionCommandExecute_v1(WallpaperCollectionModel wallpaperCollectionModel_v1)
        {
            LoadWallpaperFromSpecificCollection_v1(wallpaperCollectionModel_v1);
            _lastCollectionModel = wallpaperCollectionModel_v1;
        }
        /// <summary>
        /// Returns to the grid: to the search results while searching, through LoadImageGrid_v1
        /// when a single wallpaper was opened by the details flag, and otherwise to the home page.
        /// Replay state is recorded even offline, so reconnection restores it.
        /// </summary>
        internal virtual void BackToGalleryCommandExecute_v1(string callerId)
        {
            this.LogInfo("Back to gallery from " + callerId + ".");
            ContentControlZIndex_v1 = 1;

            if (GalleryInSearch)
            {
                NavigationParameters nav = new NavigationParameters();
                nav.Add("DC", SearchResultGridView);
                nav.Add("KEYWORD", SearchKeyword);
                TrackLastNavigatedView("SearchResultGridView", nav);
                if (Networking.IsInternetAvailable)
                {
                    _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, _lastNavigationView, _lastNavigationParameters);
                }
            }
            else
            {
                if(ImageGalleryStore.GalleryShowWallpaperDetails)
                {
                    //If Oasis wallpaper is being shown, navigate to main gallery page without oasis wallapper
                    LoadImageGrid_v1();
                }
                else
                {
                    NavigationParameters nav = new NavigationParameters();
                    nav.Add("DC", ImageGalleryHomePage);
                    TrackLastNavigatedView("ImageGalleryHomePage", nav);
                    if (Networking.IsInternetAvailable)
                    {
                        _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, _lastNavigationView, _lastNavigationParameters);
                    }
                }
            }
        }

        /// <summary>
        /// Cancels the apply download only when a file exists at the wallpaper's download path; the
        /// completion handler then clears the status and deletes the file.
        /// </summary>
        internal virtual void CancelApplyWallpaperDownloadExecute_v1()
        {
            this.LogInfo("Cancelled applying background wallpaper.");
            try
            {
                // Relies on an apply having started, because both fields are set only in
                // SaveImageToDownloadFolder_v1; any exception here is logged.
                if (File.Exists(_wallpaperModelApplyWallpaper_v1.DownloadPath))
                {
                    _wClientForApplyWallpaper_v1.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                this.LogError("Exception while CancelApplyWallpaperDownloadExecute_v1(). Exception: " + ex.ToString());
            }
        }

        /// <summary>
        /// When the login prompt is dismissed, re-enables the like button of the last wallpaper
        /// whose like was attempted.
        /// </summary>
        internal virtual void CloseLoginDiaglogExecute_v1()
        {
            if (_wallpaperViewModel_v1 != null)
            {
                _wallpaperViewModel_v1.CanLike = true;
            }
        }
        /// <summary>
        /// Pipe callback for like counts. Like the section callbacks below, it queues work on the
        /// dispatcher and is skipped when this instance has no home page model.
        /// </summary>
        internal virtual void ReceiveMsgToUpdateLikeCount_v1(Object msg)
        {
            if (ImageGalleryHomePage != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(UpdateImageLikeDetails_v1));
            }
        }
        internal virtual void ReceiveMsgToUpdateFeaturedCollectionSection_v1(Object msg)
        {
            if (ImageGalleryHomePage != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(ImageGalleryHomePage.LoadFeaturedCollectionSectionData));
            }
        }

        internal virtual void ReceiveMsgToUpdateGlobalWallpaperSection_v1(Object msg)
        {
            if (ImageGalleryHomePage != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(ImageGalleryHomePage.LoadGlobalWallpaperSectionData));
            }
        }

        /// <summary>
        /// Plain field-backed flag; setting it does not reload the grid, so callers reload
        /// themselves.
        /// </summary>
        public bool GalleryInSearch
        {
            get
            {
                return _galleryInSearch;
            }
            set
            {
                _galleryInSearch = value;
            }
        }

        /// <summary>
        /// Applies the repository's like counts to the home page wallpapers and the three search
        /// result lists; a null dictionary skips the update. It runs only after its pipe handler
        /// has checked for the home page, which AddRegionsToView creates together with
        /// SearchResultGridView.
        /// </summary>
        internal virtual void UpdateImageLikeDetails_v1()
        {
            this.LogInfo($"LikeLog {nameof(UpdateImageLikeDetails_v1)}: Start");
            Dictionary<string, Wallpaper> wallpaperDictionary_v1 = WallpapersRepository_v1.GetWallpapersLikeCountDictionary();
            if (wallpaperDictionary_v1 != null)
            {
                ImageGalleryUtility.UpdateImageLikeDetails(wallpaperDictionary_v1, ImageGalleryHomePage.Wallpapers_v1);
                ImageGalleryUtility.UpdateImageLikeDetails(wallpaperDictionary_v1, SearchResultGridView.TagWallpapers);
                ImageGalleryUtility.UpdateImageLikeDetails(wallpaperDictionary_v1, SearchResultGridView.GameNameWallpapers);
                ImageGalleryUtility.UpdateImageLikeDetails(wallpaperDictionary_v1, SearchResultGridView.WallpaperTitleWallpapers);
            }
        }
        /// <summary>
        /// Rebuilds the local list against the latest data. New IDs are added first; then every
        /// local item is removed and, if still present in the latest data, re-added as a fresh view
        /// model. For example, local A,B and latest B,C give B then C as new view models, with A
        /// dropped.
        /// </summary>
        public virtual void UpdateWallpapers(ObservableCollection<WallpaperViewModel> localWallpapers_v1, List<Wallpaper> latestWallpapers_v1, string collectionName)
        {
            foreach (var latestWallpapersItr_v1 in latestWallpapers_v1)
            {
                if (!localWallpapers_v1.Any(x => x.ID == latestWallpapersItr_v1.ID))
                {
                    localWallpapers_v1.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(latestWallpapersItr_v1, IsUserLoggedIn, collectionName, RelatedkeywordType.None, "", true));
                }
            }
            foreach (var localWallpapersItr_v1 in localWallpapers_v1.ToList())
            {
                var item = latestWallpapers_v1.Find(x => x.ID == localWallpapersItr_v1.ID);
                localWallpapers_v1.Remove(localWallpapersItr_v1);
                if (item != null)
                {
                    localWallpapers_v1.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(item, IsUserLoggedIn, collectionName, RelatedkeywordType.None, "", true));
                }
            }
        }


        /// <summary>
        /// Records the author info and shows the creator view. The recorded view name is the
        /// creator view, so replaying it later returns to the author page.
        /// </summary>
        public virtual void ToAuthorInfoCommandExecute_v1(AuthorInfoViewModel viewModel)
        {
            NavigationParameters nav = new NavigationParameters();
            // Stored for GalleryBackToAuthorInfoEventExecute_v1 and for the sort values every
            // later preview receives.
            _authorInfoViewModel_v1 = viewModel;
            nav.Add("DATA_CONTEXT", viewModel);
            TrackLastNavigatedView("CreatorDetailView", nav);
            // The creator page is recorded even offline, so reconnection opens it.
            if (Networking.IsInternetAvailable)
            {
                _regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V1, "CreatorDetailView", _lastNavigationParameters);
            }
        }

        /// <summary>
        /// Reopens the last creator page; does nothing before one has been opened.
        /// </summary>
        public virtual void GalleryBackToAuthorInfoEventExecute_v1()
        {
            if (_authorInfoViewModel_v1 != null)
            {
                ToAuthorInfoCommandExecute_v1(_authorInfoViewModel_v1);
            }
        }
    }
}
