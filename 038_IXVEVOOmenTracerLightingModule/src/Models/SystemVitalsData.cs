/*
 * Pairs a gradient preset with the system metric it shows. Clone copies both enum fields into a
 * new instance.
 */
using System;
using IXVEVO.Omen.TracerLightingModule.Enums;

namespace IXVEVO.Omen.TracerLightingModule.Models
{
    public class SystemVitalsData : ICloneable
    {
        public SystemVitalsPreset Preset;
        public SystemVitals Mode;

        public object Clone()
        {
            return new SystemVitalsData()
            {
                Preset = this.Preset,
                Mode = this.Mode,
            };
        }
    }
}
