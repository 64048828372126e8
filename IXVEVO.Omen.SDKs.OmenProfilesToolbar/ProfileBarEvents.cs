// IXVEVO.Omen.SDKs.OmenProfilesToolbar: the profiles toolbar's events (ProfileBarEvents), a namespace root that no part holds; the notices the profile pages send to the toolbar.
using System;

namespace IXVEVO.Omen.SDKs.OmenProfilesToolbar.Events
{
    public class ProfileBarEvents
    {
        public static ProfileBarEvents Instance { get; } = new ProfileBarEvents();

        public event Action<string> ProfileListModified;

        public event Action<string> ProfileSelectedFromLogic;

        public event Action<string> UserIdChanged;

        public void PublishProfileListModified(string profileId)
        {
            ProfileListModified?.Invoke(profileId);
        }

        public void PublishProfileSelectedFromLogic(string profileId)
        {
            ProfileSelectedFromLogic?.Invoke(profileId);
        }

        public void PublishUserIdChanged(string userId)
        {
            UserIdChanged?.Invoke(userId);
        }
    }
}
