/*
 * Holds the outcome of a user-information POST as a success flag and raw body, with a second pair
 * of the same values for the session manager.
 */
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Login.Management.ViewModels
{
    /// <summary>
    /// Response object from setting user information POST call
    /// </summary>
    public class UserInfoResponse
    {
        public UserInfoResponse(bool inResult = false, string inResponseBody = "") 
        { 
            Result = inResult;
            ResponseBody = inResponseBody;
            // The session manager pair starts equal to the main pair until one of them is set on
            // its own.
            SessionMgrResult = inResult;
            SessionMgrResponseBody = inResponseBody;
        }
        public bool Result { get; set; }
        public string ResponseBody { get; set; }

        public bool SessionMgrResult { get; set; }
        public string SessionMgrResponseBody { get; set; }
    }
}
