/*
 * Classifies an HTTP error reply: 401 Unauthorized and 403 Forbidden are logged and reported as
 * handled, every other status as not handled, and a retry is never requested.
 */
using IXVEVO.Omen.Core.Utilities;
using System;
using System.Net;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    ///<inheritdoc cref="IHttpErrorResponseHandler" />
    public class OCCHttpErrorResponseHandler : IHttpErrorResponseHandler
    {
        ///<inheritdoc />
        public OCCHttpErrorResponseHandler() { }

        ///<inheritdoc />
        public virtual bool HandleErrorResponse(HttpRequestBuilder builder, HttpWebResponse response, out bool retry)
        {
            // Set first so the out value exists on every return path, including the catch.
            retry = false;
            try
            {
                return HandleErrorResponseHelper(response.StatusCode);
            }
            catch (Exception)
            {
                // Any exception, such as a null response whose StatusCode cannot be read, is
                // swallowed and reported as not handled.
                return false;
            }
        }

        internal virtual bool HandleErrorResponseHelper(HttpStatusCode statusCode)
        {
            //Statuscode for Device Authentication errors
            if (statusCode == HttpStatusCode.Unauthorized || statusCode == HttpStatusCode.Forbidden)
            {
                CoreUtilitiesLogger.LogInfo($@"HandleErrorResponseHelper:Error recieved with {statusCode}");
                return true;
            }

            return false;
        }
    }
}
