/*
 * Defines the error codes the XTU overclocking service can return and the text for each. Each code
 * is ErrorParser.ServiceApplicationErrorCode applied to a local number from 0x1 to 0xd, and
 * ErrorMessages maps each code to its message. IntelXTUHelper's static constructor passes
 * ErrorMessages to RpcErrorHelper and UtilHelper, so these messages apply to every
 * XTUFunctionAsync call.
 */
using Ixvevo.Bridge.Client.Error;
using System.Diagnostics.Contracts;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.IntelXTUSDK.Enums
{
    public sealed class IntelXTUServiceErrors
    {
        // Intel XTU error constants
        public const string ResultEmptyErrorMessage = "result message is empty";
        /// <summary>
        /// Plain text constants, kept apart from the coded entries in ErrorMessages.
        /// </summary>
        public const string ResultDeserializeErrorMessage = "unable to deserialize result object";
        public const string ResultBadFormatMessage = "unable to retrieve result";


        // XTU service errors
        public static int FUNCTION_NOT_FOUND_ERROR = ErrorParser.ServiceApplicationErrorCode(0x1);
        public static int FUNCTION_INTERNAL_ERROR = ErrorParser.ServiceApplicationErrorCode(0x2);

        public static int FUNCTION_CHANGE_PROPOSE_ERROR = ErrorParser.ServiceApplicationErrorCode(0x3);
        public static int FUNCTION_APPLY_CHANGE_ERROR = ErrorParser.ServiceApplicationErrorCode(0x4);

        public static int FUNCTION_GET_SERVICE_VERSION_ERROR = ErrorParser.ServiceApplicationErrorCode(0x5);
        public static int FUNCTION_GET_CONTROL_ERROR = ErrorParser.ServiceApplicationErrorCode(0x6);
        public static int FUNCTION_GET_CONTROL_NOT_AVAILABLE_ERROR = ErrorParser.ServiceApplicationErrorCode(0x7);

        public static int FUNCTION_TUNE_ERROR = ErrorParser.ServiceApplicationErrorCode(0x8);

        public static int FUNCTION_RESTORE_OPTIONS_ERROR = ErrorParser.ServiceApplicationErrorCode(0x9);

        public static int FUNCTION_IS_MONITOR_AVAILABLE_ERROR = ErrorParser.ServiceApplicationErrorCode(0xa);
        public static int FUNCTION_GET_VALUE_ERROR = ErrorParser.ServiceApplicationErrorCode(0xb);
        public static int FUNCTION_GET_AVAILABLE_MONITOR_ERROR = ErrorParser.ServiceApplicationErrorCode(0xc);

        public static int FUNCTION_BENCHMARK_CREATE_THREAD_ERROR = ErrorParser.ServiceApplicationErrorCode(0xd);

        /// <summary>
        /// This must stay below the code fields because static initializers run in source order. If
        /// it were moved above them, every code would still read 0, the second Add would hit a
        /// duplicate key, and the type would fail to initialize. The same throw happens if two
        /// codes ever map to one value.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string> {
            { FUNCTION_NOT_FOUND_ERROR, "function is not supported" },
            { FUNCTION_INTERNAL_ERROR, "internal service error" },

            { FUNCTION_CHANGE_PROPOSE_ERROR, "change propose error" },
            { FUNCTION_APPLY_CHANGE_ERROR, "apply change error" },

            { FUNCTION_GET_SERVICE_VERSION_ERROR, "get service version error" },
            { FUNCTION_GET_CONTROL_ERROR, "get control error" },
            { FUNCTION_GET_CONTROL_NOT_AVAILABLE_ERROR, "get control not available error" },

            { FUNCTION_TUNE_ERROR, "tune error" },

            { FUNCTION_RESTORE_OPTIONS_ERROR, "restore options error" },

            { FUNCTION_IS_MONITOR_AVAILABLE_ERROR, "check if the monitor is available error" },
            { FUNCTION_GET_VALUE_ERROR, "get value error" },
            { FUNCTION_GET_AVAILABLE_MONITOR_ERROR, "get available monitor error" },

            { FUNCTION_BENCHMARK_CREATE_THREAD_ERROR, "benchmark - create thread error" },
        };
    }
}
