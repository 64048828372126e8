namespace IXVEVO.Omen.Onboarding.Privacy.Enums
{
    public enum DisplaySource
    {
        /// <summary>
        /// Values are explicit, so renumbering changes any stored or passed integer.
        /// </summary>
        Onboarding = 0,
        Configuration = 1,

        // Also named by callers of the library.
        UserReadRequested = 2,
        Omen = 3,
    }
}
