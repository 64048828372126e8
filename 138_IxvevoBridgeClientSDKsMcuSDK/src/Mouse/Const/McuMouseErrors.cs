/*
 * Defines the numeric result codes the mouse SDK reports and a lookup from each failure code to a
 * log message. MouseCommandHelper logs through this table, for example
 * ErrorMessages[CommandTranslateFail] when a reply is too short to parse. Every failure code
 * except success is built by ErrorParser.ServiceApplicationErrorCode from a small ordinal.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvevo.Bridge.Client.Error;
namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Const
{
    public sealed class McuMouseErrors
    {
        public McuMouseErrors() { }
        /// <summary>
        /// Success is plain 0 and has no entry in ErrorMessages, so indexing the table with it
        /// throws KeyNotFoundException.
        /// </summary>
        static public int HpHsaSuccess  = 0;
        static public int FunctionNotFoundError  = ErrorParser.ServiceApplicationErrorCode(1);
        static public int InternalError = ErrorParser.ServiceApplicationErrorCode(2);
        static public int WriteCommandFail = ErrorParser.ServiceApplicationErrorCode(3);
        static public int WriteCommandException = ErrorParser.ServiceApplicationErrorCode(4);
        static public int ReadMCUFail = ErrorParser.ServiceApplicationErrorCode(5);
        static public int ReadMCUException = ErrorParser.ServiceApplicationErrorCode(6);
        static public int DetectIsHPException = ErrorParser.ServiceApplicationErrorCode(7);
        static public int NonHPHIDNotExist = ErrorParser.ServiceApplicationErrorCode(8);
        static public int CommandTranslateFail = ErrorParser.ServiceApplicationErrorCode(8);
        static public int CommandWrongLength = ErrorParser.ServiceApplicationErrorCode(9);
        static public int NoMatchedPidInVendors = ErrorParser.ServiceApplicationErrorCode(10);

        /// <summary>
        /// Static fields initialize in textual order, so the codes above already hold their values
        /// when this initializer runs. If the table were moved above them, each entry would be
        /// keyed by 0 and each would overwrite the last.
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
            [CommandTranslateFail] = "Command translate fail",
            [CommandWrongLength] = "Command with wrong length",
            [NoMatchedPidInVendors] = "No matched vendor with piv and vid. Command factory creates fail."
        };
    }
}
