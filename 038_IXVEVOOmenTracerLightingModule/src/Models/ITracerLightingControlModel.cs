/*
 * Declares the operations for saving and loading zone lighting data, keyed by zone, lighting mode
 * and wake or sleep state. It also declares a struct that bundles default values for each kind of
 * mode.
 */
using IXVEVO.Omen.TracerLightingModule.Enums;
using System.Collections.Generic;
using System.Windows.Media;

namespace IXVEVO.Omen.TracerLightingModule.Models
{
    public interface ITracerLightingControlModel
    {
        void SaveZoneMode(Zone ZoneToBeSave, TracerLightIngMode lightingMode, WakeSleepMode wakeOrSleep, ZoneData zoneData);
        ZoneData GetZoneMode(Zone ZoneToBeSave, TracerLightIngMode lightingMode, WakeSleepMode wakeOrSleep);
        bool IsTwoZoneSupported();
        /// <summary>
        /// The returned dictionary has one WakeSleepData per wake or sleep state, and each
        /// WakeSleepData holds the per-zone collections.
        /// </summary>
        Dictionary<WakeSleepMode, WakeSleepData> GetCacheData();
        ZoneDataCollection GetOriginZoneDataCollection(WakeSleepMode wsMode, Zone zone);
        void SetZoneData(WakeSleepMode wsMode, Zone zone);
    }

    /// <summary>
    /// Groups default values by kind: static colours, animation themes, system-vitals presets and
    /// audio colours, along with a starting mode.
    /// </summary>
    public struct TracerLightingJsonDefaultData
    {
        public TracerLightIngMode Mode;
        public List<SolidColorBrush> StaticColor;
        public List<AniThemeDefault> AnimationDefault;
        public List<SystemVitalsData> SystemVitalDefault;
        public List<SolidColorBrush> AudioColor;
    }
}
