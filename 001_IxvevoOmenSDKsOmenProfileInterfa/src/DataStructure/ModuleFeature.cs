/*
 * Carries one feature's name and a list of key/value data maps; one constructor is for callers and
 * the other is for JSON deserialization.
 */
using System.Collections.Generic;


using JsonConstructorAttribute = Newtonsoft.Json.JsonConstructorAttribute;

namespace Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure
{
    public class ModuleFeature : IModuleFeature
    {
        public string Feature { get; set; }
        /// <summary>
        /// Used by Gaming Hub Panel
        /// </summary>


        public IList<IDictionary<string, object>> Data { get; set; }
        /// <summary>
        /// Chains to the two-argument constructor with a new empty list, so Data starts out
        /// non-null and empty.
        /// </summary>
        public ModuleFeature(string feature) : this(feature, new List<IDictionary<string, object>>())
        {
        }

        [JsonConstructor]
        public ModuleFeature(string parentName, IList<IDictionary<string, object>> profileData)
        {
            this.Feature = parentName;
            this.Data = profileData;
        }
    }
}
