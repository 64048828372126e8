using System;

namespace IXVEVO.Omen.Core.Common.Models
{
    /// <summary>
    /// The AUTO_LAUNCH config entry: the thresholds that must be reached before auto launch.
    /// </summary>
    public class AutoLaunchData
    {
        public int MinimumSystemBoots { get; set; }

        public int MinimumDaysSinceFirstSystemBoot { get; set; }

        public TimeSpan MinimumTimeSpanFromFirstSystemBoot { get; set; }
    }
}
