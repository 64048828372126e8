/*
 * Immutable region id and name, filled by Newtonsoft through its constructor.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public sealed class Region
    {
        public Region(int id, string name)
        {
            Id = id;
            Name = name;
        }

        [JsonProperty("id")]
        public int Id { get; }
        [JsonProperty("name")]
        public string Name { get; }
    }
}
