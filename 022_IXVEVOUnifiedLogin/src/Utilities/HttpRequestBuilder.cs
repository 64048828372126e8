/*
 * Holds the settings for one HTTP request in public fields: accept and content types, headers,
 * method, endpoint, a certificate callback, and pluggable authorization, error, retry and logging
 * hooks. The parameterless constructor supplies a DefaultRetryPolicy, and the other constructor
 * stores whatever policy the caller passes.
 */
using System.Net;
using System.Net.Security;
namespace IXVEVO.UnifiedLogin.Utilities
{
    public class HttpRequestBuilder
    {
        public string AcceptType = "application/json";
        public string ContentType;
        public WebHeaderCollection Headers;
        public string Method;
        public RemoteCertificateValidationCallback CertvalidationCallback;
        public IAuthorizationProvider AuthProvider;
        public IHttpErrorResponseHandler ErrorHandler;
        public IRetryPolicy RetryPolicy;
        public string Endpoint;
        public IHttpLogger Logger;
        public HttpRequestBuilder()
        {
            // Each builder gets its own policy instance, so its retry count starts at zero.
            RetryPolicy = new DefaultRetryPolicy();
        }

        public HttpRequestBuilder(IRetryPolicy retryPolicy)
        {
            RetryPolicy = retryPolicy;
        }
    }
}
