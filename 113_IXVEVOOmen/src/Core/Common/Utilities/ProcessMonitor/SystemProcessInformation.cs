/*
 * Mirrors the native header of each SystemProcessInformation entry, which Utility.GetProcesses
 * reads with PtrToStructure. NextEntryOffset chains the entries. The pointer-sized id fields are
 * exposed as int through ProcessId and InheritedFromProcessId, which UpdateOnce uses as keys and
 * parent links.
 */
using System.Runtime.InteropServices;
using LARGE_INTEGER = System.Int64;

namespace IXVEVO.Omen.Core.Common.Utilities.ProcessMonitor
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SystemProcessInformation
    {

        public int NextEntryOffset;
        public int NumberOfThreads;
        public long SpareLi1;
        public long SpareLi2;
        public long SpareLi3;
        public long CreateTime;
        public long UserTime;
        public long KernelTime;
        public UnicodeString ImageName;
        public int BasePriority;
        nint _processId;
        nint _inheritedFromProcessId;
        public int HandleCount;
        public int SessionId;
        public nint PageDirectoryBase;
        public VmCountersEx VirtualMemoryCounters;
        public IoCounters IoCounters;

        public int ProcessId { get => _processId.ToInt32(); set => _processId = value.ToIntPtr(); }
        public int InheritedFromProcessId { get => _inheritedFromProcessId.ToInt32(); set => _inheritedFromProcessId = value.ToIntPtr(); }
    }
}
