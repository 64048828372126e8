/*
 * Wraps one shared RPC client so callers can query home info values such as CPU, memory, network
 * and GPU readings as typed async results. The static constructor builds the helpers from
 * HomeInfoServiceErrors.ErrorMessages and gets the client for a fixed endpoint. Each query method
 * passes an empty argument and a HomeInfoCommands value cast to uint to
 * RpcClientUtil.RunCustomCapabilityCommandAsync, along with the service name, and returns the
 * result as the requested type. The client is assigned only once, so queries must come before
 * CloseRPCConnection.
 */
using Ixvevo.Bridge.Client.Error;
using Ixvevo.Bridge.Client.SDKs.AppHomeInfoSDK.Enums;
using Ixvevo.Bridge.Client.Utils;
using Ixvevo.Bridge.Logging;
using System;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.AppHomeInfoSDK
{
    public static class HomeInfoHelper
    {
        /// <summary>
        /// Sent with every command to name the target service, while the endpoint name is used only
        /// once to get the client.
        /// </summary>
        private const string HOMEInfoServiceName = "HomeInfoService";
        private const string RpcClientEndPointName = "HPAppHelperRpcEndpoint";
        /// <summary>
        /// Shared by all query methods and set only in the static constructor.
        /// </summary>
        private static RpcClient client = null;
        private static RpcErrorHelper errorHelper;
        private static SystemInformationEventSource logger;
        private static UtilHelper utilHelper;

        /// <summary>
        /// static constructor initializing global variables
        /// </summary>
	    static HomeInfoHelper()
        {
            errorHelper = new RpcErrorHelper(HomeInfoServiceErrors.ErrorMessages);
            logger = SystemInformationEventSource.Log;
            // Receives the same message table as errorHelper, so service error codes can be
            // matched to their text.
            utilHelper = new UtilHelper(logger, HomeInfoServiceErrors.ErrorMessages);
            // If this call throws, type initialization fails, and every later access to
            // HomeInfoHelper throws TypeInitializationException.
            HomeInfoHelper.client = RpcClient.GetClientForEndpoint(RpcClientEndPointName);
        }


        /// <summary>
        /// Closes the connection of the RPC client
        /// </summary>
        public static void CloseRPCConnection()
        {
            // Closes the single shared client that every query method uses.
            HomeInfoHelper.client.CloseConnection();
        }

        /// <summary>
        /// Calls the rpc client to get the memory usage parameters
        /// </summary>
        public static async Task<int> GetMemoryUsageAsync()
        {
            // The commands here take no input, so each method sends an empty argument.
            string argument = String.Empty;
            HomeInfoCommands command = HomeInfoCommands.GetMemoryUsage;

            // The generic type decides how the result is read. The command goes on the wire as its
            // number, here 16|2 = 18.
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
            HomeInfoHelper.client, utilHelper, logger,
            HOMEInfoServiceName, argument, (uint)command);
        }

        public static async Task<int> GetCPUUsageAsync()
        {
            string argument = String.Empty;
            HomeInfoCommands command = HomeInfoCommands.GetCpuUsage;

            // Sends command 16, the only code that has bit 4 alone.
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
            HomeInfoHelper.client, utilHelper, logger,
            HOMEInfoServiceName, argument, (uint)command);
        }

        public static async Task<int> GetCPUTempAsync()
        {
            string argument = String.Empty;
            HomeInfoCommands command = HomeInfoCommands.GetCpuTemp;

            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
            HomeInfoHelper.client, utilHelper, logger,
            HOMEInfoServiceName, argument, (uint)command);
        }

        public static async Task<int> GetHPWMICPUTempAsync()
        {
            string argument = String.Empty;
            HomeInfoCommands command = HomeInfoCommands.GetHPWMICpuTemp;

            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
            HomeInfoHelper.client, utilHelper, logger,
            HOMEInfoServiceName, argument, (uint)command);
        }

        /// <summary>
        /// Unlike the other readings, the result is read as a double. The command is 19.
        /// </summary>
        public static async Task<double> GetNetworkBandwidthAsync()
        {
            string argument = String.Empty;
            HomeInfoCommands command = HomeInfoCommands.GetNetworkSpeed;

            return await RpcClientUtil.RunCustomCapabilityCommandAsync<double>(
            HomeInfoHelper.client, utilHelper, logger,
            HOMEInfoServiceName, argument, (uint)command);
        }

        /// <summary>
        /// The result is read as a bool. The command is 16|4 = 20.
        /// </summary>
        public static async Task<bool> ChechIfnVidiaAsync()
        {
            string argument = String.Empty;
            HomeInfoCommands command = HomeInfoCommands.CheckIfnVidia;

            return await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
            HomeInfoHelper.client, utilHelper, logger,
            HOMEInfoServiceName, argument, (uint)command);
        }

        /// <summary>
        /// Sends command 16|2|4 = 22.
        /// </summary>
        public static async Task<int> GetnVidiaGPUTempAsync()
        {
            string argument = String.Empty;
            HomeInfoCommands command = HomeInfoCommands.GetNVGPUTemp;

            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
            HomeInfoHelper.client, utilHelper, logger,
            HOMEInfoServiceName, argument, (uint)command);
        }

        /// <summary>
        /// Sends command 16|1|4 = 21.
        /// </summary>
        public static async Task<int> GetnVidiaGPUUsageAsync()
        {
            string argument = String.Empty;
            HomeInfoCommands command = HomeInfoCommands.GetNVGPUUsage;

            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
            HomeInfoHelper.client, utilHelper, logger,
            HOMEInfoServiceName, argument, (uint)command);
        }
    }
}
