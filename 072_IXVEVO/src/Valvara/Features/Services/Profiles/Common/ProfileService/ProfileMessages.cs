/*
 * Gathers the string command names used for profile switching and sync notifications, so that
 * senders and receivers compare against one shared spelling.
 */
namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    public class ProfileMessages
    {
        public const string PersistentProfileUpdatedCommand = "PersistentProfileUpdated";
        public const string ProfileChangedCommand = "ProfileChanged";
        public const string OccActivedCommand = "OccActived";
        public const string AutoProfileSwitchCommand = "AutoProfileSwitch";
        /// <summary>
        /// The string value is spelled differently from the constant's name, and any comparison
        /// that uses this constant sees only the value.
        /// </summary>
        public const string SwitchProfileToSyncWithBackground = "SwitchProfileToSyncWithBackround";

        //Sync
        public const string CloudProfileSync = "ProfileSync";
        /// <summary>
        /// Import, timestamp and deletion notices for profiles, macros, values and subkeys.
        /// </summary>
        public const string ProfileImport = "ProfileImport";
        public const string UpdateTimestamp = "UpdateProfileTimestamp";
        public const string ProfileDeleted = "ProfileDeleted";
        public const string MacroChanged = "MacroChanged";
        public const string MacroDeleted = "MacroDeleted";
        public const string ValueDeleted = "ValueDeleted";
        public const string SubkeyDeleted = "SubkeyDeleted";

        public const string RequestActiveProfile = "RequestActiveProfile";
    }
}
