/*
 * Names the two toast action kinds, DEFAULT (0) and CUSTOM (1).
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Enums
{
    public enum NotificationToastAction
    {
        DEFAULT,
        CUSTOM
    }
}
