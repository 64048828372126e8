/*
 * Kinds of overclocking preset; Json.NET reads and writes each value as its name, not as a number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IXVEVO.Omen.AutoOverclockingModule.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AutoOverclockingPresetType
    {
        Default,
        Custom,
        Intelligent,
        Intelligent_High_Benchmark,
        Intelligent_High_Frequency
    }
}
