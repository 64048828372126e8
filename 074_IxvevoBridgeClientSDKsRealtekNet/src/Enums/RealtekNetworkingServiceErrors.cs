/*
 * Holds the result-message texts, the numeric service error codes for Realtek networking calls,
 * and a map from failure codes to readable messages. Each code comes from an HpResultCodes value
 * through ErrorParser when the class is first used.
 */
using System.Collections.Generic;
using Ixvevo.Bridge.Client.Error;

namespace Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK.Enums
{
    public sealed class RealtekNetworkingServiceErrors
    {
        public const string ResultEmptyErrorMessage = "result message is empty";
        public const string ResultDeserializeErrorMessage = "unable to deserialize result object";
        public const string ResultBadFormatMessage = "unable to retrieve result";

        /// <summary>
        /// Static initializers run in declaration order, so these fields must stay above
        /// ErrorMessages; if they were moved below it, every dictionary key would read as 0.
        /// </summary>
        public static int HpHsaSuccess = ErrorParser.ServiceApplicationErrorCode(HpResultCodes.HpHsaSuccess);
        public static int InternalError = ErrorParser.ServiceApplicationErrorCode(HpResultCodes.InternalError);
        public static int FunctionNotFoundError = ErrorParser.ServiceApplicationErrorCode(HpResultCodes.FunctionNotFoundError);
        public static int FunctionInitialRTKSDKFail = ErrorParser.ServiceApplicationErrorCode(HpResultCodes.FunctionInitialRTKSDKFail);
        public static int FunctionRequestInputFail = ErrorParser.ServiceApplicationErrorCode(HpResultCodes.FunctionRequestInputFail);
        public static int FunctionRequestInvalidAppindex = ErrorParser.ServiceApplicationErrorCode(HpResultCodes.FunctionRequestInvalidAppindex);

        /// <summary>
        /// The indexer form overwrites a repeated key instead of throwing. HpHsaSuccess has no
        /// entry, so looking it up here finds nothing.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string>
        {
            [InternalError] = "internal service error",
            [FunctionNotFoundError] = "function is not supported",
            [FunctionInitialRTKSDKFail] = "Realtek SDK init failed",
            [FunctionRequestInputFail] = "parameter input failed",
            [FunctionRequestInvalidAppindex] = "invalid input appindex"
        };
    }
}
