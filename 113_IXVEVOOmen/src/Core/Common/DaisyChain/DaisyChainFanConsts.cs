/*
 * Shared string constants for daisy-chained fans: a registry root path and module name,
 * identifiers for the all-groups and ungrouped cases, button group names, and default display
 * names for new groups and fans.
 */
namespace IXVEVO.Omen.Core.Common.DaisyChain
{
    public static class DaisyChainFanConsts
    {
        /// <summary>
        /// The trailing backslash lets a subkey name be appended without adding a separator.
        /// </summary>
        public const string RegRootPath = "Software\\IXVEVO\\OMEN Ally\\";
        public const string ModuleName = "DaisyChain";

        public const string ALL_GROUP = "AllGroup";

        /// <summary>
        /// Ungrouped
        /// </summary>
        public const string DEFAULT_GROUP_ID = "Ungrouped"; 

        /// <summary>
        /// New
        /// </summary>
        public const string DEFAULT_GROUP_NAME = "New"; 

        public const string DEFAULT_GROUP_BUTTON_GROUP_NAME = "DaisyChainGroupsFan"; 

        public const string DEFAULT_FAN_BUTTON_GROUP_NAME = "DaisyChainFan"; 

        /// <summary>
        /// New Fan
        /// </summary>
        public const string DEFAULT_FAN_NAME = "New Fan"; 
    }
}
