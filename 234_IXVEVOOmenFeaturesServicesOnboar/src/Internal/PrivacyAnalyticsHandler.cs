/*
 * Turns privacy onboarding events into analytics calls and, for some consent choices, a record in
 * the current user's registry. Three public handlers take configuration changes, user clicks and
 * view changes; click events are routed by their runtime type to a button helper or a hyperlink
 * helper. Each path filters out unknown sources, undefined types or non-user reasons, maps the
 * button or link to a fixed action string, and then calls TrackPrivacyEvent or TrackPrivacyView on
 * the analytics service. Configuration changes also mark analytics as initialized in the settings
 * provider before any filtering.
 */
using System;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Onboarding.Privacy.Enums;
using IXVEVO.Omen.Onboarding.Privacy.Events;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Internal {
    internal sealed class PrivacyAnalyticsHandler : IPrivacyAnalyticsHandler {
        internal PrivacyAnalyticsHandler(
            IAnalyticsService analyticsService,
            IOmenCommandCenterSettingsProvider omenCommandCenterSettingsProvider,
            IRegistryService registryService) {
            _analyticsService = analyticsService;
            _omenCommandCenterSettingsProvider = omenCommandCenterSettingsProvider;
            _registryService = registryService;
        }
        #region Event Handlers

        public void HandlePrivacyConfigurationChanged(PrivacyConfigurationChangedEventArgs privacyConfigurationChangedEventArgs) {
            this.LogInfo($"ConfigurationChangeReason: {privacyConfigurationChangedEventArgs.ConfigurationChangeReason} ButtonType: {privacyConfigurationChangedEventArgs.ButtonType} UserEventSource: {privacyConfigurationChangedEventArgs.UserEventSource}");
            // Written on every call, including non-user changes, so the flag is set as soon as any
            // configuration change arrives.
            _omenCommandCenterSettingsProvider.SetIntegerValue(ANALYTICS_INITIALIZED, 1);
            // Non-user reasons stop here, so only changes the user made are tracked or saved.
            if (privacyConfigurationChangedEventArgs.ConfigurationChangeReason != ConfigurationChangeReason.User) {
                return;
            }

            var action = string.Empty;
            // Button types not listed here, such as Learn or Back, leave action empty, so the
            // tracking block below is skipped.
            switch (privacyConfigurationChangedEventArgs.ButtonType) {
                case OnboardingButtonType.ManageOptions:
                case OnboardingButtonType.ConfirmOptions:
                    {
                        // ManageOptions is chosen only when an old configuration exists and has no
                        // options. A null old configuration makes the null-conditional yield null,
                        // which does not equal 0, so it falls to StandalonePrivacy, as does an old
                        // configuration that already has options.
                        action = privacyConfigurationChangedEventArgs.OldPrivacyConfiguration?.ConfigurationOptions.Length == 0
                            ? "ManageOptions"
                            : "StandalonePrivacy";
                    }
                    break;
                case OnboardingButtonType.AcceptAll:
                    action = "AcceptBtnClicked";
                    break;
                case OnboardingButtonType.DeclineAll:
                    action = "DeclineBtnClicked";
                    break;
            }

            if (!string.IsNullOrWhiteSpace(action)) {
                // The label is the integer value of the new ConfigurationOptionSelections flags;
                // the new configuration is assumed non-null here, unlike the old one.
                var label = ((int)privacyConfigurationChangedEventArgs.NewPrivacyConfiguration.ConfigurationOptionSelections).ToString();
                this.LogInfo($"TrackPrivacyEvent called. action: {label} and label: {action}");
                _analyticsService.TrackPrivacyEvent(label, action);
                // StandalonePrivacy changes are tracked but not written to the registry; accept,
                // decline and ManageOptions results are also saved.
                if (action != "StandalonePrivacy") {
                    SavePrivacyData(label, action);
                }
            }
        }

        /// <summary>
        /// Dispatches on the runtime type of the arguments; any other PrivacyUserEventArgs type is
        /// logged above and then ignored.
        /// </summary>
        public void HandlePrivacyUserEvent(PrivacyUserEventArgs privacyUserEventArgs) {
            this.LogInfo($"PrivacyUserEventType: {privacyUserEventArgs.PrivacyUserEventType}");

            switch(privacyUserEventArgs) {
                case ButtonClickPrivacyUserEventArgs buttonClickPrivacyUserEventArgs:
                    HandleButtonClickPrivacyUserEvent(buttonClickPrivacyUserEventArgs);
                    break;
                case HyperlinkClickPrivacyUserEventArgs hyperlinkClickPrivacyUserEventArgs:
                    HandleHyperlinkClickPrivacyUserEvent(hyperlinkClickPrivacyUserEventArgs);
                    break;
                default:
                    break;
            }
        }

        public void HandlePrivacyViewChanged(PrivacyViewChangedEventArgs privacyViewChangedEventArgs) {
            this.LogInfo($"PrivacyViewState: {privacyViewChangedEventArgs.ViewState}");
            // Unknown view states are logged and dropped; of the remaining states, only StandAlone
            // and EmbeddedInApp produce a tracked view, and the others return without a log.
            if (privacyViewChangedEventArgs.ViewState == PrivacyOnboardingViewState.Unknown) {
                this.LogWarn("Skipping PrivacyViewChanged because ViewState was undefined.");
                return;
            }
            if (privacyViewChangedEventArgs.ViewState == PrivacyOnboardingViewState.StandAlone ||
                privacyViewChangedEventArgs.ViewState == PrivacyOnboardingViewState.EmbeddedInApp) {
                _analyticsService.TrackPrivacyView(privacyViewChangedEventArgs.ScreenName);
            }
        }
        #endregion
        #region Event Handling Helpers

        /// <summary>
        /// Tracks only accept and decline clicks, with the action taken from the button type and
        /// "NA" as the second argument; clicks with an unknown source or an undefined button type
        /// are logged and dropped first.
        /// </summary>
        private void HandleButtonClickPrivacyUserEvent(ButtonClickPrivacyUserEventArgs buttonClickPrivacyUserEventArgs) {
            if (buttonClickPrivacyUserEventArgs.UserEventSource == UserEventSource.Unknown) {
                this.LogWarn("Skipping ButtonClickPrivacyUserEventArgs because UserEventSource is Unknown.");
                return;
            }
            if (buttonClickPrivacyUserEventArgs.OnboardingButtonType == OnboardingButtonType.Undefined) {
                this.LogWarn("Skipping ButtonClickPrivacyUserEventArgs because OnboardingButtonType is Undefined.");
                return;
            }
            this.LogInfo($"ButtonType: {buttonClickPrivacyUserEventArgs.OnboardingButtonType} UserEventSource: {buttonClickPrivacyUserEventArgs.UserEventSource}");

            var action = string.Empty;
            // Only AcceptAll and DeclineAll set an action; the listed cases and any other value
            // leave it empty.
            switch (buttonClickPrivacyUserEventArgs.OnboardingButtonType) {
                case OnboardingButtonType.AcceptAll:
                    action = "AcceptBtnClicked";
                    break;
                case OnboardingButtonType.DeclineAll:
                    action = "DeclineBtnClicked";
                    break;
                case OnboardingButtonType.Learn:
                case OnboardingButtonType.ManageOptions:
                case OnboardingButtonType.ReadNoticeLink:
                case OnboardingButtonType.ConfirmOptions:
                case OnboardingButtonType.Back:
                    // Don't track the button clicks we are not interested in.
                    break;
            }
            // An empty action means the click is not tracked; this warning is logged for every
            // ignored button type, including expected ones such as Back.
            if (string.IsNullOrEmpty(action)) {
                this.LogWarn($"OnboardingButtonType: {buttonClickPrivacyUserEventArgs.OnboardingButtonType} could not be converted to an Event Action value.");
                return;
            }
            _analyticsService.TrackPrivacyEvent(action, "NA");
        }

        /// <summary>
        /// Hyperlink clicks are tracked with the link type's enum name as the label and an action
        /// chosen by the event's source.
        /// </summary>
        private void HandleHyperlinkClickPrivacyUserEvent(HyperlinkClickPrivacyUserEventArgs hyperlinkClickPrivacyUserEventArgs) {
            if (hyperlinkClickPrivacyUserEventArgs.UserEventSource == UserEventSource.Unknown) {
                this.LogWarn("Skipping hyperlinkClickPrivacyUserEventArgs because UserEventSource was unknown.");
                return;
            }
            // Undefined link types only produce a warning and are still tracked, with the label
            // "Undefined".
            if (hyperlinkClickPrivacyUserEventArgs.HyperlinkType == HyperlinkType.Undefined) {
                this.LogWarn("HyperlinkType is Undefined.");
            }
            var label = hyperlinkClickPrivacyUserEventArgs.HyperlinkType.ToString();
            this.LogInfo($"HyperlinkType: {label} UserEventSource: {hyperlinkClickPrivacyUserEventArgs.UserEventSource}");
            // An Onboarding source gives NoticeLinkClicked; any other known source gives
            // ManageOptionsLinkClicked.
            var action = hyperlinkClickPrivacyUserEventArgs.UserEventSource == UserEventSource.Onboarding
                ? "NoticeLinkClicked"
                : "ManageOptionsLinkClicked";

            _analyticsService.TrackPrivacyEvent(action, label);
        }
        #endregion
        #region Data Handling

        /// <summary>
        /// Serializes a record with the current UTC time and the category Onboarding to JSON, then
        /// stores it. Because the registry value name is fixed, each call replaces the previous
        /// record.
        /// </summary>
        private void SavePrivacyData(string action, string label) {
            var privacyEventData = JsonConvert.SerializeObject(new PrivacyEventData() {
                LastTimeStamp = DateTime.UtcNow,
                Category = "Onboarding",
                Action = action,
                Label = label
            });
            SetPrivacyEventDataToStore(privacyEventData);
        }

        private void SetPrivacyEventDataToStore(string privacyData) {
            // GetOrCreate makes sure the settings subkey exists under the current user before the
            // write, and the using block disposes the key right after the single SetValue.
            using (var key = _registryService.GetOrCreateRegistryKey(
                       OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser)) {
                key.SetValue(PRIVACY_EVENT_DATA, privacyData);
            }
        }
        #endregion
        #region Fields

        private readonly IAnalyticsService _analyticsService;
        private readonly IOmenCommandCenterSettingsProvider _omenCommandCenterSettingsProvider;
        private readonly IRegistryService _registryService;
        /// <summary>
        /// Settings name that is set to 1 on every configuration change.
        /// </summary>
        private static string ANALYTICS_INITIALIZED => "AnalyticsInitialized";
        private const string PRIVACY_EVENT_DATA = "PrivacyEventData";

        #endregion
    }
}
