// Stands in for Utf8Json.JsonSerializer (Utf8Json package). Deserializes UTF-8 JSON bytes with
// System.Text.Json: public properties and fields, names matched exactly, enums by name or number.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Utf8Json
{
    public static class JsonSerializer
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() }
        };

        public static T Deserialize<T>(byte[] bytes)
        {
            return System.Text.Json.JsonSerializer.Deserialize<T>(bytes, Options);
        }
    }
}
