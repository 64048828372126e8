/*
 * Metrics a zone can display; StringEnumConverter makes Json.NET read and write them by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IXVEVO.Omen.TyphonLightingModule.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SystemVitals
    {
        //System usage
        CpuUtilization = 0,
        GpuUtilization,

        //Temperature
        CpuTemperature,
        GpuTemperature,
    }
}
