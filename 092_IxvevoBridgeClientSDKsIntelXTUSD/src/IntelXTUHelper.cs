/*
 * Sends every XTU command through one RPC client. XTUFunctionAsync forwards a command number and a
 * message, together with the client, UtilHelper and logger, to
 * RpcClientUtil.RunCustomCapabilityCommandAsync. The static constructor creates these once, before
 * the first call, and UtilHelper gets the XTU error table.
 */
using Ixvevo.Bridge.Client.Error;
using Ixvevo.Bridge.Client.Utils;
using Ixvevo.Bridge.Client.SDKs.IntelXTUSDK.Enums;
using System.Threading.Tasks;
using Ixvevo.Bridge.Logging;

namespace Ixvevo.Bridge.Client.SDKs.IntelXTUSDK
{
    public static class IntelXTUHelper
    {
        private const string IntelXTUServiceName = "IntelXTUOverclockingService";
        private const string RpcClientEndPointName = "HPOmenRpcEndpoint";

        private static RpcClient client;
        private static RpcErrorHelper errorHelper;
        private static OmenEventSource logger;
        private static UtilHelper utilHelper;

        static IntelXTUHelper() {
            errorHelper = new RpcErrorHelper(IntelXTUServiceErrors.ErrorMessages);
            logger = OmenEventSource.Log;
            utilHelper = new UtilHelper(logger, IntelXTUServiceErrors.ErrorMessages);

            // Get a reference to the service endpoint.
            client = RpcClient.GetClientForEndpoint(RpcClientEndPointName);
        }

        /// <summary>
        /// message is either a label such as "XTURestart()" or a JSON request such as a serialized
        /// control id; T is the type the reply is returned as.
        /// </summary>
        public static async Task<T> XTUFunctionAsync<T>(string message, uint command)
        {
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<T>(
                client, utilHelper, logger, IntelXTUServiceName, message, command);
        }
    }
}
