using System.Collections.Generic;
using Newtonsoft.Json;


namespace ImageGalleryCommonLib.Models
{
    /// <summary>
    /// Represents properties associated with a game.
    /// </summary>
    [System.Serializable]
    public class GameProperties
    {
        /// <summary>
        /// Gets or sets the display name of the game.
        /// </summary>
        [JsonProperty("display-name")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the title or name of the game.
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the alternative titles associated with the game, if any.
        /// </summary>
        [JsonProperty("alternative-titles")]
        public List<string> Alternative_titles { get; set; }

        /// <summary>
        /// Gets or sets the genre of the game.
        /// </summary>
        [JsonProperty("genre")]
        public List<string> Genre { get; set; }
    }
}
