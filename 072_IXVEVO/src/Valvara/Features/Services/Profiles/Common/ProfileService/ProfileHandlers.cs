namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    public delegate void ProfileChangeHandler();
    public delegate void ProfileListChangeHandler();
    public delegate void PersistentProfileChangeHandler(bool active);
    public delegate void ProfileChangeFromPipeCommandHandler();
    public delegate void SyncProfileWithCloudHandler(ProfileSyncParams args);
    public delegate void ProfileImportedHandler(string profileId);
    public delegate void ProfileDeletedHanlder(string profileId);
    public delegate void MacroChangedHandler(string macroPath);
    public delegate void MacroDeletedHandler(string macroPath);
    public delegate void SubkeyDeletedHandler(string path);
    public delegate void ValueDeletedHandler(string feature, string valueKey);
    public delegate void ProfileCommandReceived(ProfileCmd cmd);
}
