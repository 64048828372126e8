using Ixvevo.Bridge.Client.Error;
using Ixvevo.Bridge.Client.SDKs.SmbiosSDK;
using Ixvevo.Bridge.Client.Utils;
using Ixvevo.Bridge.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.IsHPSDK.Enums;

namespace Ixvevo.Bridge.Client.SDKs.IsHPSDK
{
    /// <summary>
    /// Class that helps the client connect to the IsHPService
    /// and gather system information.
    /// </summary>
    public class IsHPHelper : IDisposable
    {
        /// <summary>
        /// Name of the service.
        /// </summary>
        private const string SmbiosServiceName = "IsHPService";

        /// <summary>
        /// RPC client that will connect to this service.
        /// </summary>
        static RpcClient client;

        /// <summary>
        /// Both helpers map error codes through the same message table, which has no entry for the
        /// success code.
        /// </summary>
        private static RpcErrorHelper errorHelper = new RpcErrorHelper(IsHPServiceErrors.ErrorMessages);
        private static SystemInformationEventSource logger = SystemInformationEventSource.Log;
        private static UtilHelper utilHelper = new UtilHelper(logger, IsHPServiceErrors.ErrorMessages);
        
        /// <summary>
        /// SMBIOS type 2 (Baseboard) structure field containing baseboard manufacturer's string.
        /// </summary>
        private static int SMBIOS_TYPE2_MANUFACTURER_STRING_INDEX = 0x04;

        /// <summary>
        /// SMBIOS Device Manufacturer HP
        /// </summary>
        private static string manufacturerName = "HP";

        /// <summary>
        /// Accessor for Smbios API endpoint name.
        /// </summary>
        private const string RpcClientEndPointName = "HPSysInfoRpcEndpoint";

        /// <summary>
        /// Static constructor of the IsHPHelper class.
        /// Creates a RPC client for the system information endpoint.
        /// </summary>
        static IsHPHelper()
        {
            // Runs once per AppDomain, before the first use of the class, so all calls share this
            // single client.
            client = RpcClient.GetClientForEndpoint(RpcClientEndPointName);
        }

        /// <summary>
        /// Dispose RPC Connection
        /// </summary>
        public void Dispose()
        {
            // Closes the one static client shared by every instance, so disposing any instance
            // also affects all other callers of this class.
            client.CloseConnection();
        }

        /// <summary>
        /// Close RPC Connection explicitly
        /// </summary>
        public static void CloseRPCConnection()
        {
            client.CloseConnection();
        }

        /// <summary>
        /// Check if device is HP
        /// </summary>
        /// <returns>True if the baseboard manufacturer is HP</returns>
        public async static Task<bool> IsHP()
        {
            string methodName = "IsHP";
            bool isHP = false;
            try
            {
                //check if manufacturer name is HP
                List<string> parameters = new List<string>();
                // Reads the manufacturer string at offset 0x04 of the SMBIOS type 2 (Baseboard)
                // structure.
                parameters = await SMBiosHelper.ReadString(2, SMBIOS_TYPE2_MANUFACTURER_STRING_INDEX);

                // Only the first string returned is compared, and the match is exact and
                // case-sensitive, so "hp" or "HP Inc." gives false. An empty list also gives false
                // instead of throwing.
                if (parameters.Count > 0 && parameters[0] == manufacturerName)
                {
                    isHP = true;
                }
            }
            catch (Exception error)
            {
                // Every failure, including one from the SMBIOS read, is rethrown as a generated
                // exception carrying the method name, so callers never get false for an error,
                // only for a non-matching maker.
                throw utilHelper.GenerateException(methodName, error.Message, error,
                    0,
                    EventLevel.Warning);
            }
            return isHP;
        }

    }
}
