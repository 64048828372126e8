/*
 * Maps a module's registry-style reads and writes into the current user's profile tree and
 * forwards them to a backing IStorage. Sub keys pass through UpdateSubKey, which by default
 * prefixes OmenProfile, user id, profile id and module id; reads first run the legacy handler so
 * migrated data is in place. Writes and deletes are serialized on a named mutex shared by every
 * instance; three-argument writes send a timestamp through ProfileManager before writing, and
 * successful deletes are reported to it afterwards. Static helpers save, load, copy and delete
 * whole profiles stored as JSON under a per-user key.
 */
using System.IO;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Microsoft.Win32;
using System;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.Core.Common.Utilities;
using System.Threading;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.Storage
{
    public class ProfileStorage: StorageBase
    {
        protected IStorage storageImpl;
        protected ILegacyProfileHandler legacyHandler;
        protected readonly string moduleId;
        protected string _profileId;
        /// <summary>
        /// Named mutex, so all instances in this process, and any process in the same session
        /// opening the same name, share one lock.
        /// </summary>
        private Mutex _mlock = new Mutex(false, "theOnlyOneStorageMutex");

        public ProfileStorage(string module, IStorage impl) : this(module, impl, new LegacyProfileHandler(module), "")
        {
        }

        public ProfileStorage(string module, IStorage impl, ILegacyProfileHandler legacyProfileHandler, string profileId = "")
        {
            storageImpl = impl;
            moduleId = module;
            // A null handler is replaced by a LegacyProfileHandler for this module, so
            // legacyHandler is set either way.
            if (legacyProfileHandler == null)
            {
                legacyHandler = new LegacyProfileHandler(module);
            }
            else
            {
                legacyHandler = legacyProfileHandler;
            }
            // An empty profileId makes UpdateSubKey use the current profile's id at each call.
            _profileId = profileId;
        }

        public override bool CreateSubKey(string subKey)
        {
            // WaitOne waits at most 200 s, but its result is ignored. ReleaseMutex then throws if
            // the mutex was not acquired.
            _mlock.WaitOne(TimeSpan.FromSeconds(200));
            try
            {
                return storageImpl.CreateSubKey(UpdateSubKey(subKey));
            }
            finally
            {
                _mlock.ReleaseMutex();
            }
        }

        public override bool SetValue(string key, object value)
        {
            // An empty sub key maps to the module's own key in the current profile.
            return this.SetValue("", key, value);
        }

        public override bool SetValue(string subKey, string key, object value)
        {           
            string subkeyUpdated = UpdateSubKey(subKey);
            // The timestamp is sent before the write and regardless of its result; for module Fan,
            // sub key Curve and key Speed the id is
            // OmenProfile\<userId>\<profileId>\Fan\Curve\Speed.
            UpdateTimestampDataBase(Path.Combine(subkeyUpdated, key), GetCurrentTime());

            bool result = false;
            _mlock.WaitOne(TimeSpan.FromSeconds(200));
            try
            {
            result = storageImpl.SetValue(subkeyUpdated, key, value);          
            OMENEventSource.Log.Info("ProfileStorage " + result.ToString() + " :: SetValue = " + subkeyUpdated + " :: Key = " + key + " :: value = " + value.ToString());
            }
            finally
            {
                _mlock.ReleaseMutex();
            }
            return result;
        }

        internal static void UpdateTimestampDataBase(string id, long timestamp)
        {
            OMENEventSource.Log.Info($"{nameof(SetValue)}; calling UpdateTimestampDataBase, {id}, {timestamp}");
            ProfileManager.SendProfileTimestampDbUpdateToBg(id, timestamp);
        }

        internal static long GetCurrentTime()
        {
            System.DateTimeOffset dto = DateTimeOffset.UtcNow;
            return dto.ToUnixTimeSeconds();
        }


        public override bool SetValue(string subKey, string key, object value, RegistryValueKind valueKind)
        {
            bool result = false;
            _mlock.WaitOne(TimeSpan.FromSeconds(200));
            try
            {
                // Unlike the three-argument overload, the sub key goes to the backing store
                // unmapped and no timestamp is sent.
                result = storageImpl.SetValue(subKey, key, value, valueKind);
                OMENEventSource.Log.Info("ProfileStorage " + result.ToString() + " :: SetValue = " + subKey + " :: Key = " + key + ":: value = " + value.ToString() + " :: type " + valueKind.ToString());
            }
            finally
            {
                _mlock.ReleaseMutex();
            }
            return result;
        }


        public override object GetValue(string key)
        {
            return this.GetValue("", key);
        }

        public override object GetValue(string subKey, string key)
        {
            // Gives the legacy handler a chance to copy old module data before the profile read.
            legacyHandler.Handle();
                      
            object value = storageImpl.GetValue(UpdateSubKey(subKey), key);
            OMENEventSource.Log.Info($"{nameof(ProfileStorage)} GetValue = {subKey} :: Key = {key} :: value = {value ?? "NULL"}");
            return value;
        }

        public override RegistryValueKind GetValueKind(string subKey, string key)
        {
            // No legacy handling here, unlike GetValue and IsExist.
            return storageImpl.GetValueKind(UpdateSubKey(subKey), key);
        }
        public override bool DeleteValue(string key)
        {
            return this.DeleteValue(string.Empty, key);
        }

        public override bool DeleteValue(string subKey, string key)
        {
            string subkeyUpdated = UpdateSubKey(subKey);

            bool result;
            _mlock.WaitOne(TimeSpan.FromSeconds(200));
            try
            {
                result = storageImpl.DeleteValue(subkeyUpdated, key);
            }
            finally
            {
                _mlock.ReleaseMutex();
            }

            // The notification goes out after the mutex is released and only when the backing
            // store reports success.
            if (result)
            {
                ProfileManager.SendProfileValueDeletedToBg(subkeyUpdated, key);
                return true;
            }
            return false;
        }
        public override bool DeleteSubKey(string key)
        {
            return DeleteSubKey(string.Empty, key);
        }

        public override bool DeleteSubKey(string subKey, string key)
        {
            string subkeyUpdated = UpdateSubKey(subKey);

            bool result;
            _mlock.WaitOne(TimeSpan.FromSeconds(200));
            try
            {
                result = storageImpl.DeleteSubKey(subkeyUpdated, key);
            }
            finally
            {
                _mlock.ReleaseMutex();
            }

            if (result)
            {
                this.LogInfo($"ProfileStorage: DeleteSubKey succeeded");
                // Reports the mapped sub key, not the caller's, to ProfileManager.
                ProfileManager.SendProfileSubkeyDeletedToBg(subkeyUpdated, key);
                return true;
            }
            else
            {
                this.LogInfo($"ProfileStorage: DeleteSubKey failed");
            }
            return false;
        }


        public override bool IsExist(string key)
        {
            return IsExist("", key);
        }

        public override bool IsExist(string subKey, string key)
        {
            legacyHandler.Handle();
            return storageImpl.IsExist(UpdateSubKey(subKey), key);
        }

        public override void Dispose()
        {
            // Disposes the backing store this instance was given.
            storageImpl.Dispose();
        }

        public override string[] GetSubKeyNames()
        {
            return this.GetSubKeyNames("");
        }

        public override string[] GetSubKeyNames(string subKey)
        {
            legacyHandler.Handle();
            return storageImpl.GetSubKeyNames(UpdateSubKey(subKey));
        }

        public override string[] GetValueNames()
        {
            return this.GetValueNames("");
        }

        public override string[] GetValueNames(string subKey)
        {
            legacyHandler.Handle();
            return storageImpl.GetValueNames(UpdateSubKey(subKey));
        }

        /// <summary>
        /// Static method to save ProfileInfo to file storage
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="updateTimestamp"></param>
        public static bool SaveProfile(IProfile profile, bool updateTimestamp = true)
        {
            OMENEventSource.Log.Info($"{nameof(SaveProfile)}; profile {(profile.Name ?? "NULL")} {(profile.Id ?? "NULL")}, updateTimestamp = {updateTimestamp}");
            // Each call builds its own file storage through ProfileFactory rather than using an
            // instance's backing store.
            var storageForSaving = ProfileFactory.CreateFileStorage(null);
            // Key is OmenProfile\<userId>\<profileId>, with no module segment; the JSON goes under
            // value name Profile.
            var key = UpdateSubKeyForProfile(profile.Id);
            if(updateTimestamp)
            {
                // The timestamp id adds \Profile, matching where the profile value lives.
                UpdateTimestampDataBase(key + "\\Profile",GetCurrentTime());
            }
            return storageForSaving.SetValue(key, "Profile", profile.ToJson());
        }

        /// <summary>
        /// Static method to load ProfileInfo from file storage.
        /// Returns null when it is missing or its id does not match.
        /// </summary>
        /// <param name="profileId"></param>
        public static IProfile LoadProfile(string profileId)
        {
            var key = UpdateSubKeyForProfile(profileId);
            var storageImpl = ProfileFactory.CreateFileStorage(null);
            // Besides a missing value, null also comes back for empty JSON and for JSON that does
            // not parse to a profile.
            if (!storageImpl.IsExist(key, "Profile"))
            {
                return null;
            }

            string jsonString = storageImpl.GetValue(key, "Profile").ToString();
            if (string.IsNullOrEmpty(jsonString))
            {
                return null;
            }

            var loadedProfile = ProfileFactory.CreateProfileFromJson(jsonString);
            // The id check rejects data stored under one key but describing another profile.
            if(loadedProfile != null && loadedProfile.Id == profileId)
            {
                return loadedProfile;
            }

            return null;
        }

        public static bool CopyProfile(string srcId, string dstId)
        {
            IStorage storageForCopying = ProfileFactory.CreateFileStorage(null);
            var srcSubKey = UpdateSubKeyForProfile(srcId);
            var dstSubKey = UpdateSubKeyForProfile(dstId);
            storageForCopying.CopySubkey(srcSubKey, dstSubKey);

            // Returns true once CopySubkey returns; the copy's outcome is not checked.
            return true;


        }

        public static bool DeleteProfile(Profile profile)
        {
            var provider = ProfileFactory.CreateProfileProvider();
            // Deletion goes through the profile provider for the current user, not through a
            // storage object.
            var deletionStatus = provider.DeleteProfile(ProfileStorageUtility.GetUserId(), profile.Id);
            return deletionStatus;
        }

        protected virtual string UpdateSubKey(string subKey)
        {
            // Example: module Fan, sub key Curve and no fixed profile id give
            // OmenProfile\<userId>\<current profile id>\Fan\Curve.
            return ProfileStorageUtility.GetSubKeyInProfile(moduleId, subKey, _profileId);
        }


        protected static string UpdateSubKeyForProfile(string subKey)
        {
            // The single-argument form omits profile and module, yielding
            // OmenProfile\<userId>\<subKey>.
            return ProfileStorageUtility.GetSubKeyInProfile(subKey);
        }
    }
}
