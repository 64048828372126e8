/*
 * Handles a failed HTTP response and reports through retry whether to resend.
 */
using System.Net;

namespace IXVEVO.Omen.Core.Utilities
{
    public interface IHttpErrorResponseHandler
    {
        bool HandleErrorResponse(HttpRequestBuilder builder, HttpWebResponse response, out bool retry);
    }
}
