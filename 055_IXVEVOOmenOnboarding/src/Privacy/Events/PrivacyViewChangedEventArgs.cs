/*
 * Describes a view change during privacy onboarding and works out the screen name reported with
 * it. Create is the only way to build an instance, because the setters are private. A button type
 * other than Undefined always produces the preferences screen name. Otherwise, the view state is
 * looked up in a fixed table.
 */
using IXVEVO.Omen.Onboarding.Privacy.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Onboarding.Privacy.Events
{
    /// <summary>
    /// Contains event data related to PrivacyViewChanged.
    /// </summary>
    public sealed class PrivacyViewChangedEventArgs : EventArgs
    {
        private const string PRIVACY_PREFERENCES = "/privacy_preferences";

        private static readonly IReadOnlyDictionary<PrivacyOnboardingViewState, string> ViewScreenNameLookup = new ReadOnlyDictionary<PrivacyOnboardingViewState, string>(new Dictionary<PrivacyOnboardingViewState, string>()
        {
            {PrivacyOnboardingViewState.Information, "/privacy_notice"},
            {PrivacyOnboardingViewState.Configuration, "/privacy_settings"},
        });

        /// <summary>
        /// Gets the ScreenName.
        /// </summary>
        public string ScreenName { get; private set; }

        /// <summary>
        /// Gets the PrivacyOnboardingViewState.
        /// </summary>
        public PrivacyOnboardingViewState ViewState { get; private set; }

        /// <summary>
        /// Example: Create(Configuration) gives "/privacy_settings", while Create(Configuration,
        /// any button other than Undefined) gives "/privacy_preferences". A view state missing from
        /// the table, passed with no button, gives an empty string.
        /// </summary>
        internal static PrivacyViewChangedEventArgs Create(PrivacyOnboardingViewState viewState, OnboardingButtonType onboardingButtonType = OnboardingButtonType.Undefined)
        {
            return new PrivacyViewChangedEventArgs
            {
                ViewState = viewState,
                ScreenName = (onboardingButtonType != OnboardingButtonType.Undefined) ? PRIVACY_PREFERENCES : (ViewScreenNameLookup.TryGetValue(viewState, out string screenName) ? screenName : string.Empty)
            };
        }
    }
}
