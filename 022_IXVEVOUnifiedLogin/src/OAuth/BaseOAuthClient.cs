/*
 * Base for OAuth 2.0 authorization-code login clients: it holds client settings and session
 * values, builds the authorize URL, and recognizes the browser's return to a localhost redirect to
 * capture the code. Subclasses supply the endpoints, token exchange, user-profile, state and
 * logout work, while the virtual hooks here return null, false or a null-result task unless
 * overridden. The port must be set before GetCodeUrl, because in this base version building the
 * URL also writes RedirectUri from Port. HandleRedirect later compares against that RedirectUri
 * and the constructor-made State.
 */
using IXVEVO.UnifiedLogin.Utilities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;

namespace IXVEVO.UnifiedLogin.OAuth
{
    public abstract class BaseOAuthClient
    {
        /// <summary>
        /// Trimmed from the start of each query parameter name in HandleRedirect; for example, the
        /// first segment of Uri.Query is "?code", which becomes "code".
        /// </summary>
        protected static readonly char[] extraChars = { '?', '&', '=', '#' };
        public string ClientID { get; set; }
        public string Secret { get; set; }
        public string HostUrl { get; set; }
        public string HPBPBaseUrl { get; set; }
        public string OCBaseUrl { get; set; }
        public string TokenUrl { get; set; } 
        public virtual string RedirectUri { get; set; }
        public string Scope { get; set; }
        public string Nonce { get; set; }
        public virtual string Code { get; set; }
        public DateTime IssueDateUtc { get; set; }
        public DateTime ExpirationUtc { get; set; }
        public virtual int Port { get; set; }
        public bool IsAuthenticated { get; set; }
        public virtual string State { get; set; }
        public virtual string LanguageCode { get; set; } = "en";
        public ISet<string> Key { get; set; }
        public string HorizonConnectionName { get; set; }
        public string OC_ConfigID { get; set; }
        /// <summary>
        /// Nonce and State each get a fresh GUID in "N" format: 32 hex digits with no dashes.
        /// </summary>
        public BaseOAuthClient()
        {
            Nonce = Guid.NewGuid().ToString("N");
            State = Guid.NewGuid().ToString("N");
        }
        protected void ValidateProperty(string propertyToValidate, string propertyName)
        {
            // True for null, "" or all-whitespace input. ArgumentNullException's single-string
            // constructor takes a parameter name, so the composed text lands in ParamName rather
            // than Message.
            if (string.IsNullOrEmpty(propertyToValidate) || string.IsNullOrWhiteSpace(propertyToValidate))
            {
                throw new ArgumentNullException(propertyName + " cannot be null, empty or whitespace ");
            }
        }
        public string GetOAuth20Url(OAuthURLType oAuthURLType)
        { 
            // Only the code type yields a URL; token and any other value give an empty string.
            switch (oAuthURLType)
            {
                case OAuthURLType.code:
                    return GetCodeUrl();
                case OAuthURLType.token:
                    return String.Empty;
                default:
                    return String.Empty;
            }
        }
        public abstract bool GetAndSetTokenThenCreateUserThenGetUserInfo();
        public virtual string GetCodeUrl()
        {
            // With Port 5000 the redirect_uri value is http%3a%2f%2flocalhost%3a5000%2flogin.
            // Scope is appended as is, so '+' separators such as those in the settings default
            // pass through unencoded.
            string codeUrl = GetAuthorizeUrl() + "?response_type=code" +
                             "&client_id=" + HttpUtility.UrlEncode(ClientID) +
                             "&redirect_uri=" + GetEncodedRedirectUrl() +
                             "&scope=" + Scope;

            // The state and locale parameters are added only when non-empty; HandleRedirect skips
            // the state check when State is empty.
            if (!string.IsNullOrEmpty(State))
            {
                codeUrl += ("&state=" + State);
            }
            if (!string.IsNullOrEmpty(LanguageCode))
            {
                codeUrl += ("&locale=" + LanguageCode);
            }
            return codeUrl;
        }

