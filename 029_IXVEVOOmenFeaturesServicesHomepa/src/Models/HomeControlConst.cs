/*
 * Shared constants for the homepage module: placeholder text for readings that cannot be shown,
 * binary byte units, sentinel numbers, registry locations and value names for network booster and
 * auto-overclocking settings, UI automation identifiers, and string keys for stored settings and
 * peripheral types. Because they are const, values are copied into each compiled caller, so other
 * assemblies must be rebuilt after a change.
 */
using System;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Models
{
    public static class HomeControlConst
    {
        /// <summary>
        /// The three placeholders differ only in suffix, so each matches the unit of the reading it
        /// replaces.
        /// </summary>
        public const string TEMP_DEFAULT_VAL = "--";

        public const string PERCENTAGE_DEFAULT_VAL = "--%";

        public const string RAM_DEFAULT_VAL = "--GB";

        /// <summary>
        /// Binary units: MB is 1024^2, GB is 1024^3 and TB is 1024^4 bytes, so 8589934592 bytes
        /// divided by GB gives 8.
        /// </summary>
        public const long MB = 1048576;

        public const long GB = 1073741824;

        public const long TB = 1099511627776;

        /// <summary>
        /// Negative sentinel for a reading, distinct from every valid percentage from
        /// ZeroPercentage to MaxPercentage.
        /// </summary>
        public const int ABNORMAL_DATA = -1;

        public const int MaxPercentage = 100;

        public const int ZeroPercentage = 0;

        public const string GpuNotSupportString = "NA";

        /// <summary>
        /// 65536 sits far outside the 0 to 100 range, so it cannot be mistaken for a real usage
        /// value.
        /// </summary>
        public const int UsageNotSupport = 65536;

        #region networkbooster
        /// <summary>
        /// This path includes the HKEY_LOCAL_MACHINE hive name in the string, unlike the
        /// overclocking path below.
        /// </summary>
        public const string NetworkBoosterRegPath = "HKEY_LOCAL_MACHINE\\SOFTWARE\\IXVEVO\\VALVARA Ally\\Network";
        public const string NetworkBoosterRegModeKey = "Mode";
        #endregion

        #region overclocking
        /// <summary>
        /// Holds no hive, so code must open it as a subkey under a hive key. It ends in the same
        /// text as the profile key name that follows.
        /// </summary>
        public const string AutoOverclockingRegPath = "SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock\\Profiles\\P";
        public const string AutoOverclockingRegProfileKey = "P";

        /// <summary>
        /// Value names read under the overclocking profile key, internal to this assembly.
        /// </summary>
        internal const string AutoOverclockingRegKey_Activated = "Activated";
        internal const string AutoOverclockingRegKey_Category = "Category";
        internal const string AutoOverclockingRegKey_CoreMultiplier = "CoreMultiplier";
        internal const string AutoOverclockingRegKey_CoreVoltageOffset = "CoreVoltageOffset";
        #endregion

        #region application usage
        public const string UploadString = "UPLOAD";

        public const string DownloadString = "DOWNLOAD";
        #endregion

        #region Automation ID
        /// <summary>
        /// Identifiers for UI automation, grouped by view mode, then basic tiles, system
        /// information buttons and advanced panels. Each basic tile has a matching _DEFAULT
        /// variant.
        /// </summary>
        public const string AutomationID_Mode_BasicButton = "SystemvitalsBasicButton";
        public const string AutomationID_Mode_AdvancedButton = "SystemvitalsAdvancedButton";
        public const string AutomationID_Mode_SystemButton = "SystemvitalsSystemButton";

        public const string AutomationID_Temperature = "SystemvitalsTemperatureToggle";

        public const string AutomationID_CPU = "SystemvitalsBasicCpu";
        public const string AutomationID_CPU_DEFAULT = "SystemvitalsBasicCpu_DEFAULT";

        public const string AutomationID_GPU = "SystemvitalsBasicGpu";
        public const string AutomationID_GPU_DEFAULT = "SystemvitalsBasicGpu_DEFAULT";

        public const string AutomationID_MEMORY = "SystemvitalsBasicRam";
        public const string AutomationID_MEMORY_DEFAULT = "SystemvitalsBasicRam_DEFAULT";

        public const string AutomationID_STORAGE = "SystemvitalsBasicStorage";
        public const string AutomationID_STORAGE_DEFAULT = "SystemvitalsBasicStorage_DEFAULT";

        public const string AutomationID_NETWORK = "SystemvitalsBasicNetwork";
        public const string AutomationID_NETWORK_DEFAULT = "SystemvitalsBasicNetwork_DEFAULT";

        public const string AutomationID_APPLICATION = "SystemvitalsBasicProcesses";
        public const string AutomationID_APPLICATION_DEFAULT = "SystemvitalsBasicProcesses_DEFAULT";

        public const string AutomationID_YOURSETTING = "SystemvitalsBasicYoursettings";
        public const string AutomationID_YOURSETTING_DEFAULT = "SystemvitalsBasicYoursettings_DEFAULT";

        public const string AutomationID_SYSTEMINFORMATION_COPY = "SystemvitalsSystemCopyButton";
        public const string AutomationID_SYSTEMINFORMATION_Print = "SystemvitalsSystemPrintButton";
        public const string AutomationID_SYSTEMINFORMATION = "";


        public const string AutomationID_ADVANCED_CPU = "SystemvitalsAdvancedCpuPanel";
        public const string AutomationID_ADVANCED_GPU = "SystemvitalsAdvancedGpuPanel";
        public const string AutomationID_ADVANCED_RAM = "SystemvitalsAdvancedRamPanel";
        public const string AutomationID_ADVANCED_NETWORK = "SystemvitalsAdvancedNetworkPanel";
        #endregion

        #region ShowLegacyUpgradeTips
        /// <summary>
        /// String keys for stored settings, not the values themselves.
        /// </summary>
        public const string NEEDSHOWUPGRADETIPS = "NeedShowUpgradeTips";
        #endregion

        #region FirstLaunchDate
        public const string FIRSTLAUNCHDATE = "FirstLaunchDate";
        #endregion

        #region PeripheralType
        /// <summary>
        /// Peripheral type names that tell system memory from video memory.
        /// </summary>
        public const string PERIPHERALTYPE_MEMORY = "Memory";
        public const string PERIPHERALTYPE_MEMORY_VIDEO = "Memory_video";
        #endregion
    }
}
