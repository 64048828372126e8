using IXVEVO.Omen.TuringLightingModule.Enum;
using System;

namespace IXVEVO.Omen.TuringLightingModule.Models
{
    /// <summary>
    /// System Vital data schema.
    /// </summary>
    public class SystemVitalsData : ICloneable
    {
        /// <summary>
        /// Represents the preset value of system vitals animation.
        /// </summary>
        public SystemVitalsPreset Preset { get; set; }

        /// <summary>
        /// Represents the mode of the system vitals.
        /// </summary>
        public SystemVitals Mode { get; set; }

        /// <summary>
        /// Overload to detect whether the target has the same content with instance.
        /// </summary>
        public bool ContentEquals(SystemVitalsData target)
        {
            // Both fields are enum values, so comparing them by value covers the whole content.
            return (Preset == target.Preset) && (Mode == target.Mode);
        }

        /// <inheritdoc/>
        public object Clone()
        {
            // A memberwise copy is a full copy here, because both properties are enums.
            var clone = new SystemVitalsData
            {
                Preset = Preset,
                Mode = Mode,
            };

            return clone;
        }
    }
}
