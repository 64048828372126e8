/*
 * OAuth URL kinds; the lowercase members print as code and token.
 */
namespace IXVEVO.Omen.Core.Utilities
{
    public enum OAuthURLType
    {
        code,
        token
    }
}
