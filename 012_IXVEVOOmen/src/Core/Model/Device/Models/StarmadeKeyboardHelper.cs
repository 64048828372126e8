/*
 * Reads the notebook keyboard type byte from the BIOS through one WMI command, caches it for the
 * process and exposes it cast to NbKeyboardLightingType. The first read of KeyboardLightingType
 * triggers the query, and later reads reuse the stored byte.
 */
namespace IXVEVO.Omen.Core.Model.Device.Models
{
    using System;
    using System.Threading.Tasks;
    using IXVEVO.Omen.Core.Model.Device.Enums;
    using Newtonsoft.Json.Linq;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Utilities;

    public class StarmadeKeyboardHelper
    {
        private const int WMI_CMD_GAMING_INPUT_CONTROL = 0x20008; // 131080
        private const int WMI_CMD_TYPE_GET_PLATFORM_INFO = 0x2B; // 43
        private const int WMI_DATA_SIZE = 4;
        private const string JSON_RETURN_DATA = "returnData";

        /// <summary>
        /// Once set, including to 0 after a failed query, the value is never fetched again.
        /// </summary>
        private static byte? _keyboardType;

        private static byte KeyboardType
        {
            get
            {
                if (!_keyboardType.HasValue)
                {
                    _keyboardType = GetKeyboardType();
                }

                return _keyboardType.Value;
            }
        }

        public static NbKeyboardLightingType KeyboardLightingType => (NbKeyboardLightingType)KeyboardType;

        public static byte GetKeyboardType()
        {
            // Runs the async query on the thread pool and blocks the caller until it finishes.
            return Task.Run(async () => await GetKeyboardTypeAsync()).Result;
        }

        private static async Task<byte> GetKeyboardTypeAsync()
        {
            // Access Gaming Device Lock
            int commandType = WMI_CMD_GAMING_INPUT_CONTROL;
            int command = WMI_CMD_TYPE_GET_PLATFORM_INFO;
            int datasize = WMI_DATA_SIZE;
            int commandbufferTotalsize = 0;
            byte[] commandBuffer = null;
            byte[] returndata = null;
            byte keyboardType = 0;

            try
            {
                // Sends the platform info command with no input buffer and a 4-byte data size.
                var jsonObject = await OmenHsaClient.ExecuteBiosWmiCommandAsync(commandType, command, commandbufferTotalsize, commandBuffer, datasize);
                returndata = ((JToken)jsonObject[JSON_RETURN_DATA]).ToObject<byte[]>();
                // Only the first byte of returnData is used as the keyboard type.
                keyboardType = returndata[0];
                OMENEventSource.Log.Info($"GetKeyboardTypeAsync(): keyboardType = {keyboardType}");
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"GetKeyboardTypeAsync(): " + ex.Message);
                VSAppCenterLogger.Instance.SendEvent(RpcCallEvent.EventName, $"GetKeyboardTypeAsync(): " + ex.Message);
            }

            // Returns 0 when the command or the parsing throws; the error is logged and also sent
            // as an event.
            return keyboardType;
        }
    }
}
