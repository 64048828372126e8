/*
 * Static async wrappers that query the info service over RPC for CPU, memory, network and GPU
 * readings. The static constructor builds one shared RPC client for the named endpoint, plus error
 * and utility helpers built from the service's error table, so the first use of any method sets
 * them all up. Each method passes the service name, a fixed token and one command code to
 * RpcClientUtil.RunCustomCapabilityCommandAsync, with the generic type set to the result it
 * expects. Only the counter-restore call catches failures; the others let exceptions reach the
 * caller.
 */
using Ixvevo.Bridge.Client.Error;
using Ixvevo.Bridge.Client.SDKs.HOMEInfoSDK.Enums;
using Ixvevo.Bridge.Client.Utils;
using Ixvevo.Bridge.Logging;
using System;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.HOMEInfoSDK
{
    public static class HOMEInfoHelper
    {
        private const string HOMEInfoServiceName = "HomeInfoService";
        private const string RpcClientEndPointName = "HPOmenRpcEndpoint";
        /// <summary>
        /// Created once in the static constructor and shared by every method, so all requests go
        /// through the same endpoint.
        /// </summary>
        private static RpcClient client;
        private static RpcErrorHelper errorHelper;
        private static OmenEventSource logger;
        private static UtilHelper utilHelper;

        static HOMEInfoHelper()
        {
            errorHelper = new RpcErrorHelper(HOMEInfoServiceErrors.ErrorMessages);
            logger = OmenEventSource.Log;
            utilHelper = new UtilHelper(logger, HOMEInfoServiceErrors.ErrorMessages);
            client = RpcClient.GetClientForEndpoint(RpcClientEndPointName);
        }
        public static async Task<int> GetMemoryUsageAsync()
        {
            string token = "test";
            // The generic argument picks how the reply is read: int here, double for network speed
            // and bool for the GPU check.
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, HOMEInfoServiceName, token, (uint)HOMEInfoCommands.GetMemoryUsage);
        }
        public static async Task<int> GetCPUUsageAsync()
        {
            string token = "test";
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, HOMEInfoServiceName, token, (uint)HOMEInfoCommands.GetCpuUsage);
        }
        public static async Task<int> GetCPUTempAsync()
        {
            string token = "test";
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, HOMEInfoServiceName, token, (uint)HOMEInfoCommands.GetCpuTemp);
        }
        public static async Task<double> GetNetworkBandwidthAsync()
        {
            string token = "test";
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<double>(client, utilHelper, logger, HOMEInfoServiceName, token, (uint)HOMEInfoCommands.GetNetworkSpeed);
        }
        public static async Task<bool> ChechIfnVidiaAsync()
        {
            string token = "test";
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(client, utilHelper, logger, HOMEInfoServiceName, token, (uint)HOMEInfoCommands.CheckIfnVidia);
        }
        public static async Task<int> GetnVidiaGPUTempAsync()
        {
            string token = "test";
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, HOMEInfoServiceName, token, (uint)HOMEInfoCommands.GetNVGPUTemp);
        }
        public static async Task<int> GetnVidiaGPUUsageAsync()
        {
            string token = "test";
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, HOMEInfoServiceName, token, (uint)HOMEInfoCommands.GetNVGPUUsage);
        }
        public static async Task<int> RestorePerformaceCounter()
        {
            string token = "test";
            int restoreResult = 0;
            try
            {
                restoreResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, HOMEInfoServiceName, token, (uint)HOMEInfoCommands.RestorePerformaceCounter);
            }
            catch
            {
                // A bare catch turns any failure, including a faulted RPC task, into -1 instead of
                // an exception, so callers must check the value rather than catch.
                restoreResult = -1;
            }
            return restoreResult;
        }
    }
}
