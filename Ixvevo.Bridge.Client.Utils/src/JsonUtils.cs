using System;
using Ixvevo.Bridge.Client.Exceptions;
using Ixvevo.Bridge.Logging;
using Newtonsoft.Json.Linq;

namespace Ixvevo.Bridge.Client.Utils
{
    /// <summary>
    /// Reads the value of a service reply, a JSON object such as {"result": 5}.
    /// </summary>
    public static class JsonUtils
    {
        private const string ResultEmptyErrorMessage = "result message is empty";
        private const string ResultDeserializeErrorMessage = "unable to deserialize result object";

        /// <summary>
        /// Returns the member resultJsonName of the reply converted to T. An empty reply, a reply
        /// that is no JSON object, a missing member or one that does not convert to T is logged
        /// and thrown as an HsaClientException with code 0.
        /// </summary>
        public static T GetResultFromResponse<T>(IHsaEventSource logger, string methodName, RpcClientResult sdkResult, string resultJsonName)
        {
            if (string.IsNullOrEmpty(sdkResult.Message))
            {
                throw Fail(logger, methodName, ResultEmptyErrorMessage, null);
            }
            try
            {
                JToken token = JObject.Parse(sdkResult.Message)[resultJsonName];
                if (token == null)
                {
                    throw new FormatException("member \"" + resultJsonName + "\" is missing");
                }
                return token.ToObject<T>();
            }
            catch (Exception ex)
            {
                throw Fail(logger, methodName, ResultDeserializeErrorMessage, ex);
            }
        }

        private static HsaClientException Fail(IHsaEventSource logger, string methodName, string message, Exception innerException)
        {
            HsaClientException exception = new HsaClientException(0, methodName + ": " + message, innerException);
            if (logger != null)
            {
                logger.Warning(exception.Message + (innerException != null ? " " + innerException.Message : string.Empty));
            }
            return exception;
        }
    }
}
