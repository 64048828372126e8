namespace IXVEVO.Omen.Onboarding.Privacy.Enums
{
    using System;

    /// <summary>
    /// The person’s earlier, if any, selections to the ‘Change how your personal data is collected and used’ involved
    /// in the presentation of the Privacy Notice. This information may be already recorded for the current or previous
    /// versions of the policy; however, that detail is not provided to the content for presentation decisions.
    /// </summary>
    [Flags]
    public enum ConfigurationOptionSelections
    {
        /// <summary>
        /// Zero means no option is selected; bit tests against None are always false, so check it
        /// by equality.
        /// </summary>
        None = 0,
        Advertising = 1 << 0,
        PersonalizedSuggestions = 1 << 1,
        Analytics = 1 << 2,

        // Convenience
        AdvertisingAndPersonalizedSuggestions = Advertising | PersonalizedSuggestions,
        AdvertisingAndAnalytics = Advertising | Analytics,
        PersonalizedSuggestionsAndAnalytics = PersonalizedSuggestions | Analytics,
        /// <summary>
        /// Every bit set, value 7; a stored value above 7 carries bits no option defines.
        /// </summary>
        AdvertisingAndPersonalizedSuggestionsAndAnalytics = Advertising | PersonalizedSuggestions
            | Analytics,
    }
}
