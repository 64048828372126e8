/*
 * Top-level JSON envelope for a deals query. It holds the category list under "data" plus the
 * paging values has-next-page and last-evaluated-key. HasNextPage reads as false when absent, and
 * the list stays null if "data" is missing.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    [System.Serializable]
    public class DealsResponse
    {
        [JsonProperty(PropertyName = "has-next-page", NullValueHandling = NullValueHandling.Ignore)]
        public bool HasNextPage { get; set; }

        [JsonProperty(PropertyName = "last-evaluated-key", NullValueHandling = NullValueHandling.Ignore)]
        public string LastEvaluatedKey { get; set; }

        [JsonProperty(PropertyName = "data", NullValueHandling = NullValueHandling.Ignore)]
        public List<DealsCategory> DealsCategoryList { get; set; }
    }
}
