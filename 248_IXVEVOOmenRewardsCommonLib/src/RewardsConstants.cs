/*
 * Config keys, names and polling intervals shared across the rewards library.
 */
namespace IXVEVO.Omen.RewardsCommonLib
{
    public static class RewardsConstants
    {
        /// <summary>
        /// Returned by GetMinAge when the config has no REWARDS_MIN_AGE value.
        /// </summary>
        internal const int DEFAULT_MIN_AGE = 18;

        /// <summary>
        /// Passed to HttpRequestRewardsConfigSource when the shared RewardsConfigAccess is first
        /// built.
        /// </summary>
        internal const string REWARDS_CONFIG_FILE_NAME = "omencc-rewards-config-3.0";
        internal const string REWARDS_CONFIG_SERVICE_URL = "https://content.rewardsconfig.example/config";

        /// <summary>
        /// These are top-level keys that RewardsConfigAccess reads from the config JSON.
        /// </summary>
        internal const string REWARDS_DISABLE_EVENT = "REWARDS_DISABLE_EVENT";
        internal const string REWARDS_INIT = "REWARDS_INIT";
        internal const string REWARDS_MIN_AGE = "REWARDS_MIN_AGE";
        internal const string REWARDS_OUT_OF_APP_EVENTS = "REWARDS_OUT_OF_APP_EVENTS";
        internal const string REWARDS_OUT_OF_APP_EVENTS_OMEN = "REWARDS_OUT_OF_APP_EVENTS_OMEN";
        internal const string REWARDS_OUT_OF_APP_EVENTS_OTHER = "REWARDS_OUT_OF_APP_EVENTS_OTHER";
        internal const string REWARDS_OUT_OF_APP_EVENTS_PAVILION_GAMING = "REWARDS_OUT_OF_APP_EVENTS_PAVILION_GAMING";
        internal const string REWARDS_PART = "REWARDS_PART";
        public const string MINECRAFT_MOJANG_CLASS_NAME = "net.minecraft.client.main.main";

        public static readonly bool UseMock = false;
        public static readonly string JAVA_PROCESS_NAME = "javaw";
        public static readonly double MillisecondsToWaitForGeolocation = 5000;
        public static readonly string MINECRAFT_MOJANG_LAUNCHER_NAME = "MinecraftLauncher.exe";

        /// <summary>
        /// A disabled-event entry blocks its event only when its value equals this string.
        /// </summary>
        public static readonly string REWARDS_VERSION = "1";

        /// <summary>
        /// The key string differs from this field's name, so match the config against the value,
        /// not the name.
        /// </summary>
        internal static readonly string REWARDS_ENABLED_EVENTS_CONFIG_SECTION = "REWARDS_ENABLE_EVENT";
        internal static readonly string DefaultLanguage = "en";
        /// <summary>
        /// Timer intervals in milliseconds: 10000 for relaxed polling, and 500 for the first minute
        /// of polling.
        /// </summary>
        internal static readonly uint GeolocationBackOffReportInterval = 10000;
        internal static readonly uint GeolocationReportInterval = 500;
    }
}
