/*
 * Drives the wallpaper gallery's main panel. It adds the gallery views to one Prism region once
 * per process, then moves between the grid, search results, section lists, collections, creator
 * details and a wallpaper preview by building NavigationParameters. It records the last view and
 * its parameters so back and retry actions can replay them. Loading starts named pipe servers
 * whose messages refresh grid sections or like counts, and subscribes to gallery events on the
 * shared Mediator aggregator; unloading publishes a quit-search event and removes most of those
 * subscriptions. Saving and applying wallpapers go through DownLoadModel, which calls back into
 * this view model while it is loaded. Likes are applied optimistically and then reconciled or
 * rolled back, and uploads are gated on login, a gamer handle and the upload quota.
 */
using IXVEVO.UnifiedLogin.Events.Internal;
using ImageGalleryCommonLib.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using static IXVEVO.Omen.Core.Utilities.Constants;
using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Services;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Models;
using IXVEVO.Omen.Features.Services.Gallery.Module.Properties;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Search;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views.HomeV2;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views.Search;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events;
using IXVEVO.Omen.Features.Services.Notifications.Common;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utility;
using IXVEVO.Omen.Logger;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.ViewModels;
using IXVEVO.UnifiedLogin.Views;
using Microsoft.Toolkit.Uwp.Notifications;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using static IXVEVO.Omen.Features.Services.Gallery.Module.Models.DownloadProgressModel;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.HomeV2
{
	public class ImageGalleryControlViewModelV2 : BindableBase, IDisposable
	{
		private readonly IRegionManager _regionManager;

		/// <summary>
		/// Set from Mediator.EventAggregator rather than the injected aggregator, so gallery events
		/// published elsewhere through the Mediator reach these handlers.
		/// </summary>
		private readonly IEventAggregator _eventAggregator;

		/// <summary>
		/// The injected aggregator, used only for the unified onboarding events (opening the
		/// gamer-handle dialog and reacting when it closes with a save).
		/// </summary>
		private readonly IEventAggregator _ulEventAggregator;

		private readonly IFeatureToggle _featureToggle;

		public ObservableCollection<DownloadProgressViewModel> ImageProgressBars
		{
			get
			{
				return _imageProgressBars;
			}
			set
			{
				_imageProgressBars = value;
				RaisePropertyChanged("ImageProgressBars");
			}
		}

		/// <summary>
		/// Keyed by a string identifier, pairing each WebClient with the progress view model it
		/// reports to; Dispose only clears the map.
		/// </summary>
		internal Dictionary<string, (WebClient _client, DownloadProgressViewModel _progressModel)> _wClient;

		internal Dictionary<string, string> _downloadPathWithId;

		/// <summary>
		/// Client for the apply-wallpaper download; CancelApplyWallpaperDownloadExecute cancels it
		/// and Dispose disposes it.
		/// </summary>
		internal WebClient _wClientForApplyWallpaper;

		internal LoginUtil _loginUtil;

		private WallpapersRepository _wallpapersRepository;

		/// <summary>
		/// The wallpaper last opened in preview; LoadViewInControl reopens it when the store asks
		/// for wallpaper details to be shown.
		/// </summary>
		public WallpaperViewModel _currentPreviewWallpaperObj;

		private bool _downloadProgressExpander;

		private ImageGalleryServiceControl _imageGalleryHttpService;

		internal SubscriptionToken _subTokenForNetWorkStatusChange;

		private double _downloadWallpaperCollectionProgress;

		private readonly IDialogService _dialogService;

		private readonly IAnalyticsService _analyticsService;

		private OmenUserUploadInfo _valvaraUserUploadInfo;

		internal AccountInfo _accountInfo;

		internal WallpaperViewModel _wallpaperModelApplyWallppr;

		internal WallpaperViewModel _wallpaperViewModel;

		private PreviewViewModel _previewViewModel;

		internal CommonWallpapersViewModel _commonWallpaperViewModel;

		internal SpotlightCollectionViewModel _spotlightCollectionViewModel;

		internal ImageGalleryStore _imageGalleryStore;

		internal UploadFailureViewModel _uploadFailureViewModel;

		private ImageLastUpdatedUtil _imageLastUpdatedUtil;

		/// <summary>
		/// Static, so the region views are added to the main panel only by the first instance to
		/// load in the process; SetRegionValue clears it.
		/// </summary>
		internal static bool Add_regions_first_time = true;

		private ObservableCollection<DownloadProgressViewModel> _imageProgressBars = new ObservableCollection<DownloadProgressViewModel>();

		private bool _showProgressBar = true;

		/// <summary>
		/// Resolved once from the Mediator so the same event instance is used for both subscribe
		/// (keeping the token) and unsubscribe.
		/// </summary>
		private readonly NetworkStatusChangedEvent _statusChangedEvent = Mediator.EventAggregator.GetEvent<NetworkStatusChangedEvent>();

		/// <summary>
		/// 1 keeps the content control at its normal layer for grid views; 100 raises it above the
		/// progress pane for the preview and overlays.
		/// </summary>
		private int _contentControlZIndex = 1;

		private string _searchKeyword = string.Empty;

		private readonly ILogoutUtilities _logoutUtilities = LogoutUtilitiesHolder.Instance;

		private SecurePipeClient _pipeClientGalleryNewWallpaperCount;

		/// <summary>
		/// Read from config once at construction; IsMaxUploadQuotaExausted compares the consumed
		/// quota against this value.
		/// </summary>
		private long _maxGalleryUploadLimit;

		/// <summary>
		/// Together with _lastNavigationParameters, this is the navigation target that back, retry
		/// and empty-name RequestNavigateAction calls replay; several methods also read it before
		/// overwriting it to decide on default sorting or visibility.
		/// </summary>
		internal string _lastNavigationView;

		private NavigationParameters _lastNavigationParameters;

		/// <summary>
		/// The featured collection last opened or resolved for a preview; the back-to-collection
		/// events rebuild the collection view from it.
		/// </summary>
		private WallpaperCollectionModel _lastCollectionModel;

		internal AuthorInfoViewModel _authorInfoViewModel;

		/// <summary>
		/// Re-entrancy guard for LoadImageGrid, which can be reached again through the
		/// SearchKeyword setter.
		/// </summary>
		internal bool _inLoadingImageGrid;

		internal bool _disposedValue;

		private bool _galleryInSearch;

		/// <summary>
		/// The eventAggregator parameter is kept only as _ulEventAggregator; analyticsService is
		/// required and also handed to DownLoadModel. The setupEvents parameter is not read here.
		/// </summary>
		public ImageGalleryControlViewModelV2(IRegionManager regionManager, IEventAggregator eventAggregator, IDialogService dialogService, IAnalyticsService analyticsService, IFeatureToggle featureToggle, bool setupEvents = true)
		{
			_featureToggle = featureToggle;
			_dialogService = dialogService;
			_analyticsService = analyticsService ?? throw new ArgumentNullException("analyticsService");
			_regionManager = regionManager;
			_eventAggregator = Mediator.EventAggregator;
			_ulEventAggregator = eventAggregator;
			_wClient = new Dictionary<string, (WebClient, DownloadProgressViewModel)>();
			_downloadPathWithId = new Dictionary<string, string>();
			LoadedCommand = new DelegateCommand(LoadedExecute);
			UnloadedCommand = new DelegateCommand(UnloadedExecute);
			CancelProgressPaneCommand = new DelegateCommand(CancelProgressPaneCommandExecute);
			DownLoadModel.SetAnalyticsService(analyticsService);
			_maxGalleryUploadLimit = ImageGalleryConfig.GetGalleryUploadLimit();

		}

		/// <summary>
		/// Callback given to DownLoadModel. When needModifyExpander is true it raises the content
		/// above the progress pane and collapses the expander. An empty or null view name
		/// re-navigates to the last tracked view with its saved parameters, which lets
		/// DownLoadModel restore the previous screen without knowing which one it was.
		/// </summary>
		private void RequestNavigateAction(bool needModifyExpander, string viewName)
		{
			if (needModifyExpander)
			{
				ContentControlZIndex = 100;
				DownloadProgressExpander = false;
			}
			if (!string.IsNullOrEmpty(viewName))
			{
				_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, viewName);
			}
			else
			{
				_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, _lastNavigationView, _lastNavigationParameters);
			}
		}

		/// <summary>
		/// Copies DownLoadModel's progress state into the bindable properties so their setters
		/// raise change notifications for the view.
		/// </summary>
		private void SetPropertyChanged()
		{
			ImageProgressBars = DownLoadModel.ImageProgressBars;
			ShowProgressBar = DownLoadModel.ShowProgressBar;
			DownloadWallpaperCollectionProgress = DownLoadModel.DownloadWallpaperCollectionProgress;
		}

		/// <summary>
		/// Pipe callback for the gallery foreground message; the reload is queued on the UI
		/// dispatcher because the pipe server invokes this callback itself and the grid's
		/// collections are bound to the UI.
		/// </summary>
		internal virtual void ReceiveMessage(object msg)
		{
			if (ImageGalleryGridView != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(ImageGalleryGridView.LoadHomePageItems));
			}
		}

		/// <summary>
		/// Publishes GalleryQuitSearchEvent before unsubscribing its handler, so this instance
		/// still resets search state and reloads the grid once. It then detaches the DownLoadModel
		/// callbacks so downloads finishing after unload do not navigate or update this view model.
		/// </summary>
		internal virtual void UnloadedExecute()
		{
			_eventAggregator.GetEvent<GalleryQuitSearchEvent>().Publish();
			_eventAggregator.GetEvent<WallpaperPreviewLeftScrollClick>().Unsubscribe(WallpaperPreviewLeftScrollClickExecute);
			_eventAggregator.GetEvent<WallpaperPreviewRightScrollClick>().Unsubscribe(WallpaperPreviewRightScrollClickExecute);
			_eventAggregator.GetEvent<WallpaperBackToMainGrid>().Unsubscribe(BackToGalleryCommandExecute);
			_eventAggregator.GetEvent<BackToWallpaperSectionEvent>().Unsubscribe(BackToWallpaperSectionEventExecute);
			_eventAggregator.GetEvent<BackToFeaturedCollectionEvent>().Unsubscribe(BackToFeaturedCollectionEventExecute);
			_eventAggregator.GetEvent<WallpaperSaveEvent>().Unsubscribe(SaveWallpaperExecute);
			_eventAggregator.GetEvent<WallpaperApplyEvent>().Unsubscribe(ApplyWallpaperExecute);
			_eventAggregator.GetEvent<WallpaperLikeEvent>().Unsubscribe(LikeCommandExecute);
			_eventAggregator.GetEvent<OCCLoginCompletedEvent>().Unsubscribe(LoginCompleted);
			_eventAggregator.GetEvent<ImageDetailsEvent>().Unsubscribe(ImagePreviewExecute);
			_eventAggregator.GetEvent<WallpaperCollectionClickEvent>().Unsubscribe(WallpaperCollectionCommandExecute);
			_eventAggregator.GetEvent<NetworkRetryEvent>().Unsubscribe(NetworkStatusChangedExecute);
			_eventAggregator.GetEvent<WallpaperApplyCancelEvent>().Unsubscribe(CancelApplyWallpaperDownloadExecute);
			_eventAggregator.GetEvent<DismissLoginPopUp>().Unsubscribe(CloseLoginDiaglogExecute);
			_eventAggregator.GetEvent<WallpaperUploadEvent>().Unsubscribe(WallpaperUploadCommandExecute);
			_eventAggregator.GetEvent<SeeAllWallpapersEvent>().Unsubscribe(SeeAllWallpapersExecute);
			_eventAggregator.GetEvent<SaveSortingUIChangesEvent>().Unsubscribe(SaveSortingUIChangesEventExecute);
			_eventAggregator.GetEvent<WallpaperClickedEvent>().Unsubscribe(WallpaperClickedCommandExecute);
			_eventAggregator.GetEvent<ToAuthorInfoEvent>().Unsubscribe(ToAuthorInfoCommandExecute);
			_eventAggregator.GetEvent<GalleryKeywordSearchEvent>().Unsubscribe(GalleryKeywordSearchEventExecute);
			_eventAggregator.GetEvent<GalleryQuitSearchEvent>().Unsubscribe(GalleryQuitSearchEventExecute);
			_eventAggregator.GetEvent<GalleryBackToSearchResultEvent>().Unsubscribe(GalleryBackToSearchResultEventExecute);
			_eventAggregator.GetEvent<GalleryBackToFeatureCollectionSearchResultEvent>().Unsubscribe(GalleryBackToFeatureCollectionSearchResultEventExecute);
			_statusChangedEvent.Unsubscribe(_subTokenForNetWorkStatusChange);
			_logoutUtilities.UserLoggedOutEvent -= LogoutUtilities_UserLoggedOutEvent;
			_eventAggregator.GetEvent<ShowGallerySearchBarEvent>().Publish(false);

			DownLoadModel.RequestNavigateAction = null;
			DownLoadModel.SetPropertyChangedAction = null;
			ImageGalleryGridView?.Unload();
			this.LogInfo("ValvaraGallery Unloaded");
		}

		/// <summary>
		/// Shows the progress bar only while the given wallpaper has an entry in ImageProgressBars,
		/// matched by ID; a null list leaves the flag unchanged.
		/// </summary>
		private void ClearProcessBar(WallpaperViewModel obj)
		{
			if (ImageProgressBars != null)
			{
				if (ImageProgressBars.FirstOrDefault((DownloadProgressViewModel x) => x.ID == obj.ID) == null)
				{
					ShowProgressBarChanged(newValue: false);
				}
				else
				{
					ShowProgressBarChanged(newValue: true);
				}
			}
		}

		private void ShowProgressBarChanged(bool newValue)
		{
			ShowProgressBar = newValue;
		}

		/// <summary>
		/// Moves the preview to the next wallpaper in the common wallpapers list. GetWallpaperIndex
		/// returns -1 when the wallpaper is not in that list, so the next index is then 0 (the
		/// first item). For example, with 5 wallpapers at index 2, the item at index 3 is
		/// previewed.
		/// </summary>
		internal virtual void WallpaperPreviewRightScrollClickExecute(WallpaperViewModel obj)
		{
			_analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.PreviewRightClicked.ToString(), obj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(continueOnCapturedContext: false);
			int wallpapersTotalCount = 0;
			int wallpaperIndex = GetWallpaperIndex(obj, ref wallpapersTotalCount);
			if (wallpapersTotalCount > 1 && wallpaperIndex < wallpapersTotalCount)
			{
				WallpaperViewModel wallpaperObj = _commonWallpaperViewModel.WallpapersList[wallpaperIndex + 1];
				string section = obj.Section;
				// The section picks the title resource for the preview; only FEATURE_COLLECTION
				// shows the featured collection title. An unknown section is logged and no
				// navigation happens, but the progress bar is still updated for the neighbour.
				if (!(section == "COMMUNITY_ARTWORK"))
				{
					if (!(section == "GLOBAL"))
					{
						if (!(section == "FEATURE_COLLECTION"))
						{
							this.LogError("WallpaperPreviewRightScrollClickExecute ID = " + obj.ID + "\t Name = " + obj.Name + "\t Section = " + obj.Section + " FAILED to default case.");
						}
						else
						{
							_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, "PreviewView", ImageDetailsExecute(wallpaperObj, noNavigation: false, Resources.ResourceManager.GetString("FeaturedCollections"), Visibility.Visible));
						}
					}
					else
					{
						_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, "PreviewView", ImageDetailsExecute(wallpaperObj, noNavigation: false, Resources.ResourceManager.GetString("ChooseWallpaperImage")));
					}
				}
				else
				{
					_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, "PreviewView", ImageDetailsExecute(wallpaperObj, noNavigation: false, Resources.ResourceManager.GetString("CommunityArtwork")));
				}
				ClearProcessBar(wallpaperObj);
			}
		}

		/// <summary>
		/// Mirror of the right scroll, previewing the item at index - 1 in the common wallpapers
		/// list. Only the total count is checked here; the preview's LeftNavigationVisibility is
		/// hidden at index 0.
		/// </summary>
		internal virtual void WallpaperPreviewLeftScrollClickExecute(WallpaperViewModel obj)
		{
			_analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.PreviewLeftClicked.ToString(), obj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(continueOnCapturedContext: false);
			int wallpapersTotalCount = 0;
			int wallpaperIndex = GetWallpaperIndex(obj, ref wallpapersTotalCount);
			if (wallpapersTotalCount > 1)
			{
				WallpaperViewModel wallpaperObj = _commonWallpaperViewModel.WallpapersList[wallpaperIndex - 1];
				string section = obj.Section;
				if (!(section == "COMMUNITY_ARTWORK"))
				{
					if (!(section == "GLOBAL"))
					{
						if (!(section == "FEATURE_COLLECTION"))
						{
							this.LogError("WallpaperPreviewLeftScrollClickExecute ID = " + obj.ID + "\t Name = " + obj.Name + "\t Section = " + obj.Section + " FAILED to default case.");
						}
						else
						{
							_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, "PreviewView", ImageDetailsExecute(wallpaperObj, noNavigation: false, Resources.ResourceManager.GetString("FeaturedCollections"), Visibility.Visible));
						}
					}
					else
					{
						_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, "PreviewView", ImageDetailsExecute(wallpaperObj, noNavigation: false, Resources.ResourceManager.GetString("ChooseWallpaperImage")));
					}
				}
				else
				{
					_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, "PreviewView", ImageDetailsExecute(wallpaperObj, noNavigation: false, Resources.ResourceManager.GetString("CommunityArtwork")));
				}
				ClearProcessBar(wallpaperObj);
			}
		}

		/// <summary>
		/// Starts one pipe server per background notification, each bound to a handler that
		/// refreshes a part of the gallery. On the first load in the process, it creates the grid
		/// and search view models and adds the views to the main region. The grid or search result
		/// view goes first, depending on whether a search was active. Afterwards it wires the
		/// DownLoadModel callbacks, syncs progress state, loads the content and subscribes to
		/// network status changes on the UI thread.
		/// </summary>
		internal virtual void LoadedExecute()
		{
			ImageGalleryUtility.ResetUnseenWallPaperCount();
			new SecurePipeServerV2("IXVEVO.Omen.Background.ImageGalleryStrFg", ReceiveMessage).StartServer();
			new SecurePipeServerV2("IXVEVO.Omen.Background.UpdateImageLikeCount", ReceiveMsgToUpdateLikeCount).StartServer();
			new SecurePipeServerV2("IXVEVO.Omen.Background.UpdateArtworkWallpaperSection", ReceiveMsgToUpdateArtworkWallpaperSection).StartServer();
			new SecurePipeServerV2("IXVEVO.Omen.Background.UpdateFeaturedCollectionSection", ReceiveMsgToUpdateFeaturedCollectionSection).StartServer();
			new SecurePipeServerV2("IXVEVO.Omen.Background.UpdateGlobalWallpaperSection", ReceiveMsgToUpdateGlobalWallpaperSection).StartServer();
			if (Add_regions_first_time)
			{
				// Cleared before the views are added, so a second instance skips this block even
				// if adding fails.
				SetRegionValue();
				ImageGalleryGridView = new ImageGalleryGridViewModel();
				SearchResultGridView = new SearchResultGridViewModel();
				if (!GalleryInSearch)
				{
					_regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, new ImageGalleryGridView());
				}
				else
				{
					_regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, new SearchResultGridView());
				}
				_regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, new CreatorDetailView());
				_regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, new PreviewView());
				_regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, new ApplyProgressView());
				_regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, new NetworkConnectionErrorView());
				_regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, new UploadFailureView());
				_regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, new CommonWallpapersView());
				_regionManager.AddToRegion(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, new SpotlightCollectionView());
				// Upload temp files are cleared only on the first load in the process, not on
				// every return to the gallery.
				ClearUploadTempCacheFiles();
			}
			DownLoadModel.RequestNavigateAction = RequestNavigateAction;
			DownLoadModel.SetPropertyChangedAction = SetPropertyChanged;
			SetPropertyChanged();
			LoadedExecuteExt();
			_subTokenForNetWorkStatusChange = _statusChangedEvent.Subscribe(delegate
			{
				NetworkStatusChangedExecute();
			}, ThreadOption.UIThread);
			ShowProgressBarChanged(newValue: true);
		}

		/// <summary>
		/// Refreshes login and cache state, sends an empty message to the background's
		/// new-wallpaper-count pipe, loads the initial view, and subscribes the gallery event
		/// handlers. The network status refresh runs last, so DownLoadModel sees the handlers and
		/// callbacks already in place.
		/// </summary>
		internal void LoadedExecuteExt()
		{
			_analyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, AnalyticsConstantsImageGalleryModule.GalleryMainView).ConfigureAwait(continueOnCapturedContext: false);
			IsUserLoggedIn = imageGalleryStore.IsUserLoggedIn();
			ImageGalleryUtility.LoadUploadnewWallpaper = false;
			ImageGalleryLastUpdatedUtil.UpdateGalleryCacheFromUI(IsUserLoggedIn);
			_pipeClientGalleryNewWallpaperCount = new SecurePipeClient("IXVEVO.Omen.Foreground.OmenPublishedNewWallpaperCount", false, null);
			_pipeClientGalleryNewWallpaperCount.SendMsgAsync(new object());
			ContentControlZIndex = 1;
			LoadViewInControl();
			this.LogInfo("ValvaraGallery Loaded");
			OmenPubSubEventBase<FeatureSeenEvent, string>.Instance.Publish("ImageGalleryControl");
			_eventAggregator.GetEvent<WallpaperPreviewLeftScrollClick>().Subscribe(WallpaperPreviewLeftScrollClickExecute);
			_eventAggregator.GetEvent<WallpaperPreviewRightScrollClick>().Subscribe(WallpaperPreviewRightScrollClickExecute);
			_eventAggregator.GetEvent<WallpaperBackToMainGrid>().Subscribe(BackToGalleryCommandExecute);
			_eventAggregator.GetEvent<BackToWallpaperSectionEvent>().Subscribe(BackToWallpaperSectionEventExecute);
			_eventAggregator.GetEvent<BackToFeaturedCollectionEvent>().Subscribe(BackToFeaturedCollectionEventExecute);
			_eventAggregator.GetEvent<WallpaperSaveEvent>().Subscribe(SaveWallpaperExecute);
			_eventAggregator.GetEvent<WallpaperApplyEvent>().Subscribe(ApplyWallpaperExecute);
			_eventAggregator.GetEvent<WallpaperLikeEvent>().Subscribe(LikeCommandExecute);
			_eventAggregator.GetEvent<WallpaperClickedEvent>().Subscribe(WallpaperClickedCommandExecute);
			_eventAggregator.GetEvent<ToAuthorInfoEvent>().Subscribe(ToAuthorInfoCommandExecute);
			_eventAggregator.GetEvent<ImageDetailsEvent>().Subscribe(ImagePreviewExecute);
			// Unsubscribing first keeps LoginCompleted from being registered twice when the view
			// is loaded again.
			_eventAggregator.GetEvent<OCCLoginCompletedEvent>().Unsubscribe(LoginCompleted);
			_eventAggregator.GetEvent<OCCLoginCompletedEvent>().Subscribe(LoginCompleted);
			_eventAggregator.GetEvent<WallpaperCollectionClickEvent>().Subscribe(WallpaperCollectionCommandExecute);
			_eventAggregator.GetEvent<NetworkRetryEvent>().Subscribe(NetworkStatusChangedExecute);
			_eventAggregator.GetEvent<WallpaperApplyCancelEvent>().Subscribe(CancelApplyWallpaperDownloadExecute);
			_eventAggregator.GetEvent<DismissLoginPopUp>().Subscribe(CloseLoginDiaglogExecute);
			_eventAggregator.GetEvent<WallpaperUploadEvent>().Subscribe(WallpaperUploadCommandExecute);
			_ulEventAggregator.GetEvent<UnifiedOnboardingModalClosedWithSave>().Subscribe(GamerHandleSavedLaunch);
			_eventAggregator.GetEvent<SeeAllWallpapersEvent>().Subscribe(SeeAllWallpapersExecute);
			_eventAggregator.GetEvent<SaveSortingUIChangesEvent>().Subscribe(SaveSortingUIChangesEventExecute);
			_eventAggregator.GetEvent<GalleryKeywordSearchEvent>().Subscribe(GalleryKeywordSearchEventExecute);
			_eventAggregator.GetEvent<GalleryQuitSearchEvent>().Subscribe(GalleryQuitSearchEventExecute);
			_eventAggregator.GetEvent<GalleryBackToSearchResultEvent>().Subscribe(GalleryBackToSearchResultEventExecute);
			_eventAggregator.GetEvent<GalleryBackToFeatureCollectionSearchResultEvent>().Subscribe(GalleryBackToFeatureCollectionSearchResultEventExecute);
			_eventAggregator.GetEvent<GalleryBackToAuthorInfoEvent>().Subscribe(GalleryBackToAuthorInfoEventExecute);

			// This subscription uses a lambda, so it cannot be removed by handler in
			// UnloadedExecute.
			_eventAggregator.GetEvent<GalleryVisitAllWallpapers>().Subscribe(() => wallpapersRepository.VisitAllWallpapers());

			_logoutUtilities.UserLoggedOutEvent += LogoutUtilities_UserLoggedOutEvent;
			// Tells the host whether to show the search bar, based on the gallery search feature
			// toggle; UnloadedExecute publishes false.
			_eventAggregator.GetEvent<ShowGallerySearchBarEvent>().Publish(SearchFeatureFlag);
			NetworkStatusChangedExecute();

		}

		internal void GalleryQuitSearchEventExecute()
		{
			GalleryInSearch = false;
			LoadImageGrid();
		}

		/// <summary>
		/// GalleryInSearch is set before SearchKeyword because the SearchKeyword setter itself
		/// calls LoadImageGrid, which must take the search branch. LoadImageGrid then runs a second
		/// time from this method.
		/// </summary>
		internal void GalleryKeywordSearchEventExecute(string keyword)
		{
			GalleryInSearch = true;
			SearchKeyword = keyword;
			LoadImageGrid();
		}

		/// <summary>
		/// One-shot flag: the next search-branch LoadImageGrid passes it as the IsBack parameter,
		/// then resets it to false.
		/// </summary>
		private bool IsBack
		{
			get;
			set;
		}

		/// <summary>
		/// Marks the reload as a return to search results so the search view can restore its state
		/// rather than start over.
		/// </summary>
		internal void GalleryBackToSearchResultEventExecute()
		{
			IsBack = true;
			LoadImageGrid();
		}

		/// <summary>
		/// WallpaperCollectionCommandExecute already navigates to the collection view, and the call
		/// below navigates again to the last tracked view. With no remembered collection, only that
		/// replay happens.
		/// </summary>
		internal void GalleryBackToFeatureCollectionSearchResultEventExecute()
		{
			if (_lastCollectionModel != null)
			{
				WallpaperCollectionCommandExecute(_lastCollectionModel);
			}

			_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, _lastNavigationView, _lastNavigationParameters);
		}

		/// <summary>
		/// Deletes the files directly inside the gallery temp directory; subdirectories are left
		/// alone. An exception from Delete is not caught here and stops the remaining deletions.
		/// </summary>
		internal void ClearUploadTempCacheFiles()
		{
			string galleryCacheTempDirPath = ImageGalleryUtility.GetGalleryCacheTempDirPath();
			DirectoryInfo directoryInfo = new DirectoryInfo(galleryCacheTempDirPath);
			this.LogInfo("#tempDir# Inside ClearUploadTempCacheFiles, directory path: " + galleryCacheTempDirPath + " ");
			if (Directory.Exists(galleryCacheTempDirPath) && directoryInfo.GetFiles() != null)
			{
				FileInfo[] files = directoryInfo.EnumerateFiles().ToArray();
				foreach (FileInfo fileInfo in files)
				{
					fileInfo.Delete();
				}
			}
		}

		/// <summary>
		/// When the store flags that wallpaper details should be shown, it opens the remembered
		/// wallpaper in preview. A null wallpaper or any exception while opening falls back to the
		/// main grid.
		/// </summary>
		internal void LoadViewInControl()
		{
			this.LogInfo(string.Format("LoadViewInControl - GalleryShowWallpaperDetails = {0}", ImageGalleryStore.GalleryShowWallpaperDetails));
			if (ImageGalleryStore.GalleryShowWallpaperDetails)
			{
				try
				{
					this.LogInfo("LoadViewInControl - Trying to load wallpaper - " + _currentPreviewWallpaperObj?.ID);
					WallpaperViewModel wallpaperViewModel = _currentPreviewWallpaperObj;
					if (wallpaperViewModel != null)
					{
						_analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.OpenWallpaperFromOCC.ToString(), AnalyticsEventLabelNames.Versioned.ToString()).SendAsync().ConfigureAwait(continueOnCapturedContext: false);
						ImagePreviewExecute(wallpaperViewModel);
						this.LogInfo("LoadViewInControl - Wallpaper Loaded - " + wallpaperViewModel.ID + " -> " + wallpaperViewModel.Title);
					}
					else
					{
						this.LogInfo("LoadViewInControl - Wallpaper Not Found- " + ImageGalleryConfig.GetOasisWallpaperId());
						LoadImageGrid();
					}
					return;
				}
				catch (Exception ex)
				{
					this.LogInfo("LoadViewInControl - Failed to load wallpaper - " + ImageGalleryConfig.GetOasisWallpaperId());
					this.LogInfo("LoadViewInControl - Failed - " + ex.StackTrace);
					LoadImageGrid();
					return;
				}
			}
			LoadImageGrid();
		}

		internal void TrackLastNavigatedView(string view, NavigationParameters navigationParameters)
		{
			_lastNavigationView = view;
			_lastNavigationParameters = navigationParameters;
		}

		/// <summary>
		/// Chooses among three targets: search results when searching, the collection grid when
		/// loadCollection is true, or the main grid otherwise. Each target is recorded as the last
		/// view even when offline, and navigation only happens with internet available. The
		/// recorded target lets a later retry or empty-name RequestNavigateAction show it once the
		/// connection returns.
		/// </summary>
		internal void LoadImageGrid(bool loadCollection = false)
		{
			if (_inLoadingImageGrid)
			{
				return;
			}
			_inLoadingImageGrid = true;

			this.LogInfo($"LoadImageGrid loadCollection = {loadCollection}");
			ContentControlZIndex = 1;
			NavigationParameters navigationParameters = new NavigationParameters();
			if (SearchResultGridView == null)
			{
				SearchResultGridView = new SearchResultGridViewModel();
			}
			if (GalleryInSearch)
			{
				navigationParameters.Add("DC", SearchResultGridView);
				navigationParameters.Add("KEYWORD", SearchKeyword);
				navigationParameters.Add("IsBack", IsBack);
				IsBack = false;
				// Checked before TrackLastNavigatedView overwrites the last view. Coming back from
				// a preview keeps the user's sort, while any other entry requests the default
				// sort.
				if (this._lastNavigationView != "PreviewView")
				{
					navigationParameters.Add("IS_DEFAULT_SORT", true);
				}
				TrackLastNavigatedView("SearchResultGridView", navigationParameters);
				if (IXVEVO.Omen.Core.Utilities.Networking.IsInternetAvailable)
				{
					_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, _lastNavigationView, _lastNavigationParameters);
				}
			}
			else if (loadCollection)
			{
				navigationParameters.Add("DC", ImageGalleryCollectionGridViewModel);
				TrackLastNavigatedView("ImageGalleryGridView", navigationParameters);
				if (IXVEVO.Omen.Core.Utilities.Networking.IsInternetAvailable)
				{
					_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, _lastNavigationView, _lastNavigationParameters);
				}
			}
			else
			{
				navigationParameters.Add("DC", ImageGalleryGridView);
				TrackLastNavigatedView("ImageGalleryGridView", navigationParameters);
				if (IXVEVO.Omen.Core.Utilities.Networking.IsInternetAvailable)
				{
					_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, _lastNavigationView, _lastNavigationParameters);
				}
			}
			_inLoadingImageGrid = false;
		}

		/// <summary>
		/// Marks the user as logged in and asks listeners to refresh the grid so like states
		/// reflect the account.
		/// </summary>
		internal virtual void LoginCompleted(OccLoginCompletedEventyPayload payload)
		{
			this.LogInfo("User successfully logged in.");
			IsUserLoggedIn = true;
			_eventAggregator.GetEvent<UserLoginChangeEvent>().Publish(true);
			_eventAggregator.GetEvent<WallpapersGridRefreshedEvent>().Publish();
		}

		internal void LogoutUtilities_UserLoggedOutEvent(object sender, EventArgs e)
		{
			IsUserLoggedIn = false;
			_eventAggregator.GetEvent<UserLoginChangeEvent>().Publish(false);
		}

		/// <summary>
		/// Static so the flag is shared across instances; called during the first load, before the
		/// region views are added.
		/// </summary>
		internal static void SetRegionValue()
		{
			Add_regions_first_time = false;
		}

		/// <summary>
		/// Forwarded to DownLoadModel on load, on network status changes and on the retry event.
		/// </summary>
		internal virtual void NetworkStatusChangedExecute()
		{
			DownLoadModel.NetworkStatusChanged();
		}

		public virtual bool DownloadProgressExpander
		{
			get
			{
				return _downloadProgressExpander;
			}
			set
			{
				_downloadProgressExpander = value;
				RaisePropertyChanged("DownloadProgressExpander");
			}
		}

		/// <summary>
		/// Reads the limit from config again each call; unlike the constructor, it does not update
		/// _maxGalleryUploadLimit.
		/// </summary>
		internal long GetMaxGalleryUploadLimitData()
		{
			return ImageGalleryConfig.GetGalleryUploadLimit();
		}

		public long MaxGalleryUploadLimit
		{
			get
			{
				return _maxGalleryUploadLimit;
			}
			set
			{
				_maxGalleryUploadLimit = value;
			}
		}

		internal virtual void SaveWallpaperExecute(WallpaperViewModel wallpaperObj)
		{
			DownLoadModel.SaveWallpaperExecute(wallpaperObj);
		}

		internal virtual void CancelProgressPaneCommandExecute()
		{
			DownLoadModel.CancelProgressPaneCommandExecute();
		}

		public virtual double DownloadWallpaperCollectionProgress
		{
			get
			{
				return _downloadWallpaperCollectionProgress;
			}
			set
			{
				_downloadWallpaperCollectionProgress = value;
				RaisePropertyChanged("DownloadWallpaperCollectionProgress");
			}
		}

		public virtual bool ShowProgressBar
		{
			get
			{
				return _showProgressBar;
			}
			set
			{
				_showProgressBar = value;
				RaisePropertyChanged("ShowProgressBar");
			}
		}

		/// <summary>
		/// Each access queries LoginUtil for the consumed quota and replaces the cached object with
		/// the result, so the placeholder created for a null field is overwritten at once.
		/// </summary>
		internal virtual OmenUserUploadInfo valvaraUserUploadInfo
		{
			get
			{
				if (_valvaraUserUploadInfo == null)
				{
					_valvaraUserUploadInfo = new OmenUserUploadInfo();
				}
				_valvaraUserUploadInfo = loginUtil.GetUserConsumedQuotaDetails();
				return _valvaraUserUploadInfo;
			}
		}

		/// <summary>
		/// If the quota info is null, the lifted comparison of null against a long yields false, so
		/// the quota counts as not exhausted.
		/// </summary>
		public virtual bool IsMaxUploadQuotaExausted => valvaraUserUploadInfo?.uploadConsumedQuota >= _maxGalleryUploadLimit;

		public string UploadExceededSizeLimitText => string.Format(Resources.UploadExceededSizeLimitText, ImageGalleryUploadUtil.GetGalleryUploadLimitInGB());

		public DelegateCommand LoadedCommand { get; set; }

		public DelegateCommand UnloadedCommand { get; set; }

		public DelegateCommand CancelProgressPaneCommand { get; set; }

		internal virtual void ApplyWallpaperExecute(WallpaperViewModel wallpaperObj)
		{
			DownLoadModel.ApplyWallpaperExecute(wallpaperObj);
		}

		internal virtual ImageGalleryStore imageGalleryStore
		{
			get
			{
				if (_imageGalleryStore == null)
				{
					_imageGalleryStore = new ImageGalleryStore();
				}
				return _imageGalleryStore;
			}
		}

		internal virtual void WallpaperClickedCommandExecute(WallpaperViewModel wallpaperObj)
		{
			wallpapersRepository.UserClickedUpdate(wallpaperObj.ID);
		}

		internal virtual LoginUtil loginUtil
		{
			get
			{
				if (_loginUtil == null)
				{
					_loginUtil = new LoginUtil();
				}
				return _loginUtil;
			}
		}

		/// <summary>
		/// Restores the three like-related values captured before an optimistic update.
		/// </summary>
		private void ResetOriginalLike(WallpaperViewModel wallpaperObj, long originalLikeCount_v1, bool orginalUserLike_v1, bool orignalAnonymousUserLike_v1)
		{
			wallpaperObj.LikeCount = originalLikeCount_v1;
			wallpaperObj.IsUserLiked = orginalUserLike_v1;
			wallpaperObj.IsAnonymousUserLiked = orignalAnonymousUserLike_v1;
		}

		/// <summary>
		/// Updates the like optimistically, then calls the service on a background task.
		/// isHighlightLike is the new desired state: true likes (count + 1), false unlikes (count -
		/// 1, never below 0). For example, with 10 likes, the count shows 11 at once; a server
		/// reply of 12 replaces it, while a fault or null reply restores 10. Without login or the
		/// anonymous-like toggle, it publishes the login prompt instead.
		/// </summary>
		internal virtual void LikeCommandExecute(WallpaperViewModel wallpaperObj)
		{
			this.LogInfo("LikeLog LikeCommandExecute: Start");
			try
			{
				_wallpaperViewModel = wallpaperObj;
				bool flag = _featureToggle.ShouldEnableGalleryAnonymousLike();
				if (IsUserLoggedIn || flag)
				{
					long originalLikeCount_v = wallpaperObj.LikeCount;
					bool orginalUserLike_v = wallpaperObj.IsUserLiked;
					bool orignalAnonymousUserLike_v = wallpaperObj.IsAnonymousUserLiked;
					bool isHighlightLike = !wallpaperObj.IsHighlightLike;
					if (isHighlightLike)
					{
						wallpaperObj.LikeCount++;
						this.LogInfo($"LikeLog {"LikeCommandExecute"}: Liked image {wallpaperObj.ID}, total like count is {wallpaperObj.LikeCount}.");
					}
					else if (wallpaperObj.LikeCount > 0)
					{
						wallpaperObj.LikeCount--;
						this.LogInfo($"LikeLog {"LikeCommandExecute"}: Unliked image {wallpaperObj.ID}, total like count is {wallpaperObj.LikeCount}.");
					}
					// Queued on the UI dispatcher after a successful reply. It refreshes the
					// screen-reader text, tells the preview the count changed and sends like
					// analytics.
					Action<ImageLikeCountMetadata> successAction = delegate(ImageLikeCountMetadata imageLikes)
					{
						wallpaperObj.LikeCountTextReader = string.Format(Resources.LikeCountTextReader, wallpaperObj.Title, wallpaperObj.LikeCount);
						_eventAggregator.GetEvent<WallpaperPreviewLikeCount>().Publish(wallpaperObj);
						AnalyticsHelper.SendLikeOperationAnalytics(IsUserLoggedIn, _analyticsService, wallpaperObj);
					};
					try
					{
						// On a non-null reply, it takes the server's count and like status and
						// writes them to the local repository under the login or anonymous flag.
						// Either way, liking is re-enabled.
						Action<Task<ImageLikeCountMetadata>> continuationFunctionRanToCompletion = delegate(Task<ImageLikeCountMetadata> t)
						{
							ImageLikeCountMetadata result = t.Result;
							if (result != null)
							{
								wallpaperObj.LikeCount = result.LikeCount;
								if (IsUserLoggedIn)
								{
									wallpaperObj.IsUserLiked = result.LikeStatus;
									wallpapersRepository.HasUserLikedAndUpdateCount(wallpaperObj.ID, result.LikeStatus, result.LikeCount);
								}
								else
								{
									wallpaperObj.IsAnonymousUserLiked = result.LikeStatus;
									wallpapersRepository.HasAnonymousUserLikedAndUpdateCount(wallpaperObj.ID, result.LikeStatus, result.LikeCount);
								}
								Application.Current.Dispatcher.BeginInvoke(successAction, result);
								this.LogInfo($"LikeLog {"LikeCommandExecute"}: OnlyOnRanToCompletion, updated total like count is {result.LikeCount}.");
							}
							else
							{
								ResetOriginalLike(wallpaperObj, originalLikeCount_v, orginalUserLike_v, orignalAnonymousUserLike_v);
							}
							wallpaperObj.CanLike = true;
						};
						Action<Task<ImageLikeCountMetadata>> continuationAction = delegate
						{
							ResetOriginalLike(wallpaperObj, originalLikeCount_v, orginalUserLike_v, orignalAnonymousUserLike_v);
							this.LogInfo($"LikeLog {"LikeCommandExecute"}: OnlyOnFaulted, updated total like count is {wallpaperObj.LikeCount}.");
							wallpaperObj.CanLike = true;
						};
						Task<ImageLikeCountMetadata> task = null;
						// The liked flag and the service endpoint follow the login state:
						// logged-in likes go to the account, otherwise the anonymous variant is
						// used. The desired state is sent as a bool string.
						if (IsUserLoggedIn)
						{
							wallpaperObj.IsUserLiked = !wallpaperObj.IsHighlightLike;
							task = Task.Run(() => imageGalleryService.ImageLikeCount(wallpaperObj.ID, isHighlightLike.ToString()));
						}
						else
						{
							wallpaperObj.IsAnonymousUserLiked = !wallpaperObj.IsHighlightLike;
							task = Task.Run(() => imageGalleryService.AnonymousImageLikeCount(wallpaperObj.ID, isHighlightLike.ToString()));
						}
						task.ContinueWith(continuationFunctionRanToCompletion, TaskContinuationOptions.OnlyOnRanToCompletion);
						task.ContinueWith(continuationAction, TaskContinuationOptions.OnlyOnFaulted);
					}
					catch (Exception ex)
					{
						Console.WriteLine("LikeLog LikeCommandExecute:Image like failed with the exception " + ex.Message);
					}
				}
				else
				{
					OmenPubSubEventBase<OCCLoginSelectedEvent, string>.Instance.Publish("NA");
					this.LogInfo("LikeLog LikeCommandExecute: User is not logged-in to OGH.");
				}
			}
			catch (Exception ex2)
			{
				this.LogInfo("Exception Occurred in LikeWallpaperExecute - " + ex2.StackTrace);
			}
		}

		/// <summary>
		/// Opens the preview for a wallpaper and prepares the list that the left and right arrows
		/// walk. A featured-collection wallpaper resolves its collection from the repository when
		/// the common list is not already bound to that collection ID. Otherwise the common list is
		/// loaded for COMMUNITY_ARTWORK or, for any other section, GLOBAL.
		/// </summary>
		internal virtual void ImagePreviewExecute(WallpaperViewModel wallpaperObj)
		{
			_analyticsService.AnaLibTrackEvent?.SetEventAnalytics(AnalyticsEventCategoryNames.Gallery.ToString(), AnalyticsEventActionNames.PreviewClicked.ToString(), wallpaperObj.LabelForGAAnalytics()).SendAsync().ConfigureAwait(continueOnCapturedContext: false);
			string empty = string.Empty;
			Visibility visibility = Visibility.Collapsed;
			Visibility authorNameVisibility = Visibility.Collapsed;
			_currentPreviewWallpaperObj = wallpaperObj;
			ClearProcessBar(wallpaperObj);
			if (wallpaperObj.Section == "FEATURE_COLLECTION")
			{
				empty = Resources.FeaturedCollections;
				// The featured collection title shows only for wallpapers found by searching
				// inside a collection and not opened from the creator details view.
				visibility = ((!wallpaperObj.SearchedInCollection || !(_lastNavigationView != "CreatorDetailView")) ? Visibility.Collapsed : Visibility.Visible);

				if (_commonWallpaperViewModel == null ||
					_commonWallpaperViewModel.WallpaperCollectionModel == null ||
					_commonWallpaperViewModel.WallpaperCollectionModel.ImageCollectionID != wallpaperObj.ImageCollectionId)
				{
					NavigationParameters navigationParameters = new NavigationParameters();
					WallpaperCollection wallpaperCollectionByID = new WallpapersCollectionRepository(true, false).GetWallpaperCollectionByID(wallpaperObj.ImageCollectionId);

					if (wallpaperCollectionByID != null)
					{
						List<WallpaperCollection> imageCollectionList = new List<WallpaperCollection>() { wallpaperCollectionByID };
						List<WallpaperCollectionModel> list = ImageGalleryUtility.WallpaperCollectionModelConvertor(imageCollectionList);
						if (list.Count > 0)
						{
							WallpaperCollectionModel wallpaperCollectionModel = list[0];
							_lastCollectionModel = wallpaperCollectionModel;
							wallpaperObj.ImageCollectionName = wallpaperCollectionModel.Name;
							if (_commonWallpaperViewModel == null)
							{
								_commonWallpaperViewModel = new CommonWallpapersViewModel();
							}
							_commonWallpaperViewModel.FromGallerySearch = GalleryInSearch;
							_commonWallpaperViewModel.SectionName = "FEATURE_COLLECTION";
							_commonWallpaperViewModel.FeaturedCollectionTitleVisibility = Visibility.Visible;
							_commonWallpaperViewModel.WallpaperCollectionModel = wallpaperCollectionModel;
							navigationParameters.Add("DATA_CONTEXT", _commonWallpaperViewModel);
							// Records the collection view, but ImageDetailsExecute below records
							// PreviewView right after. This also means the author name check
							// further down no longer sees CreatorDetailView when this branch ran.
							TrackLastNavigatedView("CommonWallpapersView", navigationParameters);
						}
					}
				}
			}
			else
			{
				if (_commonWallpaperViewModel == null)
				{
					_commonWallpaperViewModel = new CommonWallpapersViewModel();
				}
				if (wallpaperObj.Section == "COMMUNITY_ARTWORK")
				{
					empty = Resources.CommunityArtwork;
					_commonWallpaperViewModel.SectionName = "COMMUNITY_ARTWORK";
				}
				else
				{
					empty = Resources.ChooseWallpaperImage;
					_commonWallpaperViewModel.SectionName = "GLOBAL";
				}
				_commonWallpaperViewModel.FromGallerySearch = GalleryInSearch;
				_commonWallpaperViewModel.FeaturedCollectionTitleVisibility = Visibility.Collapsed;
				// The argument tells the list whether the preview was opened from the main grid.
				// WallpapersList is then rebuilt from the loaded temp list so GetWallpaperIndex
				// can find the wallpaper for the arrows.
				_commonWallpaperViewModel.LoadWallpapers(_lastNavigationView == "ImageGalleryGridView");
				_commonWallpaperViewModel.WallpapersList = new ObservableCollection<WallpaperViewModel>(_commonWallpaperViewModel.WallpapersListTemp);
			}
			if (_lastNavigationView == "CreatorDetailView")
			{
				authorNameVisibility = Visibility.Visible;
			}
			_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, "PreviewView", ImageDetailsExecute(wallpaperObj, noNavigation: false, empty, visibility, authorNameVisibility));
		}

		/// <summary>
		/// Featured collections open the spotlight collection view; any other section name opens
		/// the common wallpapers view configured for that section.
		/// </summary>
		internal void SeeAllWallpapersExecute(string sectionName)
		{
			if (sectionName == "FEATURE_COLLECTION")
			{
				TrackLastNavigatedView("SpotlightCollectionView", LoadSeeAllWallpapersDataExecute(sectionName));
				_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, _lastNavigationView, _lastNavigationParameters);
				return;
			}
			TrackLastNavigatedView("CommonWallpapersView", LoadSeeAllWallpapersDataExecute(sectionName));
			_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, _lastNavigationView, _lastNavigationParameters);
		}

		/// <summary>
		/// Only the dictionary's first entry is read: the key names the view and the value names
		/// the section. The matching sort order and column are copied from that view's model into
		/// the store. An empty dictionary gives a null key, and an unknown key or section leaves
		/// the store unchanged.
		/// </summary>
		internal void SaveSortingUIChangesEventExecute(Dictionary<string, string> sortingChanges)
		{
			string key = sortingChanges.FirstOrDefault().Key;
			string value = sortingChanges.FirstOrDefault().Value;
			if (key == "SpotlightCollectionView")
			{
				if (_spotlightCollectionViewModel != null)
				{
					imageGalleryStore.FeaturedCollectionSortOrder = _spotlightCollectionViewModel.FeaturedCollectionSortOrder;
					imageGalleryStore.FeaturedCollectionSortColumn = _spotlightCollectionViewModel.FeaturedCollectionSortColumn;
				}
			}
			else
			{
				if (!(key == "CommonWallpapersView") || _commonWallpaperViewModel == null)
				{
					return;
				}
				if (!(value == "COMMUNITY_ARTWORK"))
				{
					if (!(value == "GLOBAL"))
					{
						if (!(value == "FEATURE_COLLECTION"))
						{
							return;
						}
						imageGalleryStore.FeaturedWallpapersSortOrder = _commonWallpaperViewModel.WallpaperSortOrder;
						imageGalleryStore.FeaturedWallpapersSortColumn = _commonWallpaperViewModel.WallpaperSortColumn;
					}
					else
					{
						imageGalleryStore.GlobalCollectionSortOrder = _commonWallpaperViewModel.WallpaperSortOrder;
						imageGalleryStore.GlobalCollectionSortColumn = _commonWallpaperViewModel.WallpaperSortColumn;
					}
				}
				else
				{
					imageGalleryStore.ArtworkCollectionSortOrder = _commonWallpaperViewModel.WallpaperSortOrder;
					imageGalleryStore.ArtworkCollectionSortColumn = _commonWallpaperViewModel.WallpaperSortColumn;
				}
			}
		}

		/// <summary>
		/// Returns the wallpaper's position in the common wallpapers list and writes the list size
		/// to wallpapersTotalCount. A wallpaper with no section, or no common list, returns 0 and
		/// leaves the count as the caller set it; a wallpaper not in the list returns -1.
		/// </summary>
		public virtual int GetWallpaperIndex(WallpaperViewModel wallpaperObj, ref int wallpapersTotalCount)
		{
			int result = 0;
			if (!string.IsNullOrEmpty(wallpaperObj.Section) && _commonWallpaperViewModel != null)
			{
				wallpapersTotalCount = _commonWallpaperViewModel.WallpapersList.Count();
				result = (_commonWallpaperViewModel.WallpapersList.ToList().FindIndex((WallpaperViewModel x) => x.ID == wallpaperObj.ID));
			}
			return result;
		}

		/// <summary>
		/// Builds the preview view model and its navigation parameters, carrying the author view's
		/// sort order and column when one exists. It registers the preview with DownLoadModel,
		/// raises the content above the progress pane and records PreviewView as the last view.
		/// </summary>
		internal virtual NavigationParameters ImageDetailsExecute(WallpaperViewModel wallpaperObj, bool noNavigation = false, string sectionTitleName = "", Visibility featuredCollectionTitleVisibility = Visibility.Collapsed, Visibility authorNameVisibility = Visibility.Collapsed)
		{
			this.LogInfo($"Load image {wallpaperObj.Name} details with navigation = {noNavigation}");
			Tuple<int, int> lastAuthorImageSortOrderState = null;
			if (_authorInfoViewModel != null)
			{
				lastAuthorImageSortOrderState = new Tuple<int, int>(_authorInfoViewModel.AuthorImageSortOrder, _authorInfoViewModel.AuthorImageSortColumn);
			}

			NavigationParameters navigationParameters = new NavigationParameters();
			if (noNavigation)
			{
				// With noNavigation, both arrows are hidden and AuthorNameVisibility keeps its
				// default.
				_previewViewModel = new PreviewViewModel(wallpaperObj, GalleryInSearch, lastAuthorImageSortOrderState)
				{
					RightNavigationVisibility = Visibility.Hidden,
					LeftNavigationVisibility = Visibility.Hidden,
					FeaturedCollectionTitleVisibility = featuredCollectionTitleVisibility,
					WallpaperSectionTitle = (GalleryInSearch ? Resources.SearchResults : sectionTitleName),
				};
			}
			else
			{
				int wallpapersTotalCount = 0;
				int wallpaperIndex = GetWallpaperIndex(wallpaperObj, ref wallpapersTotalCount);
				_previewViewModel = new PreviewViewModel(wallpaperObj, GalleryInSearch, lastAuthorImageSortOrderState)
				{
					RightNavigationVisibility = ((wallpaperIndex >= wallpapersTotalCount - 1 || GalleryInSearch) ? Visibility.Hidden : Visibility.Visible),
					LeftNavigationVisibility = ((wallpaperIndex <= 0 || GalleryInSearch) ? Visibility.Hidden : Visibility.Visible),
					FeaturedCollectionTitleVisibility = featuredCollectionTitleVisibility,
					AuthorNameVisibility = authorNameVisibility,
					WallpaperSectionTitle = (GalleryInSearch ? Resources.SearchResults : sectionTitleName),
				};
			}
			_previewViewModel.IsDownloadButtonEnabled = wallpaperObj.IsDownloadButtonEnabled;
			DownLoadModel.SetPreviewViewModel(_previewViewModel);
			ContentControlZIndex = 100;
			DownloadProgressExpander = false;
			navigationParameters.Add("DATA_CONTEXT", _previewViewModel);
			TrackLastNavigatedView("PreviewView", navigationParameters);
			return navigationParameters;
		}

		/// <summary>
		/// Always requests the default sort. FEATURE_COLLECTION gets the spotlight collection
		/// model; other names configure the common list for that section without a featured title.
		/// </summary>
		internal virtual NavigationParameters LoadSeeAllWallpapersDataExecute(string sectionName)
		{
			NavigationParameters navigationParameters = new NavigationParameters();
			navigationParameters.Add("IS_DEFAULT_SORT", true);
			if (sectionName == "FEATURE_COLLECTION")
			{
				if (_spotlightCollectionViewModel == null)
				{
					_spotlightCollectionViewModel = new SpotlightCollectionViewModel();
				}
				_spotlightCollectionViewModel.FromGallerySearch = GalleryInSearch;
				navigationParameters.Add("DATA_CONTEXT", _spotlightCollectionViewModel);
			}
			else
			{
				if (_commonWallpaperViewModel == null)
				{
					_commonWallpaperViewModel = new CommonWallpapersViewModel();
				}
				_commonWallpaperViewModel.FromGallerySearch = GalleryInSearch;
				_commonWallpaperViewModel.SectionName = sectionName;
				_commonWallpaperViewModel.FeaturedCollectionTitleVisibility = Visibility.Collapsed;
				navigationParameters.Add("DATA_CONTEXT", _commonWallpaperViewModel);
			}
			return navigationParameters;
		}

		/// <summary>
		/// Runs its cleanup only once; later calls do nothing. Managed cleanup clears both maps and
		/// disposes the apply-wallpaper client.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposedValue)
			{
				if (disposing)
				{
					_wClient.Clear();
					_downloadPathWithId.Clear();
					_wClientForApplyWallpaper?.Dispose();
				}
				_disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		public virtual int ContentControlZIndex
		{
			get
			{
				return _contentControlZIndex;
			}
			set
			{
				_contentControlZIndex = value;
				RaisePropertyChanged("ContentControlZIndex");
			}
		}

		/// <summary>
		/// Opens one featured collection's wallpaper list. The last view is compared before any
		/// tracking, so the default sort is skipped only when returning from a preview. The
		/// spotlight model is prepared when the last view was not the spotlight list. Its tracking
		/// is then overwritten by CommonWallpapersView, which is the target actually navigated to.
		/// </summary>
		internal virtual void LoadWallpaperFromSpecificCollection(WallpaperCollectionModel wallpaperCollectionModel)
		{
			NavigationParameters navigationParameters = new NavigationParameters();
			NavigationParameters navigationParameters2 = new NavigationParameters();
			if (this._lastNavigationView != "PreviewView")
			{
				navigationParameters2.Add("IS_DEFAULT_SORT", true);
			}
			if (this._lastNavigationView != "SpotlightCollectionView")
			{
				if (_spotlightCollectionViewModel == null)
				{
					_spotlightCollectionViewModel = new SpotlightCollectionViewModel();
				}
				if (this._lastNavigationView != "PreviewView")
				{
					_spotlightCollectionViewModel.LoadDefaultSort();
				}
				navigationParameters.Add("DATA_CONTEXT", _spotlightCollectionViewModel);
				TrackLastNavigatedView("SpotlightCollectionView", navigationParameters);
			}
			if (_commonWallpaperViewModel == null)
			{
				_commonWallpaperViewModel = new CommonWallpapersViewModel();
			}
			_commonWallpaperViewModel.FromGallerySearch = GalleryInSearch;
			_commonWallpaperViewModel.SectionName = "FEATURE_COLLECTION";
			_commonWallpaperViewModel.FeaturedCollectionTitleVisibility = Visibility.Visible;
			_commonWallpaperViewModel.WallpaperCollectionModel = wallpaperCollectionModel;
			navigationParameters2.Add("DATA_CONTEXT", _commonWallpaperViewModel);
			TrackLastNavigatedView("CommonWallpapersView", navigationParameters2);
			_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, _lastNavigationView, _lastNavigationParameters);
		}

		/// <summary>
		/// Rebuilds the section list that a preview came from: the spotlight list for
		/// FEATURE_COLLECTION, COMMUNITY_ARTWORK as is, and any other name as GLOBAL. It then
		/// navigates to it without requesting a default sort.
		/// </summary>
		public void BackToWallpaperSectionEventExecute(string sectionName)
		{
			if (sectionName == "FEATURE_COLLECTION")
			{
				if (_spotlightCollectionViewModel == null)
				{
					_spotlightCollectionViewModel = new SpotlightCollectionViewModel();
				}
				_spotlightCollectionViewModel.FromGallerySearch = GalleryInSearch;
				NavigationParameters navigationParameters = new NavigationParameters();
				navigationParameters.Add("DATA_CONTEXT", _spotlightCollectionViewModel);
				TrackLastNavigatedView("SpotlightCollectionView", navigationParameters);
			}
			else
			{
				if (_commonWallpaperViewModel == null)
				{
					_commonWallpaperViewModel = new CommonWallpapersViewModel();
				}
				if (sectionName == "COMMUNITY_ARTWORK")
				{
					_commonWallpaperViewModel.SectionName = "COMMUNITY_ARTWORK";
				}
				else
				{
					_commonWallpaperViewModel.SectionName = "GLOBAL";
				}
				_commonWallpaperViewModel.FromGallerySearch = GalleryInSearch;
				_commonWallpaperViewModel.FeaturedCollectionTitleVisibility = Visibility.Collapsed;
				NavigationParameters navigationParameters2 = new NavigationParameters();
				navigationParameters2.Add("DATA_CONTEXT", _commonWallpaperViewModel);
				TrackLastNavigatedView("CommonWallpapersView", navigationParameters2);
			}
			_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, _lastNavigationView, _lastNavigationParameters);
		}

		/// <summary>
		/// With a remembered collection this navigates twice: once inside
		/// WallpaperCollectionCommandExecute and once here to the same tracked view.
		/// </summary>
		public void BackToFeaturedCollectionEventExecute()
		{
			if (_lastCollectionModel != null)
			{
				WallpaperCollectionCommandExecute(_lastCollectionModel);
			}
			_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, _lastNavigationView, _lastNavigationParameters);
		}

		/// <summary>
		/// The model is remembered after loading so the back-to-collection events can reopen it.
		/// </summary>
		internal virtual void WallpaperCollectionCommandExecute(WallpaperCollectionModel wallpaperCollectionModel)
		{
			LoadWallpaperFromSpecificCollection(wallpaperCollectionModel);
			_lastCollectionModel = wallpaperCollectionModel;
		}

		/// <summary>
		/// Hides the progress bar and returns the content to the normal layer. While searching, it
		/// goes back to the search results without a default sort or IsBack. When the store asks
		/// for wallpaper details, it defers to LoadImageGrid; otherwise it shows the main grid.
		/// Navigation happens only with internet available.
		/// </summary>
		internal virtual void BackToGalleryCommandExecute(string callerId)
		{
			this.LogInfo("Back to gallery from " + callerId + ".");
			ShowProgressBarChanged(newValue: false);
			ContentControlZIndex = 1;
			if (GalleryInSearch)
			{
				NavigationParameters navigationParameters = new NavigationParameters();
				navigationParameters.Add("DC", SearchResultGridView);
				navigationParameters.Add("KEYWORD", SearchKeyword);
				TrackLastNavigatedView("SearchResultGridView", navigationParameters);
				if (IXVEVO.Omen.Core.Utilities.Networking.IsInternetAvailable)
				{
					_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, _lastNavigationView, _lastNavigationParameters);
				}
				return;
			}
			if (ImageGalleryStore.GalleryShowWallpaperDetails)
			{
				LoadImageGrid();
				return;
			}
			NavigationParameters navigationParameters2 = new NavigationParameters();
			navigationParameters2.Add("DC", ImageGalleryGridView);
			TrackLastNavigatedView("ImageGalleryGridView", navigationParameters2);
			if (IXVEVO.Omen.Core.Utilities.Networking.IsInternetAvailable)
			{
				_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, _lastNavigationView, _lastNavigationParameters);
			}
		}

		/// <summary>
		/// The download is cancelled only if a file already exists at the apply target's download
		/// path. Exceptions, including from an unset wallpaper or client, are logged and swallowed.
		/// </summary>
		internal virtual void CancelApplyWallpaperDownloadExecute()
		{
			this.LogInfo("Cancelled applying background wallpaper.");
			try
			{
				if (File.Exists(_wallpaperModelApplyWallppr.DownloadPath))
				{
					_wClientForApplyWallpaper.CancelAsync();
				}
			}
			catch (Exception ex)
			{
				this.LogError("Exception while CancelApplyWallpaperDownloadExecute(). Exception: " + ex.ToString());
			}
		}

		/// <summary>
		/// Continues the upload flow after the onboarding dialog closes. It runs on the thread pool
		/// because fetching account info is awaited. With a save and a gamer handle, it shows the
		/// quota dialog when the quota is used up, through the UI dispatcher; otherwise it asks the
		/// host to open the upload control. The fetched account info is stored even when nothing
		/// else happens.
		/// </summary>
		public void GamerHandleSavedLaunch(bool closeOrSave)
		{
			Task.Run(async delegate
			{
				AccountInfo accountInfo = await loginUtil.GetAccountInfo();
				_accountInfo = accountInfo;
				if (closeOrSave && _accountInfo != null && !string.IsNullOrEmpty(_accountInfo.GamerHandle))
				{
					if (IsMaxUploadQuotaExausted)
					{
						DialogParameters dialogParameters = new DialogParameters();
						dialogParameters.Add("UploadFailureTextMsg", UploadExceededSizeLimitText);
						dialogParameters.Add("UploadConsumedQuotaFreeupText", null);
						dialogParameters.Add("IsUploadLimitExceed", true);
						dialogParameters.Add("IsFailureDialogVisible", true);
						IDialogParameters parameters = dialogParameters;
						Application.Current.Dispatcher.Invoke(() => _dialogService.ShowDialog("UploadFailureShellDialog", parameters, null));
					}
					else
					{
						try
						{
							OmenPubSubEventBase<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>.Instance.Publish(new FeatureInitiatedNavigationEventArgs("ImageGalleryControlV2", "ImageUploadControl"));
						}
						catch (Exception ex)
						{
							this.LogError("Exception while GamerHandleSavedLaunch(). Exception: " + ex.Message);
						}
					}
				}
			});
		}

		/// <summary>
		/// Builds navigation parameters for an upload failure view that shows the size-limit
		/// message.
		/// </summary>
		internal virtual NavigationParameters SetUploadFailReason()
		{
			NavigationParameters navigationParameters = new NavigationParameters();
			_uploadFailureViewModel = new UploadFailureViewModel
			{
				UploadFailureTextMsg = UploadExceededSizeLimitText,
				IsFailureDialogVisible = true
			};
			navigationParameters.Add("DATA_CONTEXT", _uploadFailureViewModel);
			return navigationParameters;
		}

		/// <summary>
		/// Gates the upload in order: login first, then a non-empty gamer handle, then the quota. A
		/// missing handle opens the unified onboarding dialog, whose save is handled by
		/// GamerHandleSavedLaunch. This is async void, so exceptions from GetAccountInfo are not
		/// observed by the caller.
		/// </summary>
		internal virtual async void WallpaperUploadCommandExecute()
		{
			if (!IsUserLoggedIn)
			{
				OmenPubSubEventBase<OCCLoginSelectedEvent, string>.Instance.Publish("NA");
				this.LogInfo("User not allowed to browse on upload without sign in");
				return;
			}
			_accountInfo = await loginUtil.GetAccountInfo();
			if (_accountInfo == null || _accountInfo.GamerHandle == null || _accountInfo.GamerHandle == "")
			{
				_ulEventAggregator.GetEvent<OpenOnboardingDialogArtGalleryUnified>().Publish();
				this.LogInfo("User not allowed to browse on upload without Gamer Handle");
			}
			else if (IsMaxUploadQuotaExausted)
			{
				DialogParameters dialogParameters = new DialogParameters();
				dialogParameters.Add("UploadFailureTextMsg", UploadExceededSizeLimitText);
				dialogParameters.Add("UploadConsumedQuotaFreeupText", null);
				dialogParameters.Add("IsUploadLimitExceed", true);
				dialogParameters.Add("IsFailureDialogVisible", true);
				IDialogParameters parameters = dialogParameters;
				_dialogService.ShowDialog("UploadFailureShellDialog", parameters, null);
			}
			else
			{
				this.LogInfo("Opening Gallery Upload");
				// The single-upload flag is set to the inverse of the multiple-upload toggle
				// before navigating, so the upload control can read it.
				ImageGalleryUtility.LoadUploadnewWallpaper = !IXVEVO.Omen.Core.Utilities.FeatureToggle.Instance.ShouldEnableMultipleUpload();
				OmenPubSubEventBase<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>.Instance.Publish(new FeatureInitiatedNavigationEventArgs("ImageGalleryControlV2", "ImageUploadControl"));
			}
		}

		/// <summary>
		/// Re-enables liking for the last wallpaper a like was attempted on, once the login prompt
		/// is dismissed.
		/// </summary>
		internal virtual void CloseLoginDiaglogExecute()
		{
			if (_wallpaperViewModel != null)
			{
				_wallpaperViewModel.CanLike = true;
			}
		}

		/// <summary>
		/// Runs the like refresh on the thread pool because it reads the repository; the section
		/// refreshes below are queued on the UI dispatcher instead.
		/// </summary>
		internal virtual void ReceiveMsgToUpdateLikeCount(object msg)
		{
			if (ImageGalleryGridView != null)
			{
				Task.Run(delegate
				{
					UpdateImageLikeDetailsWrapper();
				});
			}
		}

		internal virtual void ReceiveMsgToUpdateArtworkWallpaperSection(object msg)
		{
			if (ImageGalleryGridView != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(ImageGalleryGridView.LoadArtWorkWallpaperSectionData));
			}
		}

		internal virtual void ReceiveMsgToUpdateFeaturedCollectionSection(object msg)
		{
			if (ImageGalleryGridView != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(ImageGalleryGridView.LoadFeaturedCollectionSectionData));
			}
		}

		internal virtual void ReceiveMsgToUpdateGlobalWallpaperSection(object msg)
		{
			if (ImageGalleryGridView != null)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(ImageGalleryGridView.LoadGlobalWallpaperSectionData));
			}
		}

		/// <summary>
		/// Plain flag without change notification; it is read when views and parameters are built.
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
		/// Queried from the feature toggle on each access.
		/// </summary>
		public virtual bool SearchFeatureFlag => IXVEVO.Omen.Core.Utilities.FeatureToggle.Instance.ShouldEnableGallerySearch();

		internal virtual SearchResultGridViewModel SearchResultGridView { get; set; }

		/// <summary>
		/// Setting the keyword reloads the grid immediately, using whatever GalleryInSearch holds
		/// at that moment.
		/// </summary>
		public string SearchKeyword
		{
			get
			{
				return _searchKeyword;
			}
			set
			{
				_searchKeyword = value;
				LoadImageGrid();
			}
		}

		/// <summary>
		/// Loads the stored like counts once and applies them to the grid's two lists and the
		/// search view's three result lists. It needs both grid view models to exist; a null
		/// dictionary skips the update.
		/// </summary>
		internal virtual void UpdateImageLikeDetailsWrapper()
		{
			this.LogInfo($"LikeLog {"UpdateImageLikeDetailsWrapper"}: Start");
			Dictionary<string, Wallpaper> wallpapersLikeCountDictionary = wallpapersRepository.GetWallpapersLikeCountDictionary();
			if (wallpapersLikeCountDictionary != null)
			{
				ImageGalleryUtility.UpdateImageLikeDetails(wallpapersLikeCountDictionary, ImageGalleryGridView.Wallpapers);
				ImageGalleryUtility.UpdateImageLikeDetails(wallpapersLikeCountDictionary, ImageGalleryGridView.ArtworkWallpapers);
				ImageGalleryUtility.UpdateImageLikeDetails(wallpapersLikeCountDictionary, SearchResultGridView.TagWallpapers);
				ImageGalleryUtility.UpdateImageLikeDetails(wallpapersLikeCountDictionary, SearchResultGridView.GameNameWallpapers);
				ImageGalleryUtility.UpdateImageLikeDetails(wallpapersLikeCountDictionary, SearchResultGridView.WallpaperTitleWallpapers);
			}
		}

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

		internal virtual Dictionary<string, string> DownloadPathWithId => _downloadPathWithId;

		internal virtual ImageGalleryGridViewModel ImageGalleryGridView { get; set; }

		internal virtual ImageGalleryGridViewModel ImageGalleryCollectionGridViewModel { get; set; }

		public virtual string ImageCollectionId { get; set; }

		public virtual bool IsUserLoggedIn { get; set; }

		/// <summary>
		/// Created on first use and reused for later like requests.
		/// </summary>
		internal virtual ImageGalleryServiceControl imageGalleryService
		{
			get
			{
				if (_imageGalleryHttpService == null)
				{
					_imageGalleryHttpService = new ImageGalleryServiceControl();
				}
				return _imageGalleryHttpService;
			}
		}

		/// <summary>
		/// Created on first use; it serves like persistence, click tracking and the visit-all
		/// action.
		/// </summary>
		internal virtual WallpapersRepository wallpapersRepository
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
		/// Rebuilds localWallpapers to match latestWallpapers by ID. New IDs are first appended.
		/// Each snapshot item is then removed, and re-added as a fresh view model if still present.
		/// For example, local [A, B] and latest [B, C] become [A, B, C], then [B', C'], with A
		/// dropped and B and C replaced.
		/// </summary>
		public virtual void UpdateWallpapers(ObservableCollection<WallpaperViewModel> localWallpapers, List<Wallpaper> latestWallpapers, string collectionName)
		{
			foreach (Wallpaper latestWallpapersItr in latestWallpapers)
			{
				if (!localWallpapers.Any((WallpaperViewModel x) => x.ID == latestWallpapersItr.ID))
				{
					localWallpapers.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(latestWallpapersItr, IsUserLoggedIn, collectionName, RelatedkeywordType.None, ""));
				}
			}
			foreach (WallpaperViewModel localWallpapersItr in localWallpapers.ToList())
			{
				Wallpaper wallpaper = latestWallpapers.Find((Wallpaper x) => x.ID == localWallpapersItr.ID);
				localWallpapers.Remove(localWallpapersItr);
				if (wallpaper != null)
				{
					localWallpapers.Add(ImageGalleryUtility.ConvertToWallpaperViewModel(wallpaper, IsUserLoggedIn, collectionName, RelatedkeywordType.None, ""));
				}
			}
		}

		/// <summary>
		/// Remembers the author view model so preview sort state and the back-to-author event can
		/// reuse it. The view is recorded even when offline, but navigation needs internet.
		/// </summary>
		public virtual void ToAuthorInfoCommandExecute(AuthorInfoViewModel viewModel)
		{
			NavigationParameters navigationParameters = new NavigationParameters();
			_authorInfoViewModel = viewModel;
			navigationParameters.Add("DATA_CONTEXT", viewModel);
			TrackLastNavigatedView("CreatorDetailView", navigationParameters);
			if (IXVEVO.Omen.Core.Utilities.Networking.IsInternetAvailable)
			{
				_regionManager.RequestNavigate(ImageGalleryModule.FEATURE_SUB_REGION_MAIN_PANEL_V2, _lastNavigationView, _lastNavigationParameters);
			}
		}

		/// <summary>
		/// Replays the last author view; it does nothing if no author was opened yet.
		/// </summary>
		public virtual void GalleryBackToAuthorInfoEventExecute()
		{
			if (_authorInfoViewModel != null)
			{
				ToAuthorInfoCommandExecute(_authorInfoViewModel);
			}
		}
	}
}
