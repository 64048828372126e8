namespace NotificationCommonLib.Enums
{
    /// <summary>
    /// These are bit masks meant to be combined. The user outcomes include bits 0 and 1:
    /// USER_LAUNCHED = 1+2+8 = 11.
    /// </summary>
    public enum NotificationSF
    {
        NONE = 0,
        SHOWN_AS_TOAST_TRUE = 1 << 0,
        ANY_USER_ACTION = 1 << 1,
        USER_CANCELLED = 1 << 0 | 1 << 1 | 1 << 2,
        USER_LAUNCHED = 1 << 0 | 1 << 1 | 1 << 3,
        USER_BLOCKED = 1 << 0 | 1 << 1 | 1 << 4,
        /// <summary>
        /// It has no ANY_USER_ACTION bit, so testing that bit matches cancel, launch and block but
        /// not timeout (33).
        /// </summary>
        USER_TIMEDOUT = 1 << 0 | 1 << 5,
        ANY_ANAYTICS_SENT = 1 << 6,
        GA_SENT = 1 << 7,
        MS_SENT = 1 << 6 | 1 << 8,
        SCHEDULED_AS_TOAST_TRUE = 1 << 9,
        RESHOW_PENDING = 1 << 10,
        GA_BG_SENT = 1 << 6 | 1 << 11,
        NS_SENT = 1 << 6 | 1 << 13,
        /// <summary>
        /// Names the MS analytics step reads: the user outcomes above and the sent bit it marks
        /// as finished.
        /// </summary>
        ACCEPTED = SHOWN_AS_TOAST_TRUE,
        USER_FOCUSSED = ANY_USER_ACTION,
        USER_CLICKED = USER_LAUNCHED,
        USER_DISMISSED = USER_CANCELLED,
        DISABLED = USER_BLOCKED,
        FINISHED = NS_SENT
    }
}
