/*
 * Pairs a success flag with a raw response body; the constructor defaults them to false and empty.
 */
namespace IXVEVO.UnifiedLogin.ViewModels
{
    public class UserInfoResponse
    {
        public UserInfoResponse(bool inResult = false, string inResponseBody = "")
        {
            Result = inResult;
            ResponseBody = inResponseBody;
        }
        public bool Result { get; set; }
        public string ResponseBody { get; set; }
    }
}
