/*
 * Immutable id and name pair, filled by Newtonsoft through its constructor.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public sealed class Company
    {
        public Company(string id, string name)
        {
            Id = id;
            Name = name;
        }

        [JsonProperty("id")]
        public string Id { get; }
        [JsonProperty("name")]
        public string Name { get; }

    }
}
