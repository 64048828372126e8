/*
 * One RAM module for JSON output. RamInfo parses Capacity as an int when it sums the total.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    public class RamModule
    {
        [JsonProperty("type")]
        public string Type { get; private set; }

        [JsonProperty("frequency", NullValueHandling = NullValueHandling.Ignore)]
        public string Frequency { get; private set; }

        [JsonProperty("capacity")]
        public string Capacity { get; private set; }

        public RamModule(string type, string frequency, string capacity)
        {
            Type = type;
            // Kept only when frequency collection is allowed. Otherwise it is null and left out of
            // the JSON.
            Frequency = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.RAM_MODULES_FREQUENCY) ? frequency : null;
            Capacity = capacity;
        }
    }
}
