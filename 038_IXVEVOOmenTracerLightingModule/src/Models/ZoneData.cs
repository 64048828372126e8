/*
 * Holds the settings one zone has for one lighting mode and wake or sleep state: brushes,
 * animation info, system-vitals choice and audio pulse band. Clone deep-copies the nested objects
 * so edits to a copy do not reach the source.
 */
using System;
using IXVEVO.Omen.TracerLightingModule.Enums;
using System.Collections.Generic;
using System.Windows.Media;

namespace IXVEVO.Omen.TracerLightingModule.Models
{
    public class ZoneData : ICloneable
    {
        public Zone ZoneInfo { get; set; }
        public TracerLightIngMode LightingMode { get; set; }
        /// <summary>
        /// The three reference properties below are initialised inline, so a new ZoneData never
        /// starts with them null.
        /// </summary>
        public List<SolidColorBrush> Brushs { get; set; } = new List<SolidColorBrush>();
        public AnimationModeZoneInfo AniModeInfo { get; set; } = new AnimationModeZoneInfo();
        public SystemVitalsData SysVitalData { get; set; } = new SystemVitalsData();
        public WakeSleepMode WakeOrSleep { get; set; }
        public AudioPulse AudioPulseSetting { get; set; }

        /// <summary>
        /// Clone calls Clone on AniModeInfo and SysVitalData, so it throws if either has been set
        /// to null.
        /// </summary>
        public object Clone()
        {
            var newObj = new ZoneData()
            {
                AniModeInfo = this.AniModeInfo.Clone() as AnimationModeZoneInfo,
                SysVitalData = this.SysVitalData.Clone() as SystemVitalsData,
                ZoneInfo = this.ZoneInfo,
                LightingMode = this.LightingMode,
                WakeOrSleep = this.WakeOrSleep,
                AudioPulseSetting = this.AudioPulseSetting,
            };
            // The list itself is new, but each brush object is shared with the source. A brush
            // that is not frozen and is changed later shows the change in both copies.
            foreach (var item in Brushs)
            {
                newObj.Brushs.Add(item);
            }
            return newObj;
        }
    }
}
