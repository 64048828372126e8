using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Utility methods for Universal Windows Platform (UWP) packages
    /// </summary>
    public static class UwpPackageUtilities
    {
        private const int ERROR_SUCCESS = 0;
        /// <summary>
        /// Returned when the process has no package identity. Any other result from the sizing call
        /// leads on to the second call.
        /// </summary>
        private const int APPMODEL_ERROR_NO_PACKAGE = 15700;

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int GetPackageId(IntPtr hProcess, ref int bufferLength, IntPtr buffer);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int GetPackagePath(
        ref PACKAGE_ID packageId,
        int reserved,
        ref int pathLength,
        IntPtr buffer);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern long GetCurrentPackageId(ref int len, IntPtr buffer);

        /// <summary>
        /// Get the UWP package ID, as defined by MSDN's <see cref="PACKAGE_ID"/> structure definition.
        /// </summary>
        /// <param name="hProcess">Process handle. Can be retrieved via <see cref="System.Diagnostics.Process.Handle"/>.</param>
        /// <returns>The package ID (<see cref="PACKAGE_ID.name"/>) or an empty string if the process is not part of a UWP package.</returns>
        public static string GetUwpPackageId(IntPtr hProcess)
        {
            // The first call with a null buffer only reports the needed size in len. The second
            // call fills the buffer, which is freed in finally whether or not that call succeeds.
            int len = 0;
            if (GetPackageId(hProcess, ref len, System.IntPtr.Zero) != APPMODEL_ERROR_NO_PACKAGE)
            {
                var bytes = Marshal.AllocHGlobal(len);
                try
                {
                    if (GetPackageId(hProcess, ref len, bytes) == ERROR_SUCCESS)
                    {
                        var pi = (PACKAGE_ID)Marshal.PtrToStructure(bytes, typeof(PACKAGE_ID));
                        return pi.name;
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(bytes);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Get the UWP package path 
        /// </summary>
        /// <param name="hProcess">Process handle. Can be retrieved via <see cref="System.Diagnostics.Process.Handle"/>.</param>
        /// <returns>The package path or an empty string if the process is not part of a UWP package.</returns>
        public static string GetUwpPackagePath(IntPtr hProcess)
        {
            // Two lookups: first the ID structure, then the path for that ID.
            var packageId = GetUwpPackageIdStructure(hProcess);
            if (packageId.HasValue)
            {
                return GetUwpPackagePath(packageId.Value);
            }
            return string.Empty;
        }

        /// <summary>
        /// Get the UWP package path.
        /// </summary>
        /// <param name="packageId">Package ID structure.</param>
        /// <returns>The package path or an empty string if the package ID is not valid.</returns>
        public static string GetUwpPackagePath(PACKAGE_ID packageId)
        {
            var length = 0;
            // Same two-call pattern: size first, then fill. Any failure on the second call gives
            // an empty string.
            if (GetPackagePath(ref packageId, 0, ref length, System.IntPtr.Zero) != APPMODEL_ERROR_NO_PACKAGE)
            {
                var bytes = Marshal.AllocHGlobal(length * sizeof(char));
                try
                {
                    if (GetPackagePath(ref packageId, 0, ref length, bytes) == ERROR_SUCCESS)
                    {
                        return Marshal.PtrToStringUni(bytes);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(bytes);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the identity of the calling process instead of a process handle. It returns an
        /// empty string when there is no package.
        /// </summary>
        public static string GetCurrentPackageId()
        {
            int length = 0;
            if (GetCurrentPackageId(ref length, System.IntPtr.Zero) != APPMODEL_ERROR_NO_PACKAGE)
            {
                var bytes = Marshal.AllocHGlobal(length);
                try
                {
                    if (GetCurrentPackageId(ref length, bytes) == ERROR_SUCCESS)
                    {
                        var pi = (PACKAGE_ID)Marshal.PtrToStructure(bytes, typeof(PACKAGE_ID));
                        return pi.name;
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(bytes);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Get the UWP package ID, as defined by MSDN's <see cref="PACKAGE_ID"/> structure definition.
        /// </summary>
        /// <param name="hProcess">Process handle. Can be retrieved via <see cref="System.Diagnostics.Process.Handle"/>.</param>
        /// <returns>A <see cref="PACKAGE_ID"/> structure or <c>null</c> if the process is not part of a UWP package.</returns>
        public static PACKAGE_ID? GetUwpPackageIdStructure(IntPtr hProcess)
        {
            // Same calls as GetUwpPackageId but returns the whole structure. It returns null, not
            // an empty string, when there is no package or the second call fails.
            int len = 0;
            if (GetPackageId(hProcess, ref len, System.IntPtr.Zero) != APPMODEL_ERROR_NO_PACKAGE)
            {
                var bytes = Marshal.AllocHGlobal(len);
                try
                {
                    if (GetPackageId(hProcess, ref len, bytes) == ERROR_SUCCESS)
                    {
                        return (PACKAGE_ID)Marshal.PtrToStructure(bytes, typeof(PACKAGE_ID));
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(bytes);
                }
            }
            return null;
        }
    }
}
