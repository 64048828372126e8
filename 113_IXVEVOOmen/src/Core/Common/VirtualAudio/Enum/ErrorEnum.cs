namespace IXVEVO.Omen.Core.Common.VirtualAudio.Enum
{
    /// <summary>
    /// Win32 error codes read from Win32Exception.NativeErrorCode when the virtual audio helper is
    /// started.
    /// </summary>
    public enum ErrorEnum
    {
        /// <summary>
        /// The operation was cancelled by the user (for example, a declined elevation prompt).
        /// </summary>
        ERROR_CANCELLED = 1223
    }
}
