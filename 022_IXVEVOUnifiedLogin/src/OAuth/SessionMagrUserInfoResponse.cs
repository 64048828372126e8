/*
 * Deserializes the session manager's user info into the same members as
 * OC_SessionMagrUserInfoResponse, but reads five fields from different keys: welvavel_idp_type,
 * country_residence, user_id, first_name and last_name. The gamer handle, avatar and friend-widget
 * keys are the same camelCase names, and they are read into private fields wrapped by public
 * string properties.
 */
namespace IXVEVO.UnifiedLogin.OAuth
{
    using Newtonsoft.Json;

    public class SessionMagrUserInfoResponse
    {
        private string identityProvider;

        /// <summary>
        /// The identity provider comes from the welvavel_idp_type key, not from identityProvider.
        /// </summary>
        [JsonProperty("welvavel_idp_type")]
        public string IdentityProvider
        {
            get { return identityProvider; }
            set { identityProvider = value; }
        }
        /// <summary>
        /// The attribute applies to the public field below, so country_residence is read into
        /// countryResidence.
        /// </summary>
        [JsonProperty("country_residence")]

        public string countryResidence;

        [JsonProperty("user_id")]

        public string UserId;
        [JsonProperty("horizon_user_id")]
        public string HorizonUserId;

        [JsonProperty("email")]
        public string Email;
        /// <summary>
        /// first_name and last_name are read into givenName and familyName, so code using either
        /// model reads the same members.
        /// </summary>
        [JsonProperty("first_name")]
        public string givenName;
        [JsonProperty("last_name")]
        public string familyName;
        /// <summary>
        /// As in the other model, these private fields receive the JSON values through their
        /// attributes, and the public properties below wrap them.
        /// </summary>
        [JsonProperty("gamerHandle")]
        private string gamerHandle;
        [JsonProperty("gamerHandleUpdateCount")]
        private string gamerHandleUpdateCount;
        [JsonProperty("avatarId")]
        private string avatarId;
        [JsonProperty("avatarName")]
        private string avatarName;
        [JsonProperty("showFriendWidgetToolTip")]
        private string showFriendWidgetToolTip;
        [JsonProperty("showFirstFriendAnimation")]
        private string showFirstFriendAnimation;         

        public string ShowFriendWidgetToolTip
        {
            get { return showFriendWidgetToolTip; }
            set { showFriendWidgetToolTip = value; }
        }

        public string ShowFirstFriendAnimation
        {
            get { return showFirstFriendAnimation; }
            set { showFirstFriendAnimation = value; }
        }

        public string AvatarId
        {
            get { return avatarId; }
            set { avatarId = value; }
        }

        public string AvatarName
        {
            get { return avatarName; }
            set { avatarName = value; }
        }


        public string GamerHandle
        {
            get { return gamerHandle; }
            set { gamerHandle = value; }
        }

        public string GamerHandleUpdateCount
        {
            get { return gamerHandleUpdateCount; }
            set { gamerHandleUpdateCount = value; }
        }
    }
}
