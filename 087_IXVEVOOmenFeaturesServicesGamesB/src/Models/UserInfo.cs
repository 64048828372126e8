/*
 * Identifies the user for JSON. The ID is always kept. The country is kept only when USER_COUNTRY
 * collection is allowed; otherwise it is null and omitted from the JSON.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    public class UserInfo
    {
        private const string UNKNOWN = "Unknown";

        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("country", NullValueHandling = NullValueHandling.Ignore)]
        public string Country { get; private set; }

        [JsonConstructor]
        public UserInfo(string id, string country)
        {
            Id = id;

            Country = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.USER_COUNTRY) ? country : null;
        }

    }
}
