using Ixvevo.Bridge.Client.Error;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.IsHPSDK.Enums
{
    /// <summary>
    /// IsHP service Error Codes.
    /// These error codes are mapped to specific
    /// messages that should appear in the event log.
    /// </summary>
    internal class IsHPServiceErrors
    {

        /// <summary>
        /// Success code
        /// </summary>
        public static int HpHsaSuccess = ErrorParser.ServiceApplicationErrorCode(0);
        /// <summary>
        /// Function not supported by the service
        /// </summary>
        public static int FunctionNotFoundError = ErrorParser.ServiceApplicationErrorCode(1);
        /// <summary>
        /// Internal service error.
        /// </summary>
        public static int InternalError = ErrorParser.ServiceApplicationErrorCode(2);

        /// <summary>
        /// Dictionary with the error messages for the error codes.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string>()
        {
            { FunctionNotFoundError,  "function is not supported"},
            { InternalError,  "internal service error"}
        };
    }
    /// <summary>
    /// IsHP service command ids.
    /// </summary>
    internal enum IsHPCommands
    {
        /// <summary>
        /// IsHP command
        /// </summary>
        IsHP = 0x01,
        /// <summary>
        /// Read device identity command
        /// </summary>
        ReadDeviceIdentity = 0x02
    }

}
