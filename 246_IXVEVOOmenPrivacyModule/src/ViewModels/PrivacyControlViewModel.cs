/*
 * Runs the privacy onboarding view as a Prism region member. The constructor reads the country
 * code, decides whether the South Korea re-prompt applies and loads the onboarding definition; a
 * non-empty option list marks privacy as already seen and the module as done. The Loaded and
 * Unloaded commands attach and detach the PrivacyEvents handlers. Button clicks update the consent
 * store and the analytics opt-in, then close the view. Configuration changes, handled on a
 * background task, record the GA choice and release the Save/Next task waiting on
 * _delayGaLaunchCall. ConditionalsAfterPrivacyChanges sets a flag that makes later callers skip
 * it, and closing marks privacy seen.
 */
using static IXVEVO.Omen.Core.Common.Events.Mediator;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.ConsentManager;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.GA;
using IXVEVO.Omen.Core.Common.OLSCacheValues;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Onboarding.Privacy;
using IXVEVO.Omen.Onboarding.Privacy.Data.Models;
using IXVEVO.Omen.Onboarding.Privacy.Enums;
using IXVEVO.Omen.Onboarding.Privacy.Events;
using IXVEVO.Omen.PrivacyModule.Events;
using IXVEVO.Omen.PrivacyModule.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using IFeatureToggle = IXVEVO.Omen.Core.Utilities.IFeatureToggle;

namespace IXVEVO.Omen.PrivacyModule.ViewModels
{
    public class PrivacyControlViewModel : BindableBase, INavigationAware, IRegionMemberLifetime
    {
        readonly IConsentDataStore _store;
        readonly IFeatureToggle _featureToggle;
        readonly IOmenCommandCenterRegistry _omenCommandCenterRegistry;
        private Visibility _privacyVisibility = Visibility.Collapsed;
        /// <summary>
        /// Latest Google Analytics choice. ConditionalsAfterPrivacyChanges compares it with
        /// GaPermissionGrantedWhenLoaded to decide whether consent changed.
        /// </summary>
        private bool _googleAnalyticsYesButtonSelected;
        /// <summary>
        /// Set by ConditionalsAfterPrivacyChanges; both of its callers check it first, so once set
        /// the consent event is not built again.
        /// </summary>
        private bool _isConsentChangedEventSent;
        private bool _isDone;

        /// <summary>
        /// Completed by HandlePrivacyConfigurationChanged. The Save/Next background task blocks on
        /// its result before publishing GaLaunchEvent, so that event follows the stored consent
        /// update.
        /// </summary>
        private readonly TaskCompletionSource<bool> _delayGaLaunchCall = new TaskCompletionSource<bool>();

        private bool _isEnabled;

        /// <summary>
        /// Determines if the Privacy Module is done and ready for removal.
        /// </summary>
        public bool IsDone
        {
            get => _isDone;
            private set => SetProperty(ref _isDone, value);
        }

        public Visibility PrivacyVisibility
        {
            get => _privacyVisibility;
            set => SetProperty(ref _privacyVisibility, value);
        }


        private string _countryCode;

        /// <summary>
        /// Captured once in the constructor. CloseFromNavigated reads it to skip
        /// EntireRegionModuleDoneEvent when onboarding was already complete at load time.
        /// </summary>
        private readonly bool _privacySeenBefore;
        /// <summary>
        /// Baseline GA permission read from the store in the constructor; later choices are
        /// compared against it.
        /// </summary>
        private bool GaPermissionGrantedWhenLoaded { get; } =false;

        public string CountryCode
        {
            get => _countryCode;
            private set
            {
                    // Upper-cases the code before storing; a null code stays null.
                    SetProperty(ref _countryCode, value?.ToUpper());
                
            }
        }

        /// <summary>
        /// Convenience constructor that builds a default consent store and registry.
        /// </summary>
        public PrivacyControlViewModel(IFeatureToggle featureToggle)
            : this(featureToggle, new ConsentDataStore(),
                new OmenCommandCenterRegistry())
        {
        }

