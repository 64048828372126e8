/*
 * Immutable-after-construction description of a storage device: its model, type and capacity as
 * strings, filled by the JSON constructor.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    public class StorageInfo
    {
        [JsonProperty("model")]
        public string Model { get; private set; }

        [JsonProperty("type")]
        public string Type { get; private set; }

        [JsonProperty("capacity")]
        public string Capacity { get; private set; }

        [JsonConstructor]
        public StorageInfo(string model, string type, string capacity)
        {
            Model = model;
            Type = type;
            Capacity = capacity;
        }
    }
}
