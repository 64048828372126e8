/*
 * Builds HTTP log lines and passes each, with its level, to the private Log method. Info text
 * passes through unchanged. Exception lines carry the request endpoint and the exception message.
 * Response lines carry the correlation id, endpoint and status code. The optional msg is added
 * only when it is non-empty.
 */
using System;
using System.Net;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using HttpLogLevel = IXVEVO.Omen.Core.Utilities.HttpLogLevel;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public class ValvaraHttpLogger : IHttpLogger
    {
        public void Info(string msg)
        {
            Log(msg, HttpLogLevel.Info);
        }

        /// <summary>
        /// This public, writable field names the response header read as the correlation id.
        /// </summary>
        public string CORRELATIOIN_ID_HEADER = "Correlation-ID";

        public void LogHttpExcepton(HttpRequestBuilder builder, Exception exception, string msg, HttpLogLevel httpLogLevel)
        {
            string logMessage;
            if (string.IsNullOrEmpty(msg))
            {
                logMessage = "Exception" + " Request URL: " + builder.Endpoint +
                             " Exception: " + exception.Message;
            }
            else
            {
                logMessage = "Exception" + " Request URL: " + builder.Endpoint + " msg: " + msg +
                             ", Exception: " + exception.Message;
            }

            Log(logMessage, httpLogLevel);
        }

        public void LogReponse(HttpRequestBuilder builder, WebHeaderCollection headers, HttpStatusCode statusCode, string msg, HttpLogLevel httpLogLevel)
        {
            try
            {
                // WebHeaderCollection returns null for an absent header, so the line then shows
                // "ID: " with nothing after it.
                var id = headers[CORRELATIOIN_ID_HEADER];
                string logMessage;
                
                // Example: empty msg, endpoint "/x", id "abc" and status 404 give "ID: abc URL: /x
                // Code: NotFound", because the enum prints by name.
                if (string.IsNullOrEmpty(msg))
                {
                    logMessage = $"ID: {id}" +
                                 " URL: " + builder.Endpoint + " Code: " + statusCode;
                }
                else
                {
                    logMessage = $"ID: {id}" +
                                 " URL: " + builder.Endpoint + " Code: " + statusCode +
                                 " msg: " + msg;
                }

                Log(logMessage, httpLogLevel);
            }
            catch (Exception e)
            {
                // A failure while building the line, such as null headers or builder, is reported
                // through LogError instead of propagating to the caller.
                this.LogError("Exception while trying log http response: " + e.Message);
            }
        }

        private void Log(string msg, HttpLogLevel httpLogLevel)
        {
        }
    }
}
