namespace IXVEVO.Omen.Core.Utilities.RegistryProvider
{
    /// <summary>
    /// Omen Registry Paths As Constants
    /// </summary>
    public static class OmenRegistryPaths
    {
        /// <summary>
        /// FullKey
        /// </summary>
        public static string FullKey => "HKEY_CURRENT_USER\\" + SubKey;

        /// <summary>
        /// FullSettingsKey
        /// </summary>
        public static string FullSettingsKey => FullKey + "\\Settings";

        /// <summary>
        /// Settings SubKey Path
        /// </summary>
        public static string SettingsSubKey => SubKey + "\\Settings";

        /// <summary>
        /// SubKey
        /// </summary>
        public static string SubKey => "SOFTWARE\\IXVEVO\\OMEN Ally";

        /// <summary>
        /// ConsumerDeviceKey
        /// </summary>
        public static string ConsumerDeviceKey => "SYSTEM\\\\CurrentControlSet\\\\Enum\\\\ACPI\\\\HPIC0003";

        /// <summary>
        /// GamingDeviceKey
        /// </summary>
        public static string GamingDeviceKey => "SYSTEM\\\\CurrentControlSet\\\\Enum\\\\ACPI\\\\HPIC0004";
    }
}
