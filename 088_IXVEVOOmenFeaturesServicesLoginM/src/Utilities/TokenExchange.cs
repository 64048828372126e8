using IXVEVO.Omen.Core.Utilities;
using IXVEVO.UnifiedLogin.OAuth;

namespace IXVEVO.Omen.Features.Services.Login.Management.Utilities
{
    /// <summary>
    /// Reply of the session-management token exchange: the WELVAVEL tokens that replace an ISEN
    /// token (read by LoginRegistration).
    /// </summary>
    public class IsenTokenExchangeResponse
    {
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }
    }

    /// <summary>
    /// The token-exchange request of LoginRegistration, built with the Core request types that
    /// HttpRequestHelper.PostData sends.
    /// </summary>
    internal static class WELVAVELClientConfigExchangeExtensions
    {
        public static HttpRequestBuilder WELVAVELRequestBuilder(this WELVAVELClientConfig config, OCCCloudUrl url)
        {
            return new HttpRequestBuilder { Endpoint = url.URL };
        }

        /// <summary>
        /// The token to exchange goes in the Authorization header as "Bearer token", the form
        /// OCCAuthProvider uses.
        /// </summary>
        public static IAuthorizationProvider GetExchangeTokenAuthProvider(this WELVAVELClientConfig config, string token)
        {
            return new BasicAuthorizationProvider(token, "Bearer");
        }
    }
}
