/*
 * Defines the numeric result codes for the lighting SDK and maps each failure code to a readable
 * message. Failure codes come from ErrorParser.ServiceApplicationErrorCode with arguments 1 to 8.
 * Static fields initialize in textual order, so every code already has its value when the
 * ErrorMessages initializer below reads it.
 */
using Ixvevo.Bridge.Client.Error;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums
{
    public sealed class McuKeyboardLightingErrors
    {
        /// <summary>
        /// Success is the literal 0 and has no entry in ErrorMessages, so reading that dictionary
        /// with the indexer for 0, or for any unlisted code, throws KeyNotFoundException.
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

        /// <summary>
        /// The collection initializer calls Add, so if any two computed codes were equal, the type
        /// initializer would throw ArgumentException on first use of the class.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string>(){
            {FunctionNotFoundError, "function is not supported"},
            {InternalError, "internal service error"},
            {WriteCommandFail, "IoCommand executing fail"},
            {WriteCommandException, "IoCommand executing exception occur"},
            {ReadMCUFail, "IoCommand read value from MCU fail"},
            {ReadMCUException, "IoCommand read value from MCU exception occur, please check your service is running or parameters are correct."},
            {DetectIsHPException, "Detect computer brand exception"},
            {NonHPHIDNotExist, "This is non-HP machine, please find corresponding hardware ID first"}
        };
    }
}
