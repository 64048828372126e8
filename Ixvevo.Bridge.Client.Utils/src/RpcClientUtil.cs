using System;
using System.Diagnostics.Tracing;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.Exceptions;
using Ixvevo.Bridge.Logging;

namespace Ixvevo.Bridge.Client.Utils
{
    /// <summary>
    /// Sends one command to a service and returns the "result" member of its reply.
    /// </summary>
    public static class RpcClientUtil
    {
        /// <summary>
        /// A null client or utilHelper is reported with code 0; a connection that does not open
        /// with its status at Error level; a failed command with the service status and the text
        /// of the service's error table at Warning level.
        /// </summary>
        public static async Task<T> RunCustomCapabilityCommandAsync<T>(RpcClient client, UtilHelper utilHelper, IHsaEventSource logger, string serviceName, string message, uint command)
        {
            string methodName = "RunCustomCapabilityCommandAsync";

            if (client == null)
            {
                ArgumentNullException argException = new ArgumentNullException(nameof(client));
                throw UtilHelper.GenerateExceptionStatic(methodName, argException.Message, argException, 0, EventLevel.Warning);
            }
            if (utilHelper == null)
            {
                ArgumentNullException argException = new ArgumentNullException(nameof(utilHelper));
                throw UtilHelper.GenerateExceptionStatic(methodName, argException.Message, argException, 0, EventLevel.Warning);
            }

            int openStatus = client.OpenConnection();
            if (openStatus != 0)
            {
                throw utilHelper.GenerateException(methodName, null, null, openStatus, EventLevel.Error);
            }

            RpcClientResult sdkResult = await client.ExecuteCommandAsync(serviceName, command, message, null).ConfigureAwait(false);
            if (sdkResult.Status != 0)
            {
                throw utilHelper.GenerateException(methodName, utilHelper.GetErrorText(sdkResult.Status), null, sdkResult.Status, EventLevel.Warning);
            }
            return JsonUtils.GetResultFromResponse<T>(logger, methodName, sdkResult, "result");
        }
    }
}
