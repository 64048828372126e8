/*
 * Runs the prompt and progress view for installing one Microsoft Store package, and launches it
 * through the protocol launcher when the install is done. InstallOasisConfirmEvent starts the host
 * path: it shows the Default screen, and Yes publishes InstallInProgressEvent, which this class
 * also handles. InstallAcceptInProgressEvent starts the spectator path and goes straight to
 * installing. InstallOasis subscribes to the package manager's status events, and
 * OnMSStoreInstallChanged turns them into progress, the error screen or FinishInstall. A cancel or
 * an error sends one cancel notice per attempt through DirectCallingAPIHelper. _callData,
 * _shouldInitiateParty and _isAlreadyCancelledResponseSent carry state between these handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents;
using IXVEVO.Omen.Core.Mqtt.Background.Enums;
using IXVEVO.Omen.Core.Mqtt.Background.Models;
using IXVEVO.Omen.LaunchLibrary;
using IXVEVO.Omen.MSStoreInstall;
using IXVEVO.Omen.OmenCommandCenterBackground.Enums;
using static IXVEVO.Omen.OmenCommandCenterBackground.Helpers.DirectCallingAnalytics;
using IXVEVO.UnifiedLogin.Utilities.DirectCalling;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Windows.ApplicationModel.Store.Preview.InstallControl;

namespace IXVEVO.Omen.OmenCommandCenterBackground.ViewModels
{
    public sealed class OasisInstallViewModel : BindableBase
    {
        /// <summary>
        /// Used for every installed and installing query, for the progress percentage, and as the
        /// key into Constants.PackageFamilyNameToProductId when a product id is needed.
        /// </summary>
        private const string PACKAGE_FAMILY_NAME_SPECTATE = "AD2F1837.OMENSpectate_v10z8vjag6ke6";
        private const string ERROR_MESSAGE = "An error occurred while installing OMEN Oasis";
        /// <summary>
        /// Written when the store reports Ready, so the bar reads full just before FinishInstall
        /// hides the control.
        /// </summary>
        private const double MAX_PROGRESS_VALUE = 100d;

        private readonly IEventAggregator _eventAggregator;

        private readonly IProtocolAppLauncher _protocolAppLauncher;
        private readonly MSStorePackageManager _packageManager;
        
        /// <summary>
        /// The reference is readonly, but its contents are not: the confirm and accept handlers
        /// overwrite UserId and PartyId in place, and FinishInstall and the cloud cancel call read
        /// them later.
        /// </summary>
        private readonly IncomingCallEventArgs _callData;
        private Visibility _controlVisibility = Visibility.Hidden;
        private OasisInstallScreen _screenState = OasisInstallScreen.Default;
        private double _progressBarValue;
        /// <summary>
        /// True after a confirm event (host) and false after an accept event (spectator). It picks
        /// the analytics category and, in FinishInstall, whether to start a new party or join an
        /// existing one.
        /// </summary>
        private bool _shouldInitiateParty;
        /// <summary>
        /// Makes SendCancelledEventThroughCloud send at most once per install attempt. StartInstall
        /// clears it at the start of each attempt.
        /// </summary>
        private bool _isAlreadyCancelledResponseSent;

        /// <summary>
        /// These accessors look the event up in the aggregator on each use instead of caching it.
        /// </summary>
        private ChangeBgVisibilityEvent ChangeBackgroundVisibilityEvent => _eventAggregator.GetEvent<ChangeBgVisibilityEvent>();
        private ChangeInstallBgVisibilityEvent ChangeInstallBgVisibilityEvent => _eventAggregator.GetEvent<ChangeInstallBgVisibilityEvent>();
        private ClearOriginalCallerEvent ClearOriginalCallerEvent => _eventAggregator.GetEvent<ClearOriginalCallerEvent>();
        /// <summary>
        /// Both checks ask the package manager on every read, so they show the store's current
        /// state and not a stored flag.
        /// </summary>
        private bool IsOasisInstalling => _packageManager.IsPackageInstalling(PACKAGE_FAMILY_NAME_SPECTATE);
        private bool IsOasisInstalled => _packageManager.IsPackageInstalled(PACKAGE_FAMILY_NAME_SPECTATE);
        public DelegateCommand YesCommand { get; }
        public DelegateCommand NoCommand { get; }
        public DelegateCommand CloseCommand { get; }
        public DelegateCommand CancelCommand { get; }
        public DelegateCommand ContinueInstallCommand { get; }
        public DelegateCommand CancelInstallCommand { get; }
        public DelegateCommand OpenMicrosoftStoreCommand { get; }

        public Visibility ControlVisibility
        {
            get => _controlVisibility;
            private set => SetProperty(ref _controlVisibility, value);
        }

        public double ProgressBarValue
        {
            get => _progressBarValue;
            private set => SetProperty(ref _progressBarValue, value);
        }
        
        public OasisInstallScreen ScreenState
        {
            get => _screenState;
            private set => SetProperty(ref _screenState, value);
        }
        
        /// <summary>
        /// Host when the flow began with the confirm event, Spectator when it began with the accept
        /// event or no event has set the flag yet.
        /// </summary>
        private DirectCallingAnalytics.EventCategory AnalyticCategory => _shouldInitiateParty
            ? DirectCallingAnalytics.EventCategory.Host
            : DirectCallingAnalytics.EventCategory.Spectator;

        
        /// <summary>
        /// The store manager gets OnMSStoreLogCallback, which throws its messages away.
        /// </summary>
        public OasisInstallViewModel()
            :this(Mediator.EventAggregator, new ProtocolAppLauncher(), new MSStorePackageManager(default, OnMSStoreLogCallback))
        { }

        public OasisInstallViewModel(IEventAggregator aggregator, IProtocolAppLauncher appLauncher, MSStorePackageManager manager)
        {
            // All three dependencies are required, and a null one throws ArgumentNullException
            // before any subscription is made.
            _protocolAppLauncher = appLauncher ?? throw new ArgumentNullException(nameof(appLauncher));
            _eventAggregator = aggregator ?? throw new ArgumentNullException(nameof(aggregator));
            _packageManager = manager ?? throw new ArgumentNullException(nameof(manager));

            _shouldInitiateParty = false;
            // Empty ids are placeholders until a confirm or accept event supplies real ones.
            _callData = new IncomingCallEventArgs(string.Empty, string.Empty);
            
            // Because of ThreadOption.UIThread, these handlers run on the UI thread and can set
            // the bound properties directly.
            _eventAggregator.GetEvent<InstallOasisConfirmEvent>()
                .Subscribe(OnInstallConfirmEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<InstallInProgressEvent>()
                .Subscribe(OnInstallingEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<InstallAcceptInProgressEvent>()
                .Subscribe(OnInstallingAcceptEvent, ThreadOption.UIThread);

            ResetProgressBar();
            YesCommand = new DelegateCommand(OnYesClicked);
            NoCommand = new DelegateCommand(OnNoClicked);
            CloseCommand = new DelegateCommand(OnCloseClicked);
            CancelCommand = new DelegateCommand(OnCancelClicked);
            ContinueInstallCommand = new DelegateCommand(OnContinueInstallClicked);
            CancelInstallCommand = new DelegateCommand(OnCancelInstall);
            OpenMicrosoftStoreCommand = new DelegateCommand(OnOpenMicrosoftStore);
        }

        /// <summary>
        /// InstallOasis subscribes just before starting the download. FinishInstall, a successful
        /// cancel and the error path unsubscribe, so a later attempt does not add a second handler.
        /// </summary>
        private void SubscribeToInstallChanged()
        {
            _packageManager.InstallStatusChanged += OnMSStoreInstallChanged;
        }

        private void UnsubscribeInstallChanged()
        {
            _packageManager.InstallStatusChanged -= OnMSStoreInstallChanged;
        }

        private void UpdateProgressBar(double value)
        {
            ProgressBarValue = value;
        }

        private void ResetProgressBar()
        {
            UpdateProgressBar(0d);
        }

        /// <summary>
        /// Publishes both background visibility changes and the caller-clearing event before the
        /// control itself is hidden.
        /// </summary>
        private void HideScreen()
        {
            ChangeInstallBgVisibilityEvent.Publish(false);
            ChangeBackgroundVisibilityEvent.Publish(new ChangeBgVisibilityEventArgs(false, BgVisibilityChangedControls.DirectCallingScanScreen));
            ClearOriginalCallerEvent.Publish();
            ControlVisibility = Visibility.Hidden;
        }

        private void ShowDefaultScreen()
        {
            ControlVisibility = Visibility.Visible;
            ScreenState = OasisInstallScreen.Default;
        }

        private void ShowInstallScreen()
        {
            ControlVisibility = Visibility.Visible;
            ScreenState = OasisInstallScreen.Install;
        }

        private void ShowCancelScreen()
        {
            ControlVisibility = Visibility.Visible;
            ScreenState = OasisInstallScreen.Cancel;
        }

        private void ShowErrorScreen()
        {
            DirectCallingAnalytics.SendErrorScreenViewHit();
            
            ControlVisibility = Visibility.Visible;
            ScreenState = OasisInstallScreen.Error;
        }

        /// <summary>
        /// Unsubscribes first, so later status events cannot call FinishInstall again. Host mode
        /// starts a party with a one-item list holding _callData.UserId; spectator mode joins
        /// _callData.PartyId.
        /// </summary>
        private void FinishInstall()
        {
            DirectCallingAnalytics.SendInstallationCompletedEvent(AnalyticCategory);
            
            UnsubscribeInstallChanged();
            ControlVisibility = Visibility.Hidden;
            ChangeInstallBgVisibilityEvent.Publish(false);
            ChangeBackgroundVisibilityEvent.Publish(new ChangeBgVisibilityEventArgs(false, BgVisibilityChangedControls.DirectCallingScanScreen));
            ClearOriginalCallerEvent.Publish();
            if (_shouldInitiateParty)
            {
                this.LogInfo($"Initiating Oasis Party with URI", nameof(FinishInstall));
                _protocolAppLauncher.LaunchOasisToInitiateParty(OasisLaunchArgs.LAUNCH_SOURCE.APPS_BG, new List<string> { _callData.UserId });
            }
            else
            {
                _protocolAppLauncher.LaunchOasisWithParty(_callData.PartyId, OasisLaunchArgs.LAUNCH_SOURCE.DIRECT_CALLING);
            }
        }

        private async Task InstallOasis()
        {
            // Returns without resetting progress or subscribing when the package is already
            // installed or installing, so the current subscription and progress value stay as they
            // are.
            if (IsOasisInstalled || IsOasisInstalling)
            {
                return;
            }
            
            ResetProgressBar();
            SubscribeToInstallChanged();

            // Nothing runs after this await, so leaving the UI context with ConfigureAwait(false)
            // has no effect here. Progress arrives through the status event instead.
            await _packageManager.InstallPackageFromAppStoreAsync(PACKAGE_FAMILY_NAME_SPECTATE).ConfigureAwait(false);
        }

        private bool TryGetOasisProductId(out string productId)
        {
            return Constants.PackageFamilyNameToProductId.TryGetValue(PACKAGE_FAMILY_NAME_SPECTATE, out productId);
        }

        /// <summary>
        /// Returns false when the family name has no product id in the mapping, or when the package
        /// manager does not cancel.
        /// </summary>
        private bool TryCancelInstallation()
        {
            if (TryGetOasisProductId(out var productId))
            {
                return _packageManager.CancelInstallation(productId);
            }
            return false;
        }

        /// <summary>
        /// The published event reaches this view model's own OnInstallingEvent, which switches to
        /// the install screen and starts the install.
        /// </summary>
        private void OnYesClicked()
        {
            DirectCallingAnalytics.SendInstallScreenYesClickEvent(AnalyticCategory);
            _eventAggregator.GetEvent<InstallInProgressEvent>().Publish();
            DirectCallingAnalytics.SendInstallationScreenViewHit();
        }

        private void OnNoClicked()
        {
            DirectCallingAnalytics.SendInstallScreenNoClickEvent(AnalyticCategory);
            HideScreen();
        }

        private void OnCloseClicked()
        {
            DirectCallingAnalytics.SendInstallScreenCloseClickEvent(AnalyticCategory);
            HideScreen();
        }

        /// <summary>
        /// Only shows the cancel confirmation; the download keeps going unless OnCancelInstall
        /// runs.
        /// </summary>
        private void OnCancelClicked()
        {
            DirectCallingAnalytics.SendInstallationCancelledEvent(AnalyticCategory);

            ShowCancelScreen();
            
            DirectCallingAnalytics.SendCancelInstallScreenViewHit();
        }

        private void OnContinueInstallClicked()
        {
            DirectCallingAnalytics.SendCancellationContinueInstallEvent(AnalyticCategory);
            ShowInstallScreen();
        }

        /// <summary>
        /// Sends the cloud notice before trying to cancel. On a successful cancel it cleans up and
        /// hides. If the package is installed already, it only hides. Otherwise it only
        /// unsubscribes and leaves the cancel screen showing.
        /// </summary>
        private async void OnCancelInstall()
        {
            DirectCallingAnalytics.SendCancellationCancelEvent(AnalyticCategory);

            await SendCancelledEventThroughCloud();
            
            if (TryCancelInstallation())
            {
                UnsubscribeInstallChanged();
                ResetProgressBar();
                HideScreen();
            }
            else if (IsOasisInstalled)
            {
                HideScreen();
            }
            else
            {
                UnsubscribeInstallChanged();
            }
        }
        
        /// <summary>
        /// Ignored while the package is installed or installing. Otherwise it sets host mode,
        /// stores the user id and waits on the Default screen for Yes or No.
        /// </summary>
        private void OnInstallConfirmEvent(string userId)
        {
            if (IsOasisInstalled || IsOasisInstalling)
            {
                return;
            }

            ChangeInstallBgVisibilityEvent.Publish(true);
            ChangeBackgroundVisibilityEvent.Publish(new ChangeBgVisibilityEventArgs(true, BgVisibilityChangedControls.InstallOasisScreen));
            DirectCallingAnalytics.SendInstallScreenViewHit();
            _shouldInitiateParty = true;
            _callData.UserId = userId;
            ShowDefaultScreen();
        }

        /// <summary>
        /// Spectator path: it stores both ids and starts installing without a confirmation screen.
        /// </summary>
        private async void OnInstallingAcceptEvent(IncomingCallEventArgs data)
        {
            ChangeInstallBgVisibilityEvent.Publish(true);
            ChangeBackgroundVisibilityEvent.Publish(new ChangeBgVisibilityEventArgs(true, BgVisibilityChangedControls.InstallOasisScreen));
            _shouldInitiateParty = false;
            _callData.UserId = data.UserId;
            _callData.PartyId = data.PartyId;

            DirectCallingAnalytics.SendInstallationScreenViewHit();

            await StartInstall().ConfigureAwait(false);
        }

        private async void OnInstallingEvent()
        {
            await StartInstall().ConfigureAwait(false);
        }

        /// <summary>
        /// Clearing the flag here lets each new attempt send its own single cancel notice.
        /// </summary>
        private Task StartInstall()
        {
            _isAlreadyCancelledResponseSent = false;
            ShowInstallScreen();

            return InstallOasis();
        }

        private void OnOpenMicrosoftStore()
        {
            // The install-error analytics event is sent with the fixed message, because this
            // button is reached from the error screen.
            DirectCallingAnalytics.SendInstallErrorEvent(AnalyticCategory, ERROR_MESSAGE);
            if (TryGetOasisProductId(out var productId))
            {
                // Opens the store product page only when a product id is known. The screen is
                // hidden in either case.
                var storeUri = $"ms-windows-store://pdp/?ProductId={productId}";
                Process.Start(storeUri);
            }
            HideScreen();
        }
        
        private async Task SendCancelledEventThroughCloud()
        {
            if (_isAlreadyCancelledResponseSent)
            {
                return;
            }

            // The flag is set before the await, so a second call made while the request is in
            // flight returns at once.
            _isAlreadyCancelledResponseSent = true;

            try
            {
                var re = await DirectCallingAPIHelper.CancelledInstallingOasisAsync(new List<string> { _callData.UserId });
                // A non-OK status is logged at info level, and any exception is logged and not
                // rethrown, so a failed notice never stops the cancel or error flow.
                if (re != HttpStatusCode.OK)
                {
                    this.LogInfo($"{nameof(OasisInstallViewModel)} Failed to send Cancel_Install Call Response: {re}", nameof(SendCancelledEventThroughCloud));
                }
            }
            catch (Exception e)
            {
                this.LogException(e, "Failed to send api call.", nameof(SendCancelledEventThroughCloud));
            }
        }

        private async void OnMSStoreInstallChanged(object sender, string[] args)
        {
            AppInstallState appStatus;
            // The second entry of the event arguments holds the state name. If parsing fails,
            // appStatus keeps the enum's default value and is mapped like any other state.
            Enum.TryParse(args[1], out appStatus);
            var status = MSStorePackageManager.GetInstallState(appStatus);
            if (status == InstallStatus.Error)
            {
                // igoring error while cancelling install
                if (appStatus == AppInstallState.Canceled)
                    return;

                // A failed install is cancelled on the store side, the handler is detached, one
                // cancel notice is sent, and the error screen is shown.
                TryCancelInstallation();
                UnsubscribeInstallChanged();
                await SendCancelledEventThroughCloud();
                ShowErrorScreen();
                return;
            }

            if (status == InstallStatus.DownloadingOrInstalling)
            {
                var percentageCompleted = _packageManager.PackageInstallingPercentageComplete(PACKAGE_FAMILY_NAME_SPECTATE);
                // Equal percentages are skipped, so repeated status events with no progress do not
                // rewrite the bar.
                if (percentageCompleted != ProgressBarValue)
                {
                    UpdateProgressBar(percentageCompleted);
                }
                
            }
            else if (status == InstallStatus.Ready)
            {
                // For example, a last reported 87 jumps to 100 here before FinishInstall hides the
                // control and launches the app.
                UpdateProgressBar(MAX_PROGRESS_VALUE);
                FinishInstall();
            }
        }

        /// <summary>
        /// Empty on purpose as a sink: package manager log messages are dropped.
        /// </summary>
        private static void OnMSStoreLogCallback(string message)
        {
        }
    }
}
