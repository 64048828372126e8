/*
 * Holds the enum codes for reporting notification analytics: action, category, label and
 * custom-dimension identifiers with explicit numbers, plus the event-based subcategory names.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    /// <summary>
    /// The values are set explicitly and are not contiguous, so a cast to int yields these numbers
    /// rather than positions; changing one changes what gets reported.
    /// </summary>
    public enum AnalyticsEventActionNames
    {
        NotificationLoaded = 12,
        NotificationClicked = 13,
        NotificationFloatingShown = 15,
        NotificationEmpty = 18,
        NotificationExpanded = 19,
        NotificationToggleNo = 21,
        NotificationToggleYes = 22,
        NotificationClearAll = 23,
        ToneForAllNotifications = 204,
        NewNotificationSeen = 225,
        NotificationAction = 227,
        DeleteNotification = 228,
        NotificationBoostAllGamesClicked = 229,
        NotificationBoostThisGameClicked = 230,
        NotificationDontShowAgainClicked = 231
    }

    public enum AnalyticsEventCategoryNames
    {
        Notifications = 9
    }

    public enum AnalyticsEventLabelNames
    {
        Yes = 13,
        No = 14
    }

    public enum AnalyticsSharedCustomDimensionNames
    {
        ModuleName = 19
    }

    /// <summary>
    /// Unlike the enums above, these members take implicit values from 0 upward in declaration
    /// order, so inserting a member shifts every later value.
    /// </summary>
    public enum EventBasedSubCategory
    {
        GAME_CLOSED,
        NO_OF_GAMES_INSTALLED,
        CPU_THRESHOLD,
        GPU_THRESHOLD,
        TEMPRETURE_THRESHOLD,
        RUNNING_DISCORD,
        RUNNING_TWITCH,
        WINDOW_USER_LOGIN,
    }
}
