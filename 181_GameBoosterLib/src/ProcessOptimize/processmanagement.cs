/*
 * Holds the process lists that the boosters consult and keeps their live process tables current.
 * One shared instance creates four ProcessDataControl objects: three loaded from configured paths,
 * and the game list from a name alone. It keeps them in _cache so UpdateProcessTable can rebuild
 * every table in one pass. UpdateTargetList replaces a list's contents, either from strings or
 * from a JSON array of strings. SpecialData pairs a file name with a process id.
 */
using GameBoosterLib.ProcessOptimize;
using IXVEVO.Omen.Core.Common.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GameBoosterLib.ProcessOptimize
{
    public class ProcessManagement
    {
        /// <summary>
        /// This order is the order in which UpdateProcessTable rebuilds: black list, GPU priority
        /// list, system list, then game list.
        /// </summary>
        private List<ProcessDataControl> _cache;

        public ProcessDataControl SystemWhiteList { get; set; }
        public ProcessDataControl GameWhiteList { get; set; }
        public ProcessDataControl ProcessBlackList { get; set; }
        public ProcessDataControl GPUPriorityWhiteList { get; set; }

        public List<ProcessDataControl> Cache { get { return this._cache; } }
        static ProcessManagement _instance;

        public static ProcessManagement Instance
        {
            get
            {

                if (_instance == null)
                {
                    _instance = new ProcessManagement();
                }
                return _instance;
            }
        }

        public ProcessManagement()
        {
            ProcessBlackList = new ProcessDataControl("ProcessBlackList", ProcessApiConsts.ProcessBlackListPath);
            GPUPriorityWhiteList = new ProcessDataControl("GPUPriorityWhiteList", ProcessApiConsts.GPUPriorityWhiteListPath);
            SystemWhiteList = new ProcessDataControl("SystemWhiteList", ProcessApiConsts.SystemProcessWhiteListPath);
            GameWhiteList = new ProcessDataControl("GameWhiteList");
            _cache = new List<ProcessDataControl>();
            _cache.Add(ProcessBlackList);
            _cache.Add(GPUPriorityWhiteList);
            _cache.Add(SystemWhiteList);
            _cache.Add(GameWhiteList);
        }

        public void UpdateTargetList(ProcessDataControl target, List<string> datas)
        {
            if (target == null) { OMENEventSource.Log.Error("ProcessManagement : target object == NULL UpdateTargetList fail"); return; }
            target.UpdateData(datas);

        }

        /// <summary>
        /// The ToString of param must yield a JSON string array such as ["a.exe","b.exe"]. A null
        /// target or param is only logged, and a parse failure is caught and logged without
        /// touching the list.
        /// </summary>
        public void UpdateTargetList(ProcessDataControl target, object param)
        {
            try
            {
                if (target == null) { OMENEventSource.Log.Error("ProcessManagement : target object == NULL UpdateTargetList fail"); return; }
                if (param == null)
                {
                    OMENEventSource.Log.Error("SystemAPI UpdateWhiteList param == NULL");
                    return;
                }
                var data = JsonConvert.DeserializeObject<List<string>>(param.ToString());
                target.UpdateData(data);
            }
            catch (Exception ex) { OMENEventSource.Log.Error("ProcessManagement : target UpdateTargetList fail " + ex.ToString()); }
        }
        public void UpdateProcessTable()
        {
            Stopwatch sw = new Stopwatch();
            List<string> logList = new List<string>();
            sw.Start();
            // The stopwatch times the rebuild of all four tables together.
            _cache.ForEach(x => { x.ReBuildProcessTable(); logList.Add(x.Name + " list:" + x.List.Count + " \t has " + x.ProcessTable.Count + " active process"); });
            sw.Stop();
            OMENEventSource.Log.Info($"ProcessManagement : UpdateProcessTable done {sw.ElapsedMilliseconds}ms");
        }
    }

    public class SpecialData
    {
        [JsonProperty("FileName")]
        public string FileName { get; set; }
        /// <summary>
        /// Starts at -1 unless it is set or deserialized.
        /// </summary>
        public int PID { get; set; } = -1;
    }
}
