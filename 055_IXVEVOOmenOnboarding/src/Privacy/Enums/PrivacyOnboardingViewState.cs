namespace IXVEVO.Omen.Onboarding.Privacy.Enums
{
    /// <summary>The view state of the privacy user experience.</summary>
    /// <remarks>There can only be a single one of these views visible.</remarks>
    public enum PrivacyOnboardingViewState
    {
        /// <summary>
        /// Zero is Unknown, so a default state shows none of the views.
        /// </summary>
        Unknown = 0,
        Information = 1,
        Configuration = 2,
        Skip = 3,
        Done = 4,

        // Also named by callers of the library.
        Accepted = 5,
        Cancelled = 6,
        StandAlone = 7,
        EmbeddedInApp = 8,
        SaveAndExit = 9,
        SaveAndContinue = 10,
    }
}
