/*
 * Defines the IsOMEN SDK error codes, each built by ErrorParser from a local number from 0 to 2,
 * and maps the two failure codes to message text.
 */
using System.Collections.Generic;
using Ixvevo.Bridge.Client.Error;

namespace Ixvevo.Bridge.Client.SDKs.IsOMENSDK.Enums
{
    internal class IsOMENErrors
    {
        public static int HpHsaSuccess = ErrorParser.ServiceApplicationErrorCode(0);
        public static int InternalError = ErrorParser.ServiceApplicationErrorCode(1);
        public static int EncodedStringError = ErrorParser.ServiceApplicationErrorCode(2);

        /// <summary>
        /// Only the two failure codes have messages; the success code has no entry.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string>
        {
            { InternalError, "internal service error" },
            { EncodedStringError, "failed to encode from binary to string" }
        };
    }
}
