/*
 * Holds the state behind the game store page and decides whether the main window may close. It
 * tracks running downloads from aggregator events: the engine download arrives as a percentage
 * string and app downloads as package names kept in a list. While either kind is active, a
 * close-button event opens the exit-confirm dialog instead of closing the window. Navigating in
 * subscribes handlers that raise FixAirspace while menus, notifications or the login menu are
 * open, and navigating out removes them. It also reports network changes to the view through
 * NetworkAvailableAction and starts creating the shared TencentSdkNotifyBG object in the
 * background at construction.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using System;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using IXVEVO.Omen.Shared.UI.Mvvm;
using System.Windows.Input;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Windows;
using System.Threading.Tasks;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using System.Timers;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Events;


namespace IXVEVO.Omen.Features.Services.GameStore.Module.ViewModels
{
    public class GameStoreControlViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Package names of app downloads that have reported progress and have not yet finished,
        /// paused or been cancelled; a non-empty list makes a window close ask for confirmation.
        /// </summary>
        private List<string> CurrentDownloadAppList { get; set; } = new List<string>();
        readonly IDialogService _dialogService;
        bool _isEngineDownloading;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Static, so one instance is shared by every view model of this type; the view awaits its
        /// Init before building the browser bridge.
        /// </summary>
        static TencentSdkNotifyBG _tencentSdkNotifyBG;

        /// <summary>
        /// For gamestore webview2: gamestore webview2 it's web page on top of windows. Because of airspace issue, workout by add clipping mask on the webview container.
        /// </summary>
        bool _fixAirspace;

        /// <summary>
        /// Starting value only; the view overwrites it with the address for the current server
        /// stack before each navigation.
        /// </summary>
        private string _gameStoreBaseUri = "http://localhost:9999";
        bool _networkAvailable;
        bool _isLoaded;
        readonly IOCCCommonStore _store = new OCCCommonStore();

        /// <summary>
        /// Progress bounds: values strictly between them count as an active engine download, and an
        /// app download ends once its progress reaches the upper one.
        /// </summary>
        int MaxDownloadPercentage => 100;
        int MinDownloadPercentage => 0;

        /// <summary>
        /// Account window
        /// </summary>
        SubscriptionToken LoginMenuClosedEventToken { get; set; }
        /// <summary>
        /// Tokens are filled in OnNavigatedTo and passed back in OnNavigatedFrom to remove the same
        /// subscriptions.
        /// </summary>
        SubscriptionToken LeftMenuOpenedToken { get; set; }
        SubscriptionToken LeftMenuClosedToken { get; set; }
        /// <summary>
        /// Account window
        /// </summary>
        SubscriptionToken LoginMenuOpenedEventToken { get; set; }
        SubscriptionToken NotificationsEventToken { get; set; }
        SubscriptionToken NotificationPopupCloseEventToken { get; set; }

        public ICommand LoadedCommand { get; }
        public ICommand UnloadedCommand { get; }

        public TencentSdkNotifyBG TencentSdkNotifyBGMgr
        {
            get => _tencentSdkNotifyBG;
            set => SetProperty(ref _tencentSdkNotifyBG, value);
        }

        public string GameStoreBaseUri
        {
            get => _gameStoreBaseUri;
            set => SetProperty(ref _gameStoreBaseUri, value);
        }

        /// <summary>
        /// The private setter means it changes only through the navigation-time subscriptions: true
        /// while an overlay is open, false once it closes.
        /// </summary>
        public bool FixAirspace
        {
            get => _fixAirspace;
            private set => SetProperty(ref _fixAirspace, value);
        }

        private double _gameStoreZoomFactor = 1.0;
        public double GameStoreZoomFactor
        {
            get => _gameStoreZoomFactor;
            set => SetProperty(ref _gameStoreZoomFactor, value);
        }

        public bool NetworkAvailable
        {
            get => _networkAvailable;
            set => SetProperty(ref _networkAvailable, value);
        }

        public bool IsLoaded
        {
            get => _isLoaded;
            set => SetProperty(ref _isLoaded, value);
        }

        /// <summary>
        /// Every subscription here goes through the shared Mediator.EventAggregator.
        /// </summary>
        public GameStoreControlViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            _eventAggregator = Mediator.EventAggregator;
            _dialogService = dialogService;

            // Calling Unsubscribe before Subscribe keeps a single registration of this handler for
            // this instance.
            _eventAggregator.GetEvent<NetworkStatusChangedEvent>().Unsubscribe(OnNetworkStatusChangedEvent);
            _eventAggregator.GetEvent<NetworkStatusChangedEvent>().Subscribe(OnNetworkStatusChangedEvent);
            // Seeds the flag with the current state, so it is correct before the first change
            // event arrives.
            NetworkAvailable = Networking.IsInternetAvailable;

            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);

            //The object has to be created completed. The main purpose is to try to give a sdk initialization time period earlier. 
            if (_tencentSdkNotifyBG == null)
            {
                // Fire-and-forget: the constructor returns without waiting for the object to be
                // created, and the null check skips creation when an earlier instance has already
                // made it.
                _ = Task.Run(() => { _tencentSdkNotifyBG = new TencentSdkNotifyBG(); }).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs on the view's Loaded command. Unsubscribing before each Subscribe keeps one
        /// registration per handler, however often the view loads.
        /// </summary>
        public void LoadedExecute()
        {
            _eventAggregator.GetEvent<WindowClickCloseButtonEvent>().Unsubscribe(OnWindowClickCloseButtonEvent);
            _eventAggregator.GetEvent<WindowClickCloseButtonEvent>().Subscribe(OnWindowClickCloseButtonEvent);

            _eventAggregator.GetEvent<MobileEngineDownloadProgressEvent>().Unsubscribe(OnDownloadMobileEngineProgressEvent);
            _eventAggregator.GetEvent<MobileEngineDownloadProgressEvent>().Subscribe(OnDownloadMobileEngineProgressEvent);

            _eventAggregator.GetEvent<DownloadAppProgressEvent>().Unsubscribe(OnDownloadAppProgressEvent);
            _eventAggregator.GetEvent<DownloadAppProgressEvent>().Subscribe(OnDownloadAppProgressEvent);

            _eventAggregator.GetEvent<MobileGameDownloadPauseOrCancelEvent>().Unsubscribe(OnMobileGameDownloadPauseOrCancelEvent);
            _eventAggregator.GetEvent<MobileGameDownloadPauseOrCancelEvent>().Subscribe(OnMobileGameDownloadPauseOrCancelEvent);

            // Mark GameStore moudle is loaded at this point
            _store.IsGameStoreModuleLoaded = true;
        }

        public void UnloadedExecute()
        { }
        public Action NetworkAvailableAction { get; set; }

        /// <summary>
        /// Re-reads availability instead of taking it from the event, and notifies the view only
        /// when the network is up, not when it drops.
        /// </summary>
        private void OnNetworkStatusChangedEvent()
        {
            NetworkAvailable = Networking.IsInternetAvailable;
            if (NetworkAvailable)
            {
                NetworkAvailableAction.Invoke();
            }
        }

        /// <summary>
        /// With an engine download in progress or any app download listed, the close becomes the
        /// confirm dialog, whose OK closes the window. Otherwise the main window closes at once.
        /// </summary>
        private void OnWindowClickCloseButtonEvent()
        {
            if (_isEngineDownloading || CurrentDownloadAppList.Count > 0)
            {
                _dialogService.ShowDialog("GameStoreExitConfirmDialog", new DialogParameters(), null);
                return;
            }

            SystemCommands.CloseWindow(Application.Current.MainWindow);
        }

        /// <summary>
        /// Progress arrives as text. For example, "42.5" counts as downloading, while "0" or "100"
        /// clear the flag.
        /// </summary>
        private void OnDownloadMobileEngineProgressEvent(string strText)
        {
            double progress = double.Parse(strText);
            _isEngineDownloading = ((MinDownloadPercentage < progress) && (progress < MaxDownloadPercentage));
        }

        /// <summary>
        /// The first report for a package only adds it to the list, even if that report is already
        /// at 100. Later reports remove it once progress reaches 100. For example, reports of 10,
        /// 50 and 100 for one package add it, keep it, then remove it.
        /// </summary>
        public void OnDownloadAppProgressEvent(DownloadAppProgress response)
        {
            if (!CurrentDownloadAppList.Contains(response.PkgName))
            {
                CurrentDownloadAppList.Add(response.PkgName);
                return;
            }

            if (response.Progress >= MaxDownloadPercentage)
            {
                CurrentDownloadAppList.Remove(response.PkgName);
            }
        }

        /// <summary>
        /// Pausing or cancelling stops counting the package as an active download; an unknown name
        /// is ignored.
        /// </summary>
        public void OnMobileGameDownloadPauseOrCancelEvent(string pkgName)
        {
            if (CurrentDownloadAppList.Contains(pkgName))
            {
                CurrentDownloadAppList.Remove(pkgName);
            }
        }

        /// <summary>
        /// Resets FixAirspace, then pairs the open-type events with setting it true and the
        /// close-type events with setting it false. keepSubscriberReferenceAlive holds the lambdas,
        /// since nothing else references them; OnNavigatedFrom releases them through the stored
        /// tokens.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            FixAirspace = false;
            Action _notificationsEventoKenAction = () =>
            {
                FixAirspace = true;
            };
            Action _notificationPopupCloseEventTokenAction = () =>
            {
                FixAirspace = false;
            };

            NotificationsEventToken = OmenPubSubEventBase<NotificationsEvent>.Instance.Subscribe(_notificationsEventoKenAction, true);
            NotificationPopupCloseEventToken = OmenPubSubEventBase<NotificationPopupCloseEvent>.Instance.Subscribe(_notificationPopupCloseEventTokenAction, true);
            LoginMenuOpenedEventToken = _eventAggregator.Subscribe<LoginMenuOpened>(_notificationsEventoKenAction, ThreadOption.PublisherThread, keepSubscriberReferenceAlive: true);
            LoginMenuClosedEventToken = _eventAggregator.Subscribe<LoginMenuClosed>(_notificationPopupCloseEventTokenAction, ThreadOption.PublisherThread, keepSubscriberReferenceAlive: true);
            LeftMenuOpenedToken = _eventAggregator.Subscribe<LeftMenuOpenedEvent>(_notificationsEventoKenAction, ThreadOption.PublisherThread, keepSubscriberReferenceAlive: true);
            LeftMenuClosedToken = _eventAggregator.Subscribe<LeftMenuClosedEvent>(_notificationPopupCloseEventTokenAction, ThreadOption.PublisherThread, keepSubscriberReferenceAlive: true);
        }

        /// <summary>
        /// Always true, so Prism reuses this instance instead of creating a new one when navigating
        /// to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Removes the six subscriptions made in OnNavigatedTo by their tokens. The ones made in
        /// the constructor and in LoadedExecute stay in place.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            OmenPubSubEventBase<NotificationsEvent>.Instance.Unsubscribe(NotificationsEventToken);
            OmenPubSubEventBase<NotificationPopupCloseEvent>.Instance.Unsubscribe(NotificationPopupCloseEventToken);
            _eventAggregator.Unsubscribe<LoginMenuOpened>(LoginMenuOpenedEventToken);
            _eventAggregator.Unsubscribe<LoginMenuClosed>(LoginMenuClosedEventToken);
            _eventAggregator.Unsubscribe<LeftMenuOpenedEvent>(LeftMenuOpenedToken);
            _eventAggregator.Unsubscribe<LeftMenuClosedEvent>(LeftMenuClosedToken);
        }
    }
}
