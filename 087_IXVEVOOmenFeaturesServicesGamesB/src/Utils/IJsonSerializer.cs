/*
 * Writes an object as JSON to a Newtonsoft JsonWriter that the caller supplies.
 */
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    public interface IJsonSerializer
    {
        void Serialize(JsonWriter jsonWriter, object value);
    }
}
