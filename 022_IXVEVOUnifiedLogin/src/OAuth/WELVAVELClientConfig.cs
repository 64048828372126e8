using System.Threading.Tasks;
using IXVEVO.UnifiedLogin.Models;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin.OAuth
{
    /// <summary>
    /// Stand-in for the client of the outside identity service (that service is not part of this
    /// build). It keeps the local parts (URLs, ports, request builders) and answers every call
    /// that would need the service as "not signed in": no token, no account, no change made.
    /// </summary>
    public class WELVAVELClientConfig : BaseOAuthClient
    {
        public ServerStack Stack { get; }

        /// <param name="option">Passed by callers; the stand-in has no use for it.</param>
        public WELVAVELClientConfig(ServerStack stack, string countryCode = "us", string languageCode = "en", bool option = false)
        {
            Stack = stack;
            LanguageCode = languageCode;
        }

        /// <param name="clientSecret">Passed by callers; the stand-in has no use for it.</param>
        public WELVAVELClientConfig(string clientSecret, bool option) : this(default(ServerStack)) { }

        public override bool GetAndSetTokenThenCreateUserThenGetUserInfo() => false;

        public override string GetAuthorizeUrl() => string.Empty;

        public override string GetLogoutUrl() => string.Empty;

        public override string GetTokenUrl() => string.Empty;

        public override Task<SetUserInfoResponse> SetUserManagementInfo(string token, string refreshToken, string firstName, string lastName, string emailAddress, string gamerHandle, string avatarId, string showFriendWidgetToolTip, string showFirstFriendAnimation)
            => Task.FromResult<SetUserInfoResponse>(null);

        public override AccountInfo GetAccountInfo() => null;

        public override Task GetAvatarImageMetadata() => Task.CompletedTask;

        /// <summary>Avatar images come from the service: nothing to download here (called by the Prime bar, 019).</summary>
        public Task SyncImages(string name = "") => Task.CompletedTask;

        public override bool SocialUpdateUserState(string state) => false;

        public override bool CalculateAndUpdateConsolidatedState(string deviceEntityState) => false;

        public override bool SendLogoutRevokeToken() => false;

        public Task<object> GamerHandleValidation(bool a, bool b, bool c, string gamerHandle) => Task.FromResult<object>(null);

        public Task<SetUserInfoResponse> SetUserGamerHandle(string gamerHandle) => Task.FromResult<SetUserInfoResponse>(null);

        public Task<SessionServerTimeResponse> GetServerTimeAsync(string token) => Task.FromResult<SessionServerTimeResponse>(null);

        public SocialUserInfoResponse GetSocialSearchPrivacy() => null;

        public Task<bool> DeleteUserAccount() => Task.FromResult(false);

        public bool UpdatePrivacySetting(string settingName, string value) => false;

        public bool IsHorizonClientId(string clientId) => false;

        /// <summary>
        /// A request builder for the given endpoint; the request itself goes through HttpRequestHelper.
        /// </summary>
        public HttpRequestBuilder WELVAVELRequestBuilder(OCCCloudUrl url)
        {
            return new HttpRequestBuilder { Endpoint = url.URL };
        }
    }
}
