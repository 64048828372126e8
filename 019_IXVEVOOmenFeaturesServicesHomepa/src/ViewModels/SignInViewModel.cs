/*
 * Backs a sign-in prompt that shows a loader while the login flow is viewed and turns sign-in
 * clicks into a login-selected event tagged with the calling module name. Navigation must pass an
 * InitiatingControl string, which is held under a lock and logged on each click. The loaded
 * command shows the submenu, tracks a prompt view and subscribes to the viewed and dismissed
 * events. The unloaded command hides the submenu, resets the loader, drops the viewed subscription
 * and clears the initiating control.
 */
namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.ViewModels
{
    using System.Windows;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.UI.Common;
    using IXVEVO.Omen.Core.UI.Common.Events;
    using IXVEVO.Omen.Core.UI.Common.Properties;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;
    using Prism.Regions;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.PrimeAnalytics;
    using Core.Analytics;
    using Core.Analytics.Infrastructure;
    using IXVEVO.Omen.Logger;
    using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events;
    using IXVEVO.Omen.Core.Common.Utilities;


    public class SignInViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Static, so every instance of this view model reads the same store when deciding whether
        /// loading publishes a login step.
        /// </summary>
        private static readonly IXVEVO.Omen.Core.Utilities.OCCCommonStore _store = new IXVEVO.Omen.Core.Utilities.OCCCommonStore();
        private readonly object _lock = new object();
        private readonly IEventAggregator _eventAggregator;
        private string _signIntoPrimeText;
        private readonly IRegionManager _regionManager;
        private string _initiatingControl = string.Empty;
        /// <summary>
        /// Locked because navigation, click logging and unloading can each touch this value, and
        /// they may not run on the same thread.
        /// </summary>
        private string InitiatingControl
        {
            get
            {
                lock (_lock)
                {
                    return _initiatingControl;

                }
            }
            set
            {
                lock (_lock)
                {
                    _initiatingControl = value;
                }
            }
        }

        public string SignIntoPrimeText
        {
            get { return _signIntoPrimeText; }
            set
            {
                SetProperty<string>(ref _signIntoPrimeText, value);
            }
        }

        public DelegateCommand SignInCommand { get; set; }

        public DelegateCommand SignInLoadedCommand { get; set; }

        public DelegateCommand SignInUnloadedCommand { get; set; }
        private Visibility _loaderVisibility = Visibility.Collapsed;

        public Visibility LoaderVisibility
        {
            get => _loaderVisibility;
            set => SetProperty<Visibility>(ref _loaderVisibility, value);
        }
        public SignInViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;
            SignInCommand = new DelegateCommand(SignInExecute);
            SignInLoadedCommand = new DelegateCommand(LoadedExecute);
            SignInUnloadedCommand = new DelegateCommand(UnloadedExecute);
            _eventAggregator = Mediator.EventAggregator;
            // The prompt text is read from UI resources once, at construction, and is not
            // refreshed afterwards.
            SignIntoPrimeText = Resources.Prime_LoginToPrime;
        }

        private void LoadedExecute()
        {
            Mediator.EventAggregator.GetEvent<SubMenuVisibilityChangeEvent>().Publish(Visibility.Visible);
            // If the tracking object is null, the null-conditional skips the whole call. Otherwise
            // the task is started and not awaited.
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.TrackView(CommonUIHelpers.CallingModuleName, PrimeAnalyticsConstants.WELVAVELSignInPromptView, true).ConfigureAwait(false);
            LoaderVisibility = Visibility.Collapsed;
            // Both subscriptions are added on every load and delivered on the UI thread, so
            // handlers may set LoaderVisibility directly.
            _eventAggregator.GetEvent<OCCLoginViewedEvent>().Subscribe(LoginView, ThreadOption.UIThread);
            _eventAggregator.GetEvent<DismissLoginPopUp>().Subscribe(UserDismissedLogin, ThreadOption.UIThread);
            // When the store reports an initial sign-out, loading does not publish the step label.
            if (!_store.IsInitialSignOut) OmenPubSubEventBase<OCCLoginSelectedEvent, string>.Instance.Publish(SharedAnalyticsConstants.StepLabel);
        }

        private void UnloadedExecute()
        {
            Mediator.EventAggregator.GetEvent<SubMenuVisibilityChangeEvent>().Publish(Visibility.Collapsed);
            LoaderVisibility = Visibility.Collapsed;
            _eventAggregator.GetEvent<OCCLoginViewedEvent>().Unsubscribe(LoginView);
            InitiatingControl = string.Empty;
        }

        /// <summary>
        /// Hides the loader that LoginView showed once the user closes the login popup.
        /// </summary>
        private void UserDismissedLogin()=> LoaderVisibility = Visibility.Collapsed;
        public void LoginView()
        {
            LoaderVisibility = Visibility.Visible;
        }
        /// <summary>
        /// Each click records analytics without waiting for it to finish, then publishes the
        /// calling module name so subscribers can start login.
        /// </summary>
        private void SignInExecute()
        {
            IXVEVO.Omen.Features.Services.Homepage.Prime.Module.PrimeAnalytics.PrimeAnalytics.WELVAVELSignInPromptClicked().ConfigureAwait(false);
            OMENEventSource.Log.Info($"SignConrol: Initiating Control: {InitiatingControl}" );
            OmenPubSubEventBase<OCCLoginSelectedEvent, string>.Instance.Publish(CommonUIHelpers.CallingModuleName);

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // A missing or non-string "InitiatingControl" parameter throws here, so every
            // navigation to this view must supply it.
            InitiatingControl = navigationContext.Parameters["InitiatingControl"] as string ?? throw new System.InvalidOperationException("Initiating contorl musted be passed in parameter");
            OMENEventSource.Log.Info($"SignConrol: Initiating Control in NavigatedTo: {InitiatingControl}");
        }

        /// <summary>
        /// Returning true lets every navigation request reuse the existing instance.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext) { }
    }
}
