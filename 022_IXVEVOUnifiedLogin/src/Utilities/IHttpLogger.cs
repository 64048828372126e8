using System.Net;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public interface IHttpLogger
    {
        void LogReponse(HttpRequestBuilder builder, WebHeaderCollection responseHeaders, HttpStatusCode responseCode, string body = "", HttpLogLevel logLevel = HttpLogLevel.Info);
        void LogHttpExcepton(HttpRequestBuilder builder, System.Exception exception, string msg = "", HttpLogLevel httpLogLevel = HttpLogLevel.Error);
        void Info(string msg);
    }
}
