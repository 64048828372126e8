/*
 * Bundles one user's ID, user-level property map and list of profiles, mapped to the JSON names
 * userId, userProperties and profiles.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure
{
    /// <summary>
    /// Object encapulating all profile information for a user.
    /// </summary>
    public  class UserProfiles
    {
        [JsonProperty("userId")]
        public string UserID { get; set; }
        [JsonProperty("userProperties")]
        public Dictionary<string, object> UserLevelProfileProperties { get; set; }
        [JsonProperty("profiles")]
         public virtual List<Profile> Profiles { get; set; }

        /// <summary>
        /// UserLevelProfileProperties is not set here, so it stays null until it is assigned or
        /// filled by deserialization.
        /// </summary>
        public UserProfiles(string userid, List<Profile> profiles)
        {
            this.UserID = userid;
            this.Profiles = profiles;
        }

    }
}
