namespace IXVEVO.Omen.Onboarding.Privacy.Enums
{
    public enum UserEventSource
    {
        /// <summary>
        /// Zero is Unknown, so an event with no source set stays distinguishable.
        /// </summary>
        Unknown=0,
        Notice=1,
        ManageOptions=2,

        // Also named by callers of the library.
        Onboarding = 3,
    }
}
