/*
 * JSON shapes for the boosted-games response that BoostedGamesHelper reads: a header with the
 * event date, the boosted-game total and the run timestamp, plus a ranked list of games. The types
 * are marked Serializable so the model can be stored in the cache.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    [Serializable]
    public class BoostedGamesModel
    {
        [JsonProperty("baseDetails")]
        public BaseDetails BaseDetails { get; set; }

        [JsonProperty("gameDetails")]
        public List<GameDetails> GameDetails { get; set; }
    }
    
    [Serializable]
    public class GameDetails
    {
        /// <summary>
        /// Name is filled from the JSON field label.
        /// </summary>
        [JsonProperty("label")]
        public string Name { get; set; }

        [JsonProperty("rank")]
        public int Rank { get; set; }

        [JsonProperty("metadataId")]
        public string MetadataId { get; set; }
        
    }

    [Serializable]
    public class BaseDetails
    {
        [JsonProperty("eventDate")]
        public string EventDate { get; set; }

        [JsonProperty("totalGamesBoosted")]
        public long TotalGamesBoosted { get; set; }
        
        [JsonProperty("runTimeStamp")]
        public long RunTimeStamp { get; set; }

    }
}
