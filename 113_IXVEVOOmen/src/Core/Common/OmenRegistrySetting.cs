namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// Registry key (under HKCU) and value names of the app settings.
    /// </summary>
    public static class OmenRegistrySetting
    {
        public const string RegPathOmenSettingRoot = "Software\\IXVEVO\\OMEN Ally\\Settings";
        public const string FN_SYSTEM_DESIGN_DATA = "SystemDesignData";
    }
}
