namespace NotificationCommonLib.Utilities
{
    /// <summary>
    /// This class containes the enums for notification launch actions.
    /// </summary>
    public enum NotificationLaunchAction
    {
        /// <summary>
        /// dontShowAgain is 1 by position. Add new actions at the end.
        /// </summary>
        appLaunch = 0,
        dontShowAgain
    }
}
