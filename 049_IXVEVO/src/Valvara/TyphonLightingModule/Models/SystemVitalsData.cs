using IXVEVO.Valvara.TyphonLightingModule.Enums;

namespace IXVEVO.Valvara.TyphonLightingModule.Models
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
