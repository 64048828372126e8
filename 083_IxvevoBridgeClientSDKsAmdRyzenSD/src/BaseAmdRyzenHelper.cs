/*
 * Static base for helpers that holds the shared error helper, logger and RPC client and forwards
 * custom capability commands under the fixed service name.
 */
using Ixvevo.Bridge.Client.Error;
using Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.Enums;
using Ixvevo.Bridge.Client.Utils;
using Ixvevo.Bridge.Logging;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK
{
    public class BaseAmdRyzenHelper
    {
        protected static RpcErrorHelper errorHelper = new RpcErrorHelper(AmdRyzenServiceErrors.ErrorMessages);
        protected static OmenEventSource logger = OmenEventSource.Log;
        /// <summary>
        /// Must stay below the logger field: static initializers run in text order, so moved above
        /// it this would receive a null logger.
        /// </summary>
        protected static UtilHelper utilHelper = new UtilHelper(logger, AmdRyzenServiceErrors.ErrorMessages);

        protected const string AmdRyzenServiceName = "AmdRyzenOverclockingService";
        protected const string RpcClientEndPointName = "HPOmenRpcEndpoint";

        protected static RpcClient client;

        /// <summary>
        /// Static fields belong to this base class, so every subclass sends its commands through
        /// the same client and helpers.
        /// </summary>
        protected static async Task<T> SetOmenCapFunctionAsync<T>(string message, uint command)
        {
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<T>(client, utilHelper, logger, AmdRyzenServiceName, message, command);
        }
    }
}
