/*
 * Frees physical memory in two stages, driven by Boost: PurgeStandbyList first enables privileges
 * on the process token and calls NtSetSystemInformation to trim the system file cache and purge
 * the standby list. FreeMem then runs on a worker thread and empties the working set of this
 * process and of every other process it can open. Privilege enabling goes through
 * SetIncreasePrivilege, which either succeeds or throws. Errors are mostly caught and logged
 * through OMENEventSource rather than returned. A separate instance method sums per-process
 * working sets from cached performance counters.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Threading.Tasks;
namespace GameBoosterLib.SystemOptimze
{
    public class MemoryOptimizer
    {
        private const int SE_PRIVILEGE_ENABLED = 0x00000002;
        private const int SystemFileCacheInformation = 0x15;
        private const int SystemMemoryListInformation = 0x50;
        private const int MemoryPurgeStandbyList = 0x4;

        private const string SE_INCREASE_QUOTA_NAME = "SeIncreaseQuotaPrivilege";
        private const string SE_PROFILE_SINGLE_PROCESS_NAME = "SeProfileSingleProcessPrivilege";

        /// <summary>
        /// Trims the given process's working set; it returns false on failure, which FreeMem uses
        /// to decide whether to retry.
        /// </summary>
        [DllImport("psapi.dll")]
        public static extern bool EmptyWorkingSet(IntPtr hProcess);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool LookupPrivilegeValue(string host, string name, ref long pluid);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool AdjustTokenPrivileges(IntPtr htok, bool disall, ref TokPriv1Luid newst, int len, IntPtr prev, IntPtr relen);

        [DllImport("ntdll.dll")]
        public static extern uint NtSetSystemInformation(int InfoClass, IntPtr Info, int Length);

        /// <summary>
        /// Enables one named privilege on the current thread or process token, opened with query
        /// and adjust rights. It never returns false: a failed lookup or adjust throws, so callers'
        /// if-checks pass whenever no exception occurs.
        /// </summary>
        private static bool SetIncreasePrivilege(string privilegeName)
        {
            using (var identity = WindowsIdentity.GetCurrent(TokenAccessLevels.Query | TokenAccessLevels.AdjustPrivileges))
            {
                TokPriv1Luid tokenPrivileges;
                // One LUID_AND_ATTRIBUTES entry, marked enabled; the LUID is filled in by the
                // lookup below.
                tokenPrivileges.Count = 1;
                tokenPrivileges.Luid = 0;
                tokenPrivileges.Attr = SE_PRIVILEGE_ENABLED;

                //lookup the privilege on local system

                if (!LookupPrivilegeValue(null, privilegeName, ref tokenPrivileges.Luid))
                {
                    Exception ex = new Exception("Error in LookupPrivilegeValue: ", new Win32Exception(Marshal.GetLastWin32Error()));
                    throw ex;
                }

                // Passing zero length and null previous-state pointers means the old privilege
                // state is not captured.
                var ret = AdjustTokenPrivileges(identity.Token, false, ref tokenPrivileges, 0, IntPtr.Zero, IntPtr.Zero) ? 1 : 0;
                if (ret == 0)
                {
                    throw new Exception("Error in AdjustTokenPrivileges: ", new Win32Exception(Marshal.GetLastWin32Error()));
                }

                return ret != 0;
            }
        }
        private static bool Is64BitMode()
        {
            // IntPtr is 8 bytes in a 64-bit process and 4 in a 32-bit one, which selects the cache
            // struct width below.
            return Marshal.SizeOf(typeof(IntPtr)) == 8;
        }

        /// <summary>
        /// Pack = 1 with nine uints gives 36 bytes, the length handed to NtSetSystemInformation in
        /// 32-bit mode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct SYSTEM_CACHE_INFORMATION
        {
            public uint CurrentSize;
            public uint PeakSize;
            public uint PageFaultCount;
            public uint MinimumWorkingSet;
            public uint MaximumWorkingSet;
            public uint Unused1;
            public uint Unused2;
            public uint Unused3;
            public uint Unused4;
        }

        /// <summary>
        /// The 64-bit counterpart: nine longs, 72 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct SYSTEM_CACHE_INFORMATION_64_BIT
        {
            public long CurrentSize;
            public long PeakSize;
            public long PageFaultCount;
            public long MinimumWorkingSet;
            public long MaximumWorkingSet;
            public long Unused1;
            public long Unused2;
            public long Unused3;
            public long Unused4;
        }
        /// <summary>
        /// Any exception in either stage is logged here and not rethrown, so Boost cannot see it. A
        /// failure in the file-cache stage throws past the standby-list stage, skipping it.
        /// </summary>
        private static void PurgeStandbyList()
        {
            try
            {
                if (SetIncreasePrivilege(SE_INCREASE_QUOTA_NAME))
                {
                    uint ntstatus;
                    int length;
                    if (!Is64BitMode())
                    {
                        // Both working-set limits are set to all ones (uint.MaxValue here, -1 in
                        // the 64-bit branch), the value this call is given to trim the file cache.
                        var sci = new SYSTEM_CACHE_INFORMATION() { MinimumWorkingSet = uint.MaxValue, MaximumWorkingSet = uint.MaxValue };
                        length = Marshal.SizeOf(sci);
                        // The struct is boxed and pinned so its address stays fixed during the
                        // native call; the handle is freed right after to release the pin.
                        var handler = GCHandle.Alloc(sci, GCHandleType.Pinned);
                        ntstatus = NtSetSystemInformation(SystemFileCacheInformation, handler.AddrOfPinnedObject(), length);
                        handler.Free();
                    }
                    else
                    {
                        var sci = new SYSTEM_CACHE_INFORMATION_64_BIT() { MinimumWorkingSet = -1, MaximumWorkingSet = -1 };
                        length = Marshal.SizeOf(sci);
                        var handler = GCHandle.Alloc(sci, GCHandleType.Pinned);
                        ntstatus = NtSetSystemInformation(SystemFileCacheInformation, handler.AddrOfPinnedObject(), length);
                        handler.Free();
                    }
                    // A nonzero NTSTATUS is treated as failure.
                    if (ntstatus != 0)
                    {
                        Exception ex = new Exception("NtSetSystemInformation(SYSTEMCACHEINFORMATION) error: ", new Win32Exception(Marshal.GetLastWin32Error()));
                        throw ex;
                    }
                }
                if (SetIncreasePrivilege(SE_PROFILE_SINGLE_PROCESS_NAME))
                {
                    // The boxed int is 4 bytes, so the command is passed as a 4-byte buffer.
                    var length1 = Marshal.SizeOf(MemoryPurgeStandbyList);
                    var handler1 = GCHandle.Alloc(MemoryPurgeStandbyList, GCHandleType.Pinned);
                    uint ntstatus1 = NtSetSystemInformation(SystemMemoryListInformation, handler1.AddrOfPinnedObject(), length1);
                    handler1.Free();
                    if (ntstatus1 != 0)
                    {
                        Exception ex = new Exception("NtSetSystemInformation(SYSTEMMEMORYLISTINFORMATION) error: ", new Win32Exception(Marshal.GetLastWin32Error()));
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"Memory PurgeStandbyList  API  Exception : {ex.Message}");
            }
        }
        /// <summary>
        /// Instance-level cache of counters, filled once on the first call and reused afterwards,
        /// so processes started later are not counted.
        /// </summary>
        List<PerformanceCounter> pclist = new List<PerformanceCounter>();
        private string GetProcessesMemoryUsage()
        {
            UInt32 result = 0;

            // Processes that exit between enumeration and lookup make GetProcessesByName return an
            // empty array or throw; those are skipped silently by the empty catch.
            if (pclist.Count == 0)
            {
                foreach (var p in System.Diagnostics.Process.GetProcesses())
                {
                    try
                    {
                        var processe = System.Diagnostics.Process.GetProcessesByName(p.ProcessName);
                        PerformanceCounter pc = new System.Diagnostics.PerformanceCounter();
                        pc.CategoryName = "Process";
                        pc.CounterName = "Working Set";
                        pc.InstanceName = processe[0].ProcessName;
                        pclist.Add(pc);
                    }
                    catch
                    {

                    }
                }
            }

            foreach (var p in pclist)
            {
                // Each counter is truncated to whole megabytes before summing, e.g. 1,572,864
                // bytes (1.5 MB) adds 1.
                result += (UInt32)(p.NextValue()) / 1024 / 1024; //byte -> mb
            }

            // N0 adds group separators, e.g. 12345 becomes "12,345MB" in an English culture.
            return $"{result.ToString("N0")}MB";
        }

        private static void FreeMem()
        {
            // This call and the privilege call sit outside the try, so an exception here escapes
            // FreeMem and reaches Boost through Task.Wait.
            GameBoosterLib.SystemOptimze.MemoryOptimizer.EmptyWorkingSet(System.Diagnostics.Process.GetCurrentProcess().Handle);
            GameBoosterLib.SystemOptimze.MemoryOptimizer.SetIncreasePrivilege(SE_INCREASE_QUOTA_NAME);
            //clean up
            foreach (Process proc in Process.GetProcesses())
            {
                try
                {
                    // Reading Handle throws for processes that cannot be opened; the catch logs it
                    // and moves on to the next process.
                    bool flag = GameBoosterLib.SystemOptimze.MemoryOptimizer.EmptyWorkingSet(proc.Handle);
                    // Retries up to a million more times while the call keeps failing.
                    for (int i = 0; (!flag && i < 1000000); i++)
                    {
                        flag = GameBoosterLib.SystemOptimze.MemoryOptimizer.EmptyWorkingSet(proc.Handle);
                    }
                    if (!flag)
                    {
                        int lasterr = Marshal.GetLastWin32Error();
                        Console.WriteLine("Empty Process:{0} Working Set Fail - {1}", proc.ProcessName.ToString(), lasterr);
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"Memory EmptyWorkingSet  API  Exception : {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Returns true only if no exception escapes: PurgeStandbyList swallows its own, so false
        /// comes only from FreeMem's unguarded calls, wrapped by Wait in an AggregateException.
        /// </summary>
        public static bool Boost()
        {
            bool ret = false;
            try
            {
                GameBoosterLib.SystemOptimze.MemoryOptimizer.PurgeStandbyList();
                // Wait blocks the caller until the sweep over all processes finishes, so Boost is
                // synchronous despite using the thread pool.
                Task.Run(() =>
                {
                    GameBoosterLib.SystemOptimze.MemoryOptimizer.FreeMem();
                }).Wait();
                ret = true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"Memory Boost  API  Exception : {ex.Message}");
            }
            return ret;
        }
        public static bool Resume()
        {
            bool ret = false;
            try
            {
                ret = true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                OMENEventSource.Log.Error($"Memory Resume  API  Exception : {ex.Message}");
            }
            return ret;
            
        }
        /// <summary>
        /// Pack = 1 gives 4 + 8 + 4 = 16 bytes: a count followed by one LUID and its attribute
        /// flags, as AdjustTokenPrivileges expects for a single privilege.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct TokPriv1Luid
        {
            public int Count;
            public long Luid;
            public int Attr;
        }
    }
}
