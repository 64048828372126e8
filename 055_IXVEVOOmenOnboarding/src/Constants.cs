/*
 * Holds the folder names, file names and JSON key names shared across the onboarding library.
 * CommonUtilities.GetDebugFolderPath joins SHARED_DIRECTORY and AGE_GATE_FOLDER_DEBUG under the
 * user's application data folder.
 */
namespace IXVEVO.Omen.Onboarding
{
    internal static class Constants
    {
        public const string SHARED_DIRECTORY = "OMEN";
        /// <summary>
        /// Joined after SHARED_DIRECTORY, so the debug path ends in OMEN\SharedTestAgeGate.
        /// </summary>
        public const string AGE_GATE_FOLDER_DEBUG = "SharedTestAgeGate";

        public const string AGE_GATE_FILE = "sharedagegate.json";
        public const string TEST_AGE_GATE_FILE = "testsharedagegate.json";

        public const string ALL_USERS = "ALLUSERS";
        public const string MIN_AGE = "MINAGE";
        public const string TIME_OUT = "TIMEOUT";
        public const string LAST_UPDATE = "LASTUPDATE";
        public const string USER_ID = "UserId";
        public const string AGE = "Age";
        public const string DOB = "DateOfBirth";
        public const string APP_NAME = "AppName";
        public const string APP_VERSION = "AppVersion";
        public const string LAST_UPDATED = "LastUpdated";
        public const string LAST_APP_TO_UPDATE = "LastAppToUpdate";
        /// <summary>
        /// The literal four-letter text, not a null reference.
        /// </summary>
        public const string NULL = "null";

        public static string PublisherID { get { return "v10z8vjag6ke6"; } }

        public static string PublisherDirectory { get { return "Publishers"; } }
    }
}
