/*
 * Samples Windows process and CPU statistics through NtQuerySystemInformation and keeps a per-PID
 * table of ProcessItem records between samples. The constructor reads basic system information
 * once. Each UpdateOnce refreshes the performance and per-processor counters and takes a process
 * snapshot through Utility.GetProcesses. It then drops PIDs that vanished, adds items for new PIDs
 * that pass the name, session and path filters, and computes CPU percentages for known PIDs from
 * time deltas since the previous call. Paths come from each process's NT image name, mapped to
 * drive-letter form with the prefixes from RefreshFileNamePrefixes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.ProcessMonitor
{
    /// <summary>
    /// Per-process record kept across samples; KernelTimeHistory and UserTimeHistory hold the times
    /// from the previous UpdateOnce so the next call can compute a delta.
    /// </summary>
    public class ProcessItem : ICloneable
    {
        public int RunId;
        public int Pid;
        public string CmdLine;
        public float CpuUsage;
        public string FileName;
        public FileVersionInfo VersionInfo;
        public string Name;
        public string Username;
        public string JobName;
        public string Integrity;
        public int IntegrityLevel;
        public SystemProcessInformation Process;
        public DateTime CreateTime;
        public long KernelTimeHistory;
        public long UserTimeHistory;
        public TokenElevationType ElevationType;
        public bool IsPacked;
        public bool IsPosix;
        public bool IsWow64;
        public int SessionId;
        public bool HasParent;
        public int ParentPid;

        /// <summary>
        /// MemberwiseClone is shallow, so both copies share the same VersionInfo object.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class ProcessProvider
    {
        private SystemBasicInformation _system;
        private SystemProcessorPerformanceInformation[] _processorPerfArray;
        private SystemProcessorPerformanceInformation _processorPerf;
        private SystemPerformanceInformation _performance;
        /// <summary>
        /// Replaced by a new dictionary on each UpdateOnce, but existing ProcessItem objects are
        /// reused and updated in place, so items a caller holds see later CpuUsage values.
        /// </summary>
        private Dictionary<int, ProcessItem> _ProcessItemDictionary = new Dictionary<int, ProcessItem>();
        /// <summary>
        /// Static baselines of the summed kernel, user and interrupt+idle+DPC times, shared by
        /// every instance; zero means no earlier sample, so on the first call all three deltas stay
        /// 0.
        /// </summary>
        private static long _sysKernelTimeHistory;
        private static long _sysUserTimeHistory;
        private static long _otherTimeHistory;

        public SystemBasicInformation SystemBasicInfo { get { return _system; } }
        public SystemProcessorPerformanceInformation[] ProcessorPerfArray { get { return _processorPerfArray; } }
        public SystemProcessorPerformanceInformation ProcessorPerf { get { return _processorPerf; } }
        public SystemPerformanceInformation Performance { get { return _performance; } }

        public float CurrentCpuKernelUsage { get; private set; }

        public float CurrentCpuUserUsage { get; private set; }

        public ProcessProvider()
        {
            int returnLength;

            Win32.NtQuerySystemInformation(SystemInformationClass.SystemBasicInformation, out _system,
                Marshal.SizeOf(typeof(SystemBasicInformation)), out returnLength);
            // NumberOfProcessors sizes the per-processor array, which must exist before
            // UpdateProcessorPerf writes into it.
            _processorPerfArray = new SystemProcessorPerformanceInformation[_system.NumberOfProcessors];
            UpdateProcessorPerf(_system.NumberOfProcessors);
        }

        /// <summary>
        /// Meant to be called repeatedly: a new item only records its time baseline, so its
        /// CpuUsage is first computed on the following call.
        /// </summary>
        public Dictionary<int, ProcessItem> UpdateOnce()
        {
            UpdatePerformance();
            UpdateProcessorPerf(_system.NumberOfProcessors);

            Dictionary<string, string> prefixRefresh = RefreshFileNamePrefixes();
            Dictionary<int, Utility.SystemProcess> processes = Utility.GetProcesses();

            // Starts from a copy of the previous table so that removals and additions never touch
            // _ProcessItemDictionary while its keys are being enumerated.
            Dictionary<int, ProcessItem> tempProcessItemDictionary = new Dictionary<int, ProcessItem>(_ProcessItemDictionary);

            long cpuTotalTime = 0;
            long cpuKernelTotalTime = 0;
            long cpuUserTotalTime = 0;

            // Kernel time here already excludes idle, DPC and interrupt time (taken out in
            // UpdateProcessorPerf), so the kernel, user and other deltas together make up the
            // whole elapsed processor time.
            if (_sysKernelTimeHistory != 0)
            {
                cpuKernelTotalTime = _processorPerf.KernelTime - (long)_sysKernelTimeHistory;
            }

            _sysKernelTimeHistory = _processorPerf.KernelTime;

            if (_sysUserTimeHistory != 0)
            {
                cpuUserTotalTime = _processorPerf.UserTime - (long)_sysUserTimeHistory;
            }

            _sysUserTimeHistory = _processorPerf.UserTime;

            if (_otherTimeHistory != 0)
            {
                cpuTotalTime = (_processorPerf.InterruptTime + _processorPerf.IdleTime + _processorPerf.DpcTime) - (long)_otherTimeHistory;
            }

            _otherTimeHistory = _processorPerf.InterruptTime + _processorPerf.IdleTime + _processorPerf.DpcTime;

            // PIDs missing from the fresh snapshot have exited and are dropped from the new table.
            foreach (int i in _ProcessItemDictionary.Keys)
            {
                if (!processes.ContainsKey(i))
                {
                    _ = _ProcessItemDictionary[i];
                    tempProcessItemDictionary.Remove(i);
                }
            }

            foreach (int i in processes.Keys)
            {
                SystemProcessInformation process = processes[i].Process;

                if (!_ProcessItemDictionary.ContainsKey(i))
                {
                    ProcessItem item = new ProcessItem
                    {
                        Pid = i,
                        Process = process,
                        SessionId = process.SessionId,
                        Name = processes[i].Name
                    };

                    // A new item has no FileName yet, so the path is always resolved here.
                    if (string.IsNullOrEmpty(item.FileName))
                        item.FileName = GetFileName(i, prefixRefresh);
                        
                    // Filtered processes are skipped without being stored, so they are examined
                    // again on every later call.
                    if (string.IsNullOrEmpty(item.Name) || string.IsNullOrEmpty(item.FileName) || item.SessionId == 0 || item.Name.EndsWith(".dll") || item.Name.EndsWith(".DLL") || Utility.IsSystemOrOmenProcessByName(item.Name))
                        continue;
                        
                    item.VersionInfo = FileVersionInfo.GetVersionInfo(item.FileName);
                    // Only the baseline is stored; CpuUsage stays 0 until the next call.
                    item.KernelTimeHistory = process.KernelTime;
                    item.UserTimeHistory = process.UserTime;

                    try
                    {
                        // FromFileTime throws for out-of-range values; such a process gets
                        // DateTime.MinValue instead.
                        item.CreateTime = DateTime.FromFileTime(process.CreateTime);
                    }
                    catch
                    {
                        item.CreateTime = DateTime.MinValue;
                    }

                    // A parent is kept only if its PID is in the snapshot, differs from the
                    // process's own PID, and CheckParent accepts the pair.
                    if (i > 0)
                    {
                        item.ParentPid = process.InheritedFromProcessId;
                        item.HasParent = true;

                        if (!processes.ContainsKey(item.ParentPid) || item.ParentPid == i)
                        {
                            item.HasParent = false;
                        }
                        else if (processes.ContainsKey(item.ParentPid))
                        {
                            item.HasParent = Utility.CheckParent(processes[i], processes[item.ParentPid]);
                        }
                    }

                    tempProcessItemDictionary.Add(i, item);
                }
                else
                {
                    ProcessItem item = _ProcessItemDictionary[i];
                    item.Process = process;

                    try
                    {
                        // Share of all processor time since the last call; e.g. 50 units of the
                        // process's user+kernel time against system deltas summing to 400 units
                        // gives 12.5.
                        item.CpuUsage = ((process.UserTime - item.UserTimeHistory)
                            + (process.KernelTime - item.KernelTimeHistory))
                            * 100f / (cpuTotalTime + cpuKernelTotalTime + cpuUserTotalTime);

                        // Values above 100 are scaled down by band, e.g. 150 → 75, 250 → 62.5, 450
                        // → 56.25; anything still above 100 is then clamped.
                        if (item.CpuUsage > 400)
                            item.CpuUsage /= 8;
                        else if (item.CpuUsage > 200)
                            item.CpuUsage /= 4;
                        else if (item.CpuUsage > 100)
                            item.CpuUsage /= 2;

                        if (item.CpuUsage > 100)
                            item.CpuUsage = 100;
                    }
                    catch
                    {
                        item.CpuUsage = 0;
                    }

                    // The baselines move forward so the next delta covers only the next interval.
                    item.KernelTimeHistory = process.KernelTime;
                    item.UserTimeHistory = process.UserTime;

                    if (item.FileName == null)
                        item.FileName = GetFileName(i, prefixRefresh);
                        

                    tempProcessItemDictionary.Remove(i);
                    tempProcessItemDictionary.Add(i, item);
                }
            }

            _ProcessItemDictionary = tempProcessItemDictionary;

            return _ProcessItemDictionary;
        }

        /// <summary>
        /// Opens the process with VM-read and limited query rights. It calls
        /// NtQueryInformationProcess once to learn the size and again to fill the buffer, then maps
        /// the NT path to a drive-letter path. It returns an empty string if the process can't be
        /// opened or anything throws.
        /// </summary>
        public string GetFileName(int pid, Dictionary<string, string> prefix)
        {
            int retLength;
            string fileName = string.Empty;
            string fileNameWin32 = null;

            try
            {
                IXVEVO.Omen.Core.Common.Enums.NtStatus status;

                IntPtr processHandle = Win32.OpenProcess(ProcessAccess.VmRead | ProcessAccess.QueryLimitedInformation, false, pid);
                if (processHandle.ToInt32() == 0)
                {
                    return String.Empty;
                }
                
                Win32.NtQueryInformationProcess(processHandle, ProcessInformationClass.ProcessImageFileName, IntPtr.Zero, 0, out retLength);
                IntPtr buffer = Marshal.AllocHGlobal(retLength);

                status = Win32.NtQueryInformationProcess(processHandle, ProcessInformationClass.ProcessImageFileName, buffer, retLength, out retLength);

                // NTSTATUS values at or above 0xC0000000 are errors; success and warning codes are
                // accepted.
                if ((uint)status < 0xC0000000)
                {
                    // retLength is in bytes, so halving it gives the count of UTF-16 characters.
                    fileName = Marshal.PtrToStringUni(buffer, retLength / 2);
                }

                Marshal.FreeHGlobal(buffer);

                // try win32 fileName
                fileNameWin32 = GetFileName(fileName, prefix);

                if (processHandle != IntPtr.Zero)
                {
                    Win32.CloseHandle(processHandle);
                    processHandle = IntPtr.Zero;
                }
            }
            catch
            {
                return String.Empty;
            }

            return fileNameWin32;
        }

        /// <summary>
        /// Uses the first device prefix that matches. An exact match yields just the drive, e.g.
        /// \Device\HarddiskVolume3 → C:, and a path under it becomes C:\ plus the rest with
        /// trailing nulls trimmed. With no match the result is empty.
        /// </summary>
        public static string GetFileName(string fileName, Dictionary<string, string> prefix)
        {
            string win32FileName = string.Empty;

            if (string.IsNullOrEmpty(fileName))
                return String.Empty;

            try
            {
                foreach (var item in prefix)
                {
                    if (fileName == item.Key)
                    {
                        win32FileName = item.Value;
                        break;
                    }
                    else if (fileName.Contains($"{item.Key}\\"))
                    {
                        win32FileName = item.Value + "\\" + fileName.Substring(fileName.IndexOf(item.Key) + item.Key.Length + 1).TrimEnd('\0');
                        break;
                    }
                }
            }
            catch
            {
                win32FileName = String.Empty;
            }

            return win32FileName;
        }

        /// <summary>
        /// Builds a device-name → drive map for A: through Z:, with letters that have no mapping
        /// skipped.
        /// </summary>
        public static Dictionary<string, string> RefreshFileNamePrefixes()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            for (char c = 'A'; c <= 'Z'; c++)
            {
                // 0x400 bytes hold the 0x200 UTF-16 characters QueryDosDevice is allowed to write.
                IntPtr ptr = Marshal.AllocHGlobal(0x400);
                int returnLength = Win32.QueryDosDevice(c + ":", ptr, 0x200);
                // The result is a multi-string; subtracting 2 drops the two closing nulls, keeping
                // the first target name when there is a single target.
                if (returnLength > 2)
                {
                    result.Add(Marshal.PtrToStringUni(new IntPtr(ptr.ToInt64()), returnLength - 2), c + ":");
                }

                Marshal.FreeHGlobal(ptr);
            }

            return result;
        }

        public void UpdatePerformance()
        {
            int returnLength;

            Win32.NtQuerySystemInformation(SystemInformationClass.SystemPerformanceInformation, out _performance,
                            Marshal.SizeOf(typeof(SystemPerformanceInformation)), out returnLength);
        }

        /// <summary>
        /// Reads one entry per processor into a contiguous buffer and walks it by struct size. Each
        /// entry is stored in the array and its fields are added into _processorPerf. On a nonzero
        /// status the total stays zero and the array keeps its earlier entries.
        /// </summary>
        public void UpdateProcessorPerf(int NumberOfProcessors)
        {
            int returnLength;
            int size = NumberOfProcessors * Marshal.SizeOf(typeof(SystemProcessorPerformanceInformation));
            IntPtr data = Marshal.AllocHGlobal(size);
            Enums.NtStatus result = Win32.NtQuerySystemInformation(SystemInformationClass.SystemProcessorPerformanceInformation, data, size, out returnLength);

            // Reset so that the totals are summed from zero on every call.
            _processorPerf = new SystemProcessorPerformanceInformation();

            if ((uint)result == 0)
            {
                long i = 0;

                for (uint e = 0; e < NumberOfProcessors; e++)
                {

                    SystemProcessorPerformanceInformation p =
                            (SystemProcessorPerformanceInformation)Marshal.PtrToStructure(
                            new IntPtr(data.ToInt64() + i), typeof(SystemProcessorPerformanceInformation));

                    // Removes idle, DPC and interrupt time from the reported kernel time; e.g.
                    // kernel 1000, idle 700, DPC 20 and interrupt 30 leave 250.
                    p.KernelTime -= p.IdleTime + p.DpcTime + p.InterruptTime;
                    _processorPerf.DpcTime += p.DpcTime;
                    _processorPerf.IdleTime += p.IdleTime;
                    _processorPerf.InterruptCount += p.InterruptCount;
                    _processorPerf.InterruptTime += p.InterruptTime;
                    _processorPerf.KernelTime += p.KernelTime;
                    _processorPerf.UserTime += p.UserTime;
                    _processorPerfArray[e] = p;

                    i += Marshal.SizeOf(typeof(SystemProcessorPerformanceInformation));
                }
            }

            Marshal.FreeHGlobal(data);
        }
    }
}