        public virtual bool HandleRedirect(Uri navigatingUri)
        {
            bool result = false;
            if (navigatingUri.GetLeftPart(UriPartial.Path) == RedirectUri)
            {
                // Query keeps its leading '?', which extraChars removes from the first name.
                // Values are not URL-decoded, and only the text between the first and second '='
                // is kept.
                string[] queryParams = navigatingUri.Query.Split('&');
                string code = null;
                string returnedState = null;
                // Set whenever the path matches, before knowing whether a code arrived.
                this.IssueDateUtc = DateTime.Now;
                foreach (string queryParam in queryParams)
                {
                    string[] paramPair = queryParam.Split('=');
                    if (paramPair.Length >= 2)
                    {
                        string paramName = paramPair[0].TrimStart(extraChars);
                        string paramValue = paramPair[1];
                        switch (paramName)
                        {
                            case "code":
                                // A repeated parameter overwrites the earlier one, so the last
                                // occurrence wins.
                                code = paramValue;
                                break;
                            case "state":
                                returnedState = paramValue;
                                break;
                        }
                    }
                }
                // Accepted only with a code and a matching state. If State is "abc",
                // "?code=x&state=abc" sets Code and returns true, while "state=zzz" or a missing
                // code returns false and leaves Code unchanged.
                if (code != null && (string.IsNullOrEmpty(State) || returnedState == State))
                {
                    this.Code = code;
                    result = true;
                }
            }
            return result;
        }
        public abstract string GetAuthorizeUrl();
        public void SetAuthCode(string code)
        {
            this.Code = code;
        }
        public void SetPort(int port)
        {
            this.Port = port;
        }
        public virtual string GetEncodedRedirectUrl()
        {
            // Also overwrites RedirectUri from Port, which HandleRedirect compares against.
            this.RedirectUri = string.Format("http://localhost:{0}/login", Port);
            return HttpUtility.UrlEncode(this.RedirectUri);
        }
        public abstract string GetLogoutUrl();
        public abstract string GetTokenUrl();
        public abstract Task<SetUserInfoResponse> SetUserManagementInfo(string token, string refreshToken, string firstName, string lastName, string emailAddress, string gamerHandle, string avatarId, string showFriendWidgetToolTip, string showFirstFriendAnimation);
        /// <summary>
        /// The base version returns an already-completed task whose result is null.
        /// </summary>
        public virtual Task<AccountInfo> GetUserManagementInfo(string token,
            string refreshToken,
            bool enableAppServiceSave = true)
        {
            return Task.FromResult<AccountInfo>(null);
        }
        /// <summary>
        /// The base version leaves every ref argument untouched and reports false.
        /// </summary>
        public virtual bool GetUserManagementInfo(ref string givenName, ref string familyName, ref string emailAddress, ref string gamerHandle, ref string avatarId, ref string avatarName, ref string identityProvider)
        {
            return false;
        }
        public virtual object GamerHandleValidation(bool checkUniqueness, bool checkLength, bool checkProfanity, string gamerHandle)
        {
            return null;
        }
        public abstract AccountInfo GetAccountInfo();
        public abstract Task GetAvatarImageMetadata();
        public abstract bool SocialUpdateUserState(string state);
        public abstract bool CalculateAndUpdateConsolidatedState(string deviceEntityState);
        public virtual string HPBPAuthUrl()
        {
            return null;
        }
        public virtual string OCAuthUrl()
        {
            return null;
        }
        public virtual string HPBPWechatClientId()
        {
            return null;
        }

        public virtual string GetHPBPChinaSocialLoginProdClientId()
        {
            return null;
        }
        public virtual string GetHPBPChinaSocialLoginDevStagingClientId()
        {
            return null;
        }
        public virtual string GetHPBPNoSocialLoginDevStagingClientId()
        {
            return null;
        }
        public virtual string GetHPBPNoSocialLoginProdClientId()
        {
            return null;
        }
        public virtual string HPBPWechatAuthUrl()
        {
            return null;
        }

        public virtual string GetOCSocialLoginDevClientId()
        {
            return null; 
        }
        public virtual string GetOCSocialLoginStagingClientId()
        {
            return null;
        }
        public virtual string GetOCSocialLoginProdClientId() 
        {
            return null;
        }
        public abstract bool SendLogoutRevokeToken();
        public virtual string GetConfigId(string countryCode, ServerStack stack)
        {
            return null;
        }
    } 
}
