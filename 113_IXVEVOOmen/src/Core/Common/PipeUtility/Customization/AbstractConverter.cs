/*
 * Json.NET converter that reads a value declared as the abstract type into a chosen concrete type.
 * CanConvert claims only values declared exactly as TAbstract, ReadJson deserializes them as
 * TReal, and WriteJson hands the value back to the serializer.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Core.Common.PipeUtility.Customization
{
    public class AbstractConverter<TReal, TAbstract> : JsonConverter where TReal : TAbstract
    {
        public override bool CanConvert(Type objectType)
        {
            // Exact type match only: TReal and other subclasses of TAbstract are not claimed by
            // this converter.
            return objectType == typeof(TAbstract);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return serializer.Deserialize<TReal>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
