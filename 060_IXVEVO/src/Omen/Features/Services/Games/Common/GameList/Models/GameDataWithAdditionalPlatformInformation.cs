/*
 * Adds a list of per-platform records to GameData under the "additionalPlatformInformation" key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public class GameDataWithAdditionalPlatformInformation : GameData
    {

        [JsonProperty("additionalPlatformInformation", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<AdditionalPlatformInformation> AdditionalPlatformInformation { get; set; }

    }
}
