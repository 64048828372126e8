using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure
{
    /// <summary>
    /// Profile Class to encaptulate infomation for all modules. Used to retreive list of profiles
    /// from omnicore, as well as ouputting profile to OmenGameWindow.
    /// </summary>
    public class Profile : IProfile
    {
        public string ProfileID { get; set; }
        /// <summary>
        /// Virtual so derived types can supply their own module list.
        /// </summary>
        public virtual IList<IProfileSingleModule> ProfileModules { get; set; }
        /// <summary>
        /// Stores the module list reference as given with no copy or null check, so later changes
        /// by the caller show through.
        /// </summary>
        public Profile(string id, IList<IProfileSingleModule> modules)
        {
            this.ProfileID = id;
            this.ProfileModules = modules;
        }
                
    }
}
