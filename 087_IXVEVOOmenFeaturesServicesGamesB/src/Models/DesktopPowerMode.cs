/*
 * Reports, as "True"/"False" strings, which of three power tiers a PerformanceMode belongs to.
 */
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    public class DesktopPowerMode
    {
        [JsonProperty("extreme")]
        public string Extreme { get; set; }

        [JsonProperty("performance")]
        public string Performance { get; set; }

        [JsonProperty("balanced")]
        public string Balanced { get; set; }

        [JsonConstructor]
        public DesktopPowerMode(string extreme, string performance, string balanced)
        {
            Extreme = extreme;
            Performance = performance;
            Balanced = balanced;
        }

        /// <summary>
        /// The three groups share no member, so at most one flag is "True", and a mode in none of
        /// them leaves all three "False". Performance and UltraPerformance count as extreme, the
        /// PeakPerformance variants as performance, and the default and battery variants as
        /// balanced. For example, PeakPerformanceManual gives Performance "True".
        /// </summary>
        public DesktopPowerMode(PerformanceMode mode)
        {
            Extreme = (mode.Equals(PerformanceMode.Performance) || mode.Equals(PerformanceMode.UltraPerformance)).ToString();
            Performance = (mode.Equals(PerformanceMode.PeakPerformance) || mode.Equals(PerformanceMode.PeakPerformanceNoECpl) || mode.Equals(PerformanceMode.PeakPerformanceManual) || mode.Equals(PerformanceMode.PeakPerformanceManualNoECpl)).ToString();
            Balanced = (mode.Equals(PerformanceMode.Default) || mode.Equals(PerformanceMode.DefautNoECPL) || mode.Equals(PerformanceMode.DefautManual) || mode.Equals(PerformanceMode.DefautManualNoECPL) || mode.Equals(PerformanceMode.Battery) || mode.Equals(PerformanceMode.BatteryWeakECPL)).ToString();
        }
    }
}
