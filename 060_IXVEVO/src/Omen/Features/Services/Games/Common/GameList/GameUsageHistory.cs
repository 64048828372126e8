/*
 * A single usage interval stored as two long timestamps, serialized as "startTimestamp" and
 * "endTimestamp".
 */
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList
{
    [Serializable]
    public class GameUsageHistory
    {
        [Newtonsoft.Json.JsonProperty("startTimestamp")]
        public long StartTimestamp { get; set; }

        [Newtonsoft.Json.JsonProperty("endTimestamp")]
        public long EndTimestamp { get; set; }
    }
}
