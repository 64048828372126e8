/*
 * Groups two read-only lists of PopularGame, free and purchased, that are set at construction and
 * written to JSON as freeGames and purchasedGames; the constructor keeps the lists exactly as they
 * are passed.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
namespace IXVEVO.Omen.Background.GameAwaenessBg.Models
{
    [Serializable]
    internal class PopularGfnGames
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
