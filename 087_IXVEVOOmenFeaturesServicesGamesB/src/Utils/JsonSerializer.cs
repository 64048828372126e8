/*
 * Writes any object to the given writer using a fresh default Newtonsoft serializer each call.
 */
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils;

internal class JsonSerializer : IJsonSerializer
{
    public void Serialize(JsonWriter jsonWriter, object value)
    {
        new Newtonsoft.Json.JsonSerializer().Serialize(jsonWriter, value);
    }
}
