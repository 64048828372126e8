namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// Default is 0; the other tags follow in order starting at 1.
    /// </summary>
    public enum ToastTag
    {
        Default = 0,
        AutoOC,
        RecommendToInstallHpseu,
        RecommendToUpdateDeviceFirmware,
        CloudbasedToastImages,
        UserNotificationToastImages,
        Apps,
        General,
        MacroConfig,
        Logo,
        AppLogoOverride,
        OMEN_Profiles_Notification,
        FirstAutoBoost,
        // Tags of the background power control's toasts (188): restart-app and system-overheating notices.
        UI,
        SystemOverheating,
    }
}
