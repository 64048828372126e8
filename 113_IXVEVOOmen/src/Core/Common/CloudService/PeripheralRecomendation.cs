using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    /// <summary>
    /// One recommended peripheral. The fields are kept as the JSON gives them.
    /// </summary>
    public class PeripheralRecomendation
    {
        // Read from the JSON fields of the same names; the launch page shows and reports them.
        public string Model { get; set; }

        public string ReasonTitle { get; set; }

        // "0" to "3": the shape the launch page shows for the recommendation.
        public string SegmentNumber { get; set; }

        // Set by the launch page: its 1-based place in the gear list, and whether its "loaded" analytics went out.
        public int Position { get; set; }

        public bool IsLoadedAnalyticsSent { get; set; }

        [JsonExtensionData]
        public IDictionary<string, JToken> Data { get; set; } = new Dictionary<string, JToken>();
    }
}
