/*
 * An avatar name and game handle for one user, read from JSON "avatarName" into
 * RequesterAvatarName and "gameHandle" into GameHandle.
 */
using Newtonsoft.Json;

namespace IXVEVO.Omen.NotificationModule.Models
{
    public class UserInfoAvatarGameHandle
    {
        private string _avatarName = string.Empty;
        private string _gameHandle = string.Empty;

        [JsonProperty("avatarName")]
        public string RequesterAvatarName
        {
            get => _avatarName;
            set
            {
                if (value != _avatarName)
                {
                    _avatarName = value;
                }
            }
        }

        [JsonProperty("gameHandle")]
        public string GameHandle
        {
            get => _gameHandle;
            set
            {
                if (value != _gameHandle)
                {
                    _gameHandle = value;
                }
            }
        }
    }
}
