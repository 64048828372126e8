/*
 * Defines the SDK's error codes as static integers. ErrorParser.ServiceApplicationErrorCode
 * derives each code from a small number, except success, which is zero. ErrorMessages maps each
 * code to readable text for callers to look up.
 */
using Ixvevo.Bridge.Client.Error;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common
{
    public sealed class McuMouseErrors
    {
        /// <summary>
        /// Success is a plain zero that does not go through the parser, and it has no entry in
        /// ErrorMessages.
        /// </summary>
        public static int HpHsaSuccess = 0;

        public static int FunctionNotFoundError = ErrorParser.ServiceApplicationErrorCode(1);

        public static int InternalError = ErrorParser.ServiceApplicationErrorCode(2);

        public static int WriteCommandFail = ErrorParser.ServiceApplicationErrorCode(3);

        public static int WriteCommandException = ErrorParser.ServiceApplicationErrorCode(4);

        public static int ReadMCUFail = ErrorParser.ServiceApplicationErrorCode(5);

        public static int ReadMCUException = ErrorParser.ServiceApplicationErrorCode(6);

        public static int DetectIsHPException = ErrorParser.ServiceApplicationErrorCode(7);

        public static int NonHPHIDNotExist = ErrorParser.ServiceApplicationErrorCode(8);

        public static int CommandTranslateFail = ErrorParser.ServiceApplicationErrorCode(8);

        public static int CommandWrongLength = ErrorParser.ServiceApplicationErrorCode(9);

        public static int NoMatchedPidInVendors = ErrorParser.ServiceApplicationErrorCode(10);

        /// <summary>
        /// This dictionary must stay below the code fields. Static fields initialize in textual
        /// order, so moving it up would key every entry by zero. Index initializers assign rather
        /// than add, so a repeated code keeps its last message instead of throwing.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string> {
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
    }
}
