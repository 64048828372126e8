/*
 * Formats HTTP response and exception details into single-line messages and hands each one, with
 * its level, to a private Log method shared by all three public entry points. Response messages
 * carry the correlation ID from the reply headers, the request endpoint and the status code, and
 * an extra message is appended only when it is non-empty.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using System;
using System.Net;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    ///<inheritdoc cref="IHttpLogger" />
    public class OmenHttpLogger : IHttpLogger
    {
        /// <summary>
        /// Header whose value is read from the response headers; if the header is missing, the ID
        /// part of the message is blank.
        /// </summary>
        public string CORRELATION_ID_HEADER = "Correlation-ID";

        private void Log(string msg, HttpLogLevel httpLogLevel)
        {
        }
        ///<inheritdoc />
        public void LogReponse(HttpRequestBuilder builder, WebHeaderCollection headers, HttpStatusCode httpStatusCode, string msg = "", HttpLogLevel httpLogLevel = HttpLogLevel.Info)
        {
            try
            {
                string guid = headers[CORRELATION_ID_HEADER];
                string logMsg;
                if (String.IsNullOrEmpty(msg))
                {
                    logMsg = $"ID: {guid} URL: {builder.Endpoint} Code: {httpStatusCode}";
                }
                else
                {
                    logMsg = $"ID: {guid} URL: {builder.Endpoint} Code: {httpStatusCode} msg: {msg}";
                }
                Log(logMsg, httpLogLevel);
            }
            catch (Exception ex)
            {
                // Faults while building the message, such as null headers or a null builder, are
                // reported through the LogError extension and do not reach the caller.
                this.LogError($"Exception while trying log http response: {ex.Message}");
            }
        }

        ///<inheritdoc />
        public void LogHttpExcepton(HttpRequestBuilder builder, Exception exception, string msg = "", HttpLogLevel httpLogLevel = HttpLogLevel.Error)
        {
            // Unlike LogReponse, this method has no try block, so a null builder or exception
            // throws to the caller.
            string log;
            if (String.IsNullOrEmpty(msg))
            {
                log = $"Exception Request URL: {builder.Endpoint} " +
                        $"Exception: {exception.Message}";
            }
            else
            {
                log = $"Exception Request URL: {builder.Endpoint} " +
                        $"msg: {msg}, " +
                        $"Exception: {exception.Message}";
            }
            Log(log, httpLogLevel);
        }

        ///<inheritdoc />
        public void Info(string msg)
        {
            Log(msg, HttpLogLevel.Info);
        }
    }
}
