/*
 * Holds the settings for one HTTP request as public fields: endpoint, method, headers, content and
 * accept types, authorization, error handling, certificate check, logger and retry policy. The
 * accept type defaults to JSON.
 */
using System.Net;
using System.Net.Security;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure;

namespace IXVEVO.Omen.Core.Utilities
{
    public class HttpRequestBuilder
    {
        public HttpRequestBuilder()
        {
            // Each builder gets its own DefaultRetryPolicy, so its three-retry count starts fresh.
            RetryPolicy = new DefaultRetryPolicy();
        }
        
        public HttpRequestBuilder(IRetryPolicy retryPolicy)
        {
            RetryPolicy = retryPolicy;
        }

        public string Endpoint;
        public string AcceptType = "application/json";
        public WebHeaderCollection Headers;
        public IAuthorizationProvider AuthProvider;
        public IHttpErrorResponseHandler ErrorHandler;
        public string ContentType;
        public RemoteCertificateValidationCallback CertvalidationCallback;
        public string Method;
        public IRetryPolicy RetryPolicy;

        public IHttpLogger Logger;
    }
}
