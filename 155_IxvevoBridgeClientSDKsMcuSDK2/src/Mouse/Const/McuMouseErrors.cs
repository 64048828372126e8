/*
 * Defines the numeric error codes the mouse service reports and a table mapping each failure code
 * to readable text. Every failure code is built by passing a small index to
 * ErrorParser.ServiceApplicationErrorCode. The success code is a raw zero and has no message
 * entry.
 */
using Ixvevo.Bridge.Client.Error;
using System.Collections.Generic;
using System.Linq;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Const
{
	public sealed class McuMouseErrors
    {
        public McuMouseErrors()
        {

        }
        #region Services Errors
        /// <summary>
        /// Zero is used as is rather than encoded through ErrorParser, so success is not a key in
        /// ErrorMessages.
        /// </summary>
        public static int HpHsaSuccess = 0x00000;
        public static int FunctionNotFoundError = ErrorParser.ServiceApplicationErrorCode(0x01);
        public static int InternalError = ErrorParser.ServiceApplicationErrorCode(0x02);
        public static int WriteCommandFail = ErrorParser.ServiceApplicationErrorCode(0x03);
        public static int WriteCommandException = ErrorParser.ServiceApplicationErrorCode(0x04);
        public static int ReadMCUFail = ErrorParser.ServiceApplicationErrorCode(0x05);
        public static int ReadMCUException = ErrorParser.ServiceApplicationErrorCode(0x06);
        public static int DetectIsHPException = ErrorParser.ServiceApplicationErrorCode(0x07);

        #endregion

        /// <summary>
        /// These codes come after the region but use the same encoding and index sequence as the
        /// service errors above.
        /// </summary>
        public static int NonHPHIDNotExist = ErrorParser.ServiceApplicationErrorCode(0x08);
        public static int CommandTranslateFail = ErrorParser.ServiceApplicationErrorCode(0x08);
        public static int CommandWrongLength = ErrorParser.ServiceApplicationErrorCode(0x09);
        public static int NoMatchedPidInVendors = ErrorParser.ServiceApplicationErrorCode(0x0A);

        #region HSA Service Error Message
        /// <summary>
        /// Static field initializers run in textual order, so this table must stay below the code
        /// fields. Placed above them, every key would be read while the codes were still zero.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string>()
        {
            [FunctionNotFoundError] = "function is not supported",
            [InternalError] = "internal service error",
            [WriteCommandFail] = "IoCommand executing fail",
            [WriteCommandException] = "IoCommand executing exception occur",
            [ReadMCUFail] = "IoCommand read value from MCU fail",
            [ReadMCUException] = "IoCommand read value from MCU exception occur, please check your service is running or parameters are correct.",
            [DetectIsHPException] = "Detect computer brand exception",
            [NonHPHIDNotExist] = "This is non-HP machine, please find corresponding hardware ID first",
            [CommandTranslateFail] = "Command translate fail",
            [CommandWrongLength] = "Command with wrong length",
            [NoMatchedPidInVendors] = "No matched vendor with piv and vid. Command factory creates fail."
        };
        #endregion
    }
}
