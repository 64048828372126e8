using System;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    /// <summary>
    /// Change stamp of the profile list, kept in profileschanged.json of the shared profiles
    /// folder; the callback runs whenever any process writes a new stamp.
    /// </summary>
    public class ProfilesChangedHelper : SharedFileNotifier
    {
        private const string PROFILES_CHANGED_FILE = "profileschanged.json";

        public ProfilesChangedHelper(Action onProfilesChanged, string folderPath = null)
            : base(PROFILES_CHANGED_FILE, onProfilesChanged, folderPath)
        {
        }

        public void SetChangedProfile(string changeStamp)
        {
            Write(changeStamp);
        }
    }
}
