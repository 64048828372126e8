/*
 * Checks at launch which issuer signed the stored access token and, when needed, exchanges it for
 * a new token pair through the session-management exchange URL. RegisterOnLaunch runs the check
 * only when the feature toggle enables the login path, and logs any exception instead of
 * rethrowing it. IdentifyTokenIssuer decrypts the stored token, reads its iss claim and posts the
 * exchange request. On HTTP 200 it builds a new OCCAuthProvider from the returned tokens and
 * passes the new access token to IdentifyClientId, which writes the token's client_id claim to the
 * store.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Logger;
using IXVEVO.UnifiedLogin.OAuth;
using Microsoft.IdentityModel.Tokens;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Security.Claims;
using static IXVEVO.Omen.Core.Utilities.HttpRequestHelper;

namespace IXVEVO.Omen.Features.Services.Login.Management.Utilities
{
    public class LoginRegistration
    {
        private readonly IOCCCommonStore _store;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Kept on the instance, so a token without an iss claim is compared against the issuer
        /// left by an earlier call, or null on the first call.
        /// </summary>
        private string _issuer;

        public LoginRegistration(IAnalyticsService analyticsService)
        {
            _store = new OCCCommonStore();
            _analyticsService = analyticsService;
        }

        public void RegisterOnLaunch(IFeatureToggle featureToggle)
        {
            try
            {
                if (featureToggle.ShouldEnableHpbpLogin())
                {
                    // The bool result is discarded, so a failed or skipped exchange does not
                    // change launch behaviour.
                    IdentifyTokenIssuer(_store.AccessToken, featureToggle.ShouldEnableOneCloudMigration());
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        private bool IdentifyTokenIssuer(string jwt, bool shouldEnabledOCMigration)
        {
            var jwtHandler = new JwtSecurityTokenHandler();
            var welvavelConfig = new WELVAVELClientConfig(LoginUtilities.LoginSecC(), true);
            OCCAuthProvider authProvider = null;

            //New OCCAuthProvider  will read existing access token and refreshtoken in Current OCCCommonStore singleton instance.
            //So make sure GetToken of OCCCommonStore is called before.
            authProvider = new OCCAuthProvider();
            //to make sure it is encrypted, call GetToken will make sure OCC V1 is not in the path for login.
            authProvider.GetToken();

            //Decrypt the token
            CryptUtil cryptUtil = new CryptUtil();
            byte[] cryptKey16bit = cryptUtil.GetDecrypt16bitKey();
            // The stored access token is encrypted, so it is decrypted with the 16-byte key before
            // being parsed as a JWT.
            jwt = CryptUtil.ConvertToUnsecureString(cryptUtil.DecrptyDataToSecureString(cryptKey16bit, jwt));

            if (string.IsNullOrEmpty(jwt))
            {
                this.LogInfo("jwt token empty, return false.");
                return false;
            }

            try
            {
                if (jwtHandler.CanReadToken(jwt))
                {
                    //Fetch the issuer and if it is ISEN token, exchange it for WELVAVEL token.
                    var token = jwtHandler.ReadJwtToken(jwt);
                    // Only the first iss claim is used.
                    foreach (Claim claim in token.Claims)
                    {
                        if (claim.Type == "iss")
                        {
                            _issuer = claim.Value;
                            break;
                        }
                    }
                    // The exchange runs for any issuer other than the compared value, and only
                    // when the migration flag is off. For example, an issuer of "X" with migration
                    // off is exchanged. The same token with migration on is left alone, and the
                    // method still returns true.
                    if (_issuer != "oauth.issuer.example" && !shouldEnabledOCMigration)// Isen token, do Exchange-Token
                    {
                        // The exchange request sends an empty body. The current token goes in
                        // through the auth provider set on the builder.
                        var rawPayload = "";
                        var builder = welvavelConfig.WELVAVELRequestBuilder(_store.SessionManagementTokenExchangeUrl);
                        builder.AuthProvider = welvavelConfig.GetExchangeTokenAuthProvider(authProvider.GetToken());
                        HttpStatusCode status;
                        IsenTokenExchangeResponse responseBody = PostData<IsenTokenExchangeResponse>(builder, rawPayload, out status);
                        // Only 200 OK counts as success. Any other status is just logged and
                        // leaves the existing tokens in place.
                        if (status == HttpStatusCode.OK)
                        {
                            //Update the store with HPBP Access Token
                            authProvider = new OCCAuthProvider(responseBody.AccessToken, responseBody.RefreshToken);
                            this.LogInfo($"Successfully Exchanged the ISEN token with WELVAVEL token, status:{status}.");
                            IdentifyClientId(responseBody.AccessToken);
                        }
                        else
                        {
                            this.LogInfo($"Failed to Exchange the ISEN token with WELVAVEL token, status:{status}.");
                        }
                    }
                }
                else // Unknown token, Maybe HPBP token, attempt to do-exchange
                {
                    // A token the handler cannot parse takes the same exchange path, with no
                    // issuer check and no migration-flag check.
                    this.LogInfo("Cannot identify token Issuer. Still Attempt to exchange for HPBP token.");
                    var rawPayload = "";
                    var builder = welvavelConfig.WELVAVELRequestBuilder(_store.SessionManagementTokenExchangeUrl);
                    builder.AuthProvider = welvavelConfig.GetExchangeTokenAuthProvider(authProvider.GetToken());
                    HttpStatusCode status;
                    IsenTokenExchangeResponse responseBody = PostData<IsenTokenExchangeResponse>(builder, rawPayload, out status);
                    if (status == HttpStatusCode.OK)
                    {
                        //Update the store with HPBP Access Token
                        authProvider = new OCCAuthProvider(responseBody.AccessToken, responseBody.RefreshToken);
                        this.LogInfo($"Successfully Exchanged the ISEN token with WELVAVEL token, status:{status}.");
                        IdentifyClientId(responseBody.AccessToken);
                    }
                    else
                    {
                        this.LogInfo($"Unknown token Failed to Exchange the ISEN token with WELVAVEL token, status:{status}.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Parsing or HTTP exceptions are logged and turn into false.
                this.LogError($"Exception: {ex} - IdentifyTokenIssuer: {ex.Message}");
                return false;
            }
            // True is returned once the token was non-empty and no exception was thrown, whether
            // or not an exchange happened or succeeded.
            return true;
        }

        /// <summary>
        /// Returns the client_id claim of the given token. It returns an empty string when the
        /// token is unreadable, has no such claim, or parsing throws.
        /// </summary>
        private string IdentifyClientId(string jwt)
        {
            this.LogTrace();
            var jwtHandler = new JwtSecurityTokenHandler();
            string clientId = "";
            try
            {
                if (jwtHandler.CanReadToken(jwt))
                {
                    //Fetch the client id.
                    var token = jwtHandler.ReadJwtToken(jwt);
                    foreach (Claim claim in token.Claims)
                    {
                        // There is no break, so if several client_id claims exist the last one
                        // wins.
                        if (claim.Type == "client_id")
                        {
                            clientId = claim.Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }

            // The store is written even when clientId is empty, and the result status is only
            // logged.
            var result = _store.SetClientId(clientId);
            IXVEVO.Omen.Core.Common.Utilities.OMENEventSource.Log.Info($"done writing ClientID to appservice: {clientId} with status:{result}");
            return clientId;
        }
    }
}
