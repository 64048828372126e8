/*
 * Immutable, serializable description of one process: its name, CPU and GPU load, and RAM, all as
 * strings. This is the element type of ISystemInfoProvider.GetCurrentProcesses.
 */
using System;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    public class ProcessInfo
    {
        [JsonProperty("name")]
        public string Name { get; }

        [JsonProperty("cpuLoad")]
        public string CpuLoad { get; }

        [JsonProperty("gpuLoad")]
        public string GpuLoad { get; }

        [JsonProperty("ram")]
        public string Ram { get; }

        [JsonConstructor]
        public ProcessInfo(string name, string cpuLoad, string gpuLoad, string ram)
        {
            Name = name;
            CpuLoad = cpuLoad;
            GpuLoad = gpuLoad;
            Ram = ram;
        }
    }
}
