/*
 * Holds Newtonsoft.Json models for the account calls. One class carries user info under camelCase
 * keys. Four carry error bodies: a Spring-style error, an errorCode and message pair, a code-only
 * body, and a gamer-handle error that adds suggested handles. SetUserInfoResponse is not read from
 * JSON; it gathers the outcome of a user-info update, with separate result and body pairs for the
 * overall call and for the session manager call.
 */
namespace IXVEVO.UnifiedLogin.OAuth
{
    using IXVEVO.UnifiedLogin.Utilities;
    using Newtonsoft.Json;
    using System.Security;

    /// <summary>
    /// Deserializes user info sent under camelCase keys such as residentCountry, givenName and
    /// familyName.
    /// </summary>
    public class OC_SessionMagrUserInfoResponse
    {
        private string identityProvider;

        [JsonProperty("identityProvider")] 
        public string IdentityProvider
        {
            get { return identityProvider; }
            set { identityProvider = value; }
        }
        /// <summary>
        /// Even with the blank line after it, this attribute applies to the public field
        /// countryResidence, so residentCountry is read into that field.
        /// </summary>
        [JsonProperty("residentCountry")]

        public string countryResidence;

        [JsonProperty("user_id")]

        public string UserId;
        [JsonProperty("horizon_user_id")]
        public string HorizonUserId;

        [JsonProperty("email")]
        public string Email;
        [JsonProperty("givenName")]
        public string givenName;
        [JsonProperty("familyName")]
        public string familyName;
        /// <summary>
        /// Newtonsoft reads and writes private members marked with JsonProperty, so these
        /// attributed fields receive the JSON values directly. The public properties below get and
        /// set these same fields.
        /// </summary>
        [JsonProperty("gamerHandle")]
        private string gamerHandle;
        /// <summary>
        /// The update count is kept as a string, not a number, exactly as it arrives.
        /// </summary>
        [JsonProperty("gamerHandleUpdateCount")]
        private string gamerHandleUpdateCount;
        [JsonProperty("avatarId")]
        private string avatarId;
        [JsonProperty("avatarName")]
        private string avatarName;
        /// <summary>
        /// These two flags are also strings, so callers must parse them before testing them as true
        /// or false.
        /// </summary>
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

    /// <summary>
    /// Maps a Spring-style error body; only status is numeric, and timestamp, error, message and
    /// path stay as strings.
    /// </summary>
    public class SpringErrorResponse
    {
        [JsonProperty("timestamp")]
        public string Timestamp { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; } 

        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }
    }


    /// <summary>
    /// Maps an errorCode and message body; the properties carry the JSON names, and the backing
    /// fields are declared after them.
    /// </summary>
    public class SessionErrorResponse
    {
        [JsonProperty("errorCode")]
        public string ErrorCode
        {
            get { return _ErrorCode; }
            set { _ErrorCode = value; }
        }
        [JsonProperty("message")]
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        private string _ErrorCode;
        private string _Message;
    }

    /// <summary>
    /// Error body of the account service with a string code.
    /// </summary>
    public class SessionHPBPErrorResponse
    {
        /// <summary>
        /// Only the code key is mapped; any other keys in the body are ignored.
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }
    }

    /// <summary>
    /// Inherits errorCode and message, and adds the autoSuggestion array, which stays null when the
    /// body has no such key.
    /// </summary>
    public class GamerHandleErrorResponse : SessionErrorResponse
    {
        [JsonProperty("autoSuggestion")]
        public string[] AutoSuggestion
        {
            get { return _autoSuggestions; }
            set { _autoSuggestions = value; }
        }
        private string[] _autoSuggestions;
    }

    /// <summary>
    /// Starts out as a failure with empty bodies. The caller fills Result and ResponseBody for the
    /// main call, and sessionMgrResult and sessionMgrResponseBody for the session manager call.
    /// </summary>
    public class SetUserInfoResponse
    {
        public bool Result { get; set; }
        public string ResponseBody { get; set; }
        public AccountInfo AccountData { get; set; }

        public bool sessionMgrResult { get; set; }
        public string sessionMgrResponseBody { get; set; }

        public SetUserInfoResponse()
        {
            Result = false;
            ResponseBody = "";
            sessionMgrResult = false;
            sessionMgrResponseBody = "";
            // AccountData stays null unless the caller attaches the account that was updated.
            AccountData = null;
        }
    };
}
