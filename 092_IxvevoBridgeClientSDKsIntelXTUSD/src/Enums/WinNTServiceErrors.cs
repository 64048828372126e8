/*
 * Defines the codes and message text for the Windows service-control service that
 * WinNTServiceHelper calls to start, stop and query services. Each failure code is
 * ErrorParser.ServiceApplicationErrorCode of a local number from 0x1 to 0x10. ErrorMessages is
 * passed to WinNTServiceHelper's UtilHelper and maps each code to a message that repeats the
 * constant's name.
 */
using Ixvevo.Bridge.Client.Error;
using System.Diagnostics.Contracts;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.IntelXTUSDK.Enums
{
    public sealed class WinNTServiceErrors
    {
        // WinNTService error message
        public const string ResultEmptyErrorMessage = "result message is empty";
        public const string ResultDeserializeErrorMessage = "unable to deserialize result object";
        public const string ResultBadFormatMessage = "unable to retrieve result";

        /// <summary>
        /// This is a plain 1, not a derived code. HardwareProb compares the result of
        /// WinNTServiceHelper.StartService with it, and only on a match does it poll the service
        /// status and send the XTU init command.
        /// </summary>
        public static int HpHsaSuccess = 1;

        /// <summary>
        /// Built from the same inputs, 0x1 and 0x2, as the matching IntelXTUServiceErrors codes;
        /// each helper looks codes up in its own table.
        /// </summary>
        public static int FUNCTION_NOT_FOUND_ERROR = ErrorParser.ServiceApplicationErrorCode(0x1);
        public static int INTERNAL_ERROR = ErrorParser.ServiceApplicationErrorCode(0x2);


        // A specific error to win service helper - function
        public static int SERVICE_NAME_NULL_ERROR = ErrorParser.ServiceApplicationErrorCode(0x3);
        /// <summary>
        /// Codes 0x3 to 0x10 report failures of individual steps in starting, stopping or querying
        /// a service.
        /// </summary>
        public static int OPEN_SCMANAGER_FAILED = ErrorParser.ServiceApplicationErrorCode(0x4);
        public static int OPEN_SERVICE_FAILED = ErrorParser.ServiceApplicationErrorCode(0x05);
        public static int QUERY_SERVICE_STATUS_FAILED = ErrorParser.ServiceApplicationErrorCode(0x6);
        public static int WAIT_FOR_SERVICE_START_TIMEOUT = ErrorParser.ServiceApplicationErrorCode(0x7);
        public static int WAIT_FOR_SERVICE_STOP_TIMEOUT = ErrorParser.ServiceApplicationErrorCode(0x8);
        public static int WAIT_FOR_SERVICE_STATE_TIMEOUT = ErrorParser.ServiceApplicationErrorCode(0x9);

        public static int START_SERVICE_FAILED = ErrorParser.ServiceApplicationErrorCode(0xa);
        public static int STOP_SERVICE_FAILED = ErrorParser.ServiceApplicationErrorCode(0xb);
        public static int STOP_DEPENDENT_SERVICE_FAILED = ErrorParser.ServiceApplicationErrorCode(0xc);
        public static int SERVICE_ALREADY_STARTED = ErrorParser.ServiceApplicationErrorCode(0xd);
        public static int SERVICE_NOT_RUNNING = ErrorParser.ServiceApplicationErrorCode(0xe);
        public static int ENUM_DEPENDENT_SERVICES_FALIED = ErrorParser.ServiceApplicationErrorCode(0xf);
        public static int INSUFFICINET_MEMORY = ErrorParser.ServiceApplicationErrorCode(0x10);

        /// <summary>
        /// Depends on the code fields above being initialized first, since static initializers run
        /// in source order. A duplicate key in this initializer throws during type initialization.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string> {

            { FUNCTION_NOT_FOUND_ERROR, "FUNCTION_NOT_FOUND_ERROR" },
            { INTERNAL_ERROR, "INTERNAL_ERROR" },

            // helper specific error message
            { SERVICE_NAME_NULL_ERROR, "SERVICE_NAME_NULL_ERROR" },
            { OPEN_SCMANAGER_FAILED, "OPEN_SCMANAGER_FAILED" },
            { OPEN_SERVICE_FAILED, "OPEN_SERVICE_FAILED" },
            { QUERY_SERVICE_STATUS_FAILED, "QUERY_SERVICE_STATUS_FAILED" },
            { WAIT_FOR_SERVICE_START_TIMEOUT, "WAIT_FOR_SERVICE_START_TIMEOUT" },
            { WAIT_FOR_SERVICE_STOP_TIMEOUT, "WAIT_FOR_SERVICE_STOP_TIMEOUT" },
            { WAIT_FOR_SERVICE_STATE_TIMEOUT, "WAIT_FOR_SERVICE_STATE_TIMEOUT" },
            { START_SERVICE_FAILED, "START_SERVICE_FAILED" },

            { STOP_SERVICE_FAILED, "STOP_SERVICE_FAILED" },
            { STOP_DEPENDENT_SERVICE_FAILED, "STOP_DEPENDENT_SERVICE_FAILED" },
            { SERVICE_ALREADY_STARTED, "SERVICE_ALREADY_STARTEDr" },
            { SERVICE_NOT_RUNNING, "SERVICE_NOT_RUNNING" },
            { ENUM_DEPENDENT_SERVICES_FALIED, "ENUM_DEPENDENT_SERVICES_FALIED" },
            { INSUFFICINET_MEMORY, "INSUFFICINET_MEMORYr" },

        };
    }
}
