/*
 * Serializable wrapper around one list of Google Play games, emitted under the JSON key
 * "topgpggames".
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    class PopularGooglePlayGames
    {
        public PopularGooglePlayGames(IReadOnlyList<GooglePlayGame> googlePlayGames)
        {
            GooglePlayGames = googlePlayGames;
        }

        [JsonProperty("topgpggames")]
        public IReadOnlyList<GooglePlayGame> GooglePlayGames { get; }
    }
}
