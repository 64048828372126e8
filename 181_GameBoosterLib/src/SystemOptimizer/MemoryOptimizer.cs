/*
 * Frees physical memory on Windows in two stages. Boost first runs PurgeStandbyList, which enables
 * token privileges and issues two NtSetSystemInformation calls: one passes file cache limits with
 * all bits set, the other the MemoryPurgeStandbyList command. It then runs FreeMem on a pool
 * thread and waits; FreeMem calls EmptyWorkingSet on every process it can open and logs failures
 * in batches through PrintLog. SetIncreasePrivilege must succeed before each native call, and a
 * failure there becomes an exception that the callers log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;

namespace GameBoosterLib.SystemOptimizer
{
    public class MemoryOptimizer
    {
        private const int SE_PRIVILEGE_ENABLED = 0x00000002;
        private const int SystemFileCacheInformation = 0x0015;
        private const int SystemMemoryListInformation = 0x0050;
        private const int MemoryPurgeStandbyList = 4;
        private const string SE_INCREASE_QUOTA_NAME = "SeIncreaseQuotaPrivilege";
        private const string SE_PROFILE_SINGLE_PROCESS_NAME = "SeProfileSingleProcessPrivilege";
        /// <summary>
        /// Built once by GetProcessesMemoryUsage on first call and reused afterwards, so processes
        /// started later are not counted.
        /// </summary>
        List<PerformanceCounter> pclist = new List<PerformanceCounter>();
        [DllImport("psapi.dll")]
        public static extern bool EmptyWorkingSet(IntPtr hProcess);
        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool LookupPrivilegeValue(string host, string name, ref long pluid);
        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool AdjustTokenPrivileges(IntPtr htok, bool disall, ref TokPriv1Luid newst, int len, IntPtr prev, IntPtr relen);
        [DllImport("ntdll.dll")]
        public static extern uint NtSetSystemInformation(int InfoClass, IntPtr Info, int Length);


        /// <summary>
        /// Enables the named privilege on the current thread or process token and returns true;
        /// every failure throws instead of returning false, so callers only ever see true.
        /// </summary>
        private static bool SetIncreasePrivilege(string privilegeName)
        {
            using (WindowsIdentity current = WindowsIdentity.GetCurrent(TokenAccessLevels.Query | TokenAccessLevels.AdjustPrivileges))
            {
                TokPriv1Luid tokPriv1Luid;
                // One privilege entry, matching the Count field of the packed TokPriv1Luid layout.
                tokPriv1Luid.Count = 1;
                tokPriv1Luid.Luid = 0L;
                tokPriv1Luid.Attr = SE_PRIVILEGE_ENABLED;

                // Fills the Luid field in place with the local system's identifier for the
                // privilege name.
                if (!LookupPrivilegeValue(null, privilegeName, ref tokPriv1Luid.Luid))
                {
                    throw new Exception("Error in LookupPrivilegeValue: ", new Win32Exception(Marshal.GetLastWin32Error()));
                }
                // Passing zero length and null pointers means the previous privilege state is not
                // returned.
                int ret = AdjustTokenPrivileges(current.Token, false, ref tokPriv1Luid, 0, IntPtr.Zero, IntPtr.Zero) ? 1 : 0;
                if (ret == 0)
                {
                    throw new Exception("Error in AdjustTokenPrivileges: ", new Win32Exception(Marshal.GetLastWin32Error()));
                }
                return ret != 0;
            }
        }
        /// <summary>
        /// Field widths follow the pointer size: this 32-bit form uses uint, so Marshal.SizeOf
        /// gives 9 × 4 = 36 bytes.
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
        /// The 64-bit form of the same record with long fields, so Marshal.SizeOf gives 9 × 8 = 72
        /// bytes.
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
        /// Packed with no padding so the count, the 8-byte LUID and the attribute flags sit back to
        /// back as one token-privilege entry, 16 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct TokPriv1Luid
        {
            public int Count;
            public long Luid;
            public int Attr;
        }

        /// <summary>
        /// True when pointers are 8 bytes, i.e. the process runs as 64-bit; this picks the cache
        /// record layout.
        /// </summary>
        private static bool Is64BitMode()
        {
            return System.Runtime.InteropServices.Marshal.SizeOf(typeof(IntPtr)) == 8;
        }
        /// <summary>
        /// All exceptions, including privilege failures, are caught and logged here, so Boost
        /// continues to FreeMem even if this step fails.
        /// </summary>
        private static void PurgeStandbyList()
        {
            try
            {
                if (SetIncreasePrivilege(SE_INCREASE_QUOTA_NAME))
                {
                    uint returnLength;

                    int size;
                    GCHandle mem;
                    if (!Is64BitMode())
                    {
                        SYSTEM_CACHE_INFORMATION sci = new SYSTEM_CACHE_INFORMATION();
                        // Both working-set limits set to all bits (uint.MaxValue here, -1 in the
                        // 64-bit branch) are the values sent to the file cache request.
                        sci.MinimumWorkingSet = uint.MaxValue;
                        sci.MaximumWorkingSet = uint.MaxValue;
                        size = Marshal.SizeOf(sci);
                        // Alloc boxes a copy of the struct, so its fields must be set before this
                        // line; the pin keeps the copy's address fixed during the native call and
                        // is released right after it.
                        mem = GCHandle.Alloc(sci, GCHandleType.Pinned);
                        returnLength = NtSetSystemInformation(SystemFileCacheInformation, mem.AddrOfPinnedObject(), size);
                        mem.Free();
                    }
                    else
                    {
                        SYSTEM_CACHE_INFORMATION_64_BIT sci = new SYSTEM_CACHE_INFORMATION_64_BIT();
                        sci.MinimumWorkingSet = -1;
                        sci.MaximumWorkingSet = -1;
                        size = Marshal.SizeOf(sci);
                        mem = GCHandle.Alloc(sci, GCHandleType.Pinned);
                        returnLength = NtSetSystemInformation(SystemFileCacheInformation, mem.AddrOfPinnedObject(), size);
                        mem.Free();
                    }
                    // A non-zero status from the native call is treated as failure and turned into
                    // an exception for the catch below.
                    if (returnLength != 0)
                    {
                        throw new Exception("NtSetSystemInformation(SYSTEMCACHEINFORMATION) error: ", new Win32Exception(Marshal.GetLastWin32Error()));
                    }
                }

                if (SetIncreasePrivilege(SE_PROFILE_SINGLE_PROCESS_NAME))
                {
                    int command = MemoryPurgeStandbyList;
                    int size = Marshal.SizeOf(command);
                    // The command integer is boxed and pinned so its address can be passed as the
                    // information buffer of Marshal.SizeOf(int) = 4 bytes.
                    GCHandle pinnedMemoryCommand = GCHandle.Alloc(command, GCHandleType.Pinned);
                    uint returnLength = NtSetSystemInformation(SystemMemoryListInformation, pinnedMemoryCommand.AddrOfPinnedObject(), size);
                    pinnedMemoryCommand.Free();
                    if (returnLength != 0)
                    {
                        throw new Exception("NtSetSystemInformation(SYSTEMMEMORYLISTINFORMATION) error: ", new Win32Exception(Marshal.GetLastWin32Error()));
                    }
                }
            }
            catch (Exception ex)
            {
                IXVEVO.Omen.Core.Common.Utilities.OMENEventSource.Log.Error("Memory PurgeStandbyList  API  Exception : " + ex.Message);
            }
        }
        /// <summary>
        /// Sums the working sets of the cached process counters, in whole megabytes; with an empty
        /// list it returns "0MB".
        /// </summary>
        private string GetProcessesMemoryUsage()
        {
            uint totalMegs = 0;
            if (pclist.Count == 0)
            {
                foreach (var proc in Process.GetProcesses())
                {
                    try
                    {
                        Process[] processes = Process.GetProcessesByName(proc.ProcessName);
                        PerformanceCounter pc = new PerformanceCounter();
                        pc.CategoryName = "Process";
                        pc.CounterName = "Working Set";
                        // The instance is picked by process name, and any process that throws
                        // while its counter is set up is skipped silently.
                        pc.InstanceName = processes[0].ProcessName;
                        pclist.Add(pc);
                    }
                    catch { }
                }
            }
            foreach (var pc in pclist)
            {
                // Each counter's bytes are cut to whole megabytes before adding, e.g. 536870912
                // bytes adds 512.
                totalMegs += (uint)pc.NextValue() / 1024 / 1024;
            }
            return totalMegs.ToString("N0") + "MB";
        }
        /// <summary>
        /// Trims the current process first, then tries every running process; failed calls and
        /// thrown exceptions are counted and logged, but a privilege failure throws out of the
        /// method.
        /// </summary>
        public static void FreeMem()
        {
            Stopwatch stopwatchProcess = new Stopwatch();
            stopwatchProcess.Start();
            var usrDomainName = Environment.UserDomainName + "\\" + Environment.UserName;
            EmptyWorkingSet(Process.GetCurrentProcess().Handle);
            SetIncreasePrivilege(SE_INCREASE_QUOTA_NAME);
            Process[] processlist = Process.GetProcesses();
            Dictionary<string, string> logList = new Dictionary<string, string>();
            Dictionary<string, string> exceptionLogTable = new Dictionary<string, string>();
            for (int i = 0; i < processlist.Length; i++)
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                var item = processlist[i];
                string key = item.Id.ToString() + " \t " + item.ProcessName;
                try
                {
                    // Reading Handle can throw for processes this account cannot open; such
                    // processes land in the exception table rather than the failure list.
                    bool result = EmptyWorkingSet(item.Handle);
                    if (result == false)
                    {
                        int errorCode = Marshal.GetLastWin32Error();
                        // Keys combine process id and name, and only the first entry per key is
                        // kept.
                        if (!logList.ContainsKey(key))
                        {
                            logList.Add(key, "\t" + stopwatch.ElapsedMilliseconds.ToString() + "ms");
                        }
                    }

                }
                catch (Exception e)
                {
                    if (!exceptionLogTable.ContainsKey(key))
                    {
                        exceptionLogTable.Add(key, "\t" + stopwatch.ElapsedMilliseconds.ToString() + "ms " + e.Message.ToString());
                    }
                }
                finally
                {
                    stopwatch.Stop();
                }
            }
            PrintLog(logList);
            PrintLog(exceptionLogTable);
            stopwatchProcess.Stop();
            // One summary line gives the process count, total elapsed time and both failure
            // counts.
            IXVEVO.Omen.Core.Common.Utilities.OMENEventSource.Log.Info("FreeMem done with process count " + processlist.Length + " COST:" + stopwatchProcess.ElapsedMilliseconds + "ms   FAIL:" + logList.Count + "   EXCEPTION:" + exceptionLogTable.Count);
        }
        /// logging info 
        private static void PrintLog(Dictionary<string, string> logTable)
        {
            List<string> traceStr = new List<string>();
            StringBuilder sb = new StringBuilder();
            int index = 0;
            int MaxlogEachTime = 15;
            foreach (var item in logTable)
            {
                if (index % MaxlogEachTime == 0)
                {
                    sb = new StringBuilder();
                    sb.AppendLine();
                }
                sb.AppendLine("FreeMem FAIL " + item.Key + "  " + item.Value);
                // A batch is emitted when its fifteenth line is written (index 14, 29, ...).
                if (index % MaxlogEachTime == MaxlogEachTime - 1)
                {
                    traceStr.Add(sb.ToString());
                }
                index++;
            }
            // Emits the last partial batch; when the count is an exact multiple of 15 the
            // remainder is zero and nothing is added twice.
            if (index % MaxlogEachTime > 0)
            {
                traceStr.Add(sb.ToString());
            }
            foreach (var item in traceStr)
            {
                IXVEVO.Omen.Core.Common.Utilities.OMENEventSource.Log.Warn(item);
            }
        }
        /// <summary>
        /// Returns false only when the wait on FreeMem throws, since PurgeStandbyList handles its
        /// own errors.
        /// </summary>
        public static bool Boost()
        {
            bool result = false;
            try
            {
                PurgeStandbyList();
                Task t = Task.Run(() =>
                {
                    FreeMem();
                });
                // Blocks until FreeMem ends; an exception inside it surfaces here wrapped in an
                // AggregateException and is logged by the catch.
                t.Wait();
                result = true;
            }
            catch (Exception ex)
            {
                IXVEVO.Omen.Core.Common.Utilities.OMENEventSource.Log.Error("Memory Boost  API  Exception : " + ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Performs no restore step and returns true.
        /// </summary>
        public static bool Resume()
        {
            bool result = false;
            try
            {
                result = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                IXVEVO.Omen.Core.Common.Utilities.OMENEventSource.Log.Error("Memory Resume  API  Exception : " + ex.Message);
            }
            return result;
        }
    }
}
