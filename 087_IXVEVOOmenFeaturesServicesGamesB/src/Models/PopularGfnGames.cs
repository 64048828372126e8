/*
 * Serializable container for two popular-game lists, free and purchased. The constructor stores
 * the list references it receives under the "freeGames" and "purchasedGames" keys.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    class PopularGfnGames
    {
        public PopularGfnGames(IReadOnlyList<PopularGame> freeGames, IReadOnlyList<PopularGame> purchasedGames)
        {
            FreeGames = freeGames;
            PurchasedGames = purchasedGames;
        }

        [JsonProperty("freeGames")]
        public IReadOnlyList<PopularGame> FreeGames { get; }

        [JsonProperty("purchasedGames")]
        public IReadOnlyList<PopularGame> PurchasedGames { get; }
    }
}