        public PrivacyControlViewModel(IFeatureToggle featureToggle, IConsentDataStore consentDataStore,
            IOmenCommandCenterRegistry omenCommandCenterRegistry)
        {
            _store = consentDataStore;
            _featureToggle = featureToggle;
            _omenCommandCenterRegistry = omenCommandCenterRegistry;
            // Reads ConsentChangesListener.Instance only for the effect of accessing it; the value
            // is discarded.
            _ = ConsentChangesListener.Instance;

            // Blocks synchronously on the async lookup and also stores the result in
            // PolicyService._countryCodeStatic. CountryCode and ShouldSouthKoreaSeePrivacy must be
            // set before GetPrivacyOnboardingFromService, which uses both.
            CountryCode = PolicyService._countryCodeStatic =
                _featureToggle.GetCountryCodeAsync().GetAwaiter().GetResult()?.ToUpper();
            LoggingExtensions.LogInfo(this, $"CountryCode = {CountryCode}");
            ShouldSouthKoreaSeePrivacy = ShouldSouthKoreaUserSeePrivacy();

            var privacyDefinitionForLaunchingAutoConsentLogic = GetPrivacyOnboardingFromService();

            // A non-empty ConfigurationOptions array means onboarding was already completed, so
            // _privacySeenBefore, IsDone and the store's PrivacySeen all become true. With length
            // 0 they are all false, and LoadedExecute then shows the view.
            _privacySeenBefore = IsDone = _store.PrivacySeen = privacyDefinitionForLaunchingAutoConsentLogic
                .ConfigurationOptions.Length != 0;

            LoggingExtensions.LogInfo(this, $"IsDone value {IsDone}");
            
            GaPermissionGrantedWhenLoaded = _store.PrivacyPermissionGranted;

            // IsEnabled gates both commands through ObservesCanExecute; CloseFromNavigated later
            // sets it to false.
            IsEnabled = true;
            LoadedCommand = new DelegateCommand(LoadedExecute).ObservesCanExecute(() => IsEnabled);
            UnloadedCommand = new DelegateCommand(UnloadedExecute).ObservesCanExecute(() => IsEnabled);
        }

        #region Command properties

        public DelegateCommand LoadedCommand { get; }
        public DelegateCommand UnloadedCommand { get; }

        public bool IsEnabled
        {
            get => _isEnabled;
            private set => SetProperty(ref _isEnabled, value);
        }

        private void UnloadedExecute()
        {
            LoggingExtensions.LogTrace(this);

            // Detaches both handlers attached in LoadedExecute.
            PrivacyEvents.PrivacyUserEvent -= OnPrivacyUserEvent;
            PrivacyEvents.PrivacyConfigurationChanged -= OnPrivacyConfigurationChanged;
        }

        private void LoadedExecute()
        {
            LoggingExtensions.LogTrace(this);

            PrivacyEvents.PrivacyUserEvent += OnPrivacyUserEvent;

            PrivacyEvents.PrivacyConfigurationChanged += OnPrivacyConfigurationChanged;

            // When privacy was already seen, the view stays collapsed and no page view is tracked.
            if (_store.PrivacySeen) return;

            // Fire-and-forget: the returned task is not awaited.
            PrivacyAnalytics.SetCurrentViewAndTrackView("NA", "/privacy_notice")
                .ConfigureAwait(false);

            PrivacyVisibility = Visibility.Visible;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The South Korea re-prompt builds fresh selections; every other case reads the stored
        /// onboarding definition.
        /// </summary>
        private PrivacyOnboardingModel GetPrivacyOnboardingFromService()
        {
            // This is for South Korea, if they click on accept, we will bump the privacy seen and override any
            // further privacy dialogs (Optimization modal on launch or after reboot) until the
            // subsequent change in policy

            if (!ShouldSouthKoreaSeePrivacy)
                return PrivacyOnboardingFileService.GetPrivacyOnboarding(CountryCode, -1);
            else
                return PrivacyOnboardingFileService.CreateNewOnboardingSelections(CountryCode);
        }

        private void SendAcceptAllClicked()
        {
            // Records the permission in the store; ExecuteCloseButtonCommand later copies it back
            // into _googleAnalyticsYesButtonSelected.
            _store.PrivacyPermissionGranted = true;
            PrivacyAnalytics.PrivacyOnboardingAcceptAllEvent().ConfigureAwait(false);
        }

        private void SendDeclineAllClicked()
        {
            _store.PrivacyPermissionGranted = false;
            PrivacyAnalytics.PrivacyOnboardingDeclineAllEvent().ConfigureAwait(false);
        }

        private void SendManageOptionsClicked()
        {

            // Without a WPF Application there is no dispatcher here, so nothing is tracked.
            if(Application.Current == null) { return; }
            // Invoke with Send priority blocks the caller until both analytics calls have been
            // started on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>//deliberately sync call
                                                           {
                                                               PrivacyAnalytics.PrivacyOnboardingManageOptions(PrivacyAnalytics.EventActionNames.ManageOptionsClicked)
                                                                   .ConfigureAwait(false);
                                                               ModuleAnalyticsBase
                                                                   .TrackView("NA", "/privacy_preferences").ConfigureAwait(false);
                                                           }, DispatcherPriority.Send);
        }


