using Ixvevo.Bridge.Client.Error;
using Ixvevo.Bridge.Client.SDKs.SmbiosSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.SmbiosSDK.JsonObjects;
using Ixvevo.Bridge.Client.Utils;
using Ixvevo.Bridge.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.SmbiosSDK
{
    /// <summary>
    /// Each reader sends one command number to the service and unpacks the JSON reply into a list
    /// with one entry per table instance.
    /// </summary>
    public static class SMBiosHelper
    {
        private const string SmbiosServiceName = "SMBiosService";
        private const string RpcClientEndPointName = "HPSysInfoRpcEndpoint";

        private static RpcClient client;
        private static RpcErrorHelper errorHelper;
        private static SystemInformationEventSource logger;
        private static UtilHelper utilHelper;

        /// <summary>
        /// The RPC endpoint and the error-message table are bound once for the process. Every call
        /// below shares this one client.
        /// </summary>
        static SMBiosHelper()
        {
            errorHelper = new RpcErrorHelper(SmbiosServiceErrors.ErrorMessages);
            logger = SystemInformationEventSource.Log;
            utilHelper = new UtilHelper(logger, SmbiosServiceErrors.ErrorMessages);
            client = RpcClient.GetClientForEndpoint(RpcClientEndPointName);
        }

        /// <summary>
        /// This closes the shared client. Calls made afterwards use the same closed client, because
        /// the static constructor does not run again.
        /// </summary>
        public static void CloseRPCConnection()
        {
            client.CloseConnection();
        }

        /// <summary>
        /// Gets raw smbios data
        /// </summary>
        /// <returns> This function returns an array of bytes
        /// 
        /// Exceptions with the following ErrorCode:
        /// HpHsaCommandResult.HP_HSA_RESULT_READRAWDATA_ERROR: If it was not possible to read raw data</exception>
        public async static Task<byte[]> ReadRawData()
        {
            // This command takes no argument, but a non-empty parameter string is still sent.
            string methodParameter = "dummy";
            string enCodeString = await RpcClientUtil.RunCustomCapabilityCommandAsync<string>(client, utilHelper, logger, SmbiosServiceName, methodParameter, (uint)SmbiosCommands.ReadRawData);

            // The service returns the whole table area as one base64 string, and this decodes it
            // into bytes.
            return (Convert.FromBase64String(enCodeString));
        }

        /// <summary>
        /// Gets instances of a type of smbios data.
        /// For example, there could be multiple instances of type 4 tables in SMBIOS spec
        /// </summary>
        /// <param name="ntype">SMBIOS type index</param>
        /// <returns>This function returns a list of byte arrays</returns>
        /// <exception cref="HpBridgeException">In case multiple errors occur, the exception has an error code associated with it</exception>
        public async static Task<List<byte[]>> ReadType(int ntype)
        {
            string methodName = "ReadType";
            List<byte[]> slist = new List<byte[]>();
            var reqpars = new ReadTypeRequest(ntype);
            var methodParameter = JsonConvert.SerializeObject(reqpars);
            // The request body is the type number serialized as JSON, such as {"type":4}.
            JToken jResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, SmbiosServiceName, methodParameter, (uint)SmbiosCommands.ReadType);

            try
            {
                // The reply carries an "instance" count plus one property per instance. A missing
                // or non-numeric count throws, and that exception is rethrown below as a service
                // exception.
                int instance = (int)jResult.SelectToken(Constants.InstanceJsonName);

                // Instances are numbered from 1, so instance keys run "1" to "N". With a count of
                // 0 or less, the loop does nothing and an empty list is returned.
                for (int i = 1; i <= instance; i++)
                {
                    string enCodeString = (string)jResult.SelectToken(i.ToString());
                    // Each instance arrives as base64 text. Malformed text throws FormatException,
                    // which becomes the warning-level exception below.
                    byte[] tempdata = Convert.FromBase64String(enCodeString);
                    slist.Add(tempdata);
                }
            }
            catch (Exception ex)
            {
                // Any parse or decode failure is reported with code 0 rather than a service code.
                // Service error codes are raised earlier, inside the RPC call, outside this try
                // block.
                throw utilHelper.GenerateException(methodName, ex.Message, ex, 0, EventLevel.Warning);
            }

            return slist;
        }


        /// <summary>
        /// Gets string value for given type and index in smbios tables
        /// </summary>
        /// <param name="type">SMBIOS type index</param>
        /// <param name="index">string index within a given smbios type</param>
        /// <returns>This function returns a list of strings</returns>
        /// <exception cref="HpBridgeException">In case multiple errors occur, the exception has an error code associated with it</exception>
        public async static Task<List<string>> ReadString(int type, int index)
        {
            string methodName = "ReadString";
            List<string> slist = new List<string>();
            var reqpars = new ReadTypeRequests(type, index);
            var methodParameter = JsonConvert.SerializeObject(reqpars);
            JToken jResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, SmbiosServiceName, methodParameter, (uint)SmbiosCommands.ReadString);

            try
            {
                int instance = (int)jResult.SelectToken(Constants.InstanceJsonName);

                for (int i = 1; i <= instance; i++)
                {
                    // Strings are returned as sent. A missing instance key yields null in the list
                    // rather than an error.
                    string enCodeString = (string)jResult.SelectToken(i.ToString());
                    slist.Add(enCodeString);
                }
            }
            catch (Exception ex)
            {
                throw utilHelper.GenerateException(methodName, ex.Message, ex, 0, EventLevel.Warning);
            }

            return slist;
        }


        /// <summary>
        /// Gets byte value for given type and index in smbios tables
        /// </summary>
        /// <param name="type">SMBIOS type index</param>
        /// <param name="index">value index within a given smbios type</param>
        /// <returns>This function returns a list of bytes</returns>
        /// <exception cref="HpBridgeException">In case multiple errors occur, the exception has an error code associated with it</exception>
        public async static Task<List<byte>> ReadByte(int type, int index)
        {
            string methodName = "ReadByte";

            List<byte> slist = new List<byte>();
            var reqpars = new ReadTypeRequests(type, index);
            var methodParameter = JsonConvert.SerializeObject(reqpars);
            JToken jResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, SmbiosServiceName, methodParameter, (uint)SmbiosCommands.ReadByte);

            try
            {
                int instance = (int)jResult.SelectToken(Constants.InstanceJsonName);

                for (int i = 1; i <= instance; i++)
                {
                    // Each instance holds one numeric byte value rather than base64 text.
                    byte tempdata = (byte)jResult.SelectToken(i.ToString());
                    slist.Add(tempdata);
                }
            }
            catch (Exception ex)
            {
                throw utilHelper.GenerateException(methodName, ex.Message, ex, 0, EventLevel.Warning);
            }


            return slist;
        }


        /// <summary>
        /// Gets ushort value for given type and index in smbios tables
        /// </summary>
        /// <param name="type">SMBIOS type index</param>
        /// <param name="index">value index within a given smbios type</param>
        /// <returns>This function returns a list of ushorts</returns>
        /// <exception cref="HpBridgeException">In case multiple errors occur, the exception has an error code associated with it</exception>
        public async static Task<List<ushort>> ReadWord(int type, int index)
        {
            string methodName = "ReadWord";

            List<ushort> slist = new List<ushort>();
            var reqpars = new ReadTypeRequests(type, index);
            var methodParameter = JsonConvert.SerializeObject(reqpars);
            JToken jResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, SmbiosServiceName, methodParameter, (uint)SmbiosCommands.ReadWord);

            try
            {
                int instance = (int)jResult.SelectToken(Constants.InstanceJsonName);

                for (int i = 1; i <= instance; i++)
                {
                    // The value is read as a signed 16-bit number and then reinterpreted as
                    // unsigned. For example, -1 becomes 65535, so words with the high bit set
                    // round-trip.
                    var temp = (short)jResult.SelectToken(i.ToString());
                    ushort tempdata = (ushort)temp;
                    slist.Add(tempdata);
                }
            }
            catch (Exception ex)
            {
                throw utilHelper.GenerateException(methodName, ex.Message, ex, 0, EventLevel.Warning);
            }


            return slist;
        }


        /// <summary>
        /// Gets uint value for given type and index in smbios tables
        /// </summary>
        /// <param name="type">SMBIOS type index</param>
        /// <param name="index">value index within a given smbios type</param>
        /// <returns>This function returns a list of uints</returns>
        /// <exception cref="HpBridgeException">In case multiple errors occur, the exception has an error code associated with it</exception>
        public async static Task<List<uint>> ReadDWord(int type, int index)
        {
            string methodName = "ReadDWord";

            List<uint> slist = new List<uint>();
            var reqpars = new ReadTypeRequests(type, index);
            var methodParameter = JsonConvert.SerializeObject(reqpars);
            JToken jResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, SmbiosServiceName, methodParameter, (uint)SmbiosCommands.ReadDWord);

            try
            {
                int instance = (int)jResult.SelectToken(Constants.InstanceJsonName);

                for (int i = 1; i <= instance; i++)
                {
                    // Same reinterpretation at 32 bits: -1 becomes 4294967295.
                    var temp = (int)jResult.SelectToken(i.ToString());
                    uint tempdata = (uint)temp;
                    slist.Add(tempdata);
                }
            }
            catch (Exception ex)
            {
                throw utilHelper.GenerateException(methodName, ex.Message, ex, 0, EventLevel.Warning);
            }


            return slist;
        }


        /// <summary>
        /// Gets ulong value for given type and index in smbios tables
        /// </summary>
        /// <param name="type">SMBIOS type index</param>
        /// <param name="index">value index within a given smbios type</param>
        /// <returns>This function returns a list of ulongs</returns>
        /// <exception cref="HpBridgeException">In case multiple errors occur, the exception has an error code associated with it</exception>
        public async static Task<List<ulong>> ReadQWord(int type, int index)
        {
            string methodName = "ReadQWord";

            List<ulong> slist = new List<ulong>();
            var reqpars = new ReadTypeRequests(type, index);
            var methodParameter = JsonConvert.SerializeObject(reqpars);
            JToken jResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, SmbiosServiceName, methodParameter, (uint)SmbiosCommands.ReadQWord);

            try
            {
                int instance = (int)jResult.SelectToken(Constants.InstanceJsonName);

                for (int i = 1; i <= instance; i++)
                {
                    // Same reinterpretation at 64 bits: -1 becomes 18446744073709551615.
                    var temp = (long)jResult.SelectToken(i.ToString());
                    ulong tempdata = (ulong)temp;
                    slist.Add(tempdata);
                }
            }
            catch (Exception ex)
            {
                throw utilHelper.GenerateException(methodName, ex.Message, ex, 0, EventLevel.Warning);
            }

            return slist;
        }
    }
}
