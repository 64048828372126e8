/*
 * Logs HTTP responses and exceptions for each request builder; levels default to Info for
 * responses and Error for exceptions.
 */
using System.Net;

namespace IXVEVO.Omen.Core.Utilities
{
    public interface IHttpLogger
    {
        void LogReponse(HttpRequestBuilder builder, WebHeaderCollection headers, HttpStatusCode httpStatusCode, string msg = "",HttpLogLevel httpLogLevel = HttpLogLevel.Info);

        void LogHttpExcepton(HttpRequestBuilder builder, System.Exception exception, string msg = "", HttpLogLevel httpLogLevel = HttpLogLevel.Error);
        void Info(string msg);
    }
}
