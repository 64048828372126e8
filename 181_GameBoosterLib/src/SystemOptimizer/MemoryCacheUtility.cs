using System.Runtime.InteropServices;

namespace GameBoosterLib.SystemOptimizer
{
    /// <summary>
    /// Physical memory figures of the machine, in bytes.
    /// </summary>
    public static class MemoryCacheUtility
    {
        public static class NativeMethods
        {
            [StructLayout(LayoutKind.Sequential)]
            public struct MemoryStatusEx
            {
                public uint Length;
                public uint MemoryLoad;
                public ulong TotalPhysicalMemory;
                public ulong AvailablePhysicalMemory;
                public ulong TotalPageFile;
                public ulong AvailablePageFile;
                public ulong TotalVirtual;
                public ulong AvailableVirtual;
                public ulong AvailableExtendedVirtual;
            }

            [DllImport("kernel32.dll", SetLastError = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool GlobalMemoryStatusEx(ref MemoryStatusEx buffer);
        }

        public static NativeMethods.MemoryStatusEx GetMemoryInfo()
        {
            var status = new NativeMethods.MemoryStatusEx { Length = (uint)Marshal.SizeOf<NativeMethods.MemoryStatusEx>() };
            NativeMethods.GlobalMemoryStatusEx(ref status);
            return status;
        }
    }
}
