namespace IXVEVO.UnifiedLogin.Utilities
{
    public enum OAuthURLType
    {
        code,
        token
    }
}
