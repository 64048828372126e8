using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity
{
    /// <summary>
    /// Maps physical cores to their logical processors and pins the current thread to processors.
    /// </summary>
    public class CPUAffinityUtility
    {
        private static readonly Lazy<CPUAffinityUtility> _instance = new Lazy<CPUAffinityUtility>(() => new CPUAffinityUtility(), LazyThreadSafetyMode.ExecutionAndPublication);

        public static CPUAffinityUtility Instance => _instance.Value;

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentThread();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetThreadGroupAffinity(IntPtr thread, ref GROUP_AFFINITY groupAffinity, IntPtr previousGroupAffinity);

        /// <summary>
        /// Each physical core with its CPU sets (two when the core is hyper-threaded), built once.
        /// </summary>
        public Dictionary<SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX, List<SYSTEM_CPU_SET_INFORMATION_EX>> GetCPUDictionary()
        {
            lock (CPUBases.cpuDict)
            {
                if (CPUBases.cpuDict.Count == 0)
                {
                    var cores = Query<SYSTEM_LOGICAL_PROCESSOR_INFORMATION>((IntPtr b, ulong l, out ulong r) => CPUBases.GetLogicalProcessorInformation(b, out r))
                        .Where(c => c.Relationship == LOGICAL_PROCESSOR_RELATIONSHIP.RelationProcessorCore).ToList();
                    var sets = Query<SYSTEM_CPU_SET_INFORMATION>((IntPtr b, ulong l, out ulong r) => CPUBases.GetSystemCpuSetInformation(b, l, out r, IntPtr.Zero, 0));
                    foreach (var core in cores)
                    {
                        int count = core.ProcessorInformation.ProcessorCore.Flags == 1 ? 2 : 1;
                        var key = new SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX { LogicalProcessorInformation = core };
                        CPUBases.cpuDict[key] = sets.Take(count).Select(s => new SYSTEM_CPU_SET_INFORMATION_EX(s, false)).ToList();
                        sets.RemoveRange(0, Math.Min(count, sets.Count));
                    }
                }
                return CPUBases.cpuDict;
            }
        }

        /// <summary>
        /// Pins the calling thread to the given logical processors of a processor group.
        /// </summary>
        public void SetThreadProcessorAffinity(int groupId, int[] cpus)
        {
            ulong mask = 0;
            foreach (int cpu in cpus)
            {
                mask |= 1UL << cpu;
            }
            var affinity = new GROUP_AFFINITY { Mask = (nuint)mask, Group = (ushort)groupId, Reserved = new ushort[3] };
            if (!SetThreadGroupAffinity(GetCurrentThread(), ref affinity, IntPtr.Zero))
            {
                OMENEventSource.Log.Error("SetThreadProcessorAffinity failed, error = " + Marshal.GetLastWin32Error());
            }
        }

        private delegate bool InfoQuery(IntPtr buffer, ulong length, out ulong returnedLength);

        private static List<T> Query<T>(InfoQuery query) where T : struct
        {
            var list = new List<T>();
            query(IntPtr.Zero, 0, out ulong length);
            if (length == 0)
            {
                return list;
            }
            IntPtr buffer = Marshal.AllocHGlobal((int)length);
            try
            {
                if (query(buffer, length, out length))
                {
                    int size = Marshal.SizeOf(typeof(T));
                    for (int offset = 0; offset + size <= (int)length; offset += size)
                    {
                        list.Add(Marshal.PtrToStructure<T>(buffer + offset));
                    }
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return list;
        }
    }
}
