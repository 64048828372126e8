namespace IXVEVO.Valvara.Features.Services.Notifications.Common.Utilities
{
    public enum NotificationMainCategories
    {
        Broadcast,
        User
    }
}
