/*
 * Holds one zone's lighting settings and copies them. ZoneData.Clone copies the enum values, calls
 * Clone on the nested AnimationModeZoneInfo and SystemVitalsData, and builds a new brush list.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace IXVEVO.Omen.Background.TracerLightingBg
{
    public class ZoneData : ICloneable
    {
        public Zone ZoneInfo { get; set; }
        public TracerLightIngMode LightingMode { get; set; }
        public WakeSleepMode WakeOrSleep { get; set; }
        public AudioPulse AudioPulseSetting { get; set; }
        public List<SolidColorBrush> Brushs { get; set; }
        public AnimationModeZoneInfo AniModeInfo { get; set; }
        public SystemVitalsData SysVitalData { get; set; }
        public object Clone()
        {
            // AniModeInfo, SysVitalData and Brushs must all be non-null, or Clone throws a
            // NullReferenceException.
            var result = new ZoneData
            {
                AniModeInfo = AniModeInfo.Clone() as AnimationModeZoneInfo,
                SysVitalData = SysVitalData.Clone() as SystemVitalsData,
                ZoneInfo = ZoneInfo,
                LightingMode = LightingMode,
                WakeOrSleep = WakeOrSleep,
                AudioPulseSetting = AudioPulseSetting,
                Brushs = new List<SolidColorBrush>(),
            };

            // Only the list is new. The same brush objects are added to it, so a change to a
            // shared brush shows in both the source and the clone.
            foreach (SolidColorBrush brush in Brushs)
            {
                result.Brushs.Add(brush);
            }
            return result;
        }
    }
    public class AnimationModeZoneInfo : ICloneable
    {
        public KeyboardLightingConsts.KbColorScheme Scheme { get; set; }
        public KeyboardLightingConsts.KbThemes Theme { get; set; }
        public KeyboardLightingConsts.LedRunSpeed LedSpeed { get; set; }

        public object Clone()
        {
            return new AnimationModeZoneInfo
            {
                Scheme = Scheme,
                Theme = Theme,
                LedSpeed = LedSpeed
            };
        }
    }
    public class SystemVitalsData : ICloneable
    {
        /// <summary>
        /// These are public fields, not properties. An unset instance has Preset None and Mode
        /// CpuUtilization.
        /// </summary>
        public SystemVitalsPreset Preset;
        public SystemVitals Mode;

        public object Clone()
        {
            return new SystemVitalsData
            {
                Preset = Preset,
                Mode = Mode,
            };
        }
    }
}
