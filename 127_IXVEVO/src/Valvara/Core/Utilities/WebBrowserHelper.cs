/*
 * Clears data held by the WinINet browser stack through P/Invoke. ClearSession ends the browser
 * session with a null handle, so the option applies globally. ClearCache deletes the cache groups
 * it enumerates and then walks the cache entries, deleting each by its URL, while
 * DeleteUrlCacheEntryHelper removes a single URL. ClearCache reads each entry into
 * INTERNET_CACHE_ENTRY_INFOA, whose field order mirrors the native structure, and grows its
 * unmanaged buffer whenever WinINet reports it is too small.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace IXVEVO.Omen.Core.Utilities
{
    public class WebBrowserHelper
    {
        private static readonly Guid SID_SWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");

        /// <summary>
        /// Explicit layout with both fields at offset 0 overlays them like a C union, so the struct
        /// stays 4 bytes and either name reads the same value.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct ExemptDeltaOrReserverd
        {
            [FieldOffset(0)]
            public uint dwReserved; // DWORD to be used starting IE 8.0

            [FieldOffset(0)]
            public uint dwExemptDelta; // Seconds from GMT for IE times before 8.0
        }

        [ComImport, GuidAttribute("6d5140c1-7436-11ce-8034-00aa006009fa"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IServiceProvider
        {
            [return: MarshalAs(UnmanagedType.IUnknown)]
            object QueryService(ref Guid guidService, ref Guid riid);
        }

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);

        private const int INTERNET_OPTION_END_BROWSER_SESSION = 42;

        public static void ClearSession()
        {
            // The return value is ignored, so the caller learns nothing about failure.
            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_END_BROWSER_SESSION, IntPtr.Zero, 0);
        }

        [DllImport("wininet", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr FindFirstUrlCacheGroup(int dwFlags, int dwFilter, IntPtr
        lpSearchCondition, int dwSearchCondition, ref long lpGroupId, IntPtr lpReserved);

        [DllImport("wininet", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool FindNextUrlCacheGroup(IntPtr hFind, ref long lpGroupId, IntPtr lpReserved);

        [DllImport("wininet", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool DeleteUrlCacheGroup(long GroupId, int dwFlags, IntPtr lpReserved);

        /// <summary>
        /// These are the ANSI entry points, so the URL pointers they hand back, and the pointer
        /// DeleteUrlCacheEntry takes, refer to single-byte strings.
        /// </summary>
        [DllImport("wininet", EntryPoint = "FindFirstUrlCacheEntryA", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr FindFirstUrlCacheEntry([MarshalAs(UnmanagedType.LPTStr)] string
        lpszUrlSearchPattern, IntPtr lpFirstCacheEntryInfo, ref int lpdwFirstCacheEntryInfoBufferSize);

        [DllImport("wininet", EntryPoint = "FindNextUrlCacheEntryA", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool FindNextUrlCacheEntry(IntPtr hFind, IntPtr lpNextCacheEntryInfo, ref int
        lpdwNextCacheEntryInfoBufferSize);

        [DllImport("wininet", EntryPoint = "DeleteUrlCacheEntryA", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool DeleteUrlCacheEntry(IntPtr lpszUrlName);

        /// <summary>
        /// Fields follow the native order. lpszSourceUrlName points into the same unmanaged buffer,
        /// so it is only usable until the next enumeration call overwrites that buffer.
        /// </summary>
        public struct INTERNET_CACHE_ENTRY_INFOA
        {
            public uint dwStructSize;
            public IntPtr lpszSourceUrlName;
            public IntPtr lpszLocalFileName;
            public uint CacheEntryType;
            public uint dwUseCount;
            public uint dwHitRate;
            public uint dwSizeLow;
            public uint dwSizeHigh;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastModifiedTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ExpireTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastSyncTime;
            public IntPtr lpHeaderInfo;
            public uint dwHeaderInfoSize;
            public IntPtr lpszFileExtension;
            public ExemptDeltaOrReserverd dwExemptDeltaOrReserved;
        }

        public static void ClearCache()
        {
            // Indicates that all of the cache groups in the user's system should be enumerated
            const int CACHEGROUP_SEARCH_ALL = 0x0;

            // Indicates that all the cache entries that are associated with the cache group
            // should be deleted, unless the entry belongs to another cache group.
            const int CACHEGROUP_FLAG_FLUSHURL_ONDELETE = 0x2;

            // The buffer is too small.
            const int ERROR_INSUFFICIENT_BUFFER = 122;

            int cacheEntryInfoBufferSizeInitial = 0;
            int cacheEntryInfoBufferSize = 0;
            IntPtr cacheEntryInfoBuffer = IntPtr.Zero;
            IntPtr enumHandle = IntPtr.Zero;
            bool returnValue = false;
            long groupId = 0;

            enumHandle = FindFirstUrlCacheGroup(0, CACHEGROUP_SEARCH_ALL, IntPtr.Zero, 0, ref groupId,
            IntPtr.Zero);
            if (enumHandle != IntPtr.Zero)
            {
                // The do-while deletes the group returned by the first call, then each group
                // FindNextUrlCacheGroup yields, until that call returns false.
                do
                {
                    DeleteUrlCacheGroup(groupId, CACHEGROUP_FLAG_FLUSHURL_ONDELETE, IntPtr.Zero);

                }
                while (FindNextUrlCacheGroup(enumHandle, ref groupId, IntPtr.Zero));
            }
            cacheEntryInfoBufferSizeInitial = 0;

            // Probe call with no buffer and size 0. It is expected to fail with
            // ERROR_INSUFFICIENT_BUFFER and write the needed size; any other outcome, such as an
            // empty cache, skips entry deletion and allocates nothing.
            FindFirstUrlCacheEntry(null, IntPtr.Zero, ref cacheEntryInfoBufferSizeInitial);

            if (Marshal.GetLastWin32Error() == ERROR_INSUFFICIENT_BUFFER)
            {
                cacheEntryInfoBufferSize = cacheEntryInfoBufferSizeInitial;
                cacheEntryInfoBuffer = Marshal.AllocHGlobal(cacheEntryInfoBufferSize);

                enumHandle = FindFirstUrlCacheEntry(null, cacheEntryInfoBuffer, ref
                cacheEntryInfoBufferSizeInitial);

                if (enumHandle != IntPtr.Zero)
                {
                    do
                    {
                        INTERNET_CACHE_ENTRY_INFOA cacheEntryItem = (INTERNET_CACHE_ENTRY_INFOA)
                        Marshal.PtrToStructure(cacheEntryInfoBuffer,

                            typeof(INTERNET_CACHE_ENTRY_INFOA));

                        // WinINet overwrites the in/out size, so it is reset to the real buffer
                        // capacity before each FindNext call.
                        cacheEntryInfoBufferSizeInitial = cacheEntryInfoBufferSize;

                        // The URL is deleted before FindNextUrlCacheEntry reuses the buffer that
                        // lpszSourceUrlName points into.
                        DeleteUrlCacheEntry(cacheEntryItem.lpszSourceUrlName);

                        returnValue = FindNextUrlCacheEntry(enumHandle, cacheEntryInfoBuffer,
                        ref cacheEntryInfoBufferSizeInitial);

                        // On a too-small buffer the size variable now holds the required bytes.
                        // Say 1024 bytes are allocated and 1500 needed: the buffer grows to 1500
                        // and the same call is retried once. Any other failure, including running
                        // out of entries, ends the loop.
                        if (!returnValue && Marshal.GetLastWin32Error() == ERROR_INSUFFICIENT_BUFFER)
                        {
                            cacheEntryInfoBufferSize = cacheEntryInfoBufferSizeInitial;
                            cacheEntryInfoBuffer = Marshal.ReAllocHGlobal(cacheEntryInfoBuffer, (IntPtr)
                            cacheEntryInfoBufferSize);

                            returnValue = FindNextUrlCacheEntry(enumHandle, cacheEntryInfoBuffer,
                            ref cacheEntryInfoBufferSizeInitial);
                        }

                    }
                    while (returnValue);
                }

                // Freed once after the loop; ReAllocHGlobal may have moved the block, and the
                // latest pointer is the one freed.
                Marshal.FreeHGlobal(cacheEntryInfoBuffer);

            }
        }

        public static bool DeleteUrlCacheEntryHelper(string url)
        {
            try
            {
                // Copies the URL to an unmanaged single-byte string to match the ANSI entry point,
                // deletes that one entry and frees the copy. False means WinINet did not delete it
                // or an exception occurred.
                var ptr = Marshal.StringToHGlobalAnsi(url);
                var res = DeleteUrlCacheEntry(ptr);
                Marshal.FreeHGlobal(ptr);
                return res;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
