/*
 * Holds mouse acceleration and precision pointer settings. JsonProperty pins the JSON names to
 * these exact strings.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Structs
{
    using Enums;
    using Newtonsoft.Json;


    public class MouseMotionData
    {
        [JsonProperty(PropertyName = "AccelerationValue")]
        public uint AccelerationValue { get; set; }

        [JsonProperty(PropertyName = "PrecisionPointer")]
        public bool PrecisionPointer { get; set; }
    }
}
