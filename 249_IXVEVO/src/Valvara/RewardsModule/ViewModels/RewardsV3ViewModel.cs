/*
 * Drives the rewards host screen, which decides which rewards page to show in "RewardsRegion" and
 * tracks loader, network-error and learn-more visibility. Loaded/Unloaded and navigation callbacks
 * share state under _isLoadedLock; they ask the rewards SDK for its status over the command pipe,
 * and each status reply arrives in OnSdkStatus. OnSdkStatus retries SDK initialisation, waits for
 * geolocation and then calls NavigateAsync. NavigateAsync checks feature availability, login, age
 * and Versus account setup to pick a screen key, and NavigateToAsync applies that key on the UI
 * dispatcher.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.NavigationParameters;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Onboarding.AgeGate;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Notify;
using IXVEVO.Omen.RewardsModule.Events;
using IXVEVO.Omen.RewardsModule.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using CommonUIConsts = IXVEVO.Omen.Core.UI.Common.CommonUIConsts;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.RewardsCommonLib;
using RewardsCommonLibUtilities = IXVEVO.Omen.RewardsCommonLib.Utilities.Utilities;

namespace IXVEVO.Omen.RewardsModule.ViewModels
{
    internal sealed class RewardsV3ViewModel : BindableBase, INavigationAware
    {
        #region Constructor, Destructor<
        /// <summary>
        /// Production entry point, which supplies the shared feature-toggle instance and a new
        /// store to the internal constructor.
        /// </summary>
        public RewardsV3ViewModel(IRegionManager regionManager)
            : this(regionManager, FeatureToggle.Instance, new OCCCommonStore())
        {

        }

        /// <summary>
        /// Takes the toggle and store as parameters so they can be replaced in tests; the region
        /// manager is used for every page change.
        /// </summary>
        internal RewardsV3ViewModel(IRegionManager regionManager, IFeatureToggle featureToggle, IOCCCommonStore commonStore)
        {
            // The age-gate file manager is assigned on a pool thread and the constructor does not
            // wait for it; NavigateAsync awaits that task before it, or
            // SetCurrentRewardsUserForAgeGate which it calls, dereferences the field.
            _ageGateFileManagerTask = System.Threading.Tasks.Task.Run(() => _ageGateFileManager = Core.Common.Utilities.AgeUtil.GetFileManager(LogCallback).GetAwaiter().GetResult());

            _regionManager = regionManager;
            _store = commonStore;
            _featureToggle = featureToggle;

            LoadedCommand = new DelegateCommand(ExecuteLoaded);
            UnloadedCommand = new DelegateCommand(ExecuteUnloaded);

            // Subscribed here rather than in AddEventHandlers, so an Unloaded event does not
            // remove it; the subscription goes to whatever aggregator _eventAggregator holds at
            // construction time.
            HideLoaderEvent.Subscribe(HideLoaderExecute);

            // The handler is static and only sends analytics, so it needs no instance state and is
            // not tied to load/unload.
            RewardsNotifyPipeManager.OnJoinChallenge += OnJoinChallenge;
        }

        private AgeGateFileManager _ageGateFileManager;
        /// <summary>
        /// NavigateAsync awaits this task before each use of _ageGateFileManager.
        /// </summary>
        private readonly Task _ageGateFileManagerTask;
        private readonly CryptUtil _cryptUtil = new CryptUtil();
        private readonly IOCCCommonStore _store;
        /// <summary>
        /// Guards _isLoaded, _isNavigating and _isAwaitingNavigation, which are touched from the UI
        /// thread, pool threads and pipe callbacks.
        /// </summary>
        private readonly object _isLoadedLock = new object();
        /// <summary>
        /// IsAuthorized reads the access token from this instance, while GetCurrentUserId and
        /// IsUserLoggedIn read from the injected _store.
        /// </summary>
        private readonly OCCCommonStore _occCommonStore = new OCCCommonStore();
        /// <summary>
        /// Number of times an uninitialised SDK status triggers a fresh Init before OnSdkStatus
        /// gives up and calls NavigateAsync anyway.
        /// </summary>
        private const int MAX_RETRY = 3;
        /// <summary>
        /// Pause in milliseconds before talking to the SDK again after a status change, used before
        /// GetSdkStatus, RefreshNetworkStatus and Init.
        /// </summary>
        private const int SDK_INTERACTION_MILLISECONDS_DELAY = 500;
        private readonly IFeatureToggle _featureToggle;
        private readonly IRegionManager _regionManager;
        private bool _blurRewards;
        /// <summary>
        /// Passed to the Versus auth page; it is reset to null on each navigation that does not
        /// carry a date of birth.
        /// </summary>
        private DateTime? _dateOfBirth;
        private IEventAggregator _eventAggregator = Mediator.EventAggregator;
        /// <summary>
        /// Ensures the location-source analytics event is sent once per load; ExecuteUnloaded
        /// clears it.
        /// </summary>
        private bool _hasReportedLocation;
        private bool _hasReportedReAuthentication;
        private bool _isAwaitingNavigation;
        private bool _isLoaded;
        /// <summary>
        /// Set while the top-level login page is pending, so NavigateLoginAction does not subscribe
        /// or navigate twice.
        /// </summary>
        internal bool _isNavigating;
        /// <summary>
        /// Written by IsAuthorized from the cloud check; the on-device flag below comes from the
        /// SDK status, and NavigateAsync needs both to choose between dashboard, Versus auth and
        /// date of birth.
        /// </summary>
        private bool _isVersusAccountAlreadySetupInCloud;
        private bool _isVersusAccountAlreadySetupOnThisDevice; 
        /// <summary>
        /// Handed to the dashboard once and then cleared by NavigateDashboardAction.
        /// </summary>
        private IRewardNavigationParameter _launchRewardsNavigationParameters;
        private Visibility _learnMoreVisibility = Visibility.Collapsed;
        private Visibility _loaderVisibility;
        /// <summary>
        /// One-shot target screen: NavigateAsync uses it in place of its own choice, then empties
        /// it.
        /// </summary>
        private string _navigateToKey;
        private Visibility _networkErrorVisibility = Visibility.Collapsed;
        private Visibility _regionVisibility;
        /// <summary>
        /// Reset on the first Loaded after an unload and incremented by OnSdkStatus for each
        /// retried initialisation.
        /// </summary>
        private int _retryCount;
        #endregion Constructor, Destructor

        #region Properties
        internal DeviceRegistrationStatus? DeviceRegistrationStatus { get; private set; }

        public bool BlurRewards
        {
            get
            {
                return _blurRewards;
            }
            private set
            {
                SetProperty(ref _blurRewards, value);
            }
        }

        public Visibility LearnMoreVisibility
        {
            get
            {
                return _learnMoreVisibility;
            }
            private set
            {
                SetProperty(ref _learnMoreVisibility, value);
            }
        }

        public DelegateCommand LoadedCommand { get; }

        public Visibility LoaderVisibility
        {
            get
            {
                return _loaderVisibility;
            }
            private set
            {
                SetProperty(ref _loaderVisibility, value);
            }
        }

        public Visibility NetworkErrorVisibility
        {
            get
            {
                return _networkErrorVisibility;
            }
            private set
            {
                SetProperty(ref _networkErrorVisibility, value);
            }
        }

        public Visibility RegionVisibility
        {
            get
            {
                return _regionVisibility;
            }
            set
            {
                SetProperty(ref _regionVisibility, value);
            }
        }

        public DelegateCommand UnloadedCommand { get; }

        /// <summary>
        /// Null assignments are ignored. The event properties below look up the aggregator on each
        /// access, so a new value affects later subscriptions but not the HideLoaderEvent
        /// subscription made in the constructor.
        /// </summary>
        internal IEventAggregator EventAggregator
        {
            get
            {
                return _eventAggregator;
            }
            set
            {
                if (value != null)
                {
                    _eventAggregator = value;
                }
            }
        }

        private HideLoaderEvent HideLoaderEvent => _eventAggregator.GetEvent<HideLoaderEvent>();

        private LearnMoreEvent LearnMoreEvent => _eventAggregator.GetEvent<LearnMoreEvent>();
        private NetworkStatusChangedEvent NetworkStatusChangedEvent => _eventAggregator.GetEvent<NetworkStatusChangedEvent>();

        private OCCLoginCompletedEvent OccLoginCompletedEvent => _eventAggregator.GetEvent<OCCLoginCompletedEvent>();
        #endregion Properties

        #region INavigation
        /// <summary>
        /// Returning true makes the region reuse this instance for every navigation request instead
        /// of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.LogTrace();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.LogTrace();

            // A missing or non-string key yields null, which is stored as an empty string so
            // NavigateAsync falls back to its own choice.
            string navigateToKey = navigationContext.Parameters["NavigateToKey"] as string;

            if (navigateToKey != null)
            {
                _navigateToKey = navigateToKey;
                this.LogInfo($"Setting _navigateToKey to \"{_navigateToKey}\"");
            }
            else
            {
                _navigateToKey = string.Empty;
            }

            this.LogInfo($"_navigateToKey: {_navigateToKey}");


            // Previous launch parameters are kept when this navigation carries none; they are only
            // replaced by a non-null value.
            if (navigationContext.Parameters.TryGetValue(CommonUIConsts.LaunchControlNavigationParameters, out IRewardNavigationParameter rewardsNavigationParameters) && rewardsNavigationParameters != null)
            {
                this.LogInfo("Received LaunchControlNavigationParameters NavigationParameters");

                _launchRewardsNavigationParameters = rewardsNavigationParameters;
            }

            if (navigationContext.Parameters.TryGetValue("DateOfBirthNavigationKey", out DateTime dateOfBirthNavigationParams))
            {
                this.LogInfo("Received DateOfBirthNavigationKey NavigationParameters");

                _dateOfBirth = dateOfBirthNavigationParams;
            }
            else
            {
                _dateOfBirth = null;
            }

            // If the view is already loaded, the SDK status is requested now and its reply drives
            // navigation through OnSdkStatus. Otherwise the request is deferred: ExecuteLoaded
            // sees _isAwaitingNavigation and calls OnNetworkStatusChanged, which requests the
            // status after a delay.
            lock (_isLoadedLock)
            {
                if (_isLoaded)
                {
                    this.LogInfo("IsLoaded");
                    // Clears any pending-login guard so a login page can be shown again if the
                    // status demands it.
                    _isNavigating = false;
                    RewardsCommandPipeUtility.GetSdkStatus();
                }
                else
                {
                    this.LogInfo("IsAwaitingNavigation");
                    _isAwaitingNavigation = true;
                }
            }
        }
        #endregion INavigation

        #region Methods

        internal void NavigateAuthAction()
        {
            LoaderVisibility = Visibility.Hidden;
            // Forwards the date of birth received through OnNavigatedTo, which may be null, to the
            // Versus auth page.
            var navigationParams = RewardsUtility.CreateDateOfBirthNavigationParams(_dateOfBirth);
            _regionManager.RequestNavigate("RewardsRegion", "VersusAuthControl", navigationParams);
        }

        /// <summary>
        /// Passes the stored launch parameters to the dashboard at most once, since the field is
        /// cleared after it is copied.
        /// </summary>
        internal void NavigateDashboardAction()
        {
            var navParams = new NavigationParameters();
            if (_launchRewardsNavigationParameters != null)
            {
                var nav = _launchRewardsNavigationParameters;
                navParams.Add(CommonUIConsts.LaunchControlNavigationParameters, nav);
                _launchRewardsNavigationParameters = null;
            }

            // Tells the tutorial system the rewards tutorial button applies before the dashboard
            // opens.
            TutorialButtonToggleEvent.Instance.Publish(CommonTutorialEnum.RebrandingRewards);

            _regionManager.RequestNavigate("RewardsRegion", "RewardsDashboardControlV3", navParams);
        }

        internal void NavigateLoginAction()
        {
            this.LogInfo($"_isNavigating: {_isNavigating}");
            // Repeated status replies can each decide on the login page. The lock plus
            // _isNavigating makes only the first subscribe to login completion and navigate, until
            // OnOccLoginCompleted, OnNavigatedTo, OnNetworkStatusChanged or the geolocation wait
            // clears the flag.
            lock (_isLoadedLock)
            {
                if (!_isNavigating)
                {
                    _isNavigating = true;
                    // The "RewardsV3" tag passed to GoToTopLevelLogin is what OnOccLoginCompleted
                    // checks to accept the completion.
                    OccLoginCompletedEvent.Subscribe(OnOccLoginCompleted, ThreadOption.UIThread);
                    RewardsUtility.GoToTopLevelLogin(_regionManager, "RewardsV3");
                    LoaderVisibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Returns false for a null toggle. Otherwise it checks, in order, that rewards is enabled
        /// and then that the country code is supported, using fresh RewardsFeatureToggle instances
        /// rather than the parameter; the first failure is logged and returned.
        /// </summary>
        private static async Task<bool> IsInSupportedLocation(IFeatureToggle _featureToggle)
        {
            if (_featureToggle == null)
            {
                "RewardsV3ViewModel".LogInfo("Rewards Showing Not in this location because the Toggle was null");
                return false;
            }

            bool result = await new Core.Utilities.Features.RewardsFeatureToggle().IsEnabledTask.ConfigureAwait(true);
            if (!result)
            {
                "RewardsV3ViewModel".LogInfo("Rewards: Showing Not in this location because Rewards was not enabled");
                return false;
            }

            result = await new Core.Utilities.Features.RewardsFeatureToggle().IsCountryCodeSupportedTask.ConfigureAwait(true);
            if (!result)
            {
                "RewardsV3ViewModel".LogInfo("Rewards: Showing Not in this location because Rewards was not in valid country");
            }

            return result;
        }

        /// <summary>
        /// When Result is null nothing is tracked. For a challenge named "Sprint" whose Prize is
        /// null, the name sent is "Sprint_", because the null prize name formats as empty. The
        /// analytics task is not awaited.
        /// </summary>
        private static void OnJoinChallenge(object sender, RewardsCallbackResult<IRewardsChallenge> rewardsCallbackResult)
        {
            if (rewardsCallbackResult.Result != null)
            {
                var challengeName = $"{rewardsCallbackResult.Result.DisplayName}_{rewardsCallbackResult.Result.Prize?.DisplayName}";
                AnalyticsLocator.AnalyticsService.AnaLibTrackEvent.TrackRewardsJoinChallengeResponse(rewardsCallbackResult.HasError, challengeName, rewardsCallbackResult.ErrorCode).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Calls RemoveEventHandlers first, so a repeated call cannot leave duplicate
        /// subscriptions. Init is called last so that status replies from the SDK find the handlers
        /// already attached.
        /// </summary>
        private void AddEventHandlers() 
        {
            this.LogTrace();
            RemoveEventHandlers();

            NetworkStatusChangedEvent.Subscribe(this.OnNetworkStatusChanged, ThreadOption.UIThread);
            RewardsNotifyPipeManager.OnSdkStatus += OnSdkStatus;
            // Location updates go through the same status handler, so a new location re-runs the
            // whole status evaluation.
            RewardsNotifyPipeManager.OnLocationUpdated += OnSdkStatus;

            LearnMoreEvent.Subscribe(SetLearnMoreState, ThreadOption.UIThread);
            LogoutUtilitiesHolder.Instance.UserLoggedOutEvent += OnUserLoggedOut;
            RewardsCommandPipeUtility.Init();
        }

        /// <summary>
        /// Runs on a pool thread; NavigateToAsync marshals the login navigation back to the
        /// dispatcher.
        /// </summary>
        private void OnUserLoggedOut(object sender, EventArgs e)
        {
            Task.Run(() =>
            {
                this.LogInfo("User logged out. Navigating to login control.");
                return NavigateToAsync("PrimeLoginControlNavigationKey");
            }).ConfigureAwait(false);
        }


        /// <summary>
        /// Called from pool-thread status handling so that OnNetworkStatusChanged, which sets bound
        /// visibility properties, runs on the UI thread. As async void, its caller does not wait,
        /// and nothing runs when there is no dispatcher.
        /// </summary>
        private async void DispatchHandleNeworkStatusChanged()
        {
            if (Application.Current.Dispatcher != null)
            {
                await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(() =>
                {
                    this.OnNetworkStatusChanged();
                    return;
                }));
            }
        }

        /// <summary>
        /// A null parameter set is replaced with an empty one, so RewardsUtility always receives an
        /// instance.
        /// </summary>
        private void DispatchNavigateToRewardsScreen(string nameOfScreen, NavigationParameters navigationParameters = null)
        {
            navigationParameters ??= new NavigationParameters();
            this.LogInfo("nameOfScreen: " + nameOfScreen);

            RewardsUtility.NavigateToRewardsScreen(_regionManager, nameOfScreen, navigationParameters);
        }
        private void LogCallback(string message)
        {
            this.LogInfo($"->AgeGate: {message}");
        }


        /// <summary>
        /// Shows the loader on every Loaded. Handlers are attached and the retry count reset only
        /// on the first Loaded after an unload, so a second Loaded while loaded neither
        /// resubscribes nor resets retries.
        /// </summary>
        private void ExecuteLoaded()
        {
            this.LogTrace();
            lock (_isLoadedLock)
            {
                LoaderVisibility = Visibility.Visible;

                if (!_isLoaded)
                {
                    _retryCount = 0;
                    AddEventHandlers();
                }

                _isLoaded = true;

                // Completes a navigation that arrived before the view loaded, by refreshing
                // network state and requesting SDK status.
                if (_isAwaitingNavigation)
                {
                    OnNetworkStatusChanged();
                }

                // The tutorial registration is published on every Loaded, with OnStartTutorial as
                // the callback.
                _eventAggregator.GetEvent<TutorialRegistrationEvent>().Publish(new TutorialRegistrationEventArgs(
                    CommonTutorialEnum.RebrandingRewards,
                    OnStartTutorial
                ));
            }
        }

        public void OnStartTutorial()
        {
            TutorialStartEvent.Instance.Publish();
        }

        /// <summary>
        /// Clearing _hasReportedLocation lets the next load report the location source again;
        /// handlers are removed before _isLoaded is cleared, all under the lock.
        /// </summary>
        private void ExecuteUnloaded()
        {
            this.LogTrace();
            lock (_isLoadedLock)
            {
                _hasReportedLocation = false;
                RemoveEventHandlers();
                _isLoaded = false;
            }
        }

        private void HideLoaderExecute()
        {
            LoaderVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// A user counts as authenticated when the stored access token decrypts to a non-empty
        /// string. Only then is the cloud asked whether a Versus account exists; otherwise both
        /// Versus flags are cleared. Each call therefore overwrites
        /// _isVersusAccountAlreadySetupInCloud as a side effect.
        /// </summary>
        private async Task<bool> IsAuthorized()
        {
            bool isAuthenticated = false;

            var key = _cryptUtil.GetDecrypt16bitKey();
            if (!string.IsNullOrEmpty(_cryptUtil.DecryptData(key, _occCommonStore.AccessToken)))
            {
                isAuthenticated = true;
            }

            this.LogInfo($"isAuthenticated: {isAuthenticated}");
            if (isAuthenticated)
            {
                bool IsVersusAccountAlreadySetup = await RewardsCommonLibUtilities.HasAlreadyAuthenticatedWithVersusInCloud().ConfigureAwait(true);
                _isVersusAccountAlreadySetupInCloud = IsVersusAccountAlreadySetup;
            }
            else
            {
                _isVersusAccountAlreadySetupOnThisDevice = false;
                _isVersusAccountAlreadySetupInCloud = false;
            }

            return isAuthenticated;
        }

        /// <summary>
        /// Decrypts the user id held in the injected store with a new CryptUtil; age-gate lookups
        /// are keyed by this value.
        /// </summary>
        private string GetCurrentUserId()
        {
            CryptUtil cryptUtil = new CryptUtil();
            var key = cryptUtil.GetDecrypt16bitKey();
            var encryptedUserId = _store.UserId;
            return cryptUtil.DecryptData(key, encryptedUserId);
        }

        /// <summary>
        /// Screen choice order: unsupported location (checked only when online), then not logged
        /// in, then under age, then, when online, the override or stored key, and otherwise the
        /// Versus setup state. Age status is read before these checks, so it is ready for the third
        /// test.
        /// </summary>
        private async Task NavigateAsync(string suggestedScreenOverride)
        {
            bool isInternetAvailable = Networking.IsInternetAvailable;
            this.LogInfo($"IsInternetAvailable: {isInternetAvailable}");
            string navigateToKey;

            string userId = GetCurrentUserId();
            await _ageGateFileManagerTask.ConfigureAwait(true);
            // Waits first on the age-gate task started by the constructor, then reads the age
            // status against the configured minimum age.
            AgeStatus userAgeStatus = await _ageGateFileManager.GetAgeStatusAsync(userId, await RewardsConfig.GetMinAge());
            // The date of birth is read and discarded.
            DateTime? _ = await _ageGateFileManager.GetUserDateOfBirthAsync(userId);

            // The && short-circuits, so when offline the location check is skipped and the flow
            // goes straight to the login and age checks.
            if (isInternetAvailable && !await IsInSupportedLocation(_featureToggle).ConfigureAwait(true))
            {
                navigateToKey = "RewardsNotThisLocationControl";
            }
            else if (!await IsAuthorized().ConfigureAwait(true))
            {
                navigateToKey = "PrimeLoginControlNavigationKey";
            }
            else if (userAgeStatus == AgeStatus.NotOfAge)
            {
                navigateToKey = "RewardsTooYoungControl";
            }
            else
            {
                // Offline with an authorised, of-age user: no navigation happens here, and
                // OnNetworkStatusChanged shows the network error instead.
                if (!isInternetAvailable)
                {
                    this.LogInfo($"No Internet - IsInternetAvailable: {isInternetAvailable}");
                    return;
                }
                // An override is stored into _navigateToKey so it goes through the same
                // consume-once step as a key received in OnNavigatedTo; for example,
                // "RewardsNotThisLocationControl" from OnSdkStatus wins over the stored key.
                if (!string.IsNullOrEmpty(suggestedScreenOverride))
                {
                    this.LogInfo($"suggestedScreenOverride: {suggestedScreenOverride}");
                    _navigateToKey = suggestedScreenOverride;
                }
                if (!string.IsNullOrEmpty(_navigateToKey))
                {
                    navigateToKey = _navigateToKey;
                    _navigateToKey = string.Empty;
                }
                else
                {
                    // Calling IsAuthorized again refreshes the cloud flag right before it is read
                    // below.
                    bool isAuthorized = await IsAuthorized().ConfigureAwait(true);
                    this.LogInfo($"isAuthorized: {isAuthorized}");
                    if (!isAuthorized)
                    {
                        navigateToKey = "PrimeLoginControlNavigationKey";

                    }
                    else if(_isVersusAccountAlreadySetupOnThisDevice && _isVersusAccountAlreadySetupInCloud)
                    {
                        navigateToKey = "RewardsDashboardControlV3";
                        await SetCurrentRewardsUserForAgeGate();
                    }
                    else if (_isVersusAccountAlreadySetupInCloud)
                    {
                        navigateToKey = "VersusAuthControl";
                        await SetCurrentRewardsUserForAgeGate();
                    }
                    else
                    {
                        navigateToKey = "RewardsDateOfBirthControl";
                    }
                }
            }

            this.LogInfo($"navigateToKey: {navigateToKey}");

            await NavigateToAsync(navigateToKey).ConfigureAwait(true);
        }

        /// <summary>
        /// Writes the current rewards user only when the age-gate file does not already name this
        /// user, which avoids a redundant write.
        /// </summary>
        private async Task SetCurrentRewardsUserForAgeGate()
        {
            string userId = GetCurrentUserId();
            if (!await _ageGateFileManager.IsCurrentRewardsUserAsync(userId))
            {
                await _ageGateFileManager.SetCurrentRewardsUserAsync(userId);
            }
        }

        /// <summary>
        /// Three keys go through helpers that pass extra parameters or guard login. Any other key
        /// hides the loader and navigates "RewardsRegion" directly. The region is made visible
        /// afterwards in all cases, including when NavigateLoginAction skipped a duplicate login.
        /// Without a dispatcher nothing happens.
        /// </summary>
        private async Task NavigateToAsync(string navigateToKey)
        {
            this.LogInfo($"navigateToKey: {navigateToKey}");

            if (Application.Current.Dispatcher != null)
            {
                await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(() =>
                {
                    switch (navigateToKey)
                    {
                        case "PrimeLoginControlNavigationKey":
                            {
                                this.NavigateLoginAction();
                                break;
                            }
                        case "VersusAuthControl":
                            {
                                this.NavigateAuthAction();
                                break;
                            }
                        case "RewardsDashboardControlV3":
                            {
                                this.NavigateDashboardAction();
                                break;
                            }
                        default:
                            {
                                LoaderVisibility = Visibility.Hidden;
                                _regionManager.RequestNavigate("RewardsRegion", navigateToKey);
                                break;
                            }
                    }
                    RegionVisibility = Visibility.Visible;
                    return;
                }));
            }
        }

        /// <summary>
        /// Online: hides the error, shows the region, clears the login guard and, after the SDK
        /// delay on a pool thread, requests SDK status so that OnSdkStatus drives navigation.
        /// Offline: shows the error and collapses the region. In both cases, any deferred
        /// navigation from OnNavigatedTo counts as handled.
        /// </summary>
        internal void OnNetworkStatusChanged()
        {
            bool isInternetAvailable = Networking.IsInternetAvailable;
            this.LogInfo($"IsInternetAvailable: {isInternetAvailable}");
            if (isInternetAvailable)
            {
                NetworkErrorVisibility = Visibility.Collapsed;
                RegionVisibility = Visibility.Visible;
                lock (_isLoadedLock)
                {
                    _isNavigating = false;
                    Task.Run(() =>
                    {
                        Task.Delay(SDK_INTERACTION_MILLISECONDS_DELAY).GetAwaiter().GetResult();
                        RewardsCommandPipeUtility.GetSdkStatus();
                    }).ConfigureAwait(false);
                }
            }
            else
            {
                this.LogInfo($"No Internet - IsInternetAvailable: {isInternetAvailable}");
                NetworkErrorVisibility = Visibility.Visible;
                RegionVisibility = Visibility.Collapsed;
            }

            lock (_isLoadedLock)
            {
                _isAwaitingNavigation = false;
            }
        }

        internal bool IsUserLoggedIn()
        {
            return _store.IsUnifiedLoggedIn;
        }

        /// <summary>
        /// Any completion clears the login guard. Only a successful login started by this screen
        /// stops listening and re-navigates; a failure keeps the subscription, so a later success
        /// is still handled.
        /// </summary>
        private void OnOccLoginCompleted(OccLoginCompletedEventyPayload occLoginCompletedEventPayload)
        {
            lock (_isLoadedLock)
            {
                _isNavigating = false;

                if (occLoginCompletedEventPayload.Success && occLoginCompletedEventPayload.InitiatingControl == "RewardsV3")
                {
                    OccLoginCompletedEvent.Unsubscribe(OnOccLoginCompleted);

                    DispatchNavigateToRewardsScreen(string.Empty);
                }
            }
        }

        /// <summary>
        /// Each status reply is processed on a pool thread by the local function, and the event
        /// source is not made to wait. Most paths end in NavigateAsync, which makes the final
        /// screen decision.
        /// </summary>
        private void OnSdkStatus(object sender, RewardsSdkStatus rewardsSdkStatus)
        {
            async Task onSdkStatus()
            {
                if (rewardsSdkStatus == null)
                {
                    this.LogInfo("SdkStatus was NULL");
                    return;
                }

                // Reported at most once per instance, because the flag is never cleared.
                if (rewardsSdkStatus.IsReAuthenticateCalled && !_hasReportedReAuthentication)
                {
                    GAExecptionProcessor.SendGAException("Rewards: ReAuthenticateWasCalled");
                    this.LogInfo("IsReAuthenticateCalled");
                    _hasReportedReAuthentication = true;
                }

                // When the SDK says offline but this machine is online, the SDK is asked to
                // recheck its network status after the delay. Either way the UI network state is
                // refreshed on the dispatcher.
                if (!rewardsSdkStatus.IsInternetAvailable)
                {
                    this.LogInfo("SdkStatus reported no Internet");
                    if (Networking.IsInternetAvailable)
                    {
                        this.LogInfo("SdkStatus reported no Internet, but we have Internet. ReEvaluating");
                        await Task.Delay(SDK_INTERACTION_MILLISECONDS_DELAY).ConfigureAwait(false);
                        RewardsCommandPipeUtility.RefreshNetworkStatus();
                    }
                    DispatchHandleNeworkStatusChanged();
                    return;
                }

                // With MAX_RETRY 3, the first three uninitialised replies each call Init again,
                // with _retryCount going 1, 2, 3. The fourth finds _retryCount at 3 and falls
                // through to NavigateAsync, which shows whatever screen the checks produce.
                if (!rewardsSdkStatus.IsSdkInitialized && !rewardsSdkStatus.HasError)
                {
                    if (_retryCount >= MAX_RETRY)
                    {
                        this.LogInfo("MAX Sdk Initialization Retry reached - show error");
                        await NavigateAsync(string.Empty).ConfigureAwait(true);
                    }
                    else
                    {
                        _retryCount++;
                        this.LogInfo("Showing Not Initialized. Trying again...");
                        await Task.Delay(SDK_INTERACTION_MILLISECONDS_DELAY).ConfigureAwait(false);
                        RewardsCommandPipeUtility.Init();
                        DispatchHandleNeworkStatusChanged();
                    }
                    return;
                }

                // If the SDK has no preferred language, one is generated on the UI thread and sent
                // back before evaluation continues.
                if (string.IsNullOrEmpty(rewardsSdkStatus.LanguageStatus.UserPreferredLanguage))
                {
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(() =>
                    {
                        string userPerferredLanguage = RewardsLanguageStatus.GenerateUserPerferredLanguage();
                        this.LogInfo("Reporting the User's preferred language as " + userPerferredLanguage);
                        RewardsCommandPipeUtility.SetUserPreferredLanguage(userPerferredLanguage);
                    }));
                }

                // Recorded before any NavigateAsync call below, because NavigateAsync reads it to
                // choose between dashboard and Versus auth.
                _isVersusAccountAlreadySetupOnThisDevice = rewardsSdkStatus.AuthenticationStatus.IsAuthenticated;

                // The override only takes effect in NavigateAsync's final branch; earlier checks
                // such as login or age still take precedence.
                if (!rewardsSdkStatus.IsSdkCurrent && rewardsSdkStatus.HasError)
                {
                    await NavigateAsync("RewardsNotThisLocationControl").ConfigureAwait(true);
                    this.LogInfo("Showing Not in this location because the IP address was rejected");
                    return;
                }

                if (!rewardsSdkStatus.AuthenticationStatus.IsAuthenticated)
                {
                    await NavigateAsync(string.Empty).ConfigureAwait(true);
                    return;
                }

                // Without a geolocation, a skipped location request navigates normally. Otherwise
                // the code waits until RewardsConstants.MillisecondsToWaitForGeolocation has
                // passed since the last request before it decides location is missing.
                if (!rewardsSdkStatus.GeolocationStatus.HasGeolocation)
                {
                    if (rewardsSdkStatus.GeolocationStatus.LocationSkip)
                    {
                        await NavigateAsync(string.Empty).ConfigureAwait(true);
                        return;
                    }

                    DateTime lastLocationRequestTime = rewardsSdkStatus.GeolocationStatus.LastTimeLocationWasRequested;
                    lastLocationRequestTime = lastLocationRequestTime.AddMilliseconds(RewardsConstants.MillisecondsToWaitForGeolocation);
                    DateTime now = DateTime.Now;

                    // After the wait window, a disabled location privacy setting leads to the
                    // location page, and insufficient IP-based validation leads to
                    // "LocationNeeded". If both pass, execution falls through to the location
                    // report and the normal navigation below.
                    if (now > lastLocationRequestTime)
                    {
                        if (!rewardsSdkStatus.GeolocationStatus.LocationPrivacyEnabled)
                        {
                            await NavigateAsync("RewardsLocationControl").ConfigureAwait(true);
                            return;
                        }

                        if (!rewardsSdkStatus.ValidationEndpoint.IsIPSufficient)
                        {
                            await NavigateAsync("LocationNeeded").ConfigureAwait(true);
                            return;
                        }
                    }
                    else
                    {
                        // Still inside the window: the code sleeps for the remaining time and asks
                        // for a new status, whose reply re-enters this handler; it clears the
                        // login guard first.
                        await Task.Delay(lastLocationRequestTime - now).ConfigureAwait(false);
                        lock (_isLoadedLock)
                        {
                            _isNavigating = false;
                            RewardsCommandPipeUtility.GetSdkStatus();
                            return;
                        }
                    }
                }

                // The location source is reported as mobile or not, once per load.
                if (!_hasReportedLocation)
                {
                    AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.TrackRewardsLocationSource(rewardsSdkStatus.GeolocationStatus.LocationReportSource == LocationReportSource.Mobile, "Rewards").ConfigureAwait(false);
                    _hasReportedLocation = true;
                }

                await NavigateAsync(string.Empty).ConfigureAwait(true);
                return;
            }

            Task.Run(onSdkStatus).ConfigureAwait(false);
        }

        /// <summary>
        /// The login-completion subscription is kept while a login is pending, so a login that
        /// finishes after the view unloads still clears _isNavigating and re-navigates.
        /// </summary>
        private void RemoveEventHandlers()
        {
            RewardsNotifyPipeManager.OnSdkStatus -= OnSdkStatus;
            RewardsNotifyPipeManager.OnLocationUpdated -= OnSdkStatus;

            NetworkStatusChangedEvent.Unsubscribe(this.OnNetworkStatusChanged);
            LearnMoreEvent.Unsubscribe(SetLearnMoreState);
            LogoutUtilitiesHolder.Instance.UserLoggedOutEvent -= OnUserLoggedOut;

            lock (_isLoadedLock)
            {
                if (!_isNavigating)
                {
                    OccLoginCompletedEvent.Unsubscribe(OnOccLoginCompleted);
                }
            }
        }

        /// <summary>
        /// Blurs the rewards content and shows the learn-more overlay together; hiding it also
        /// removes the learn-more region so its content is rebuilt next time.
        /// </summary>
        private void SetLearnMoreState(bool isShown)
        {
            BlurRewards = isShown;
            SetLearnMoreVisibility(isShown);
        }

        private void SetLearnMoreVisibility(bool isShown)
        {
            LearnMoreVisibility = isShown ? Visibility.Visible : Visibility.Hidden;
            if (!isShown)
            {
                RewardsUtility.RemoveRegion(_regionManager, "LearnMoreRegion");
            }
        }
        #endregion Methods
    }
}
