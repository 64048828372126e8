namespace IXVEVO.Omen.Features.Services.Notifications.Common.Enums
{
    /// <summary>
    /// These are bit masks meant to be combined. The user outcomes include bits 0 and 1:
    /// USER_LAUNCHED = 1+2+8 = 11.
    /// </summary>
    public enum NotificationSF
    {
        NONE = 0,
        ENABLED = NONE,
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
        CLICKED_IN_APP = 1 << 1 | 1 << 12,
        DISMISS = USER_CANCELLED,
        BLOCKED_SETTING = USER_BLOCKED,
        /// <summary>
        /// The background plug-in's names for the same bits: a new notification starts at
        /// COMPLETE (no bits); SHOWN|DISMISSED|INTERACTED is USER_CANCELLED and
        /// SHOWN|DISMISSED|BLOCKED is USER_BLOCKED; SUBMITTED is the analytics-sent bit.
        /// </summary>
        COMPLETE = NONE,
        SHOWN = SHOWN_AS_TOAST_TRUE,
        DISMISSED = ANY_USER_ACTION,
        INTERACTED = 1 << 2,
        BLOCKED = 1 << 4,
        SUBMITTED = ANY_ANAYTICS_SENT,
        SCHEDULED = SCHEDULED_AS_TOAST_TRUE
    }
}
