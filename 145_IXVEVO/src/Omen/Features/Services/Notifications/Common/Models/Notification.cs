namespace IXVEVO.Omen.Features.Services.Notifications.Common.Models
{
    public class Notification
    {
    }
}
