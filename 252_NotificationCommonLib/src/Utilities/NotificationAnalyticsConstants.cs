using System;

namespace NotificationCommonLib.Utilities
{
    /// <summary>
    /// This constant class containes the notification analytics related constants.
    /// </summary>
    public static class NotificationAnalyticsConstants
    {
        /// <summary>
        /// A fixed label string. Changing its text changes the reported value.
        /// </summary>
        public const string STEP_LABEL = "NA";
    }
    /// <summary>
    /// Custom Dimension IDs corresponding notification and GA category names.
    /// </summary>
    public enum AnalyticsSharedCustomDimensionNames
    {
        /// <summary>
        /// The explicit number is what gets reported, so renaming the member is harmless but
        /// changing 19 is not.
        /// </summary>
        ModuleName = 19, // AND04
    }

    /// <summary>
    /// Category IDs corresponding notification and GA category names.
    /// </summary>
    public enum AnalyticsEventCategoryNames
    {        
        Notifications = 9,/*---AND43 -----*/
    }

    /// <summary>
    /// Label IDs. The same number in another enum here, such as 13, is unrelated.
    /// </summary>
    public enum AnalyticsEventLabelNames
    {
        Yes = 13,/*---AND74 -----*/
        No = 14,/*---AND75 -----*/
    }

    /// <summary>
    /// Action IDs corresponding notification and GA action names.
    /// </summary>
    public enum AnalyticsEventActionNames
    {
        /// <summary>
        /// The values are explicit and have gaps. Give each new action its own number rather than
        /// relying on position.
        /// </summary>
        NotificationLoaded = 12,/*---AND53 -----*/
        NotificationClicked = 13,/*---AND54 -----*/
        NotificationFloatingShown =15,/*CC_ND_001 -----*/
        NotificationEmpty = 18,/*CC_ND_002 -----*/
        NotificationExpanded = 19,/*CC_ND_003 -----*/
        NotificationToggleNo = 21,/*CC_ND_006 -----*/
        NotificationToggleYes = 22,/*CC_ND_007 -----*/
        NotificationClearAll = 23,/*CC_ND_008 -----*/
        ToneForAllNotifications = 204, // AND189
        NewNotificationSeen = 225,
        NotificationAction = 227,
        DeleteNotification = 228,
        NotificationBoostAllGamesClicked = 229,
        NotificationBoostThisGameClicked = 230,
        NotificationDontShowAgainClicked = 231
    }
}
