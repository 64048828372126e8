/*
 * Maps string keys under JSON "userDataMap" to avatar-name and game-handle pairs; the map is null
 * until deserialized or set.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IXVEVO.Omen.NotificationModule.Models
{
    public class UserInfoResponse
    {
        private Dictionary<string, UserInfoAvatarGameHandle> _usersInfoAvatarGameHandle;

        /// <summary>
        /// The blank line does not detach the attribute; it still applies to the property below.
        /// </summary>
        [JsonProperty("userDataMap")]

        public Dictionary<string, UserInfoAvatarGameHandle> UserAvatarGameHandle
        {
            get => _usersInfoAvatarGameHandle;
            set
            {
                if (value != _usersInfoAvatarGameHandle)
                {
                    _usersInfoAvatarGameHandle = value;
                }
            }
        }
    }
}
