namespace IXVEVO.Omen.Core.Utilities
{
    using System.Security;

    /// <summary>
    /// Authorization for the content service: the header carries the content secret of the
    /// current stack instead of a user's login token.
    /// </summary>
    public class ContentAuthProvider : IAuthorizationProvider
    {
        private SecureString _contentSecret;

        public ContentAuthProvider(SecureString contentSecret)
        {
            _contentSecret = contentSecret;
        }

        public string UserId { get; set; }

        public string UserName { get; set; }

        public string GetAuthHeader()
        {
            return "Bearer " + GetToken();
        }

        public string GetToken()
        {
            return CryptUtil.ConvertToUnsecureString(_contentSecret);
        }

        /// <summary>
        /// The content secret is not refreshed, so there is no refresh token.
        /// </summary>
        public string GetRefreshToken()
        {
            return string.Empty;
        }

        public void ClearData()
        {
            _contentSecret = null;
        }
    }
}
