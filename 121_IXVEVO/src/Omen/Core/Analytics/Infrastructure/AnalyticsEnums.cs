/*
 * Numeric codes for shared analytics event actions and categories.
 */
namespace IXVEVO.Omen.Core.Analytics.Infrastructure
{
    public enum SharedEventActionNames
    {
        HomeVideoClicked = 193
    };

    public enum SharedEventCategoryNames
    {
        HomePage = 8,
        /// <summary>
        /// The members after this count up by one: Authentication is 11, Navigation 12, TopBar 13
        /// and EventFeatureCategory 14.
        /// </summary>
        Account = 10,
        Authentication,
        Navigation,
        TopBar,
        EventFeatureCategory
    };
}
