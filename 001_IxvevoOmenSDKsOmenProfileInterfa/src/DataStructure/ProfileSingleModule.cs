using System.Collections.Generic;



namespace Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure
{
    /// <summary>
    /// Single Module in a profile. IList<ModuleFeature> represent a list of features, typically
    /// a single profile save in omnicore DB stores the results of DoSomething() for each registered module.
    /// </summary>
    public class ProfileSingleModule : IProfileSingleModule
    {
        public string Module { get; set; }
        public IList<IModuleFeature> ModuleValues { get; set; }
        /// <summary>
        /// Keeps the given list reference as is; a null list is accepted and serialized as null.
        /// </summary>
        public ProfileSingleModule(string module, IList<IModuleFeature> values)
        {
            this.Module = module;
            this.ModuleValues = values;
        }
    }
}
