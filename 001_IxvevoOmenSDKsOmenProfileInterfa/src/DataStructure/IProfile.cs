using System.Collections.Generic;
using JsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;

namespace Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure
{
    /// <summary>
    /// Profile Interface encaptulate infomation for all modules to pass to IModuleConfig.
    /// </summary>
    public interface IProfile
    {
        /// <summary>
        /// The JSON names are declared on the interface, so classes implementing it serialize under
        /// "profileId" and "modules".
        /// </summary>
        [JsonProperty("profileId")]
        string ProfileID { get; set; }
        [JsonProperty("modules")]
        IList<IProfileSingleModule> ProfileModules { get; set; }
        
    }
}
