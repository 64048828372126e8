/*
 * Maps between null and the empty string for JSON strings: HandleNull lets Write see null values
 * and write them as "", while Read turns "" back into null.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc
{
    public class NullToEmptyStringConverter : JsonConverter<string>
    {
        public override bool HandleNull => true;

        public override bool CanConvert(Type typeToConvert)
        {
            return typeToConvert == typeof(string);
        }

        public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            string value = reader.GetString();
            // A JSON null read here stays null, so both null and "" read back as null.
            return value == "" ? null : value;
        }

        public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value ?? "");
        }
    }
}
