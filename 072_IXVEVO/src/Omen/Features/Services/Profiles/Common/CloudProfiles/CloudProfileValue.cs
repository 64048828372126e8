/*
 * One storage key (Feature) with its values in cloud JSON form: each dictionary maps a value name
 * to its data and also carries "cloudTimeUpdated".
 */
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Extensions;
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles
{
    public class CloudProfileValue
    {
        [JsonProperty("feature")]
        public string Feature { get; set; }

        //Registry can have keys with more than 1 value
        [JsonProperty("data")]
        public List<Dictionary<string, object>> Data { get; set; }

        /// <summary>
        /// With Populate, a missing "deleted" field is read as false.
        /// </summary>
        [JsonProperty(PropertyName = "deleted", DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool Deleted { get; set; }

        public CloudProfileValue(string feature, List<Dictionary<string, object>> data)
        {
            this.Feature = feature;
            this.Data = data;
            this.Deleted = false;
        }

        /// <summary>
        /// Used by Newtonsoft; Deleted stays false until the JSON sets it.
        /// </summary>
        public CloudProfileValue() { }

        public CloudProfileValue(IModuleFeature moduleFeature)
        {
            this.Feature = moduleFeature.Feature;
            this.Data = new List<Dictionary<string, object>>();

            foreach (IDictionary<string, object> tempDict in moduleFeature.Data)
            {
                // Each item must be a Dictionary<string, object> or the cast throws
                // InvalidCastException; the same dictionary instances are kept, not copies.
                this.Data.Add((Dictionary<string, object>)tempDict);
            }
        }
    }
}
