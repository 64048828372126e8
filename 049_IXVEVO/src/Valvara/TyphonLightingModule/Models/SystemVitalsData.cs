/*
 * Pairs a zone's metric with its preset; saved per zone as SysMon/SysMonPre registry values.
 */
using IXVEVO.Omen.TyphonLightingModule.Enums;

namespace IXVEVO.Omen.TyphonLightingModule.Models
{
    /// <summary>
    /// WMI形式的System Vitals Data
    /// </summary>
    public struct SystemVitalsData
    {
        public SystemVitals Mode;
        public SystemVitalsPreset Preset;
    }
}
