/*
 * Stores profile-related settings in the current user's registry. Most properties go through
 * private helpers that open the per-profile key (creating it if absent), read or write one named
 * value, and dispose the key at once, so no handle is held between calls. Booleans are stored as
 * DWORD 1 or 0 and strings as REG_SZ. The cloud-sync flag is kept under a fixed Settings key
 * rather than the per-profile path. That per-profile path is cached, and it is rebuilt whenever it
 * no longer contains the subkey reported by ProfileStorageUtility.
 */
using Microsoft.Win32;
using System.IO;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IGameProfileStore = IXVEVO.Omen.Features.Services.Profiles.Common.IGameProfileStore;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.GameProfile
{
    public class GameProfileStore : IGameProfileStore
    {
        const string _areNotificationsAllowedKey = "ProfileNotificationsAllowed";
        const string _activeDesktopProfileKey = "ActiveDesktopProfile";
        const string _isProfileManualModeKey = "ProfileModeManual";
        const string VIEW_TUTORIAL_LATER_KEY = "ViewLater";
        const string TUTORIAL_COMPLETED_KEY = "TutorialCompleted";
        const string _hasProfileTipBeenSeenKey = "ProfilesTipHasBeenSeen";
        const string _isUpdatedFromPersistentKey = "IsUpdatedFromPersistent";
        const string _profileSortOrderByKey = "ProfileSortOrderBy";
        const string _gameSortOrderByKey = "ProfileSortOrderBy";
        const string _enableProfileCloudSyncKey = "ProfileCloudSyncEnabledV2";

        /// <summary>
        /// Last registry path built by _occProfilesUserKey; filled lazily on first use.
        /// </summary>
        string _profileKeyCachedValue;
        /// <summary>
        /// Rebuilds the path when the cache is empty or lacks the current profile subkey: if
        /// GetSubKeyInProfile(string.Empty) returns a different segment than when the cache was
        /// filled, the old path no longer contains it, so a new path under SOFTWARE\IXVEVO\OMEN
        /// Ally is stored and returned.
        /// </summary>
        string _occProfilesUserKey => string.IsNullOrEmpty(_profileKeyCachedValue) || !_profileKeyCachedValue.Contains(ProfileStorageUtility.GetSubKeyInProfile(string.Empty))
                ? _profileKeyCachedValue = Path.Combine(@"SOFTWARE\IXVEVO\OMEN Ally", ProfileStorageUtility.GetSubKeyInProfile(string.Empty))
                : _profileKeyCachedValue;

        /// <summary>
        /// Notifications always allowed
        /// </summary>
        public bool AreNotificationsAllowed { get => true; set => SetBoolSettingRegistryKey(_areNotificationsAllowedKey, value); }
        /// <summary>
        /// Falls back to the ProfileManager default profile id until a value has been written.
        /// </summary>
        public string ActiveDesktopProfile { get => GetStringSettingRegistryValue(_activeDesktopProfileKey, ProfileManager.Instance.DefaultProfileId); set => SetStringSettingRegistryValue(_activeDesktopProfileKey, value); }
        public bool IsProfileManualMode { get => GetBoolSettingRegistryKey(_isProfileManualModeKey); set => SetBoolSettingRegistryKey(_isProfileManualModeKey, value); }
        public bool ViewLater { get => GetBoolSettingRegistryKey(VIEW_TUTORIAL_LATER_KEY); set => SetBoolSettingRegistryKey(VIEW_TUTORIAL_LATER_KEY, value); }
        public bool TutorialCompleted { get => GetBoolSettingRegistryKey(TUTORIAL_COMPLETED_KEY); set => SetBoolSettingRegistryKey(TUTORIAL_COMPLETED_KEY, value); }
        public bool HasProfilesTipBeenSeen { get => GetBoolSettingRegistryKey(_hasProfileTipBeenSeenKey); set => SetBoolSettingRegistryKey(_hasProfileTipBeenSeenKey, value); }
        public bool IsUpdatedFromPersistent { get => GetBoolSettingRegistryKey(_isUpdatedFromPersistentKey); set => SetBoolSettingRegistryKey(_isUpdatedFromPersistentKey, value); }
        /// <summary>
        /// Reads null until a value has been set, because the order helpers read without a default.
        /// </summary>
        public string ProfileSortOrderBy { get => GetOrderProfilesBy(_profileSortOrderByKey); set => SetOrderProfilesBy(_profileSortOrderByKey, value); }
        public string GameSortOrderBy { get => GetOrderGamesBy(_gameSortOrderByKey); set => SetOrderGamesBy(_gameSortOrderByKey, value); }
        public bool IsCloudSyncEnabled
        {
            get
            {
                // CreateSubKey opens or creates the key, so the getter never meets a missing key;
                // an absent value reads as 0, i.e. false.
                using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\IXVEVO\OMEN Ally\Settings"))
                {
                    return (int)key.GetValue(_enableProfileCloudSyncKey, 0) != 0;
                }
            }

            set
            {
                using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\IXVEVO\OMEN Ally\Settings"))
                {
                    key.SetValue(_enableProfileCloudSyncKey, !value ? 0 : 1, RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// Casts the stored value to int, so it must be a DWORD like the ones
        /// SetBoolSettingRegistryKey writes; any nonzero value reads as true.
        /// </summary>
        bool GetBoolSettingRegistryKey(string subkey, int defaultValue = 0)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(_occProfilesUserKey))
            {
                return (int)key.GetValue(subkey, defaultValue) != 0;
            }
        }

        /// <summary>
        /// Writes 1 for true and 0 for false as a DWORD, which GetBoolSettingRegistryKey reads
        /// back.
        /// </summary>
        void SetBoolSettingRegistryKey(string subkey, bool value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(_occProfilesUserKey))
            {
                key.SetValue(subkey, !value ? 0 : 1, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Returns defaultValue when the named value is absent; the key itself is created if
        /// needed.
        /// </summary>
        string GetStringSettingRegistryValue(string subkey, string defaultValue = "")
        {
            using (var key = Registry.CurrentUser.CreateSubKey(_occProfilesUserKey))
            {
                return (string)key.GetValue(subkey, defaultValue);
            }
        }
        void SetStringSettingRegistryValue(string subkey, string value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(_occProfilesUserKey))
            {
                key.SetValue(subkey, value, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Unlike GetStringSettingRegistryValue, this passes no default, so an absent value yields
        /// null.
        /// </summary>
        string GetOrderProfilesBy(string subkey)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(_occProfilesUserKey))
            {
                return (string)key.GetValue(subkey);
            }
        }

        void SetOrderProfilesBy(string subkey, string value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(_occProfilesUserKey))
            {
                key.SetValue(subkey, value, RegistryValueKind.String);
            }
        }

        string GetOrderGamesBy(string subkey)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(_occProfilesUserKey))
            {
                return (string)key.GetValue(subkey);
            }
        }

        void SetOrderGamesBy(string subkey, string value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(_occProfilesUserKey))
            {
                key.SetValue(subkey, value, RegistryValueKind.String);
            }
        }
    }
}
