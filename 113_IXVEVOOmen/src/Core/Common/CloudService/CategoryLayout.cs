/*
 * Category layout choices that travel through JSON as short strings instead of numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    /// <summary>
    /// StringEnumConverter uses the EnumMember values, so Layout2 serializes as "layout2".
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CategoryLayout
    {
        [EnumMember(Value = "default")]
        Default,
        [EnumMember(Value = "layout2")]
        Layout2,
        [EnumMember(Value = "layout4")]
        Layout4,
        [EnumMember(Value = "layout5")]
        Layout5
    }

}
