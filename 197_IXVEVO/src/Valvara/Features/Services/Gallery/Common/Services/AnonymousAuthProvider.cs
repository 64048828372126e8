using System;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Services
{
    /// <summary>
    /// Authorization for requests made without a signed-in user: it carries no token, only the
    /// time (Unix seconds) the request was created.
    /// </summary>
    public class AnonymousAuthProvider : IAuthorizationProvider
    {
        public long TimeStampEpoch { get; } = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public string UserId { get; set; } = string.Empty;

        public string UserName { get; set; } = string.Empty;

        public string GetAuthHeader() => string.Empty;

        public string GetToken() => string.Empty;

        public string GetRefreshToken() => string.Empty;

        public void ClearData()
        {
        }
    }
}
