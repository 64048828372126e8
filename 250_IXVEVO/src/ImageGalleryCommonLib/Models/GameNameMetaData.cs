using System.Collections.Generic;
using Newtonsoft.Json;

namespace ImageGalleryCommonLib.Models
{
    /// <summary>
    /// Represents metadata associated with a list of games.
    /// </summary>
    [System.Serializable]
    public class GameNameMetaData
    {
        /// <summary>
        /// Gets or sets a value indicating whether there is a next page of game data available.
        /// </summary>
        [JsonProperty("has-next-page")]
        public bool HasNextPage { get; set; }

        /// <summary>
        /// Gets or sets the last evaluated key for pagination, if applicable.
        /// </summary>
        [JsonProperty("last-evaluated-key")]
        public string LastEvaluatedKey { get; set; }

        /// <summary>
        /// Gets or sets the list of game properties associated with the metadata.
        /// </summary>
        [JsonProperty("data")]
        public List<GameProperties> Games { get; set; }
    }
}
