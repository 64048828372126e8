/*
 * One game as returned in JSON: display name and title as strings, alternative titles and genre as
 * lists; all are null when absent.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class GameProperties
    {
        [JsonProperty("display-name")]
        public string DisplayName { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("alternative-titles")]
        public List<string> Alternative_titles { get; set; }
        [JsonProperty("genre")]
        public List<string> Genre { get; set; }      
    }
}
