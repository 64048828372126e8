/*
 * Plain result holder that pairs a token string with a success flag.
 */
namespace IXVEVO.UnifiedLogin.Utilities
{
    public class LoginStatusResponse
    {
        public string token;
        public bool success;
    }
}
