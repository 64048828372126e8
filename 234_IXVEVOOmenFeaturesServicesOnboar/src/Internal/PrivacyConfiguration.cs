/*
 * Holds the app's current privacy choices and keeps the rest of the app in step with them. It
 * subscribes to configuration-change notifications from the event watcher. On each change it swaps
 * in the new and old models, republishes app-wide state events, updates analytics opt-in, raises a
 * change notification for all properties and publishes a consent event saying whether analytics
 * consent flipped. Dispose detaches the handler.
 */
using System;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.GA;
using IXVEVO.Omen.Core.Common.OLSCacheValues;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Events;
using IXVEVO.Omen.Onboarding.Privacy.Data.Models;
using IXVEVO.Omen.Onboarding.Privacy.Enums;
using IXVEVO.Omen.Onboarding.Privacy.Events;
using Prism.Events;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Internal {
    internal sealed class PrivacyConfiguration : BindableBase, IPrivacyConfiguration, IDisposable {
        public string CountryCode { get; }
        /// <summary>
        /// Each Is...Enabled flag needs a complete configuration and the matching bit set in the
        /// selections; for example, selections holding Analytics alone give IsAnalyticsEnabled true
        /// and IsAdvertisingEnabled false.
        /// </summary>
        public bool IsAdvertisingEnabled => IsComplete && ((PrivacyModel.ConfigurationOptionSelections & ConfigurationOptionSelections.Advertising) == ConfigurationOptionSelections.Advertising);
        public bool IsAnalyticsEnabled => IsComplete && ((PrivacyModel.ConfigurationOptionSelections & ConfigurationOptionSelections.Analytics) == ConfigurationOptionSelections.Analytics);
        public bool IsPersonalizedSuggestionsEnabled => IsComplete && ((PrivacyModel.ConfigurationOptionSelections & ConfigurationOptionSelections.PersonalizedSuggestions) == ConfigurationOptionSelections.PersonalizedSuggestions);
        /// <summary>
        /// Complete means the model lists at least one configuration option; an empty list makes
        /// all three Is...Enabled flags false whatever the selections hold.
        /// </summary>
        public bool IsComplete => PrivacyModel.ConfigurationOptions.Length > 0;

        public PrivacyOnboardingModel PrivacyModel { get; private set; }
        public PrivacyOnboardingModel PreviousPrivacyModel { get; private set; }

        public PrivacyConfiguration(
            IAnalyticsService analyticsService,
            IEventAggregator eventAggregator,
            string countryCode,
            IPrivacyEventWatcher privacyEventWatcher,
            PrivacyOnboardingModel privacyModel) {
            _analyticsService = analyticsService;
            _eventAggregator = eventAggregator;
            _privacyEventWatcher = privacyEventWatcher;
            CountryCode = countryCode;
            PrivacyModel = privacyModel;
            _privacyEventWatcher.PrivacyConfigurationChanged += OnPrivacyConfigurationChanged;
            // If App is already consented notify the app to update state for the consented values immediately
            if (IsComplete) {
                // At construction PreviousPrivacyModel is still null, so only the cache-values
                // event is published here, not the launch event.
                UpdateApplicationPrivacyState();
            }
        }
        #region IDisposable
        /// <summary>
        /// The watcher forwards subscriptions to a static event, which would keep this instance
        /// reachable and receiving changes until the handler is removed here.
        /// </summary>
        public void Dispose() {
            _privacyEventWatcher.PrivacyConfigurationChanged -= OnPrivacyConfigurationChanged;
        }
        #endregion

        private void OnPrivacyConfigurationChanged(object sender, PrivacyConfigurationChangedEventArgs privacyConfigurationChangedEventArgs) {
            this.LogInfo($"Previous Privacy Options: {privacyConfigurationChangedEventArgs.OldPrivacyConfiguration?.ConfigurationOptionSelections} Current Privacy Options: {privacyConfigurationChangedEventArgs.NewPrivacyConfiguration.ConfigurationOptionSelections}");
            // Read before the models are replaced, so it reflects the old configuration and lets
            // the consent event report a real change.
            var previousIsAnalyticsEnabled = IsAnalyticsEnabled;

            PrivacyModel = privacyConfigurationChangedEventArgs.NewPrivacyConfiguration;
            // Assigned before UpdateApplicationPrivacyState, which publishes the launch event only
            // when the change came with an old configuration.
            PreviousPrivacyModel = privacyConfigurationChangedEventArgs.OldPrivacyConfiguration;

            UpdateApplicationPrivacyState();

            _analyticsService.AnalyticsOptIn(IsAnalyticsEnabled);
            // Anonymous analytics is opted in on every change, whatever the user chose; only full
            // analytics follows the selections.
            _analyticsService.AnonymousAnalyticsOptIn(true);
            // An empty property name tells bindings that all properties may have changed.
            RaisePropertyChanged(string.Empty);
            // GaConsentChanged is true only when the analytics flag differs from before, for
            // example false to true after the user accepts analytics.
            _eventAggregator.Publish<ConsentChangedEvent, ConsentChangedEventArgs>(new ConsentChangedEventArgs() {
                GaConsentChanged = previousIsAnalyticsEnabled != IsAnalyticsEnabled,
                GaConsentValue = IsAnalyticsEnabled
            });
        }
        private void UpdateApplicationPrivacyState() {
            if (PreviousPrivacyModel != null) {
                _eventAggregator.Publish<GaLaunchEvent>();
            }
            _eventAggregator.Publish<OLSCacheValuesEvent>();
        }


        #region Fields

        private readonly IAnalyticsService _analyticsService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IPrivacyEventWatcher _privacyEventWatcher;
        #endregion
    }
}
