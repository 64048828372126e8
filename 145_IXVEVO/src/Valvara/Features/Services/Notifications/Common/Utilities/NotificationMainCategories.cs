/*
 * Splits notifications into two main kinds: Broadcast (0) and User (1).
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    public enum NotificationMainCategories
    {
        Broadcast,
        User
    }
}
