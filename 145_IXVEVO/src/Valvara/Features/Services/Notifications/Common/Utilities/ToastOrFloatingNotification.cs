namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    /// <summary>
    /// Explicit values 1 and 2, so zero is not a valid member.
    /// </summary>
    public enum ToastOrFloatingNotification
    {
        Floating = 1,
        Toast = 2,
    }
}
