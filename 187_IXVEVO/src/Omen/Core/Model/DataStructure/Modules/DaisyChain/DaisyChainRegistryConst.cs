namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.DaisyChain
{
    /// <summary>
    /// Daisy Chain Registry Constants
    /// </summary>
    public class DaisyChainRegistryConst
    {
        /// <summary>
        /// Module Name
        /// </summary>
        public const string MODULE_NAME = "DaisyChainLighting";
    }
}
