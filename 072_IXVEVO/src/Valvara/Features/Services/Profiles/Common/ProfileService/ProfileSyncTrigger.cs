namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    public enum ProfileSyncTrigger
    {
        BackgroundSyncOnStart,
        DeviceConnected,
        MacroChanged,
        MacroDeleted,
        MacroUpdated,
        ModuleChanged,
        PROFILE_SYNC_TRIGGER_CLOUD_SYNC,
        PROFILE_SYNC_TRIGGER_PROFILE_SYNC,
        SettingUpdated,
        SubValueChanged,
        SubkeyDeleted
    }
}
