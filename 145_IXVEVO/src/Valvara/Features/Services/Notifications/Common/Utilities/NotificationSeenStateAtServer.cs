/*
 * Server seen states start at SHOWN = 0, so their numbers differ from NotificationSeenState, where
 * Shown is 1.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    public enum NotificationSeenStateAtServer
    {
        SHOWN,
        READ
    }
}
