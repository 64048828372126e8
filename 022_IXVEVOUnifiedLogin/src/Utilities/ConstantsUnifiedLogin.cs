/*
 * Collects the shared constants for the login component: message keys and targets, status strings,
 * identity provider names, endpoint paths, retry counts and window sizes. It also holds a JSON
 * model for a session OAuth response and enums for login reasons, logout reasons and app
 * descriptors. CommonStore reads AppDescriptor, the client IDs and DEFAULT_COUNTRY_CODE's matching
 * "us" default.
 */
using System;
using Newtonsoft.Json;

namespace IXVEVO.UnifiedLogin.Utilities
{
	public static class ConstantsUnifiedLogin
	{
		/// <summary>
		/// Newtonsoft maps each snake_case JSON name onto its property; expires_in is kept as a
		/// string, so any arithmetic on it needs a parse first.
		/// </summary>
		public class SessionMagrOAthResponse
		{
			[JsonProperty("sessionToken")]
			public string SessionToken { get; set; }

			[JsonProperty("access_token")]
			public string access_token { get; set; }

			[JsonProperty("refresh_token")]
			public string refresh_token { get; set; }

			[JsonProperty("expires_in")]
			public string expires_in { get; set; }
		}

		public enum LoginReason
		{
			/// <summary>
			/// Only the first member is numbered, so OTHER_APP_LOGIN is 2 and STARTUP_AUTO_LOGIN is
			/// 3.
			/// </summary>
			USER_LOGIN = 1,
			OTHER_APP_LOGIN,
			STARTUP_AUTO_LOGIN
		}

		public enum LogoutReason
		{
			/// <summary>
			/// OTHER_APP_LOGOUT takes the next value, 2.
			/// </summary>
			USER_LOGOUT = 1,
			OTHER_APP_LOGOUT
		}

		public enum AppDescriptor
		{
			/// <summary>
			/// BACKGROUND is 0, the default for an unassigned enum field; UNSET uses -1 so that it
			/// sits outside the real descriptors.
			/// </summary>
			BACKGROUND = 0,
			OMEN = 1,
			OASIS = 2,
			LIGHTSTUDIO = 3,
			UNIFIED_LOGIN = 4,
			UNSET = -1
		}

		public const string UPDATE_RELATED_USER_STATE_ENDPOINT = "/gamestream/api/social/updateRelatedUsers";

		/// <summary>
		/// Ends in a slash while the two paths below have none, so joining them gives the exact
		/// strings returned by GetLoginUrl and GetTokenUrl.
		/// </summary>
		public const string WELVAVEL_ALPHA_SERVER = "https://directory.qa.identity.example/directory/v1/oauth/";

		public const string WELVAVEL_ALPHA_LOGIN_URL_PATH = "authorize";

		public const string WELVAVEL_ALPHA_TOKEN_URL_PATH = "Token";

		public const string REDIRECT_URL = "http://localhost:8080/login";

		/// <summary>
		/// Scopes are joined with '+', the form-encoded space, so the string can go into a query
		/// unchanged.
		/// </summary>
		public const string DEFAULT_SCOPE = "openid+myProfile+offline_access";

		public const string STATUS_LOADING = "LOADING";

		public const string STATUS_LOGGED_IN = "LOGGED_IN";

		public const string STATUS_LOGIN_FAILED = "LOGIN_FAILED";

		public const string STATUS_LOGIN_ERROR = "LOGIN_ERROR";

		public const string OMENCC_PROTOCOL = "omenapplication:";

		public const string SPECTATE_PROTOCOL = "spectate://";

		public const string ACCOUNT_MANAGEMENT = "account";

		/// <summary>
		/// Written out in full rather than built from ACCOUNT_MANAGEMENT, so changing one does not
		/// change the other; FRIENDS_PROTOCOL and SHOW_FRIENDS_WIDGET work the same way.
		/// </summary>
		public const string ACCOUNT_PROTOCOL = "omencommandcenter://account";

		public const string SHOW_FRIENDS_WIDGET = "friends";

