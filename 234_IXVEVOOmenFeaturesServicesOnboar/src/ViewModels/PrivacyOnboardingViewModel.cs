/*
 * Backs the full-region privacy onboarding page. Handlers are attached to the privacy event
 * watcher when the view is navigated to, and each event is passed to the analytics handler. When
 * the flow reports an accepted or cancelled state with a blank screen name, the view model
 * detaches, shows the prime bar again, sets IsDone and publishes EntireRegionModuleDoneEvent.
 * KeepAlive keeps the instance in the region after it is navigated away from.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Events;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Internal;
using IXVEVO.Omen.Onboarding.Privacy.Enums;
using IXVEVO.Omen.Onboarding.Privacy.Events;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using static IXVEVO.Omen.Core.Utilities.Extensions.StringExtensions;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.ViewModels
{
    internal sealed class PrivacyOnboardingViewModel : BindableBase, IDisposable, INavigationAware, IRegionMemberLifetime
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IPrivacyAnalyticsHandler _privacyAnalyticsHandler;
        private readonly IPrivacyEventWatcher _privacyEventWatcher;
        /// <summary>
        /// Only ever set to true, in OnPrivacyViewChanged.
        /// </summary>
        private bool _isDone;

        public PrivacyOnboardingViewModel(IEventAggregator eventAggregator,
            IPrivacyAnalyticsHandler privacyAnalyticsHandler, IPrivacyEventWatcher privacyEventWatcher)
        {
            _eventAggregator = eventAggregator;
            _privacyAnalyticsHandler = privacyAnalyticsHandler;
            _privacyEventWatcher = privacyEventWatcher;
        }

        public bool IsDone { get => _isDone; private set => SetProperty(ref _isDone, value); }

        #region IRegionMemberLifetime implementation

        /// <summary>
        /// True keeps this instance in the region when it is deactivated, so its state and
        /// subscriptions survive.
        /// </summary>
        public bool KeepAlive => true;

        #endregion

        public void Dispose()
        {
            RemoveEventHandlers();
        }

        #region INavigationAware implementation

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets the existing instance serve every navigation request instead of
            // a new one being created.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Handlers are attached here rather than in the constructor, so nothing is forwarded
        /// before the view is navigated to. Each call adds them again.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _privacyEventWatcher.PrivacyConfigurationChanged += OnPrivacyConfigurationChanged;
            _privacyEventWatcher.PrivacyUserEvent += OnPrivacyUserEvent;
            _privacyEventWatcher.PrivacyViewChanged += OnPrivacyViewChanged;
        }

        #endregion INavigationAware implementation

        #region EventHandlers

        private void OnPrivacyConfigurationChanged(object sender,
            PrivacyConfigurationChangedEventArgs privacyConfigurationChangedEventArgs)
        {
            // NotRequired means onboarding is finished, so this handler unsubscribes itself. The
            // detach comes before the forward call, so this last event still reaches analytics.
            if (privacyConfigurationChangedEventArgs.ConfigurationChangeReason == ConfigurationChangeReason.NotRequired
            ) // Privacy Onboarding Completed
            {
                _privacyEventWatcher.PrivacyConfigurationChanged -= OnPrivacyConfigurationChanged;
            }

            _privacyAnalyticsHandler.HandlePrivacyConfigurationChanged(privacyConfigurationChangedEventArgs);
        }

        private void OnPrivacyUserEvent(object sender, PrivacyUserEventArgs privacyUserEventArgs)
        {
            _privacyAnalyticsHandler.HandlePrivacyUserEvent(privacyUserEventArgs);
        }

        private void OnPrivacyViewChanged(object sender, PrivacyViewChangedEventArgs privacyViewChangedEventArgs)
        {
            _privacyAnalyticsHandler.HandlePrivacyViewChanged(privacyViewChangedEventArgs);
            // The page finishes only for a blank screen name together with Accepted or Cancelled.
            // A named screen leaves every handler subscribed.
            if (privacyViewChangedEventArgs.ScreenName.IsNullOrWhiteSpace())
            {
                if (privacyViewChangedEventArgs.ViewState == PrivacyOnboardingViewState.Accepted ||
                    privacyViewChangedEventArgs.ViewState == PrivacyOnboardingViewState.Cancelled)
                {
                    // Only the user and view handlers are dropped here. The configuration handler
                    // stays until NotRequired arrives or Dispose runs.
                    _privacyEventWatcher.PrivacyUserEvent -= OnPrivacyUserEvent;
                    _privacyEventWatcher.PrivacyViewChanged -= OnPrivacyViewChanged;
                    // The prime bar is shown and IsDone is set before the done event is published,
                    // so IsDone is already true when that event goes out.
                    _eventAggregator.Publish<PrimeBarVisibilityEvent, bool>(true);
                    IsDone = true;
                    _eventAggregator.Publish<EntireRegionModuleDoneEvent>();
                }
            }
        }

        #endregion EventHandlers

        #region Methods

        /// <summary>
        /// Removes all three handlers, including any that the event handlers above already
        /// detached.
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
