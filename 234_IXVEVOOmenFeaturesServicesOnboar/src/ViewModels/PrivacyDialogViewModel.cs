/*
 * Backs the privacy dialog. It subscribes to the privacy event watcher as soon as it is built and
 * passes configuration, user and view events to the analytics handler. It asks the dialog to close
 * once the flow reports an accepted or cancelled state with a blank screen name. The handlers stay
 * attached until Dispose removes them.
 */
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Internal;
using IXVEVO.Omen.Onboarding.Privacy.Enums;
using IXVEVO.Omen.Onboarding.Privacy.Events;
using Prism.Services.Dialogs;
using System;
using static IXVEVO.Omen.Core.Utilities.Extensions.StringExtensions;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.ViewModels
{
    internal sealed class PrivacyDialogViewModel : DialogAwareBindableBase, IDisposable
    {
        private readonly IPrivacyAnalyticsHandler _privacyAnalyticsHandler;
        private readonly IPrivacyEventWatcher _privacyEventWatcher;

        public PrivacyDialogViewModel(IPrivacyAnalyticsHandler privacyAnalyticsHandler,
            IPrivacyEventWatcher privacyEventWatcher)
        {
            _privacyAnalyticsHandler = privacyAnalyticsHandler;
            _privacyEventWatcher = privacyEventWatcher;
            // Subscribing in the constructor forwards events from creation on; no navigation step
            // is needed to attach them.
            _privacyEventWatcher.PrivacyConfigurationChanged += OnPrivacyConfigurationChanged;
            _privacyEventWatcher.PrivacyUserEvent += OnPrivacyUserEvent;
            _privacyEventWatcher.PrivacyViewChanged += OnPrivacyViewChanged;
        }

        public void Dispose()
        {
            RemoveEventHandlers();
        }

        #region EventHandlers

        private void OnPrivacyConfigurationChanged(object sender,
            PrivacyConfigurationChangedEventArgs privacyConfigurationChangedEventArgs)
        {
            // Only the NotRequired reason reaches the analytics handler; any other configuration
            // change is dropped here.
            if (privacyConfigurationChangedEventArgs.ConfigurationChangeReason == ConfigurationChangeReason.NotRequired
            )
            {
                _privacyAnalyticsHandler.HandlePrivacyConfigurationChanged(privacyConfigurationChangedEventArgs);
            }
        }

        private void OnPrivacyUserEvent(object sender, PrivacyUserEventArgs privacyUserEventArgs)
        {
            _privacyAnalyticsHandler.HandlePrivacyUserEvent(privacyUserEventArgs);
        }

        private void OnPrivacyViewChanged(object sender, PrivacyViewChangedEventArgs privacyViewChangedEventArgs)
        {
            _privacyAnalyticsHandler.HandlePrivacyViewChanged(privacyViewChangedEventArgs);
            // The dialog closes only for a blank screen name together with Accepted or Cancelled.
            // Any non-blank screen name leaves it open, whatever the state.
            if (privacyViewChangedEventArgs.ScreenName.IsNullOrWhiteSpace())
            {
                if (privacyViewChangedEventArgs.ViewState == PrivacyOnboardingViewState.Accepted ||
                    privacyViewChangedEventArgs.ViewState == PrivacyOnboardingViewState.Cancelled)
                {
                    // Request to Close the Window
                    RaiseRequestCloseEvent();
                }
            }
        }

        #endregion EventHandlers

        #region Methods

        /// <summary>
        /// Must mirror the constructor's three subscriptions, or the watcher keeps delegates that
        /// point at this view model.
        /// </summary>
        private void RemoveEventHandlers()
        {
            _privacyEventWatcher.PrivacyConfigurationChanged -= OnPrivacyConfigurationChanged;
            _privacyEventWatcher.PrivacyUserEvent -= OnPrivacyUserEvent;
            _privacyEventWatcher.PrivacyViewChanged -= OnPrivacyViewChanged;
        }

        #endregion Methods
    }
}
