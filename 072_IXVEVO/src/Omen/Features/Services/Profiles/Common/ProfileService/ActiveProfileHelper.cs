using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    /// <summary>
    /// The shared active-profile id, kept as a JSON string in activeprofile.json of the shared
    /// profiles folder; the callback runs whenever any process writes it.
    /// </summary>
    public class ActiveProfileHelper : SharedFileNotifier, IActiveProfileHelper
    {
        private const string ACTIVE_PROFILE_FILE = "activeprofile.json";

        public ActiveProfileHelper(Action onActiveProfileChanged, string folderPath = null)
            : base(ACTIVE_PROFILE_FILE, onActiveProfileChanged, folderPath)
        {
        }

        public string GetActiveProfile()
        {
            return Read();
        }

        public void SetActiveProfile(string profileId)
        {
            Write(JsonConvert.SerializeObject(profileId));
        }
    }
}
