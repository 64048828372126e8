using System.Collections.Generic;
using JsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;

namespace Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure
{
    /// <summary>
    /// IProfileSingleModule is intended to support products with a single UI control but allow multiple values. If the UI control for a module
    /// supports a single selected value, use the class ModuleFeature instead. IList<IModuleFeature> represent a list of features, typically
    /// a single profile save in omnicore DB stores the results of DoSomething() for each registered module.
    /// </summary>
    public interface IProfileSingleModule
    {
        /// <summary>
        /// The JSON key is "moduleValue" in the singular while the property is plural; keep it that
        /// way to read data already stored.
        /// </summary>
        [JsonProperty("module")]
        string Module { get; set; }
        /// <summary>
        /// One entry per feature of the module; a module may hold several features, each with its
        /// own data list.
        /// </summary>
        [JsonProperty("moduleValue")]
        IList<IModuleFeature> ModuleValues { get; set; }
    }
}
