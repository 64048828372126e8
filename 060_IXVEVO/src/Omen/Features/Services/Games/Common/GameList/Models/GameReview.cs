/*
 * One immutable review entry with six fields, all strings, including rating. Newtonsoft fills it
 * through the constructor, matching each parameter to its JSON key, so "reviewer_id" and
 * "locality_id" must line up with reviewerId and localityId.
 */
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public sealed class GameReview
    {
        public GameReview(string reviewer, string reviewerId, string localityId, string rating, string link, string quote)
        {
            Reviewer = reviewer;
            ReviewerId = reviewerId;
            LocalityId = localityId;
            Rating = rating;
            Link = link;
            Quote = quote;
        }

        [JsonProperty("reviewer")]
        public string Reviewer { get; }
        [JsonProperty("reviewer_id")]
        public string ReviewerId { get; }

        [JsonProperty("locality_id")]
        public string LocalityId { get; }

        [JsonProperty("rating")]
        public string Rating { get; }

        [JsonProperty("link")]
        public string Link { get; }

        [JsonProperty("quote")]
        public string Quote { get; }
    }
}
