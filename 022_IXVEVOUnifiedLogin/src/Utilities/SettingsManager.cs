/*
 * Resolves the service endpoints for one server stack and hands them out as versioned URL objects.
 * The constructor picks Production, Dev or, for any other stack value, Staging. It fills the
 * settable base URLs and a client ID from the application's default settings, reading each setting
 * through GetValue so a failing read leaves null instead of throwing. Every URL property builds a
 * fresh OCCCloudUrl on each read from the current base values, so changing a base through its
 * setter changes every URL built from it afterwards. SocialUpdateStateUrl also rereads a privacy
 * toggle on each read to choose version 2 or 1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;


namespace IXVEVO.UnifiedLogin.Utilities
{
    class SettingsManager
    {
        /// <summary>
        /// Stack chosen at construction; the choice between stacks is made only once, in the
        /// constructor, which copies the matching values into the fields below.
        /// </summary>
        ServerStack stack;
        /// <summary>
        /// Null when the parameterless constructor is used; Scope still returns because its read
        /// goes through GetValue, which turns the resulting exception into null.
        /// </summary>
        IXVEVO.UnifiedLogin.Properties.Settings _Settings;

        string _HostUrl;
        string _LoginHostUrl;
        string _OneCloudTokencExchangeUrl;
        string _OneCloudTokenExchangeClientID;
        string _OCBaseUrl;

        /// <summary>
        /// Base URLs are set once here; the URL properties below only append paths to them.
        /// </summary>
        public SettingsManager(ServerStack stack)
        {
            this.stack = stack;
            _Settings = IXVEVO.UnifiedLogin.Properties.Settings.Default;

            // Production reads the unprefixed HostUrl and LoginHostUrl settings, while the other
            // two branches read Dev- or Staging-prefixed ones.
            if (stack == ServerStack.Production)
            {
                HostUrl = GetValue(() => _Settings.HostUrl);
                LoginHostUrl = GetValue(() => _Settings.LoginHostUrl);
                OneCloudTokenExchangeUrl = GetValue(() => _Settings.ProdOneCloudTokenExchangeUrl);
                // The client ID is a literal in each branch, not a setting, so the settings file
                // cannot change it.
                OneCloudTokenExchangeClientID = "<prod-client-id>";
                OCBaseUrl = GetValue(() => _Settings.ProdOCLoginUrl);
            }
            else if (stack == ServerStack.Dev)
            {
                HostUrl = GetValue(() => _Settings.DevHostUrl);
                LoginHostUrl = GetValue(() => _Settings.DevLoginHostUrl);
                OneCloudTokenExchangeUrl = GetValue(() => _Settings.DevOneCloudTokenExchangeUrl);
                OneCloudTokenExchangeClientID = "<dev-client-id>";
                OCBaseUrl = GetValue(() => _Settings.StageOCLoginUrl);
            }
            //Staging
            else
            {
                // Staging reads the same DevLoginHostUrl and StageOCLoginUrl settings as the Dev
                // branch; only the host URL, token exchange URL and client ID differ from Dev.
                HostUrl = GetValue(() => _Settings.StagingHostUrl);
                LoginHostUrl = GetValue(() => _Settings.DevLoginHostUrl);
                OneCloudTokenExchangeUrl = GetValue(() => _Settings.StgOneCloudTokenExchangeUrl);
                OneCloudTokenExchangeClientID = "<staging-client-id>";
                OCBaseUrl = GetValue(() => _Settings.StageOCLoginUrl);
            }
        }

        /// <summary>
        /// Leaves every base URL, the client ID and the settings reference null. URLs built from
        /// HostUrl or OCBaseUrl then hold the path alone, for example "/token", until the setters
        /// are called.
        /// </summary>
        public SettingsManager()
        {

        }

        /// <summary>
        /// Runs the getter and returns its result, or default(R) on any exception. A missing or
        /// unreadable setting therefore yields null for strings rather than stopping construction.
        /// </summary>
        public static R GetValue<R>(Func<R> valueToGet)
        {
            try
            {
                return valueToGet();
            }
            catch
            {
                return default;
            }
        }

        public string HostUrl { get => _HostUrl; set => _HostUrl = value; }

        public string LoginHostUrl { get => _LoginHostUrl; set => _LoginHostUrl = value; }

        public string OneCloudTokenExchangeUrl { get => _OneCloudTokencExchangeUrl; set => _OneCloudTokencExchangeUrl = value; }

        public string OneCloudTokenExchangeClientID { get => _OneCloudTokenExchangeClientID; set => _OneCloudTokenExchangeClientID = value; }

        /// <summary>
        /// The four base URLs from here on are fixed literals, the same for every stack, unlike
        /// HostUrl and OCBaseUrl.
        /// </summary>
        public string HPBPChinaBaseUrl => "https://api-cn.example/oauth/v1";

        public string HPBPBaseUrl => "https://oauth.platform.example/oauth/v1";

        public string OCBaseUrl { get => _OCBaseUrl; set => _OCBaseUrl = value; }

        public string HPBPUserInfoBaseUrl => "https://api.platform.example/user";
        public string ChinaHPBPUserInfoBaseUrl => "https://api-cn.example/user";

        /// <summary>
        /// Assymetric key
        /// </summary>
        public OCCCloudUrl SessionManagementTokenUrl => new OCCCloudUrl() { URL = $"{HPBPBaseUrl}/token", Version = "1" };

        /// <summary>
        /// Assymetric key token - OC
        /// </summary>
        public OCCCloudUrl SessionManagementTokenUrl_OC => new OCCCloudUrl() { URL = $"{OCBaseUrl}/token", Version = "1" };

        /// <summary>
        /// CreateUser
        /// </summary>
        public OCCCloudUrl SessionManagementCreateUser => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/session/oauth/createUser", Version = "2" };

        /// <summary>
        /// China Uses HPBPs tokenUrl --> POST Request
        /// </summary>
        public OCCCloudUrl ChinaSessionManagementTokenUrl => new OCCCloudUrl() { URL = $"{HPBPChinaBaseUrl}/token", Version = "1" };

        /// <summary>
        /// RevokeTokenUrl --> POST Request
        /// </summary>
        public OCCCloudUrl SessionManagementRevokeTokenUrl => new OCCCloudUrl() { URL = $"{HPBPBaseUrl}/token/revoke", Version = "1" };
        
        /// <summary>
        /// Same path as SessionManagementRevokeTokenUrl, but built on the per-stack OCBaseUrl
        /// instead of the fixed HPBPBaseUrl.
        /// </summary>
        public OCCCloudUrl SessionManagementRevokeTokenUrl_OC => new OCCCloudUrl() { URL = $"{OCBaseUrl}/token/revoke", Version = "1" };

        /// <summary>
        /// China RevokeTokenUrl --> POST Request
        /// </summary>
        public OCCCloudUrl SessionManagementRevokeTokenChinaUrl => new OCCCloudUrl() { URL = $"{HPBPChinaBaseUrl}/token/revoke", Version = "1" };

        /// <summary>
        /// ServerTime
        /// </summary>
        public OCCCloudUrl SessionManagementServerTimeUrl => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/session/getServerTime", Version = "1" };

        /// <summary>
        /// Avatar Image Data
        /// </summary>
        public OCCCloudUrl AvatarImageMetadataUrl => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/image/avatar/metadata", Version = "1" };
        /// <summary>
        /// TokenExchange
        /// </summary>
        public OCCCloudUrl SessionManagementTokenExchangeUrl => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/session/hpbp/token_exchange", Version = "1" };

        /// <summary>
        /// HPBP UserInfo --> GET Request
        /// </summary>
        public OCCCloudUrl SessionManagementUserInfoUrl => new OCCCloudUrl() { URL = $"{HPBPUserInfoBaseUrl}/v1/users/me", Version = "2" };

        /// <summary>
        /// HPBP UserInfo --> PUT Request
        /// </summary>
        public OCCCloudUrl SessionManagementUpdateUserInfoUrl => new OCCCloudUrl() { URL = $"{HPBPUserInfoBaseUrl}/v1/users/me", Version = "2" };

        /// <summary>
        /// China HPBP UserInfo --> GET Request
        /// </summary>
        public OCCCloudUrl ChinaSessionManagementUserInfoUrl => new OCCCloudUrl() { URL = $"{ChinaHPBPUserInfoBaseUrl}/v1/users/me", Version = "2" };

        /// <summary>
        /// China HPBP UserInfo --> PUT Request
        /// </summary>
        public OCCCloudUrl ChinaSessionManagementUpdateUserInfoUrl => new OCCCloudUrl() { URL = $"{ChinaHPBPUserInfoBaseUrl}/v1/users/me", Version = "2" };

        /// <summary>
        /// Update Relationship
        /// </summary>
        public OCCCloudUrl FriendWidgetUpdateRelationshipUrl => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/social/updateRelatedUsers", Version = "1" };
        /// <summary>
        /// Get Social Contact List
        /// </summary>
        public OCCCloudUrl SocialContactListUrl => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/social/getConsolidatedThirdPartySocialList", Version = "1" };
        /// <summary>
        /// Get Related Contact List
        /// </summary>
        public OCCCloudUrl FriendWidgetListUrl => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/social/getRelatedUserList", Version = "1" };

        /// <summary>
        /// The version is carried alongside the URL and differs per endpoint: this read uses "4"
        /// while the update just below uses "3".
        /// </summary>
        public OCCCloudUrl GamerHandleAvatarInfoUrl => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/session/userInfo", Version = "4" };       
        public OCCCloudUrl GamerHandleAvatarUpdateInfoUrl => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/session/updateUserInfo", Version = "3" };

        public OCCCloudUrl FriendWidgetSearchUrl => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/social/getSearchList", Version = "1" };

        /// <summary>
        /// Session Validation Update 
        /// </summary>
        public OCCCloudUrl SessionManagementGamerHandleValidationUrl => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/session/validateGamerHandle", Version = "2" };

        /// <summary>
        /// State Change
        /// </summary>
        public OCCCloudUrl SocialUpdateStateUrl => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/social/updateState", Version = AppSettingsHelper.ReadGameInformationPrivacyToggle() ? "2" : "1" };

        /// <summary>
        /// Notification Settings
        /// </summary>
        public OCCCloudUrl NotificationSettings => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/social/notificationsettings", Version = "1" };

        /// <summary>
        /// Search Privacy --> Update Privacy(Portion)
        /// </summary>
        public OCCCloudUrl SocialUpdateSearchPrivacyUrl => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/social/updatePrivacySettings", Version = "1" };

        /// <summary>
        /// Search Privacy --> Get Privacy State
        /// </summary>
        public OCCCloudUrl SocialGetSearchPrivacyUrl => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/social/getPrivacySettings", Version = "1" };

        /// <summary>
        /// Delete User
        /// </summary>
        public OCCCloudUrl DeleteAccountUrl => new OCCCloudUrl() { URL = $"{HostUrl}/gamestream/api/session/deleteUser", Version = "1" };

        /// <summary>
        /// ODIN Token Exchange - China
        /// </summary>
        public OCCCloudUrl OCChinaTokenExchangedUrl => new OCCCloudUrl() { URL = $"{HPBPChinaBaseUrl}/extensions/oc_token_exchange", Version = "1" };

        /// <summary>
        /// OneCloudTokenExchangeUrl is used as a bare host: a base B gives
        /// B/oauth/v1/extensions/token_exchange. The China variant above appends only
        /// /extensions/oc_token_exchange, because its base already ends in /oauth/v1.
        /// </summary>
        public OCCCloudUrl OCTokenExchangedUrl => new OCCCloudUrl() { URL = $"{OneCloudTokenExchangeUrl}/oauth/v1/extensions/token_exchange", Version = "1" };

        /// <summary>
        /// Yields the same URL as SessionManagementTokenUrl_OC, {OCBaseUrl}/token, also with
        /// version 1.
        /// </summary>
        public OCCCloudUrl OCTokenRefreshUrl => new OCCCloudUrl() { URL = $"{OCBaseUrl}/token", Version = "1" };

        /// <summary>
        /// Read on every access rather than stored by the constructor; null when the setting cannot
        /// be read or the parameterless constructor was used.
        /// </summary>
        public string Scope => GetValue(() => _Settings.Scope);

    }
}
