using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.ProcessHelper
{
    /// <summary>
    /// kernel32 process functions used to poll a process the caller cannot get Exited events for.
    /// </summary>
    public static class ProcessHelper
    {
        /// <summary>
        /// Process access rights.
        /// </summary>
        [Flags]
        public enum ProcessAccess : uint
        {
            QUERY_LIMITED_INFORMATION = 0x1000
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr OpenProcess(ProcessAccess desiredAccess, bool inheritHandle, int processId);

        /// <summary>
        /// Exit code is 259 (STILL_ACTIVE) while the process runs.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetExitCodeProcess(IntPtr hProcess, ref uint exitCode);
    }
}
