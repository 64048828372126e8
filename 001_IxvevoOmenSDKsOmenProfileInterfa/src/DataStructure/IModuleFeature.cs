using System.Collections.Generic;

using JsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;

namespace Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure
{
    /// <summary>
    /// ModuleFeature store infomation from IModuleConfig.DoSomething() of a single feature for a specific profile. All products must return a single object of this type. 
    /// If the feature supports multiple object, see IProfileSingleModule.
    /// </summary>
    public interface IModuleFeature
    {
        /// <summary>
        /// Lowercase JSON names come from the interface, so every implementation serializes as
        /// "feature" and "data" regardless of its own member names.
        /// </summary>
        [JsonProperty("feature")]
        string Feature { get; set; }
        /// <summary>
        /// Each dictionary is one value set for the feature; values are typed as object, so numbers
        /// and nested objects come back as Newtonsoft types after a round trip.
        /// </summary>
        [JsonProperty("data")]
        IList<IDictionary<string, object>> Data { get; set; }
    }
}
