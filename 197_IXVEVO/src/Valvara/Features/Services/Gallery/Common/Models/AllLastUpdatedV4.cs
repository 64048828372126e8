/*
 * Maps a JSON body whose last_updated_hash array holds pairs of type and latest_hash strings; the
 * list and both strings start empty, so omitted keys never leave nulls.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class AllLastUpdatedV4
    {
        [JsonProperty("last_updated_hash")]
        public List<UpdatedHash> UpdatedHashData { get; set; } = new List<UpdatedHash>();
    }

    [Serializable]
    public class UpdatedHash
    {
        [JsonProperty("type")]
        public string Type { get; set; } = "";

        [JsonProperty("latest_hash")]
        public string LastestHash { get; set; } = "";
    }
}
