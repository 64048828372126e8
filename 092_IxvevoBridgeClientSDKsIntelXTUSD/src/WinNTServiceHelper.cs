using Ixvevo.Bridge.Client.Error;
using Ixvevo.Bridge.Client.Utils;
using Ixvevo.Bridge.Client.SDKs.IntelXTUSDK.Enums;
using System.Threading.Tasks;
using Ixvevo.Bridge.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixvevo.Bridge.Client.SDKs.IntelXTUSDK
{
    /// <summary>
    /// Starts, stops and queries Windows services through a separate system-information RPC
    /// endpoint.
    /// </summary>
    public class WinNTServiceHelper
    {
        private const string WinNTServiceName = "WindowsNTService";
        private const string RpcClientEndPointName = "HPSysInfoRpcEndpoint";

        private static RpcClient client;

        private static SystemInformationEventSource logger;
        private static UtilHelper utilHelper;
 
        /// <summary>
        /// Creates the endpoint client once; every call in this class reuses it.
        /// </summary>
        static WinNTServiceHelper() {
            logger = SystemInformationEventSource.Log;
            utilHelper = new UtilHelper(logger, WinNTServiceErrors.ErrorMessages);

            // Get a reference to the service endpoint.
            client = RpcClient.GetClientForEndpoint(RpcClientEndPointName);
        }


        /// <summary>
        /// Returns the service's status code; the wait loops in HardwareProb compare it with
        /// HpHsaSuccess.
        /// </summary>
        public static async Task<int> StartService(string serviceName)
        {
            // Serialize json to sent to Service with service name field
            string message = JsonConvert.SerializeObject(
                new JObject(
                    new JProperty(Constants.JsonKeyServiceName, serviceName)));

            // This call service through Rpc call for start service within service name. 
            // Command 2
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                client, utilHelper, logger, WinNTServiceName, message, 
                (uint)WinNTServiceCommands.StartNTService);
        }

        /// <summary>
        /// Same request shape as StartService; only the opcode differs.
        /// </summary>
        public static async Task<int> StopService(string serviceName)
        {
            // Serialize json to sent to Service with service name field
            string message = JsonConvert.SerializeObject(
                new JObject(
                    new JProperty(Constants.JsonKeyServiceName, serviceName)));


            // This call service through Rpc call for stop service within service name. 
            // Command 4
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                client, utilHelper, logger, WinNTServiceName, message,
                (uint)WinNTServiceCommands.StopNTService);
        }

        /// <summary>
        /// Returns the raw service state code; HardwareProb treats 4 as running.
        /// </summary>
        public static async Task<int> GetServiceStatus(string serviceName)
        {
            // Serialize json to sent to Service with service name field
            string message = JsonConvert.SerializeObject(
                new JObject(
                    new JProperty(Constants.JsonKeyServiceName, serviceName)));


            // This call service through Rpc call for service status within service name. 
            // Command 8
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                client, utilHelper, logger, WinNTServiceName, message,
                (uint)WinNTServiceCommands.GetNTServiceStatus);
        }
    }
}
