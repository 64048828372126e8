/*
 * Error data for the info service: message strings, service codes derived by
 * ErrorParser.ServiceApplicationErrorCode, and a code-to-message table that the helper's error
 * handlers share.
 */
using Ixvevo.Bridge.Client.Error;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.HOMEInfoSDK.Enums
{
    public sealed class HOMEInfoServiceErrors
    {
        public const string ResultEmptyErrorMessage = "result message is empty";
        public const string ResultDeserializeErrorMessage = "unable to deserialize result object";
        public const string ResultBadFormatMessage = "unable to retrieve result";
        public static int HpHsaSuccess = ErrorParser.ServiceApplicationErrorCode(0);
        public static int FunctionNotFoundError = ErrorParser.ServiceApplicationErrorCode(1);
        public static int InternalError = ErrorParser.ServiceApplicationErrorCode(2);
        /// <summary>
        /// Placed after the codes it uses because static initializers run in textual order; moved
        /// above them, it would be keyed on zeros. The success code has no entry.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string>
        {
            { FunctionNotFoundError, "function is not supported" },
            { InternalError, "internal service error"},
        };
    }
}
