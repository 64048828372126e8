/*
 * Builds the SDK's service error codes by passing 0, 1 and 2 through
 * ErrorParser.ServiceApplicationErrorCode, and maps the two failure codes to message text for the
 * error helpers.
 */
using Ixvevo.Bridge.Client.Error;
using System.Collections.Generic;

namespace TyphonChasisLightingSDK.Enums
{
    /// <summary>
    /// SDK Error responses
    /// </summary>
    public sealed class TyphonChasisLightingErrors
    {
        public static int HpHsaSuccess = ErrorParser.ServiceApplicationErrorCode(0);
        public static int FunctionNotFoundError = ErrorParser.ServiceApplicationErrorCode(1);

        public static int InternalError = ErrorParser.ServiceApplicationErrorCode(2);

        /// <summary>
        /// The success code has no entry, so looking it up here finds nothing.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string>()
        {
            { FunctionNotFoundError, "function is not supported" },
            { InternalError, "internal service error" }
        };
    }
}
