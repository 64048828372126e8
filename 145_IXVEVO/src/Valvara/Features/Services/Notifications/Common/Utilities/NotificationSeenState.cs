/*
 * Tracks local seen state as Unseen (0), Shown (1) and Read (2).
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    public enum NotificationSeenState
    {
        Unseen,
        Shown,
        Read
    }
}
