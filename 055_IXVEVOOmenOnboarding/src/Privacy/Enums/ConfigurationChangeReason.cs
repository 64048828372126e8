namespace IXVEVO.Omen.Onboarding.Privacy.Enums
{
    /// <summary>
    /// The reason why <see cref="PrivacyOnboardingModel"/> has been updated
    /// </summary>
    public enum ConfigurationChangeReason
    {
        /// <summary>
        /// Configuration has been updated by an unknown reason.
        /// </summary>
        Unknown,

        /// <summary>
        /// Configuration has been updated by the app's user.
        /// </summary>
        User,

        /// <summary>
        /// Configuration has been updated by a shared file update. 
        /// </summary>
        SharedFileUpdate,

        /// <summary>
        /// Configuration has been updated by age gate. 
        /// </summary>
        AgeGate,

        /// <summary>
        /// Configuration has been updated by a user session. 
        /// </summary>
        UserSession,

        /// <summary>
        /// Configuration has been updated by a migration. 
        /// </summary>
        Migration,

        // Also named by callers of the library.
        NotRequired,
        Manual,
        MANAGE,
        OnApplicationStartUp,
        FirstUse,
        OverAgeSelected,
    }
}
