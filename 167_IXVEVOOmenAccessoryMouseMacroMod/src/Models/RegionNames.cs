namespace IXVEVO.Omen.AccessoryMouseMacroModuleV2.Models
{
    /// <summary>
    /// Names of the shell regions this module navigates in; the module registers its views under
    /// the same names (see AccessoryMouseMacroModuleV2).
    /// </summary>
    public static class RegionNames
    {
        public const string EntireRegion = "EntireRegion";
        public const string FeatureRegion = "FeatureRegion";
    }
}