        private void SendOnboardingLinkClicked(string linkName)
        {
            PrivacyAnalytics.PrivacyOnboardingLinkClicked(linkName).ConfigureAwait(false);
        }

        /// <summary>
        /// data is the button name; it is logged and decides whether this path builds the consent
        /// event.
        /// </summary>
        private void ExecuteCloseButtonCommand(string data)
        {
            LoggingExtensions.LogInfo(this, $"Source is {data}");
            Mouse.SetCursor(Cursors.Wait);
            PrivacyVisibility = Visibility.Collapsed;
            // Persists the South Korea flag, so ShouldSouthKoreaUserSeePrivacy returns false on
            // later runs.
            _omenCommandCenterRegistry.TrySetValueToSettings(SOUTH_KOREA_PRIVACY_SEEN, true);
            ShouldSouthKoreaSeePrivacy = false;

            // Skipped when a configuration change already published the consent event, and for
            // Save/Next, whose configuration change publishes it, so it goes out only once.
            if (!_isConsentChangedEventSent
                && data != OnboardingButtonType.Save.ToString()
                && data != OnboardingButtonType.Next.ToString())
            {
                ConditionalsAfterPrivacyChanges();
            }

            // Refreshes the choice from the store, which SendAcceptAllClicked or
            // SendDeclineAllClicked has already written.
            _googleAnalyticsYesButtonSelected = _store.PrivacyPermissionGranted;
            CloseFromNavigated();

            // Only the user-event handler is removed. OnPrivacyConfigurationChanged stays attached
            // until Unloaded, so the configuration change after Save or Next is still handled.
            PrivacyEvents.PrivacyUserEvent -= OnPrivacyUserEvent;
        }

        //could only be made internal as otherwise not available for tests
        internal void CloseFromNavigated()
        {
            LoggingExtensions.LogTrace(this);
            // Marked seen before the dispatcher call, so the store is updated even when no
            // dispatcher is found.
            _store.PrivacySeen = true;
            // With no Application, it falls back to the calling thread's dispatcher. Invoke runs
            // the property updates synchronously, and setting IsEnabled to false disables both
            // commands.
            var dispatcher = Application.Current == null ? Dispatcher.CurrentDispatcher : Application.Current.Dispatcher;
            if (dispatcher != null)
            {
                dispatcher.Invoke(() =>
                {
                    IsDone = true;
                    LoggingExtensions.LogInfo(this,$"IsDone Set to true");
                    PrivacyVisibility = Visibility.Collapsed;
                    IsEnabled = false;
                });
            }
            //if ML has already seen privacy, we wont get OnNavigatedTo event being called
            if (!_privacySeenBefore)
            {
                // Announce that the navigation is done, so the Module should be removed
                EntireRegionModuleDoneEvent.Instance.Publish();
            }

        }

        private void OnPrivacyConfigurationChanged(object sender,
            PrivacyConfigurationChangedEventArgs configurationChangedEvent)
        {
            // Moves handling off the raising thread; the task is not awaited.
            Task.Run(() =>
            {
                LoggingExtensions.LogInfo(this, $" GA Permission = {_store.PrivacyPermissionGranted}");
                HandlePrivacyConfigurationChanged(configurationChangedEvent.NewPrivacyConfiguration);
            }).ConfigureAwait(false);
        }
        //could only be made internal as otherwise not available for tests
        internal void HandlePrivacyConfigurationChanged(PrivacyOnboardingModel newConfig)
        {
            // Keep track of what GA permission was.
            _store.PrivacyPermissionGranted = _googleAnalyticsYesButtonSelected = !newConfig.IsUnderAge && PrivacyUtil.IsGAConsentGranted(newConfig);

            // Under-age configurations always store false, whatever GA option is chosen. Save and
            // Next skip the consent event in ExecuteCloseButtonCommand, so for them it is built
            // here unless another path has already set the flag.
            if (!_isConsentChangedEventSent)
            {
                ConditionalsAfterPrivacyChanges();
            }

            // Inform any that care
            _delayGaLaunchCall.TrySetResult(true);
            // Runs after the permission is stored and the waiting Save/Next task is released.
            // TrySetResult keeps a second configuration change from throwing.
            OLSCacheValuesEvent.Instance.Publish();
        }

