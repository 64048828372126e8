using Ixvevo.Bridge.Client.Error;
using Ixvevo.Bridge.Client.SDKs.LauncherSDK.Enums;
using Newtonsoft.Json;
using System;
using System.Text;

namespace Ixvevo.Bridge.Client.SDKs.LauncherSDK.Structs
{
    /// <summary>
    /// Base object returned from LauncherService
    /// </summary>
    public struct LauncherResult<T>
    {
        /// <summary>
        /// RPC status returned from RPC
        /// </summary>
        public RpcClientResult RpcClientResult;
        /// <summary>
        /// Result returned from LauncherService
        /// </summary>
        [JsonProperty("result")]
        public T Result { get; set; }


        /// <summary>
        /// Returns a system friendly human readable status message for the LauncherResult object
        /// </summary>
        /// <returns></returns>
        public string GetFriendlyStatusMessage()
        {
            // Uses the RPC status rather than anything from the JSON body. On a default result
            // this is the default status.
            return GetFriendlyStatusMessage(RpcClientResult.Status);
        }

        /// <summary>
        /// Get status string from error code
        /// </summary>
        /// <returns>status string</returns>
        public static string GetFriendlyStatusMessage(int status)
        {
            // The origin name is always included. The application message is added only for
            // application error codes.
            ErrorOrigin errOrigin = ErrorParser.GetErrorOrigin(status);
            StringBuilder sb = new StringBuilder();
            sb.Append("Error origin: ").Append(Enum.GetName(typeof(ErrorOrigin), errOrigin));

            if (ErrorParser.IsApplicationErrorCode(status))
            {
                // An application code must be one of the keys in
                // LauncherServiceErrors.ErrorMessages, or this indexer throws
                // KeyNotFoundException.
                sb.Append(". Application Error: ").Append(LauncherServiceErrors.ErrorMessages[status]);
            }

            return sb.ToString();
        }
    }
}
