/*
 * Holds three groups of values: service error codes, each built from a small ordinal by
 * ErrorParser.ServiceApplicationErrorCode; a table that maps those codes to message text; and
 * fixed client-side message strings.
 */
using System.Collections.Generic;
using Ixvevo.Bridge.Client.Error;

namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.Enums
{
    public sealed class NetworkBoosterServiceErrors
    {
        #region Error Codes

        public static int HpHsaSuccess = ErrorParser.ServiceApplicationErrorCode(0);
        public static int InternalError = ErrorParser.ServiceApplicationErrorCode(1);
        public static int FunctionNotFoundError = ErrorParser.ServiceApplicationErrorCode(2);
        public static int FunctionInitialRTKSDKFail = ErrorParser.ServiceApplicationErrorCode(3);
        public static int FunctionRequestInputFail = ErrorParser.ServiceApplicationErrorCode(4);
        public static int FunctionRequestInvalidAppindex = ErrorParser.ServiceApplicationErrorCode(5);
        #endregion

        #region Service Error Messages

        /// <summary>
        /// Static initializers run in textual order, so this table must stay below the code fields.
        /// Placed above them, it would read zero for every key, and the collection initializer's
        /// Add would throw on the duplicate keys. HpHsaSuccess has no entry here.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string>
        {
            {InternalError, "internal service error"},
            {FunctionNotFoundError, "function is not supported"},
            {FunctionInitialRTKSDKFail, "Realtek SDK init failed" },
            {FunctionRequestInputFail, "parameter input failed" },
            {FunctionRequestInvalidAppindex, "invalid input appindex"}
        };
        #endregion

        #region Client Error Messages

        public const string ResultEmptyErrorMessage = "result message is empty";
        public const string ResultDeserializeErrorMessage = "unable to deserialize result object";
        public const string ResultBadFormatMessage = "unable to retrieve result";

        #endregion
    }
}
