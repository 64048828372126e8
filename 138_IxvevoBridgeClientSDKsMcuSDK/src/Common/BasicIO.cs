using Ixvevo.Bridge.Logging;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Common
{
    /// <summary>
    /// Class for MCU I/O use
    /// </summary>
    public class BasicIO
    {
        #region constants
        private const byte CURRENT_RETURN_BYTE_4 = 0xEC;
        private const byte CURRENT_RETURN_BYTE_5 = 0xAC;
        #endregion

        private static OmenEventSource logger = OmenEventSource.Log;

        /// <summary>
        /// The size of the mcu data
        /// </summary>
        protected int MCU_DATA_SIZE;

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="iHandleIndex">Handle Index</param>
        /// <param name="cmd">IoCMD structure</param>
        /// <param name="checkResult">check result after writing or not, by default is true</param>
        /// <param name="delayTime">Set extra delay.</param>
        /// <returns>True when success</returns>
        public virtual async Task<bool> ExecuteCommand(int iHandleIndex, IoCMD cmd, bool checkResult = true, int delayTime = 0)
        {
            var result = false;
            // The command is packed to the report size: 4 header bytes plus MCU_DATA_SIZE - 4
            // payload bytes.
            byte[] cmdBytes = cmd.IoCommand.GetBytes(MCU_DATA_SIZE);
            result = await WriteMCUData(iHandleIndex, cmdBytes);

            if (!result)
            {
                logger.Write("[BasicIO_" + MCU_DATA_SIZE + "] ExecuteCommand exception");
                logger.Write(cmd.ToString());
            }

            // Any delay is applied after the write even when the write failed; a failed write
            // skips the read-back, so checkResult cannot turn it into success.
            if (delayTime != 0)
            {
                await Task.Delay(delayTime);
            }

            if (result && checkResult)
            {
                // Reading the acknowledgement consumes the reply, so callers that need the
                // returned data pass checkResult as false.
                result = await CheckResult(iHandleIndex, cmdBytes);
            }

            return result;
        }

        /// <summary>
        /// Check the result after writing command.
        /// </summary>
        /// <param name="iHandleIndex">Handle Index</param>
        /// <param name="cmd">The command.</param>
        /// <returns>True when success</returns>
        protected virtual async Task<bool> CheckResult(int iHandleIndex, byte[] cmd)
        {

            var result = false;
            byte[] retByte = new byte[MCU_DATA_SIZE];
            retByte = await ReadMCUData(iHandleIndex);

            // A null return from the HID layer or a failed read reaches this branch.
            if (retByte == null)
            {
                logger.Write("[BasicIO_Get null from ReadMCUData] CheckResult exception");
                logger.Write(cmd.ToString());
                return result;
            }

            // A reply counts as successful only when bytes 4 and 5 equal the expected pair of
            // constants.
            if (retByte[4] == CURRENT_RETURN_BYTE_4 && retByte[5] == CURRENT_RETURN_BYTE_5)
            {
                result = true;
            }

            if (!result)
            {
                logger.Write("[BasicIO_"+ MCU_DATA_SIZE + "] CheckResult exception");
                logger.Write(cmd.ToString());
            }

            return result;
        }

        /// <summary>
        /// Read data from mcu
        /// </summary>
        /// <param name="iHandleIndex">Handle Index</param>
        /// <returns>Return data length is same with Read/Write data size, returns null when failed</returns>
        public virtual async Task<byte[]> ReadMCUData(int iHandleIndex)
        {
            // If the read throws, null is returned instead of this buffer.
            var retBytes = new byte[MCU_DATA_SIZE];
            try
            {
                retBytes = await HIDHelper.ReadMCUData(iHandleIndex, null, MCU_DATA_SIZE);
            }
            catch (Exception e)
            {
                logger.Write("[BasicIO_" + MCU_DATA_SIZE + "] ReadMCUData exception");
                logger.Write(e.ToString());
                retBytes = null;
            }

            return retBytes;
        }

        /// <summary>
        /// Write command bytes to Mcu with a formatted length.
        /// </summary>
        /// <param name="iHandleIndex">Handle Index</param>
        /// <param name="cmdBytes">command data</param>
        /// <returns>True when success, False when failed</returns>
        protected virtual async Task<bool> WriteMCUData(int iHandleIndex, byte[] cmdBytes)
        {

            var result = false;
            try
            {
                result = await HIDHelper.WriteMCUData(iHandleIndex, cmdBytes, MCU_DATA_SIZE);
            }
            catch (Exception e)
            {
                logger.Write("[BasicIO_" + MCU_DATA_SIZE + "] WriteMCUData exception");
                logger.Write(e.ToString());
                logger.Write(cmdBytes.ToString());
            }

            return result;
        }
    }


    public class BasicIO_16 : BasicIO
    {
        public BasicIO_16()
        {
            // Only 12 payload bytes fit at this size, so longer payloads are cut off by GetBytes.
            MCU_DATA_SIZE = 16;
        }
    }

    public class BasicIO_64 : BasicIO
    {
        public BasicIO_64()
        {
            MCU_DATA_SIZE = 64;
        }
    }
}