		public const string FRIENDS_PROTOCOL = "omencommandcenter://friends";

		public const string GA_LOGIN_EXCEPTION = "WELVAVELLoginException";

		public const string HP_LOGIN = "HPLogin";

		public const string GOOGLE_LOGIN = "GoogleLogin";

		public const string FACEBOOK_LOGIN = "FacebookLogin";

		public const string SIGN_UP = "signUp";

		public const string SIGN_OUT = "signOut";

		public const string SUCCESS = "success";

		public const string FAILED = "failed";

		public const string STATUS = "Status";

		public const string NOT_EXPIRED = "notExpired";

		public const string MESSAGE = "Message";

		public const string TYPE = "Type";

		public const string TARGET = "Target";

		public const string REGISTER = "Register";

		public const string REQUEST = "Request";

		public const string LOGIN_STATUS = "LOGIN_STATUS";

		public const string LOGGED_IN = "loggedIn";

		public const string LOGGED_OUT = "loggedOut";

		public const string SESSION_TOKEN = "SESSION_TOKEN";

		public const string REFRESHTOKEN = "REFRESHTOKEN";

		public const string USERINFO = "USERINFO";

		public const string USERID = "USERID";

		public const string HORIZON_USERID = "HORIZON_USERID";

		public const string FIRSTNAME = "FIRSTNAME";

		public const string LASTNAME = "LASTNAME";

		public const string EMAIL = "EMAIL";

		public const string GAMERHANDLE = "GAMERHANDLE";

		public const string COUNTRY_RESIDENCE = "COUNTRY_RESIDENCE";

		public const string GAMERHANDLEUPDATECOUNT = "GAMERHANDLEUPDATECOUNT";

		public const string IDENTITYISSUER = "IDENTITYISSUER";

		public const string USERINFO_FIELD = "USERINFO_FIELD";

		public const string ALL_USERINFO = "ALL_USERINFO";

		/// <summary>
		/// Status codes are held as strings, so they compare against text, not against numeric
		/// codes.
		/// </summary>
		public const string RESPONSE_CODE_OK = "200";

		public const string REGISTER_LOGIN_RESPONSE_CODE_OK = "204";

		public const string EMPTY_STRING = "";

		public const string STACK_STATUS_TARGET = "STACKSTATUS";

		public const string WECHAT_STATUS_TARGET = "WECHATSTATUS";

		public const string FRIENDS_TOGGLE_TARGET = "FRIENDSTOGGLE";

		public const string NOTIFICATION_SETTINGS_TARGET = "NOTIFICATIONSETTINGS";

		public const string COUNTRY_CODE_TARGET = "COUNTRYCODE";

		public const string DEFAULT_COUNTRY_CODE = "us";

		public const string MODULE_REWARDS_TARGET = "REWARDS";

		public const string APP_SERVICE = "omen.hp.appservice";

		public const string UNIFIED_APP_SERVICE = "omen.hp.unifiedlogin.appservice";

		public const string UNIFIED_LOGIN_STATUS_TARGET = "UNIFIED_LOGIN_STATUS";

		public const string LOGIN_UPDATE_TARGET = "LOGIN_UPDATE_TARGET";

		public const string ACCOUNTINFO_UPDATE_TARGET = "ACCOUNTINFO_UPDATE_TARGET";

		public const string PACKAGE_FAMILY_NAME = "AD2F1837.OMENCommandCenter_v10z8vjag6ke6";

		public const string WECHATSTATUS = "WECHATSTATUS";

		public const string UpdateUserInfoEndpointPath = "/updateUserInfo";

		public const string SessionManagementUpdateUserInfoUrl = "/users/me";

		public const string GamerHandlerValidationEndPoint = "/validateGamerHandle";

		public const string HPBP_ISSUER = "oauth.platform.example";

		public const string HPOC_PROD_ISSUER = "https://oauth-auth.cloud.example/oauth2/v1/cloud-prod";

		public const string HPOC_STG_ISSUER = "https://oauth-auth.stg.cloud.example/oauth2/v1/cloud-stg";

