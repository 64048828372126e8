using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    /// <summary>
    /// One entry of the optional services list from the cloud. The fields are kept as received,
    /// so a cached list is written back unchanged.
    /// </summary>
    public class OptionalService
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Data { get; set; } = new Dictionary<string, JToken>();
    }
}
