namespace IXVEVO.UnifiedLogin.Utilities
{
    public enum PrivacySettingTabEnums
    {
        PrivacySettings,
        NotificationSettings
    }
}
