/*
 * One real-time performance sample. Time, process name and FPS are always recorded. Every other
 * metric is stored only if GamePerfDataHelper.CanCollect allows its key. Blocked metrics stay null
 * and are omitted from JSON.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    public class RealtimePerfInfo
    {
        [JsonProperty("fps")]
        public int Fps { get; private set; }

        [JsonProperty("process")]
        public string ProcessName { get; private set; }

        [JsonProperty("cpuLoad", NullValueHandling = NullValueHandling.Ignore)]
        public int? CpuLoad { get; private set; }

        [JsonProperty("cpuTemp", NullValueHandling = NullValueHandling.Ignore)]
        public int? CpuTempCelsius { get; private set; }

        [JsonProperty("gpuLoad", NullValueHandling = NullValueHandling.Ignore)]
        public int? GpuLoad { get; private set; }

        [JsonProperty("gpuTemp", NullValueHandling = NullValueHandling.Ignore)]
        public int? GpuTempCelsius { get; private set; }

        [JsonProperty("ramUtil", NullValueHandling = NullValueHandling.Ignore)]
        public int? RamUtil { get; private set; }

        [JsonProperty("netUp", NullValueHandling = NullValueHandling.Ignore)]
        public double? NetUploadMbps { get; private set; }

        [JsonProperty("netDown", NullValueHandling = NullValueHandling.Ignore)]
        public double? NetDownloadMbps { get; private set; }

        [JsonProperty("time")]
        public string Time { get; private set; }

        /// <summary>
        /// Callers pass every metric as a plain value, and the filtering happens here, so a blocked
        /// metric cannot reach the output even when a value was measured.
        /// </summary>
        public RealtimePerfInfo(string time,
                                string process,
                                int fps,
                                int cpuLoad,
                                int cpuTempCelsius,
                                int gpuLoad,
                                int gpuTempCelsius,
                                int ramUtil,
                                double netUploadMbps,
                                double netDownloadMbps)
        {
            Time = time;
            ProcessName = process;
            // Fps is a non-nullable int with no filter, so it is always serialized.
            Fps = fps;

            if (GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.GAMEDATA_CPU_LOAD))
            {
                CpuLoad = cpuLoad;
            }

            if (GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.GAMEDATA_CPU_TEMP))
            {
                CpuTempCelsius = cpuTempCelsius;
            }

            if (GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.GAMEDATA_GPU_LOAD))
            {
                GpuLoad = gpuLoad;
            }

            if (GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.GAMEDATA_GPU_TEMP))
            {
                GpuTempCelsius = gpuTempCelsius;
            }

            if (GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.GAMEDATA_RAM_UTIL))
            {
                RamUtil = ramUtil;
            }

            if (GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.GAMEDATA_NET_UPLOAD_MBPS))
            {
                // Rounds to two decimals with Math.Round's default to-even midpoint rule, so
                // 12.3456 becomes 12.35.
                NetUploadMbps = Math.Round(netUploadMbps, 2);
            }

            if (GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.GAMEDATA_NET_DOWNLOAD_MBPS))
            {
                NetDownloadMbps = Math.Round(netDownloadMbps, 2);
            }
        }
    }
}
