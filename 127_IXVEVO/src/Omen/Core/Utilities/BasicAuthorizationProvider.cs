/*
 * Supplies one fixed, caller-given token for authorization, held as a SecureString and turned back
 * into plain text through CryptUtil each time it is read. User identity and clearing are not
 * supported and throw NotSupportedException.
 */
using System;
using System.Security;

namespace IXVEVO.Omen.Core.Utilities
{
    public class BasicAuthorizationProvider : IAuthorizationProvider
    {
        private readonly SecureString _token = null;
        private readonly string _tokenType;

        /// <summary>
        /// Converts the plain-text token to a SecureString through CryptUtil, then hands it to the
        /// SecureString constructor.
        /// </summary>
        public BasicAuthorizationProvider(string token, string tokenType = "")
            : this(CryptUtil.ConvertStringToSecureString(token), tokenType)
        {
        }

        public BasicAuthorizationProvider(SecureString token, string tokenType = "")
        {
            _token = token;
            _tokenType = tokenType;
        }

        public string UserId
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public string UserName
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        /// <summary>
        /// With no token type the bare token is returned. Otherwise the type and token are joined
        /// by one space, so type "Bearer" with token "abc" gives "Bearer abc".
        /// </summary>
        public string GetAuthHeader()
        {
            var token = CryptUtil.ConvertToUnsecureString(_token);

            if (string.IsNullOrEmpty(_tokenType))
            {
                return token;
            }
            else
            {
                return _tokenType + " " + token;
            }
        }

        public string GetToken()
        {
            return CryptUtil.ConvertToUnsecureString(_token);
        }

        /// <summary>
        /// There is no separate refresh token, so this returns the same stored token as GetToken.
        /// </summary>
        public string GetRefreshToken()
        {
            return CryptUtil.ConvertToUnsecureString(_token);
        }

        public void ClearData()
        {
            throw new NotSupportedException();
        }
    }
}