        //Could only be internal as otherwise not available in test
        internal void ConditionalsAfterPrivacyChanges()
        {
            // Set before anything else, so neither caller re-enters after this point.
            _isConsentChangedEventSent = true;

            var payload = new ConsentChangedEventPlayload();

            // Example: the baseline was false and the user accepts, so the choice is true and
            // GaConsentChanged is true; with the same choice as the baseline it is false.
            payload.GaConsentChanged = GaPermissionGrantedWhenLoaded != _googleAnalyticsYesButtonSelected;

            // The value is filled only when consent changed or privacy is not yet seen; otherwise
            // it keeps its default of false.
            if (payload.GaConsentChanged == true || !_store.PrivacySeen)
                payload.GaConsentValue = _googleAnalyticsYesButtonSelected;

            //It has been observed that for ML users, On-Boarding shows wrongly. Hence publish event only when customer has actually interacted on-boarding page 
            if (!_store.PrivacySeen || ConsentDataStore.HasSeenAPrivacy == true)
                ConsentChangedEvent.Instance.Publish(payload);

        }

        /// <summary>
        /// Hyperlink events go to ProcessHyperlinkClick, button events to ProcessButtonClick; any
        /// other event type is only logged.
        /// </summary>
        private void OnPrivacyUserEvent(object sender, PrivacyUserEventArgs userEvent)
        {
            LoggingExtensions.LogInfo(this, $"User Event Type {userEvent.PrivacyUserEventType}");

            if (userEvent is HyperlinkClickPrivacyUserEventArgs hyperlinkClickPrivacyUserEventArgs)
            {
                ProcessHyperlinkClick(hyperlinkClickPrivacyUserEventArgs);
                return;
            }

            if (userEvent is ButtonClickPrivacyUserEventArgs buttonClickPrivacyUserEventArgs)
            {
                ProcessButtonClick(buttonClickPrivacyUserEventArgs);
            }
        }

        //Could only be internal as otherwise not available in test
        internal void ProcessButtonClick(ButtonClickPrivacyUserEventArgs buttonClickPrivacyUserEventArgs)
        {
            LoggingExtensions.LogInfo(this, $"Type {buttonClickPrivacyUserEventArgs.OnboardingButtonType}");

            switch (buttonClickPrivacyUserEventArgs.OnboardingButtonType)
            {
                // Order: remember the choice, store it, opt in (which marks privacy seen), close
                // (which may publish the consent event), then announce GA launch and the closed
                // dialog.
                case OnboardingButtonType.AcceptAll:
                    _googleAnalyticsYesButtonSelected = true;
                    SendAcceptAllClicked();
                    SetOptIn(true);
                    ExecuteCloseButtonCommand("AcceptAll");
                    GaLaunchEvent.Instance.Publish();
                    EventAggregator.GetEvent<PrivacyClosedEvent>().Publish();
                    break;
                
                // Back only sends analytics; the view stays open.
                case OnboardingButtonType.Back:
                    SendManageBackClicked();
                    break;

                // The view closes first without the consent event. A thread-pool task then blocks
                // until HandlePrivacyConfigurationChanged completes _delayGaLaunchCall, and only
                // after that publishes GaLaunchEvent and PrivacyClosedEvent.
                case OnboardingButtonType.Save:
                case OnboardingButtonType.Next:
                    ExecuteCloseButtonCommand(buttonClickPrivacyUserEventArgs.OnboardingButtonType.ToString());

                    Task.Run(() =>
                    {
                        _ = _delayGaLaunchCall.Task.Result; //This will ensure we wait for consent lib update
                        GaLaunchEvent.Instance.Publish();
                        EventAggregator.GetEvent<PrivacyClosedEvent>().Publish();
                    });
                    break;

                // Mirrors AcceptAll with consent false.
                case OnboardingButtonType.DeclineAll:
                    _googleAnalyticsYesButtonSelected = false;
                    SendDeclineAllClicked();
                    SetOptIn(false);
                    ExecuteCloseButtonCommand("DeclineAll");
                    GaLaunchEvent.Instance.Publish();
                    EventAggregator.GetEvent<PrivacyClosedEvent>().Publish();
                    break;

                // Only tracks analytics; the view stays open for managing options.
                case OnboardingButtonType.ManageOptions:
                    SendManageOptionsClicked();
                    break;

                // Closes without recording a choice and without publishing the consent or GA
                // launch events.
                case OnboardingButtonType.ClosePrivacy:
                    CloseFromNavigated();
                    EventAggregator.GetEvent<PrivacyClosedEvent>().Publish();
                    break;

                default:
                    break;
            }
        }

