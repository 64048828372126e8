namespace IXVEVO.UnifiedLogin.Utilities
{
    public enum NotificationAlertType
    {
        FLOATING,
        TOAST
    }
}
