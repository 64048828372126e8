/*
 * Base class for an OAuth 2.0 authorization-code client. The constructor seeds Nonce and State
 * with fresh random hex strings. GetCodeUrl builds the browser URL from the subclass's
 * GetAuthorizeUrl, the client id, RedirectUri, Scope, State and LanguageCode. HandleRedirect
 * inspects the URL the browser comes back to, checks the returned state against State and stores
 * the code in Code, next to the abstract GetToken and RefreshToken that subclasses implement. The
 * remaining virtual members return fixed defaults.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Logger;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;

namespace IXVEVO.Omen.Core.Utilities
{
    public abstract class BaseOAuthClient
    {
        // These are ignored when deconstructing a redirect URL.
        protected static readonly char[] extraChars = new char[] { '?', '&', '=', '#' };
        public ISet<string> Key;
        public IFeatureToggle featureToggle;

        public abstract bool GetToken();

        public abstract bool RefreshToken(string rtoken);

        public abstract string GetAuthorizeUrl();

        public abstract string GetTokenUrl();

        public string ClientID { get; set; }
        public string Secret { get; set; }

        public string HostUrl { get; set; }
        public string TokenUrl { get; set; }

        public virtual string RedirectUri { get; set; }
        public string Scope { get; set; }
        public string Nonce { get; set; }
        public virtual string Code { get; set; }

        public DateTime IssueDateUtc { get; set; }

        public DateTime ExpirationUtc { get; set; }
        public virtual int Port { get; set; }

        public virtual string State { get; set; }
        public virtual string LanguageCode { get; set; } = "en";

        /// <summary>
        /// The protected parameterless constructor forwards FeatureToggle.Instance here, so every
        /// instance gets its own new Nonce and State.
        /// </summary>
        public BaseOAuthClient(IFeatureToggle _featureToggle)
        {
            featureToggle = _featureToggle;
            Nonce = CreateRandomValue();
            State = CreateRandomValue();
        }

        /// <summary>
        /// Returns 32 lowercase hex characters built from 16 cryptographically random bytes.
        /// BitConverter produces dash-separated uppercase pairs such as 0A-FF, which become 0aff
        /// once the dashes are removed and the case is lowered.
        /// </summary>
        private static string CreateRandomValue()
        {
            var bytes = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();
        }

        protected BaseOAuthClient() : this(FeatureToggle.Instance)
        {
        }

        protected void ValidateProperty(string propertyToValidate, string propertyName)
        {
            if (string.IsNullOrEmpty(propertyToValidate) || string.IsNullOrWhiteSpace(propertyToValidate))
            {
                throw new ArgumentNullException(propertyName + " cannot be null, empty or whitespace ");
            }
        }

        public string GetOAuth20Url(OAuthURLType oAuthURLType)
        {
            // Only the code flow produces a URL; token and any other value give an empty string.
            switch (oAuthURLType)
            {
                case OAuthURLType.code:
                    return GetCodeUrl();

                case OAuthURLType.token:
                    return string.Empty;

                default:
                    return string.Empty;
            }
        }


        public virtual string GetCodeUrl()
        {
            // ClientID and RedirectUri are URL-encoded, but Scope is appended as given, so a scope
            // with spaces must arrive already encoded. With GetAuthorizeUrl returning A, ClientID
            // c1 and Scope openid, the result starts
            // A?response_type=code&client_id=c1&redirect_uri= followed by the encoded RedirectUri.
            string url = GetAuthorizeUrl() +
                         "?response_type=code" +
                         "&client_id=" + HttpUtility.UrlEncode(ClientID) +
                         "&redirect_uri=" + GetEncodedRedirectUrl() +
                         "&scope=" + Scope;
            // State and locale are added only when non-empty, and an empty State also turns off
            // the state check in HandleRedirect.
            if (!string.IsNullOrEmpty(State))
                url += "&state=" + State;
            if (!string.IsNullOrEmpty(LanguageCode))
                url += "&locale=" + LanguageCode;
            return url;
        }


        public virtual bool HandleRedirect(Uri navigatingUri)
        {
            bool success = false;

            // Only URLs whose scheme, host, port and path equal RedirectUri as an exact string are
            // handled; anything else returns false without touching Code or IssueDateUtc.
            if (navigatingUri.GetLeftPart(UriPartial.Path) == RedirectUri)
            {
                // The first piece still carries the leading '?', which TrimStart removes from the
                // key; a later duplicate key overwrites an earlier one.
                string[] args = navigatingUri.Query.Split('&');
                IssueDateUtc = DateTime.Now;
                string returnedCode = null;
                string returnedState = null;
                foreach (string arg in args)
                {
                    string[] parts = arg.Split('=');
                    if (parts.Length >= 2)
                    {
                        var key = parts[0].TrimStart(extraChars);
                        var val = parts[1];
                        if (key == "code")
                        {
                            returnedCode = val;
                        }
                        else if (key == "state")
                        {
                            // Only the state is URL-decoded before the comparison; the code is
                            // kept as received.
                            returnedState = HttpUtility.UrlDecode(val);
                        }
                    }
                }

                // Success needs a code and, when State is set, an ordinal match with the returned
                // state. Example: ?code=abc&state=1f2e with State 1f2e stores abc and returns
                // true; with state 9999, Code is left unchanged and the method returns false.
                if (returnedCode != null &&
                    (string.IsNullOrEmpty(State) || string.Equals(returnedState, State, StringComparison.Ordinal)))
                {
                    Code = returnedCode;
                    success = true;
                }
            }
            return success;
        }

        public void SetAuthCode(string code)
        {
            Code = code;
        }

        public void SetPort(int port)
        {
            Port = port;
        }

        public string GetEncodedRedirectUrl()
        {
            return HttpUtility.UrlEncode(RedirectUri);
        }

        /// <summary>
        /// From here on the members are defaults for subclasses: URL getters return null, the
        /// user-info methods return true without changing their arguments, and the image and
        /// handle-validation members do nothing or return null.
        /// </summary>
        public virtual string GetLogoutUrl()
        {
            return null;
        }

        public virtual string GetWelvavelUrl()
        {
            return null;
        }

        public virtual string HPBPAuthUrl()
        {
            return null;
        }

        public virtual bool GetUserManagementInfo(ref string givenName, ref string familyName, ref string emailAddress, ref string gamerHandle, ref string avatarId, ref string avatarName, ref string identityProvider)
        {
            return true;
        }
        public virtual async Task SyncImages(string name = "")
        {
            await Task.CompletedTask;
        }
        public virtual void GetAvatarImageMetadata()
        {
        }
        public virtual bool SetUserManagementInfo(string givenName, string familyName, string emailAddress, string gamerHandle, string avatarId, ref string responseBody)
        {
            return true;
        }
        public virtual object GamerHandleValidation(bool checkUniqueness, bool checkLength, bool checkProfanity, string gamerHandle)
        {
            return null;
        }
    }
}
