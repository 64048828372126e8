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
        [JsonExtensionData]
        public IDictionary<string, JToken> Data { get; set; } = new Dictionary<string, JToken>();
    }
}
