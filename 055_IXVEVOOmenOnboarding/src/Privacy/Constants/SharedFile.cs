/*
 * Holds two fixed strings: a GUID-form value named as a mutex, and a JSON file name.
 */
namespace IXVEVO.Omen.Onboarding.Privacy.Constants
{
    internal static class SharedFile
    {
        public static readonly string DEFAULT_PRIVACY_MUTEX = "622947eb-a6b8-4e4d-8244-85ebc2de1058";
        public static readonly string DEFAULT_SHARED_PRIVACY_FILE = "sharedprivacy.json";
    }
}
