/*
 * Decides whether to show a notification when an AI toggle is switched on while analytics and
 * personalized suggestions are not both enabled, and follows up after the user opens the privacy
 * settings. The toggle handlers record which toggle was clicked, global or individual, in static
 * fields and return whether the notification should appear. Choosing "Settings" arms a static
 * flag, closes the notification through the static NotificationClose handler, focuses the main
 * window and opens the privacy dialog. The next consent-changed event then republishes the toggle
 * event if both settings are now on, and disarms the flag either way. Because this state is
 * static, all instances share it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Enums;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Events;
using IXVEVO.Omen.ReleaseNotes.Prism;
using Prism.Services.Dialogs;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;

namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels
{
    public class OmenAINotificationViewModel : BindableBase
    {
        /// <summary>
        /// Static, like the two fields below, so a click recorded by one instance decides what a
        /// consent event handled by another instance publishes.
        /// </summary>
        private static IXVEVO.Omen.Features.Services.Games.Module.Enums.OmenAIToggleSource _currentToggleSource;
        private static bool _isOmenAIIndividualToggleEnabled;
        private static bool _shouldPublishEvent;

        public OmenAINotificationViewModel(IFeatureToggle featureToggle, IDialogService dialogService, IPrivacyConfiguration privacyConfiguration, Prism.Events.IEventAggregator eventAggregator)
        {
            FeatureToggle = featureToggle;
            DialogService = dialogService;
            PrivacyConfiguration = privacyConfiguration;
            EventAggregator = eventAggregator;

            NoThanksCommand = new DelegateCommand(NoThanksCommandExecute);
            SettingsCommand = new DelegateCommand(SettingsCommandExecute);

            // Each instance subscribes to consent changes, which drives the republish step in
            // OnConsentChangedEvent.
            EventAggregator.Subscribe<ConsentChangedEvent, ConsentChangedEventArgs>(OnConsentChangedEvent);
        }

        /// <summary>
        /// Static, so one handler serves every instance; CloseNotification raises it with the
        /// calling instance as sender.
        /// </summary>
        public static EventHandler NotificationClose { get; set; }

        public bool IsOmenAIFeatureEnabled => FeatureToggle.ShouldEnableOmenAIMvp() || FeatureToggle.ShouldEnableOmenAIPostCes();

        public ICommand NoThanksCommand { get; }

        public ICommand SettingsCommand { get; }

        private IDialogService DialogService { get; }

        private Prism.Events.IEventAggregator EventAggregator { get; }

        private IFeatureToggle FeatureToggle { get; }

        private IPrivacyConfiguration PrivacyConfiguration { get; }

        public bool OnGlobalOmenAIToggleClicked(bool isToggleOn)
        {
            _currentToggleSource = OmenAIToggleSource.Global;

            return ShouldDisplayOmenAINotification(isToggleOn);
        }

        public bool OnIndividualOmenAIToggleClicked(bool isToggleOn)
        {
            // The value is kept because a later consent change republishes it, whereas the global
            // path always republishes true.
            _isOmenAIIndividualToggleEnabled = isToggleOn;
            _currentToggleSource = OmenAIToggleSource.Individual;

            return ShouldDisplayOmenAINotification(isToggleOn);
        }

        private static void FocusMainWindowOnUi()
        {
            // Marshals the focus call onto the UI dispatcher. It does nothing when there is no
            // current Application or dispatcher, and skips the focus call when there is no main
            // window.
            Application.Current?.Dispatcher?.Invoke(() => Application.Current.MainWindow?.Focus());
        }

        private bool ArePrivacySettingsCorrect()
        {
            // Returns false when no privacy configuration is available.
            return PrivacyConfiguration != null && PrivacyConfiguration.IsAnalyticsEnabled && PrivacyConfiguration.IsPersonalizedSuggestionsEnabled;
        }

        private void CloseNotification()
        {
            NotificationClose?.Invoke(this, EventArgs.Empty);
        }

        private void NoThanksCommandExecute()
        {
            DialogAnalytics.DialogCallToActionClicked(CommonDialogButtonNames.NoThanks, GameLauncherStatics.OmenAINotificationEventLabel);
            CloseNotification();
        }

        private void OnConsentChangedEvent(ConsentChangedEventArgs args)
        {
            // Example: the individual toggle is turned on with analytics off, so the notification
            // is shown; the user clicks Settings and enables both options; the resulting consent
            // event publishes OmenAIIndividualToggleEvent with true.
            if (_shouldPublishEvent && ArePrivacySettingsCorrect())
            {
                if (_currentToggleSource == OmenAIToggleSource.Global)
                {
                    EventAggregator.Publish<OmenAIGlobalToggleEvent, bool>(true);
                }
                else if (_currentToggleSource == OmenAIToggleSource.Individual)
                {
                    EventAggregator.Publish<OmenAIIndividualToggleEvent, bool>(_isOmenAIIndividualToggleEnabled);
                }
            }

            // Cleared whether or not anything was published, so a later unrelated consent change
            // does not republish a toggle event.
            _shouldPublishEvent = false;
        }

        private void SettingsCommandExecute()
        {
            DialogAnalytics.DialogCallToActionClicked(CommonDialogButtonNames.Settings, GameLauncherStatics.OmenAINotificationEventLabel);
            // The flag is armed before the dialog opens, so a consent change made in the dialog
            // finds it set.
            _shouldPublishEvent = true;
            CloseNotification();
            FocusMainWindowOnUi();
            DialogService.ShowPrivacyDialog();
        }

        private bool ShouldDisplayOmenAINotification(bool isToggleOn)
        {
            // Example: feature flag on, toggle on, analytics on and suggestions off gives true.
            // With both privacy settings on, or with the toggle being turned off, it gives false.
            return IsOmenAIFeatureEnabled && isToggleOn && !(PrivacyConfiguration.IsAnalyticsEnabled && PrivacyConfiguration.IsPersonalizedSuggestionsEnabled);
        }
    }
}
