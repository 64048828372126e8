using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.Storage
{
    /// <summary>
    /// Profile and user-property access that the profile manager goes through.
    /// </summary>
    public interface IProfileProviderUtility
    {
        string DesktopModeProfileId { get; set; }
        string GetPersistentProfileId();
        void UpdatePersistentProfile(string profileId);
        void ClearPersistentProfile();
        bool IsManualProfileMode();
        void SetManualProfileMode(bool isManualMode);
        bool SaveProfile(IProfile profile, bool updateTimestamp = true);
        IProfile LoadProfile(string profileId);
        IProfile CreateProfile(string profileId);
    }
}
