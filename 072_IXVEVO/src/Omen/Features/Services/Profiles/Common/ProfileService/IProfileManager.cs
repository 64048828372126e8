using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    /// <summary>
    /// Current profile, profile list and profile mode of the profile manager.
    /// </summary>
    public interface IProfileManager
    {
        IProfile CurrentProfile { get; set; }
        List<IProfile> GetAllProfiles();
        IProfile GetProfileById(string profileId);
        void SetProfileMode(bool isManualMode);
        bool IsManualProfileMode();
    }
}
