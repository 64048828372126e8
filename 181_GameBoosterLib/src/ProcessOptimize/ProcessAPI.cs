using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace GameBoosterLib.ProcessOptimize
{
    /// <summary>
    /// Suspends the processes the profile names while boosted and resumes them afterwards.
    /// Processes of the system and game white lists, of the black list, and this process itself
    /// are never touched.
    /// </summary>
    public static class ProcessAPI
    {
        [DllImport("ntdll.dll")]
        private static extern int NtSuspendProcess(IntPtr processHandle);

        [DllImport("ntdll.dll")]
        private static extern int NtResumeProcess(IntPtr processHandle);

        private static List<string> _profileProcesses = new List<string>();

        /// <summary>
        /// The processes suspended by the last Boost, by process id.
        /// </summary>
        public static Dictionary<int, ProcessDataLight> BoostedProcessTable { get; private set; } = new Dictionary<int, ProcessDataLight>();

        public static List<ProcessData> GetProcess2(SessionFilter filter)
        {
            var result = new List<ProcessData>();
            foreach (var process in Process.GetProcesses())
            {
                try
                {
                    if (filter != SessionFilter.All && process.SessionId != (int)filter)
                        continue;
                    if (IsProtected(process))
                        continue;
                    result.Add(new ProcessData(process));
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("ProcessAPI GetProcess2 " + ex.Message);
                }
            }
            return result;
        }

        public static void DoProfileChanged(List<string> processNames)
        {
            _profileProcesses = processNames ?? new List<string>();
        }

        public static bool Boost(List<string> processNames, StringBuilder sb)
        {
            var names = new HashSet<string>((processNames ?? _profileProcesses).Select(x => x.ToLowerInvariant()));
            ProcessManagement.Instance.UpdateProcessTable();
            foreach (var process in Process.GetProcesses())
            {
                if (!names.Contains(process.ProcessName.ToLowerInvariant()) || IsProtected(process) || BoostedProcessTable.ContainsKey(process.Id))
                    continue;
                try
                {
                    var data = new ProcessData(process).GetSerializableData();
                    if (NtSuspendProcess(process.Handle) == 0)
                    {
                        BoostedProcessTable[process.Id] = data;
                        sb?.AppendLine($" | suspend {process.ProcessName} {process.Id}");
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("ProcessAPI Boost " + process.ProcessName + " " + ex.Message);
                }
            }
            return true;
        }

        public static bool Resume(StringBuilder sb)
        {
            foreach (var pid in BoostedProcessTable.Keys.ToList())
            {
                try
                {
                    using (var process = Process.GetProcessById(pid))
                    {
                        NtResumeProcess(process.Handle);
                        sb?.AppendLine($" | resume {process.ProcessName} {pid}");
                    }
                }
                catch (Exception ex)
                {
                    // The process ended while suspended.
                    OMENEventSource.Log.Error("ProcessAPI Resume " + pid + " " + ex.Message);
                }
                BoostedProcessTable.Remove(pid);
            }
            return true;
        }

        private static bool IsProtected(Process process)
        {
            var management = ProcessManagement.Instance;
            string name = process.ProcessName.ToLowerInvariant();
            return process.Id == Environment.ProcessId
                || management.SystemWhiteList.ProcessTable.ContainsKey(process.Id)
                || management.GameWhiteList.ProcessTable.ContainsKey(process.Id)
                || management.SystemWhiteList.List.Contains(name)
                || management.GameWhiteList.List.Contains(name)
                || management.ProcessBlackList.List.Contains(name);
        }
    }
}
