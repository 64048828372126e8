/*
 * Publisher and developer lists for a game; both are null unless set.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public sealed class Companies
    {
        [JsonProperty("publishers")]
        public IEnumerable<Company> Publishers { get; set; }

        [JsonProperty("developers")]
        public IEnumerable<Company> Developers { get; set; }
    }
}
