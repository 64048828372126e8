/*
 * Reads layout enum values through the standard string-enum conversion and returns
 * CategoryLayout.Default when that conversion fails. An unrecognised layout value therefore does
 * not abort deserialising the surrounding object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    public class CategoryLayoutTypeEnumConverter : StringEnumConverter
    {
        public CategoryLayout DefaultValue { get; set; }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                var result = base.ReadJson(reader, objectType, existingValue, serializer);
                return result;
            }
            catch (JsonSerializationException)
            {
                return CategoryLayout.Default;
            }
        }
    }
}
