using System.Net;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public interface IHttpLogger
    {
        void LogReponse(HttpRequestBuilder builder, WebHeaderCollection headers, HttpStatusCode httpStatusCode, string msg = "", HttpLogLevel httpLogLevel = HttpLogLevel.Info);
        void LogHttpExcepton(HttpRequestBuilder builder, System.Exception exception, string msg = "", HttpLogLevel httpLogLevel = HttpLogLevel.Error);
        void Info(string msg);
    }
}
