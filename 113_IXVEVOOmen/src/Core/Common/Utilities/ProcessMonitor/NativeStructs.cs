using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.ProcessMonitor
{
    /// <summary>
    /// Algorithm argument of RtlHashUnicodeString (HASH_STRING_ALGORITHM_*).
    /// </summary>
    public enum HashStringAlgorithm
    {
        Default = 0,
        X65599 = 1,
        Invalid = -1
    }

    /// <summary>
    /// TOKEN_ELEVATION_TYPE
    /// </summary>
    public enum TokenElevationType
    {
        Default = 1,
        Full = 2,
        Limited = 3
    }

    /// <summary>
    /// SYSTEM_BASIC_INFORMATION
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SystemBasicInformation
    {
        public int Reserved;
        public int TimerResolution;
        public int PageSize;
        public int NumberOfPhysicalPages;
        public int LowestPhysicalPageNumber;
        public int HighestPhysicalPageNumber;
        public int AllocationGranularity;
        public nint MinimumUserModeAddress;
        public nint MaximumUserModeAddress;
        public nint ActiveProcessorsAffinityMask;
        public byte NumberOfProcessors;
    }

    /// <summary>
    /// SYSTEM_PROCESSOR_PERFORMANCE_INFORMATION; times in 100 ns units.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SystemProcessorPerformanceInformation
    {
        public long IdleTime;
        public long KernelTime;
        public long UserTime;
        public long DpcTime;
        public long InterruptTime;
        public int InterruptCount;
    }

    /// <summary>
    /// SYSTEM_PERFORMANCE_INFORMATION
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SystemPerformanceInformation
    {
        public long IdleProcessTime;
        public long IoReadTransferCount;
        public long IoWriteTransferCount;
        public long IoOtherTransferCount;
        public int IoReadOperationCount;
        public int IoWriteOperationCount;
        public int IoOtherOperationCount;
        public int AvailablePages;
        public int CommittedPages;
        public int CommitLimit;
        public int PeakCommitment;
        public int PageFaultCount;
        public int CopyOnWriteCount;
        public int TransitionCount;
        public int CacheTransitionCount;
        public int DemandZeroCount;
        public int PageReadCount;
        public int PageReadIoCount;
        public int CacheReadCount;
        public int CacheIoCount;
        public int DirtyPagesWriteCount;
        public int DirtyWriteIoCount;
        public int MappedPagesWriteCount;
        public int MappedWriteIoCount;
        public int PagedPoolPages;
        public int NonPagedPoolPages;
        public int PagedPoolAllocs;
        public int PagedPoolFrees;
        public int NonPagedPoolAllocs;
        public int NonPagedPoolFrees;
        public int FreeSystemPtes;
        public int ResidentSystemCodePage;
        public int TotalSystemDriverPages;
        public int TotalSystemCodePages;
        public int NonPagedPoolLookasideHits;
        public int PagedPoolLookasideHits;
        public int AvailablePagedPoolPages;
        public int ResidentSystemCachePage;
        public int ResidentPagedPoolPage;
        public int ResidentSystemDriverPage;
        public int CcFastReadNoWait;
        public int CcFastReadWait;
        public int CcFastReadResourceMiss;
        public int CcFastReadNotPossible;
        public int CcFastMdlReadNoWait;
        public int CcFastMdlReadWait;
        public int CcFastMdlReadResourceMiss;
        public int CcFastMdlReadNotPossible;
        public int CcMapDataNoWait;
        public int CcMapDataWait;
        public int CcMapDataNoWaitMiss;
        public int CcMapDataWaitMiss;
        public int CcPinMappedDataCount;
        public int CcPinReadNoWait;
        public int CcPinReadWait;
        public int CcPinReadNoWaitMiss;
        public int CcPinReadWaitMiss;
        public int CcCopyReadNoWait;
        public int CcCopyReadWait;
        public int CcCopyReadNoWaitMiss;
        public int CcCopyReadWaitMiss;
        public int CcMdlReadNoWait;
        public int CcMdlReadWait;
        public int CcMdlReadNoWaitMiss;
        public int CcMdlReadWaitMiss;
        public int CcReadAheadIos;
        public int CcLazyWriteIos;
        public int CcLazyWritePages;
        public int CcDataFlushes;
        public int CcDataPages;
        public int ContextSwitches;
        public int FirstLevelTbFills;
        public int SecondLevelTbFills;
        public int SystemCalls;
    }

    /// <summary>
    /// VM_COUNTERS_EX
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VmCountersEx
    {
        public nint PeakVirtualSize;
        public nint VirtualSize;
        public int PageFaultCount;
        public nint PeakWorkingSetSize;
        public nint WorkingSetSize;
        public nint QuotaPeakPagedPoolUsage;
        public nint QuotaPagedPoolUsage;
        public nint QuotaPeakNonPagedPoolUsage;
        public nint QuotaNonPagedPoolUsage;
        public nint PagefileUsage;
        public nint PeakPagefileUsage;
        public nint PrivateBytes;
    }

    /// <summary>
    /// IO_COUNTERS
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IoCounters
    {
        public ulong ReadOperationCount;
        public ulong WriteOperationCount;
        public ulong OtherOperationCount;
        public ulong ReadTransferCount;
        public ulong WriteTransferCount;
        public ulong OtherTransferCount;
    }
}
