/*
 * Immutable operating-system id and name. Because there are two constructors, JsonConstructor
 * marks the one Newtonsoft uses.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public sealed class OS
    {
        [JsonConstructor]
        public OS(int id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Gives an id of 0 and an empty name instead of null.
        /// </summary>
        public OS()
        {
            Id = 0;
            Name = string.Empty;
        }

        [JsonProperty("id")]
        public int Id { get; }
        [JsonProperty("name")]
        public string Name { get; }

    }
}
