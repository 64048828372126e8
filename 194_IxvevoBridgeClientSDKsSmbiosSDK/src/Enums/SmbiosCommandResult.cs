namespace Ixvevo.Bridge.Client.SDKs.SmbiosSDK.Enums
{
    /// <summary>
    /// The raw result numbers of the SMBIOS service; SmbiosServiceErrors passes them through
    /// ErrorParser to get the codes the service reports.
    /// </summary>
    enum SmbiosCommandResult
    {
        HP_HSA_RESULT_SUCCESS = 0,
        HP_HSA_RESULT_FUNCTION_NOT_FOUND = 1,
        HP_HSA_RESULT_INTERNAL_ERROR = 2,
        HP_HSA_RESULT_READRAWDATA_ERROR = 3,
        HP_HSA_RESULT_ERROR_REQUEST_TYPE_UNKNOWN = 4,
        HP_HSA_RESULT_ERROR_REQUEST_TYPE_NOT_SUPPORT = 5,
        HP_HSA_RESULT_ERROR_REQUEST_INDEX_NOT_FOUND_IN_SMBIOS_TYPE = 6,
        HP_HSA_RESULT_ERROR_ENCODED_STRING_ERROR = 7
    }
}