        internal virtual void SetOptIn(bool optIn)
        {
            // Set before the opt-in call, so privacy is marked seen even if opting in throws.
            _store.PrivacySeen = true;
            try
            {
                AnalyticsLocator.AnalyticsService.AnalyticsOptIn(optIn);
            }
            catch
            {
                // Opting in may fail; the privacy choice is still kept
            }
        }

        private void ProcessHyperlinkClick(HyperlinkClickPrivacyUserEventArgs hyperlinkClickPrivacyUserEventArgs)
        {
            // Links clicked on the onboarding page and links from any other source go to different
            // analytics calls.
            if (hyperlinkClickPrivacyUserEventArgs.UserEventSource == UserEventSource.Onboarding)
            {
                SendOnboardingLinkClicked(hyperlinkClickPrivacyUserEventArgs.HyperlinkType.ToString());
                return;
            }

            SendManageLinkClicked(hyperlinkClickPrivacyUserEventArgs.HyperlinkType.ToString());
        }

        private void SendManageLinkClicked(string linkName)
        {
            PrivacyAnalytics.PrivacyOnboardingManageLinkClicked(linkName).ConfigureAwait(false);
        }

        private void SendManageBackClicked()
        {
            PrivacyAnalytics.PrivacyOnboardingManageOptionsBack().ConfigureAwait(false);
        }

        #endregion

        #region Region related methods

        /// <summary>
        /// Computed in the constructor and cleared when the dialog closes; it selects which
        /// onboarding definition is loaded.
        /// </summary>
        private bool ShouldSouthKoreaSeePrivacy { get; set; }

        /// <summary>
        /// Keys read from and written to the registry settings through _omenCommandCenterRegistry.
        /// </summary>
        private const string SOUTH_KOREA_PRIVACY_SEEN = "SouthKoreaPrivacySeen";
        private const string APP_LAUNCH_COUNT = "AppLaunchCount";
        private const string GAME_TIME_START_TIME = "GameTimeStartTime";
        private const string PRIVACY_SEEN = "PrivacySeen2";
        /// <summary>
        /// All five conditions must hold. Example: code KR, launch count 3, game-time start earlier
        /// in ticks than the policy start date set in code, PrivacySeen2 equal to 1 and the South
        /// Korea flag unset gives true. A count of 2, or the flag being set, gives false.
        /// </summary>
        internal bool ShouldSouthKoreaUserSeePrivacy()
        {
            // Fetches the country code again and blocks on it with Result.
            var countryCode = _featureToggle.GetCountryCodeAsync().Result?.ToUpper();
            var southKoreaPolicyStartDate = new DateTime(2022, 2, 22);

            // The launch count defaults to 0 here, which fails the check that follows.
            _omenCommandCenterRegistry.TryGetValueFromSettings(APP_LAUNCH_COUNT, out long appLaunchCount, 0);
            _omenCommandCenterRegistry.TryGetValueFromSettings(SOUTH_KOREA_PRIVACY_SEEN, out bool southKoreaPrivacySeen);
            _omenCommandCenterRegistry.TryGetValueFromSettings(GAME_TIME_START_TIME, out long gameTimeStartTime);
            _omenCommandCenterRegistry.TryGetValueFromSettings(PRIVACY_SEEN, out int privacySeenCount);
            return appLaunchCount >= 1 &&
                   countryCode == "KR" &&
                   gameTimeStartTime < southKoreaPolicyStartDate.Ticks &&
                   privacySeenCount == 1 &&
                   !southKoreaPrivacySeen;

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            LoggingExtensions.LogInfo(this, "Getting Privacy Onboarding");
            // Rebuilds the definition on each navigation; a non-empty option list means onboarding
            // is complete and the view closes.
            var privacyDefinitionForLaunchingAutoConsentLogic = GetPrivacyOnboardingFromService();

            LoggingExtensions.LogInfo(this,
                $"Configuration Options Length: {privacyDefinitionForLaunchingAutoConsentLogic.ConfigurationOptions.Length}");

            if (privacyDefinitionForLaunchingAutoConsentLogic.ConfigurationOptions.Length != 0)
            {
                LoggingExtensions.LogInfo(this, "Closing Privacy.");
                CloseFromNavigated();
            }
        }

        /// <summary>
        /// Always true, so Prism reuses this instance for every navigation request.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Not used
        }

        /// <summary>
        /// False, so the region drops this view when navigation moves away from it.
        /// </summary>
        public bool KeepAlive { get; } = false;

        #endregion
    }
}
