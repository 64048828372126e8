/*
 * Lists the notification categories; members take implicit values 0 to 7 in declaration order.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    public enum NotificationCategory
    {
        ALERTS_AND_EVENTS,
        APP_UPDATES,
        FEATURE_UPDATES,
        FRIEND_SOCIAL,
        GALLERY,
        WELCOME,
        EVENT_BASED,
        REWARDS
    }
}
