namespace IXVEVO.Omen.Features.Services.Profiles.Module.Analytics.Enums
{
    /// <summary>
    /// The different categories for Profiles analytics events
    /// </summary>
    public enum ProfileEventCategoryNames
    {
        /// <summary>
        /// Title: Profile
        /// </summary>
        Profiles = 17,

        /// <summary>
        /// Background Profile analytics
        /// </summary>
        Background_Profiles
    }
}
