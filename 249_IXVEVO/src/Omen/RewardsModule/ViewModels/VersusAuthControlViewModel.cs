/*
 * Runs the third-party sign-in step of rewards onboarding. On load it hides the sub-menu and, on
 * the thread pool, marks consent granted. It then subscribes to the notify pipe's
 * authentication-complete event and asks the command pipe to start third-party auth with the date
 * of birth received through navigation. When the result arrives, the handler unsubscribes and
 * reports a one-time analytic. On success it marks onboarding complete and navigates to the
 * dashboard on the UI thread; on failure it shows an error dialog. When a test state object is
 * passed, methods set flags on it in place of pipe calls, dialogs, navigation and store writes.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using IXVEVO.Omen.Core.Analytics;
using static IXVEVO.Omen.Core.Common.CloudService.CloudApi;
using IXVEVO.Omen.Core.Common.ConsentManager;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Notify;
using IXVEVO.Omen.RewardsModule.Properties;
using IXVEVO.Omen.RewardsModule.Utilities;
using JetBrains.Annotations;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.RewardsModule.ViewModels;

/// <summary>
/// Flags that the view model's methods set in place of their side effects when a test state is
/// passed.
/// </summary>
public sealed class VersusAuthControlTestState
{
    public bool IsOnboardingComplete { get; set; }
    public bool LoginControl { get; set; }
    public bool Logout { get; set; }
    public bool NavigateToErrorScreen { get; set; }
    public RegisterDeviceStatus NavigateToErrorScreenState { get; set; }
    public RegisterDeviceStatus RegisterDeviceForRewardsOverride { get; set; }
    public bool RegisterDeviceWithRewards { get; set; }
    public bool ReportSingleSignOnResultAnalytic { get; set; }
    public bool ReportSingleSignOnResultAnalyticState { get; set; }
    public bool SetClientConfig { get; set; }
    public bool Use3rdParty { get; set; }
}

public sealed class VersusAuthControlViewModel : DialogAwareBindableBase, INavigationAware
{
    /// <summary>
    /// Passes null for both services; the region manager is used only for dashboard navigation and
    /// the dialog service only for error dialogs.
    /// </summary>
    public VersusAuthControlViewModel()
        : this(null, null)
    {
    }

    private readonly IDialogService _dialogService;
    private readonly IRegionManager _regionManager;
    private bool _isErrorModal = true;

    public VersusAuthControlViewModel(IRegionManager regionManager, IDialogService dialogService)
    {
        // True until the view is navigated to or a failed result arrives, and set true again on
        // unload.
        _isFirstTimeLoading = true;
        _regionManager = regionManager;
        _dialogService = dialogService;

        CloseCommand = new DelegateCommand(ExecuteClose);
        LoadedCommand = new DelegateCommand(ExecuteLoaded);
        UnloadedCommand = new DelegateCommand(ExecuteUnloaded);
    }

    public override event Action<IDialogResult> RequestClose;

    public DelegateCommand CloseCommand { get; }

    /// <summary>
    /// Internal code writes the backing field directly, so those changes raise no property-change
    /// notification.
    /// </summary>
    [UsedImplicitly]
    public bool IsFirstTimeLoading
    {
        get => _isFirstTimeLoading;
        set => SetProperty(ref _isFirstTimeLoading, value);
    }

    [UsedImplicitly]
    public bool IsErrorModal
    {
        get => _isErrorModal;
        // Set only when an error dialog is about to be shown.
        private set => SetProperty(ref _isErrorModal, value);
    }

    [UsedImplicitly]
    public DelegateCommand LoadedCommand { get; }

    [UsedImplicitly]
    public DelegateCommand UnloadedCommand { get; }

    private readonly ConsentDataStore _consentDataStore = new();

    private readonly IEventAggregator _eventAggregator = Mediator.EventAggregator;

    /// <summary>
    /// Guards the one-time analytic, because results are handled on thread-pool threads.
    /// </summary>
    private readonly object _newAccountAnalyticLock = new();

    private readonly RewardsStore _occCommonStore = new();
    private ErrorNotification _currentErrorNotification;
    /// <summary>
    /// Date of birth passed through navigation; it controls whether the account-created analytic is
    /// sent.
    /// </summary>
    private DateTime? _dateOrBirth;
    private bool _isNewAccountAnalyticReported;
    private bool _isFirstTimeLoading;

    private SubMenuVisibilityChangeEvent SubMenuVisibilityChangeEvent => _eventAggregator.GetEvent<SubMenuVisibilityChangeEvent>();

    public void ExecuteLoaded()
    {
        this.LogTrace();

        SubMenuVisibilityChangeEvent.Publish(Visibility.Hidden);

    // Reset analytics tracking flag for new screen load
    _isNewAccountAnalyticReported = false;

        // Starts the sign-in on the thread pool without awaiting it, so loading the view does not
        // wait on the pipe call.
        Task.Run(() => BeginOAuthFlow()).ConfigureAwait(false);
    }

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
        // Clearing this flag here means a later age-check violation result shows the error dialog.
        _isFirstTimeLoading = false;
        // The "as" cast gives null when the parameter is not a DateTime.
        _dateOrBirth = navigationContext.Parameters["DateOfBirthNavigationKey"] as DateTime?;
    }

    internal void BeginOAuthFlow(VersusAuthControlTestState testState = null)
    {
        // Consent is recorded before the auth request is sent.
        _consentDataStore.PrivacyPermissionGrantedVersusSystems = true;

        Use3rdPartyAuth(testState, _dateOrBirth);
    }

    internal async Task OnAuthenticationComplete(VersusAuthControlTestState testState, RewardsSdkStatus rewardsSdkStatus)
    {
        if (testState != null)
        {
            testState.RegisterDeviceWithRewards = true;
        }

        var authenticated = rewardsSdkStatus.AuthenticationStatus.IsAuthenticated;

        ReportSingleSignOnSuccessAnalytic(authenticated, testState);

        if (authenticated)
        {
            SetOnBoardingComplete(testState);

            // View tracking is skipped when no tracker is available.
            if (AnalyticsLocator.AnalyticsService.AnaLibTrackEvent != null)
                AnalyticsLocator.AnalyticsService.AnaLibTrackEvent.SetCurrentViewAndTrackView("Rewards",
                    "/rewards_onboarding_authentication").ConfigureAwait(false);

            if (testState == null &&
                Application.Current.Dispatcher != null)
            {
                // This runs on a thread-pool thread, so navigation is marshalled to the UI
                // dispatcher.
                await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Action(() =>
                        RewardsUtility.NavigateToRewardsScreen(_regionManager, "RewardsDashboardControlV3")));
            }
        }
        else
        {
            // Example: AgeCheckViolation with _isFirstTimeLoading true shows no dialog but clears
            // the flag, so a second violation result does show one; any other error code always
            // goes on to NavigateToErrorScreen.
            if (rewardsSdkStatus.AuthenticationStatus.DeviceRegistrationCheckErrorCode !=
                RegisterDeviceStatus.AgeCheckViolation ||
                //_isFirstTimeLoading is a bool attached to a property which is set true when the first time loading page opens.
                _isFirstTimeLoading == false)
            {
                NavigateToErrorScreen(rewardsSdkStatus.AuthenticationStatus.DeviceRegistrationCheckErrorCode, testState);
            }

            //set _isFirstTimeLoading to false to get it started with someother page from Rewards
            _isFirstTimeLoading = false;
        }
    }

    internal void Use3rdPartyAuth(VersusAuthControlTestState testState, DateTime? dateOfBirth)
    {
        if (testState != null)
        {
            testState.Use3rdParty = true;
        }

        DoThirdPartyAuth(testState, dateOfBirth);
    }

    private void DoThirdPartyAuth(VersusAuthControlTestState testState, DateTime? dateOfBirth)
    {
        // With a test state, the pipes are never touched.
        if (testState != null)
        {
            return;
        }

        // Removing before adding keeps exactly one subscription, even if the flow is started
        // several times.
        RewardsNotifyPipeManager.OnAuthenticationComplete -= OnAuthenticationComplete;
        RewardsNotifyPipeManager.OnAuthenticationComplete += OnAuthenticationComplete;

        RewardsCommandPipeUtility.ThirdPartyAuth(dateOfBirth);
    }

    private void ExecuteClose()
    {
        RequestClose?.Invoke(new DialogResult());
    }

    private void ExecuteUnloaded()
    {
        this.LogTrace();

        // Unsubscribing here stops a late result from acting on a view that is gone; the open
        // error notification is dismissed too.
        _isFirstTimeLoading = true;
        RewardsNotifyPipeManager.OnAuthenticationComplete -= OnAuthenticationComplete;

        SubMenuVisibilityChangeEvent.Publish(Visibility.Visible);

        // Reset analytics flag for next load
        _isNewAccountAnalyticReported = false;

        _currentErrorNotification?.Dismiss();
    }

    private void NavigateToErrorScreen(RegisterDeviceStatus registerDeviceStatus, VersusAuthControlTestState testState)
    {
        if (testState != null)
        {
            testState.NavigateToErrorScreen = true;
            testState.NavigateToErrorScreenState = registerDeviceStatus;
            testState.Logout = registerDeviceStatus == RegisterDeviceStatus.AgeCheckViolation;
            return;
        }

        // Success never produces a dialog, even when it reaches this method.
        if (registerDeviceStatus == RegisterDeviceStatus.Success)
        {
            return;
        }

        Action errorCallback = () =>
        {
            FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs("LaunchView", string.Empty));
        };

        Action signOutCallback = () =>
        {
            LogoutUtilitiesHolder.Instance.LogoutActions(_occCommonStore);
        };

        // Invoke blocks this worker thread while the UI thread builds the notification and shows
        // the Prism dialog.
        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
        {
            ErrorNotification notification = new ErrorNotification
            {
                Title = Resources.AccountCreationError,
                ButtonLabel = Resources.Ok,
                ButtonAction = errorCallback
            };

            // An age-check violation offers sign-out as the main button and a close button that
            // goes to the launch view.
            if (registerDeviceStatus == RegisterDeviceStatus.AgeCheckViolation)
            {
                notification.Title = Resources.AccountCreationViolation;
                notification.ButtonLabel = Resources.SignOut;
                notification.AltButtonLabel = Resources.Close;
                notification.ButtonAction = signOutCallback;
                notification.AltButtonAction = errorCallback;
            }

            // Force setting to modal
            IsErrorModal = true;

            // The previous notification is dismissed before it is replaced, so at most one is
            // current.
            _currentErrorNotification?.Dismiss();
            _currentErrorNotification = notification;

            // Do not remove this part since this sets focus to Omen App (GGS-1325)
            if (Application.Current.MainWindow != null && !Application.Current.MainWindow.IsActive)
            {
                Application.Current.MainWindow.Activate();
            }

            // The notification travels under a shared key, and OnDialogClosed reads it back from
            // the dialog result.
            IDialogParameters dialogParameters = new DialogParameters
            {
                { RewardsUtility._errorNotificationString, notification }
            };

            // Prism's ShowDialog is modal, so the dispatcher Invoke above returns only after the
            // dialog closes.
            _dialogService.ShowDialog("RewardsErrorControl", dialogParameters, OnDialogClosed);
        }));
    }

    private void OnAuthenticationComplete(object sender, RewardsSdkStatus rewardsSdkStatus)
    {
        // Unsubscribes first so each subscription handles one result, then passes it to the async
        // overload with no test state.
        RewardsNotifyPipeManager.OnAuthenticationComplete -= OnAuthenticationComplete;

        Task.Run(() => OnAuthenticationComplete(null, rewardsSdkStatus)).ConfigureAwait(false);
    }

    private void OnDialogClosed(IDialogResult dialogResult)
    {
        // Handles only notifications that are not yet completed: it runs ExecutableAction if one
        // is set, otherwise it calls Dismiss.
        if (dialogResult.Parameters.TryGetValue(RewardsUtility._errorNotificationString, out ErrorNotification notification) && notification.IsCompleted == false)
        {
            // Marking it completed first means a later Dismiss on this notification, such as from
            // unload, does nothing.
            notification.IsCompleted = true;

            if (notification.ExecutableAction != null)
            {
                notification.ExecutableAction.Invoke();
            }
            else
            {
                notification?.Dismiss();
            }
        }
    }

    private void ReportSingleSignOnSuccessAnalytic(bool isSuccessful, VersusAuthControlTestState testState)
    {
        if (testState != null)
        {
            testState.ReportSingleSignOnResultAnalytic = true;
            testState.ReportSingleSignOnResultAnalyticState = isSuccessful;
            return;
        }

        // Double-checked under the lock so concurrent results report at most once. The flag is set
        // even when no date of birth exists, so each load makes one attempt, and load and unload
        // reset it.
        if (_isNewAccountAnalyticReported == false)
        {
            lock (_newAccountAnalyticLock)
            {
                if (_isNewAccountAnalyticReported == false)
                {
                    _isNewAccountAnalyticReported = true;
                    if (_dateOrBirth.HasValue)
                    {
                        AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.TrackRewardsWinfiniteAccountCreated(isSuccessful, "Rewards").ConfigureAwait(false);
                    }
                }
            }
        }
    }

    private void SetOnBoardingComplete(VersusAuthControlTestState testState)
    {
        if (testState != null)
        {
            testState.IsOnboardingComplete = true;
            return;
        }

        // Records onboarding completion in the rewards store.
        _occCommonStore.RewardsOnboardingCompleted = true;
    }
}
