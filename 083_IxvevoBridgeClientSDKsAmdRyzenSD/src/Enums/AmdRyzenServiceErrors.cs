/*
 * Defines the service's application error codes and maps each code to a message, which the helper
 * base passes to its error helpers.
 */
using Ixvevo.Bridge.Client.Error;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.Enums
{
    public sealed class AmdRyzenServiceErrors
    {
        /// <summary>
        /// Codes come from ErrorParser using indexes 1 to 7, so compare against these fields rather
        /// than against raw indexes.
        /// </summary>
        public static int FUNCTION_NOT_FOUND_ERROR = ErrorParser.ServiceApplicationErrorCode(1);
        public static int INTERNAL_ERROR = ErrorParser.ServiceApplicationErrorCode(2);
        public static int GET_CURRENT_FID_ERROR = ErrorParser.ServiceApplicationErrorCode(3);
        public static int SET_CURRENT_FID_ERROR = ErrorParser.ServiceApplicationErrorCode(4);
        public static int PLATFORM_INIT_ERROR = ErrorParser.ServiceApplicationErrorCode(5);
        public static int GET_CURRENT_VOLTAGE_ERROR = ErrorParser.ServiceApplicationErrorCode(6);
        public static int SET_CURRENT_VOLTAGE_ERROR = ErrorParser.ServiceApplicationErrorCode(7);

        /// <summary>
        /// Must stay below the code fields: static initializers run in text order, so placed above
        /// them it would read every code as zero and throw on the duplicate key. Two codes with
        /// equal values would also throw here.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string>
        {
            {FUNCTION_NOT_FOUND_ERROR, "function is not supported"},
            {INTERNAL_ERROR, "internal service error"},
            {GET_CURRENT_FID_ERROR, "get fid error"},
            {SET_CURRENT_FID_ERROR, "set fid error"},
            {PLATFORM_INIT_ERROR, "platform init error"},
            {GET_CURRENT_VOLTAGE_ERROR, "get current voltage error"},
            {SET_CURRENT_VOLTAGE_ERROR, "set current voltage error"}
        };
    }
}
