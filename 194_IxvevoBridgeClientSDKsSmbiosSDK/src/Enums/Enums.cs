/*
 * Defines the SMBIOS structure type numbers, the command codes sent to the service, and the
 * service error codes with their messages. SmbiosServiceErrors turns each service result into an
 * application error code through ErrorParser. It keys its message table by those converted codes,
 * and SMBiosHelper's static constructor hands that table to its RPC error and utility helpers.
 */
using Ixvevo.Bridge.Client.Error;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.SmbiosSDK.Enums
{
    /// <summary>
    /// The fields are static and mutable, and they are initialized in textual order when the class
    /// is first used.
    /// </summary>
    class SmbiosServiceErrors
    {
        /// <summary>
        /// The success code is computed here but has no entry in ErrorMessages.
        /// </summary>
        public static int HpHsaSuccess = ErrorParser.ServiceApplicationErrorCode((int)SmbiosCommandResult.HP_HSA_RESULT_SUCCESS);
        public static int FunctionNotFoundError = ErrorParser.ServiceApplicationErrorCode((int)SmbiosCommandResult.HP_HSA_RESULT_FUNCTION_NOT_FOUND);
        public static int InternalError = ErrorParser.ServiceApplicationErrorCode((int)SmbiosCommandResult.HP_HSA_RESULT_INTERNAL_ERROR);
        public static int ReadRawDataError = ErrorParser.ServiceApplicationErrorCode((int)SmbiosCommandResult.HP_HSA_RESULT_READRAWDATA_ERROR);
        public static int RequestTypeUnknownError = ErrorParser.ServiceApplicationErrorCode((int)SmbiosCommandResult.HP_HSA_RESULT_ERROR_REQUEST_TYPE_UNKNOWN);
        public static int RequestTypeNotSupportError = ErrorParser.ServiceApplicationErrorCode((int)SmbiosCommandResult.HP_HSA_RESULT_ERROR_REQUEST_TYPE_NOT_SUPPORT);
        public static int RequestIndexNotSupportError = ErrorParser.ServiceApplicationErrorCode((int)SmbiosCommandResult.HP_HSA_RESULT_ERROR_REQUEST_INDEX_NOT_FOUND_IN_SMBIOS_TYPE);
        public static int EncodedStringError = ErrorParser.ServiceApplicationErrorCode((int)SmbiosCommandResult.HP_HSA_RESULT_ERROR_ENCODED_STRING_ERROR);

        /// <summary>
        /// This initializer must stay below the code fields. Static initializers run in textual
        /// order, so if it moved above them every key would still be 0, the second Add would throw
        /// for a duplicate key, and the type would fail to initialize. Messages with {0} take one
        /// value, the requested type or index.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages = new Dictionary<int,string>
        {
            {FunctionNotFoundError, "function is not supported"},
            {InternalError, "internal service error"},
            {ReadRawDataError, "unable to read raw data"},
            {RequestTypeUnknownError, "request type {0} is unknown"},
            {RequestTypeNotSupportError, "request type {0} is not supported on system" },
            {RequestIndexNotSupportError, "request Index {0} is not supported on system" },
            {EncodedStringError, "failed to encode from binary to string" }
        };
    }

    /// <summary>
    /// Each value equals the SMBIOS structure type number. TYPE_UNKNOWN is 0xFFFF, which is 65535
    /// and lies outside the listed numbers.
    /// </summary>
    public enum SmBiosTypes
    {
        TYPE_0 = 0, // BIOS INFORMATION
        TYPE_1 = 1, // SYSTEM INFORMATION
        TYPE_2 = 2, // BASEBOARD (OR MODULE) INFORMATION
        TYPE_3 = 3, // SYSTEM ENCLOSURE OR CHASSIS
        TYPE_4 = 4, // PROCESSOR INFORMATION
        TYPE_7 = 7, // CACHE INFORMATION
        TYPE_10 = 10, // ON BOARD DEVICES INFORMATION
        TYPE_11 = 11, // OEM STRINGS
        TYPE_UNKNOWN = 0xFFFF // Unknown
    }

    /// <summary>
    /// SMBiosHelper casts one of these members to uint as the command code for each call, so
    /// ReadWord is sent as 5 and ReadQWord as 7.
    /// </summary>
    enum SmbiosCommands
    {
        ReadRawData = 1,
        ReadType = 2,
        ReadString = 3,
        ReadByte = 4,
        ReadWord = 5,
        ReadDWord = 6,
        ReadQWord = 7
    }

}
