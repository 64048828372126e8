/*
 * Wraps one background process name, serialized as name and set only through the constructor that
 * Json.NET also calls.
 */
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [System.Serializable]
    public class ClosedBackgroundProcess
    {
        [JsonProperty("name")]
        public string Name { get; private set; }


        [JsonConstructor]
        public ClosedBackgroundProcess(string name)
        {
            Name = name;
        }
    }
}
