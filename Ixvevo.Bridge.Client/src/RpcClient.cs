// Stands in for the client side of the hardware support service's local RPC endpoints
// (HPOmenRpcEndpoint, HPSysInfoRpcEndpoint, HPAppHelperRpcEndpoint). That service is a Windows
// host program that is not part of this build, so no endpoint ever answers: every connection
// attempt reports RPC_S_SERVER_UNAVAILABLE, and the SDK helpers take their own "service not
// reachable" paths.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client
{
    /// <summary>
    /// One client per endpoint name, shared by every helper that asks for that endpoint.
    /// </summary>
    public class RpcClient
    {
        /// <summary>
        /// RPC_S_SERVER_UNAVAILABLE: the RPC server is unavailable.
        /// </summary>
        public const int RpcServerUnavailable = 1722;

        private static readonly Dictionary<string, RpcClient> clients = new Dictionary<string, RpcClient>(StringComparer.OrdinalIgnoreCase);

        private RpcClient(string endpointName)
        {
            EndpointName = endpointName;
        }

        public string EndpointName { get; }

        /// <summary>
        /// Filled once a connection is open; null while the server is unreachable.
        /// </summary>
        public RpcServerInfo RpcServerInfo { get; private set; }

        public static RpcClient GetClientForEndpoint(string endpointName)
        {
            if (endpointName == null)
            {
                throw new ArgumentNullException(nameof(endpointName));
            }
            lock (clients)
            {
                RpcClient client;
                if (!clients.TryGetValue(endpointName, out client))
                {
                    client = new RpcClient(endpointName);
                    clients.Add(endpointName, client);
                }
                return client;
            }
        }

        /// <summary>
        /// Returns 0 when the endpoint answers, else the RPC status; here the server is never
        /// present.
        /// </summary>
        public int OpenConnection()
        {
            RpcServerInfo = null;
            return RpcServerUnavailable;
        }

        public void CloseConnection()
        {
            RpcServerInfo = null;
        }

        /// <summary>
        /// Sends one command to a service of the endpoint and returns the RPC status; the reply
        /// text goes to result (null when nothing was received).
        /// </summary>
        public int ExecuteCommand(string serviceName, uint command, string message, RpcProgressCallback callback, ref string result)
        {
            result = null;
            return RpcServerUnavailable;
        }

        public Task<RpcClientResult> ExecuteCommandAsync(string serviceName, uint command, string message, RpcProgressCallback callback = null)
        {
            string reply = null;
            int status = ExecuteCommand(serviceName, command, message, callback, ref reply);
            return Task.FromResult(new RpcClientResult { Status = status, Message = reply });
        }
    }
}
