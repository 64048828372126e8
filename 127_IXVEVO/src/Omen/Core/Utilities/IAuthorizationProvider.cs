/*
 * Contract for supplying an auth header, access and refresh tokens, and user identity, and for
 * clearing stored data.
 */
namespace IXVEVO.Omen.Core.Utilities
{
    public interface IAuthorizationProvider
    {
        string GetAuthHeader();
        string GetToken();
        string UserId { get; set; }
        string UserName { get; set; }
        string GetRefreshToken();
        void ClearData();
    }
}
