/*
 * Assigns each keyboard service failure an integer code, built by passing a small local number to
 * Error.ErrorParser.ServiceApplicationErrorCode, and maps those codes to the message text that
 * callers such as the keyboard command helper write to the log. Success is the plain value 0 and
 * is not passed through the parser.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Const
{
    /// <summary>
    /// Define error code of Keyboard service function
    /// </summary>
    public sealed class KeyboardErrors
    {
        /// <summary>
        /// HpHsaSuccess is not a key in ErrorMessages, so looking it up there with the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        public static int HpHsaSuccess = 0x00;
        public static int FunctionNotFoundError = Error.ErrorParser.ServiceApplicationErrorCode(0X0000001);
        public static int InternalError = Error.ErrorParser.ServiceApplicationErrorCode(0X0000002);
        public static int WriteCommandFail = Error.ErrorParser.ServiceApplicationErrorCode(0X0000003);
        public static int WriteCommandException = Error.ErrorParser.ServiceApplicationErrorCode(0X0000004);
        public static int ReadMCUFail = Error.ErrorParser.ServiceApplicationErrorCode(0X0000005);
        public static int ReadMCUException = Error.ErrorParser.ServiceApplicationErrorCode(0X0000006);
        public static int DetectIsHPException = Error.ErrorParser.ServiceApplicationErrorCode(0X0000007);
        public static int NonHPHIDNotExist = Error.ErrorParser.ServiceApplicationErrorCode(0X0000008);
        public static int NoMatchedPidInVendors = Error.ErrorParser.ServiceApplicationErrorCode(0X0000009);

        /// <summary>
        /// Static field initializers run in textual order, so this map must stay below the codes;
        /// if it were moved above them, it would read each code while it was still 0. Keys are set
        /// through the indexer, so two codes that came out equal would keep the later message
        /// instead of throwing.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string>
            {
                [FunctionNotFoundError] = "function is not supported",
                [InternalError] = "internal service error",
                [WriteCommandFail] = "IoCommand executing fail",
                [WriteCommandException] = "IoCommand executing exception occur",
                [ReadMCUFail] = "IoCommand read value from MCU fail",
                [ReadMCUException] = "IoCommand read value from MCU exception occur, please check your service is running or parameters are correct.",
                [DetectIsHPException] = "Detect computer brand exception",
                [NonHPHIDNotExist] = "This is non-HP machine, please find corresponding hardware ID first",
                [NoMatchedPidInVendors] = "No matched vendor with piv and vid. Command factory creates fail.",
            };
    }
}
