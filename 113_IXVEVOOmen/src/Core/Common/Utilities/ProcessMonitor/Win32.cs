using System;
using System.Runtime.InteropServices;
using IXVEVO.Omen.Core.Common.Enums;

namespace IXVEVO.Omen.Core.Common.Utilities.ProcessMonitor
{
    /// <summary>
    /// SYSTEM_INFORMATION_CLASS
    /// </summary>
    public enum SystemInformationClass
    {
        SystemBasicInformation = 0,
        SystemPerformanceInformation = 2,
        SystemProcessInformation = 5,
        SystemProcessorPerformanceInformation = 8
    }

    /// <summary>
    /// PROCESSINFOCLASS
    /// </summary>
    public enum ProcessInformationClass
    {
        ProcessImageFileName = 27
    }

    /// <summary>
    /// Process access rights.
    /// </summary>
    [Flags]
    public enum ProcessAccess : uint
    {
        VmRead = 0x0010,
        QueryLimitedInformation = 0x1000
    }

    /// <summary>
    /// RTL_DUPLICATE_UNICODE_STRING_* flags.
    /// </summary>
    [Flags]
    public enum RtlDuplicateUnicodeStringFlags
    {
        NullTerminate = 0x1,
        AllocateNullString = 0x2
    }

    /// <summary>
    /// ntdll and kernel32 functions used by the process monitor.
    /// </summary>
    public static class Win32
    {
        [DllImport("ntdll.dll")]
        public static extern NtStatus NtQuerySystemInformation(SystemInformationClass systemInformationClass, out SystemBasicInformation systemInformation, int systemInformationLength, out int returnLength);

        [DllImport("ntdll.dll")]
        public static extern NtStatus NtQuerySystemInformation(SystemInformationClass systemInformationClass, out SystemPerformanceInformation systemInformation, int systemInformationLength, out int returnLength);

        [DllImport("ntdll.dll")]
        public static extern NtStatus NtQuerySystemInformation(SystemInformationClass systemInformationClass, IntPtr systemInformation, int systemInformationLength, out int returnLength);

        [DllImport("ntdll.dll")]
        public static extern NtStatus NtQueryInformationProcess(IntPtr processHandle, ProcessInformationClass processInformationClass, IntPtr processInformation, int processInformationLength, out int returnLength);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr OpenProcess(ProcessAccess desiredAccess, bool inheritHandle, int processId);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr handle);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int QueryDosDevice(string deviceName, IntPtr targetPath, int max);

        [DllImport("ntdll.dll")]
        public static extern void RtlFreeAnsiString(ref AnsiString ansiString);

        [DllImport("ntdll.dll")]
        public static extern void RtlFreeUnicodeString(ref UnicodeString unicodeString);

        [DllImport("ntdll.dll")]
        public static extern NtStatus RtlAnsiStringToUnicodeString(ref UnicodeString destinationString, ref AnsiString sourceString, [MarshalAs(UnmanagedType.U1)] bool allocateDestinationString);

        [DllImport("ntdll.dll")]
        public static extern NtStatus RtlUnicodeStringToAnsiString(ref AnsiString destinationString, ref UnicodeString sourceString, [MarshalAs(UnmanagedType.U1)] bool allocateDestinationString);

        [DllImport("ntdll.dll")]
        public static extern NtStatus RtlUpcaseUnicodeStringToAnsiString(ref AnsiString destinationString, ref UnicodeString sourceString, [MarshalAs(UnmanagedType.U1)] bool allocateDestinationString);

        [DllImport("ntdll.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool RtlCreateUnicodeString(out UnicodeString destinationString, string sourceString);

        [DllImport("ntdll.dll")]
        public static extern NtStatus RtlDuplicateUnicodeString(RtlDuplicateUnicodeStringFlags flags, ref UnicodeString stringIn, out UnicodeString stringOut);

        [DllImport("ntdll.dll")]
        public static extern int RtlCompareUnicodeString(ref UnicodeString string1, ref UnicodeString string2, [MarshalAs(UnmanagedType.U1)] bool caseInSensitive);

        [DllImport("ntdll.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool RtlEqualUnicodeString(ref UnicodeString string1, ref UnicodeString string2, [MarshalAs(UnmanagedType.U1)] bool caseInSensitive);

        [DllImport("ntdll.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool RtlPrefixUnicodeString(ref UnicodeString string1, ref UnicodeString string2, [MarshalAs(UnmanagedType.U1)] bool caseInSensitive);

        [DllImport("ntdll.dll")]
        public static extern NtStatus RtlHashUnicodeString(ref UnicodeString str, [MarshalAs(UnmanagedType.U1)] bool caseInSensitive, HashStringAlgorithm hashAlgorithm, out int hashValue);

        public static IntPtr ToIntPtr(this int value) => new IntPtr(value);
    }
}
