using System.Net;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public interface IHttpErrorResponseHandler
    {
        bool HandleErrorResponse(HttpRequestBuilder builder, HttpWebResponse response, out bool retry);
    }
}
