using Ixvevo.Bridge.Client.Error;
using System.Collections.Generic;
using System.Linq;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Const
{
    /// <summary>
    /// The KeyboardErrors.
    /// </summary>
    public sealed class KeyboardErrors
    {
        /// <summary>
        /// HpHsaSuccess
        /// </summary>
        public static int HpHsaSuccess = 0;

        /// <summary>
        /// The FunctionNotFoundError
        /// </summary>
        public static int FunctionNotFoundError = ErrorParser.ServiceApplicationErrorCode(1);
        /// <summary>
        /// The InternalError
        /// </summary>
        public static int InternalError = ErrorParser.ServiceApplicationErrorCode(2);

        /// <summary>
        /// The WriteCommandFail
        /// </summary>
        public static int WriteCommandFail = ErrorParser.ServiceApplicationErrorCode(3);
        /// <summary>
        /// The WriteCommandException
        /// </summary>
        public static int WriteCommandException = ErrorParser.ServiceApplicationErrorCode(4);

        /// <summary>
        /// The ReadMCUFail
        /// </summary>
        public static int ReadMCUFail = ErrorParser.ServiceApplicationErrorCode(5);
        /// <summary>
        /// The ReadMCUException
        /// </summary>
        public static int ReadMCUException = ErrorParser.ServiceApplicationErrorCode(6);

        /// <summary>
        /// The DetectIsHPException
        /// </summary>
        public static int DetectIsHPException = ErrorParser.ServiceApplicationErrorCode(7);

        /// <summary>
        /// The NonHPHIDNotExist
        /// </summary>
        public static int NonHPHIDNotExist = ErrorParser.ServiceApplicationErrorCode(8);

        /// <summary>
        /// The NoMatchedPidInVendors
        /// </summary>
        public static int NoMatchedPidInVendors = ErrorParser.ServiceApplicationErrorCode(9);

        /// <summary>
        /// ErrorMessages
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string>()
        {
            {FunctionNotFoundError, "function is not supported"},
            {InternalError, "internal service error"},
            {WriteCommandFail, "IoCommand executing fail"},
            {WriteCommandException, "IoCommand executing exception occur"},
            {ReadMCUFail, "IoCommand read value from MCU fail"},
            {ReadMCUException, "IoCommand read value from MCU exception occur, please check your service is running or parameters are correct."},
            {DetectIsHPException, "Detect computer brand exception"},
            {NonHPHIDNotExist,"This is non-HP machine, please find corresponding hardware ID first" },
            {NoMatchedPidInVendors,"No matched vendor with piv and vid. Command factory creates fail." }
        };
    }
}
