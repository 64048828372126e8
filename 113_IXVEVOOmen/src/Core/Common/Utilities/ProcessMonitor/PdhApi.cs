using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace IXVEVO.Omen.Core.Common.Utilities.ProcessMonitor
{
    /// <summary>
    /// PERF_DETAIL_* levels of PdhEnumObjectItems.
    /// </summary>
    public enum PERF_DETAIL : uint
    {
        PERF_DETAIL_WIZARD = 400
    }

    /// <summary>
    /// PDH_FMT_* formats of PdhGetFormattedCounterValue.
    /// </summary>
    public enum PdhFormat : uint
    {
        PDH_FMT_DOUBLE = 0x00000200
    }

    /// <summary>
    /// PDH_FMT_COUNTERVALUE holding a double value.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct PDH_FMT_COUNTERVALUE
    {
        [FieldOffset(0)] public uint CStatus;
        [FieldOffset(8)] public double doubleValue;
    }

    /// <summary>
    /// PDH query handle, closed with PdhCloseQuery.
    /// </summary>
    public sealed class PdhQueryHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public PdhQueryHandle() : base(true) { }

        protected override bool ReleaseHandle() => PdhApi.PdhCloseQuery(handle) == 0;
    }

    /// <summary>
    /// PDH counter handle; the counter is freed with its query.
    /// </summary>
    public sealed class PdhCounterHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public PdhCounterHandle() : base(true) { }

        protected override bool ReleaseHandle() => true;
    }

    /// <summary>
    /// pdh.dll functions used by the GPU usage provider.
    /// </summary>
    public static class PdhApi
    {
        [DllImport("pdh.dll", CharSet = CharSet.Ansi)]
        public static extern uint PdhEnumObjectItems(string dataSource, string machineName, string objectName, IntPtr counterList, ref uint counterListLength, IntPtr instanceList, ref uint instanceListLength, PERF_DETAIL detailLevel, uint flags);

        [DllImport("pdh.dll", CharSet = CharSet.Unicode)]
        public static extern uint PdhOpenQuery(string dataSource, IntPtr userData, out PdhQueryHandle query);

        [DllImport("pdh.dll", CharSet = CharSet.Unicode)]
        public static extern uint PdhAddCounter(PdhQueryHandle query, string counterPath, IntPtr userData, out PdhCounterHandle counter);

        [DllImport("pdh.dll")]
        public static extern uint PdhCollectQueryData(PdhQueryHandle query);

        [DllImport("pdh.dll")]
        public static extern uint PdhGetFormattedCounterValue(PdhCounterHandle counter, PdhFormat format, IntPtr type, out PDH_FMT_COUNTERVALUE value);

        [DllImport("pdh.dll")]
        public static extern uint PdhCloseQuery(IntPtr query);
    }
}
