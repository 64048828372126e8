namespace IXVEVO.Omen.Onboarding.Privacy.Enums
{
    /// <summary>
    /// The person’s configuration selection results for Advertising, Personalized Recommendations, and Analytics.
    /// These values are collected through the ‘Change how your personal data is collected and used’ UX involved in the
    /// presentation of the Privacy Notice. This information affects the Tailored Experience consent level per
    /// the Personal Data Collection and Use summary. Provide one selection per item.
    /// </summary>
    public enum PrivacyOnboardingConfigurationOptionValue
    {
        /// <summary>
        /// Unset is zero, separate from No, so a missing choice is never read as declined.
        /// </summary>
        Unset = 0,
        /// <summary>
        /// Not flags: each item takes exactly one of these values, never a combination.
        /// </summary>
        Yes = 1,
        No = 2,
    }
}
