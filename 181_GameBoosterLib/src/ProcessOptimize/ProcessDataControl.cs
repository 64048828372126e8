using IXVEVO.Omen.Core.Common.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace GameBoosterLib.ProcessOptimize
{
    /// <summary>
    /// One named list of process names and the table of running processes that match it, keyed
    /// by process id. A list given a file path starts with the names stored there as a JSON array.
    /// </summary>
    public class ProcessDataControl
    {
        private readonly object _lock = new object();

        public string Name { get; private set; }
        public List<string> List { get; private set; } = new List<string>();
        public Dictionary<int, Process> ProcessTable { get; private set; } = new Dictionary<int, Process>();

        public ProcessDataControl(string name, string path = null)
        {
            Name = name;
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                try
                {
                    UpdateData(JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(path)));
                }
                catch (Exception ex) { OMENEventSource.Log.Error("ProcessDataControl : " + name + " load fail " + ex.Message); }
            }
        }

        public void UpdateData(List<string> datas)
        {
            lock (_lock)
            {
                List = (datas ?? new List<string>()).Select(ToProcessName).Where(x => x.Length > 0).Distinct().ToList();
            }
        }

        public void UpdateData(string data)
        {
            lock (_lock)
            {
                var name = ToProcessName(data);
                if (name.Length > 0 && !List.Contains(name)) List.Add(name);
            }
        }

        public void RemoveData(string data)
        {
            lock (_lock)
            {
                List.Remove(ToProcessName(data));
            }
        }

        public void ReBuildProcessTable()
        {
            var table = new Dictionary<int, Process>();
            List<string> names;
            lock (_lock) { names = new List<string>(List); }
            foreach (var p in Process.GetProcesses())
            {
                if (names.Contains(p.ProcessName.ToLowerInvariant())) table[p.Id] = p;
                else p.Dispose();
            }
            ProcessTable = table;
        }

        // "Game.EXE" and "game" name the same process.
        private static string ToProcessName(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return string.Empty;
            name = Path.GetFileName(name.Trim()).ToLowerInvariant();
            return name.EndsWith(".exe") ? name.Substring(0, name.Length - 4) : name;
        }
    }
}
