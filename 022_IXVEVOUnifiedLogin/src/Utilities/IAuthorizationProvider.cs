namespace IXVEVO.UnifiedLogin.Utilities
{
    public interface IAuthorizationProvider
    {
        string GetAuthHeader();
        string GetToken();
        string UserId { get; set; }
        string UserName { get; set; }
    }
}
