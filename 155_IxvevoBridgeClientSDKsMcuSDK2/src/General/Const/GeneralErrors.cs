/*
 * Defines integer error codes for service-level failures and a lookup from each code to a readable
 * message. Each failure code comes from ErrorParser.ServiceApplicationErrorCode applied to its own
 * ordinal, 1 through 10, while success is a plain 0. Static fields initialize in textual order, so
 * every code field above ErrorMessages already holds its computed value when the dictionary is
 * built.
 */
using Ixvevo.Bridge.Client.Error;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Const
{
    public sealed class GeneralErrors
    {
        /// <summary>
        /// Success has no entry in ErrorMessages, so reading its message with the dictionary
        /// indexer throws KeyNotFoundException.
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
        public static int NoMatchedPidInVendors = ErrorParser.ServiceApplicationErrorCode(9);
        public static int CommandTranslateFail = ErrorParser.ServiceApplicationErrorCode(10);
        public GeneralErrors()
        {
        }

        /// <summary>
        /// This must stay below the code fields. Moved above them, its keys would read fields not
        /// yet set, so every key would be 0 and the second Add would throw on the duplicate.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string>()
        {
            { FunctionNotFoundError, "function is not supported" },
            { InternalError, "internal service error" },
            { WriteCommandFail, "IoCommand executing fail" },
            { WriteCommandException, "IoCommand executing exception occur" },
            { ReadMCUFail, "IoCommand read value from MCU fail" },
            { ReadMCUException, "IoCommand read value from MCU exception occur, please check your service is running or parameters are correct." },
            { DetectIsHPException, "Detect computer brand exception" },
            { NonHPHIDNotExist, "This is non-HP machine, please find corresponding hardware ID first" },
            { NoMatchedPidInVendors, "No matched vendor with piv and vid. Command factory creates fail." },
            { CommandTranslateFail, "Command translate fail" }
        };
    }
}