		public const string CLIENTID = "CLIENTID";

		public const string REGISTERTYPE = "REGISTERTYPE";

		public const string DEVICENAME = "DEVICENAME";

		public const string THINGNAME = "THINGNAME";

		public const string DEVICEID = "DEVICEID";

		public const string DEVICETYPE = "DEVICETYPE";

		public const string REGISTEREDOUTSIDEOGH = "REGISTEREDOUTSIDEOGH";

		public const string PRIVACY_SETTINGS = "PRIVACY SETTINGS";

		public const string NOTIFICATION_SETTINGS = "NOTIFICATION SETTINGS";

		public const string DEBUG_HARDWARE_ID = "cf742f08-5fee-4837-a3a0-af01af7e6d6e";

		public const string HPIDP_Name = "onehp";

		public const string HPIDP_Name2 = "welvavel";

		public const string FBIDP_Name = "facebook";

		public const string MSIDP_Name = "azure";

		public const string GOOGLEIDP_Name = "google";

		public const string WCIDP = "wechat";

		public const string REVOKE_TOKEN_URI = "/token/revoke";

		public const string BLOCKED_NOTIFICATION_CATEGORIES = "BLOCKEDNOTIFICATIONCATEGORIES";

		public const string HIDE_NOTIFICATION_SETTINGS_TAB = "ALL";

		public const string MICROSOFT_LOGIN = "MicrosoftLogin";

		public const string WECHAT_LOGIN = "WechatLogin";

		public const string ISEN_ISSUER = "https://directory.stg.identity.example";

		public const int RETRY_DELAY = 5000;

		/// <summary>
		/// Together with MAX_RETRY_PORT this spans ports 9080 through 9084, five in all.
		/// </summary>
		public const int DEFAULT_PORT = 9080;

		public const int MAX_RETRY_PORT = 9084;

		public const int SAVE_DELAY = 500;

		public const int MAX_SAVE_RETRIES = 6;

		public const int MAX_DOWNLOAD_RETRIES = 3;

		public const int PROCESS_START_MAX_RETRY = 3;

		public const int width = 1072;

		public const int height = 712;

		public const int externalBrowserWidth = 448;

		public const int externalBrowserHeight = 550;

		public const int loginPageHeight = 678;

		public const int loginPageExternalBrowserHeight = 518;

		public const double UPDATE_GAME_TIMER = 30000.0;

		public const int PrivacySettingTabTextLength = 26;

		public const int LoginButtonTextLength = 35;

		public const int PrivacySettingsUnblockSmallText = 7;

		public const int PrivacySettingsUnblockLargeText = 15;

		public const int SearchPlaceHolderTextLength = 26;

		public const string ServerTimeDevClientID = "<dev-client-id>";

		public const string ServerTimeStagingClientID = "<staging-client-id>";

		public const string ServerTimeProdClientID = "<prod-client-id>";

		/// <summary>
		/// Lowercase like DEFAULT_COUNTRY_CODE, so an ordinal comparison against an uppercase code
		/// would not match.
		/// </summary>
		public const string ChinaCountryCode = "cn";

		public const int MAX_ROLL_SIZE_KB = 10000;

		public const int MAX_ROLL_SIZE = 10000000; //10 MB

		public const int MAX_ARCHIVED_FILES = 14;

		/// <summary>
		/// Equals WELVAVEL_ALPHA_SERVER + WELVAVEL_ALPHA_LOGIN_URL_PATH written out in full, so a change to
		/// those constants does not reach this method.
		/// </summary>
		public static string GetLoginUrl()
		{
			return "https://directory.qa.identity.example/directory/v1/oauth/authorize";
		}

		/// <summary>
		/// Same as WELVAVEL_ALPHA_SERVER plus WELVAVEL_ALPHA_TOKEN_URL_PATH, capital T included,
		/// written out so that a change to those constants does not reach it.
		/// </summary>
		public static string GetTokenUrl()
		{
			return "https://directory.qa.identity.example/directory/v1/oauth/Token";
		}
	}
}
