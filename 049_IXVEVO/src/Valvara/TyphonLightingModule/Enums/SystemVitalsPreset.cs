/*
 * Byte-backed presets numbered from one; Json.NET serializes them by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IXVEVO.Omen.TyphonLightingModule.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SystemVitalsPreset : byte
    {
        Preset1 = 1,
        Preset2,
        Preset3,
        Preset4,
        Preset5
    }
}
