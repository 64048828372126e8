using IXVEVO.Omen.Features.Services.Notifications.Common.Enums;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    /// <summary>
    /// The analytics helpers' names for bits of the State column; each has the value of the
    /// NotificationSF flag it names.
    /// </summary>
    public enum NotificationState
    {
        ShownToastCompleted = NotificationSF.SHOWN_AS_TOAST_TRUE,
        Clicked_NS = NotificationSF.USER_LAUNCHED,
        UserDismissed_NS = NotificationSF.USER_CANCELLED,
        CompletedSuccess_NS = NotificationSF.USER_TIMEDOUT,
        Submitted_GA = NotificationSF.GA_SENT,
        Submitted_NS = NotificationSF.NS_SENT,
        /// <summary>
        /// ShownState column values (not State bits): 0 unseen, 2 read.
        /// </summary>
        UNREAD = 0,
        READ = 2
    }
}
