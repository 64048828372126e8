using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using Ixvevo.Bridge.Client.Error;
using Ixvevo.Bridge.Client.Exceptions;
using Ixvevo.Bridge.Logging;

namespace Ixvevo.Bridge.Client.Utils
{
    /// <summary>
    /// Builds the exceptions the SDK helpers throw, with texts from one service's error table, and
    /// writes each one to the helper's event source at the level the caller gives.
    /// </summary>
    public class UtilHelper
    {
        private readonly IHsaEventSource logger;
        private readonly RpcErrorHelper errorHelper;

        public UtilHelper(IHsaEventSource logger, Dictionary<int, string> errorMessages)
        {
            this.logger = logger;
            errorHelper = new RpcErrorHelper(errorMessages);
        }

        public string GetErrorText(int status)
        {
            return errorHelper.GetErrorText(status);
        }

        /// <summary>
        /// A null message is replaced by the text of errorCode.
        /// </summary>
        public HsaClientException GenerateException(string methodName, string message, Exception innerException, int errorCode, EventLevel level)
        {
            HsaClientException exception = Create(methodName, message ?? GetErrorText(errorCode), innerException, errorCode);
            if (logger != null)
            {
                string text = exception.Message + (innerException != null ? " " + innerException : string.Empty);
                switch (level)
                {
                    case EventLevel.Critical:
                    case EventLevel.Error:
                        logger.Error(text);
                        break;
                    case EventLevel.Warning:
                        logger.Warning(text);
                        break;
                    default:
                        logger.Info(text);
                        break;
                }
            }
            return exception;
        }

        /// <summary>
        /// For callers that have no UtilHelper: no error table and no event source, so a null
        /// message becomes the RPC text of errorCode and nothing is logged.
        /// </summary>
        public static HsaClientException GenerateExceptionStatic(string methodName, string message, Exception innerException, int errorCode, EventLevel level)
        {
            return Create(methodName, message ?? new RpcErrorHelper(null).GetErrorText(errorCode), innerException, errorCode);
        }

        private static HsaClientException Create(string methodName, string message, Exception innerException, int errorCode)
        {
            return new HsaClientException(errorCode, methodName + ": " + message, innerException);
        }
    }
}
