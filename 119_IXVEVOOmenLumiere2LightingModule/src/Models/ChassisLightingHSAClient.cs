/*
 * Sends chassis lighting commands to the system BIOS through OmenHsaClient's WMI call and reads
 * the current color back. The public set methods pick a command type and hand their payload to
 * BiosWmiCmd_Set, which returns the reported return code or -1. The static getter runs
 * BiosWmiCmd_Get synchronously and decodes three bytes of its 128-byte reply into a Color.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Logger;
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Lumiere2LightingModule.Models
{
    public class ChassisLightingHSAClient
    {
        #region SET

        public Task<int> BiosWmiCmd_SetColor(byte[] inputData)
        {
            int commandType = 0x03;
            return BiosWmiCmd_Set(commandType, inputData);
        }

        /// <summary>
        /// The payload is a zero byte, then the mode, then any lightingData. For example, mode 1
        /// with {a, b} sends {0x00, 1, a, b} with a length of 4.
        /// </summary>
        public Task<int> BiosWmiCmd_SetLighting(Byte mode, byte[] lightingData = null)
        {
            int commandType = 0x07;
            byte[] data = { 0x00, mode };
            return BiosWmiCmd_Set(commandType, lightingData == null ? data : data.Concat(lightingData).ToArray());
        }

        #endregion SET

        #region GET

        /// <summary>
        /// Blocks the calling thread until the reply arrives. Bytes 5, 6 and 7 become red, green
        /// and blue with full alpha. Any failure, including a null or too-short reply, yields
        /// opaque white.
        /// </summary>
        public static Color BiosWmiCmd_GetColor()
        {
            try
            {
                int commandType = 0x06;
                byte[] resultData = Task.Run(async () => await BiosWmiCmd_Get(commandType)).Result;
                return Color.FromArgb(0xFF, resultData[5], resultData[6], resultData[7]);
            }
            catch (Exception)
            {
                return Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);
            }
        }

        #endregion GET

        /// <summary>
        /// A null inputData throws on Length inside the try, so it is logged like a failed call and
        /// -1 is returned.
        /// </summary>
        private async Task<int> BiosWmiCmd_Set(int commandType, byte[] inputData)
        {
            int commend = 0x20009;
            int sizeOfOutData = 0;
            int returnCode = -1;
            try
            {
                var data = await OmenHsaClient.ExecuteBiosWmiCommandAsync(commend, commandType, inputData.Length, inputData, sizeOfOutData);
                if (data != null)
                {
                    returnCode = data["returnCode"].ToObject<int>();
                }
            }
            catch (Exception ex)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "ExecuteBiosWmiCommandAsync error: " + ex.Message);
            }
            return returnCode;
        }

        /// <summary>
        /// Sends a single zero byte and asks for 0x80 output bytes. On an exception it logs and
        /// returns null, and the caller must cope with that.
        /// </summary>
        private static async Task<byte[]> BiosWmiCmd_Get(int commandType)
        {
            int commend = 0x20009;
            int sizeOfOutData = 0x80;
            int sizeOfInData = 0x01;
            byte[] inputData = new byte[1];
            byte[] resultData = null;
            try
            {
                var data = await OmenHsaClient.ExecuteBiosWmiCommandAsync(commend, commandType, sizeOfInData, inputData, sizeOfOutData);
                resultData = data["returnData"].ToObject<byte[]>();
            }
            catch (Exception ex)
            {

                OMENEventSource.Log.Error(ex.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "ExecuteBiosWmiCommandAsync error: " + ex.Message);
            }
            return resultData;
        }
    }
}
