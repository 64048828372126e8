/*
 * Estimates per-process CPU, GPU and memory use as a list of ProcessInfo. GetRunningProcesses
 * samples system-wide and per-process CPU times, keeping earlier readings in the history fields
 * and in _currentProcesses keyed by PID, and derives each process's CPU share from the difference
 * between two samples. GetCurrentProcesses therefore samples twice, 300 ms apart, then queries GPU
 * usage for every process concurrently and formats all figures as invariant-culture strings.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.ProcessMonitor;
using IXVEVO.Omen.Features.Services.Games.Background.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    internal class AiProcessProvider : ProcessProvider
    {
        // System-wide Stats
        private long _sysKernelTimeHistory = 0;
        /// <summary>
        /// Each history field holds the previous system total; zero means no earlier sample, so
        /// that first delta is taken as zero.
        /// </summary>
        private long _sysUserTimeHistory = 0;
        private long _otherTimeHistory = 0;

        private const int BYTES_PER_MIB = 1048576;
        private const int DELAY_BETWEEN_UPDATES = 300; //ms
        private Dictionary<int, ProcessItem> _currentProcesses = new Dictionary<int, ProcessItem>();


        public AiProcessProvider()
        {
        }

        public async Task<List<ProcessInfo>> GetCurrentProcesses()
        {
            OMENEventSource.Log.Info("GetCurrentProcesses");
            //we need a couple of runs before we can report CPU usage of processes
            GetRunningProcesses();
            // The pause gives the second sample a real time window; a process first seen in the
            // second sample has no CPU figure computed yet.
            await Task.Delay(DELAY_BETWEEN_UPDATES);
            GetRunningProcesses();

            OMENEventSource.Log.Info("GetCurrentProcesses done");
            var processList = await Task.WhenAll(_currentProcesses.Values.Select(async item =>
            {
                var name = Path.GetFileNameWithoutExtension(item.Name);
                // Negative usage is clamped to 0 and shown with two decimals, e.g. 12.3456 becomes
                // "12.35".
                var cpu = Math.Max(0.0f, item.CpuUsage).ToString("N2", CultureInfo.InvariantCulture);

                var gpu = await GPUUsageProvider.GetGPUUsageByProcessID(((int)item.Pid).ToString());
                var sGpu = gpu.ToString("N2", CultureInfo.InvariantCulture);

                // Integer division truncates to whole MiB, e.g. 52,428,800 bytes gives "50"; N0
                // adds separators, as in "2,048".
                var memory = ((ulong)item.Process.VirtualMemoryCounters.WorkingSetSize / BYTES_PER_MIB).ToString("N0", CultureInfo.InvariantCulture);


                var processInfo = new ProcessInfo(
                     name: name,
                     cpuLoad: cpu,
                     gpuLoad: sGpu,
                     ram: memory
                 );
                return processInfo;
            }));

            return processList.ToList();
        }

        private void GetRunningProcesses()
        {
            OMENEventSource.Log.Info("ProcessProvider: Getting running processes");
            UpdatePerformance();
            UpdateProcessorPerf((int)SystemBasicInfo.NumberOfProcessors);

            var procs = IXVEVO.Omen.Core.Common.Utilities.ProcessMonitor.Utility.GetProcesses();
            // Changes go to a copy assigned at the end, so an exception mid-sample leaves the
            // stored dictionary as it was.
            var newProcesses = new Dictionary<int, ProcessItem>(_currentProcesses);

            long sysKernelTime = 0;
            long sysUserTime = 0;
            long otherTime = 0;

            //collect current system performance to update the running processes
            if (_sysKernelTimeHistory != 0)
                sysKernelTime = ProcessorPerf.KernelTime - _sysKernelTimeHistory;
            _sysKernelTimeHistory = ProcessorPerf.KernelTime;
            if (_sysUserTimeHistory != 0)
                sysUserTime = ProcessorPerf.UserTime - _sysUserTimeHistory;
            _sysUserTimeHistory = ProcessorPerf.UserTime;
            // Other time adds interrupt, idle and DPC time, so the denominator covers all
            // processor time in the window.
            if (_otherTimeHistory != 0)
                otherTime = ProcessorPerf.InterruptTime + ProcessorPerf.IdleTime + ProcessorPerf.DpcTime - _otherTimeHistory;
            _otherTimeHistory = ProcessorPerf.InterruptTime + ProcessorPerf.IdleTime + ProcessorPerf.DpcTime;

            // Drops PIDs no longer running; ToList takes the keys first so removal does not alter
            // the dictionary during enumeration.
            newProcesses.Keys.Where(pid => !procs.ContainsKey(pid)).ToList().ForEach(pid => newProcesses.Remove(pid));

            foreach (var pid in procs.Keys)
            {
                var process = procs[pid].Process;
                if (string.IsNullOrEmpty(procs[pid].Name))
                    continue;

                if (!newProcesses.ContainsKey(pid))
                {
                    var pi = new ProcessItem();
                    pi.Pid = pid;
                    pi.Process = process;
                    pi.SessionId = process.SessionId;
                    pi.Name = procs[pid].Name;
                    // A new process only records baseline times; its CPU usage is computed from
                    // the next sample on.
                    pi.KernelTimeHistory = process.KernelTime;
                    pi.UserTimeHistory = process.UserTime;
                    newProcesses.Add(pid, pi);
                }
                else
                {
                    var pi = newProcesses[pid];
                    pi.Process = process;
                    // Any exception in the calculation sets usage to 0 for this sample.
                    try
                    {
                        // Percentage of all processor time the process used since the last sample;
                        // e.g. 30 units of process time over 200 units of system time gives 15.
                        pi.CpuUsage = ((process.UserTime - pi.UserTimeHistory) + (process.KernelTime - pi.KernelTimeHistory)) * 100.0f / (sysKernelTime + sysUserTime + otherTime);
                        // Values past 100 are divided by 2, 4 or 8 by range, e.g. 480 becomes 60
                        // and 150 becomes 75, then anything still above 100 is capped.
                        if (pi.CpuUsage > 400.0f)
                            pi.CpuUsage = pi.CpuUsage / 8;
                        else if (pi.CpuUsage > 200.0f)
                            pi.CpuUsage = pi.CpuUsage / 4;
                        else if (pi.CpuUsage > 100.0f)
                            pi.CpuUsage = pi.CpuUsage / 2;

                        if (pi.CpuUsage > 100.0f)
                            pi.CpuUsage = 100.0f;
                    }
                    catch { pi.CpuUsage = 0.0f; }
                    // Baselines advance whether or not the calculation succeeded.
                    pi.KernelTimeHistory = process.KernelTime;
                    pi.UserTimeHistory = process.UserTime;
                }
            }

            _currentProcesses = newProcesses;
        }
    }
}
