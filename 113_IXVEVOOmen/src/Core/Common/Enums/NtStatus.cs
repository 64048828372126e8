namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// NTSTATUS codes returned by the native calls. The upper-case names are aliases of the same
    /// codes.
    /// </summary>
    public enum NtStatus : uint
    {
        Success = 0x00000000,
        STATUS_SUCCESS = Success,
        Info = 0x40000000,
        InfoLengthMismatch = 0xC0000004,
        InvalidParameter = 0xC000000D,
        STATUS_INVALID_PARAMETER = InvalidParameter,
        BufferTooSmall = 0xC0000023,
        ObjectNameNotFound = 0xC0000034,
        STATUS_OBJECT_NAME_NOT_FOUND = ObjectNameNotFound
    }
}
